// Stand-in of the Unity engine: Input, a device with no keys pressed; a touch is there only in the frame after a
// test gives a tap (Tap, this stand-in's own call), reported for that one frame as ended.
namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { None = 0, Escape = 27 }
    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static Touch[] frameTouches = new Touch[0];
        static bool tapped;

        public static Touch[] touches => frameTouches;

        // Exists only in this stand-in: a finger lifted, seen by the next frame.
        public static void Tap() => tapped = true;

        internal static void NextFrame()
        {
            frameTouches = tapped ? new[] { new Touch { phase = TouchPhase.Ended } } : new Touch[0];
            tapped = false;
        }

        internal static void Reset() { frameTouches = new Touch[0]; tapped = false; }

        public static Vector3 mousePosition => default;
        public static Vector2 mouseScrollDelta => default;
        public static DeviceOrientation deviceOrientation => DeviceOrientation.Portrait;
        public static bool GetMouseButtonUp(int button) => false;
        public static bool GetButtonUp(string buttonName) => false;
        public static bool GetKeyUp(KeyCode key) => false;
    }
}
