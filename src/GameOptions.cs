/*
 * Each setter applies a value to Unity or FMOD and then stores the same value in
 * ManagerLocator.Save.Options. GetHighlightColour looks up the saved colour list using the stored
 * index.
 */
using FMODUnity;
using SoldeNix;
using UnityEngine;

/// <summary>
/// Applies each setting and records it in the current options, which SaveDataManager writes or
/// resets to the saved ones.
/// </summary>
public static class GameOptions
{
    public struct Vector2I
    {
        public int x;
        public int y;

        public Vector2I(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }

    /// <summary>
    /// EmailThreadContainer indexes FontSizes by this enum's integer value, so Small, Medium and
    /// Large map to 14, 18 and 22. The member order must match that array.
    /// </summary>
    public enum FontSize
    {
        Small,
        Medium,
        Large
    }

    public enum FullscreenSettings
    {
        Fullscreen,
        Windowed
    }

    public enum ShadowLevel
    {
        Off,
        Hard,
        MediumSoft,
        HighSoft
    }

    public static Color GetHighlightColour()
    {
        // HighlightColourIndex must be within the range of the Colours list, or the indexer
        // throws.
        return ManagerLocator.Save.HighlightColours.Colours[ManagerLocator.Save.Options.HighlightColourIndex];
    }

    public static void SetAntiAliasing(int level)
    {
        QualitySettings.antiAliasing = level;
        ManagerLocator.Save.Options.AALevel = level;
    }

    /// <summary>
    /// Only recorded; e-mails read it when they are shown.
    /// </summary>
    public static void SetEmailFontSize(FontSize size)
    {
        ManagerLocator.Save.Options.FontSize = size;
    }

    public static void SetFullscreen(FullscreenSettings setting)
    {
        Screen.fullScreen = (setting == FullscreenSettings.Fullscreen);
        ManagerLocator.Save.Options.Fullscreen = setting;
    }

    public static void SetMusicVolume(float volume)
    {
        RuntimeManager.GetBus("bus:/Music").setVolume(volume);
        ManagerLocator.Save.Options.MusicLevel = volume;
    }

    public static void SetSFXVolume(float volume)
    {
        RuntimeManager.GetBus("bus:/SFX").setVolume(volume);
        ManagerLocator.Save.Options.SFXLevel = volume;
    }

    /// <summary>
    /// Both soft levels allow soft shadows.
    /// </summary>
    public static void SetShadows(ShadowLevel level)
    {
        // Unity receives ShadowQuality.All for both MediumSoft and HighSoft, but the stored level
        // still keeps them apart.
        switch (level)
        {
            case ShadowLevel.Off:
                QualitySettings.shadows = ShadowQuality.Disable;
                break;
            case ShadowLevel.Hard:
                QualitySettings.shadows = ShadowQuality.HardOnly;
                break;
            default:
                QualitySettings.shadows = ShadowQuality.All;
                break;
        }
        ManagerLocator.Save.Options.Shadows = level;
    }

    /// <summary>
    /// Keeps the current full screen setting.
    /// </summary>
    public static void SetResolution(Vector2I resolution)
    {
        // For example, new Vector2I(1920, 1080) resizes the screen and stores 1920 and 1080 in the
        // options.
        Screen.SetResolution(resolution.x, resolution.y, Screen.fullScreen);
        ManagerLocator.Save.Options.ScreenWidth = resolution.x;
        ManagerLocator.Save.Options.ScreenHeight = resolution.y;
    }
}
