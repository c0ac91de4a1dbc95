using UnityEngine;

namespace SoldeNix
{
    /// <summary>
    /// Keeps the first awake instance of T as Instance. Persistent singletons survive scene loads;
    /// scene controllers set IsPersistent to false before calling base.Awake.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T sm_instance;

        /// <summary>
        /// Compares equal to null once the instance is destroyed.
        /// </summary>
        public static T Instance
        {
            get { return sm_instance; }
        }

        public static bool HasInstance
        {
            get { return sm_instance != null; }
        }

        protected bool IsPersistent { get; set; } = true;

        /// <summary>
        /// Registers this object only when there is no live instance; a later copy stays
        /// unregistered and is left for its caller to remove.
        /// </summary>
        public virtual void Awake()
        {
            if (HasInstance)
            {
                return;
            }

            sm_instance = this as T;
            if (IsPersistent)
            {
                DontDestroyOnLoad(gameObject);
            }
        }

        public static void ClearInstance()
        {
            sm_instance = null;
        }

        protected virtual void OnDestroy()
        {
            if (ReferenceEquals(sm_instance, this))
            {
                sm_instance = null;
            }
        }
    }
}
