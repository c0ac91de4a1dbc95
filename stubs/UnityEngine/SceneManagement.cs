// Stand-in for the engine: scenes. The build settings are the scene builders registered with Host.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal readonly SceneRecord m_record;

        internal Scene(SceneRecord record)
        {
            m_record = record;
        }

        public string name { get { return m_record == null ? null : m_record.Name; } }
        public string path { get { return m_record == null ? null : m_record.Path; } }
        public bool isLoaded { get { return m_record != null && m_record.IsLoaded; } }
        public int rootCount { get { return m_record == null ? 0 : m_record.Roots.Count; } }

        public bool IsValid()
        {
            return m_record != null && !m_record.IsAsset;
        }

        public GameObject[] GetRootGameObjects()
        {
            return m_record == null ? new GameObject[0] : m_record.Roots.ToArray();
        }

        public static bool operator ==(Scene a, Scene b) { return a.m_record == b.m_record; }
        public static bool operator !=(Scene a, Scene b) { return a.m_record != b.m_record; }
        public override bool Equals(object other) { return other is Scene && this == (Scene)other; }
        public override int GetHashCode() { return m_record == null ? 0 : m_record.GetHashCode(); }
    }

    public static class SceneManager
    {
        /// <summary>
        /// Loaded scenes, the DontDestroyOnLoad one not counted.
        /// </summary>
        public static int sceneCount
        {
            get { return Host.s_scenes.Count; }
        }

        public static Scene GetActiveScene()
        {
            return new Scene(Host.s_active);
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded || scene.m_record.IsAsset)
            {
                return false;
            }
            Host.s_active = scene.m_record;
            return true;
        }

        public static Scene GetSceneAt(int index)
        {
            return new Scene(Host.s_scenes[index]);
        }

        public static Scene GetSceneByName(string name)
        {
            foreach (SceneRecord record in Host.s_scenes)
            {
                // Only the scene name is compared, unlike Unity, which also takes the scene's
                // build-settings path.
                if (record.Name == name)
                {
                    return new Scene(record);
                }
            }
            return new Scene();
        }

        /// <summary>
        /// The scene loads on the next frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            LoadSceneAsync(sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        /// <summary>
        /// Null for a scene that is not in the build settings, as in the engine.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!Host.s_builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            AsyncOperation operation = new AsyncOperation();
            Host.s_operations.Add(new Host.SceneOperation { Name = sceneName, Mode = mode, Operation = operation });
            return operation;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return UnloadSceneAsync(GetSceneByName(sceneName));
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.isLoaded)
            {
                return null;
            }
            AsyncOperation operation = new AsyncOperation();
            Host.s_operations.Add(new Host.SceneOperation { Unload = scene.m_record, Operation = operation });
            return operation;
        }
    }
}

namespace UnityEngine
{
    internal sealed class SceneRecord
    {
        internal string Name;
        internal string Path;
        internal bool IsLoaded;
        internal bool Building;
        internal bool IsAsset;
        internal readonly List<GameObject> Roots = new List<GameObject>();

        internal bool IsLive
        {
            get { return IsLoaded && !Building && !IsAsset; }
        }
    }
}
