using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;

namespace SoldeNix
{
    /// <summary>
    /// Load progress is stored on the asset itself, so every holder of the same SceneData sees the
    /// same value.
    /// </summary>
    [System.Serializable]
    public class SceneData : ScriptableObject
    {
        public string SceneName;
        public Scene SceneAsset;
        public bool AllowActivation = true;
        public float LoadProgress { get; private set; }

        public void Initialize()
        {
            // GetSceneByName only finds a loaded scene, so DoSceneLoad calls this after
            // activation.
            SceneAsset = UnityEngine.SceneManagement.SceneManager.GetSceneByName(SceneName);
        }

        public void UpdateLoadProgress(float progress)
        {
            LoadProgress = progress;
        }
    }

    public class SceneManager : MonoBehaviour, IManager
    {
        // Progress throughout the scene load process for each loading stage
        private const float LOAD_COMPLETE_PERCENTAGE = 0.9f;

        public const int DEFAULT_CACHED_SCENES = 6;

        /// <summary>
        /// A structure containing the data associated with loading a scene.
        /// </summary>
        struct SceneLoadData
        {
            /// <summary>
            /// The scene asset data
            /// </summary>
            public SceneData SceneData { get; set; }

            /// <summary>
            /// Optional initialization data.
            /// </summary>
            public object InitializationData { get; set; }

            /// <summary>
            /// Optional callback for when the scene has loaded.
            /// </summary>
            public System.Action<SceneData> OnComplete { get; set; }
        }

        /// <summary>
        /// Callback to register for when any scene is loaded.
        /// </summary>
        public delegate void OnSceneLoaded(SceneData scenedata);
        public event OnSceneLoaded SceneLoadedEvent;

        /// <summary>
        /// The scene data list configuration. Add any scenes to load into this list for them to 
        /// be accessible at runtime.
        /// </summary>
        public List<SceneData> SceneList = new List<SceneData>();

        /// <summary>
        /// Keyed by SceneName. Initialize throws if SceneList has duplicate names.
        /// </summary>
        private Dictionary<string, SceneData> m_sceneDictionary = new Dictionary<string, SceneData>();
        /// <summary>
        /// Ordered oldest first: new and reused scenes go to the end, and index 0 is unloaded when
        /// the cache is full.
        /// </summary>
        private List<SceneData> m_cachedScenes;
        /// <summary>
        /// Scenes currently loading, used to reject duplicate requests.
        /// </summary>
        private List<SceneLoadData> m_loadingScenes = new List<SceneLoadData>();

        /// <summary>
        /// The maximum number of cached scenes before unloading previous ones.
        /// </summary>
        public int SceneCacheCount
        {
            get;
            set;
        }

        /// <summary>
        /// Has the SceneManager completed it's initialization?
        /// </summary>
        public bool IsInitialized { get; private set; }

        /// <summary>
        /// Gets a reference to the SceneData based on the scene name.
        /// </summary>
        public SceneData GetSceneData(string name)
        {
            // Throws KeyNotFoundException for names not in SceneList.
            return m_sceneDictionary[name];
        }

        /// <summary>
        /// Has the specified scene been cached?
        /// </summary>
        public bool IsSceneCached(SceneData scene)
        {
            Debug.Log("Is " + scene.SceneName + " cached?");

            // Matches by name, so a SceneData created for an unlisted scene can still match. Needs
            // Initialize to have run first.
            for (int i = 0; i < m_cachedScenes.Count; i++)
            {
                if (m_cachedScenes[i].SceneName == scene.SceneName)
                {
                    return true;
                }
            }

            return false;
        }

        private bool PushCachedSceneToTopOfQueue(SceneData scene)
        {
            // Matches by scene path and moves the entry to the end, so it is unloaded last.
            for (int i = 0; i < m_cachedScenes.Count; i++)
            {
                if (m_cachedScenes[i].SceneAsset.path == scene.SceneAsset.path)
                {
                    SceneData sceneData = m_cachedScenes[i];
                    m_cachedScenes.Remove(sceneData);
                    m_cachedScenes.Add(sceneData);
                }
            }

            return false;
        }

