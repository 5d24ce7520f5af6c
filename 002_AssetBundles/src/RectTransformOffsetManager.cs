/*
 * Moves a UI element by an offset kept in two float fields, so callers can either set that offset
 * to an absolute value or add to it, while the element itself only ever receives differences.
 * Awake caches the RectTransform once. Every public method then updates offsetX and offsetY and
 * passes a change to LayoutHelper.AddToAnchoredPosition. All absolute setters share one body, and
 * all add methods share another, so they can be mixed in any order. The offset is counted from
 * wherever the element sat when the first change was sent, not from a fixed anchor.
 */
using UnityEngine;

/// <summary>
/// Keeps a two-axis offset for the RectTransform on this object. LayoutHelper.AddToAnchoredPosition is only
/// ever handed a change, never an absolute value. So offsetX and offsetY must always equal the
/// total already passed to it, or later absolute sets will move by the wrong amount.
/// </summary>
public class RectTransformOffsetManager : MonoBehaviour
{
    /// <summary>
    /// Filled by Awake and never reassigned by the methods below, so it stays null until Awake has
    /// run.
    /// </summary>
    private RectTransform rectTransform;
    /// <summary>
    /// Starts at zero, so the first absolute set forwards its full value: on a fresh component,
    /// SetOffsetTo1(10, 5) passes (10, 5).
    /// </summary>
    private float offsetX;
    /// <summary>
    /// Kept in step with offsetX, because every method updates both axes together. Neither field is
    /// read back from the RectTransform, so a move made by other code is not reflected here.
    /// </summary>
    private float offsetY;

    public void SetOffsetTo1(float x, float y)
    {
        // The change is taken from the stored offset before it is overwritten; moving the
        // assignments above these lines would make every delta zero. Example: stored (13, 5) and
        // target (10, 5) give a delta of (-3, 0).
        float deltaX = x - offsetX;
        float deltaY = y - offsetY;
        // Stores the target itself rather than the old value plus the delta, so after this call
        // offsetX equals x exactly. Repeating the same target then forwards (0, 0).
        offsetX = x;
        offsetY = y;
        LayoutHelper.AddToAnchoredPosition(rectTransform, deltaX, deltaY);
    }

    /// <summary>
    /// Relative move: the arguments are already the change, so they are added to the offset and
    /// also forwarded unchanged. From (10, 5), AddOffsetBy1(3, 0) leaves (13, 5) and passes (3, 0).
    /// </summary>
    public void AddOffsetBy1(float x, float y)
    {
        // Updated before forwarding, as in the setters. A later absolute set subtracts from this
        // running total, so if this update were skipped, that set would move the element by the
        // wrong amount.
        offsetX += x;
        offsetY += y;
        LayoutHelper.AddToAnchoredPosition(rectTransform, x, y);
    }

    /// <summary>
    /// Same body as SetOffsetTo1. Any absolute setter may follow any add method, since all of them
    /// read and write the same two fields.
    /// </summary>
    public void SetOffsetTo2(float x, float y)
    {
        float deltaX = x - offsetX;
        float deltaY = y - offsetY;
        offsetX = x;
        offsetY = y;
        LayoutHelper.AddToAnchoredPosition(rectTransform, deltaX, deltaY);
    }

    public void SetOffsetTo3(float x, float y)
    {
        float deltaX = x - offsetX;
        float deltaY = y - offsetY;
        offsetX = x;
        offsetY = y;
        LayoutHelper.AddToAnchoredPosition(rectTransform, deltaX, deltaY);
    }

    public void SetOffsetTo4(float x, float y)
    {
        float deltaX = x - offsetX;
        float deltaY = y - offsetY;
        offsetX = x;
        offsetY = y;
        LayoutHelper.AddToAnchoredPosition(rectTransform, deltaX, deltaY);
    }

    public void SetOffsetTo5(float x, float y)
    {
        float deltaX = x - offsetX;
        float deltaY = y - offsetY;
        offsetX = x;
        offsetY = y;
        LayoutHelper.AddToAnchoredPosition(rectTransform, deltaX, deltaY);
    }

