/*
 * Checks the overlay, music and demo managers through input commands and direct calls. Escape and
 * clicks at fixed points open and close the pause and debug menus, and Escape does not pause on
 * the splash or the loading screen. Paused rooms and stations ignore pointer input, and music
 * starts, stops and takes parameters once per event. The demo manager's private flag and Reset are
 * reached by reflection.
 */
using System.Reflection;
using SoldeNix;
using UnityEngine;
using Xunit;
using SceneManager = UnityEngine.SceneManagement.SceneManager;

/// <summary>
/// Pause and debug menu, music, demo manager.
/// </summary>
public class OverlayTests
{
    [Fact]
    public void EscapePausesAndThePauseMenuOpensAndClosesTheDebugMenu()
    {
        Play.Start("PrepRoom", "PrepRoom_1_1");
        OverlayManager overlay = ManagerLocator.Overlay;

        Play.Run("key Escape", "click 640 440");
        // Both the flags and the menu objects are checked, so the state and what is shown must
        // agree.
        Assert.True(overlay.IsPaused && overlay.PauseMenu.activeSelf);
        Assert.True(overlay.IsDebug && overlay.DebugMenu.activeSelf);

        Play.Run("click 640 320", "click 640 500");
        Assert.False(overlay.IsDebug || overlay.DebugMenu.activeSelf);
        Assert.False(overlay.IsPaused || overlay.PauseMenu.activeSelf);
    }

    [Fact]
    public void CancelTogglesPauseButNotOnTheSplashOrTheLoadingScreen()
    {
        Play.Start("InitializationScene");
        OverlayManager overlay = ManagerLocator.Overlay;

        // Escape does nothing on the splash. The click at (640, 200) leads into Loading, where
        // Escape is also ignored, and only in PrepRoom does Escape toggle pause both ways.
        Play.Run("key Escape");
        Assert.False(overlay.IsPaused);
        Play.Run("click 640 200");
        Play.WaitFor(() => SceneManager.GetActiveScene().name == "Loading", 1f, "the loading screen");
        Play.Run("key Escape");
        Assert.False(overlay.IsPaused);

        Play.WaitForScene("PrepRoom", 10f);
        Play.Run("key Escape");
        Assert.True(overlay.IsPaused);
        Play.Run("key Escape");
        Assert.False(overlay.IsPaused);
    }

    [Fact]
    public void TheRoomCursorIgnoresClicksWhilePaused()
    {
        Play.Start("PrepRoom", "PrepRoom_1_1");
        Play.WaitFor(() => RoomController.Instance.Cursor.CanControlCharacter, 3f, "control");
        UnityEngine.AI.NavMeshAgent agent = RoomController.Instance.Player.AgentController.Agent;

        // While paused, the click sets no path, and a second later the agent is still at its start
        // (0, 0, -1). Once unpaused, the same click gives the destination (2, 0.1, 1) at once.
        Play.Run("key Escape", "click 840 460", "wait 1");
        Assert.False(agent.hasPath);
        Assert.Equal(new Vector3(0f, 0f, -1f), agent.nextPosition);

        Play.Run("key Escape", "click 840 460");
        Assert.Equal(new Vector3(2f, 0.1f, 1f), agent.destination);
    }

    [Fact]
    public void TheStationCursorIgnoresThePointerAndPressesWhilePaused()
    {
        Play.Start("Embalming");
        GameObject cursor = Play.Find("StationCursor");
        // The first move, press and release happen unpaused. After Escape, the move to (900, 500)
        // and the press are ignored, so the body stays at the (300, 300) point and the collider
        // stays off.
        Play.Run("mouse 300 300", "down", "up", "key Escape", "mouse 900 500", "down");

        Assert.Equal(ExampleGame.StationPoint(300f, 300f), (Vector3)cursor.GetComponent<Rigidbody2D>().position);
        Assert.False(cursor.GetComponent<CircleCollider2D>().enabled);

        // The release is sent while still paused, then Escape unpauses, and after that the same
        // move and press take effect and the press enables the collider.
        Play.Run("up", "key Escape", "mouse 900 500", "down");
        Assert.Equal(ExampleGame.StationPoint(900f, 500f), (Vector3)cursor.GetComponent<Rigidbody2D>().position);
        Assert.True(cursor.GetComponent<CircleCollider2D>().enabled);
    }

    [Fact]
    public void TheDebugMenuPlaysMusicAndSetsItsParameter()
    {
        Play.Start("PrepRoom", "PrepRoom_1_1");

        // The two clicks made inside the debug menu lead to the theme starting and Intensity being
        // set to 1.
        Play.Run("key Escape", "click 640 440", "click 640 500", "click 640 380");

        Assert.True(Play.Printed("[sound] start event:/Music/Theme"));
        Assert.True(Play.Printed("[sound] parameter event:/Music/Theme Intensity = 1"));
    }

    [Fact]
    public void MusicRestartsOnlyForANewEventByGuidOrPath()
    {
        Play.Start("InitializationScene");
        MusicManager music = ManagerLocator.Music;

        // The parameter set before any music gives no /Music/ line. Posting the theme by path and
        // then by its GUID starts it only once.
        music.ApplyParameter("Intensity", 0.5f);
        music.PostMusicEvent("event:/Music/Theme");
        music.PostMusicEvent(FMODUnity.RuntimeManager.PathToGUID("event:/Music/Theme"));
        Assert.Single(Play.Lines.FindAll(line => line.Contains("/Music/")));

        // Posting Credits by GUID stops the theme with fade-out and releases it before starting
        // Credits. Posting it again by path does nothing, and the parameter then goes to Credits.
        music.PostMusicEvent(FMODUnity.RuntimeManager.PathToGUID("event:/Music/Credits"));
        music.PostMusicEvent("event:/Music/Credits");
        music.ApplyParameter("Intensity", 0.5f);
        Assert.Equal(new[] { "[sound] start event:/Music/Theme", "[sound] stop event:/Music/Theme (ALLOWFADEOUT)", "[sound] release event:/Music/Theme", "[sound] start event:/Music/Credits", "[sound] parameter event:/Music/Credits Intensity = 0.5" }, Play.Lines.FindAll(line => line.Contains("/Music/")).ToArray());
    }

    [Fact]
    public void TheDemoManagersResetLoadsTheSplashOnceManagersAreUp()
    {
        Play.Start("PrepRoom", "PrepRoom_1_1");
        DemoManager demo = ManagerLocator.Demo;
        Assert.True(demo.IsInitialized);
        // The m_canReset flag and Reset are private, so they are read and called by reflection.
        // The reset ends on the splash within 2 s, with PrepRoom unloaded and progress at day 0.
        Assert.True((bool)typeof(DemoManager).GetField("m_canReset", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(demo));

        typeof(DemoManager).GetMethod("Reset", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(demo, null);
        Play.WaitForScene("Splash", 2f);

        Assert.Equal("Splash", SceneManager.GetActiveScene().name);
        Assert.False(SceneManager.GetSceneByName("PrepRoom").isLoaded);
        Assert.Equal(0, GameState.Day);
    }
}
