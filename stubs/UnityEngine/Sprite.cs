// Stand-in for the Unity engine: Sprite (a texture's picture)
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
    }
}
