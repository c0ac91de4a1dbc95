// Stand-in for the sound engine's listener component: it only marks where sounds are heard from.
using UnityEngine;

namespace FMODUnity
{
    public class StudioListener : MonoBehaviour
    {
    }
}
