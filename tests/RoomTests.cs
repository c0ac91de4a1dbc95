/*
 * Drives the room scenes through Play: each test starts a fresh game and reaches a prep room
 * either by the splash click or by setting the day and part and loading through the loading
 * screen, then sends mouse and key commands and checks the room's objects, cursor, cameras, saves
 * and printed lines. ToRoom and ToRoomFromSplash return only once the room cursor allows control,
 * so the commands after them are not lost to the intro's lock. Room scene names join the day's
 * room scene with day and part, as in PrepRoom_1_1.
 */
using System.IO;
using SoldeNix;
using UnityEngine;
using Xunit;

/// <summary>
/// Room setup, room control and room transitions.
/// </summary>
public class RoomTests
{
    /// <summary>
    /// Into the room of that day and part through the loading screen, as the game goes there.
    /// </summary>
    private static RoomController ToRoom(int day, int part)
    {
        // Play.Start returns on Splash, so the day and part set next are in place before any room
        // exists.
        Play.Start("InitializationScene");
        GameState.SetDayAndPart(day, part, false);
        // The room is reached the way the game reaches it: the Loading scene gets data naming the
        // room scene, with white fade colours and no text or emails.
        ManagerLocator.SceneManager.LoadSceneAsync("Loading", LoadingViewController.CreateLoadingData(GameState.GetRoomSceneForCurrentDay(), null, Color.white, Color.white, null), null);
        // WaitForScene also waits until the Loading scene is gone; for day 1 part 1 the name is
        // PrepRoom_1_1, the scene the splash route reaches.
        Play.WaitForScene(GameState.GetRoomSceneForCurrentDay() + "_" + day + "_" + part, 10f);
        // Control stays off while the intro plays, so this wait keeps the caller's first click
        // from being ignored.
        Play.WaitFor(() => RoomController.Instance.Cursor.CanControlCharacter, 5f, "control");
        return RoomController.Instance;
    }

    [Fact]
    public void TheRoomSpawnsItsPartsDressesThePlayerSavesAndPlaysTheIntro()
    {
        Play.Start("InitializationScene");
        // The click on the splash starts play in day 1 part 1.
        Play.Run("click 640 200");
        Play.WaitForScene("PrepRoom_1_1", 10f);
        RoomController room = RoomController.Instance;

        // The player is spawned under the room object, and the cursor is an instantiated prefab,
        // hence its (Clone) name.
        Assert.Equal(room.transform, room.Player.transform.parent);
        Assert.NotNull(Play.Find("FmodListener").GetComponent<FMODUnity.StudioListener>());
        Assert.Equal("RoomCursor(Clone)", room.Cursor.name);
        // Both cameras share one parent, which the viewing-room transition moves as a whole.
        Assert.Equal(room.ViewingRoomCamera.transform.parent, room.PrepRoomCamera.transform.parent);
        Assert.True(room.Player.PrepRoomMesh.activeSelf && !room.Player.ViewingRoomMesh.activeSelf);
        Assert.Equal(new Vector3(0f, 0f, -1f), room.Player.transform.position);
        // Right after the load the player stands at the spawn point and the intro still holds
        // control.
        Assert.False(room.Cursor.CanControlCharacter);
        // The room's load writes slot zero into the fresh folder Play.Start made.
        Play.WaitFor(() => File.Exists(Path.Combine(Play.DataPath, "savedata0")), 5f, "the save");
        Play.WaitFor(() => room.Cursor.CanControlCharacter, 3f, "the end of the intro");
        Assert.True(room.Player.GetComponentInChildren<Animator>().GetBool("IntroDone"));
    }

