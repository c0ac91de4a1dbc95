// Stand-in for the engine: 3D box and capsule colliders, raycasts, a plain capsule cast and named layers.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] private bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; }
        }

        /// <summary>Local-space bounds: centre and half extents.</summary>
        internal virtual void GetLocalBox(out Vector3 centre, out Vector3 extents)
        {
            centre = Vector3.zero;
            extents = Vector3.zero;
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_center;
        [SerializeField] private Vector3 m_size = Vector3.one;

        public Vector3 center
        {
            get { return m_center; }
            set { m_center = value; }
        }

        public Vector3 size
        {
            get { return m_size; }
            set { m_size = value; }
        }

        internal override void GetLocalBox(out Vector3 centre, out Vector3 extents)
        {
            centre = m_center;
            extents = m_size * 0.5f;
        }
    }

    /// <summary>Tested as its local bounding box.</summary>
    public class CapsuleCollider : Collider
    {
        [SerializeField] private Vector3 m_center;
        [SerializeField] private float m_radius = 0.5f;
        [SerializeField] private float m_height = 2f;
        [SerializeField] private int m_direction = 1;

        public Vector3 center
        {
            get { return m_center; }
            set { m_center = value; }
        }

        public float radius
        {
            get { return m_radius; }
            set { m_radius = value; }
        }

        public float height
        {
            get { return m_height; }
            set { m_height = value; }
        }

        /// <summary>0 = X, 1 = Y, 2 = Z.</summary>
        public int direction
        {
            get { return m_direction; }
            set { m_direction = value; }
        }

        internal override void GetLocalBox(out Vector3 centre, out Vector3 extents)
        {
            centre = m_center;
            float half = Mathf.Max(m_radius, m_height * 0.5f);
            extents = new Vector3(m_direction == 0 ? half : m_radius, m_direction == 1 ? half : m_radius, m_direction == 2 ? half : m_radius);
        }
    }

    public struct RaycastHit
    {
        private Vector3 m_point;
        private Vector3 m_normal;
        private float m_distance;
        private Collider m_collider;

        internal RaycastHit(Vector3 point, Vector3 normal, float distance, Collider collider)
        {
            m_point = point;
            m_normal = normal;
            m_distance = distance;
            m_collider = collider;
        }

        public Vector3 point
        {
            get { return m_point; }
            set { m_point = value; }
        }

        public Vector3 normal
        {
            get { return m_normal; }
            set { m_normal = value; }
        }

        public float distance
        {
            get { return m_distance; }
            set { m_distance = value; }
        }

        public Collider collider
        {
            get { return m_collider; }
        }

        public Transform transform
        {
            // Gives the collider's own transform even when a rigidbody is attached, unlike Unity,
            // which gives the rigidbody's transform.
            get { return m_collider == null ? null : m_collider.transform; }
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            Vector3 direction = ray.direction.normalized;
            foreach (Collider collider in LiveColliders(layerMask))
            {
                RaycastHit hit;
                if (CastBox(collider, ray.origin, direction, 0f, out hit) == 1 && hit.distance <= maxDistance && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        /// <summary>
        /// Plain: rays from both sphere centres and the middle, against colliders grown by the radius.
        /// A collider already overlapping at the start is reported at distance 0, point zero.
        /// </summary>
        public static int CapsuleCastNonAlloc(Vector3 point1, Vector3 point2, float radius, Vector3 direction, RaycastHit[] results,
                                              float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            int count = 0;
            direction = direction.normalized;
            Vector3[] origins = { point1, point2, (point1 + point2) * 0.5f };
            foreach (Collider collider in LiveColliders(layerMask))
            {
                if (count >= results.Length)
                {
                    break;
                }
                bool found = false;
                RaycastHit best = new RaycastHit();
                foreach (Vector3 origin in origins)
                {
                    RaycastHit hit;
                    int result = CastBox(collider, origin, direction, radius, out hit);
                    if (result == -1)
                    {
                        best = new RaycastHit(Vector3.zero, -direction, 0f, collider);
                        found = true;
                        break;
                    }
                    if (result == 1 && hit.distance <= maxDistance && (!found || hit.distance < best.distance))
                    {
                        hit.point = hit.point - hit.normal * radius;
                        best = hit;
                        found = true;
                    }
                }
                if (found)
                {
                    results[count++] = best;
                }
            }
            return count;
        }

        private static List<Collider> LiveColliders(int layerMask)
        {
            return Host.FindLive<Collider>().FindAll(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);
        }

        /// <summary>
        /// Casts a world ray against the collider's local box grown by a world radius, in the collider's
        /// local space. Returns 1 on a hit ahead, -1 when the origin is inside, 0 on a miss.
        /// </summary>
        private static int CastBox(Collider collider, Vector3 origin, Vector3 direction, float radius, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Vector3 centre;
            Vector3 extents;
            collider.GetLocalBox(out centre, out extents);
            Transform t = collider.transform;
            Vector3 scale = t.lossyScale;
            float[] o = ToArray(t.worldToLocalMatrix.MultiplyPoint3x4(origin) - centre);
            float[] d = ToArray(t.worldToLocalMatrix.MultiplyVector(direction));
            float[] e = ToArray(extents);
            float[] s = ToArray(scale);
            float tMin = float.NegativeInfinity;
            float tMax = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                // Growing each axis by the radius gives the box square corners, so a capsule cast
                // can hit near a corner where Unity's rounded capsule would miss.
                float grown = e[i] + (s[i] != 0f ? radius / Mathf.Abs(s[i]) : 0f);
                if (Mathf.Abs(d[i]) < 1e-9f)
                {
                    if (Mathf.Abs(o[i]) > grown)
                    {
                        return 0;
                    }
                    continue;
                }
                float t1 = (-grown - o[i]) / d[i];
                float t2 = (grown - o[i]) / d[i];
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                if (t1 > tMin)
                {
                    tMin = t1;
                    axis = i;
                }
                tMax = Mathf.Min(tMax, t2);
            }
            if (tMax < tMin || tMax < 0f)
            {
                return 0;
            }
            if (tMin < 0f)
            {
                return -1;
            }
            float[] n = new float[3];
            n[axis] = d[axis] > 0f ? -1f : 1f;
            Vector3 normal = t.localToWorldMatrix.MultiplyVector(new Vector3(n[0], n[1], n[2])).normalized;
            // The world direction is normalised, so the local parameter is the world distance.
            hit = new RaycastHit(origin + direction * tMin, normal, tMin, collider);
            return 1;
        }

        private static float[] ToArray(Vector3 v)
        {
            return new float[] { v.x, v.y, v.z };
        }
    }

    public struct LayerMask
    {
        private static readonly Dictionary<string, int> s_layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };
        private static int s_nextLayer = 8;
        private int m_mask;

        public int value
        {
            get { return m_mask; }
            set { m_mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_mask;
        }

        public static implicit operator LayerMask(int mask)
        {
            LayerMask result = new LayerMask();
            result.m_mask = mask;
            return result;
        }

        /// <summary>A layer gets its number the first time it is named, from 8 up to 31.</summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            int layer;
            // An unknown name gets the next free number here, unlike Unity, which returns -1 for a
            // name not defined in the project's layer settings.
            if (!s_layers.TryGetValue(layerName, out layer))
            {
                if (s_nextLayer > 31)
                {
                    return -1;
                }
                layer = s_nextLayer++;
                s_layers[layerName] = layer;
            }
            return layer;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
