/*
 * Builds the station scenes as chains of actions and registers each builder with Host under a
 * scene name. Each builder first calls NewSequence, which replaces the shared s_sequence, and then
 * appends actions through Step. Step parents each action under that sequence as an inactive object
 * and adds it to the sequence's list, so the order of calls is the order the actions run in.
 * Prompt, Tool and Finish each add one or two common steps. All positions pass through At, which
 * turns screen pixels into station points. Because s_sequence is shared, only one builder should
 * run at a time.
 */
using System.Collections.Generic;
using SoldeNix;
using UnityEngine;

/// <summary>
/// The stations' day sequence scenes; between them they use every action class. Positions are given in screen
/// pixels of the station camera (ExampleGame.StationPoint).
/// </summary>
public static class StationScenes
{
    /// <summary>
    /// Holds the sequence that the current builder is filling. It is null until the first
    /// NewSequence call, so calling Step before NewSequence throws on s_sequence.transform.
    /// </summary>
    private static Sequence s_sequence;

    /// <summary>
    /// The three Embalming_2/_3 entries share BuildEmbalming, and each lambda binds its own day and
    /// prompt. Embalming_2 and Embalming_2b differ only in the prompt text, and Embalming_3 differs
    /// only in the day it passes to Finish.
    /// </summary>
    public static void Register()
    {
        Host.RegisterScene("Embalming_1", BuildEmbalmingDay1);
        Host.RegisterScene("Embalming_2", () => BuildEmbalming(2, "Prepare the body for the viewing."));
        Host.RegisterScene("Embalming_2b", () => BuildEmbalming(2, "This case needs special care: prepare the body gently."));
        Host.RegisterScene("Embalming_3", () => BuildEmbalming(3, "Prepare the body for the viewing."));
        Host.RegisterScene("CremationPrep_2", BuildCremationPrep);
        Host.RegisterScene("Cremulator_2", BuildCremulator);
    }

    #region Building blocks

    private static Vector3 At(float screenX, float screenY)
    {
        return ExampleGame.StationPoint(screenX, screenY);
    }

    /// <summary>
    /// The body gets its own copy of the blank material, so texture cell changes made by
    /// EyeCappingSequence or TileableUVUpdateSequence touch only this body. The body is not
    /// parented to the sequence.
    /// </summary>
    private static MeshRenderer NewSequence()
    {
        s_sequence = new GameObject("Sequence").AddComponent<Sequence>();
        s_sequence.m_actions = new List<SequenceableAction>();
        MeshRenderer body = new GameObject("Body").AddComponent<MeshRenderer>();
        body.material = new Material(ExampleGame.BlankMaterial);
        return body;
    }

    /// <summary>
    /// The next action of the sequence, on an object of its own that the sequence activates when its turn comes.
    /// </summary>
    private static T Step<T>(string name) where T : SequenceableAction
    {
        T action = Inactive<T>(name, s_sequence.transform);
        s_sequence.m_actions.Add(action);
        return action;
    }

