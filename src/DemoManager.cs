/*
 * Once all managers finish initializing it allows a reset, which zeroes the timer and loads the
 * Splash scene asynchronously.
 */
using SoldeNix;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DemoManager : MonoBehaviour, IManager
{
	public const float UNATTENDED_TIME_LIMIT = 120.0f;

	private bool m_canReset;
	private float m_resetTimer;

	#region IManager

	public bool IsInitialized { get; private set; }

	public void Initialize( System.Action onComplete )
	{
		// Subscribed before onComplete, which may be the call that raises this event.
		ManagerLocator.ManagersInitializedEvent += ManagersLoaded;
		IsInitialized = true;
		m_resetTimer = 0;
		onComplete();
	}

	#endregion

	private void ManagersLoaded()
	{
		m_canReset = true;
	}

	private void Reset()
	{
		m_resetTimer = 0;
		ManagerLocator.SceneManager.LoadSceneAsync( "Splash", sceneData:null, onComplete:null );
	}
}
