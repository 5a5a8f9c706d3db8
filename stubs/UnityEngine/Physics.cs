// Stand-in for the Unity engine's physics and navigation, plainly: every collider is an
// axis-aligned box at its object's position, bodies fall and stop where they touch, agents walk
// straight to their destination.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only two of Unity's four force modes exist here, so Acceleration and VelocityChange cannot
    /// be used.
    /// </summary>
    public enum ForceMode { Force, Impulse }

    public class Collider : Component
    {
        public Vector3 center, size = Vector3.one;
        public bool isTrigger;
        /// <summary>
        /// Looks only on the collider's own object, unlike Unity, which also finds a Rigidbody on a
        /// parent.
        /// </summary>
        public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }
        internal Vector3 min { get { return transform.position + center - size / 2; } }
        internal Vector3 max { get { return transform.position + center + size / 2; } }
    }

    public class CharacterController : Collider
    {
        public bool isGrounded;
        // What it moved in this frame over deltaTime.
        public Vector3 velocity;
        Vector3 movedThisFrame;
        int frame;

        // A motion that is not finite is refused, as the engine refuses such a position.
        public void Move(Vector3 motion)
        {
            if (float.IsNaN(motion.x + motion.y + motion.z) || float.IsInfinity(motion.x + motion.y + motion.z))
            {
                Console.Error.WriteLine(name + ": CharacterController.Move refused " + motion);
                return;
            }
            var touched = new List<ContactPoint>();
            Vector3 moved = Physics.Sweep(this, motion, touched);
            transform.position += moved;
            isGrounded = touched.Any(t => t.normal.y > 0.5f);
            if (frame != Engine.frameCount) { frame = Engine.frameCount; movedThisFrame = Vector3.zero; }
            movedThisFrame += moved;
            velocity = Time.deltaTime > 0 ? movedThisFrame / Time.deltaTime : Vector3.zero;
        }
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public Vector3 velocity;
        internal Vector3 force;
        internal HashSet<Collider> touching = new HashSet<Collider>();

        public void AddForce(Vector3 f) { AddForce(f, ForceMode.Force); }
        public void AddForce(Vector3 f, ForceMode mode)
        {
            if (mode == ForceMode.Impulse) velocity += f / mass;
            else force += f;
        }

        // Falls off with distance inside the radius; the lift lowers the centre the push comes from.
        public void AddExplosionForce(float explosionForce, Vector3 position, float radius, float upwardsModifier, ForceMode mode)
        {
            float distance = Vector3.Distance(transform.position, position);
            if (distance > radius) return;
            Vector3 dir = (transform.position - (position - Vector3.up * upwardsModifier)).normalized;
            AddForce(dir * explosionForce * (1 - distance / radius), mode);
        }

        internal override Component Copy() { var c = (Rigidbody)base.Copy(); c.touching = new HashSet<Collider>(); return c; }
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
        internal Collider other;
    }

    public class Collision
    {
        public GameObject gameObject;
        public ContactPoint[] contacts;
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<long> ignored = new HashSet<long>();
        static HashSet<KeyValuePair<Collider, Collider>> inTrigger = new HashSet<KeyValuePair<Collider, Collider>>();

        public static void IgnoreLayerCollision(int a, int b, bool ignore)
        {
            long key = System.Math.Min(a, b) * 64 + System.Math.Max(a, b);
            if (ignore) ignored.Add(key); else ignored.Remove(key);
        }

        static bool LayersCollide(int a, int b) { return !ignored.Contains(System.Math.Min(a, b) * 64 + System.Math.Max(a, b)); }

        static Collider[] colliders;
        static int collidersFrame = -1, collidersCount;

        static IEnumerable<Collider> Solid()
        {
            if (collidersFrame != Engine.frameCount || collidersCount != Engine.components.Count)
            {
                colliders = Engine.components.OfType<Collider>().Where(c => !c.isTrigger).ToArray();
                collidersFrame = Engine.frameCount; collidersCount = Engine.components.Count;
            }
            return colliders.Where(c => !c.dead && c.gameObject.activeInHierarchy);
        }

        static bool Overlap(Vector3 aMin, Vector3 aMax, Vector3 bMin, Vector3 bMax)
        {
            const float eps = 1e-4f;
            for (int i = 0; i < 3; i++) if (aMax[i] <= bMin[i] + eps || aMin[i] >= bMax[i] - eps) return false;
            return true;
        }

        // Moves a collider's box axis by axis; it stops at the faces of boxes it comes to touch.
        internal static Vector3 Sweep(Collider c, Vector3 motion, List<ContactPoint> touched)
        {
            var others = Solid().Where(o => o.gameObject != c.gameObject && LayersCollide(o.gameObject.layer, c.gameObject.layer)
                && !Overlap(c.min, c.max, o.min, o.max)).ToArray();
            Vector3 moved = Vector3.zero;
            for (int axis = 0; axis < 3; axis++)
            {
                if (motion[axis] == 0) continue;
                Vector3 step = Vector3.zero; step[axis] = motion[axis];
                Vector3 min = c.min + moved + step, max = c.max + moved + step;
                foreach (var o in others)
                {
                    if (!Overlap(min, max, o.min, o.max)) continue;
                    float limit = motion[axis] > 0 ? o.min[axis] - (c.max[axis] + moved[axis]) : o.max[axis] - (c.min[axis] + moved[axis]);
                    if (System.Math.Abs(limit) < System.Math.Abs(step[axis])) step[axis] = limit;
                    Vector3 normal = Vector3.zero; normal[axis] = motion[axis] > 0 ? -1 : 1;
                    Vector3 centre = (min + max) / 2;
                    touched.Add(new ContactPoint { point = Closest(o, centre), normal = normal, other = o });
                    min = c.min + moved + step; max = c.max + moved + step;
                }
                moved += step;
            }
            return moved;
        }

        static Vector3 Closest(Collider c, Vector3 p)
        {
            Vector3 min = c.min, max = c.max;
            for (int i = 0; i < 3; i++) p[i] = System.Math.Max(min[i], System.Math.Min(max[i], p[i]));
            return p;
        }

        // Gravity and forces, then motion; a body that comes to touch something stops there.
        internal static void Step()
        {
            float dt = Engine.frameTime;
            foreach (var rb in Engine.components.OfType<Rigidbody>().Where(r => r.gameObject.activeInHierarchy).ToArray())
            {
                // Gravity is always applied in this stub, unlike Unity, where a body with
                // useGravity off or isKinematic on is not pulled down.
                rb.velocity += gravity * dt + rb.force / rb.mass * dt;
                rb.force = Vector3.zero;
                var col = rb.GetComponent<Collider>();
                if (col == null) { rb.transform.position += rb.velocity * dt; continue; }
                var touched = new List<ContactPoint>();
                rb.transform.position += Sweep(col, rb.velocity * dt, touched);
                if (touched.Count > 0) rb.velocity = Vector3.zero;
                foreach (var t in touched.Where(t => !rb.touching.Contains(t.other)))
                {
                    Engine.Send(rb.gameObject, "OnCollisionEnter", new Collision { gameObject = t.other.gameObject, contacts = new[] { t } });
                    var back = new ContactPoint { point = t.point, normal = -t.normal, other = col };
                    Engine.Send(t.other.gameObject, "OnCollisionEnter", new Collision { gameObject = rb.gameObject, contacts = new[] { back } });
                }
                rb.touching = new HashSet<Collider>(touched.Select(t => t.other));
            }

            var triggers = Engine.components.OfType<Collider>().Where(c => c.isTrigger && c.gameObject.activeInHierarchy).ToArray();
            var movers = Solid().Where(c => c is CharacterController || c.GetComponent<Rigidbody>() != null).ToArray();
            var now = new HashSet<KeyValuePair<Collider, Collider>>();
            foreach (var t in triggers)
                foreach (var m in movers.Where(m => m.gameObject != t.gameObject && Overlap(m.min, m.max, t.min, t.max)))
                {
                    var pair = new KeyValuePair<Collider, Collider>(t, m);
                    now.Add(pair);
                    // Only OnTriggerEnter is sent, and only OnCollisionEnter above, unlike Unity,
                    // which also sends the Stay and Exit messages.
                    if (!inTrigger.Contains(pair)) Engine.Send(t.gameObject, "OnTriggerEnter", m);
                }
            inTrigger = now;
        }

        internal static void ResetContacts() { inTrigger.Clear(); }

        /// <summary>
        /// The default mask ~0 includes every layer, unlike Unity's default, which leaves out the
        /// Ignore Raycast layer; triggers are never hit here, while Unity hits them by default.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit) { return Cast(ray.origin, 0, ray.direction, out hit, float.PositiveInfinity, ~0); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) { return Cast(origin, 0, direction, out hit, float.PositiveInfinity, ~0); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask) { return Cast(origin, 0, direction, out hit, maxDistance, layerMask); }
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hit, float maxDistance, int layerMask) { return Cast(ray.origin, radius, ray.direction, out hit, maxDistance, layerMask); }
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask) { return Cast(origin, radius, direction, out hit, maxDistance, layerMask); }

        // The nearest box the ray (grown by the radius) enters; a box it starts inside is not hit.
        static bool Cast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = new RaycastHit { distance = float.PositiveInfinity };
            Vector3 dir = direction.normalized;
            foreach (var c in Solid().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                Vector3 min = c.min - Vector3.one * radius, max = c.max + Vector3.one * radius;
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity; int face = 0;
                for (int i = 0; i < 3 && enter <= exit; i++)
                {
                    if (System.Math.Abs(dir[i]) < 1e-8f) { if (origin[i] < min[i] || origin[i] > max[i]) exit = -1; continue; }
                    float t1 = (min[i] - origin[i]) / dir[i], t2 = (max[i] - origin[i]) / dir[i];
                    if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                    if (t1 > enter) { enter = t1; face = i; }
                    if (t2 < exit) exit = t2;
                }
                if (enter > exit || enter < 0 || enter > maxDistance || enter >= hit.distance) continue;
                Vector3 normal = Vector3.zero; normal[face] = dir[face] > 0 ? -1 : 1;
                hit = new RaycastHit { distance = enter, normal = normal, collider = c, point = Closest(c, origin + dir * enter) };
            }
            return hit.collider != null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            // Trigger colliders are never returned, unlike Unity, which includes them by default.
            return Solid().Where(c => Vector3.Distance(Closest(c, position), position) <= radius).ToArray();
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, stoppingDistance;
        Vector3 destination;
        bool hasPath, stopped;

        /// <summary>
        /// Always reports success, unlike Unity, which returns false when the destination cannot be
        /// reached on the navmesh.
        /// </summary>
        public bool SetDestination(Vector3 target) { destination = target; hasPath = true; return true; }
        public void Stop() { stopped = true; }
        public void Resume() { stopped = false; }
        public float remainingDistance { get { return hasPath ? Flat(destination - transform.position).magnitude : 0; } }

        static Vector3 Flat(Vector3 v) { return new Vector3(v.x, 0, v.z); }

        internal void Walk()
        {
            Vector3 gap = Flat(destination - transform.position);
            if (!isActiveAndEnabled || stopped || !hasPath || gap.magnitude <= stoppingDistance) return;
            float step = speed * Time.deltaTime;
            Vector3 motion = gap.magnitude <= step ? gap : gap.normalized * step;
            // A character is walked through its controller, so it stops at what it bumps into.
            var cc = GetComponent<CharacterController>();
            if (cc != null) cc.Move(motion); else transform.position += motion;
        }
    }

    public class NavMeshObstacle : Behaviour
    {
        public bool carving;
    }
}
