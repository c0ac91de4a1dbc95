/// <summary>
/// Player settings record read from and written to JSON by the save manager; new instances start at
/// Version 1, with every other field at its default.
/// </summary>
public class OptionsSaveData
{
    public int Version = 1;
    public int Revision;
    public int SaveSlot;

    public int ScreenWidth;
    public int ScreenHeight;

    public GameOptions.FullscreenSettings Fullscreen;

    public float MusicLevel;
    public float SFXLevel;

    public int AALevel;
    public GameOptions.ShadowLevel Shadows;
    public GameOptions.FontSize FontSize;
    public int HighlightColourIndex;

    /// <summary>
    /// Copies every field of this instance into otherRef, overwriting it; this instance is left
    /// unchanged.
    /// </summary>
    public void CopyValues( OptionsSaveData otherRef )
    {
        otherRef.Version = Version;
        otherRef.Revision = Revision;
        otherRef.SaveSlot = SaveSlot;
        otherRef.ScreenWidth = ScreenWidth;
        otherRef.ScreenHeight = ScreenHeight;
        otherRef.Fullscreen = Fullscreen;
        otherRef.MusicLevel = MusicLevel;
        otherRef.SFXLevel = SFXLevel;
        otherRef.AALevel = AALevel;
        otherRef.Shadows = Shadows;
        otherRef.FontSize = FontSize;
        otherRef.HighlightColourIndex = HighlightColourIndex;
    }
}
