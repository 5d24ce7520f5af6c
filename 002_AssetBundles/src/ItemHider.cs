/*
 * Each frame, shows or hides a container by comparing this object's world y, offset by a height
 * that is measured once and shared by every instance, against the two margin values. Checks start
 * four frames after the first Update.
 */
using UnityEngine;

public class ItemHider : MonoBehaviour
{
    public GameObject containerToHide;
    private static float TotalElementHeight;
    int loadFrame;

    [HideInInspector]
    public Vector2 upDownMargin;
    
    public void CheckElementHeight()
    {
        // A zero height means it has not been measured yet, so the first instance to call this
        // sets it for all.
        if (TotalElementHeight != 0)
            return;
        Vector3[] corners = new Vector3[4];
        GetComponent<RectTransform>().GetWorldCorners(corners);
        Vector3 blCorner = corners[0];
        Vector3 tlCorner = corners[1];
        // Corner 0 is bottom-left and corner 1 is top-left, so this is the world-space height.
        TotalElementHeight = tlCorner.y - blCorner.y;
    }

    bool IsWithinView()
    {
        float lowerBorder = upDownMargin.x;
        float upperBorder = upDownMargin.y;
        bool isElementAboveBottom = this.transform.position.y - TotalElementHeight < lowerBorder;
        bool isElementBelowTop = this.transform.position.y + TotalElementHeight > upperBorder;
        return isElementAboveBottom && isElementBelowTop;
    }

    void Update()
    {
        if (loadFrame == 0)
        {
            loadFrame = Time.frameCount;
        }
        // Visibility is not applied until four frames after the first Update.
        if (Time.frameCount - loadFrame < 4) return;

        bool isWithinView = IsWithinView();
        containerToHide.SetActive(isWithinView);
    }
}
