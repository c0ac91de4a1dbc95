// Stand-in for the engine: the only surface that is not the engine's. The example (and the tests) use it to
// register scene builders (the build settings), keep prefab templates out of every scene, set the pointer,
// buttons and keys, and step one frame. Inside, it runs the engine's frame loop and messages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal sealed class SceneOperation
        {
            internal string Name;
            internal LoadSceneMode Mode;
            internal SceneRecord Unload;
            internal AsyncOperation Operation;
        }

        internal static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
        internal static List<SceneRecord> s_scenes = new List<SceneRecord>();
        internal static List<SceneOperation> s_operations = new List<SceneOperation>();
        internal static SceneRecord s_active;
        private static SceneRecord s_dontDestroyOnLoad = NewDontDestroyOnLoad();
        private static readonly SceneRecord s_assets = new SceneRecord { Name = "Assets", IsAsset = true };
        private static SceneRecord s_building;
        private static SceneRecord s_assetBuilding;
        private static List<Object> s_destroyQueue = new List<Object>();
        private static List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly Dictionary<string, MethodInfo> s_messages = new Dictionary<string, MethodInfo>();
        private static readonly object s_printLock = new object();
        private static Vector2 s_pointer;
        private static bool s_buttonHeld;
        private static HashSet<string> s_pendingKeys = new HashSet<string>();

        /// <summary>
        /// Where every line that would be on screen goes; the console unless a test captures it.
        /// </summary>
        public static Action<string> Output = Console.WriteLine;

        /// <summary>
        /// The folder behind Application.persistentDataPath: the GAME_DATA_PATH setting, or a folder under temp.
        /// </summary>
        public static string PersistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "game-data");

        static Host()
        {
            // The JSON library is made ready on the main thread, so the game's save threads don't spend their
            // first frames loading it.
            JsonConvert.PopulateObject(JsonConvert.SerializeObject(new Resolution()), new Resolution());
        }

        public static void Print(string line)
        {
            lock (s_printLock)
            {
                Output(line);
            }
        }

        #region Build settings and assets

        /// <summary>
        /// The objects the builder creates belong to the named scene; it runs anew at each load.
        /// </summary>
        public static void RegisterScene(string name, Action build)
        {
            s_builders[name] = build;
        }

        /// <summary>
        /// Objects created inside are prefab templates: in no scene, never sent messages, only copied by Instantiate.
        /// </summary>
        public static void BuildAssets(Action build)
        {
            SceneRecord previous = s_assetBuilding;
            s_assetBuilding = s_assets;
            try
            {
                build();
            }
            finally
            {
                s_assetBuilding = previous;
            }
        }

        #endregion

        #region Input

        public static void SetPointer(float x, float y)
        {
            s_pointer = new Vector2(x, y);
        }

        public static void SetMouseButton(bool held)
        {
            s_buttonHeld = held;
        }

        /// <summary>
        /// The key is down during the next frame.
        /// </summary>
        public static void PressKey(string name)
        {
            s_pendingKeys.Add(name);
        }

        #endregion

        #region Frame

        public static void Step()
        {
            Time.frameCount++;
            Time.time = (Time.frameCount - 1) * Time.deltaTime;
            Input.s_mouseDown = s_buttonHeld && !Input.s_mouseHeld;
            Input.s_mouseUp = !s_buttonHeld && Input.s_mouseHeld;
            Input.s_mouseHeld = s_buttonHeld;
            Input.s_mousePosition = s_pointer;
            Input.s_keysDown = s_pendingKeys;
            s_pendingKeys = new HashSet<string>();

            ProcessSceneOperations();
            // Physics moves exactly once per frame, by the frame's 1/32 second. Unity steps
            // physics at a fixed interval, 0.02 seconds by default, zero or more times a frame.
            Physics2D.Step(Time.deltaTime);
            UnityEngine.EventSystems.PointerInput.Process();

            List<Component> live = LiveComponents();
            foreach (Component component in live)
            {
                if (!component.m_destroyed && component.m_enabledCalled && !component.m_started)
                {
                    component.m_started = true;
                    Send(component, "Start");
                }
            }
            foreach (Component component in live)
            {
                if (!component.m_destroyed && component.m_enabledCalled && component.m_started)
                {
                    // This loop sends only Start and Update. In Unity's frame, FixedUpdate also
                    // comes with each physics step, and LateUpdate comes after animation.
                    Send(component, "Update");
                }
            }

            foreach (Coroutine coroutine in s_coroutines.ToArray())
            {
                if (!(coroutine.m_waitingFor is WaitForEndOfFrame) && IsReady(coroutine))
                {
                    Resume(coroutine);
                }
            }
            Animator.MoveAll();
            UnityEngine.AI.NavMeshAgent.StepAll(Time.deltaTime);
            foreach (Coroutine coroutine in s_coroutines.ToArray())
            {
                if (coroutine.m_waitingFor is WaitForEndOfFrame)
                {
                    Resume(coroutine);
                }
            }

            // Frames take at least this long in real time, so the game's own threads (saving) get done in a few frames.
            System.Threading.Thread.Sleep(1);

            List<Object> destroyed = s_destroyQueue;
            s_destroyQueue = new List<Object>();
            foreach (Object obj in destroyed)
            {
                DestroyNow(obj);
            }
        }

        /// <summary>
        /// Drops every scene and object (each destroyed with its messages), the queues and the input, for a fresh start.
        /// </summary>
        public static void Reset()
        {
            foreach (SceneRecord record in s_scenes.ToArray())
            {
                Unload(record, false);
            }
            Unload(s_dontDestroyOnLoad, false);
            s_dontDestroyOnLoad = NewDontDestroyOnLoad();
            s_active = null;
            s_operations.Clear();
            s_destroyQueue.Clear();
            s_coroutines.Clear();
            s_pendingKeys.Clear();
            s_buttonHeld = false;
            s_pointer = Vector2.zero;
            Input.s_mouseHeld = false;
            Input.s_mousePosition = Vector3.zero;
            Time.frameCount = 0;
            Time.time = 0f;
            Physics2D.ResetState();
            UnityEngine.EventSystems.PointerInput.ResetState();
            UnityEngine.UI.Selectable.ResetState();
            Cursor.ResetState();
        }

        private static SceneRecord NewDontDestroyOnLoad()
        {
            return new SceneRecord { Name = "DontDestroyOnLoad", Path = string.Empty, IsLoaded = true };
        }

        #endregion

        #region Scenes

        private static void ProcessSceneOperations()
        {
            List<SceneOperation> operations = s_operations;
            s_operations = new List<SceneOperation>();
            foreach (SceneOperation operation in operations)
            {
                if (operation.Unload != null)
                {
                    if (operation.Unload.IsLoaded)
                    {
                        Unload(operation.Unload, true);
                    }
                    operation.Operation.progress = 1f;
                    operation.Operation.isDone = true;
                }
                else if (!operation.Operation.allowSceneActivation)
                {
                    // Held at 0.9 until activation is allowed.
                    operation.Operation.progress = 0.9f;
                    s_operations.Add(operation);
                }
                else
                {
                    // Each queued load is built in whole at the start of the next step, whatever
                    // the scene. Unity's asynchronous loads may take several frames and report
                    // progress between 0 and 0.9 meanwhile.
                    Load(operation.Name, operation.Mode);
                    operation.Operation.progress = 1f;
                    operation.Operation.isDone = true;
                }
            }
        }

        /// <summary>
        /// A Single load unloads every scene but DontDestroyOnLoad and is the active scene before its objects' Awake.
        /// </summary>
        private static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneRecord loaded in s_scenes.ToArray())
                {
                    Unload(loaded, true);
                }
            }
            // The path is always made under Assets/Scenes from the name. In Unity it is wherever
            // the scene asset lies.
            SceneRecord record = new SceneRecord { Name = name, Path = "Assets/Scenes/" + name + ".unity", IsLoaded = true, Building = true };
            s_scenes.Add(record);
            if (mode == LoadSceneMode.Single || s_active == null)
            {
                s_active = record;
            }
            Print("[scene] loaded " + name + (mode == LoadSceneMode.Additive ? " (additive)" : string.Empty));
            SceneRecord previous = s_building;
            s_building = record;
            try
            {
                s_builders[name]();
            }
            finally
            {
                s_building = previous;
                record.Building = false;
            }
            foreach (GameObject root in record.Roots.ToArray())
            {
                Refresh(root);
            }
        }

        private static void Unload(SceneRecord record, bool print)
        {
            foreach (GameObject root in record.Roots.ToArray())
            {
                DestroyNow(root);
            }
            record.IsLoaded = false;
            s_scenes.Remove(record);
            if (s_active == record)
            {
                s_active = s_scenes.Count > 0 ? s_scenes[0] : null;
            }
            if (print)
            {
                Print("[scene] unloaded " + record.Name);
            }
        }

        internal static void PlaceNewRoot(GameObject go)
        {
            // With no scene being built, no asset build and no active scene, the object ends up in
            // no scene and never counts as live, so it gets no messages. Unity always has a loaded
            // scene to place a new object in.
            AddRoot(s_building ?? s_assetBuilding ?? s_active, go);
        }

        internal static void AddRoot(SceneRecord record, GameObject go)
        {
            go.m_rootScene = record;
            if (record != null)
            {
                record.Roots.Add(go);
            }
        }

        internal static void RemoveRoot(GameObject go)
        {
            if (go.m_rootScene != null)
            {
                go.m_rootScene.Roots.Remove(go);
            }
            go.m_rootScene = null;
        }

        internal static List<GameObject> RootsOf(SceneRecord record)
        {
            return record == null ? new List<GameObject>() : record.Roots;
        }

        internal static void MoveToDontDestroyOnLoad(GameObject go)
        {
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            RemoveRoot(go);
            AddRoot(s_dontDestroyOnLoad, go);
        }

        private static bool IsLive(GameObject go)
        {
            SceneRecord record = go.transform.root.gameObject.m_rootScene;
            return record != null && record.IsLive;
        }

        /// <summary>
        /// Components on active objects in loaded scenes, DontDestroyOnLoad first, depth first.
        /// </summary>
        private static List<Component> LiveComponents()
        {
            List<Component> found = new List<Component>();
            List<SceneRecord> records = new List<SceneRecord> { s_dontDestroyOnLoad };
            records.AddRange(s_scenes);
            foreach (SceneRecord record in records)
            {
                if (record.IsLive)
                {
                    foreach (GameObject root in record.Roots.ToArray())
                    {
                        CollectActive(root, found);
                    }
                }
            }
            return found;
        }

        private static void CollectActive(GameObject go, List<Component> found)
        {
            if (!go.m_activeSelf || go.m_destroyed)
            {
                return;
            }
            found.AddRange(go.m_components);
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                CollectActive(child.gameObject, found);
            }
        }

        internal static List<T> FindLive<T>()
        {
            List<T> found = new List<T>();
            foreach (Component component in LiveComponents())
            {
                if (component is T && !component.m_destroyed)
                {
                    found.Add((T)(object)component);
                }
            }
            return found;
        }

        #endregion

        #region Messages

        internal static void Refresh(GameObject go)
        {
            List<Component> components = new List<Component>();
            List<GameObject> objects = new List<GameObject>();
            Subtree(go, objects, components);
            foreach (Component component in components)
            {
                Refresh(component);
            }
        }

        /// <summary>
        /// Sends Awake, OnEnable or OnDisable as the component's object and enabled state now ask for, and stops the
        /// coroutines of a behaviour whose object is no longer active.
        /// </summary>
        internal static void Refresh(Component component)
        {
            if (component.m_destroyed)
            {
                return;
            }
            GameObject go = component.gameObject;
            bool live = IsLive(go) && go.activeInHierarchy;
            if (live && !component.m_awoken)
            {
                component.m_awoken = true;
                Send(component, "Awake");
                if (component.m_destroyed)
                {
                    return;
                }
                live = IsLive(go) && go.activeInHierarchy;
            }
            bool on = live && component.IsEnabled;
            if (on && !component.m_enabledCalled)
            {
                component.m_enabledCalled = true;
                Send(component, "OnEnable");
            }
            else if (!on && component.m_enabledCalled)
            {
                component.m_enabledCalled = false;
                Send(component, "OnDisable");
            }
            if (!live && component is MonoBehaviour)
            {
                StopCoroutines((MonoBehaviour)component);
            }
        }

        private static void Subtree(GameObject go, List<GameObject> objects, List<Component> components)
        {
            objects.Add(go);
            components.AddRange(go.m_components);
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                Subtree(child.gameObject, objects, components);
            }
        }

        internal static void Send(Component component, string message)
        {
            Send(component, message, null, 0);
        }

        internal static void Send(Component component, string message, object argument)
        {
            Send(component, message, argument, 1);
        }

        private static void Send(Component component, string message, object argument, int parameters)
        {
            MethodInfo method = FindMessage(component.GetType(), message, parameters);
            if (method == null)
            {
                return;
            }
            try
            {
                // The return value is dropped, so a Start or collision message written as an
                // IEnumerator never runs its body here. Unity starts such a message as a
                // coroutine.
                method.Invoke(component, parameters == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException, component.GetType().Name + "." + message);
            }
        }

        /// <summary>
        /// The most derived declaration of the message, whatever its visibility.
        /// </summary>
        private static MethodInfo FindMessage(Type type, string message, int parameters)
        {
            string key = type.FullName + "." + message + "/" + parameters;
            MethodInfo found;
            if (s_messages.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(Object) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == message && method.GetParameters().Length == parameters)
                    {
                        found = method;
                        break;
                    }
                }
            }
            s_messages[key] = found;
            return found;
        }

        internal static void LogException(Exception e, string where)
        {
            Print(e.GetType().Name + ": " + e.Message + " (in " + where + ")");
            if (Environment.GetEnvironmentVariable("HOST_TRACE") != null)
            {
                Print(e.StackTrace);
            }
        }

        #endregion

        #region Coroutines

        internal static void StartCoroutine(Coroutine coroutine)
        {
            s_coroutines.Add(coroutine);
            Resume(coroutine);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in s_coroutines.ToArray())
            {
                if (coroutine.m_owner == (object)owner)
                {
                    coroutine.m_stopped = true;
                    Finish(coroutine);
                }
            }
        }

        private static bool IsReady(Coroutine coroutine)
        {
            object waiting = coroutine.m_waitingFor;
            if (waiting is CustomYieldInstruction)
            {
                return !((CustomYieldInstruction)waiting).keepWaiting;
            }
            if (waiting is AsyncOperation)
            {
                return ((AsyncOperation)waiting).isDone;
            }
            if (waiting is Coroutine)
            {
                return ((Coroutine)waiting).m_finished;
            }
            return coroutine.m_yieldFrame < Time.frameCount;
        }

        /// <summary>
        /// Steps the routine (and any routine it yields) up to its next wait.
        /// </summary>
        private static void Resume(Coroutine coroutine)
        {
            coroutine.m_waitingFor = null;
            while (!coroutine.m_stopped)
            {
                System.Collections.IEnumerator top = coroutine.m_stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e, coroutine.m_owner.GetType().Name + " coroutine");
                    break;
                }
                if (coroutine.m_stopped)
                {
                    break;
                }
                if (!more)
                {
                    coroutine.m_stack.Pop();
                    if (coroutine.m_stack.Count == 0)
                    {
                        break;
                    }
                    continue;
                }
                object current = top.Current;
                CustomYieldInstruction custom = current as CustomYieldInstruction;
                if (custom != null ? !custom.keepWaiting : false)
                {
                    continue;
                }
                if (current is System.Collections.IEnumerator && custom == null)
                {
                    coroutine.m_stack.Push((System.Collections.IEnumerator)current);
                    continue;
                }
                coroutine.m_waitingFor = current;
                coroutine.m_yieldFrame = Time.frameCount;
                return;
            }
            Finish(coroutine);
        }

        private static void Finish(Coroutine coroutine)
        {
            coroutine.m_finished = true;
            s_coroutines.Remove(coroutine);
        }

        #endregion

        #region Destroy

        internal static void QueueDestroy(Object obj)
        {
            s_destroyQueue.Add(obj);
        }

        /// <summary>
        /// OnDisable then OnDestroy, then the object leaves its hierarchy and compares equal to null.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed)
            {
                return;
            }
            List<Component> components = new List<Component>();
            List<GameObject> objects = new List<GameObject>();
            GameObject go = obj as GameObject;
            if (go != null)
            {
                Subtree(go, objects, components);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted.");
                return;
            }
            else if (obj is Component)
            {
                components.Add((Component)obj);
            }
            foreach (Component component in components)
            {
                if (component.m_enabledCalled)
                {
                    component.m_enabledCalled = false;
                    Send(component, "OnDisable");
                }
                if (component is MonoBehaviour)
                {
                    StopCoroutines((MonoBehaviour)component);
                }
            }
            foreach (Component component in components)
            {
                if (component.m_awoken)
                {
                    Send(component, "OnDestroy");
                }
                component.m_destroyed = true;
                if (go == null)
                {
                    component.gameObject.m_components.Remove(component);
                }
            }
            if (go != null)
            {
                go.transform.Detach();
                foreach (GameObject destroyed in objects)
                {
                    destroyed.m_destroyed = true;
                }
            }
            obj.m_destroyed = true;
        }

        #endregion
    }
}
