/*
 * Drives the station scenes with the example's commands: tests either start straight in a station
 * scene or go through ToStation, which sets the day, part 2 and the suicide flag and loads the
 * station through the loading screen into the named sequence scene. s_welcome clicks away the two
 * welcome messages before any tool responds. Progress is read from the "Starting action" lines the
 * scene's Sequence prints, and actions still inactive are looked up and adjusted before they run.
 */
using SoldeNix;
using UnityEngine;
using Xunit;

/// <summary>
/// Stations and sequences, driven by the example's tool buttons (a column at x 1240: Sponge 680, Razor 632,
/// CottonBall 536, Thread 488, Scalpel 392, Tubing 344, Trocar 200, EmbalmingMachine 152, Forceps 104).
/// </summary>
public class StationTests
{
    /// <summary>
    /// Each click follows a wait of 1.1 s so the message it dismisses is already shown.
    /// </summary>
    private static readonly string[] s_welcome = { "wait 1.1", "click 640 360", "wait 1.1", "click 640 360" };

    private static void ToStation(int day, string station, string sequence, bool suicide)
    {
        Play.Start("InitializationScene");
        // Day and flag are set before the load, so the station picks its sequence scene, for
        // instance Embalming_2b on day 2 with the flag on.
        GameState.SetDayAndPart(day, 2, false);
        GameState.SuicideSelected = suicide;
        ManagerLocator.SceneManager.LoadSceneAsync("Loading", LoadingViewController.CreateLoadingData(station, null, Color.white, Color.white, null), null);
        Play.WaitForScene(sequence, 12f);
    }

    /// <summary>
    /// An action of the scene's sequence, found while it still waits inactive for its turn.
    /// </summary>
    private static T SequenceAction<T>(string name) where T : SequenceableAction
    {
        // GameObject.Find skips inactive objects, so the action is taken from the Sequence's own
        // list.
        return (T)Play.Find("Sequence").GetComponent<Sequence>().m_actions.Find(action => action.name == name);
    }

    private static bool Started(string action)
    {
        return Play.Printed("Starting action " + action);
    }

    [Fact]
    public void ToolButtonsSetTheCursorShowTheirNameAndTheStationReturnsInFuneralClothes()
    {
        Play.Start("Embalming", "Embalming_1");
        // Starting in the Embalming scene directly leaves the game in part 3.
        Assert.Equal(3, GameState.Part);
        Play.Run("mouse 1240 680", "wait 0.1");
        // Before the welcome is clicked away, hovering a tool prints no name.
        Assert.False(Play.Printed("[text] ToolText"));
        Play.Run(s_welcome);

        Play.Run("mouse 1240 632", "wait 0.1");
        Assert.True(Play.Printed("[text] ToolText: Razor"));
        // Taking the sponge and clicking the body sets the sponge cursor with its hotspot offset
        // and starts its sound.
        Play.Run("click 1240 680", "click 640 100");
        Assert.Equal(StationCursor.StationButtonType.Sponge, StationController.Instance.StationCursor.CurrentCursorType);
        Assert.True(Play.Printed("[cursor] SpongeCursor offset (8.0, 8.0)"));
        Assert.True(Play.Printed("[sound] start event:/SFX/Tools/Sponge"));

        ((EmbalmingController)StationController.Instance).EndEmbalming();
        Play.WaitForScene("PrepRoom_1_3", 12f);
        // Ending the embalming returns to the room of part 3, where the player wears the
        // viewing-room mesh.
        Assert.True(RoomController.Instance.Player.ViewingRoomMesh.activeSelf);
    }

    [Fact]
    public void TheSuicideCaseTakesTheBSceneWhoseLockedMachineButtonDoesNothing()
    {
        ToStation(2, "Embalming", "Embalming_2b", true);
        Assert.True(Play.Printed("[text] InfoText: This case needs special care"));
        Play.Run("click 1240 152");
        // In the b scene the machine button is locked, so clicking it leaves no tool chosen.
        Assert.Equal(StationCursor.StationButtonType.None, StationController.Instance.StationCursor.CurrentCursorType);
    }

    [Fact]
    public void TheFirstEmbalmingRunsEveryActionInOrderAndEndsInTheViewingPart()
    {
        Play.Start("Embalming", "Embalming_1");
        Play.Run(s_welcome);
        // Each tool is taken and used in turn, sponge, razor, cotton balls, scalpel, with waits
        // that let each action finish.
        Play.Run("click 1240 680", "mouse 540 360", "drag 640 360", "wait 1.5");
        Play.Run("click 1240 632", "mouse 690 420", "drag 780 420", "wait 1.5");
        Play.Run("click 1240 536", "click 600 500", "click 680 500");
        Play.Run("click 1240 392", "click 640 300");

        Assert.True(Play.Printed("[analytics] Station Day=1 Part=3"));
        // Lines keeps print order, so comparing indexes checks that washing started before
        // shaving.
        Assert.True(Play.Lines.IndexOf("Starting action Washing") < Play.Lines.IndexOf("Starting action Shaving"));
        Play.WaitForScene("PrepRoom_1_3", 12f);
    }

