// Stand-in for the Unity engine: ScriptableObject (data object base)
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
