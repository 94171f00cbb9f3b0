// Stand-in for UnityEngine.EventSystems (Unity UI): MoveDirection of a navigation move.
namespace UnityEngine.EventSystems
{
    public enum MoveDirection
    {
        Left,
        Up,
        Right,
        Down,
        None
    }
}
