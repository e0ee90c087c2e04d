// Stand-in for Unity's physics: raycasts, rigid bodies and colliders.
namespace UnityEngine
{
    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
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

    [System.Flags]
    public enum RigidbodyConstraints
    {
        FreezeRotationX = 16,
        FreezeRotationZ = 64
    }

    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints;
        public bool isKinematic;

        public void AddForce(Vector3 force, ForceMode mode)
        {
        }
    }

    public class Collider : Component
    {
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = new Vector3(1, 1, 1);
    }
}