    [Fact]
    public void WashingShavingAndEyeCappingCountEveryPieceOnlyWithThePressedRightTool()
    {
        Play.Start("Embalming", "Embalming_1");
        // An atlas of 2 columns by 4 rows: cell 6 is the first of the fourth row.
        SequenceAction<EyeCappingSequence>("EyeCapping").Columns = 2;
        Play.Run(s_welcome);
        // Scrubbing only the first region leaves PickRazor unstarted; the drag over the second
        // region completes washing.
        Play.Run("click 1240 680", "mouse 530 360", "drag 545 360", "mouse 620 360", "wait 1.5");
        Assert.False(Started("PickRazor"));
        Play.Run("drag 630 360", "wait 1.5");
        Assert.True(Started("PickRazor"));

        Play.Run("click 1240 632", "mouse 690 420", "drag 700 420", "wait 1.5");
        Assert.False(Started("PickCottonBall"));
        Play.Run("mouse 760 420", "drag 770 420", "wait 1.5");
        Assert.True(Started("PickCottonBall"));

        Renderer body = Play.Find("Body").GetComponent<Renderer>();
        Play.Run("click 600 500");
        // A click without a tool pressed leaves the offset at cell 0.
        Assert.Equal(Vector2.zero, body.material.mainTextureOffset);
        Play.Run("click 1240 536", "click 600 500");
        // With 2 columns, cell 1 is at (0.5, 0) and cell 6, first of the fourth of 4 rows, at (0,
        // -0.75).
        Assert.Equal(new Vector2(0.5f, 0f), body.material.mainTextureOffset);
        Play.Run("click 680 500");
        Assert.Equal(new Vector2(0f, -0.75f), body.material.mainTextureOffset);
        Assert.True(Started("PickScalpel"));
    }

    [Fact]
    public void HoldingRestartsOnReleaseTheMachinePumpsAndTheSutureIsTracedInOrderFromAnEnd()
    {
        ToStation(2, "Embalming", "Embalming_2", false);
        SequenceAction<TileableUVUpdateSequence>("RestedFace").Columns = 2;
        Renderer body = Play.Find("Body").GetComponent<Renderer>();
        // Releasing after 0.5 s prints a hint and restarts the hold, so 0.6 s into the next hold
        // the machine is still locked and 1.1 s in it unlocks.
        Play.Run("click 1240 200", "mouse 640 300", "down", "wait 0.5", "up");
        Assert.True(Play.Printed("[text] InfoText: Keep holding the trocar."));
        Play.Run("down", "wait 0.6");
        Assert.False(Started("UnlockMachine"));
        Play.Run("wait 0.5", "up");
        Assert.True(Started("UnlockMachine"));

        // Pumping for 2.5 s fills the liquid bar to a height of 20, starts and releases the
        // machine sound and turns the button off.
        Play.Run("click 1240 152", "wait 2.5");
        EmbalmingButton machine = (EmbalmingButton)StationController.Instance.GetStationButton(StationCursor.StationButtonType.EmbalmingMachine);
        Assert.Equal(20f, machine.Liquid.rect.height);
        Assert.True(Play.Printed("[sound] start event:/SFX/Embalming/Machine"));
        Assert.True(Play.Printed("[sound] release event:/SFX/Embalming/Machine"));
        Assert.False(machine.ButtonOn.activeSelf);

        // Tracing from 640 toward 720 does not finish the suture; only the drag back to 560
        // completes it and starts RestedFace.
        Play.Run("click 1240 488", "mouse 640 250", "drag 720 250");
        Assert.False(Started("RestedFace"));
        Play.Run("drag 560 250");
        Assert.True(Started("RestedFace"));
        Assert.Equal(new Vector2(0.5f, -0.5f), body.material.mainTextureOffset);
    }

    [Fact]
    public void DraggedItemsCompleteOnlyAtTheirTargets()
    {
        Play.Start("CremationPrep", "CremationPrep_2");
        Play.Run("click 1240 104", "mouse 600 400", "drag 500 300");
        // The ring follows the drag through StationPoint but completes only when dropped at 400
        // 200, where its drop sound plays.
        Assert.Equal(ExampleGame.StationPoint(500f, 300f), Play.Find("RingItem").transform.position);
        Assert.False(Started("Tube"));
        Play.Run("drag 400 200");
        Assert.True(Play.Printed("[sound] one-shot event:/SFX/Cremation/RingDrop"));

        Play.Run("click 1240 344", "mouse 500 300", "drag 700 300");
        Assert.True(Play.Printed("[sound] start event:/SFX/Cremation/TubeSlide"));
        // The tube slides with its sound and drops only once dragged on to 850 300.
        Assert.False(Play.Printed("TubeDrop"));
        Play.Run("drag 850 300");
        Assert.True(Play.Printed("[sound] one-shot event:/SFX/Cremation/TubeDrop"));
    }

    [Fact]
    public void TheCollectionEndsWhenTheRemainsReachTheProcessorAndTakesTheSpringOffTheCursor()
    {
        Play.Start("Cremulator", "Cremulator_2");
        // Dragging the remains into the processor bumps it, starts the processing action and its
        // music, and removes the cursor's SpringJoint2D.
        Play.Run("click 1240 104", "mouse 500 450", "drag 800 250");

        Assert.True(Play.Printed("[sound] one-shot event:/SFX/Cremation/Bump"));
        Assert.True(Play.Printed("[sound] start event:/Music/Cremulator"));
        Assert.True(Started("Processing"));
        Assert.Null(StationController.Instance.StationCursor.GetComponent<SpringJoint2D>());
    }
}
