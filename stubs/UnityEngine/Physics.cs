// A plain stand-in of the Unity engine (not Unity's code): rigid bodies without angular motion,
// colliders as axis-aligned boxes, ray and capsule casts, and OnCollisionEnter when two boxes start
// to overlap.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionY = 4,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        private Vector3 currentVelocity;
        public Vector3 angularVelocity;
        public float mass = 1;
        public RigidbodyConstraints constraints;
        public bool isKinematic;
        public bool useGravity = true;
        internal bool sleeping;

        // A velocity set on a kinematic body does not take effect.
        public Vector3 velocity
        {
            get => currentVelocity;
            set { if (!isKinematic) currentVelocity = value; }
        }

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void Sleep()
        {
            sleeping = true;
            currentVelocity = angularVelocity = Vector3.zero;
        }

        public void WakeUp() => sleeping = false;

        public void MoveRotation(Quaternion rot) => rotation = rot;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            if (mode == ForceMode.Force || mode == ForceMode.Impulse) force /= mass;
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration) force *= Time.fixedDeltaTime;
            currentVelocity += force;
            sleeping = false;
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) => AddForce(force, mode);

        // Pushes away from the explosion point lowered by upwardsModifier, weaker with the distance
        // from the explosion, down to nothing at the radius.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode = ForceMode.Force)
        {
            float falloff = 1 - Vector3.Distance(position, explosionPosition) / explosionRadius;
            if (falloff <= 0) return;
            Vector3 away = position - (explosionPosition - Vector3.up * upwardsModifier);
            AddForce(away / away.magnitude * explosionForce * falloff, mode);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public Vector3 size = Vector3.one;

        internal Vector3 min => transform.position - size / 2;
        internal Vector3 max => transform.position + size / 2;
    }

    public struct ContactPoint
    {
        public Vector3 normal;
        public Vector3 point;
    }

    public class Collision
    {
        public GameObject gameObject;
        public ContactPoint[] contacts;
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) =>
            Cast(origin, direction, maxDistance, ~0, 0, Vector3.zero, out _);

        // The capsule from point1 to point2 is swept as point1 against each box grown by the radius
        // and by the capsule's span.
        public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Cast(point1, direction, maxDistance, layerMask, radius, point2 - point1, out hitInfo);

        private static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, float radius, Vector3 span, out RaycastHit hit)
        {
            hit = default;
            float nearest = float.MaxValue;
            Vector3 grow = Vector3.one * radius;
            foreach (Collider c in Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                float d = Enter(origin, direction / direction.magnitude, maxDistance,
                    c.min - grow - Vector3.Max(span, Vector3.zero), c.max + grow - Vector3.Min(span, Vector3.zero));
                if (d >= 0 && d < nearest)
                {
                    nearest = d;
                    hit.collider = c;
                }
            }
            return hit.collider != null;
        }

        // Where the ray enters the box, or -1 when it misses it within maxDistance or starts inside it.
        private static float Enter(Vector3 origin, Vector3 dir, float maxDistance, Vector3 min, Vector3 max)
        {
            float near = 0, far = maxDistance;
            bool inside = true;
            for (int i = 0; i < 3; i++)
            {
                bool outside = origin[i] < min[i] || origin[i] > max[i];
                inside &= !outside;
                if (dir[i] == 0)
                {
                    if (outside) return -1;
                    continue;
                }
                float t1 = (min[i] - origin[i]) / dir[i], t2 = (max[i] - origin[i]) / dir[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return inside || near > far ? -1 : near;
        }

        private static List<Collider> Colliders() =>
            Host.objects.Where(o => o.activeSelf).Select(o => o.GetComponent<Collider>()).Where(c => c != null && c.enabled).ToList();

        // Moves the bodies, then tells both sides of each pair of boxes that has started to overlap.
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody rb in Host.objects.Where(o => o.activeSelf).Select(o => o.GetComponent<Rigidbody>()).ToArray())
            {
                if (rb == null || rb.isKinematic || rb.sleeping) continue;
                Vector3 v = rb.velocity;
                if (rb.useGravity) v.y -= 9.81f * dt;
                if ((rb.constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
                rb.velocity = v;
                rb.position += v * dt;
            }
            List<Collider> colliders = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    bool bodies = a.GetComponent<Rigidbody>() != null || b.GetComponent<Rigidbody>() != null;
                    if (bodies && Overlap(a, b) > 0) now.Add((a, b));
                }
            }
            var entered = now.Where(pair => !touching.Contains(pair)).ToArray();
            touching = now;
            foreach ((Collider a, Collider b) in entered)
            {
                Touch(a, b);
                Touch(b, a);
            }
        }

        private static float Overlap(Collider a, Collider b)
        {
            Vector3 size = Vector3.Min(a.max, b.max) - Vector3.Max(a.min, b.min);
            return Math.Min(size.x, Math.Min(size.y, size.z));
        }

        // The normal points from the other box toward the receiver along the axis of least overlap;
        // the point is the overlap's centre.
        private static void Touch(Collider receiver, Collider other)
        {
            Vector3 low = Vector3.Max(receiver.min, other.min), high = Vector3.Min(receiver.max, other.max);
            Vector3 overlap = high - low, apart = receiver.transform.position - other.transform.position;
            Vector3 normal = overlap.x <= overlap.y && overlap.x <= overlap.z ? new Vector3(Mathf.Sign(apart.x), 0, 0)
                : overlap.y <= overlap.z ? new Vector3(0, Mathf.Sign(apart.y), 0) : new Vector3(0, 0, Mathf.Sign(apart.z));
            var collision = new Collision { gameObject = other.gameObject, contacts = new[] { new ContactPoint { normal = normal, point = (low + high) / 2 } } };
            foreach (MonoBehaviour behaviour in receiver.gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                behaviour.Send("OnCollisionEnter", collision);
            }
        }
    }
}