    [Fact]
    public void AFourByThreeScreenGetsTheTallerViewAndAReturnResumesAtTheSavedPosition()
    {
        Play.Start("InitializationScene");
        // The resolution is set before the splash click, so the room sees 4:3 when it sets up its
        // camera.
        Screen.SetResolution(1024, 768, true);
        RoomController room = ToRoomFromSplash();
        Assert.Equal(RoomController.ORTHO_HEIGHT_4_3, room.GetCameraOrthoSize());

        Play.Run("click 840 460", "wait 2");
        // After the walk the player stands on the agent's destination; that spot is what the
        // return must restore.
        Vector3 spot = room.Player.AgentController.Agent.destination;
        Assert.Equal(spot, room.Player.transform.position);
        // An empty email list is enough to open the desktop of day 1.
        room.GoToDesktopScene(ScriptableObject.CreateInstance<EmailList>());
        Play.WaitForScene("Desktop_1", 10f);
        // Leaving the desktop loads the room scene anew with a new RoomController, so the checks
        // below use RoomController.Instance rather than room.
        DesktopViewController.Instance.ExitDesktop();
        Play.WaitForScene("PrepRoom_1_1", 10f);

        // The height is the agent's, which starts on the floor at 0.
        Assert.Equal(new Vector3(spot.x, 0f, spot.z), RoomController.Instance.Player.transform.position);
        Assert.True(RoomController.Instance.Cursor.CanControlCharacter);
    }

    private static RoomController ToRoomFromSplash()
    {
        // Expects Play.Start to have run already; unlike ToRoom it keeps the game's own start and
        // any screen settings made before it.
        Play.Run("click 640 200");
        Play.WaitForScene("PrepRoom_1_1", 10f);
        Play.WaitFor(() => RoomController.Instance.Cursor.CanControlCharacter, 5f, "control");
        return RoomController.Instance;
    }

    [Fact]
    public void ClicksWalkHoversHighlightAndADestinationActsOnArrival()
    {
        RoomController room = ToRoom(1, 1);
        Play.Run("click 640 260");
        // The agent's destination and the move marker both take the clicked point.
        Assert.Equal(new Vector3(0f, 0.1f, -1f), room.Player.AgentController.Agent.destination);
        Assert.Equal(new Vector3(0f, 0.1f, -1f), room.MoveProjector.transform.position);

        Renderer computer = Play.Find("Computer").GetComponent<Renderer>();
        // Hovering the computer tints its material with the options' highlight colour; moving off
        // it restores white.
        Play.Run("mouse 340 560");
        Assert.Equal(GameOptions.GetHighlightColour(), computer.material.color);
        Play.Run("mouse 640 260");
        Assert.Equal(Color.white, computer.material.color);

        Play.Run("click 340 560");
        // On arrival at the computer the UseComputer flag is set, player control stops and the
        // desktop loads.
        Play.WaitFor(() => room.Player.GetComponentInChildren<Animator>().GetBool("UseComputer"), 3f, "the arrival");
        Assert.False(room.Player.AgentController.CanControl);
        Play.WaitForScene("Desktop_1", 10f);
        // The analytics line was printed when the room started; Printed searches every line since
        // Play.Start.
        Assert.True(Play.Printed("[analytics] PrepRoomStart Day=1 Part=1"));
    }

