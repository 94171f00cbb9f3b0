// Stand-in for the Unity engine: Collider, BoxCollider, SphereCollider, CapsuleCollider (shapes and world bounds; the physics step is StandIn.PhysicsWorld)
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public PhysicMaterial sharedMaterial;

        public Collider() { StandIn.PhysicsWorld.Add(this); }

        /// <summary>The engine hands out an own copy of the shared material here; this stand-in hands out the shared one.</summary>
        public PhysicMaterial material { get { return sharedMaterial; } set { sharedMaterial = value; } }

        /// <summary>The Rigidbody on this object or its nearest parent.</summary>
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        public Bounds bounds { get { return WorldBounds(); } }

        internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }

        /// <summary>World box around a local box (center, half size) under this transform.</summary>
        internal Bounds Around(Vector3 center, Vector3 extents)
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            Vector3 e = new Vector3(Mathf.Abs(extents.x * s.x), Mathf.Abs(extents.y * s.y), Mathf.Abs(extents.z * s.z));
            Quaternion r = t.rotation;
            Vector3 ax = r * new Vector3(e.x, 0f, 0f), ay = r * new Vector3(0f, e.y, 0f), az = r * new Vector3(0f, 0f, e.z);
            Vector3 world = new Vector3(
                Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
                Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
                Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
            return new Bounds(t.TransformPoint(center), world * 2f);
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Bounds WorldBounds() { return Around(center, size * 0.5f); }
    }

    public sealed class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Bounds WorldBounds()
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f);
        }
    }

    public sealed class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        /// <summary>Axis of the height: 0 x, 1 y, 2 z.</summary>
        public int direction = 1;

        internal override Bounds WorldBounds()
        {
            float half = Mathf.Max(height * 0.5f, radius);
            Vector3 e = new Vector3(radius, radius, radius);
            if (direction == 0) e.x = half;
            else if (direction == 2) e.z = half;
            else e.y = half;
            return Around(center, e);
        }
    }
}
