// Stand-in of TextMeshPro: TMP_InputField, which keeps its text and whether it is being edited.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        public string text { get; set; } = "";
        public bool isFocused { get; private set; }
        public bool wasCanceled { get; private set; }

        public void ActivateInputField() { isFocused = true; wasCanceled = false; }

        public void DeactivateInputField(bool clearSelection = false) { isFocused = false; }
    }
}
