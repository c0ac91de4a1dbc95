using UnityEngine;

public class PlayIntroSequenceOnRoomLoad : MonoBehaviour
{
	public string StartingAnimation;
	public string TransitionName;
	public float LoopTimeFromFadeIn = 1.0f;
	public float DelayBeforeControl = 1.0f;

	private int m_startingAnimationHash;
	private int m_transitionNameHash;

	#region Unity Callbacks

	private void Awake()
	{
		// Hashes are computed in Awake so they are ready before any caller passes an animator.
		m_startingAnimationHash = Animator.StringToHash( StartingAnimation );
		m_transitionNameHash = Animator.StringToHash( TransitionName );
	}

	#endregion

	#region Public Methods

	/// <summary>
	/// Plays the oppening animtion that begins in black and loops back to black
	/// </summary>
	public void StartAnimation( Animator animator )
	{
		// This starts a looping clip; it keeps looping until TriggerAnimationComplete fires the
		// transition.
		animator.Play( m_startingAnimationHash );
	}

	/// <summary>
	/// Perform a transition for the intro animation, allowing it to continue to the next step (instead of looping)
	/// </summary>
	public void TriggerAnimationComplete( Animator animator )
	{
		animator.SetTrigger( m_transitionNameHash );
	}
	
	#endregion
}
