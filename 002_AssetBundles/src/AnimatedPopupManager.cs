using UnityEngine;
using DG.Tweening;

// This script manages animated transitions for a popup window with fade and slide effects.

public class AnimatedPopupManager : MonoBehaviour
{
    public float showAnimationOffsetX = -90f; 
    public float hideAnimationOffsetX = -60f; 
    public float showAnimationOffsetY = -90f; 
    public float hideAnimationOffsetY = -60f; 

    private CanvasGroup canvasGroup;    
    private RectTransform rectTransform;  
    private const float ShowAnimationDuration = 0.75f; 
    private const float HideAnimationDuration = 0.35f;
    private Vector2 originalPosition; 

    private int verticalDirection = 1; 
    private int horizontalDirection = 1; 
    private bool axesSwapped = false; 

    private string pendingEventName = ""; 
    private float pendingEventDelay = 0f; 

    /// <summary>
    /// Every activation replays the show animation from its offset start.
    /// </summary>
    private void OnEnable() => PlayShowAnimation();

    /// <summary>
    /// Handles fade-in and movement-in animations when the popup appears.
    /// </summary>
    private void PlayShowAnimation()
{
    if (!axesSwapped) 
    {
        // Starts one offset back from originalPosition so the tween ends exactly on it. With
        // offset X -90 and direction 1, x starts at original + 90 and slides to original.
        rectTransform.anchoredPosition = originalPosition + new Vector2(-showAnimationOffsetX * horizontalDirection, -showAnimationOffsetY * verticalDirection);
        rectTransform.DOAnchorPos(rectTransform.anchoredPosition + new Vector2(showAnimationOffsetX * horizontalDirection, showAnimationOffsetY * verticalDirection), ShowAnimationDuration, true).SetEase(Ease.OutCubic); 
    }
    else
    {
        // With swapped axes the Y offset and vertical direction drive x, and the X offset and
        // horizontal direction drive y.
        rectTransform.anchoredPosition = originalPosition + new Vector2(-showAnimationOffsetY * verticalDirection, -showAnimationOffsetX * horizontalDirection);
        rectTransform.DOAnchorPos(rectTransform.anchoredPosition + new Vector2(showAnimationOffsetY * verticalDirection, showAnimationOffsetX * horizontalDirection), ShowAnimationDuration, true).SetEase(Ease.OutCubic); 
    }
    canvasGroup.alpha = 0f; 
    DOTween.To(() => canvasGroup.alpha, value => canvasGroup.alpha = value, 1f, ShowAnimationDuration).SetEase(Ease.OutCubic); 
}

    /// <summary>
    /// Handles fade-out and movement-out animations when hiding the popup.
    /// </summary>
    public void Hide()
    {
        // Finishes any running show slide first, so the hide always starts from originalPosition.
        rectTransform.DOComplete();

        if (!axesSwapped)
        {
            rectTransform.anchoredPosition = originalPosition;
            rectTransform.DOAnchorPos(rectTransform.anchoredPosition + new Vector2(-hideAnimationOffsetX * verticalDirection, -hideAnimationOffsetY * verticalDirection), HideAnimationDuration, true) 
                .SetEase(Ease.InCubic) 
                .OnComplete(() => OnHideComplete());
        }
        else
        {
            rectTransform.anchoredPosition = originalPosition;
            rectTransform.DOAnchorPos(rectTransform.anchoredPosition + new Vector2(-hideAnimationOffsetY * verticalDirection, -hideAnimationOffsetX * verticalDirection), HideAnimationDuration, true) 
                .SetEase(Ease.InCubic) 
                .OnComplete(() => OnHideComplete());
        }
        // Finishes a running fade before alpha is forced to 1, so the older tween can't keep
        // writing alpha.
        canvasGroup.DOComplete();
        canvasGroup.alpha = 1f; 
        DOTween.To(() => canvasGroup.alpha, value => canvasGroup.alpha = value, 0f, HideAnimationDuration).SetEase(Ease.InCubic); 
    }

    /// <summary>
    /// Completes active animations when the popup is disabled, unless the application is quitting.
    /// </summary>
    private void CompleteActiveTweens()
    {
        if (AppManager.isQuitting) return; 
        // Completing a hide tween here runs OnHideComplete, so a pending event still dispatches if
        // the popup is disabled mid-hide.
        rectTransform.DOComplete();    
        canvasGroup.DOComplete(); 
    }

    private void OnDisable() => CompleteActiveTweens();

    /// <summary>
    /// Sets the direction multipliers and whether the slide axes are swapped.
    /// </summary>
    public void SetAnimationProperties(int horizontal, int vertical, bool swapAxes)
    {
        horizontalDirection = horizontal;
        verticalDirection = vertical;
        axesSwapped = swapAxes; 
    }
    
    /// <summary>
    /// Stores an event to dispatch once the hide animation completes, then hides the popup.
    /// </summary>
    public void HideAndDispatchEvent(string eventName, float delay = 0f)
    {
        // Overwrites any event still pending from an earlier call.
        pendingEventName = eventName; 
        pendingEventDelay = delay; 
        
        Hide();
    }

    /// <summary>
    /// Triggers the event dispatch callback after completing the hide animation.
    /// </summary>
    private void OnHideComplete()
    {
        // An empty name means nothing is pending. It is cleared after dispatch so the event fires
        // once.
        if (pendingEventName.Length > 0) 
        {
            EventDispatcher.Instance.Dispatch(pendingEventName, pendingEventDelay); 
            pendingEventName = "";
        }
        gameObject.SetActive(false); 
    }

    private void Awake() 
    {
      canvasGroup = GetComponent<CanvasGroup>();  
        rectTransform = GetComponent<RectTransform>();
        // Captured before OnEnable offsets the position, because Awake runs first on the same
        // object.
        originalPosition = rectTransform.anchoredPosition;
    }

        public void FlipVerticalAnimatedPopupManagerAnimationsScale()
    {
        verticalDirection *= -1; 
    }
   
    public void FlipHorizontalAnimatedPopupManagerAnimationsScale()
    {
        horizontalDirection *= -1; 
    }
   
    public float GetHideAnimationTime()
{
    return HideAnimationDuration; 
}

}