    /// <summary>
    /// The object is deactivated before AddComponent, so Unity holds back the component's Awake and
    /// OnEnable until the sequence activates it. SetParent with false keeps the local transform,
    /// which places the object at the parent's origin.
    /// </summary>
    private static T Inactive<T>(string name, Transform parent) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// The world position is set after parenting, so the placeholder lands on the station point
    /// whatever the parent's transform is.
    /// </summary>
    private static GameObject Thing(string name, Transform parent, float screenX, float screenY)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.position = At(screenX, screenY);
        go.AddComponent<SpriteRenderer>().sprite = ExampleGame.BlankSprite;
        return go;
    }

    private static void Prompt(string text)
    {
        Step<StationTextPrompt>("Prompt").PromptText = text;
    }

    private static void Tool(StationCursor.StationButtonType type)
    {
        Step<ButtonPressSequence>("Pick" + type).ButtonRequired = type;
    }

    /// <summary>
    /// Appends two steps: one clears the cursor, then the last step records the day and part that
    /// the scene leads to.
    /// </summary>
    private static void Finish(int day, int part)
    {
        Step<ClearCursorSequence>("PutToolsAway");
        SetDayAndPartSequence done = Step<SetDayAndPartSequence>("Done");
        done.Day = day;
        done.Part = part;
    }

    #endregion

    /// <summary>
    /// Blocking text, washing, shaving, eye capping and an incision click.
    /// </summary>
    private static void BuildEmbalmingDay1()
    {
        // This body is used only by the eye capping step.
        MeshRenderer body = NewSequence();
        Step<StationBlockingTextSequence>("Welcome").TextPrompts = new List<string> { "Welcome to the embalming room.", "Pick your tools on the right." };
        Prompt("Wash the body with the sponge.");
        Tool(StationCursor.StationButtonType.Sponge);
        WashingSequence washing = Step<WashingSequence>("Washing");
        washing.DirtSprites = new[] { ExampleGame.BlankSprite };
        // The code takes the transform's last child to be the piece just added, so the dirt goes
        // to (560, 360) and then (620, 360).
        foreach (float x in new[] { 560f, 620f })
        {
            washing.AddDirt();
            washing.transform.GetChild(washing.transform.childCount - 1).position = At(x, 360f);
        }

        Prompt("Shave the face with the razor.");
        Tool(StationCursor.StationButtonType.Razor);
        ShavingSequence shaving = Step<ShavingSequence>("Shaving");
        shaving.HairSprites = new[] { ExampleGame.BlankSprite };
        // Sets the range of fly distances, from 0.5 to 1, for the shaved hair.
        shaving.MinFlyDistance = 0.5f;
        shaving.MaxFlyDistance = 1f;
        foreach (float x in new[] { 700f, 760f })
        {
            shaving.AddHair();
            shaving.transform.GetChild(shaving.transform.childCount - 1).position = At(x, 420f);
        }

        Prompt("Close the eyes with the cotton ball.");
        Tool(StationCursor.StationButtonType.CottonBall);
        EyeCappingSequence eyes = Step<EyeCappingSequence>("EyeCapping");
        eyes.LeftEye = Thing("LeftEye", eyes.transform, 600f, 500f);
        eyes.RightEye = Thing("RightEye", eyes.transform, 680f, 500f);
        eyes.BodyRenderer = body;
        // Columns and Rows of 4 give a grid of 16 cells. The open-eye, closed-eye and both-closed
        // states use cells 1, 2 and 6 of it.
        eyes.LeftEyeClosedIndex = 1;
        eyes.RightEyeClosedIndex = 2;
        eyes.BothEyesClosedIndex = 6;
        eyes.Columns = 4;
        eyes.Rows = 4;

        Prompt("Make the incision with the scalpel.");
        Tool(StationCursor.StationButtonType.Scalpel);
        ClickSequence incision = Step<ClickSequence>("Incision");
        incision.RequiredCursor = StationCursor.StationButtonType.Scalpel;
        // The click target is parented to the sequence, not to the step, so it stays active while
        // the step's own object is still inactive.
        incision.ClickPosition = Thing("IncisionPoint", s_sequence.transform, 640f, 300f);
        Finish(1, 3);
    }

    /// <summary>
    /// Button enabling, click and hold, the embalming machine, a traced suture and a texture cell change.
    /// </summary>
    private static void BuildEmbalming(int day, string text)
    {
        // The machine button is disabled before the trocar step and enabled again right before the
        // machine tool is required. The pump runs between the start and end of the machine sound,
        // and the machine is toggled off again before the suture.
        MeshRenderer body = NewSequence();
        Prompt(text);
        Step<EnableButtonSequence>("LockMachine").ButtonToEnable = StationCursor.StationButtonType.EmbalmingMachine;
        Tool(StationCursor.StationButtonType.Trocar);
        ClickAndHoldSequence aspirate = Step<ClickAndHoldSequence>("Aspirate");
        aspirate.RequiredCursor = StationCursor.StationButtonType.Trocar;
        aspirate.ClickPosition = Thing("AspirationPoint", s_sequence.transform, 640f, 300f);
        // If a hold is cancelled, the override text asks the player to keep holding. The next
        // start of a click hides that text again.
        aspirate.OnHoldCancelled.AddPersistentListener(() => StationController.Instance.SetOverrideText("Keep holding the trocar."));
        aspirate.OnStartClick.AddPersistentListener(() => StationController.Instance.HideOverrideText());

        EnableButtonSequence unlock = Step<EnableButtonSequence>("UnlockMachine");
        unlock.ButtonToEnable = StationCursor.StationButtonType.EmbalmingMachine;
        unlock.Enabled = true;
        Tool(StationCursor.StationButtonType.EmbalmingMachine);
        Step<EmbalmingMachineToggleButton>("MachineOn");
        Step<StartEmbalmingMachineSoundSequence>("MachineRunning");
        EmbalmingFluidPumpSequence pump = Step<EmbalmingFluidPumpSequence>("Pump");
        pump.NewHeight = 20f;
        pump.TubeRenderer = new GameObject("Tube").AddComponent<MeshRenderer>();
        pump.DrainingRenderer = new GameObject("Drain").AddComponent<MeshRenderer>();
        Step<EndEmbalmingMachineSoundSequence>("MachineQuiet");
        Step<EmbalmingMachineToggleButton>("MachineOff").Enabled = false;

        Tool(StationCursor.StationButtonType.Thread);
        TraceSequence suture = Step<TraceSequence>("Suture");
        // This relies on TraceSequence's object already carrying TraceablePath and Line.
        // GetComponent returns null when they are missing.
        TraceablePath path = suture.GetComponent<TraceablePath>();
        path.RequireCursor = StationCursor.StationButtonType.Thread;
        path.PathResolution = 4;
        path.UntouchedPoint = ExampleGame.BlankSprite;
        path.TouchedPoint = ExampleGame.BlankSprite;
        // A single straight segment runs from (560, 250) to (720, 250), a horizontal stroke 160
        // pixels long, with a PathResolution of 4.
        LineSegment segment = suture.GetComponent<Line>().AddSegment();
        segment.StartPoint = At(560f, 250f);
        segment.EndPoint = At(720f, 250f);

        // Moves the body to cell 5 of the same 4 by 4 grid that eye capping uses.
        TileableUVUpdateSequence closed = Step<TileableUVUpdateSequence>("RestedFace");
        closed.Columns = 4;
        closed.Rows = 4;
        closed.NewIndex = 5;
        closed.MeshToModify = body;
        Finish(day, 3);
    }

    /// <summary>
    /// Dragging an item to a tray, and moving the tube across a line.
    /// </summary>
    private static void BuildCremationPrep()
    {
        // NewSequence still creates a body object here, but this builder does not use it.
        NewSequence();
        Prompt("Remove the ring and put it on the tray.");
        Tool(StationCursor.StationButtonType.Forceps);
        DragItemToTriggerSequence ring = Step<DragItemToTriggerSequence>("Ring");
        ring.RequiredCursor = StationCursor.StationButtonType.Forceps;
        ring.TargetObject = Thing("RingItem", ring.transform, 600f, 400f);
        // The tray is parented to the sequence and carries a trigger collider, which the ring is
        // dragged into.
        ring.TargetTrigger = Thing("Tray", s_sequence.transform, 400f, 200f).AddComponent<BoxCollider2D>();
        ring.TargetTrigger.isTrigger = true;
        ring.AudioOnPickup = "event:/SFX/Cremation/RingPickup";
        ring.AudioOnDrop = "event:/SFX/Cremation/RingDrop";

        Prompt("Slide the tube out.");
        Tool(StationCursor.StationButtonType.Tubing);
        MoveObjectAcrossLineSequence tube = Step<MoveObjectAcrossLineSequence>("Tube");
        tube.RequiredCursor = StationCursor.StationButtonType.Tubing;
        // The tube starts at (500, 300), and its end marker sits at (800, 300), 300 pixels to the
        // right on the same height.
        tube.MovedObject = Thing("TubeItem", tube.transform, 500f, 300f);
        tube.End = Thing("TubeEnd", tube.transform, 800f, 300f).transform;
        tube.AudioOnPickup = "event:/SFX/Cremation/TubePickup";
        tube.AudioLoop = "event:/SFX/Cremation/TubeSlide";
        tube.AudioOnDrop = "event:/SFX/Cremation/TubeDrop";
        Finish(2, 3);
    }

    /// <summary>
    /// A collection: the remains dragged on a spring into the processor, beside a music change; its completion
    /// takes the spring off the cursor.
    /// </summary>
    private static void BuildCremulator()
    {
        // Only the collection is a step of s_sequence. The remains and music objects are created
        // with Inactive rather than Step, so they go into collection.m_actionsList instead of the
        // sequence's own list.
        NewSequence();
        Prompt("Move the remains into the processor.");
        Tool(StationCursor.StationButtonType.Forceps);
        SequenceCollectionSequence collection = Step<SequenceCollectionSequence>("Collect");
        MovePhysicsObjectToTrigger2D remains = Inactive<MovePhysicsObjectToTrigger2D>("Remains", collection.transform);
        remains.RequiredCursor = StationCursor.StationButtonType.Forceps;
        remains.PhysicsObject = Thing("RemainsItem", remains.transform, 500f, 450f);
        // The remains box is 0.6 by 0.6 and the processor trigger is 1.2 by 1.2.
        remains.PhysicsObject.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
        remains.PhysicsObject.AddComponent<PlaySoundOnCollision>().CollisionAudio = "event:/SFX/Cremation/Bump";
        remains.TargetTrigger = Thing("Processor", s_sequence.transform, 800f, 250f).AddComponent<BoxCollider2D>();
        remains.TargetTrigger.GetComponent<BoxCollider2D>().size = new Vector2(1.2f, 1.2f);
        remains.AudioOnComplete = "event:/SFX/Cremation/Processor";
        GenericImmediateSequence music = Inactive<GenericImmediateSequence>("Music", collection.transform);
        music.OnAction.AddPersistentListener(() => ManagerLocator.Music.PostMusicEvent("event:/Music/Cremulator"));
        collection.m_actionsList.Add(remains);
        collection.m_actionsList.Add(music);
        // Removes the cursor's spring joint once both collected actions are complete.
        collection.OnCollectionComplete.AddPersistentListener(collection.DestroyCursorHinge);
        Step<StationBlockingTextSequence>("Processing").TextPrompts = new List<string> { "The processor is running." };
        Finish(2, 4);
    }
}
