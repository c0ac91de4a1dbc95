// Stand-in for the sound engine's core types: only the members the game calls.
namespace FMOD
{
    public enum RESULT
    {
        OK
    }

    public struct VECTOR
    {
        public float x;
        public float y;
        public float z;
    }

    public struct ATTRIBUTES_3D
    {
        public VECTOR position;
        public VECTOR velocity;
        public VECTOR forward;
        public VECTOR up;
    }
}
