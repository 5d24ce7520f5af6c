/*
 * At start, on lowEnd-tier devices, hides this object's Image by zeroing its color, or deactivates
 * the object when it has no Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class HideImageAlphaForDeviceTierLow : MonoBehaviour
{
    private void Start()
    {
        if (DeviceTierUtility.GetPrimaryDeviceTier() == GraphicsQualityTier.lowEnd)
        {
            Image component = base.gameObject.GetComponent<Image>();
            if (null != component)
            {
                // Zero alpha hides the image but keeps the object active, unlike the fallback
                // below.
                component.color = new Color(0f, 0f, 0f, 0f);
            }
            else
            {
                base.gameObject.SetActive(false);
            }
        }
    }
}
