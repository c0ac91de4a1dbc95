// Stand-in for the sound engine's engine helpers: only the members the game calls.
using UnityEngine;

namespace FMODUnity
{
    public static class RuntimeUtils
    {
        public static FMOD.VECTOR ToFMODVector(this Vector3 vector)
        {
            return new FMOD.VECTOR { x = vector.x, y = vector.y, z = vector.z };
        }
    }
}
