// Stand-in for the Unity engine: Rigidbody (the physics step, StandIn.PhysicsWorld, moves it), ForceMode, RigidbodyConstraints
namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5,
    }

    [System.Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126,
    }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float drag;
        public float angularDrag = 0.05f;
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;

        /// <summary>Force (per unit mass for Acceleration) gathered for the next physics step.</summary>
        internal Vector3 m_Force;
        internal Vector3 m_Acceleration;

        public Rigidbody() { StandIn.PhysicsWorld.Add(this); }

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

        /// <summary>Impulse and VelocityChange change the velocity now; Force and Acceleration wait for the physics step.</summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Impulse: velocity += force / mass; break;
                case ForceMode.VelocityChange: velocity += force; break;
                case ForceMode.Acceleration: m_Acceleration += force; break;
                default: m_Force += force; break;
            }
        }

        public void MovePosition(Vector3 p_position) { position = p_position; }
        public void ResetCenterOfMass() { }
        public void ResetInertiaTensor() { }
    }
}
