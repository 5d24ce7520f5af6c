// Stand-in of the Unity engine: UnityEngine.U2D, UnityEngine.Rendering and UnityEngine.Android.
// The game names these namespaces in using directives only; each holds one plain type of its own.
namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object { }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine.Android
{
    public struct Permission { }
}
