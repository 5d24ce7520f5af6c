// Stand-in of the Unity engine: GUIUtility, of which the game calls only the clipboard. The
// clipboard is a plain value kept in this process: nothing reaches the system clipboard.
namespace UnityEngine
{
    public class GUIUtility
    {
        static string copyBuffer = "";

        public static string systemCopyBuffer { get => copyBuffer; set => copyBuffer = value ?? ""; }
    }
}
