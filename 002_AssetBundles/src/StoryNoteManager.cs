/*
 * Shows a note panel with a title, body text and optional icon, fading and sliding it upward with
 * DOTween. Awake caches the CanvasGroup and RectTransform and sets alpha to zero, so the panel
 * starts hidden. OnEnable then starts the appear tween. Initialize fills the text, falling back to
 * a localized default title and resolving percent tokens in the body. Either disappear method sets
 * a flag that IsDisappearing reports, and OnDestroy kills any running tweens.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StoryNoteManager : MonoBehaviour {
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI bodyText;
    public const float fadeInTime = 0.4f;
    public const float fadeOutTime = 0.5f;
    public const float translationAmountY = 20.0f;        
    public Image icon;
    CanvasGroup canvasGroup;
    RectTransform rectTransform;
    bool disappearAnim = false;

    public void Initialize(string title, string body, string iconName) {
        // without a title, show the localized default title
        if (title == null || title.Length == 0)
            titleText.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"));
        else
            titleText.SetText(title);

        if (body == null || body.Length == 0) {
            bodyText.SetText("");
        }
        else {
            // If token resolution throws, the exception is logged and the raw body is shown
            // unchanged.
            string theBody = body;
            try {
                theBody = StoryVariables.ResolvePercentTokens(body);
            } catch (System.Exception e) {
                AppUtilities.LogExceptionWithPrefix(e);
            }

            bodyText.SetText(theBody);
        }

        if (!string.IsNullOrEmpty(iconName) && null != icon) {
            icon.sprite = AssetQueries.GetAchievementSprite(iconName);
        }
    }

    void AppearAnimation() {
        if (null != canvasGroup)
            canvasGroup.DOFade(1.0f, fadeInTime);

        // The target is relative to the current position, so an anchor at (0, 100) eases out to
        // (0, 120) over 0.4 seconds.
        rectTransform.DOAnchorPos(rectTransform.anchoredPosition + new Vector2(0, translationAmountY), fadeInTime).SetEase(Ease.OutQuad);
    }

    public void DisappearAnimation() {
        // Nothing shown here resets this flag, so it stays set after either disappear method runs.
        disappearAnim = true;

        if (null != canvasGroup)
            canvasGroup.DOFade(0.0f, fadeOutTime);

        rectTransform.DOAnchorPos(rectTransform.anchoredPosition + new Vector2(0, translationAmountY), fadeOutTime).SetEase(Ease.InQuad);
    }

    public void DisappearAnimationLong() {
        disappearAnim = true;

        if (null != canvasGroup)
            canvasGroup.DOFade(0.0f, 1.0f);

        // Slower exit: over one second it rises 60 units and shrinks to 0.7 scale, both at
        // constant speed.
        rectTransform.DOAnchorPos(rectTransform.anchoredPosition + new Vector2(0, 60), 1.0f).SetEase(Ease.Linear);
        rectTransform.DOScale(0.7f, 1.0f).SetEase(Ease.Linear);
    }

    public bool IsDisappearing() {
        return disappearAnim;
    }

    void Awake() {
        canvasGroup = gameObject.GetComponent<CanvasGroup>();
        rectTransform = gameObject.GetComponent<RectTransform>();
        if (null != canvasGroup) {
            canvasGroup.alpha = 0;
        }
    }

    void OnDestroy() {
        // Passing true completes the fade before it is killed, so alpha jumps to the fade's
        // target.
        if (null != canvasGroup)
            canvasGroup.DOKill(true);
        rectTransform.DOKill();
    }

    void OnEnable() {
        AppearAnimation();
    }
}
