// Stand-in of Unity's UI: InputField, which keeps its text.
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }
}
