// Stand-in for Unity's physics (PhysX is not rebuilt): axis-aligned boxes from BoxCollider and the
// transform's position and scale (rotation ignored), Rigidbody gravity and velocity, push-out along
// the axis of least overlap, contact and trigger messages, layer collision ignores and Raycast. No
// friction, torque, sleeping, continuous detection or other collider shapes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public Vector3 center, size = Vector3.one;
        public bool isTrigger;

        public Bounds bounds => new(transform.position + Vector3.Scale(transform.lossyScale, center), Vector3.Scale(transform.lossyScale, size));

        /// <summary>The Rigidbody on this object or its nearest ancestor that has one.</summary>
        internal Rigidbody body
        {
            get
            {
                for (var t = transform; t; t = t.parent)
                    if (t.GetComponent<Rigidbody>() is { } found) return found;
                return null;
            }
        }
    }

    public class BoxCollider : Collider { }

    public class Collision
    {
        public GameObject gameObject;
    }

    public enum ForceMode { Force, Impulse }

    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform => collider.transform;
    }

    public static class LayerMask
    {
        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
        /// <summary>
        /// Only the built-in layer names are known here, so any other name gives -1, even one that
        /// a Unity project defines.
        /// </summary>
        public static int NameToLayer(string layerName) => Array.IndexOf(builtIn, layerName);
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public bool useGravity = true, freezeRotation;
        public Vector3 velocity, angularVelocity;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) =>
            velocity += force / mass * (mode == ForceMode.Impulse ? 1 : Time.deltaTime);

        /// <summary>
        /// This has an empty body here, whereas Unity recomputes the inertia tensor from the
        /// colliders.
        /// </summary>
        public void ResetInertiaTensor() { }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new(0, -9.81f, 0);
        static readonly HashSet<(int, int)> ignored = new();
        static HashSet<(Collider, Collider)> contacts = new(), triggers = new();

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            ignored.Add((layer1, layer2));
            ignored.Add((layer2, layer1));
        }

        internal static void Clear()
        {
            ignored.Clear();
            contacts.Clear();
            triggers.Clear();
        }

        static bool Ignored(Collider a, Collider b) => ignored.Contains((a.gameObject.layer, b.gameObject.layer));

        /// <summary>Overlap along one axis; negative is the gap.</summary>
        static float Overlap(Bounds a, Bounds b, int axis) => MathF.Min(a.max[axis], b.max[axis]) - MathF.Max(a.min[axis], b.min[axis]);

        static int LeastOverlap(Bounds a, Bounds b) => Enumerable.Range(0, 3).OrderBy(i => Overlap(a, b, i)).First();

        internal static void Step()
        {
            var colliders = Host.All<Collider>().Where(c => c.gameObject.activeInHierarchy).ToList();
            var bodies = colliders.ToDictionary(c => c, c => c.body);
            foreach (var rb in Host.All<Rigidbody>().Where(r => r.gameObject.activeInHierarchy))
            {
                if (rb.useGravity) rb.velocity += gravity * Time.deltaTime;
                rb.transform.position += rb.velocity * Time.deltaTime;
                var own = rb.GetComponent<Collider>();
                if (own == null || own.isTrigger) continue;
                foreach (var other in colliders.Where(o => !o.isTrigger && bodies[o] != rb && !Ignored(own, o)))
                {
                    Bounds a = own.bounds, b = other.bounds;
                    var axis = LeastOverlap(a, b);
                    var depth = Overlap(a, b, axis);
                    if (depth <= 0) continue;
                    var position = rb.transform.position;
                    position[axis] += a.center[axis] < b.center[axis] ? -depth : depth;
                    rb.transform.position = position;
                    var velocity = rb.velocity;
                    velocity[axis] = 0;
                    rb.velocity = velocity;
                }
            }

            var boxes = colliders.ToDictionary(c => c, c => c.bounds);
            var nowContacts = new HashSet<(Collider, Collider)>();
            var nowTriggers = new HashSet<(Collider, Collider)>();
            for (var i = 0; i < colliders.Count; i++)
            for (var j = i + 1; j < colliders.Count; j++)
            {
                Collider a = colliders[i], b = colliders[j];
                if (bodies[a] == bodies[b] || Ignored(a, b)) continue;
                var overlap = Overlap(boxes[a], boxes[b], LeastOverlap(boxes[a], boxes[b]));
                if (a.isTrigger || b.isTrigger)
                {
                    if (overlap > 0) nowTriggers.Add((a, b));
                }
                else if (overlap >= -0.01f) nowContacts.Add((a, b));
            }
            // Only Enter and Exit are sent here; Unity also sends OnCollisionStay and
            // OnTriggerStay on every step while a pair keeps touching.
            contacts = Exchange(contacts, nowContacts, "OnCollision", other => new Collision { gameObject = other.gameObject });
            triggers = Exchange(triggers, nowTriggers, "OnTrigger", other => other);
        }

        /// <summary>Exit messages for pairs that ended, then Enter for pairs that began, on both objects.</summary>
        static HashSet<(Collider, Collider)> Exchange(HashSet<(Collider, Collider)> before, HashSet<(Collider, Collider)> now, string message, Func<Collider, object> argument)
        {
            void Tell((Collider a, Collider b) pair, string suffix)
            {
                Host.SendAll(pair.a.gameObject, message + suffix, argument(pair.b));
                Host.SendAll(pair.b.gameObject, message + suffix, argument(pair.a));
            }
            foreach (var pair in before.Where(p => !now.Contains(p) && p.Item1 && p.Item2).ToList()) Tell(pair, "Exit");
            foreach (var pair in now.Where(p => !before.Contains(p)).ToList()) Tell(pair, "Enter");
            return now;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) =>
            Raycast(origin, direction, out _, maxDistance);

        /// <summary>The nearest box whose entry point lies within maxDistance ahead; a box holding the origin is not hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default;
            foreach (var c in Host.All<Collider>())
            {
                if (!c.gameObject.activeInHierarchy || (layerMask >> c.gameObject.layer & 1) == 0
                    || c.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore) continue;
                var box = c.bounds;
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                for (var i = 0; i < 3; i++)
                {
                    if (MathF.Abs(direction[i]) < 1e-9f)
                    {
                        if (origin[i] < box.min[i] || origin[i] > box.max[i]) far = -1;
                        continue;
                    }
                    // near and far are measured in lengths of direction, so with a direction that
                    // is not of unit length, distance and maxDistance are not world units. Unity
                    // measures them in world units whatever the direction's length.
                    float t1 = (box.min[i] - origin[i]) / direction[i], t2 = (box.max[i] - origin[i]) / direction[i];
                    near = MathF.Max(near, MathF.Min(t1, t2));
                    far = MathF.Min(far, MathF.Max(t1, t2));
                }
                if (near < 0 || near > far || near > maxDistance || hitInfo.collider && near >= hitInfo.distance) continue;
                hitInfo = new RaycastHit { collider = c, distance = near, point = origin + direction * near };
            }
            return hitInfo.collider;
        }
    }
}
