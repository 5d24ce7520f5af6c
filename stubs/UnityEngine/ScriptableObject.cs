// Stand-in of the Unity engine: ScriptableObject, a plain data asset.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
