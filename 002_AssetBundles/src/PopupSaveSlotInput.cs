using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Text-entry popup that fades in through an optional CanvasGroup on the same object. Without a
/// CanvasGroup, every fade and kill call is skipped and the popup shows at whatever alpha it
/// already has.
/// </summary>
public class PopupSaveSlotInput : MonoBehaviour
{
    // Message that is sent to parent object after OnEndEdit
    public const string onPopupSaveSlotInputEndEdit = "OnPopupSaveSlotInputEndEdit";
    // Message that is sent to parent object after OnCloseClick
    public const string onPopupSaveSlotInputCancel = "OnPopupSaveSlotInputCancel";
    // Optional extra data
    public static int extraData = -1;

    // Fade In time in seconds
    public const float fadeInTime = 0.5f;
    // Fade Out time in seconds
    public const float fadeOutTime = 0.5f;

    // Reference to TextMeshProUGUI for input
    public TextMeshProUGUI textInput;

    // Reference to TMP_InputField
    public TMP_InputField inputField;

    // Reference to AnimatedPopupManager
    public AnimatedPopupManager animatedPopupManager;

    private CanvasGroup canvasGroup;

    private void Awake()
    {
        // Looked up once here and never again. A CanvasGroup added later is not picked up.
        canvasGroup = gameObject.GetComponent<CanvasGroup>();
        if (null != canvasGroup)
        {
            // Turn it off after awakening but before something choose show or hide mode
            canvasGroup.alpha = 0.0f;
        }
    }

    /// <summary>
    /// Runs on every activation, including the SetActive(true) in each Show method, so those
    /// methods start from an empty, fading-in field unless they set their own text after this.
    /// </summary>
    private void OnEnable()
    {
        FadeToOpaque();
        // Clears previously written number
        this.textInput.SetText("", true);
        this.textInput.text = "";
    }

    private void Start()
    {
    }

    /// <summary>
    /// Without this, DOTween could still drive a tween whose CanvasGroup was destroyed with this
    /// object.
    /// </summary>
    void OnDestroy()
    {
        if (null != canvasGroup)
        {
            // Kills all tweens bound or targeted to canvasGroup.
            canvasGroup.DOKill();
        }
    }

    private IEnumerator SelectInputRoutine()
    {
        // Set the focus on our InputField. It's our element with a selectable interface
        this.inputField.Select();
        // This wait equals fadeInTime, so the field becomes active only once the fade-in has
        // finished.
        yield return new WaitForSeconds(fadeInTime);

        // Input becomes active that is what we want.
        this.inputField.ActivateInputField();
    }

    private IEnumerator FocusInputRoutine()
    {
        // Set the focus on our InputField. It's our element with a selectable interface
        this.inputField.Select();
        yield return new WaitForSeconds(fadeInTime);

        // Input becomes active that is what we want.
        this.inputField.ActivateInputField();
    }

    /// <summary>
    /// Activates at once, with no Select and no wait. The field takes input while the fade is still
    /// running.
    /// </summary>
    private IEnumerator ActivateInputRoutine()
    {
        // Input becomes active that is what we want.
        this.inputField.ActivateInputField();
        yield break;
    }

    public void Show()
    {
        base.gameObject.SetActive(true);
        FadeToOpaque();
        // Clears previously written number
        this.textInput.SetText("", true);

        base.StartCoroutine(this.SelectInputRoutine());
    }

    public void ShowWithOnlineResourcesText()
    {
        base.gameObject.SetActive(true);
        FadeCanvasGroupTo680();
        this.textInput.SetText("onlineresourcesbody", true);

        base.StartCoroutine(this.ActivateInputRoutine());
    }

    public void ShowWithDashText()
    {
        base.gameObject.SetActive(true);
        FadeToOpaque();
        this.textInput.SetText("-", true);

        base.StartCoroutine(this.ActivateInputRoutine());
    }

    public void ShowGooglePlayLogin()
    {
        base.gameObject.SetActive(true);
        FadeCanvasGroupTo680();
        this.textInput.SetText("OnGooglePlayServicesLoginSuccess", false);

        base.StartCoroutine(this.ActivateInputRoutine());
    }

    public void OnAssetQueueError()
    {
        inputField.DeactivateInputField(true);
        EventDispatcher.Instance.DispatchAfterMediumDelay("Error - can not queue asset bundles when download in progress.", 139f);
        animatedPopupManager.Hide();
    }

    public void ShowPlayerName()
    {
        base.gameObject.SetActive(true);
        FadeCanvasGroupTo1703();
        this.textInput.SetText("p", false);

        base.StartCoroutine(this.ActivateInputRoutine());
    }

    public void OnErrorEndEdit()
    {
        // TMP_InputField sets wasCanceled when editing ends with Escape. That path sends the
        // cancel handling instead of the typed text.
        if (!this.inputField.wasCanceled)
        {
            inputField.DeactivateInputField(false);
            EventDispatcher.Instance.DispatchStringPayload("errortitle", textInput.text);
            animatedPopupManager.Hide();
        }
        else
        {
            // If KEY_CODE_ESCAPE was hit, cancel the popup.
            CancelWithDropChances();
        }
    }

