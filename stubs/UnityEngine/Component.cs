// Stand-in of the Unity engine: Component, a part of a GameObject.
namespace UnityEngine
{
    public class Component : Object
    {
    }
}
