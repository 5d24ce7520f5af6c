/*
 * Resizes an attached Image to its sprite's native size on every enable.
 */
using UnityEngine;
using UnityEngine.UI;


public class SetNativeSize : MonoBehaviour
{
    private void OnEnable()
    {
        Image m = GetComponent<Image>();
        // Without an Image, enabling does nothing.
        if (null != m)
        {
            m.SetNativeSize();
        }
    }
}
