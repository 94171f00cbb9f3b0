// Stand-in for the Unity engine: PhysicMaterial (bounciness is used by the physics step; friction is kept as data)
namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
        public float bounciness;
        public float dynamicFriction = 0.6f;
        public float staticFriction = 0.6f;

        public PhysicMaterial() { }

        public PhysicMaterial(string name) { this.name = name; }
    }
}
