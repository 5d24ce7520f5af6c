// Stand-in of the Unity engine: GUIUtility, whose copy buffer is a clipboard kept in the process.
namespace UnityEngine
{
    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }
}
