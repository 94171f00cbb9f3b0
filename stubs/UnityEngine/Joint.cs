// Stand-in for the Unity engine: Joint, SpringJoint (the physics step, StandIn.PhysicsWorld, applies them)
namespace UnityEngine
{
    [RequireComponent(typeof(Rigidbody))]
    public class Joint : Component
    {
        public Rigidbody connectedBody;
        public Vector3 anchor;
        public Vector3 connectedAnchor;
        public bool autoConfigureConnectedAnchor = true;
        public float breakForce = Mathf.Infinity;
        public float breakTorque = Mathf.Infinity;
        public bool enableCollision;
        public bool enablePreprocessing = true;
        public float massScale = 1f;
        public float connectedMassScale = 1f;

        /// <summary>connectedAnchor was set from the anchor (autoConfigureConnectedAnchor) for this connected body.</summary>
        internal bool m_Configured;
        internal Rigidbody m_ConfiguredFor;

        public Joint() { StandIn.PhysicsWorld.Add(this); }
    }

    public sealed class SpringJoint : Joint
    {
        public float spring = 10f;
        public float damper = 0.2f;
        public float minDistance;
        public float maxDistance;
        public float tolerance = 0.025f;
    }
}
