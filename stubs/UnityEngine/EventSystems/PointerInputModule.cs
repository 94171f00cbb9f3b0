// Stand-in for UnityEngine.EventSystems (Unity UI): PointerInputModule, kept only as the base of StandaloneInputModule.
namespace UnityEngine.EventSystems
{
    public abstract class PointerInputModule : BaseInputModule
    {
    }
}
