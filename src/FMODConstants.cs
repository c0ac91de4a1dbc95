/*
 * Keeps FMOD event paths as constants next to their GUIDs. RuntimeManager.PathToGUID resolves each
 * GUID once, when its enclosing static class is initialised. The nesting of the classes mirrors
 * the folders in each path.
 */
using System;
using FMODUnity;

/// <summary>
/// Event paths the code plays directly, each with the guid made from its path.
/// </summary>
public static class FMODConstants
{
    public static class Events
    {
        public static class SFX
        {
            public static class Cremation
            {
                public const string CremationLoop = "event:/SFX/Cremation/CremationLoop";
                public static readonly Guid CremationLoopGuid = RuntimeManager.PathToGUID(CremationLoop);
            }

            public static class Charlie
            {
                public const string Footsteps = "event:/SFX/Charlie/Footsteps";
                public static readonly Guid FootstepsGuid = RuntimeManager.PathToGUID(Footsteps);
            }
        }

        public static class UI
        {
            public const string MouseDown = "event:/UI/MouseDown";
            public static readonly Guid MouseDownGuid = RuntimeManager.PathToGUID(MouseDown);
        }
    }
}
