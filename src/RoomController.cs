/*
 * Controls the room scene. Awake instantiates the player, both room cameras and an FMOD listener
 * under this object. Initialize picks the outfit, sets up the room cursor and loads the day's room
 * content additively. Once that content loads, it restores any saved position, triggers saving and
 * analytics timers, and plays an intro after the fade-in, or at once in debug. Other methods walk
 * the player into the viewing room with a camera cross-fade, leave for other scenes through the
 * Loading scene, and start or stop a looping cremation sound.
 */
using UnityEngine;
using SoldeNix;
using FMODUnity;
using FMOD.Studio;
using System.Collections;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

public class RoomController : Singleton<RoomController>, ISceneViewController
{
    public bool Initialized { get; private set; }    
    public int DebugDay = 0;
    public int DebugPart = 0;
    
    [SerializeField] private PlayerManager m_player;
    public PlayerManager Player { get { return m_player; } }

    [SerializeField]  private RoomCamera m_prepRoomCamera;
    public RoomCamera PrepRoomCamera { get { return m_prepRoomCamera; } }

    [SerializeField] private RoomCamera m_viewingRoomCamera;
    public RoomCamera ViewingRoomCamera { get { return m_viewingRoomCamera; } }

    [SerializeField] private ClickToMoveEffectController m_clickProjector;
    public ClickToMoveEffectController MoveProjector { get { return m_clickProjector; } }

    public Transform ViewingRoomEnterTarget;

    public Transform PrepRoomEnterTarget;

    /// <summary>
    /// Orthographic sizes. Only the 4:3 value is applied, in UpdateCameraHeights; other aspects
    /// keep the cameras' own sizes.
    /// </summary>
    public const float ORTHO_HEIGHT_16_9 = 3.6f;
    public const float ORTHO_HEIGHT_4_3 = 4.3f;

    public Color HighlightColour { get { return GameOptions.GetHighlightColour(); } }
    [SerializeField] private RoomCursor m_cursor;
    public RoomCursor Cursor { get { return m_cursor; } }

    /// <summary>
    /// Filled in Awake with every camera below this object, including inactive ones. The first
    /// entry decides the aspect test and GetCameraOrthoSize.
    /// </summary>
    private Camera[] m_cameras = new Camera[0];
    private GameObject m_cameraContainer;

    public Transform PrepRoomCameraTarget;
    public Transform ViewingRoomCameraTarget;
    public OffMeshLink DoorwayLink;
    public Animator DoorAnimator;

    public override void Awake()
    {
        IsPersistent = false;

        m_cameraContainer = new GameObject();
        m_cameraContainer.name = "Camera Container";
        m_cameraContainer.transform.SetParent(transform, false);

        // Each serialized reference is replaced by a new instance parented here, so after Awake
        // the properties return the scene instances.
        m_player = Instantiate(m_player);
        m_player.transform.SetParent(transform, false);

        m_prepRoomCamera = Instantiate(m_prepRoomCamera);
        m_prepRoomCamera.transform.SetParent(m_cameraContainer.transform, false);

        m_viewingRoomCamera = Instantiate(m_viewingRoomCamera);
        m_viewingRoomCamera.transform.SetParent(m_cameraContainer.transform, false);

        // Ensure the FMOD Listener is in the scene.
        GameObject listener = new GameObject("FmodListener");
        listener.transform.SetParent(m_cameraContainer.transform, false);
        listener.AddComponent<StudioListener>();
        // The listener copies the prep camera's local pose and moves with the camera container
        // during the viewing room transition.
        listener.transform.localPosition = m_prepRoomCamera.transform.localPosition;
        listener.transform.localRotation = m_prepRoomCamera.transform.localRotation;
        m_cameras = GetComponentsInChildren<Camera>(true);

        UpdateCameraHeights();
        base.Awake();
    }

    private void UpdateCameraHeights()
    {
        // Example: at 1024x768 the aspect is 1.3333, within 0.001 of 4/3, so every camera gets
        // size 4.3. At 16:9 the sizes stay unchanged. This throws if no camera was found.
        bool isStandardRes = (Mathf.Abs(m_cameras[0].aspect - (4.0f/3.0f)) < 0.001f);

        if(isStandardRes)
        {
            for(int i = 0; i < m_cameras.Length; i++)
            {
                m_cameras[i].orthographicSize = ORTHO_HEIGHT_4_3;
            }
        }
    }

