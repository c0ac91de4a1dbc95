using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using STOP_MODE = FMOD.Studio.STOP_MODE;

/// <summary>
/// Handles music videos and anything to do with postevents for FMOD.
///
/// Music videos are handled by declaring the event OneShot. Set up timelines and just trigger the event with
/// PostMusicEvent to play the event one-shot. If you do not set it up as OneShot, it will only play when triggered by
/// FMOD itself.
///
/// For anything that is not a one shot, set it up like this:
///
/// 1-	Create a descriptor parameter.
/// 		- name: liner
/// 		- active range: 0 - 1
/// 		- seek speed: 10
///
/// 		PRO: Seekspeed at 10 allows you to align events to exact positions, speed is often not what you want.
/// 		     Having no max parameter means you can have an infinite parameter control
///
/// 2-	Right click parameter and "Add/Modify Automation Curve..."
///
/// 3-	Point	0.0, 0.0 -> 1.0, 0.0
///
/// 	Point	1.0, 0.0 -> 1.0, 0.0
///
/// 	Point	2.0, 0.0 -> 1.0, 0.0
///
/// 	Point	3.0, 0.0 -> 1.0, 0.0
///
/// 		This makes the parameter do nothing despite still being there for being poked at
///
/// 4-	Create a sound emitter where you want a sfx event to be, Right Click-> "Add Event"
///
/// 5-	Back to descriptor, select the sound effect and hit "Add/Modify Automation Curve..."
///
/// 6-	For your instance, create a point at the offset, setting the volume to 0dB
///
/// 7-	For your instance + 1 (whatever length of the instance) add a point at that time, setting the dB to -inf.
///
/// YOU DO NOT NEED TO DRAG THE INSTANCE LIKE YOU WOULD IN A TIMELINE!
///
/// 8-	Then to start for that descriptor, you need to call:
///
/// 	myLocatorEventInstance.setParameterValue( "descriptorName", 0.23f );
///
/// THIS IS THE ONLY SOURCE OF THE ANSWER YOU WILL FIND
/// </summary>
public class MusicManager : MonoBehaviour, SoldeNix.IManager
{
	private EventInstance m_currentEvent;
	private System.Guid m_currentEventGuid;

	#region IManager

	public bool IsInitialized => RuntimeManager.IsInitialized;

	public void Initialize( System.Action onComplete )
	{
		// Reading StudioSystem makes FMOD start up before the readiness wait begins.
		var system = RuntimeManager.StudioSystem;
		StartCoroutine( WaitForFMOD( onComplete ) );
	}

	#endregion

	#region Public Methods

	public void PostMusicEvent( System.Guid fmodEvent )
	{
		// Posting the event that is already current does nothing, so music does not restart on
		// repeat calls.
		if( m_currentEventGuid == fmodEvent )
		{
			// Don't restart an event that is already playing
			return;
		}

		if( m_currentEvent != null )
		{
			m_currentEvent.stop( STOP_MODE.ALLOWFADEOUT );
			// The old event fades out and is released so FMOD frees it once it stops.
			m_currentEvent.release();
		}
		m_currentEventGuid = fmodEvent;
		m_currentEvent = RuntimeManager.CreateInstance( fmodEvent );
		m_currentEvent.start();
	}

	public void PostMusicEvent( string fmodEvent )
	{
		PostMusicEvent( RuntimeManager.PathToGUID( fmodEvent ) );
	}

	public void ApplyParameter( string eventName, float value )
	{
		if( m_currentEvent != null )
		{
			m_currentEvent.setParameterValue( eventName, value );
		}
	}

	#endregion

	#region Class Methods

	/// <summary>
	/// Wait until FMOD has finished loading before passing onComplete to ManagerLocator.
	/// </summary>
	private System.Collections.IEnumerator WaitForFMOD( System.Action onComplete )
	{
		while( IsFmodReady() == false )
		{
			yield return null;
		}

		onComplete();
	}

	private bool IsFmodReady()
	{
		// Ready means FMOD has started and no bank is still loading, so events created afterward
		// can be resolved.
		return RuntimeManager.IsInitialized && RuntimeManager.AnyBankLoading() == false;
	}

	#endregion
}
