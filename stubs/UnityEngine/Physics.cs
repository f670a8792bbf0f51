// Stand-in for the Unity engine (not Unity's code): plain 2D physics with axis-aligned boxes.
// A step moves bodies by their forces, drag and velocity, pushes a body out of a solid collider
// that has none and takes its velocity into it, and sends the collision and trigger messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1f;
        public float drag;
        public float angularVelocity;
        Vector2 force;

        public void AddForce(Vector2 f) { force += f; }

        internal void Integrate(float dt)
        {
            // Only added forces change velocity in this stub, and no gravity is applied, unlike
            // Unity, where a body with the default gravity scale accelerates under
            // Physics2D.gravity.
            velocity += force / mass * dt;
            force = Vector2.zero;
            velocity *= Math.Max(0f, 1f - drag * dt);
            transform.position += (Vector3)(velocity * dt);
            transform.eulerAngles += new Vector3(0f, 0f, angularVelocity * dt);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal virtual Vector2 Size { get { return Vector2.zero; } }

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 c = transform.position + new Vector3(offset.x * s.x, offset.y * s.y);
                return new Bounds(c, new Vector3(Size.x * Math.Abs(s.x), Size.y * Math.Abs(s.y)));
            }
        }

        public bool IsTouching(Collider2D other)
        {
            // Overlap is tested on the current bounds at the moment of the call here, unlike
            // Unity, which reports the contacts found in the last physics update.
            return enabled && other.enabled && Physics2D.Overlap(bounds, other.bounds);
        }

        // The body a collider moves with: its own object's or a parent's.
        internal Rigidbody2D Body { get { return GetComponentInParent<Rigidbody2D>(); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 Size { get { return size; } }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    public static class Physics2D
    {
        const float Touch = 0.001f;
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            ignoredLayers.Add((layer1, layer2));
            ignoredLayers.Add((layer2, layer1));
        }

        internal static void Reset()
        {
            ignoredLayers.Clear();
            touching.Clear();
        }

        // Boxes that overlap or touch.
        internal static bool Overlap(Bounds a, Bounds b)
        {
            return Math.Abs(a.center.x - b.center.x) <= a.extents.x + b.extents.x + Touch
                && Math.Abs(a.center.y - b.center.y) <= a.extents.y + b.extents.y + Touch;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.normalized;
            RaycastHit2D hit = new RaycastHit2D();
            float nearest = float.MaxValue;
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                float enter = 0f, exit = distance;
                if (!Slab(origin.x, d.x, b.center.x - b.extents.x, b.center.x + b.extents.x, ref enter, ref exit)) continue;
                if (!Slab(origin.y, d.y, b.center.y - b.extents.y, b.center.y + b.extents.y, ref enter, ref exit)) continue;
                if (enter < nearest) { nearest = enter; hit.collider = c; }
            }
            return hit;
        }

        static bool Slab(float from, float dir, float min, float max, ref float enter, ref float exit)
        {
            if (Math.Abs(dir) < 1e-8f) return from >= min && from <= max;
            float t1 = (min - from) / dir, t2 = (max - from) / dir;
            enter = Math.Max(enter, Math.Min(t1, t2));
            exit = Math.Min(exit, Math.Max(t1, t2));
            return enter <= exit;
        }

        internal static void Step()
        {
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>()) body.Integrate(Time.fixedDeltaTime);

            List<Collider2D> all = new List<Collider2D>(Object.FindObjectsOfType<Collider2D>());
            all.RemoveAll(c => !c.enabled);
            Rigidbody2D[] bodies = all.ConvertAll(c => c.Body).ToArray();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            List<Action> messages = new List<Action>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    Rigidbody2D ra = bodies[i], rb = bodies[j];
                    if (ra == rb) continue;
                    if (ignoredLayers.Contains((a.gameObject.layer, b.gameObject.layer))) continue;
                    if (!Solve(a, b, ra, rb)) continue;
                    now.Add((a, b));
                    bool isNew = !touching.Contains((a, b));
                    if (a.isTrigger || b.isTrigger)
                    {
                        // Triggers get only the enter message here, and no pair ever gets an exit
                        // message, unlike Unity, which also sends OnTriggerStay2D, OnTriggerExit2D
                        // and OnCollisionExit2D.
                        if (isNew) messages.Add(() => { SendTo(a, "OnTriggerEnter2D", b); SendTo(b, "OnTriggerEnter2D", a); });
                        continue;
                    }
                    string message = isNew ? "OnCollisionEnter2D" : "OnCollisionStay2D";
                    messages.Add(() =>
                    {
                        SendTo(a, message, new Collision2D { gameObject = b.gameObject });
                        SendTo(b, message, new Collision2D { gameObject = a.gameObject });
                    });
                }
            }
            touching = now;
            foreach (Action send in messages) send();
        }

        // Tells whether the pair touches; a body that sinks into a solid collider with no body is
        // pushed out along the shallower axis and loses its velocity into it.
        static bool Solve(Collider2D a, Collider2D b, Rigidbody2D ra, Rigidbody2D rb)
        {
            Bounds ba = a.bounds, bb = b.bounds;
            if (!Overlap(ba, bb)) return false;
            // When both colliders have bodies, neither one is pushed, so they pass through each
            // other in this stub, unlike Unity, which separates dynamic bodies.
            if (a.isTrigger || b.isTrigger || (ra != null && rb != null)) return true;
            Rigidbody2D body = ra ?? rb;
            Bounds mine = ra != null ? ba : bb, other = ra != null ? bb : ba;
            float dx = mine.extents.x + other.extents.x - Math.Abs(mine.center.x - other.center.x);
            float dy = mine.extents.y + other.extents.y - Math.Abs(mine.center.y - other.center.y);
            if (dx <= 0f || dy <= 0f) return true;
            if (dx < dy)
            {
                float side = mine.center.x < other.center.x ? -1f : 1f;
                body.transform.position += new Vector3(dx * side, 0f);
                if (body.velocity.x * side < 0f) body.velocity.x = 0f;
            }
            else
            {
                float side = mine.center.y < other.center.y ? -1f : 1f;
                body.transform.position += new Vector3(0f, dy * side);
                if (body.velocity.y * side < 0f) body.velocity.y = 0f;
            }
            return true;
        }

        static void SendTo(Collider2D c, string message, object arg)
        {
            if (c.gameObject == null || !c.gameObject.InPlay) return;
            foreach (MonoBehaviour mb in c.gameObject.GetComponents<MonoBehaviour>()) Engine.Send(mb, message, arg);
        }
    }
}
