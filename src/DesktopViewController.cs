/*
 * Builds the email desktop: for each thread in the passed EmailList, or DebugList when none is
 * passed, it instantiates a preview under EmailListParent, then shows the first thread in
 * EmailFull and selects its preview. It reports the thread names and an accept-response index to
 * analytics. It then tracks whether the overlay cursor lies inside ScreenBounds, swapping the
 * cursor image on each crossing and playing a click sound only for presses on the screen. Leaving
 * goes through the loading scene, either back to the current day's room or to a named scene after
 * GameState moves to the thread's next day and part.
 */
using FMODUnity;
using SoldeNix;
using UnityEngine;
using UnityEngine.UI;

public class DesktopViewController : Singleton<DesktopViewController>, ISceneViewController
{
    public bool Initialized { get; private set; }
    public Camera Camera;
    public EmailList DebugList;
    public GameObject EmailListParent;
    public EmailPreview EmailPreviewPrefab;
    public EmailThreadContainer EmailFull;
    public RectTransform ScreenBounds;

    public Texture2D DesktopCursorImage;
    public Vector2 DesktopCursorOffset = Vector2.zero;

    private bool m_cursorOnDesktop = false;

    public override void Awake()
    {
        IsPersistent = false;
        base.Awake();
    }

    public void Initialize(object loadData)
    {
        // Any load data that is not an EmailList, including null, falls back to the
        // inspector-assigned DebugList.
        var emailList = loadData as EmailList;
        if( emailList == null )
        {
            emailList = DebugList;
        }

        for (var i = 0; i < emailList.Threads.Count; ++i)
        {
            var emailListing = Instantiate(EmailPreviewPrefab);
            emailListing.EmailThreadAsset = emailList.Threads[i];
            emailListing.transform.SetParent(EmailListParent.transform, false);
            emailListing.transform.SetAsLastSibling();
            // The first thread is opened in full and its preview selected; with no threads,
            // nothing is opened.
            if (i == 0)
            {
                SetupFullEmail(emailList.Threads[0]);
                emailListing.GetComponent<Selectable>().Select();
            }
        }

        ManagerLocator.Analytics.StartSceneTimer( "Desktop" );
        var emailNames = new string[emailList.Threads.Count];
        // Stays -1 when no thread has an AcceptResponse; with several, the last one wins, e.g.
        // AcceptResponse on threads 0 and 2 reports 2.
        var acceptResponseIndex = -1;
        for( var i = 0; i < emailList.Threads.Count; ++i )
        {
            emailNames[i] = emailList.Threads[i].name;
            if( !string.IsNullOrEmpty( emailList.Threads[i].AcceptResponse ) )
            {
                acceptResponseIndex = i;
            }
        }
        ManagerLocator.Analytics.SendEmailCount( emailNames, acceptResponseIndex );

        // Seeds the cached state, so Update reacts only to later crossings of ScreenBounds.
        m_cursorOnDesktop = IsOnScreen();
        if( m_cursorOnDesktop )
        {
            ManagerLocator.Overlay.Cursor.SetCursorImage( DesktopCursorImage, DesktopCursorOffset );
        }
        // Removed again in OnDisable, so presses are handled only while this controller is
        // enabled.
        ManagerLocator.Overlay.Cursor.StationCursorDownEvent += OnCursorPressed;

        Initialized = true;
    }

    private void OnDisable()
    {
        ManagerLocator.Overlay.Cursor.StationCursorDownEvent -= OnCursorPressed;
    }

    private void Update()
    {
        // The cursor image changes only on a transition, not every frame; leaving the screen
        // passes a null image.
        var cursorOnDesktop = IsOnScreen();
        if( m_cursorOnDesktop != cursorOnDesktop )
        {
            m_cursorOnDesktop = cursorOnDesktop;
            if ( m_cursorOnDesktop )
            {
                ManagerLocator.Overlay.Cursor.SetCursorImage( DesktopCursorImage, DesktopCursorOffset );
            }
            else
            {
                ManagerLocator.Overlay.Cursor.SetCursorImage( null, DesktopCursorOffset );
            }
        }
    }

    public void SetupFullEmail(EmailThread thread)
    {
        EmailFull.SetThread(thread);
        ManagerLocator.Analytics.StartReadingEmailThread( thread.name );
    }

    public void ExitDesktop()
    {
        // Reported as an early exit before the desktop timing ends; GameState's day and part are
        // left unchanged.
        ManagerLocator.Analytics.EarlyExit();
        ManagerLocator.Analytics.EndDesktop( GameState.Day, GameState.Part );
        ManagerLocator.SceneManager.LoadSceneAsync( "Loading", LoadingViewController.CreateLoadingData( GameState.GetRoomSceneForCurrentDay(), null, Color.white, Color.white, null ), null );
    }

    public void SetDayAndPartAndExitToScene( EmailThread thread, string scene )
    {
        ManagerLocator.Analytics.EndDesktop( GameState.Day, GameState.Part );
        // Day and part change before the scene load starts, so the next scene reads the new
        // values.
        GameState.SetDayAndPart( thread.NextDay, thread.NextPart, false );
        ManagerLocator.Analytics.StartSceneTimer( "Station" );
        var roomData = new RoomController.RoomControllerData();
        roomData.Outfit = thread.Outfit;
        ManagerLocator.SceneManager.LoadSceneAsync( "Loading", LoadingViewController.CreateLoadingData( scene, null, Color.white, Color.white, roomData ), null );
    }

    /// <summary>
    /// Same as the overload above, but the part comes from partOverride instead of thread.NextPart.
    /// </summary>
    public void SetDayAndPartAndExitToScene(EmailThread thread, string scene, int partOverride)
    {
        ManagerLocator.Analytics.EndDesktop(GameState.Day, GameState.Part);
        GameState.SetDayAndPart(thread.NextDay, partOverride, false);
        ManagerLocator.Analytics.StartSceneTimer("Station");
        var roomData = new RoomController.RoomControllerData();
        roomData.Outfit = thread.Outfit;
        ManagerLocator.SceneManager.LoadSceneAsync("Loading", LoadingViewController.CreateLoadingData( scene, null, Color.white, Color.white, roomData), null);
    }

    private bool IsOnScreen()
    {
        return RectTransformUtility.RectangleContainsScreenPoint(ScreenBounds, ManagerLocator.Overlay.Cursor.Position, Camera);
    }

    private void OnCursorPressed(Vector2 position)
    {
        // Uses the state cached by Update or Initialize rather than testing the position passed
        // in.
        if (m_cursorOnDesktop)
        {
            RuntimeManager.PlayOneShot(FMODConstants.Events.UI.MouseDownGuid);
        }
    }
}
