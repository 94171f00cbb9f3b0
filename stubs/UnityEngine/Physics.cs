// Stand-in for the Unity engine: Physics settings and queries, RaycastHit, Collision
using StandIn;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        /// <summary>Contacts approaching slower than this do not bounce.</summary>
        public static float bounceThreshold = 2f;

        /// <summary>Queries test world bounds (axis-aligned boxes), hit triggers too and skip colliders they start inside.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            if (direction.sqrMagnitude == 0f) return false;
            return PhysicsWorld.Sweep(origin, Vector3.zero, direction.normalized, maxDistance, layerMask, out hitInfo);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        /// <summary>Swept as the box around the capsule (the two sphere centres point1, point2 and the radius).</summary>
        public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            if (direction.sqrMagnitude == 0f) return false;
            Vector3 half = new Vector3(Mathf.Abs(point1.x - point2.x), Mathf.Abs(point1.y - point2.y), Mathf.Abs(point1.z - point2.z)) * 0.5f
                + new Vector3(radius, radius, radius);
            return PhysicsWorld.Sweep((point1 + point2) * 0.5f, half, direction.normalized, maxDistance, layerMask, out hitInfo);
        }

        /// <summary>Colliders on these two layers neither collide nor trigger each other (all layers interact at the start).</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            PhysicsWorld.IgnoreLayers(layer1, layer2, ignore);
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return PhysicsWorld.Ignored(layer1, layer2); }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        /// <summary>The Rigidbody's object when there is one, else the collider's.</summary>
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider != null ? collider.gameObject : null; } }
        public Transform transform { get { return gameObject != null ? gameObject.transform : null; } }
    }
}
