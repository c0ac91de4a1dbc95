// Stand-in for the sound engine's runtime manager: ready at once, every event path is known, and
// what would be heard is printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    public static class RuntimeManager
    {
        private static readonly FMOD.Studio.System sm_studioSystem = new FMOD.Studio.System();
        private static readonly Dictionary<Guid, string> sm_pathsByGuid = new Dictionary<Guid, string>();
        private static readonly Dictionary<string, Bus> sm_buses = new Dictionary<string, Bus>();

        /// <summary>
        /// Every instance created so far, released ones included, oldest first.
        /// </summary>
        public static readonly List<EventInstance> Instances = new List<EventInstance>();

        public static bool IsInitialized
        {
            get { return true; }
        }

        public static FMOD.Studio.System StudioSystem
        {
            get { return sm_studioSystem; }
        }

        public static bool AnyBankLoading()
        {
            return false;
        }

        /// <summary>
        /// A guid made from the MD5 of the path, so the same path always gives the same guid; the
        /// path is remembered so prints can name it.
        /// </summary>
        public static Guid PathToGUID(string path)
        {
            var guid = new Guid(MD5.HashData(Encoding.UTF8.GetBytes(path)));
            sm_pathsByGuid[guid] = path;
            return guid;
        }

        public static EventInstance CreateInstance(Guid guid)
        {
            var instance = new EventInstance(GetPath(guid));
            Instances.Add(instance);
            return instance;
        }

        public static EventInstance CreateInstance(string path)
        {
            return CreateInstance(PathToGUID(path));
        }

        public static void PlayOneShot(Guid guid)
        {
            Host.Print("[sound] one-shot " + GetPath(guid));
        }

        public static void PlayOneShot(Guid guid, Vector3 position)
        {
            Host.Print(string.Format(CultureInfo.InvariantCulture, "[sound] one-shot {0} at ({1:F1}, {2:F1}, {3:F1})", GetPath(guid), position.x, position.y, position.z));
        }

        public static void PlayOneShot(string path)
        {
            PlayOneShot(PathToGUID(path));
        }

        public static void PlayOneShot(string path, Vector3 position)
        {
            PlayOneShot(PathToGUID(path), position);
        }

        /// <summary>
        /// The same path always gives the same bus.
        /// </summary>
        public static Bus GetBus(string path)
        {
            Bus bus;
            if (!sm_buses.TryGetValue(path, out bus))
            {
                bus = new Bus(path);
                sm_buses.Add(path, bus);
            }
            return bus;
        }

        private static string GetPath(Guid guid)
        {
            string path;
            return sm_pathsByGuid.TryGetValue(guid, out path) ? path : guid.ToString();
        }
    }
}
