using UnityEngine;

/// <summary>
/// The player's progress: the day, the part of the day and the choices carried between scenes.
/// Any change of day or part forgets the saved position, so the next room starts afresh.
/// </summary>
public static class GameState
{
    /// <summary>
    /// From this day on the room is the new office.
    /// </summary>
    public const int NEW_OFFICE_FIRST_DAY = 3;
    /// <summary>
    /// The day whose cadaver can be the suicide case.
    /// </summary>
    public const int SUICIDE_CADAVER_DAY = 2;

    public static int Day { get; private set; }
    public static int Part { get; private set; }
    /// <summary>
    /// True when the last SetDayAndPart came from a scene's debug start.
    /// </summary>
    public static bool IsDebug { get; private set; }
    public static bool SuicideSelected { get; set; }

    public static bool HasSavedPosition { get; set; }
    public static Vector3 LastPosition { get; set; }
    public static Quaternion LastRotation { get; set; }

    /// <summary>
    /// A change of day or part starts a new state, with no saved position in it.
    /// </summary>
    public static void SetDayAndPart(int day, int part, bool isDebug)
    {
        if (day != Day || part != Part)
        {
            HasSavedPosition = false;
        }
        Day = day;
        Part = part;
        IsDebug = isDebug;
    }

    public static void IncrementPart()
    {
        Part++;
        HasSavedPosition = false;
    }

    /// <summary>
    /// A new day starts at part 1.
    /// </summary>
    public static void IncrementDay()
    {
        Day++;
        Part = 1;
        HasSavedPosition = false;
    }

    public static void ResetProgress()
    {
        Day = 0;
        Part = 0;
        SuicideSelected = false;
        HasSavedPosition = false;
        PlayerManager.LastOutfit = PlayerManager.PlayerOutfit.None;
    }

    /// <summary>
    /// "Day_Part", e.g. "1_1"; room content scenes are named "Room_Day_Part".
    /// </summary>
    public static string GetStateIdentifier()
    {
        return Day + "_" + Part;
    }

    public static string GetRoomSceneForCurrentDay()
    {
        return (Day >= NEW_OFFICE_FIRST_DAY) ? Scenes.NEWOFFICE : Scenes.PREPROOM;
    }

    public static PlayerManager.PlayerOutfit GetOutfitForDay()
    {
        return PlayerManager.PlayerOutfit.Normal;
    }

    public static PlayerManager.PlayerOutfit GetFuneralOutfitForDay()
    {
        return PlayerManager.PlayerOutfit.Funeral;
    }

    public static bool IsSuicideCadaver()
    {
        return Day == SUICIDE_CADAVER_DAY && SuicideSelected;
    }
}
