// Stand-in for UnityEngine's Sprite (Unity engine): a named image asset; its pixels are not kept.
namespace UnityEngine
{
    public class Sprite : Object { }
}
