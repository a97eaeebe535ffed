// Stand-in for Unity's 3D physics (plain, no physics engine): rigidbodies move by their velocity
// (gravity, forces, impulses); colliders are boxes tested for overlap in x and y, swept along the
// step's motion so fast bodies don't tunnel. New, lasting and ended overlaps send the collision or
// trigger messages. No collision response (nothing is pushed apart).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
    }

    public class PhysicMaterial : Object
    {
        public float bounciness;
    }

    public class Rigidbody : Component
    {
        Vector3 m_Velocity;
        bool m_IsKinematic, hasMove;
        Vector3 moveTarget;
        internal Vector3 stepMotion;

        public float mass = 1f;
        public bool useGravity = true;
        public bool detectCollisions = true;
        /// <summary>
        /// Integrate and Step never read interpolation or collisionDetectionMode, so neither has
        /// any effect here.
        /// </summary>
        public RigidbodyInterpolation interpolation;
        public CollisionDetectionMode collisionDetectionMode;

        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        // A body turned kinematic loses its velocity.
        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; if (value) m_Velocity = Vector3.zero; } }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (m_IsKinematic) return;
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                // The velocity changes at once, scaled by Time.deltaTime, unlike Unity, which
                // applies forces during the next physics step over Time.fixedDeltaTime.
                case ForceMode.Force: m_Velocity += force * (Time.deltaTime / m); break;
                case ForceMode.Acceleration: m_Velocity += force * Time.deltaTime; break;
                case ForceMode.Impulse: m_Velocity += force / m; break;
                default: m_Velocity += force; break;
            }
        }

        // Moves the body to the position during the next physics step.
        public void MovePosition(Vector3 position) { moveTarget = position; hasMove = true; }

        internal void Integrate(float dt)
        {
            stepMotion = Vector3.zero;
            if (hasMove)
            {
                hasMove = false;
                stepMotion = moveTarget - transform.position;
                transform.position = moveTarget;
                return;
            }
            if (m_IsKinematic) return;
            if (useGravity) m_Velocity += Physics.gravity * dt;
            if (m_Velocity.x == 0f && m_Velocity.y == 0f && m_Velocity.z == 0f) return;
            stepMotion = m_Velocity * dt;
            transform.position += stepMotion;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public PhysicMaterial material;
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal virtual Vector3 Extents { get { return Vector3.zero; } }
        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        /// <summary>
        /// The box ignores the transform's rotation and stays axis-aligned, unlike Unity, whose
        /// BoxCollider turns with its object.
        /// </summary>
        internal override Vector3 Extents { get { return Abs(Vector3.Scale(size, transform.lossyScale)) * 0.5f; } }
        internal override Vector3 LocalCenter { get { return center; } }
        static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    // What a body receives about the other one in OnCollisionEnter/Stay/Exit.
    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        // Velocity of the other body relative to this one.
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    internal static class PhysicsWorld
    {
        sealed class Body
        {
            public Collider Collider;
            public Rigidbody Rigidbody;
            public Vector3 Center, Extents, Motion;
            public float Low, High;
            public bool Dynamic;
            public Vector3 Velocity { get { return Rigidbody != null ? Rigidbody.velocity : Vector3.zero; } }
        }

        sealed class Contact
        {
            public Body A, B;
            public bool Trigger;
            public Vector3 Point, Normal; // normal for A, pointing from B towards A
        }

        static Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();
        internal static void Clear() { contacts.Clear(); }

        internal static void Step()
        {
            // Each step advances by Time.deltaTime, unlike Unity, which steps physics at
            // Time.fixedDeltaTime.
            float dt = Time.deltaTime;
            var bodies = new List<Body>();
            foreach (Component c in Engine.components)
                if (c is Rigidbody rb && !c.destroyed && c.gameObject.activeInHierarchy) rb.Integrate(dt);
            foreach (Component c in Engine.components)
            {
                if (!(c is Collider col) || !Participates(col, out Rigidbody rb)) continue;
                var body = new Body
                {
                    Collider = col, Rigidbody = rb, Dynamic = rb != null && !rb.isKinematic,
                    Center = col.transform.TransformPoint(col.LocalCenter), Extents = col.Extents,
                    Motion = rb != null ? rb.stepMotion : Vector3.zero
                };
                body.Low = Mathf.Min(body.Center.y, body.Center.y - body.Motion.y) - body.Extents.y;
                body.High = Mathf.Max(body.Center.y, body.Center.y - body.Motion.y) + body.Extents.y;
                bodies.Add(body);
            }

            // Sweep along y: only bodies whose swept y ranges overlap are tested.
            bodies.Sort((p, q) => p.Low.CompareTo(q.Low));
            var now = new Dictionary<long, Contact>();
            for (int i = 0; i < bodies.Count; i++)
                for (int j = i + 1; j < bodies.Count && bodies[j].Low <= bodies[i].High; j++)
                {
                    Body a = bodies[i], b = bodies[j];
                    if (ReferenceEquals(a.Rigidbody, b.Rigidbody)) continue; // both static, or one body
                    bool trigger = a.Collider.isTrigger || b.Collider.isTrigger;
                    if (!trigger && !a.Dynamic && !b.Dynamic) continue;
                    Contact contact = Test(a, b);
                    if (contact == null) continue;
                    contact.Trigger = trigger;
                    if (a.Collider.GetInstanceID() > b.Collider.GetInstanceID()) Swap(contact);
                    now[Key(contact)] = contact;
                }

            // 0 enter, 1 stay, 2 exit
            var events = new List<KeyValuePair<int, Contact>>();
            foreach (var pair in now)
            {
                bool lasting = contacts.TryGetValue(pair.Key, out Contact old) && old.Trigger == pair.Value.Trigger;
                if (lasting && !pair.Value.Trigger) pair.Value.Normal = old.Normal;
                events.Add(new KeyValuePair<int, Contact>(lasting ? 1 : 0, pair.Value));
            }
            foreach (var pair in contacts)
                if (!now.ContainsKey(pair.Key) && Participates(pair.Value.A.Collider, out _) && Participates(pair.Value.B.Collider, out _))
                    events.Add(new KeyValuePair<int, Contact>(2, pair.Value));
            contacts = now;

            foreach (var e in events)
            {
                Contact c = e.Value;
                var message = (Engine.Hot)((int)(c.Trigger ? Engine.Hot.OnTriggerEnter : Engine.Hot.OnCollisionEnter) + e.Key);
                if (Wants(c.A, message))
                    SendTo(c.A, message, c.Trigger ? (object)c.B.Collider : MakeCollision(c.A, c.B, c.Point, c.Normal));
                if (Wants(c.B, message))
                    SendTo(c.B, message, c.Trigger ? (object)c.A.Collider : MakeCollision(c.B, c.A, c.Point, Vector3.zero - c.Normal));
            }
        }

        static bool Participates(Collider c, out Rigidbody rb)
        {
            rb = null;
            if (c.destroyed || !c.enabled || !c.gameObject.activeInHierarchy) return false;
            rb = c.attachedRigidbody;
            return rb == null || rb.detectCollisions;
        }

        static long Key(Contact c) { return ((long)c.A.Collider.GetInstanceID() << 32) | (uint)c.B.Collider.GetInstanceID(); }

        static void Swap(Contact c)
        {
            Body t = c.A; c.A = c.B; c.B = t;
            c.Normal = Vector3.zero - c.Normal;
        }

        // Swept test of A against B over this step's relative motion, in x and y. The normal is
        // along the axis through which the boxes first met (the axis of least overlap when they
        // already overlapped at the start of the step); the point is the middle of the boxes'
        // overlap at that moment.
        static Contact Test(Body a, Body b)
        {
            Vector3 d = a.Motion - b.Motion;
            if (Mathf.Abs(a.Center.x - b.Center.x) > a.Extents.x + b.Extents.x + Mathf.Abs(d.x)
                || Mathf.Abs(a.Center.y - b.Center.y) > a.Extents.y + b.Extents.y + Mathf.Abs(d.y)) return null;
            float[] dk = { d.x, d.y }, gap = { a.Extents.x + b.Extents.x, a.Extents.y + b.Extents.y };
            float[] start = { a.Center.x - d.x - b.Center.x, a.Center.y - d.y - b.Center.y }; // A relative to B at the step start
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            int axis = -1;
            for (int k = 0; k < 2; k++)
            {
                float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity;
                if (dk[k] == 0f) { if (Mathf.Abs(start[k]) >= gap[k]) return null; }
                else
                {
                    t0 = (-gap[k] - start[k]) / dk[k];
                    t1 = (gap[k] - start[k]) / dk[k];
                    if (t0 > t1) { float t = t0; t0 = t1; t1 = t; }
                }
                if (t0 > enter) { enter = t0; axis = k; }
                exit = Mathf.Min(exit, t1);
            }
            if (enter >= exit || enter >= 1f || exit <= 0f) return null;

            float when = Mathf.Clamp01(enter);
            Vector3 ca = a.Center - a.Motion * (1f - when), cb = b.Center - b.Motion * (1f - when);
            float[] offset = { ca.x - cb.x, ca.y - cb.y };
            if (enter < 0f)
                axis = gap[0] - Mathf.Abs(offset[0]) < gap[1] - Mathf.Abs(offset[1]) ? 0 : 1;
            float side = enter >= 0f || offset[axis] == 0f ? -dk[axis] : offset[axis];
            if (side == 0f) side = offset[axis];
            float sign = side < 0f ? -1f : 1f;
            Vector3 normal = axis == 0 ? new Vector3(sign, 0f, 0f) : new Vector3(0f, sign, 0f);

            float x0 = Mathf.Max(ca.x - a.Extents.x, cb.x - b.Extents.x), x1 = Mathf.Min(ca.x + a.Extents.x, cb.x + b.Extents.x);
            float y0 = Mathf.Max(ca.y - a.Extents.y, cb.y - b.Extents.y), y1 = Mathf.Min(ca.y + a.Extents.y, cb.y + b.Extents.y);
            var point = new Vector3((x0 + x1) * 0.5f, (y0 + y1) * 0.5f, (ca.z + cb.z) * 0.5f);
            return new Contact { A = a, B = b, Point = point, Normal = normal };
        }

        static Collision MakeCollision(Body self, Body other, Vector3 point, Vector3 normal)
        {
            return new Collision
            {
                collider = other.Collider,
                rigidbody = other.Rigidbody,
                gameObject = other.Rigidbody != null ? other.Rigidbody.gameObject : other.Collider.gameObject,
                relativeVelocity = other.Velocity - self.Velocity,
                contacts = new[] { new ContactPoint { point = point, normal = normal } }
            };
        }

        // To the collider's object and, if the rigidbody sits on a parent, to that object too.
        static void SendTo(Body self, Engine.Hot message, object arg)
        {
            GameObject go = self.Collider.gameObject;
            SendToObject(go, message, arg);
            if (self.Rigidbody != null && !ReferenceEquals(self.Rigidbody.gameObject, go)) SendToObject(self.Rigidbody.gameObject, message, arg);
        }

        static void SendToObject(GameObject go, Engine.Hot message, object arg)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray()) if (!c.destroyed) Engine.Call(c, Engine.HotMessage(c, message), arg);
        }

        static bool Wants(Body self, Engine.Hot message)
        {
            foreach (Component c in self.Collider.gameObject.components) if (Engine.HotMessage(c, message) != null) return true;
            if (self.Rigidbody != null)
                foreach (Component c in self.Rigidbody.gameObject.components) if (Engine.HotMessage(c, message) != null) return true;
            return false;
        }
    }
}
