/*
 * Extension method that writes one string into every active TextMeshProUGUI under a text object,
 * including itself.
 */
using UnityEngine.UI;
using TMPro;

public static class TextMeshExtensions
{
    public static void SetTextOnChildren(this TextMeshProUGUI text, string value)
    {
        foreach (TextMeshProUGUI child in text.GetComponentsInChildren<TextMeshProUGUI>())
        {
            child.SetText(value, true);
        }
    }
}
