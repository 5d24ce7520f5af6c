/*
 * Deactivates its GameObject on start when the device runs in legacy mode.
 */
using UnityEngine;

public class HideGameObjectForGamePerformanceModeLite : MonoBehaviour
{
	private void Start()
	{
		if (DeviceTierUtility.IsLegacyMode())
		{
			base.gameObject.SetActive(false);
		}
	}
}
