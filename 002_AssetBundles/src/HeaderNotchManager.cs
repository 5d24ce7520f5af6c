/*
 * On each enable, moves this element vertically from its Awake position by maxOffset scaled by
 * DeviceTierUtility.GetBottomInsetFraction().
 */
using UnityEngine;
using UnityEngine.UI;

public class HeaderNotchManager : MonoBehaviour
{
	private Vector2 originalAnchoredPosition = Vector2.zero;

	private RectTransform rectTransform;

	public int maxOffset = -26;

	private void Awake()
	{
		rectTransform = base.gameObject.GetComponent<RectTransform>();
		originalAnchoredPosition = rectTransform.anchoredPosition;
	}

	private void OnEnable()
	{
		// Resetting first stops repeated enables from stacking the offset.
		rectTransform.anchoredPosition = originalAnchoredPosition;
		LayoutHelper.AddToAnchoredPosition(rectTransform, 0f, DeviceTierUtility.GetBottomInsetFraction() * maxOffset);
	}
}
