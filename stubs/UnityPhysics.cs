// Stand-in for Unity's 2D physics, plain: bodies fall under gravity and move by velocity,
// colliders are axis-aligned boxes, overlaps are pushed apart, and contacts send the collision
// and trigger messages by name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Physics2D.Step moves each dynamic body by gravity and velocity, runs six passes that push
    /// apart overlapping non-trigger colliders of different bodies, then compares the touching
    /// pairs with the last step's set to send enter, stay and exit messages. Unlike Unity, every
    /// collider here is an axis-aligned box that ignores rotation, and bodies never turn.
    /// </summary>
    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
        Static
    }

    public enum RigidbodySleepMode2D
    {
        NeverSleep,
        StartAwake,
        StartAsleep
    }

    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public Vector2 velocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public bool freezeRotation;
        public RigidbodySleepMode2D sleepMode = RigidbodySleepMode2D.StartAwake;

        public void Sleep()
        {
            velocity = Vector2.zero;
        }

        /// <summary>
        /// With Force the change, force divided by mass times Host.FixedStep, is added to velocity
        /// at once, whereas Unity gathers forces and applies them in the next physics step.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            float m = mass <= 0 ? 1f : mass;
            velocity += mode == ForceMode2D.Impulse ? force / m : force / m * Host.FixedStep;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        internal virtual Vector2 Size { get { return Vector2.one; } }

        internal void Bounds(out Vector2 center, out Vector2 half)
        {
            Vector3 s = transform.lossyScale;
            Vector3 p = transform.position;
            center = new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
            half = new Vector2(Math.Abs(Size.x * s.x) / 2f, Math.Abs(Size.y * s.y) / 2f);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 Size { get { return size; } }
    }

    /// <summary>A box of the given size here.</summary>
    public class PolygonCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 Size { get { return size; } }
    }

    /// <summary>
    /// Unity's Collision2D also reports contact points and relative velocity; this one holds only
    /// the other collider and what follows from it.
    /// </summary>
    public class Collision2D
    {
        internal Collision2D(Collider2D other)
        {
            collider = other;
        }

        public Collider2D collider { get; private set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Rigidbody2D rigidbody { get { return collider.attachedRigidbody; } }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        const int Iterations = 6;
        const float Touching = 0.005f;

        static HashSet<long> s_Contacts = new HashSet<long>();
        static readonly Dictionary<long, KeyValuePair<Collider2D, Collider2D>> s_Pairs = new Dictionary<long, KeyValuePair<Collider2D, Collider2D>>();

        static Physics2D()
        {
            Host.Resetters.Add(() =>
            {
                s_Contacts.Clear();
                s_Pairs.Clear();
            });
        }

        internal static void Step(float dt)
        {
            List<Collider2D> colliders = new List<Collider2D>();
            List<Rigidbody2D> bodies = new List<Rigidbody2D>();
            foreach (GameObject root in Host.s_Roots.ToArray())
            {
                Gather(root, colliders, bodies);
            }
            foreach (Rigidbody2D body in bodies)
            {
                if (body.bodyType == RigidbodyType2D.Dynamic)
                {
                    body.velocity += gravity * body.gravityScale * dt;
                    body.transform.position = body.transform.position + (Vector3)(body.velocity * dt);
                }
            }

            int n = colliders.Count;
            Rigidbody2D[] owner = new Rigidbody2D[n];
            for (int i = 0; i < n; i++)
            {
                owner[i] = colliders[i].attachedRigidbody;
            }
            for (int pass = 0; pass < Iterations; pass++)
            {
                for (int i = 0; i < n; i++)
                {
                    for (int j = i + 1; j < n; j++)
                    {
                        if (!colliders[i].isTrigger && !colliders[j].isTrigger && owner[i] != owner[j])
                        {
                            Separate(colliders[i], owner[i], colliders[j], owner[j]);
                        }
                    }
                }
            }

            HashSet<long> now = new HashSet<long>();
            for (int i = 0; i < n; i++)
            {
                for (int j = i + 1; j < n; j++)
                {
                    Collider2D a = colliders[i];
                    Collider2D b = colliders[j];
                    if (owner[i] == owner[j] && owner[i] != null || !Interacts(a, owner[i], b, owner[j]) || !Touch(a, b))
                    {
                        continue;
                    }
                    long key = a.m_Id < b.m_Id ? ((long)a.m_Id << 32) | (uint)b.m_Id : ((long)b.m_Id << 32) | (uint)a.m_Id;
                    now.Add(key);
                    s_Pairs[key] = new KeyValuePair<Collider2D, Collider2D>(a, b);
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!s_Contacts.Contains(key))
                    {
                        Notify(a, b, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D");
                    }
                    else if (trigger)
                    {
                        Notify(a, b, "OnTriggerStay2D");
                    }
                    else
                    {
                        Notify(a, b, "OnCollisionStay2D");
                    }
                }
            }
            foreach (long key in s_Contacts)
            {
                if (!now.Contains(key))
                {
                    KeyValuePair<Collider2D, Collider2D> pair = s_Pairs[key];
                    s_Pairs.Remove(key);
                    if (pair.Key != null && pair.Value != null)
                    {
                        Notify(pair.Key, pair.Value, pair.Key.isTrigger || pair.Value.isTrigger ? "OnTriggerExit2D" : "OnCollisionExit2D");
                    }
                }
            }
            s_Contacts = now;
        }

        /// <summary>
        /// Contacts of an object being destroyed end at once, with their exit messages, as Unity
        /// sends them when a collider goes away.
        /// </summary>
        internal static void Part(GameObject go)
        {
            foreach (long key in new List<long>(s_Contacts))
            {
                KeyValuePair<Collider2D, Collider2D> pair = s_Pairs[key];
                if (Within(pair.Key.transform, go.transform) || Within(pair.Value.transform, go.transform))
                {
                    s_Contacts.Remove(key);
                    s_Pairs.Remove(key);
                    Notify(pair.Key, pair.Value, pair.Key.isTrigger || pair.Value.isTrigger ? "OnTriggerExit2D" : "OnCollisionExit2D");
                }
            }
        }

        static bool Within(Transform t, Transform root)
        {
            for (; !ReferenceEquals(t, null); t = t.m_Parent)
            {
                if (ReferenceEquals(t, root))
                {
                    return true;
                }
            }
            return false;
        }

        static void Gather(GameObject go, List<Collider2D> colliders, List<Rigidbody2D> bodies)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Collider2D c in go.GetComponents<Collider2D>())
            {
                if (c.enabled)
                {
                    colliders.Add(c);
                }
            }
            Rigidbody2D body = go.GetComponent<Rigidbody2D>();
            if (body != null)
            {
                bodies.Add(body);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                Gather(child.gameObject, colliders, bodies);
            }
        }

        static bool Dynamic(Rigidbody2D body)
        {
            return body != null && body.bodyType == RigidbodyType2D.Dynamic;
        }

        /// <summary>Collisions need a dynamic body on one side; triggers any body.</summary>
        static bool Interacts(Collider2D a, Rigidbody2D ra, Collider2D b, Rigidbody2D rb)
        {
            if (a.isTrigger || b.isTrigger)
            {
                return ra != null || rb != null;
            }
            return Dynamic(ra) || Dynamic(rb);
        }

        static bool Touch(Collider2D a, Collider2D b)
        {
            Vector2 ca, ha, cb, hb;
            a.Bounds(out ca, out ha);
            b.Bounds(out cb, out hb);
            return Math.Abs(ca.x - cb.x) <= ha.x + hb.x + Touching && Math.Abs(ca.y - cb.y) <= ha.y + hb.y + Touching;
        }

        /// <summary>Pushes the dynamic side(s) out along the axis of least overlap and stops them on it.</summary>
        static void Separate(Collider2D a, Rigidbody2D ra, Collider2D b, Rigidbody2D rb)
        {
            bool da = Dynamic(ra);
            bool db = Dynamic(rb);
            if (!da && !db)
            {
                return;
            }
            Vector2 ca, ha, cb, hb;
            a.Bounds(out ca, out ha);
            b.Bounds(out cb, out hb);
            float px = ha.x + hb.x - Math.Abs(ca.x - cb.x);
            float py = ha.y + hb.y - Math.Abs(ca.y - cb.y);
            if (px <= 0 || py <= 0)
            {
                return;
            }
            Vector2 push;
            if (px < py)
            {
                push = new Vector2(ca.x < cb.x ? -px : px, 0);
            }
            else
            {
                push = new Vector2(0, ca.y < cb.y ? -py : py);
            }
            float shareA = da && db ? 0.5f : (da ? 1f : 0f);
            if (da)
            {
                Move(ra, push * shareA, px < py);
            }
            if (db)
            {
                Move(rb, push * -(1f - shareA), px < py);
            }
        }

        static void Move(Rigidbody2D body, Vector2 delta, bool horizontal)
        {
            body.transform.position = body.transform.position + (Vector3)delta;
            Vector2 v = body.velocity;
            if (horizontal && v.x * delta.x < 0)
            {
                v.x = 0;
            }
            if (!horizontal && v.y * delta.y < 0)
            {
                v.y = 0;
            }
            body.velocity = v;
        }

        static void Notify(Collider2D a, Collider2D b, string message)
        {
            bool trigger = message.StartsWith("OnTrigger");
            Host.SendToObject(a.gameObject, message, trigger ? (object)b : new Collision2D(b));
            Host.SendToObject(b.gameObject, message, trigger ? (object)a : new Collision2D(a));
        }
    }
}
