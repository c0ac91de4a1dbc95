// Stand-in for the sound engine's studio types: event instances and buses keep their state and
// print what would be heard.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace FMOD.Studio
{
    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE
    }

    /// <summary>
    /// The studio system; RuntimeManager hands out its one instance.
    /// </summary>
    public class System
    {
    }

    /// <summary>
    /// One playing (or ready to play) event, named by its path, or by its guid when the path is
    /// unknown.
    /// </summary>
    public class EventInstance
    {
        public string Path { get; private set; }
        public bool IsPlaying { get; private set; }
        public bool IsReleased { get; private set; }
        public ATTRIBUTES_3D Attributes { get; private set; }
        public Dictionary<string, float> Parameters { get; private set; }

        public EventInstance(string path)
        {
            Path = path;
            Parameters = new Dictionary<string, float>();
        }

        public RESULT start()
        {
            IsPlaying = true;
            Host.Print("[sound] start " + Path);
            return RESULT.OK;
        }

        public RESULT stop(STOP_MODE mode)
        {
            IsPlaying = false;
            Host.Print("[sound] stop " + Path + " (" + mode + ")");
            return RESULT.OK;
        }

        public RESULT release()
        {
            IsReleased = true;
            Host.Print("[sound] release " + Path);
            return RESULT.OK;
        }

        public RESULT set3DAttributes(ATTRIBUTES_3D attributes)
        {
            Attributes = attributes;
            return RESULT.OK;
        }

        public RESULT setParameterValue(string name, float value)
        {
            Parameters[name] = value;
            Host.Print("[sound] parameter " + Path + " " + name + " = " + value.ToString(CultureInfo.InvariantCulture));
            return RESULT.OK;
        }
    }

    /// <summary>
    /// A mixer bus; only its volume is kept.
    /// </summary>
    public class Bus
    {
        public string Path { get; private set; }
        public float Volume { get; private set; }

        public Bus(string path)
        {
            Path = path;
            Volume = 1;
        }

        public RESULT setVolume(float volume)
        {
            Volume = volume;
            Host.Print("[sound] volume " + Path + " = " + volume.ToString(CultureInfo.InvariantCulture));
            return RESULT.OK;
        }
    }
}
