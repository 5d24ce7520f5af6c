using UnityEngine;
using UnityEngine.UI;

public class ContentGiftItem : MonoBehaviour {
    /// <summary>
    /// Shared by every instance and measured once by the first item whose SetContent runs; zero
    /// means not yet measured.
    /// </summary>
    private static float itemHeight;

    public Button showGiftButton;

    [SerializeField] private GameObject containerToHide;

    private Vector2 visibleRange;

    private int startFrame;

    private void CacheItemHeight()
    {
        if (itemHeight != 0f)
        {
            return;
        }

        Vector3[] array = new Vector3[4];
        ((RectTransform)base.transform).GetWorldCorners(array);
        Vector3 bottomLeft = array[0];
        // GetWorldCorners fills bottom-left, then top-left, so this is the world-space height.
        itemHeight = array[1].y - bottomLeft.y;
    }

    private void Update()
    {
        if (startFrame == 0)
        {
            startFrame = Time.frameCount;
        }

        // Visibility is left untouched until four frames after the first Update.
        if (Time.frameCount - startFrame < 4)
        {
            return;
        }

        bool active = IsInVisibleRange();
        containerToHide.SetActive(active);
    }

    private bool IsInVisibleRange()
    {
        float top = visibleRange.x;
        float bottom = visibleRange.y;
        // x is the top and y the bottom. With top 500, bottom 100, height 50 and y 540, 490 < 500
        // and 590 > 100, so the item stays visible.
        bool belowTop = base.transform.position.y - itemHeight < top;
        bool aboveBottom = base.transform.position.y + itemHeight > bottom;
        return belowTop & aboveBottom;
    }

    public void SetContent(Vector2 range)
    {
        visibleRange = range;
        CacheItemHeight();
    }
}
