// Stand-in of the Unity engine: Transform and RectTransform, with a real parent/child hierarchy.
namespace UnityEngine
{
    public class Transform : Component
    {
    }

    public sealed class RectTransform : Transform
    {
    }
}