    [Fact]
    public void InputIsIgnoredWhilePausedOrLockedAndALaterClickDropsTheArrival()
    {
        RoomController room = ToRoom(1, 1);
        // Escape pauses, so this floor click must leave the destination as it was; the second
        // Escape resumes.
        Play.Run("key Escape", "click 640 260");
        Assert.NotEqual(new Vector3(0f, 0.1f, -1f), room.Player.AgentController.Agent.destination);
        Play.Run("key Escape");

        // Clicking the coworker walks there and opens its popup; while it shows, floor clicks are
        // ignored, and the click at 640 440 closes it and gives control back.
        Play.Run("click 940 160", "wait 3");
        GameObject popup = ((InteractiveSpokenDialog)Play.Find("Coworker").GetComponent<InteractiveDestination>()).Popup;
        Assert.True(popup.activeSelf);
        Play.Run("click 640 260");
        Assert.NotEqual(new Vector3(0f, 0.1f, -1f), room.Player.AgentController.Agent.destination);
        Play.Run("click 640 440");
        Assert.False(popup.activeSelf);
        Assert.True(room.Cursor.CanControlCharacter);

        // A floor click before the computer is reached replaces the destination, so the arrival
        // never sets UseComputer.
        Play.Run("click 340 560", "click 640 260", "wait 3");
        Assert.False(room.Player.GetComponentInChildren<Animator>().GetBool("UseComputer"));
        // This click reveals the stairs exit, whose material alpha fades up to 1.
        Play.Run("click 340 160");
        Play.WaitFor(() => Play.Find("StairsExit") != null && Play.Find("StairsExit").GetComponent<Renderer>().material.GetFloat("_Alpha") == 1f, 5f, "the revealed exit");
        // The fade has ended: it no longer sets the alpha.
        Material exit = Play.Find("StairsExit").GetComponent<Renderer>().material;
        exit.SetFloat("_Alpha", 0.5f);
        Play.Run("wait 0.1");
        Assert.Equal(0.5f, exit.GetFloat("_Alpha"));
    }

    [Fact]
    public void TheViewingRoomTransitionMovesTheCamerasAndEndingTheDayLoadsTheNext()
    {
        RoomController room = ToRoom(1, 3);
        Play.Run("click 1140 360");
        // While the doorway link runs, both the room cursor and the agent refuse control.
        Play.WaitFor(() => room.DoorwayLink.activated, 4f, "the door");
        Assert.False(room.Cursor.CanControlCharacter);
        Assert.False(room.Player.AgentController.CanControl);
        // The 4.2 s of frames cover the transition: the viewing camera ends fully shown, the prep
        // camera off, their shared parent on the viewing target and the door closed.
        Play.Run("wait 4.2");

        Assert.Equal(1f, room.ViewingRoomCamera.Alpha);
        Assert.False(room.PrepRoomCamera.gameObject.activeSelf);
        Assert.Equal(room.ViewingRoomCameraTarget.position, room.PrepRoomCamera.transform.parent.position);
        Assert.True(room.DoorAnimator.GetBool("Close"));
        Assert.True(room.Cursor.CanControlCharacter);

        // Ending the day from the viewing room goes through the loading screen, whose fade text
        // names the next day, and lands in part 1 of day 2 in normal clothes.
        Play.Run("click 640 560");
        Play.WaitForScene("PrepRoom_2_1", 12f);
        Assert.True(Play.Printed("[text] FadeText: Tuesday, March 5"));
        Assert.Equal(2, GameState.Day);
        Assert.Equal(PlayerManager.PlayerOutfit.Normal, PlayerManager.LastOutfit);
    }

    [Fact]
    public void StationsCremationSoundAndCameraSizeAreReachedFromTheRoom()
    {
        RoomController room = ToRoom(1, 1);
        // This station lowers the ortho size half a unit below the 16:9 height, and the viewing
        // camera takes the same size.
        Play.Run("click 940 560", "wait 3");
        Assert.Equal(RoomController.ORTHO_HEIGHT_16_9 - 0.5f, room.GetCameraOrthoSize());
        Assert.Equal(room.GetCameraOrthoSize(), room.ViewingRoomCamera.GetComponent<Camera>().orthographicSize);

        // ToRoom restarts the whole game, so the three rooms here share no state.
        ToRoom(2, 4);
        Play.Run("click 340 560", "wait 3");
        // The cremation loop starts at one station and is released at the other.
        Assert.True(Play.Printed("[sound] start event:/SFX/Cremation/CremationLoop"));
        Play.Run("click 340 160", "wait 3");
        Assert.True(Play.Printed("[sound] release event:/SFX/Cremation/CremationLoop"));

        ToRoom(2, 3);
        Play.Run("click 340 160");
        // Going to the cremulator from part 3 advances the part to 4 on the way.
        Play.WaitForScene("Cremulator_2", 12f);
        Assert.Equal(4, GameState.Part);
    }
}
