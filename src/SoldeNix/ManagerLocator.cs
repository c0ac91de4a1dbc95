using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SoldeNix
{
	/// <summary>
	/// Anytime a manager is placed into the ManagerLocator, commit to memory that you should attempt to update ManagerLocator's Awake method.
	/// Make sure the manager is spawned under ManagerLocator, and that it's IManager Initialize method properly triggers onComplete.
	/// ManagerLocator is to be loaded before any scene in the game. There is an initialization scene that will load the ManagerLocator first thing.
	/// Upon that loading, ManagerLocator reloads the previously loaded scene.
	///
	/// ManagerLocator handles creating singletons in the starting scene after reloading the initialization scene.
	/// ManagersInitializedEvent is an event that informs of when the Initlialization scene has been unloaded.
	/// </summary>
	public class ManagerLocator : Singleton<ManagerLocator>
	{
		public delegate void OnManagersInitialized();
		public static event OnManagersInitialized ManagersInitializedEvent;

		public SceneManager SceneManagerObject;
		public MusicManager MusicManagerObject;
		public DemoManager DemoManagerObject;
		public OverlayManager OverlayManagerObject;
		public DateManager DateManagerObject;
		public SaveDataManager SaveManagerObject;
		public AnalyticsManager AnalyticsManagerObject;
		public SteamManager SteamManagerObject;

		private static string sm_sceneToLoad = null;

		public static string SceneToLoad => sm_sceneToLoad;
		private int m_numManagersToInformOfInitialization;

		public static SceneManager SceneManager { get; private set;}
		public static MusicManager Music { get; private set;}
		public static DemoManager Demo { get; private set;}
		public static OverlayManager Overlay { get; private set;}
		public static DateManager Date { get; private set;}
		public static SaveDataManager Save { get; private set;}
		public static AnalyticsManager Analytics { get; private set;}
		public static SteamManager Steam { get; private set;}

		private List<IManager> m_runtimeManagers = new List<IManager>();

		public override void Awake()
		{
			base.Awake();

			// A duplicate locator from a later scene load destroys itself so the first one and its
			// managers stay.
			if( HasInstance && this != Instance )
			{
				Destroy( gameObject );
				return;
			}

			var scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
			// Started from any other scene, the locator remembers that scene, clears itself and
			// loads the initialization scene instead, where a fresh locator builds the managers.
			if( scene.name != "InitializationScene" )
			{
				sm_sceneToLoad = scene.name;
				ClearInstance();
				name = name + " Poop";
				Destroy( gameObject );
				UnityEngine.SceneManagement.SceneManager.LoadScene( "InitializationScene" );
				return;
			}

			InitializeManagers();
		}

		/// <summary>
		/// Performs the initial spawning of managers and informs them that they have been spawned and are ready for initialization.
		/// Uses InvokeManagersInitialized when it is time to reload the previous scene. This event is intended to give access to a potential fading transition where the manager would want to say when it is finished.
		/// </summary>
		private void InitializeManagers()
		{
			SceneManager = Instantiate( SceneManagerObject ).GetComponent<SceneManager>();
			// Cutting the last 7 characters strips the "(Clone)" suffix that Instantiate adds, so
			// managers keep their prefab names.
			SceneManager.name = SceneManager.name.Substring( 0, SceneManager.name.Length - 7 );
			SceneManager.transform.SetParent( transform );
			m_runtimeManagers.Add( SceneManager );

			Save = Instantiate( SaveManagerObject ).GetComponent<SaveDataManager>();
			Save.name = Save.name.Substring( 0, Save.name.Length - 7 );
			Save.transform.SetParent( transform );
			m_runtimeManagers.Add( Save );

			Music = Instantiate( MusicManagerObject );
			Music.name = Music.name.Substring( 0, Music.name.Length - 7 );
			Music.transform.SetParent( transform );
			m_runtimeManagers.Add( Music );

			Demo = Instantiate( DemoManagerObject );
			Demo.name = Demo.name.Substring( 0, Demo.name.Length - 7 );
			Demo.transform.SetParent( transform );
			m_runtimeManagers.Add( Demo );

			Overlay = Instantiate( OverlayManagerObject );
			Overlay.name = Overlay.name.Substring( 0, Overlay.name.Length - 7 );
			Overlay.transform.SetParent( transform );
			m_runtimeManagers.Add( Overlay );

			Date = Instantiate( DateManagerObject );
			Date.name = Date.name.Substring( 0, Date.name.Length - 7 );
			Date.transform.SetParent( transform );
			m_runtimeManagers.Add( Date );

			Analytics = Instantiate( AnalyticsManagerObject );
			Analytics.name = Analytics.name.Substring( 0, Analytics.name.Length - 7 );
			Analytics.transform.SetParent( transform );
			m_runtimeManagers.Add( Analytics );

			Steam = Instantiate( SteamManagerObject );
			Steam.name = Steam.name.Substring( 0, Steam.name.Length - 7 );
			Steam.transform.SetParent( transform );
			m_runtimeManagers.Add( Steam );

			// The count is set before any Initialize call, because a manager may call onComplete
			// at once, inside the loop.
			m_numManagersToInformOfInitialization = m_runtimeManagers.Count;
			if( m_numManagersToInformOfInitialization > 0 )
			{
				for( var i = 0; i < m_runtimeManagers.Count; ++i )
				{
					m_runtimeManagers[i].Initialize( OnManagerInitializationComplete );
				}
			}
			else
			{
				// With no managers, completion is signaled directly so the event still fires.
				OnManagerInitializationComplete();
			}
		}

		private void OnManagerInitializationComplete()
		{
			--m_numManagersToInformOfInitialization;
			// Using <= rather than == still fires if a manager calls onComplete more than once,
			// but the event can then fire again.
			if( m_numManagersToInformOfInitialization <= 0 )
			{
				InvokeManagersInitializedEvent();
			}
		}

		private void InvokeManagersInitializedEvent()
		{
			// The initialization scene is unloaded before listeners run, and SceneToLoad is
			// cleared only after they had the chance to read it.
			UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync( "InitializationScene" );
			if( ManagersInitializedEvent != null )
			{
				ManagersInitializedEvent();
			}

			sm_sceneToLoad = null;
		}
	}
}