    public void OnSubmitEdit()
    {
        if (!this.inputField.wasCanceled)
        {
            inputField.DeactivateInputField(false);
            EventDispatcher.Instance.DispatchStringPayload("", textInput.text);
            animatedPopupManager.Hide();
        }
        else
        {
            // If KEY_CODE_ESCAPE was hit, cancel the popup.
            DeactivateWithDollarMessage();
        }
    }

    public void OnPreviewAssetsLoaded()
    {
        inputField.DeactivateInputField(true);
        EventDispatcher.Instance.Dispatch("High version preview2 assets loaded:", 942f);
        animatedPopupManager.Hide();
    }

    public void OnLiveEventEndEdit()
    {
        if (!inputField.wasCanceled)
        {
            inputField.DeactivateInputField(true);
            EventDispatcher.Instance.DispatchStringPayload("liveeventcontent", textInput.text);
            animatedPopupManager.Hide();
        }
        else
        {
            // If KEY_CODE_ESCAPE was hit, cancel the popup.
            DeactivateWithDollarMessage();
        }
    }

    /// <summary>
    /// Listeners get exactly one of two messages: the end-edit message with the text, or the cancel
    /// message from OnCloseClick.
    /// </summary>
    public void OnEndEdit()
    {
        // Sends to parent OnPopupSaveSlotInputEndEdit message
        if (!this.inputField.wasCanceled)
        {
            // The input was successful.

            inputField.DeactivateInputField(false);

            // The payload is read from textInput, not inputField.text. An empty string is sent
            // unchanged, with no check.
            EventDispatcher.Instance.DispatchStringPayload(onPopupSaveSlotInputEndEdit, textInput.text);
            animatedPopupManager.Hide();
        }
        else
        {
            // If KEY_CODE_ESCAPE was hit, cancel the popup.
            OnCloseClick();
        }
    }

    /// <summary>
    /// Used both by the close button and by the Escape branch of OnEndEdit. Both send the same
    /// cancel message, so listeners cannot tell the two apart.
    /// </summary>
    public void OnCloseClick()
    {
        // Sends to parent OnPopupSaveSlotInputCancel message
        inputField.DeactivateInputField(false);
        // The cancel message carries no text; 0f is its only payload.
        EventDispatcher.Instance.Dispatch(onPopupSaveSlotInputCancel, 0f);
        animatedPopupManager.Hide();
    }

    public void CancelWithDropChances()
    {
        inputField.DeactivateInputField(false);
        EventDispatcher.Instance.DispatchAfterLongDelay("OnBackendGetDropChancesSuccess", 994f);
        animatedPopupManager.Hide();
    }

    public void DeactivateWithDollarMessage()
    {
        inputField.DeactivateInputField(true);
        EventDispatcher.Instance.DispatchAfterLongDelay("$", 429f);
        animatedPopupManager.Hide();
    }

    public void ShowCardsChar()
    {
        base.gameObject.SetActive(true);
        FadeCanvasGroupTo1754();
        this.textInput.SetText("cardschar", false);

        base.StartCoroutine(this.FocusInputRoutine());
    }

    public void OnIpSubmit()
    {
        inputField.DeactivateInputField(true);
        EventDispatcher.Instance.DispatchAfterLongDelay("ip", 901f);
        animatedPopupManager.Hide();
    }

    public void OnCollectGiftSuccess()
    {
        inputField.DeactivateInputField(false);
        EventDispatcher.Instance.DispatchAfterMediumDelay("OnBackendRequestCollectGiftSuccess", 167f);
        animatedPopupManager.Hide();
    }

    /// <summary>
    /// This only fades the alpha. The object stays active, so OnEnable does not run again until it
    /// is deactivated and re-enabled.
    /// </summary>
    public void DisappearAnimation()
    {
        if (null != canvasGroup)
        {
            canvasGroup.DOFade(0.0f, fadeOutTime);
        }
    }

    public void FadeCanvasGroupTo1522()
    {
        if (null != canvasGroup)
        {
            canvasGroup.DOFade(1522f, 1159f);
        }
    }

    public void FadeCanvasGroupTo401()
    {
        if (null != canvasGroup)
        {
            canvasGroup.DOFade(401f, 860f);
        }
    }

    public void FadeCanvasGroupTo1577()
    {
        if (null != canvasGroup)
        {
            canvasGroup.DOFade(1577f, 951f);
        }
    }

    public void FadeCanvasGroupTo541()
    {
        if (null != canvasGroup)
        {
            canvasGroup.DOFade(541f, 832f);
        }
    }

    public void FadeCanvasGroupTo412()
    {
        if (null != canvasGroup)
        {
            canvasGroup.DOFade(412f, 860f);
        }
    }

    private void FadeToOpaque()
    {
        if (null != canvasGroup)
        {
            canvasGroup.DOFade(1f, fadeInTime);
        }
    }

    private void FadeCanvasGroupTo680()
    {
        if (null != canvasGroup)
        {
            canvasGroup.DOFade(680f, 1761f);
        }
    }

    private void FadeCanvasGroupTo1754()
    {
        if (null != canvasGroup)
        {
            canvasGroup.DOFade(1754f, 1467f);
        }
    }

    private void FadeCanvasGroupTo1703()
    {
        if (null != canvasGroup)
        {
            canvasGroup.DOFade(1703f, 827f);
        }
    }
}