    public void SetOffsetTo6(float x, float y)
    {
        float deltaX = x - offsetX;
        float deltaY = y - offsetY;
        offsetX = x;
        offsetY = y;
        LayoutHelper.AddToAnchoredPosition(rectTransform, deltaX, deltaY);
    }

    public void AddOffsetBy2(float x, float y)
    {
        offsetX += x;
        offsetY += y;
        LayoutHelper.AddToAnchoredPosition(rectTransform, x, y);
    }

    public void AddOffsetBy3(float x, float y)
    {
        offsetX += x;
        offsetY += y;
        LayoutHelper.AddToAnchoredPosition(rectTransform, x, y);
    }

    public void SetOffsetTo7(float x, float y)
    {
        float deltaX = x - offsetX;
        float deltaY = y - offsetY;
        offsetX = x;
        offsetY = y;
        LayoutHelper.AddToAnchoredPosition(rectTransform, deltaX, deltaY);
    }

    public void AddOffsetBy4(float x, float y)
    {
        offsetX += x;
        offsetY += y;
        LayoutHelper.AddToAnchoredPosition(rectTransform, x, y);
    }

    public void AddOffsetBy5(float x, float y)
    {
        offsetX += x;
        offsetY += y;
        LayoutHelper.AddToAnchoredPosition(rectTransform, x, y);
    }

    public void SetOffsetTo8(float x, float y)
    {
        float deltaX = x - offsetX;
        float deltaY = y - offsetY;
        offsetX = x;
        offsetY = y;
        LayoutHelper.AddToAnchoredPosition(rectTransform, deltaX, deltaY);
    }

    /// <summary>
    /// Same body as the numbered AddOffsetBy methods.
    /// </summary>
    public void AddOffset(float x, float y)
    {
        offsetX += x;
        offsetY += y;
        LayoutHelper.AddToAnchoredPosition(rectTransform, x, y);
    }

    public void AddOffsetBy13(float x, float y)
    {
        offsetX += x;
        offsetY += y;
        LayoutHelper.AddToAnchoredPosition(rectTransform, x, y);
    }

    /// <summary>
    /// The same absolute set under an unnumbered name. Calling it and then any SetOffsetToN with
    /// the same arguments forwards (0, 0) the second time.
    /// </summary>
    public void SetOffset(float x, float y)
    {
        float deltaX = x - offsetX;
        float deltaY = y - offsetY;
        offsetX = x;
        offsetY = y;
        LayoutHelper.AddToAnchoredPosition(rectTransform, deltaX, deltaY);
    }

    public void AddOffsetBy6(float x, float y)
    {
        offsetX += x;
        offsetY += y;
        LayoutHelper.AddToAnchoredPosition(rectTransform, x, y);
    }

    public void SetOffsetTo9(float x, float y)
    {
        float deltaX = x - offsetX;
        float deltaY = y - offsetY;
        offsetX = x;
        offsetY = y;
        LayoutHelper.AddToAnchoredPosition(rectTransform, deltaX, deltaY);
    }

    public void SetOffsetTo10(float x, float y)
    {
        float deltaX = x - offsetX;
        float deltaY = y - offsetY;
        offsetX = x;
        offsetY = y;
        LayoutHelper.AddToAnchoredPosition(rectTransform, deltaX, deltaY);
    }

    public void SetOffsetTo11(float x, float y)
    {
        float deltaX = x - offsetX;
        float deltaY = y - offsetY;
        offsetX = x;
        offsetY = y;
        LayoutHelper.AddToAnchoredPosition(rectTransform, deltaX, deltaY);
    }

    public void SetOffsetTo12(float x, float y)
    {
        float deltaX = x - offsetX;
        float deltaY = y - offsetY;
        offsetX = x;
        offsetY = y;
        LayoutHelper.AddToAnchoredPosition(rectTransform, deltaX, deltaY);
    }

    public void AddOffsetBy7(float x, float y)
    {
        offsetX += x;
        offsetY += y;
        LayoutHelper.AddToAnchoredPosition(rectTransform, x, y);
    }

