/*
 * On start, mid-tier devices get this object's Image made fully transparent, or the object
 * deactivated when it has no Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class HideImageAlphaForDeviceTierMid : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if (DeviceTierUtility.GetPrimaryDeviceTier () == GraphicsQualityTier.midEnd) {
			Image m_image = gameObject.GetComponent<Image> ();
			if (null!=m_image) {
				m_image.color = new Color32 (0, 0, 0, 0);
			} else {
				gameObject.SetActive(false);
			}
		} 
	}
}
