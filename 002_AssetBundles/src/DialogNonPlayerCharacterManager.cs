/*
 * Drives a non-player-character dialog box. PreInitialize resolves the title and body strings from
 * a DialogLine and stores the body length. Initialize writes those stored strings into the
 * TextMeshPro fields, optionally swaps in the bubble sprite, and hands the body to the typewriter
 * text. AppearAnimation and DisappearAnimation fade, scale and slide the root with DOTween, with
 * durations scaled by GameBalanceConfig's base speed. Initialize relies on PreInitialize having
 * run first; otherwise the stored strings are still empty. While enabled, the component listens
 * for "OnLanguageChange" and reruns Initialize with the stored line.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class DialogNonPlayerCharacterManager : MonoBehaviour
{
    public bool enableMaxCriticalAspectRatioOffsetOverride;
    public Vector2 maxCriticalAspectRatioOffsetOverride = new Vector2(60.0f, 0.0f);
    public TextMeshProUGUI textTitle;
    public TextMeshProUGUI textBody;
    public TextMeshProUGUI textBodyTypeAnimation;
    public bool textTypeAnimation = true;
    public int maxTitleCharactersCount = 128;
    public int dialogOffsetY;
    public bool isSmallFont;
    public Sprite bubbleSprite;
    private const float typeAnimationDelay = 0.5f;
    private const float _appearAnimationSpeed = 0.75f;
    private const float _disappearAnimationSpeed = 1.0f;
    private string titleText = "";
    private string bodyText = "";
    private CanvasGroup rootCanvasGroup;
    private RectTransform rootRectTransform;
    private int localizedTextLength;
    private DialogLine step;

    public int GetLocalizedTextLength()
    {
        return localizedTextLength;
    }

    private void Awake()
    {
        rootRectTransform = gameObject.GetComponent<RectTransform>();
        rootCanvasGroup = gameObject.GetComponent<CanvasGroup>();
        // Starts fully transparent so nothing shows until AppearAnimation fades the group in.
        rootCanvasGroup.alpha = 0.0f;

        // With typing enabled, the static body is made invisible so only the type-animation text
        // shows the body; without it, the type-animation object is hidden instead.
        if (textTypeAnimation)
        {
            textBody.alpha = 0.0f;
        }
        else
        {
            textBodyTypeAnimation.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Any value other than the two appear cases only starts the typing delay. For example, with
    /// base speed 1, animationAppear fades in over 0.35 s after a 0.25 s delay, and grows from
    /// scale 0.7 to the quality lerp ratio. It also slides back by (-50,-25) from the position
    /// LayoutHelper offset.
    /// </summary>
    public void AppearAnimation(ViewAnimation localeaseType)
    {
        if (textTypeAnimation)
        {
            StartCoroutine(TypeAnimationDelayCoroutine());
        }

        if (localeaseType == ViewAnimation.animationAppear)
        {
            rootCanvasGroup.DOFade(1.0f, 0.35f * GameBalanceConfig.Instance.GetBaseSpeed()).SetDelay(0.25f * GameBalanceConfig.Instance.GetBaseSpeed());
            rootRectTransform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            rootRectTransform.DOScale(DisplayQualityManager.ComputeLerpRatio(), 0.25f * GameBalanceConfig.Instance.GetBaseSpeed()).SetDelay(0.25f * GameBalanceConfig.Instance.GetBaseSpeed());
            LayoutHelper.OffsetAnchoredPosition(rootRectTransform, 50, 25);
            rootRectTransform.DOAnchorPos(rootRectTransform.anchoredPosition + new Vector2(-50.0f, -25.0f), 0.25f * GameBalanceConfig.Instance.GetBaseSpeed(), false).SetDelay(0.25f * GameBalanceConfig.Instance.GetBaseSpeed()).SetEase(Ease.InSine);
        }
        else if (localeaseType == ViewAnimation.animationAppearCached)
        {
            rootCanvasGroup.DOFade(1.0f, 0.35f * GameBalanceConfig.Instance.GetBaseSpeed()).SetEase(Ease.OutQuad).SetDelay(0.25f * GameBalanceConfig.Instance.GetBaseSpeed());
            // The cached path snaps the scale down instantly only when the ratio is below 1;
            // otherwise the current scale is kept.
            if (DisplayQualityManager.ComputeLerpRatio() < 1.0f)
            {
                rootRectTransform.DOScale(DisplayQualityManager.ComputeLerpRatio(), 0.0f);
            }
            LayoutHelper.OffsetAnchoredPosition(rootRectTransform, 60, -20);
            rootRectTransform.DOAnchorPos(rootRectTransform.anchoredPosition + new Vector2(-60.0f, 20.0f), 0.25f * GameBalanceConfig.Instance.GetBaseSpeed(), false).SetEase(Ease.OutQuad).SetDelay(0.25f * GameBalanceConfig.Instance.GetBaseSpeed());
        }
    }

    public void DisappearAnimation(ViewAnimation localeaseType)
    {
        // Only animationDisappearCached animates. Its 0.25 × base speed duration is the value
        // GetDisappearAnimationLength reports.
        if (localeaseType == ViewAnimation.animationDisappearCached)
        {
            rootCanvasGroup.DOFade(0.0f, 0.25f * GameBalanceConfig.Instance.GetBaseSpeed());
            rootRectTransform.DOScale(0.5f, 0.25f * GameBalanceConfig.Instance.GetBaseSpeed());
            rootRectTransform.DOAnchorPos(rootRectTransform.anchoredPosition + new Vector2(200.0f, -40.0f), 0.25f * GameBalanceConfig.Instance.GetBaseSpeed(), false).SetEase(Ease.InQuad);
        }
    }

    public void PreInitialize(DialogLine dialogData)
    {
        // A null line leaves the previous step, strings and length unchanged.
        if (dialogData != null)
        {
            step = dialogData;
            titleText = StoryVariables.ResolvePercentTokens(step.GetVoiceLine41());
            bodyText = StoryVariables.ResolvePercentTokens(step.GetTextLine62());
            bodyText = AppUtilities.CapitalizeFirst(bodyText);
            // Counts characters after token resolution and capitalisation, so the value reflects
            // the text actually displayed.
            localizedTextLength = bodyText.Length;
        }
    }

    private bool InputDataIsValid()
    {
        if (step == null)
        {
            AppUtilities.DiscardNoticeJ("DialogNonPlayerCharacterManager.InputDataIsValid() - step is null.");
            return false;
        }

        return true;
    }

    private void OnDestroy()
    {
        // Stops tweens on both components so none run against destroyed objects. The fade is
        // completed first, while the transform tweens are dropped where they stand.
        DOTween.Kill(rootCanvasGroup, true);
        DOTween.Kill(rootRectTransform, false);
    }

    private void OnEnable()
    {
        EventDispatcher.Instance.RegisterListener("OnLanguageChange", new UnityEngine.Events.UnityAction(OnLanguageChanged));
    }

    private IEnumerator TypeAnimationDelayCoroutine()
    {
        // The wait is 0.5 s multiplied by the cached factor; a factor of 2 gives 1 s before typing
        // starts.
        yield return new WaitForSeconds(typeAnimationDelay * GameBalanceConfig.Instance.GetCachedFloat1());

        textBodyTypeAnimation.GetComponent<AnimationTextType>().PlayAnimation();
    }

    public static float GetDisappearAnimationLength()
    {
        return 0.25f * GameBalanceConfig.Instance.GetBaseSpeed();
    }

    public void Initialize(DialogLine dialogData)
    {
        // Step is stored before validation, so a later language change reuses whatever was passed
        // here, even null. On null, InputDataIsValid logs a notice and the texts are left
        // untouched.
        step = dialogData;

        if (!InputDataIsValid())
        {
            return;
        }

        if (dialogData.IsBubble && null != bubbleSprite)
        {
            Image imageBubble = gameObject.GetComponent<Image>();

            if (null != imageBubble)
            {
                imageBubble.sprite = bubbleSprite;
            }
        }

        // The title is cut off instead of overflowing, and auto-sizing may not go below 12 pt.
        textTitle.overflowMode = TextOverflowModes.Truncate;
        textTitle.fontSizeMin = 12.0f;
        textTitle.SetText(titleText, true);
        textBody.SetText(bodyText, true);

        if (textTypeAnimation)
        {
            // The type-animation component receives the same body string as the static text, so
            // both stay in step.
            textBodyTypeAnimation.GetComponent<AnimationTextType>().Initialize(bodyText);
        }
    }

    private void OnLanguageChanged()
    {
        Initialize(step);
    }

    private void OnDisable()
    {
        // Mirrors the registration in OnEnable so a disabled dialog no longer reacts to language
        // changes.
        EventDispatcher.Instance.UnregisterHandler("OnLanguageChange", new UnityEngine.Events.UnityAction(OnLanguageChanged));
    }
}
