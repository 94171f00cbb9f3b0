// Stand-in for the Unity engine: AudioClip (a name; nothing to play)
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }
}