    public void SetOffsetTo13(float x, float y)
    {
        float deltaX = x - offsetX;
        float deltaY = y - offsetY;
        offsetX = x;
        offsetY = y;
        LayoutHelper.AddToAnchoredPosition(rectTransform, deltaX, deltaY);
    }

    public void SetOffsetTo14(float x, float y)
    {
        float deltaX = x - offsetX;
        float deltaY = y - offsetY;
        offsetX = x;
        offsetY = y;
        LayoutHelper.AddToAnchoredPosition(rectTransform, deltaX, deltaY);
    }

    public void AddOffsetBy8(float x, float y)
    {
        offsetX += x;
        offsetY += y;
        LayoutHelper.AddToAnchoredPosition(rectTransform, x, y);
    }

    public void SetOffsetTo15(float x, float y)
    {
        float deltaX = x - offsetX;
        float deltaY = y - offsetY;
        offsetX = x;
        offsetY = y;
        LayoutHelper.AddToAnchoredPosition(rectTransform, deltaX, deltaY);
    }

    public void SetOffsetTo16(float x, float y)
    {
        float deltaX = x - offsetX;
        float deltaY = y - offsetY;
        offsetX = x;
        offsetY = y;
        LayoutHelper.AddToAnchoredPosition(rectTransform, deltaX, deltaY);
    }

    /// <summary>
    /// Fetches the RectTransform on this GameObject once. Any public call made before Awake runs
    /// passes a null reference to LayoutHelper.
    /// </summary>
    private void Awake() { rectTransform = base.gameObject.GetComponent<RectTransform>(); }

    /// <summary>
    /// Like the other setters, this does not check its arguments. After a NaN x, the next set on
    /// that axis forwards a NaN delta, though it then stores its own target.
    /// </summary>
    public void SetOffsetTo17(float x, float y)
    {
        float deltaX = x - offsetX;
        float deltaY = y - offsetY;
        offsetX = x;
        offsetY = y;
        LayoutHelper.AddToAnchoredPosition(rectTransform, deltaX, deltaY);
    }

    /// <summary>
    /// Adds chain: calling AddOffsetBy12(1, 1) twice from (0, 0) leaves (2, 2), which matches the
    /// two (1, 1) changes forwarded.
    /// </summary>
    public void AddOffsetBy12(float x, float y)
    {
        offsetX += x;
        offsetY += y;
        LayoutHelper.AddToAnchoredPosition(rectTransform, x, y);
    }

    public void SetOffsetTo18(float x, float y)
    {
        float deltaX = x - offsetX;
        float deltaY = y - offsetY;
        offsetX = x;
        offsetY = y;
        LayoutHelper.AddToAnchoredPosition(rectTransform, deltaX, deltaY);
    }

    public void SetOffsetTo19(float x, float y)
    {
        float deltaX = x - offsetX;
        float deltaY = y - offsetY;
        offsetX = x;
        offsetY = y;
        LayoutHelper.AddToAnchoredPosition(rectTransform, deltaX, deltaY);
    }

    public void SetOffsetTo20(float x, float y)
    {
        float deltaX = x - offsetX;
        float deltaY = y - offsetY;
        offsetX = x;
        offsetY = y;
        LayoutHelper.AddToAnchoredPosition(rectTransform, deltaX, deltaY);
    }

    public void AddOffsetBy9(float x, float y)
    {
        offsetX += x;
        offsetY += y;
        LayoutHelper.AddToAnchoredPosition(rectTransform, x, y);
    }

    public void AddOffsetBy10(float x, float y)
    {
        offsetX += x;
        offsetY += y;
        LayoutHelper.AddToAnchoredPosition(rectTransform, x, y);
    }

    /// <summary>
    /// Like every add method, it forwards its arguments without reading the current offset, so its
    /// effect on the element does not depend on earlier sets.
    /// </summary>
    public void AddOffsetBy11(float x, float y)
    {
        offsetX += x;
        offsetY += y;
        LayoutHelper.AddToAnchoredPosition(rectTransform, x, y);
    }
}
