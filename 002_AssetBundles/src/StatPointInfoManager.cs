/*
 * Shows a point count passed to Initialize on a TextMeshPro label.
 */
using TMPro;
using UnityEngine;

public class StatPointInfoManager : MonoBehaviour
{
    public TextMeshProUGUI text;

    public void Initialize(StatKind kind, int points)
    { text.SetText(points.ToString(), true); }

    void Start()
    {

    }
}
