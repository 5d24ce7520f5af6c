/*
 * Drives the social stats panel, which shows a percent value and a level sprite and fades in or
 * out through a CanvasGroup and an AnimationCanvasGroupAlpha. A static Instance property finds the
 * scene's component and caches it. Show and Hide each run a coroutine and keep its handle, so
 * repeated calls are ignored while one runs. Each coroutine clears the other's handle after a 0.1
 * s delay. A shown panel fades out again by itself after 120 s. The CanvasGroup alpha is forced to
 * 0 the first time the dependencies are set up, so the panel starts hidden.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SocialStatsAvatarManager : MonoBehaviour
{
    //-------------------------------------------------
    //  Datas
    //-------------------------------------------------
    static public bool dataIsReady = false;


    //-------------------------------------------------
    //  UI
    //-------------------------------------------------
    public TextMeshProUGUI percentText;

    public Image levelImage;
    CanvasGroup canvasGroup;
    AnimationCanvasGroupAlpha animationCanvasGroupAlpha;


    //-------------------------------------------------
    //  Properties
    //-------------------------------------------------
    bool isInitialized = false;

    Coroutine showCoroutine;
    Coroutine hideCoroutine;

    static SocialStatsAvatarManager _instance;

    int currentPercent = 0;




    //-------------------------------
    //-------------------------------
    //-------------------------------
    #region Default Functions

    void Awake()
    {

    }

    void Start()
    {
        SetupInitialDependencies();

        // On narrow screens the panel moves by (-150, -200) times closenessRatio. For example, a
        // computed scale of 0.8 gives a ratio of 0.2, so the offset is (-30, -40).
        if (NarrowScreenScaler.ScreenIsTooNarrow(850f))
        {
            float closenessRatio = Mathf.Abs(1.0f - NarrowScreenScaler.CalculateNewScaleUtil(850f,
                AspectRatioOverride.aspectRatio225));
            closenessRatio = Mathf.Clamp01(closenessRatio);
            LayoutHelper.AddPositionToRectTransform(gameObject.GetComponent<RectTransform>(), -150.0f * closenessRatio,
                -200.0f * closenessRatio);
        }
    }

    /// <summary>
    /// Clearing _instance makes the next Instance access search the scene again.
    /// </summary>
    void OnDestroy()
    {
        if (showCoroutine != null)
        {
            StopCoroutine(showCoroutine);
        }
        if (hideCoroutine != null)
        {
            StopCoroutine(hideCoroutine);
        }

        showCoroutine = null;
        hideCoroutine = null;
        _instance = null;
    }

    #endregion // Default Functions


    //-------------------------------
    //-------------------------------
    //-------------------------------
    #region Public Functions

    public static bool InstanceInitialized() { return (Instance != null); }

    public static SocialStatsAvatarManager Instance {
        get {
            // Unity's bool conversion also treats a destroyed component as missing. If no
            // component is found, a notice is logged and null is returned.
            if (!_instance) {
                _instance = FindObjectOfType(typeof(SocialStatsAvatarManager)) as SocialStatsAvatarManager;
                if (!_instance) {
                    AppUtilities.DiscardNoticeJ("There needs to be one active " + "SocialStatsAvatarManager" +
                        " script on a GameObject in your scene.");
                }
            }
            return _instance;
        }
    }

    public bool CanInteract()
    {
        // The panel counts as interactive only once it has faded in almost fully; a missing
        // CanvasGroup gives false.
        return ((null != canvasGroup) && (canvasGroup.alpha > 0.9f));
    }

    public void InitializeSocialStats(int percent)
    {
        currentPercent = percent;
        percentText.SetText(currentPercent.ToString() + "%");
        percentText.text = currentPercent.ToString() + "%";
        levelImage.sprite = AssetsManager.Instance.lobbyDataAsset.GetSocialStatsLevelSprite16(currentPercent);
    }

    public void Show()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        SetupInitialDependencies();

        if (null != showCoroutine)
            return;

        // make sure this is zero/unset
        if ((null != canvasGroup) && (canvasGroup.alpha > 0.01f) &&
            (null == hideCoroutine))
            return;

        if (hideCoroutine != null)
            StopCoroutine(hideCoroutine);
        showCoroutine = StartCoroutine(ShowCoroutine());
    }

    public void Hide()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        SetupInitialDependencies();

        if (hideCoroutine != null)
            return;

        // This mirrors Show: an already transparent panel with no pending show is left alone.
        if ((null != canvasGroup) && (canvasGroup.alpha < 0.01f) && (showCoroutine == null))
            return;

        if (showCoroutine != null)
            StopCoroutine(showCoroutine);
        hideCoroutine = StartCoroutine(HideCoroutine());
    }

    public void ShowInfoPopup()
    {
        // The popup is suppressed while the panel is fully transparent. Without a CanvasGroup it
        // always opens.
        if ((null != canvasGroup) && (canvasGroup.alpha <= 0.001f))
        {
            return;
        }

        string msg = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialavatarmsg");
        // The "XXX" placeholder becomes the percent, so 45 gives "45%". The title key adds the
        // level class of the same percent.
        msg = msg.Replace("XXX", (currentPercent.ToString() + "%"));
        string title = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialachievtitletype" + StepLibrary.ClassifyLevel(currentPercent).ToString());

        CommonUserInterface.Instance.ShowGenericPopup(
			title,
			msg,
			LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"),
			ViewId.popupEnergyHint,
			0f,
			28);
    }

    #endregion // Public Functions

    //-------------------------------------------------
    //  Private
    //-------------------------------------------------
    private void SetupInitialDependencies()
    {
        // The setup runs once, so later Show and Hide calls don't reset the alpha to 0.
        if (isInitialized)
            return;

        isInitialized = true;

        canvasGroup = gameObject.GetComponent<CanvasGroup>();
        if (null != canvasGroup)
        {
            canvasGroup.alpha = 0f;
        }
        animationCanvasGroupAlpha = gameObject.GetComponent<AnimationCanvasGroupAlpha>();
    }

    /// <summary>
    /// SetDirection(false) plays the fade-in, since Hide uses true. The handle stays set for the
    /// whole 120 s, so Show calls during that time are ignored.
    /// </summary>
    IEnumerator ShowCoroutine()
    {
        yield return new WaitForSeconds(0.1f);
        hideCoroutine = null;

        if (null != animationCanvasGroupAlpha)
        {
            animationCanvasGroupAlpha.SetDirection(false);
            animationCanvasGroupAlpha.PlayAnimation(false);
        }

        yield return new WaitForSeconds(120.0f);

        if (null != animationCanvasGroupAlpha)
        {
            animationCanvasGroupAlpha.SetDirection(true);
            animationCanvasGroupAlpha.PlayAnimation(false);
        }

        showCoroutine = null;
    }

    IEnumerator HideCoroutine()
    {
        yield return new WaitForSeconds(0.1f);
        showCoroutine = null;

        // The fade-out is played only if the panel is at least partly visible.
        if ((canvasGroup != null) && (canvasGroup.alpha > 0.0f))
        {
            if (null != animationCanvasGroupAlpha)
            {
                animationCanvasGroupAlpha.SetDirection(true);
                animationCanvasGroupAlpha.PlayAnimation(false);
            }
        }

        // Keeping the handle for one more second makes Hide calls in that second do nothing.
        yield return new WaitForSeconds(1.0f);

        hideCoroutine = null;
    }
}
