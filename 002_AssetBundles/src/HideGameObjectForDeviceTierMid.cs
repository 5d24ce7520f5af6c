/*
 * Deactivates this GameObject in Start when the primary device tier is midEnd.
 */
using UnityEngine;

public class HideGameObjectForDeviceTierMid : MonoBehaviour
{
	private void Start()
	{
		if(DeviceTierUtility.GetPrimaryDeviceTier() == GraphicsQualityTier.midEnd)
		{
			gameObject.SetActive(false);
		}	
	}
}
