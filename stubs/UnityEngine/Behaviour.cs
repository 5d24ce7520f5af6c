// Stand-in of the Unity engine: Behaviour and MonoBehaviour, the components with a life cycle.
namespace UnityEngine
{
    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
    }
}
