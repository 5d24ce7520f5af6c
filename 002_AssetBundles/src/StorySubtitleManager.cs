/*
 * Shows one subtitle line. Initialize sets the text after resolving its percent tokens. Enabling
 * the object fades its CanvasGroup in and slides it up, and DisappearAnimation fades it out while
 * it keeps rising.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class StorySubtitleManager : MonoBehaviour
{
    private CanvasGroup _canvasGroup;
    private RectTransform _rectTransform;

    public TextMeshProUGUI bodyText;
    
    public const float fadeInTime = 0.4f;
    public const float fadeOutTime = 0.5f;
    public const float translationAmountY = 20f;

    private void Awake()
    {
        _canvasGroup = gameObject.GetComponent<CanvasGroup>();
        _rectTransform = gameObject.GetComponent<RectTransform>();

        if (null != _canvasGroup)
        {
            // The group starts invisible so the fade-in, which OnEnable runs after Awake, begins
            // from zero.
            _canvasGroup.alpha = 0;
        }
    }

    private void OnDestroy()
    {
        if (null != _canvasGroup)
        {
            // Passing true completes the fade before killing it, while the move tween is dropped
            // where it stands.
            _canvasGroup.DOKill(true);
        }

        _rectTransform.DOKill(false);
    }

    private void OnEnable()
    {
        AppearAnimation();
    }

    public void Initialize(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            bodyText.SetText("");
            return;
        }

        var translatedText = text;

        try
        {
            translatedText = StoryVariables.ResolvePercentTokens(text);
        }
        catch (System.Exception exp)
        {
            // If resolving fails, the raw text is shown instead.
            AppUtilities.LogExceptionWithPrefix(exp);
        }

        bodyText.SetText(translatedText, true);
    }

    private void AppearAnimation()
    {
        if (null != _canvasGroup)
        {
            _canvasGroup.DOFade(1f, fadeInTime);
        }

        // The move is relative to the current position, so an anchored y of 0 ends at 20.
        _rectTransform.DOAnchorPos(_rectTransform.anchoredPosition + new Vector2(0f, translationAmountY), fadeInTime).SetEase(Ease.OutQuad);
    }

    public void DisappearAnimation()
    {
        if (null != _canvasGroup)
        {
            _canvasGroup.DOFade(0f, fadeOutTime);
        }

        // This also moves upward, so a line that appeared at 20 leaves toward 40.
        _rectTransform.DOAnchorPos(_rectTransform.anchoredPosition + new Vector2(0f, translationAmountY), fadeOutTime).SetEase(Ease.InQuad);
    }
}
