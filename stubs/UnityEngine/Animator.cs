// Stand-in for the engine: an animator that keeps its parameters and triggers. There are no clips: its root motion is
// the last step of the navigation agent on its object or a parent, as walk clips made for that agent would give.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private static readonly Dictionary<int, string> s_names = new Dictionary<int, string>();
        private readonly Dictionary<int, object> m_parameters = new Dictionary<int, object>();

        /// <summary>Stable across runs: the CRC32 of the UTF-8 bytes.</summary>
        public static int StringToHash(string name)
        {
            int hash = (int)Crc32.Compute(Encoding.UTF8.GetBytes(name ?? string.Empty));
            s_names[hash] = name;
            return hash;
        }

        /// <summary>The move of the agent on this object or a parent in its last step; zero without one.</summary>
        public Vector3 deltaPosition
        {
            get
            {
                UnityEngine.AI.NavMeshAgent agent = GetComponentInParent<UnityEngine.AI.NavMeshAgent>();
                return agent != null ? agent.LastStep : Vector3.zero;
            }
        }

        /// <summary>Each enabled animator sends OnAnimatorMove to the components of its object that have it.</summary>
        internal static void MoveAll()
        {
            foreach (Animator animator in Host.FindLive<Animator>())
            {
                if (animator.enabled)
                {
                    foreach (Component component in animator.gameObject.m_components.ToArray())
                    {
                        Host.Send(component, "OnAnimatorMove");
                    }
                }
            }
        }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { m_parameters[id] = true; }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { m_parameters[id] = false; }
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { m_parameters[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return Get(id, false); }
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { m_parameters[id] = value; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { return Get(id, 0f); }
        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetInteger(int id, int value) { m_parameters[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { return Get(id, 0); }

        /// <summary>There are no states to play: nothing happens.</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
        }

        /// <summary>The parameters set so far, sorted by name (a hash never named shows as #hash): "Idle=True, Speed=2".</summary>
        public string Describe()
        {
            List<string> parts = new List<string>();
            foreach (KeyValuePair<int, object> pair in m_parameters)
            {
                string name;
                parts.Add(string.Format(CultureInfo.InvariantCulture, "{0}={1}", s_names.TryGetValue(pair.Key, out name) ? name : "#" + pair.Key, pair.Value));
            }
            parts.Sort(string.CompareOrdinal);
            return parts.Count == 0 ? "no parameters" : string.Join(", ", parts);
        }

        private T Get<T>(int id, T fallback)
        {
            object value;
            return m_parameters.TryGetValue(id, out value) && value is T ? (T)value : fallback;
        }
    }
}