        /// <summary>
        /// Loads the specified scene asynchronously.
        /// </summary>
        public bool LoadSceneAsync(string sceneName, object sceneData, System.Action<SceneData> onComplete)
        {
            SceneData scene;
        	// check whether the scene has an associated SceneData asset
            if (!m_sceneDictionary.TryGetValue(sceneName, out scene))
            {
                Debug.LogWarning("Scene " + sceneName + " has not had it's SceneData added to the SceneManager prefab");

                // An unlisted scene gets a temporary SceneData so it can still load. It is not
                // added to the dictionary, so each call makes a new one.
                scene = ScriptableObject.CreateInstance<SceneData>();
                scene.SceneName = sceneName;   
            }

            // is this scene already loading?
            if (IsSceneLoading(scene))
            {
                return false;
            }

            // setup relecant parameters for tracking load progress
            SceneLoadData loadData = new SceneLoadData()
            {
                SceneData = scene,
                OnComplete = onComplete,
                InitializationData = sceneData
            };

            // add to the collection of scenes loading
            m_loadingScenes.Add(loadData);

            // Single mode replaces every loaded scene.
            StartCoroutine(DoSceneLoad(LoadSceneMode.Single, loadData));

            return true;
        }

        /// <summary>
        /// Loads the scene additively, overlaying it over the current scene.
        /// </summary>
        public bool LoadSceneAdditiveAsync(string sceneName, object sceneData)
        {
            return LoadSceneAdditiveAsync(sceneName, sceneData, null);
        }

        /// <summary>
        /// Loads the scene additively, overlaying it over the current scene.
        /// </summary>
        public bool LoadSceneAdditiveAsync(string sceneName, object sceneData, System.Action<SceneData> onComplete)
        {
            Debug.Log(sceneName);

			SceneData scene;
        	// check whether the scene has an associated SceneData asset
            if (!m_sceneDictionary.TryGetValue(sceneName, out scene))
            {
                Debug.LogWarning("Scene " + sceneName + " has not had it's SceneData added to the SceneManager prefab");

                scene = ScriptableObject.CreateInstance<SceneData>();
                scene.SceneName = sceneName;
            }

            // check if the scene has already been loaded
            if (IsSceneCached(scene))
            {
                // A cached scene is not reloaded, and onComplete runs before this method returns.
                Debug.Log("    Scene is chached");
                PushCachedSceneToTopOfQueue(scene);
                if(onComplete != null)
                {
                    onComplete(scene);
                }
                return true;
            }

            // is this scene already loading?
            if(IsSceneLoading(scene))
            {
                return false;
            }

            // setup relecant parameters for tracking load progress
            SceneLoadData loadData = new SceneLoadData()
            {
                SceneData = scene,
                OnComplete = onComplete,
                InitializationData = sceneData
            };

            // add to the collection of scenes loading
            m_loadingScenes.Add(loadData);

            StartCoroutine(DoSceneLoad(LoadSceneMode.Additive, loadData));

            return true;
        }

