/*
 * Deactivates its GameObject during Awake when disableForStandalone is set, which it is by
 * default.
 */
using UnityEngine;

public class DisableObjectAwake : MonoBehaviour
{
	private void Awake()
	{
		if (this.disableForStandalone)
		{
			base.gameObject.SetActive(false);
		}
	}

	public bool disableForAndroid = true;

	public bool disableForiOS = true;

	public bool disableForStandalone = true;
}
