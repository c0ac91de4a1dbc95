// Stand-in for the engine: time, input, screen, application paths, logging, JSON and the attributes the scripts use.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Every frame lasts the same: 1/32 of a second, exact in binary so sums of frames stay exact.
        /// </summary>
        public static float deltaTime { get { return 0.03125f; } }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Input
    {
        internal static Vector3 s_mousePosition;
        internal static bool s_mouseHeld;
        internal static bool s_mouseDown;
        internal static bool s_mouseUp;
        internal static HashSet<string> s_keysDown = new HashSet<string>();

        public static Vector3 mousePosition
        {
            get { return s_mousePosition; }
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && s_mouseDown;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && s_mouseHeld;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && s_mouseUp;
        }

        /// <summary>
        /// The "Cancel" button is the Escape key, as in the engine's default input settings.
        /// </summary>
        public static bool GetButtonDown(string buttonName)
        {
            return buttonName == "Cancel" && s_keysDown.Contains("Escape");
        }

        /// <summary>
        /// A mouse button counts as a key here, as in the engine.
        /// </summary>
        public static bool anyKeyDown
        {
            get { return s_keysDown.Count > 0 || s_mouseDown; }
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; set; } = true;

        public static Resolution currentResolution
        {
            get { return new Resolution { width = 1280, height = 720, refreshRate = 60 }; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class Application
    {
        /// <summary>
        /// The folder comes from Host.PersistentDataPath, so runs and tests each use one of their own.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                System.IO.Directory.CreateDirectory(Host.PersistentDataPath);
                return Host.PersistentDataPath;
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Host.Print(message == null ? "Null" : message.ToString());
        }

        public static void LogWarning(object message)
        {
            Host.Print("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Host.Print("Error: " + message);
        }

        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }
    }

    /// <summary>
    /// Hands on to Newtonsoft.Json; enums are written as numbers, as the engine does.
    /// </summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite);
        }
    }

    public static class Resources
    {
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { isDone = true, progress = 1f };
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
        }
    }
}