    public void Initialize(object loadData)
    {
        bool isDebug = false;
        // Day 0 is treated as debug: the debug day and part are applied, and later the intro plays
        // without waiting for the fade event.
        if(GameState.Day == 0)
        {
            isDebug = true;
            GameState.SetDayAndPart(DebugDay, DebugPart, true);
        }

        // An outfit passed in RoomControllerData replaces the stored last outfit.
        if(loadData is RoomControllerData)
        {
            PlayerManager.LastOutfit = ((RoomControllerData)loadData).Outfit;
        }

        if(PlayerManager.LastOutfit == PlayerManager.PlayerOutfit.None)
        { 
            // This is the default when coming straight from the Splash screen.
            // For the Prep scene we set the outfit based on game state.

            if(GameState.Part == 1) //Prep
            {
                PlayerManager.LastOutfit = GameState.GetOutfitForDay();
            }
            else //Viewing
            {
                PlayerManager.LastOutfit = PlayerManager.PlayerOutfit.Funeral;
            }
        }
        m_player.ChangeOutfit(PlayerManager.LastOutfit);

        ManagerLocator.Overlay.Cursor.SetCursorImage(null, Vector2.zero);
        // Cursor still refers to the serialized reference at this point; the next line replaces it
        // with an instance parented to this object.
        Cursor.CanControlCharacter = false;
        m_cursor = Instantiate(m_cursor);
        m_cursor.transform.SetParent(transform, false);
        m_cursor.Initialize(m_prepRoomCamera.Camera);

        // The additive scene name joins the day's room scene and the state identifier with an
        // underscore.
        m_additiveScene = GameState.GetRoomSceneForCurrentDay() + "_" + GameState.GetStateIdentifier();

        ManagerLocator.SceneManager.LoadSceneAdditiveAsync(m_additiveScene, null,
            delegate (SceneData sceneData)
            {
                // A saved position takes priority over the intro, which is only kept when no
                // position is saved. The flag is set true at the end, so a later load skips the
                // intro unless something clears it.
                if(GameState.HasSavedPosition)
                {
                    Player.transform.position = GameState.LastPosition;
                    Player.transform.rotation = GameState.LastRotation;
                }

                GameObject[] objects = sceneData.SceneAsset.GetRootGameObjects();

                // Every root object is searched; if several contain an intro, the last one found
                // is used.
                for(int i = 0; i < objects.Length; i++)
                { 
                    SaveOnRoomLoad save = objects[i].GetComponentInChildren<SaveOnRoomLoad>();
					PlayIntroSequenceOnRoomLoad intro = objects[i].GetComponentInChildren<PlayIntroSequenceOnRoomLoad>();

					if (save != null)
                    {
                        save.TrySaveProgress();

						// Part 1 is the prep room and any other part the viewing. A timer starts
						// only for a root object that has a save component.
						if(GameState.Part == 1)
						{
							ManagerLocator.Analytics.StartSceneTimer("PrepRoom");
						}
						else
						{
							ManagerLocator.Analytics.StartSceneTimer("Viewing");
						}
					}

					if(intro != null && !GameState.HasSavedPosition)
					{
						m_intro = intro;
					}
                }
                // When debugging a scene we don't rely on the fade event.
				if (isDebug)
				{
					PlayIntroSequence();
				}
				else
				{
					// PlayIntroSequence unsubscribes itself, so it runs once per subscription.
					ManagerLocator.Overlay.FadeInSceneEvent += PlayIntroSequence;
				}

                GameState.HasSavedPosition = true;
				Initialized = true;
            });
    }

    public void TransitionToViewingRoom()
    {
        // Activates the doorway link so the agent can path into the viewing room. Both input paths
        // stay locked until the transition coroutine restores them.
        DoorwayLink.activated = true;
        Player.AgentController.SetAgentDestination(ViewingRoomEnterTarget.position);
        Cursor.CanControlCharacter = false;
        Player.AgentController.CanControl = false;
        StartCoroutine(ViewingRoomTransition(1.0f, 3.0f, 1.0f));
    }

    /// <summary>
    /// In the first phase the viewing camera fades in over fadeInViewingRoomTime. The second phase
    /// fires the walk trigger, then over animationLengthTime fades the prep camera out while
    /// sliding the camera container from the prep target to the viewing target. Example: with 3 s
    /// of animation and 1.5 s elapsed, prep alpha is 0.5 and the container sits halfway.
    /// </summary>
    IEnumerator ViewingRoomTransition(float fadeInViewingRoomTime, float animationLengthTime, float fadeOutViewingRoomTime)
    {
        float timer = 0;
        //Fade the Viewing Room Camera in (to cover the waiting area)
        while (timer < fadeInViewingRoomTime)
        {
            // Clamping makes the last step land exactly on full alpha, which ends the loop.
            timer = Mathf.Clamp(timer + Time.deltaTime, 0, fadeInViewingRoomTime);
            m_viewingRoomCamera.Alpha = timer / fadeInViewingRoomTime;
            yield return null;
        }
        timer = 0; //Reset Timer
        Player.GetComponentInChildren<Animator>().SetTrigger("WalktoViewingRoom");
        yield return null;
        while (timer < animationLengthTime) //While not finished walking to the room
        {
            timer = Mathf.Clamp(timer + Time.deltaTime, 0, animationLengthTime);
            m_prepRoomCamera.Alpha = 1 - (timer / animationLengthTime);
            m_cameraContainer.transform.position = Vector3.Lerp(PrepRoomCameraTarget.position, ViewingRoomCameraTarget.position, (timer / animationLengthTime));
            yield return null;
        }
        // The agent is moved across the off-mesh link at once, then the door closes and control
        // returns.
        Player.AgentController.Agent.CompleteOffMeshLink();
        DoorAnimator.SetTrigger("Close");
        m_prepRoomCamera.Alpha = 0;
        Player.AgentController.CanControl = true;
        Cursor.CanControlCharacter = true;
    }

