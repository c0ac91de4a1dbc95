// Stand-in for the engine: 2D colliders, bodies, spring joints and trigger/collision messages (no collision response).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2
    }

    public enum CollisionDetectionMode2D
    {
        Discrete = 0,
        Continuous = 1
    }

    public class Collider2D : Behaviour
    {
        [SerializeField] private bool m_isTrigger;
        [SerializeField] private Vector2 m_offset;

        public bool isTrigger
        {
            get { return m_isTrigger; }
            set { m_isTrigger = value; }
        }

        public Vector2 offset
        {
            get { return m_offset; }
            set { m_offset = value; }
        }

        public Rigidbody2D attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody2D>(); }
        }

        /// <summary>False while the collider is disabled or its object inactive.</summary>
        public bool OverlapPoint(Vector2 point)
        {
            return isActiveAndEnabled && ContainsPoint(point);
        }

        internal Vector2 WorldCentre
        {
            get { return transform.TransformPoint(m_offset); }
        }

        internal virtual bool ContainsPoint(Vector2 point)
        {
            return false;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] private float m_radius = 0.5f;

        public float radius
        {
            get { return m_radius; }
            set { m_radius = value; }
        }

        /// <summary>The radius in world units: scaled by the largest lossy scale axis.</summary>
        internal float WorldRadius
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return m_radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
            }
        }

        internal override bool ContainsPoint(Vector2 point)
        {
            float r = WorldRadius;
            return (point - WorldCentre).sqrMagnitude <= r * r;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_size = new Vector2(1f, 1f);

        public Vector2 size
        {
            get { return m_size; }
            set { m_size = value; }
        }

        /// <summary>Half the size in world units, axis-aligned.</summary>
        internal Vector2 WorldExtents
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Vector2(Mathf.Abs(m_size.x * scale.x) * 0.5f, Mathf.Abs(m_size.y * scale.y) * 0.5f);
            }
        }

        /// <summary>
        /// Ignores the transform's rotation, unlike Unity, where the box turns with its object.
        /// </summary>
        internal override bool ContainsPoint(Vector2 point)
        {
            Vector2 d = point - WorldCentre;
            Vector2 e = WorldExtents;
            return Mathf.Abs(d.x) <= e.x && Mathf.Abs(d.y) <= e.y;
        }
    }

    public class Rigidbody2D : Component
    {
        [SerializeField] private RigidbodyType2D m_bodyType = RigidbodyType2D.Dynamic;
        [SerializeField] private float m_gravityScale = 1f;
        [SerializeField] private float m_drag;
        [SerializeField] private float m_angularDrag = 0.05f;
        [SerializeField] private float m_mass = 1f;
        /// <summary>
        /// Stored only: nothing shown here reads the detection mode or angularDrag, whereas Unity
        /// uses them for continuous collision and for damping rotation.
        /// </summary>
        [SerializeField] private CollisionDetectionMode2D m_collisionDetectionMode = CollisionDetectionMode2D.Discrete;
        private Vector2 m_velocity;
        private bool m_hasMoveTarget;
        private Vector2 m_moveTarget;
        // Velocity of the last step's MovePosition, for the damping of joints.
        internal Vector2 m_stepVelocity;

        public RigidbodyType2D bodyType
        {
            get { return m_bodyType; }
            set { m_bodyType = value; }
        }

        public float gravityScale
        {
            get { return m_gravityScale; }
            set { m_gravityScale = value; }
        }

        public float drag
        {
            get { return m_drag; }
            set { m_drag = value; }
        }

        public float angularDrag
        {
            get { return m_angularDrag; }
            set { m_angularDrag = value; }
        }

        public float mass
        {
            get { return m_mass; }
            set { m_mass = value; }
        }

        public CollisionDetectionMode2D collisionDetectionMode
        {
            get { return m_collisionDetectionMode; }
            set { m_collisionDetectionMode = value; }
        }

        public Vector2 velocity
        {
            get { return m_velocity; }
            set { m_velocity = value; }
        }

        /// <summary>The body's position is its transform's position.</summary>
        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        /// <summary>Moves the body at the next physics step.</summary>
        public void MovePosition(Vector2 target)
        {
            m_moveTarget = target;
            m_hasMoveTarget = true;
        }

        internal void ApplyMove(float dt)
        {
            m_stepVelocity = Vector2.zero;
            if (m_hasMoveTarget)
            {
                m_hasMoveTarget = false;
                if (dt > 0f)
                {
                    m_stepVelocity = (m_moveTarget - position) / dt;
                }
                position = m_moveTarget;
            }
        }
    }

    public class Joint2D : Behaviour
    {
        [SerializeField] private Rigidbody2D m_connectedBody;

        public Rigidbody2D connectedBody
        {
            get { return m_connectedBody; }
            set { m_connectedBody = value; }
        }
    }

    /// <summary>
    /// Does nothing in this stub, unlike Unity, where the hinge holds the two bodies together at
    /// its anchor.
    /// </summary>
    public class HingeJoint2D : Joint2D
    {
    }

    /// <summary>
    /// A damped spring of rest length zero between this object's position and the connected anchor
    /// on the connected body; frequency in Hz, dampingRatio 1 = critical damping.
    /// </summary>
    public class SpringJoint2D : Joint2D
    {
        [SerializeField] private bool m_autoConfigureConnectedAnchor = true;
        [SerializeField] private Vector2 m_connectedAnchor;
        [SerializeField] private float m_dampingRatio;
        [SerializeField] private float m_frequency = 1f;
        private Rigidbody2D m_configuredBody;

        public bool autoConfigureConnectedAnchor
        {
            get { return m_autoConfigureConnectedAnchor; }
            set { m_autoConfigureConnectedAnchor = value; }
        }

        /// <summary>In the connected body's local space.</summary>
        public Vector2 connectedAnchor
        {
            get { return m_connectedAnchor; }
            set { m_connectedAnchor = value; }
        }

        public float dampingRatio
        {
            get { return m_dampingRatio; }
            set { m_dampingRatio = value; }
        }

        public float frequency
        {
            get { return m_frequency; }
            set { m_frequency = value; }
        }

        internal void Apply(float dt)
        {
            Rigidbody2D other = connectedBody;
            if (other == null || !isActiveAndEnabled || !other.gameObject.activeInHierarchy)
            {
                m_configuredBody = null;
                return;
            }
            // The spring always pulls toward this object's position with no rest distance, unlike
            // Unity, whose spring has an anchor offset on this body and keeps a distance that by
            // default is measured from the starting positions.
            Vector2 anchor = transform.position;
            if (!ReferenceEquals(m_configuredBody, other))
            {
                m_configuredBody = other;
                if (m_autoConfigureConnectedAnchor)
                {
                    m_connectedAnchor = other.transform.InverseTransformPoint(anchor);
                }
            }
            if (other.bodyType != RigidbodyType2D.Dynamic || dt <= 0f)
            {
                return;
            }
            Rigidbody2D own = GetComponent<Rigidbody2D>();
            Vector2 ownVelocity = own == null ? Vector2.zero : (own.bodyType == RigidbodyType2D.Dynamic ? own.velocity : own.m_stepVelocity);
            Vector2 error = anchor - (Vector2)other.transform.TransformPoint(m_connectedAnchor);
            Vector2 before = other.velocity;
            if (m_frequency <= 0f)
            {
                // A spring of frequency zero is rigid.
                other.position = other.position + error;
                other.velocity = ownVelocity;
            }
            else
            {
                // Implicit Euler step of a' = w^2 x - 2 z w (v - v_own), stable for any dt.
                float w = 2f * Mathf.PI * m_frequency;
                float c = 2f * m_dampingRatio * w;
                other.velocity = (before + dt * w * w * error + dt * c * ownVelocity) / (1f + dt * (c + dt * w * w));
            }
            if (own != null && own.bodyType == RigidbodyType2D.Dynamic && own.mass > 0f)
            {
                own.velocity = own.velocity - (other.velocity - before) * (other.mass / own.mass);
            }
        }
    }

    public class Collision2D
    {
        internal Collider2D m_collider;
        internal Collider2D m_otherCollider;

        /// <summary>The other object's collider.</summary>
        public Collider2D collider
        {
            get { return m_collider; }
        }

        /// <summary>This object's collider.</summary>
        public Collider2D otherCollider
        {
            get { return m_otherCollider; }
        }

        public Rigidbody2D rigidbody
        {
            get { return m_collider.attachedRigidbody; }
        }

        public Transform transform
        {
            get { return rigidbody != null ? rigidbody.transform : m_collider.transform; }
        }

        public GameObject gameObject
        {
            get { return transform.gameObject; }
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);

        private class Contact
        {
            public Collider2D A;
            public Collider2D B;
            public bool IsTrigger;
        }

        private static List<Contact> s_contacts = new List<Contact>();

        /// <summary>The first enabled collider on an active object containing the point.</summary>
        public static Collider2D OverlapPoint(Vector2 point)
        {
            foreach (Collider2D collider in Host.FindLive<Collider2D>())
            {
                if (collider.enabled && collider.ContainsPoint(point))
                {
                    return collider;
                }
            }
            return null;
        }

        /// <summary>Forgets the contacts, for Host.Reset.</summary>
        internal static void ResetState()
        {
            s_contacts = new List<Contact>();
        }

        internal static void Step(float dt)
        {
            List<Rigidbody2D> bodies = Host.FindLive<Rigidbody2D>();
            foreach (Rigidbody2D body in bodies)
            {
                body.ApplyMove(dt);
            }
            foreach (SpringJoint2D joint in Host.FindLive<SpringJoint2D>())
            {
                joint.Apply(dt);
            }
            foreach (Rigidbody2D body in bodies)
            {
                // Only dynamic bodies move by their velocity here, unlike Unity, where a kinematic
                // body also moves by the velocity it is given.
                if (body.bodyType == RigidbodyType2D.Dynamic)
                {
                    Vector2 v = body.velocity + gravity * (body.gravityScale * dt);
                    v = v * (1f / (1f + dt * body.drag));
                    body.velocity = v;
                    body.position = body.position + v * dt;
                }
            }
            SendContactMessages();
        }

        private static void SendContactMessages()
        {
            List<Collider2D> colliders = Host.FindLive<Collider2D>().FindAll(c => c.enabled);
            List<Contact> current = new List<Contact>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i];
                    Collider2D b = colliders[j];
                    Rigidbody2D bodyA = a.attachedRigidbody;
                    Rigidbody2D bodyB = b.attachedRigidbody;
                    if ((bodyA == null && bodyB == null) || ReferenceEquals(bodyA, bodyB) || !Overlaps(a, b))
                    {
                        continue;
                    }
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool dynamic = (bodyA != null && bodyA.bodyType == RigidbodyType2D.Dynamic)
                        || (bodyB != null && bodyB.bodyType == RigidbodyType2D.Dynamic);
                    if (trigger || dynamic)
                    {
                        current.Add(new Contact { A = a, B = b, IsTrigger = trigger });
                    }
                }
            }
            List<Contact> previous = s_contacts;
            s_contacts = current;
            foreach (Contact old in previous)
            {
                if (Find(current, old) == null)
                {
                    Send(old, "Exit");
                }
            }
            foreach (Contact contact in current)
            {
                Send(contact, Find(previous, contact) == null ? "Enter" : "Stay");
            }
        }

        private static Contact Find(List<Contact> list, Contact c)
        {
            return list.Find(o => o.IsTrigger == c.IsTrigger
                && ((ReferenceEquals(o.A, c.A) && ReferenceEquals(o.B, c.B)) || (ReferenceEquals(o.A, c.B) && ReferenceEquals(o.B, c.A))));
        }

        private static void Send(Contact c, string phase)
        {
            if (c.IsTrigger)
            {
                SendTo(c.A, "OnTrigger" + phase + "2D", c.B);
                SendTo(c.B, "OnTrigger" + phase + "2D", c.A);
            }
            else
            {
                SendTo(c.A, "OnCollision" + phase + "2D", new Collision2D { m_collider = c.B, m_otherCollider = c.A });
                SendTo(c.B, "OnCollision" + phase + "2D", new Collision2D { m_collider = c.A, m_otherCollider = c.B });
            }
        }

        private static void SendTo(Collider2D receiver, string message, object argument)
        {
            // A destroyed collider receives nothing; the other side still hears of the exit.
            if (receiver != null && receiver.gameObject != null)
            {
                receiver.gameObject.SendEngineMessage(message, argument);
            }
        }

        private static bool Overlaps(Collider2D a, Collider2D b)
        {
            if (a is BoxCollider2D && b is CircleCollider2D)
            {
                return Overlaps(b, a);
            }
            CircleCollider2D circle = a as CircleCollider2D;
            if (circle != null)
            {
                Vector2 centre = circle.WorldCentre;
                float r = circle.WorldRadius;
                CircleCollider2D otherCircle = b as CircleCollider2D;
                if (otherCircle != null)
                {
                    float sum = r + otherCircle.WorldRadius;
                    return (otherCircle.WorldCentre - centre).sqrMagnitude < sum * sum;
                }
                BoxCollider2D box = b as BoxCollider2D;
                if (box != null)
                {
                    Vector2 boxCentre = box.WorldCentre;
                    Vector2 e = box.WorldExtents;
                    Vector2 closest = new Vector2(Mathf.Clamp(centre.x, boxCentre.x - e.x, boxCentre.x + e.x),
                                                  Mathf.Clamp(centre.y, boxCentre.y - e.y, boxCentre.y + e.y));
                    return (closest - centre).sqrMagnitude < r * r;
                }
                return false;
            }
            BoxCollider2D boxA = a as BoxCollider2D;
            BoxCollider2D boxB = b as BoxCollider2D;
            if (boxA != null && boxB != null)
            {
                Vector2 d = boxB.WorldCentre - boxA.WorldCentre;
                Vector2 ea = boxA.WorldExtents;
                Vector2 eb = boxB.WorldExtents;
                return Mathf.Abs(d.x) < ea.x + eb.x && Mathf.Abs(d.y) < ea.y + eb.y;
            }
            return false;
        }
    }
}
