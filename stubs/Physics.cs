// Stand-in for Unity's physics: raycasts against upright capsules and axis-aligned boxes, and
// bodies that fall under gravity and stop on the top of a box.
using System;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        // The nearest enabled collider along the ray within maxDistance; one that holds the ray's
        // origin (the caster's own) is skipped.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Collider[] colliders = Host.Live<Collider>().Where(c => c.enabled && !c.Holds(origin)).ToArray();
            Vector3 d = direction.normalized;
            for (float s = 0; s <= maxDistance; s += 0.02f)
            {
                Collider hit = colliders.FirstOrDefault(c => c.Holds(origin + d * s));
                if (hit != null)
                {
                    hitInfo.transform = hit.transform;
                    return true;
                }
            }
            return false;
        }
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    public enum ForceMode
    {
        Impulse
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        FreezeRotationX = 16,
        FreezeRotationZ = 64
    }

    // Mass 1; the constraints are kept.
    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints;
        public bool isKinematic;
        Vector3 velocity;

        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity = velocity + force;
        }

        // A body with an enabled collider that comes down onto the top of a box stops on it.
        internal void Step()
        {
            if (isKinematic)
            {
                return;
            }
            velocity.y -= 9.81f * Time.deltaTime;
            Vector3 from = transform.position, to = from + velocity * Time.deltaTime;
            Collider own = GetComponent<Collider>();
            if (own != null && own.enabled)
            {
                foreach (BoxCollider box in Host.Live<BoxCollider>())
                {
                    float top = box.transform.position.y + box.center.y + box.size.y / 2;
                    if (box.enabled && box != own && from.y >= top - 1e-3f && to.y <= top && box.Holds(new Vector3(to.x, top, to.z)))
                    {
                        to.y = top;
                        velocity = Vector3.zero;
                    }
                }
            }
            transform.position = to;
        }
    }

    public abstract class Collider : Component
    {
        internal abstract bool Holds(Vector3 p);
    }

    // Upright.
    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2;

        internal override bool Holds(Vector3 p)
        {
            Vector3 c = transform.position + center;
            float half = Math.Max(height / 2 - radius, 0);
            return Vector3.Distance(p, new Vector3(c.x, Math.Clamp(p.y, c.y - half, c.y + half), c.z)) <= radius;
        }
    }

    // Axis-aligned.
    public class BoxCollider : Collider
    {
        public Vector3 center, size = new Vector3(1, 1, 1);

        internal override bool Holds(Vector3 p)
        {
            Vector3 d = p - transform.position - center;
            return Math.Abs(d.x) <= size.x / 2 + 1e-4f && Math.Abs(d.y) <= size.y / 2 + 1e-4f && Math.Abs(d.z) <= size.z / 2 + 1e-4f;
        }
    }
}
