// Stand-in of the Unity engine: Input, a device with no keys pressed and no touches.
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
        public static Touch[] touches => new Touch[0];
        public static Vector3 mousePosition => default;
        public static Vector2 mouseScrollDelta => default;
        public static DeviceOrientation deviceOrientation => DeviceOrientation.Portrait;
        public static bool GetMouseButtonUp(int button) => false;
        public static bool GetButtonUp(string buttonName) => false;
        public static bool GetKeyUp(KeyCode key) => false;
    }
}
