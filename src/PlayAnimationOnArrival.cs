/*
 * When the player arrives, fires an animator trigger on the player, disables its movement control
 * for AnimationTime seconds, then restores control and raises OnAnimationComplete.
 */
using SoldeNix;
using UnityEngine;
using UnityEngine.Events;

public class PlayAnimationOnArrival : InteractiveDestination
{
	public string AnimationTriggerName;
	public float AnimationTime;
	public UnityEvent OnAnimationComplete = new UnityEvent();

	private int m_triggerAnimatorHash;

	private Animator m_animator;

	#region Unity Callbacks

	public void Start()
	{
		// Hashed once so each arrival sets the trigger by int.
		m_triggerAnimatorHash = Animator.StringToHash( AnimationTriggerName );

		m_animator = Singleton<RoomController>.Instance.Player.GetComponentInChildren<Animator>();
	}

	#endregion

	#region InteractiveDestination

	public override void OnPlayerArrival()
	{
		m_animator.SetTrigger( m_triggerAnimatorHash );
		Singleton<RoomController>.Instance.Player.GetComponent<NavMeshAgentStrafeSetController>().CanControl = false;
		StartCoroutine( WaitDelay() );
	}

	#endregion

	#region Class Methods

	private System.Collections.IEnumerator WaitDelay()
	{
		var timer = 0.0f;
		// Frame time is summed; with AnimationTime 0 or less the loop is skipped and control
		// returns at once.
		while( timer < AnimationTime )
		{
			timer += Time.deltaTime;
			yield return null;
		}

		Singleton<RoomController>.Instance.Player.GetComponent<NavMeshAgentStrafeSetController>().CanControl = true;
		OnAnimationComplete.Invoke();
	}

	#endregion
}