    public class RoomControllerData
    {
        public PlayerManager.PlayerOutfit Outfit;
        public float LoadingFakeWaitTime;
    }

    /// <summary>
    /// Set while the additive scene loads when an intro exists and no position is saved;
    /// PlayIntroSequence reads it.
    /// </summary>
    PlayIntroSequenceOnRoomLoad m_intro = null;

	void PlayIntroSequence()
	{
		// There is an event to listen for fading 
		if (null != m_intro)
		{
			StartCoroutine(IntroSequence(m_intro));
		}
		else
		{
			Cursor.CanControlCharacter = true;
		}

		ManagerLocator.Overlay.FadeInSceneEvent -= PlayIntroSequence;
	}

	/// <summary>
	/// Places the player at the sequence's transform and starts its animation. It waits
	/// LoopTimeFromFadeIn seconds, ends the animation, waits DelayBeforeControl seconds, then gives
	/// the cursor control.
	/// </summary>
	IEnumerator IntroSequence(PlayIntroSequenceOnRoomLoad sequence)
	{
        Player.transform.position = sequence.transform.position;
        Player.transform.rotation = sequence.transform.rotation;

        Animator playerAnimator = Player.GetComponentInChildren<Animator>();

		sequence.StartAnimation(playerAnimator);

		float timer = 0;

		while (timer < sequence.LoopTimeFromFadeIn)
		{
			timer += Time.deltaTime;
			yield return null;
		}
		sequence.TriggerAnimationComplete(playerAnimator);

        timer = 0.0f;
		while (timer < sequence.DelayBeforeControl)
		{
			timer += Time.deltaTime;
			yield return null;
		}

		Cursor.CanControlCharacter = true;
	}

    public float GetCameraOrthoSize()
    {
        return m_cameras[0].orthographicSize;
    }

    public void SetCameraOrthoSize(float newSize)
    {
        for(int i = 0; i < m_cameras.Length; i++)
        { 
            m_cameras[i].orthographicSize = newSize;
        }
    }

    public void GoToDesktopScene(EmailList emails)
    {
        // The next scene is "Desktop_" followed by the day number, and the emails are carried
        // through the Loading scene as that scene's data.
        ManagerLocator.Analytics.EndPrepRoomStart(GameState.Day, GameState.Part);
        
        ManagerLocator.SceneManager.LoadSceneAsync("Loading",
                                                   LoadingViewController.CreateLoadingData("Desktop_" + GameState.Day, null, Color.white, Color.white, emails), null);
    }

    public void GoToStationScene(Scenes.Scene nextScene, bool shouldIncrementPart)
    {
        // The part advances before loading, so the next scene sees the new part.
        if (shouldIncrementPart)
        {
            GameState.IncrementPart();
        }

        ManagerLocator.SceneManager.LoadSceneAsync("Loading",
                                                   LoadingViewController.CreateLoadingData(Scenes.GetSceneNameFromEnum(nextScene), null, Color.white, Color.white, null), null);
    }

    public void EndDay()
    {
        ManagerLocator.Analytics.EndPrepRoomViewing(GameState.Day, GameState.Part);
        
        // The day advances before the loading data is built, so the scene, the date text and the
        // outfit all come from the new day.
        GameState.IncrementDay();
        ManagerLocator.SceneManager.LoadSceneAsync("Loading",
                                                   LoadingViewController.CreateLoadingData(GameState.GetRoomSceneForCurrentDay(), ManagerLocator.Date.GetDateStringForCurrentDay(), Color.black, Color.white, new RoomControllerData { LoadingFakeWaitTime = 4.0f, Outfit = GameState.GetOutfitForDay() }), null);
    }

    EventInstance m_cremationLoopInstance;
    string m_additiveScene;

    public void StartCremationSound(Vector3 position)
    {
        // Creates and starts a 3D event instance at the given world position. StopCremationSound
        // stops it with fade-out and releases it.
        m_cremationLoopInstance = RuntimeManager.CreateInstance(FMODConstants.Events.SFX.Cremation.CremationLoopGuid);
        FMOD.ATTRIBUTES_3D attributes = new FMOD.ATTRIBUTES_3D { position = position.ToFMODVector() };
        m_cremationLoopInstance.set3DAttributes(attributes);
        m_cremationLoopInstance.start();
    }

    public void StopCremationSound()
    {
        if (null != m_cremationLoopInstance)
        {
            m_cremationLoopInstance.stop(STOP_MODE.ALLOWFADEOUT);
            m_cremationLoopInstance.release();
            m_cremationLoopInstance = null;
        }
    }
}
