/*
 * On start, when the primary device tier is 0, makes this object's Image fully transparent, or
 * deactivates the object if it has no Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class HideImageAlphaForDeviceTierHigh : MonoBehaviour
{
	private void Start()
	{
		if (DeviceTierUtility.GetPrimaryDeviceTier() != 0)
		{
			return;
		}
		Image component = base.gameObject.GetComponent<Image>();
		if (null != component)
		{
			component.color = new Color(0f, 0f, 0f, 0f);
			return;
		}
		base.gameObject.SetActive(false);
	}
}