        private System.Collections.IEnumerator DoSceneLoad(LoadSceneMode loadMode, SceneLoadData loadData)
        {   
            AsyncOperation asyncOp = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(loadData.SceneData.SceneName, loadMode);
            asyncOp.allowSceneActivation = loadData.SceneData.AllowActivation;

            // Unity holds progress at 0.9 while allowSceneActivation is false, so this loop
            // reports only the data-loading stage.
            while(asyncOp.progress < LOAD_COMPLETE_PERCENTAGE)
            {
                loadData.SceneData.UpdateLoadProgress(asyncOp.progress);
                yield return null;
            }

            // Callers can hold activation by keeping AllowActivation false on the SceneData, then
            // setting it true to continue.
            while(!loadData.SceneData.AllowActivation)
            {
                yield return null;
            }
            
            asyncOp.allowSceneActivation = true;

            // Progress reaches 1 only after activation has finished.
            while(asyncOp.progress < 1f)
            {
                loadData.SceneData.UpdateLoadProgress(asyncOp.progress);
                yield return null; 
            }

            // if we're loading a new scene clear all the caches
            if(loadMode == LoadSceneMode.Single)
            {
                // A single load unloads every other scene, so the cache restarts with just this
                // one.
                m_cachedScenes.Clear();
            }
            loadData.SceneData.Initialize();
            loadData.SceneData.UpdateLoadProgress(1f);

            // for an additive scene, check whether another needs to be unloaded
            if(m_cachedScenes.Count == SceneCacheCount)
            {
                // When the cache holds SceneCacheCount entries, the oldest is unloaded before the
                // new one is added. With the default 6, a seventh load unloads the first.
                UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(m_cachedScenes[0].SceneName);
                m_cachedScenes[0].UpdateLoadProgress(0f);
                // Frees assets that only the unloaded scene referenced.
                Resources.UnloadUnusedAssets();
                m_cachedScenes.RemoveAt(0);
            }

            // Add to the cache
            m_cachedScenes.Add(loadData.SceneData);
            // Removed from the loading list only after joining the cache, so the scene is always
            // counted as either loading or cached.
            m_loadingScenes.Remove(loadData);

            GameObject[] rootObjects = loadData.SceneData.SceneAsset.GetRootGameObjects();
            for(int i = 0; i < rootObjects.Length; i++)
            {
                // Controllers are initialised one at a time. Each must report Initialized before
                // the next starts, and one that never does stalls the callback and the event.
                ISceneViewController[] controllers = rootObjects[i].GetComponentsInChildren<ISceneViewController>();
                for(int j = 0; j < controllers.Length; j++)
                {
                    controllers[j].Initialize(loadData.InitializationData);
                    while (!controllers[j].Initialized)
                    {
                        yield return null;
                    }
                }
            }

            // scene load has completed so call the callback
            if(loadData.OnComplete != null)
            { 
                 // Runs only after every controller in the scene is ready.
                 loadData.OnComplete(loadData.SceneData);
            }

            if(SceneLoadedEvent != null)
            {
                SceneLoadedEvent(loadData.SceneData);
            }
        }

        private bool IsSceneLoading(SceneData sceneData)
        {
            for(int i = 0; i < m_loadingScenes.Count; i++)
            {
                // Compares SceneData references, so it catches repeated requests only for scenes
                // listed in SceneList.
                if(m_loadingScenes[i].SceneData == sceneData)
                {
                    return true;
                }
            }
            
            return false;
        }

        public void UnloadScene(string sceneName)
        {
            SceneData scene;
			// check whether the scene has an associated SceneData asset
            m_sceneDictionary.TryGetValue(sceneName, out scene);

            // Names missing from SceneList are ignored. An unloaded scene leaves the cache, so a
            // later additive load loads it again.
            if(null != scene)
            {
                UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(scene.SceneAsset);
                m_cachedScenes.Remove(scene);
            }
        }

        public bool SetSceneActive(string sceneName)
        {
            SceneData scene;
			// check whether the scene has an associated SceneData asset
            m_sceneDictionary.TryGetValue(sceneName, out scene);

            if (null != scene)
            {
                // SceneAsset is only set once the scene has been loaded through this manager.
                UnityEngine.SceneManagement.SceneManager.SetActiveScene(scene.SceneAsset);
                return true;
            }
            return false;
        }

        public virtual void Initialize(System.Action onComplete)
        {
            for(int i = 0; i < SceneList.Count; i++)
            {
                // Dictionary.Add throws on a duplicate SceneName.
                m_sceneDictionary.Add(SceneList[i].SceneName, SceneList[i]);
            }

            SceneCacheCount = DEFAULT_CACHED_SCENES;
            m_cachedScenes = new List<SceneData>(SceneCacheCount);
            IsInitialized = true;

            // The first scene loads only after all managers are ready. SceneList must be non-empty
            // when no SceneToLoad is set.
            ManagerLocator.ManagersInitializedEvent += delegate
            {
                if (string.IsNullOrEmpty(ManagerLocator.SceneToLoad))
                {
                    LoadSceneAsync(SceneList[0].SceneName, null, null);
                }
                else
                {
                    LoadSceneAsync(ManagerLocator.SceneToLoad, null, null);
                }
            };

            // Reports completion at once; the first scene loads later.
            onComplete();
        }
    }
}
