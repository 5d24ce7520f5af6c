/*
 * Deactivates its GameObject at Start when the primary device tier is lowEnd.
 */
using UnityEngine;

public class HideGameObjectForDeviceTierLow : MonoBehaviour
{
    private void Start()
    {
        if (DeviceTierUtility.GetPrimaryDeviceTier() == GraphicsQualityTier.lowEnd) base.gameObject.SetActive(false);
    }
}
