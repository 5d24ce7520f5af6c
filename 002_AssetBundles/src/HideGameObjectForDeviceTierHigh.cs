/*
 * Deactivates its own GameObject at Start when the primary device tier casts to zero.
 */
using UnityEngine;

public class HideGameObjectForDeviceTierHigh : MonoBehaviour
{
	private void Start()
	{
		if ((int)DeviceTierUtility.GetPrimaryDeviceTier() == 0)
		{
			gameObject.SetActive(false);
		}
	}
}
