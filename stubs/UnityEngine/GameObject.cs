// Stand-in of the Unity engine: GameObject.
namespace UnityEngine
{
    public sealed class GameObject : Object
    {
    }
}
