// Stand-in for the engine's quality settings: only what GameOptions sets.
namespace UnityEngine
{
    public enum ShadowQuality
    {
        Disable,
        HardOnly,
        All
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
        public static ShadowQuality shadows { get; set; }
    }
}
