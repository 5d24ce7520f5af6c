/*
 * At start, sets quality to "HD" if IsHeightAbove1200 is true, otherwise "SD".
 */
using UnityEngine;
using UnityEngine.UI;

public partial class HDTrigger : MonoBehaviour
{

    private void Start()
    {
        if (DisplayQualityManager.IsHeightAbove1200())
        {
            SetQuality("HD");
            // Returning keeps the SD fallback from overriding HD.
            return;
        }
        SetQuality("SD");
    }

}
