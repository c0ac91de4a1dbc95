/// <summary>
/// Maps the scene enum to the scene name strings used for loading. Most names match their enum
/// member, but Cremation maps to CremationPrep and Initialization to InitializationScene.
/// </summary>
public static class Scenes
{
    public enum Scene
    {
        Initialization,
        Splash,
        Preproom,
        NewOffice,
        Desktop,
        Embalming,
        Cremation,
        Cremulator,
        ViewingRoom,
        Loading,
        ThankYou,
        Credits
    }

    /// <summary>
    /// These strings must match the loadable scene names. Other callers pass literals such as
    /// "Loading" and "Splash" directly, so renaming here does not update them.
    /// </summary>
    public const string INITIALIZATION = "InitializationScene";
    public const string SPLASH = "Splash";
    public const string PREPROOM = "PrepRoom";
    public const string NEWOFFICE = "NewOffice";
    public const string DESKTOP = "Desktop";
    public const string EMBALMING = "Embalming";
    public const string CREMATION = "CremationPrep";
    public const string CREMULATOR = "Cremulator";
    public const string VIEWINGROOM = "ViewingRoom";
    public const string LOADING = "Loading";
    public const string THANKYOU = "ThankYou";
    public const string CREDITS = "Credits";
    /// <summary>
    /// A value outside the listed members returns an empty string rather than throwing.
    /// </summary>
    public static string GetSceneNameFromEnum(Scene sceneEnum)
    {
        switch (sceneEnum)
        {
            case Scene.Initialization:
                return INITIALIZATION;
            case Scene.Splash:
                return SPLASH;
            case Scene.NewOffice:
                return NEWOFFICE;
            case Scene.Preproom:
                return PREPROOM;
            case Scene.Desktop:
                return DESKTOP;
            case Scene.Embalming:
                return EMBALMING;
            case Scene.Cremation:
                return CREMATION;
            case Scene.Cremulator:
                return CREMULATOR;
            case Scene.ViewingRoom:
                return VIEWINGROOM;
            case Scene.Loading:
                return LOADING;
            case Scene.ThankYou:
                return THANKYOU;
            case Scene.Credits:
                return CREDITS;
            default:
                return string.Empty;
        }
    }
}
