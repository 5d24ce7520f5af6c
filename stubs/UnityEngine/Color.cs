// Stand-in of the Unity engine: Color.
namespace UnityEngine
{
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;
    }
}
