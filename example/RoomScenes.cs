using SoldeNix;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The room contents, one scene for each room, day and part ("PrepRoom_1_1"): the floor, the save marker, and the
/// destinations whose events reach the room's public calls. The camera looks down: screen (640 + 100x, 360 + 100z)
/// is above world (x, z) in the prep room, and the viewing room lies VIEWING_ROOM_X to the right.
/// </summary>
public static class RoomScenes
{
    public const float VIEWING_ROOM_X = 20f;
    private const string PREP_LAYER = "PrepRoomInteractive";
    private const string VIEWING_LAYER = "ViewingRoomInteractive";

    private static RoomController Room { get { return RoomController.Instance; } }

    public static void BuildContent(string room, int day, int part)
    {
        Floor("Floor", 0f, PREP_LAYER);
        new GameObject("SaveOnRoomLoad").AddComponent<SaveOnRoomLoad>();
        if (part == 1)
        {
            PlayIntroSequenceOnRoomLoad intro = new GameObject("Intro").AddComponent<PlayIntroSequenceOnRoomLoad>();
            intro.transform.position = new Vector3(0f, 0f, -1f);
            intro.StartingAnimation = "IntroLoop";
            intro.TransitionName = "IntroDone";
            intro.DelayBeforeControl = 0.5f;

            PlayAnimationOnArrival computer = Destination<PlayAnimationOnArrival>("Computer", -3f, 2f, PREP_LAYER);
            computer.AnimationTriggerName = "UseComputer";
            computer.AnimationTime = 1f;
            EmailList emails = ExampleGame.Emails(day);
            computer.OnAnimationComplete.AddPersistentListener(() => Room.GoToDesktopScene(emails));

            PlayAnimationOnArrival window = Destination<PlayAnimationOnArrival>("Window", 3f, 2f, PREP_LAYER);
            window.AnimationTriggerName = "LookOutside";
            window.AnimationTime = 0.5f;
            window.OnAnimationComplete.AddPersistentListener(() => Room.SetCameraOrthoSize(Room.GetCameraOrthoSize() - 0.5f));
            window.OnAnimationComplete.AddPersistentListener(() => Room.Player.PlayFootstepSound());
            window.OnAnimationComplete.AddPersistentListener(() => Room.Player.SetNavPosition());

            InteractiveSpokenDialog coworker = Destination<InteractiveSpokenDialog>("Coworker", 3f, -2f, PREP_LAYER);
            Canvas canvas = new GameObject("RoomCanvas", typeof(RectTransform)).AddComponent<Canvas>();
            coworker.Popup = new GameObject("Popup", typeof(RectTransform)).gameObject;
            coworker.Popup.transform.SetParent(canvas.transform, false);
            ((RectTransform)coworker.Popup.transform).sizeDelta = new Vector2(400f, 200f);
            coworker.Popup.transform.position = new Vector3(640f, 500f, 0f);
            coworker.Popup.AddComponent<Image>();
            GameObject close = new GameObject("ClosePopup", typeof(RectTransform));
            close.transform.SetParent(coworker.Popup.transform, false);
            ((RectTransform)close.transform).sizeDelta = new Vector2(160f, 40f);
            close.transform.position = new Vector3(640f, 440f, 0f);
            close.AddComponent<Image>();
            close.AddComponent<Button>().onClick.AddPersistentListener(coworker.FinishedPopup);
            coworker.Popup.SetActive(false);

            InteractiveRevealExit stairs = Destination<InteractiveRevealExit>("Stairs", -3f, -2f, PREP_LAYER);
            stairs.ExitObject = new GameObject("StairsExit");
            stairs.ExitObject.AddComponent<MeshRenderer>().material = new Material(ExampleGame.BlankMaterial);
            stairs.ExitObject.SetActive(false);

            if (day == ExampleGame.DAYS)
            {
                PlayAnimationOnArrival exit = Destination<PlayAnimationOnArrival>("FrontDoor", 0f, 3f, PREP_LAYER);
                exit.AnimationTriggerName = "Leave";
                exit.OnAnimationComplete.AddPersistentListener(() => Room.GoToStationScene(Scenes.Scene.Credits, false));
            }
        }
        if (part >= 3)
        {
            PlayAnimationOnArrival door = Destination<PlayAnimationOnArrival>("ViewingDoor", 5f, 0f, PREP_LAYER);
            door.AnimationTriggerName = "OpenDoor";
            door.OnAnimationComplete.AddPersistentListener(() => Room.TransitionToViewingRoom());
            door.OnAnimationComplete.AddPersistentListener(() => Room.Cursor.ChangeMaskToViewingRoom());

            Floor("ViewingFloor", VIEWING_ROOM_X, VIEWING_LAYER);
            PlayAnimationOnArrival lectern = Destination<PlayAnimationOnArrival>("Lectern", VIEWING_ROOM_X, 2f, VIEWING_LAYER);
            lectern.AnimationTriggerName = "Speak";
            lectern.OnAnimationComplete.AddPersistentListener(() => Room.EndDay());
            PlayAnimationOnArrival back = Destination<PlayAnimationOnArrival>("BackDoor", VIEWING_ROOM_X - 5f, 0f, VIEWING_LAYER);
            back.AnimationTriggerName = "OpenDoor";
            back.OnAnimationComplete.AddPersistentListener(() => Room.Cursor.ChangeMaskToPrepRoom());
        }
        if (part == 3 && day == GameState.SUICIDE_CADAVER_DAY)
        {
            PlayAnimationOnArrival prep = Destination<PlayAnimationOnArrival>("CremationTable", -3f, 2f, PREP_LAYER);
            prep.AnimationTriggerName = "UseTable";
            prep.OnAnimationComplete.AddPersistentListener(() => Room.GoToStationScene(Scenes.Scene.Cremation, false));
            PlayAnimationOnArrival cremulator = Destination<PlayAnimationOnArrival>("Cremulator", -3f, -2f, PREP_LAYER);
            cremulator.AnimationTriggerName = "UseCremulator";
            cremulator.OnAnimationComplete.AddPersistentListener(() => Room.GoToStationScene(Scenes.Scene.Cremulator, true));
        }
        if (part == 4)
        {
            PlayAnimationOnArrival retort = Destination<PlayAnimationOnArrival>("Retort", -3f, 2f, PREP_LAYER);
            retort.AnimationTriggerName = "StartRetort";
            retort.OnAnimationComplete.AddPersistentListener(() => Room.StartCremationSound(new Vector3(-3f, 0f, 2f)));
            PlayAnimationOnArrival retortOff = Destination<PlayAnimationOnArrival>("RetortSwitch", -3f, -2f, PREP_LAYER);
            retortOff.AnimationTriggerName = "StopRetort";
            retortOff.OnAnimationComplete.AddPersistentListener(() => Room.StopCremationSound());
        }
    }

    private static void Floor(string name, float x, string layer)
    {
        GameObject floor = new GameObject(name);
        floor.transform.position = new Vector3(x, 0f, 0f);
        floor.layer = LayerMask.NameToLayer(layer);
        floor.AddComponent<BoxCollider>().size = new Vector3(12f, 0.2f, 7f);
    }

    /// <summary>
    /// A box standing on the floor at (x, z) with its target point one unit in front, facing it.
    /// </summary>
    private static T Destination<T>(string name, float x, float z, string layer) where T : InteractiveDestination
    {
        GameObject go = new GameObject(name);
        go.transform.position = new Vector3(x, 0.5f, z);
        go.layer = LayerMask.NameToLayer(layer);
        go.AddComponent<BoxCollider>().size = Vector3.one;
        go.AddComponent<MeshRenderer>().material = new Material(ExampleGame.BlankMaterial);
        T destination = go.AddComponent<T>();
        destination.TargetPoint = new GameObject(name + "Target").transform;
        destination.TargetPoint.SetParent(go.transform, false);
        destination.TargetPoint.position = new Vector3(x, 0f, z - 1f);
        return destination;
    }
}
