// Stand-in for the engine's 2D physics, kept plain: bodies are integrated each fixed step, and an overlap
// pass sends the trigger and collision messages to the scripts on both objects. There is no collision
// response; joints only keep their fields.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezePosition = 3,
        FreezeRotation = 4,
        FreezeAll = 7
    }


    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public bool isKinematic;
        public bool simulated = true;
        public RigidbodyConstraints2D constraints;
        [SerializeField] Vector2 _force;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        /// <summary>
        /// Moves the transform at once; Unity's MovePosition instead moves the body during the next
        /// physics step.
        /// </summary>
        public void MovePosition(Vector2 p) => position = p;

        public void AddForce(Vector2 force) => _force += force;

        internal void Integrate(float dt)
        {
            if (!simulated || !gameObject.activeInHierarchy) return;
            if (!isKinematic)
            {
                velocity += (Physics2D.gravity * gravityScale + _force) * dt;
                if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) velocity.x = 0;
                if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) velocity.y = 0;
            }
            _force = Vector2.zero;
            if (velocity != Vector2.zero) position += velocity * dt;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        public abstract Bounds bounds { get; }
        internal abstract bool Contains(Vector2 p);
        internal Vector2 Center => transform.TransformPoint(offset);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float WorldRadius { get { var s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }
        public override Bounds bounds => new Bounds(Center, new Vector3(WorldRadius * 2f, WorldRadius * 2f, 0f));
        internal override bool Contains(Vector2 p) => (p - Center).sqrMagnitude <= WorldRadius * WorldRadius;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        /// <summary>The axis-aligned box around the turned corners.</summary>
        public override Bounds bounds
        {
            get
            {
                var t = transform;
                var pts = new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(-0.5f, 0.5f), new Vector2(0.5f, 0.5f) }
                    .Select(c => (Vector2)t.TransformPoint(offset + new Vector2(c.x * size.x, c.y * size.y))).ToList();
                var min = new Vector2(pts.Min(p => p.x), pts.Min(p => p.y));
                var max = new Vector2(pts.Max(p => p.x), pts.Max(p => p.y));
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
        /// <summary>
        /// A point inside the axis-aligned box around a turned box counts as inside here, while
        /// Unity tests the turned shape itself.
        /// </summary>
        internal override bool Contains(Vector2 p) => bounds.Contains(p);
    }

    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
    }

    public class DistanceJoint2D : Joint2D
    {
        public bool autoConfigureDistance = true;
        public float distance = 1f;
    }

    public class FixedJoint2D : Joint2D { }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        static readonly HashSet<(Collider2D, Collider2D)> _contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset() => _contacts.Clear();

        static List<Collider2D> Colliders() => Engine.SceneObjects().Where(g => g.activeInHierarchy)
            .SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled).ToList();

        public static Collider2D[] OverlapPointAll(Vector2 point) => Colliders().Where(c => c.Contains(point)).ToArray();

        internal static void Simulate(float dt)
        {
            foreach (var rb in Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody2D>()))
                rb.Integrate(dt);

            var colliders = Colliders();
            // Boxes and bodies are worked out once a step; pairs whose boxes miss are skipped first.
            var min = colliders.Select(c => (Vector2)c.bounds.min).ToList();
            var max = colliders.Select(c => (Vector2)c.bounds.max).ToList();
            var bodies = colliders.Select(c => c.attachedRigidbody).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            // Every overlapping pair gets messages here, even when neither collider has a
            // Rigidbody2D, which Unity requires of at least one of them.
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if (min[i].x > max[j].x || min[j].x > max[i].x || min[i].y > max[j].y || min[j].y > max[i].y) continue;
                    var a = colliders[i];
                    var b = colliders[j];
                    if (a.gameObject == b.gameObject) continue;
                    var ra = bodies[i];
                    if (ra != null && ra == bodies[j]) continue;
                    if (Overlap(a, b)) now.Add((a, b));
                }

            foreach (var pair in now)
                Send(pair, _contacts.Contains(pair) ? "Stay2D" : "Enter2D");
            foreach (var pair in _contacts.Where(p => !now.Contains(p)).ToList())
                Send(pair, "Exit2D");
            _contacts.Clear();
            _contacts.UnionWith(now);
        }

        static void Send((Collider2D a, Collider2D b) pair, string suffix)
        {
            bool trigger = pair.a.isTrigger || pair.b.isTrigger;
            Deliver(pair.a, pair.b, trigger, suffix);
            Deliver(pair.b, pair.a, trigger, suffix);
        }

        static void Deliver(Collider2D self, Collider2D other, bool trigger, string suffix)
        {
            if (self.destroyed || self.gameObject.destroyed || !self.gameObject.activeInHierarchy) return;
            object arg = trigger ? (object)other : new Collision2D { collider = other };
            var message = (trigger ? "OnTrigger" : "OnCollision") + suffix;
            // Disabled scripts get no message here, while Unity still sends trigger and collision
            // messages to disabled scripts.
            foreach (var mb in self.gameObject.GetComponents<MonoBehaviour>())
                if (mb.isActiveAndEnabled && Messages.Find(mb.GetType(), message) != null) Messages.Send(mb, message, arg);
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                var r = ca.WorldRadius + cb.WorldRadius;
                return (ca.Center - cb.Center).sqrMagnitude <= r * r;
            }
            // Boxes are tested by their axis-aligned bounds, against a circle as well as against
            // another box, so turned boxes overlap more often here than in Unity.
            if (a is BoxCollider2D && b is CircleCollider2D) return CircleBox((CircleCollider2D)b, a.bounds);
            if (a is CircleCollider2D c && b is BoxCollider2D) return CircleBox(c, b.bounds);
            Bounds x = a.bounds, y = b.bounds;
            return x.min.x <= y.max.x && y.min.x <= x.max.x && x.min.y <= y.max.y && y.min.y <= x.max.y;
        }

        static bool CircleBox(CircleCollider2D c, Bounds box)
        {
            var p = c.Center;
            var q = new Vector2(Mathf.Clamp(p.x, box.min.x, box.max.x), Mathf.Clamp(p.y, box.min.y, box.max.y));
            return (p - q).sqrMagnitude <= c.WorldRadius * c.WorldRadius;
        }
    }
}
