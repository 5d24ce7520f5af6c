/*
 * Edits RectTransform layout values in place. Public methods forward to Add, which adds to
 * anchoredPosition, or to Set, which replaces it, or write scale, size, offsets, anchors or pivot
 * directly, and GetHeight reads the height. The only shared state is initialValues, a snapshot per
 * rect that DORestart(rt) writes and DORestoreInitialValues reads back, so a restore acts only
 * after a snapshot was taken. ChangeSizeAnchorBased, SetVerticalOffset and DOAnimate move the rect
 * by both coordinates through Add, and DORestart with coordinates sets the position through Set.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

// Sets what each method's name says on a RectTransform. The Offset/Add/Move/Translate/Adjust family adds
// to anchoredPosition; the Set/Reset/Force/Move-to family sets it; widths and heights are set along the
// current anchors; ScreenAnchor names a point of the parent rect.
public static class LayoutHelper
{
	/// <summary>
	/// Snapshot of one rect's anchoredPosition and localScale.
	/// </summary>
	private class Initial { public Vector2 position; public Vector3 scale; }
	/// <summary>
	/// Keys are held weakly, so a snapshot does not keep its RectTransform reachable and vanishes
	/// with it.
	/// </summary>
	private static readonly ConditionalWeakTable<RectTransform, Initial> initialValues = new ConditionalWeakTable<RectTransform, Initial>();

	/// <summary>
	/// Example: anchoredPosition (10, 5) with x 3 and y -2 becomes (13, 3).
	/// </summary>
	private static void Add(RectTransform rt, float x, float y) { rt.anchoredPosition = rt.anchoredPosition + new Vector2(x, y); }
	/// <summary>
	/// Both components are replaced; the anchors and pivot stay as they are.
	/// </summary>
	private static void Set(RectTransform rt, float x, float y) { rt.anchoredPosition = new Vector2(x, y); }

	public static void OffsetAnchoredPosition(RectTransform rt, float x, float y) { Add(rt, x, y); }
	public static void OffsetAnchoredPosition(RectTransform rt, Vector2 offset) { Add(rt, offset.x, offset.y); }
	public static void AddToAnchoredPosition(RectTransform rt, float x, float y) { Add(rt, x, y); }
	public static void AddToAnchoredPosition(RectTransform rt, Vector2 offset) { Add(rt, offset.x, offset.y); }
	public static void AdjustRect(RectTransform rt, float x, float y) { Add(rt, x, y); }
	public static void AdjustRect(RectTransform rt, Vector2 offset) { Add(rt, offset.x, offset.y); }
	public static void ApplyOffset(RectTransform rt, float x, float y) { Add(rt, x, y); }
	public static void ApplyOffset(RectTransform rt, Vector2 offset) { Add(rt, offset.x, offset.y); }
	public static void OffsetPosition(RectTransform rt, float x, float y) { Add(rt, x, y); }
	public static void OffsetPosition(RectTransform rt, Vector2 offset) { Add(rt, offset.x, offset.y); }
	public static void ChangeSizeAnchorBased(RectTransform rt, float x, float y) { Add(rt, x, y); }
	public static void ChangeSizeAnchorBased(RectTransform rt, Vector2 offset) { Add(rt, offset.x, offset.y); }
	public static void AddAnchorPos(RectTransform rt, float x, float y) { Add(rt, x, y); }
	public static void AddAnchorPos(RectTransform rt, Vector2 offset) { Add(rt, offset.x, offset.y); }
	public static void AddAnchorOffset(RectTransform rt, float x, float y) { Add(rt, x, y); }
	public static void MoveAnchoredPosition(RectTransform rt, float x, float y) { Add(rt, x, y); }
	public static void TranslateRectTransform(RectTransform rt, float x, float y) { Add(rt, x, y); }
	public static void TranslateRectTransform(RectTransform rt, Vector2 offset) { Add(rt, offset.x, offset.y); }
	/// <summary>
	/// Adds x as well as y.
	/// </summary>
	public static void SetVerticalOffset(RectTransform rt, float x, float y) { Add(rt, x, y); }
	public static void ShiftAnchoredPosition(RectTransform rt, float x, float y) { Add(rt, x, y); }
	public static void AddPositionToRectTransform(RectTransform rt, float x, float y) { Add(rt, x, y); }
	public static void DOAnimate(RectTransform rt, float x, float y) { Add(rt, x, y); }
	public static void DOAnimate(RectTransform rt, Vector2 offset) { Add(rt, offset.x, offset.y); }

	public static void SetAnchoredPosition(RectTransform rt, float x, float y) { Set(rt, x, y); }
	public static void SetAnchoredPosition(RectTransform rt, Vector2 position) { Set(rt, position.x, position.y); }
	public static void SetAnchoredPositionTo(RectTransform rt, float x, float y) { Set(rt, x, y); }
	public static void SetAnchoredPositionTo(RectTransform rt, Vector2 position) { Set(rt, position.x, position.y); }
	public static void ResetAnchoredPosition(RectTransform rt, Vector2 position) { Set(rt, position.x, position.y); }
	public static void ForceAnchorOffset(RectTransform rt, Vector2 position) { Set(rt, position.x, position.y); }
	public static void Move(RectTransform rt, Vector2 position) { Set(rt, position.x, position.y); }
	/// <summary>
	/// Sets the position; the one-argument overload below records a snapshot instead.
	/// </summary>
	public static void DORestart(RectTransform rt, float x, float y) { Set(rt, x, y); }

	// Records the rect's current position and scale as the values DORestoreInitialValues puts back.
	public static void DORestart(RectTransform rt)
	{
		// A later call for the same rect overwrites the earlier snapshot.
		Initial initial = initialValues.GetOrCreateValue(rt);
		initial.position = rt.anchoredPosition;
		initial.scale = rt.localScale;
	}

	public static void DORestoreInitialValues(RectTransform rt)
	{
		// A rect never passed to DORestart(rt) is left unchanged.
		if (initialValues.TryGetValue(rt, out Initial initial))
		{
			rt.anchoredPosition = initial.position;
			rt.localScale = initial.scale;
		}
	}

	public static void SetScale(RectTransform rt, float x, float y, float z) { rt.localScale = new Vector3(x, y, z); }
	public static void SetLocalScale(RectTransform rt, float x, float y, float z) { rt.localScale = new Vector3(x, y, z); }
	public static void SetLocalScaleTo(RectTransform rt, float x, float y, float z) { rt.localScale = new Vector3(x, y, z); }

	/// <summary>
	/// Horizontal only: RectSizeSetter is the one width setter, and the setters below all change
	/// the height.
	/// </summary>
	public static void RectSizeSetter(RectTransform rt, float width) { rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width); }
	public static void SetHeight(RectTransform rt, float height) { rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height); }
	public static void SetRectHeight(RectTransform rt, float height) { rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height); }
	public static void RectHeightSetter(RectTransform rt, float height) { rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height); }
	public static void AdjustFilterRect(RectTransform rt, float height) { rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height); }

	public static void SetHeightSafely(RectTransform rt, float height)
	{
		// Unity's overloaded null check also skips a destroyed rect; the other setters do not
		// check.
		if (rt != null) rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
	}

	/// <summary>
	/// Reads rect.height, the size Unity computes from the anchors and sizeDelta.
	/// </summary>
	public static float GetHeight(RectTransform rt) { return rt.rect.height; }

	// Left is offsetMin.x and right is -offsetMax.x, as the inspector shows them.
	public static void SetLeftRightValue(RectTransform rt, float left, float right)
	{
		rt.offsetMin = new Vector2(left, rt.offsetMin.y);
		rt.offsetMax = new Vector2(-right, rt.offsetMax.y);
	}

	/// <summary>
	/// Moves only the bottom edge; the top edge, offsetMax, is kept.
	/// </summary>
	public static void SetBottomOffset(RectTransform rt, float bottom) { rt.offsetMin = new Vector2(rt.offsetMin.x, bottom); }

	/// <summary>
	/// Both anchors go to one point, so anchoredPosition is afterwards measured from it; the pivot
	/// is unchanged.
	/// </summary>
	public static void SetAnchor(RectTransform rt, ScreenAnchor anchor) { rt.anchorMin = rt.anchorMax = AnchorPoint(anchor); }
	public static void ForceAnchor(RectTransform rt, ScreenAnchor anchor) { rt.anchorMin = rt.anchorMax = AnchorPoint(anchor); }
	public static void SetAnchorsTo(RectTransform rt, ScreenAnchor anchor) { rt.anchorMin = rt.anchorMax = AnchorPoint(anchor); }
	/// <summary>
	/// Uses the same point table as the anchor setters, but sets only the pivot.
	/// </summary>
	public static void SetPivotPosition(RectTransform rt, ScreenAnchor anchor) { rt.pivot = AnchorPoint(anchor); }

	private static Vector2 AnchorPoint(ScreenAnchor anchor)
	{
		// Normalized parent coordinates: TopLeft is (0, 1), BottomCenter (0.5, 0), and every other
		// value falls to the center (0.5, 0.5).
		switch (anchor)
		{
			case ScreenAnchor.TopLeft: return new Vector2(0f, 1f);
			case ScreenAnchor.BottomCenter: return new Vector2(0.5f, 0f);
			default: return new Vector2(0.5f, 0.5f);
		}
	}
}
