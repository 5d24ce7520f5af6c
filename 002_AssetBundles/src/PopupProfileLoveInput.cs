/*
 * Drives a text-entry popup. Each show method activates the object, starts a CanvasGroup alpha
 * tween and clears or presets the visible text, then a coroutine focuses the input field. The
 * end-edit and report methods deactivate the field and send either the typed text or a numeric
 * payload through EventDispatcher under a string event name. They then ask the
 * AnimatedPopupManager to hide the popup. The CanvasGroup is optional, and every fade checks it
 * for null first.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public class PopupProfileLoveInput : MonoBehaviour
{
    /// <summary>
    /// Event names sent on a confirmed edit and on cancel; listeners must match these strings
    /// exactly.
    /// </summary>
    public const string onPopupProfileLoveInputEndEdit = "OnPopupProfileLoveInputEndEdit";
    public const string onPopupProfileLoveInputCancel = "OnPopupProfileLoveInputCancel";

    public TextMeshProUGUI textInput;
    public TMP_InputField inputField;
    public AnimatedPopupManager animatedPopupManager;
    /// <summary>
    /// Serves both as the fade-in tween length and as the delay in WaitTime, so the field is
    /// activated just as the 0.5 s fade ends.
    /// </summary>
    public const float fadeInTime = 0.5f;
    public const float fadeOutTime = 0.5f;

    /// <summary>
    /// Cached in Awake. It stays null when the object has no CanvasGroup, and then every fade is
    /// skipped.
    /// </summary>
    private CanvasGroup _canvasGroup;

    private void Awake()
    {
        _canvasGroup = this.gameObject.GetComponent<CanvasGroup>();
        if (null != this._canvasGroup)
        {
            // Starting at alpha 0 makes the first fade-in run up from fully transparent.
            this._canvasGroup.alpha = 0.0f;
        }
    }
    private void Start() { }
    private void OnEnable()
    {
        // Runs on each activation. When the object was inactive, SetActive(true) in the show
        // methods already runs this fade and clear before their own calls repeat them.
        this.ResetVisual();
        this.textInput.SetText("", true);
        this.textInput.text = "";
    }
    private void OnDestroy()
    {
        if (null != this._canvasGroup)
        {
            // Kills the tweens targeting the canvas group so a running fade does not touch it
            // after destruction.
            this._canvasGroup.DOKill();
        }
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
        this.ResetVisual();
        this.textInput.SetText("", true);
        StartCoroutine(WaitTime());
    }

    public void OpenPopupWithInputFocus()
    {
        this.gameObject.SetActive(true);
        this.FadeForInputFocus();
        this.textInput.SetText("", true);
        StartCoroutine(WaitTime());
    }
    public void ShowRejectPopup()
    {
        this.gameObject.SetActive(true);
        this.FadeForReject();
        this.textInput.SetText("OnFriendsPopupManagerRejectClick", false);
        // Unlike Show, this focuses the field at once instead of waiting out the fade.
        StartCoroutine(ActivateInputRoutine());
    }
    public void ShowExitSyncPopup()
    {
        this.gameObject.SetActive(true);
        this.FadeForExitSync();
        this.textInput.SetText("OnSceneLobbyManagerExitSyncSuccess", false);
        StartCoroutine(WaitTime());
    }
    public void HideWithAchText()
    {
        this.gameObject.SetActive(false);
        this.FadeForInputFocus();
        this.textInput.SetText("ach", true);
        StartCoroutine(WaitTime());
    }
    public void HideAndReportDone()
    {
        this.gameObject.SetActive(false);
        this.FadeForExitSync();
        this.textInput.SetText("myprreportdonebody", false);
        StartCoroutine(WaitTime());
    }
    public void HideWithAnthologyText()
    {
        this.gameObject.SetActive(false);
        this.FadeForAnthology();
        this.textInput.SetText("anthology", false);
        StartCoroutine(ActivateInputRoutine());
    }

    private IEnumerator WaitTime()
    {
        // Selection happens immediately, but activation waits fadeInTime in scaled game time, so
        // with Time.timeScale at 0 the wait never finishes.
        this.inputField.Select();
        yield return new WaitForSeconds(fadeInTime);
        this.inputField.ActivateInputField();
    }
    private IEnumerator ActivateInputRoutine()
    {
        // Activates in the first coroutine step with no delay, then ends.
        this.inputField.ActivateInputField();
        yield break;
    }
    public void OnEndEdit()
    {
        // wasCanceled tells a submitted edit from a cancelled one. A cancelled edit goes to
        // OnCloseClick, so listeners get the cancel event instead of the text.
        if (false == this.inputField.wasCanceled)
        {
            this.inputField.DeactivateInputField(false);
            // Sends the visible TextMeshProUGUI text, not inputField.text.
            EventDispatcher.Instance.DispatchStringPayload(onPopupProfileLoveInputEndEdit, this.textInput.text);
            this.animatedPopupManager.Hide();
        }
        else
        {
            this.OnCloseClick();
        }
    }

    /// <summary>
    /// Same confirm-or-fallback shape as OnEndEdit with a different event name. A cancelled edit
    /// goes to ReportScaleFailure instead.
    /// </summary>
    public void ConfirmSfxItemReceived()
    {
        if (false == this.inputField.wasCanceled)
        {
            this.inputField.DeactivateInputField(true);
            EventDispatcher.Instance.DispatchStringPayload("sfxitemreceived", this.textInput.text);
            this.animatedPopupManager.Hide();
        }
        else
        {
            this.ReportScaleFailure();
        }
    }
    /// <summary>
    /// Same pattern again; here the cancel fallback is ReportCountFormatError.
    /// </summary>
    public void ConfirmNotificationSent()
    {
        if (false == this.inputField.wasCanceled)
        {
            this.inputField.DeactivateInputField(false);
            EventDispatcher.Instance.DispatchStringPayload("mypnotif0", this.textInput.text);
            this.animatedPopupManager.Hide();
        }
        else
        {
            this.ReportCountFormatError();
        }
    }
    /// <summary>
    /// Uses DispatchWithString rather than DispatchStringPayload. Cancel falls back to
    /// OnCloseClick, as in OnEndEdit.
    /// </summary>
    public void SubmitEnabledState()
    {
        if (false == this.inputField.wasCanceled)
        {
            this.inputField.DeactivateInputField(true);
            EventDispatcher.Instance.DispatchWithString("LGBTQ: Enabled", this.textInput.text);
            this.animatedPopupManager.Hide();
        }
        else
        {
            this.OnCloseClick();
        }
    }
    /// <summary>
    /// Runs without a wasCanceled check and sends a fixed float payload rather than the typed text;
    /// the report methods below do the same.
    /// </summary>
    public void ConfirmRequestSent()
    {
        this.inputField.DeactivateInputField(false);
        EventDispatcher.Instance.Dispatch("OnBackendRequestSendMessageSuccess", 1228f);
        this.animatedPopupManager.Hide();
    }

    public void ReportParseFailure()
    {
        this.inputField.DeactivateInputField(true);
        EventDispatcher.Instance.Dispatch("Could not parse string container json:", 879f);
        this.animatedPopupManager.Hide();
    }
    public void ReportStepMissing()
    {
        this.inputField.DeactivateInputField(true);
        // Goes through DispatchAfterMediumDelay instead of Dispatch, yet the popup is hidden at
        // once, without waiting for that delay.
        EventDispatcher.Instance.DispatchAfterMediumDelay("DialogNonPlayerCharacterManager.InputDataIsValid() - step is null.", 84f);
        this.animatedPopupManager.Hide();
    }
    public void ReportCountFormatError()
    {
        this.inputField.DeactivateInputField(true);
        EventDispatcher.Instance.DispatchAfterMediumDelay("0.##M", 959f);
        this.animatedPopupManager.Hide();
    }

    public void OnCloseClick()
    {
        this.inputField.DeactivateInputField(false);
        // Sends the cancel event with a 0 payload and never includes the typed text.
        EventDispatcher.Instance.Dispatch(onPopupProfileLoveInputCancel, 0f);
        this.animatedPopupManager.Hide();
    }
    public void ReportScaleFailure()
    {
        this.inputField.DeactivateInputField(false);
        // Uses the long-delay dispatch, while the popup still hides immediately.
        EventDispatcher.Instance.DispatchAfterLongDelay(" scale to object ", 23f);
        this.animatedPopupManager.Hide();
    }

    /// <summary>
    /// Fades alpha to 0 over fadeOutTime but leaves the object active and does not hide it through
    /// the popup manager.
    /// </summary>
    public void DisappearAnimation()
    {
        // Fade out.
        if (null != this._canvasGroup)
        {
            this._canvasGroup.DOFade(0.0f, PopupProfileLoveInput.fadeOutTime);
        }
    }
    /// <summary>
    /// This fade and the ones after it use literal targets and durations instead of the class
    /// constants used by ResetVisual and DisappearAnimation.
    /// </summary>
    public void FadeToTarget()
    {
        if (null != this._canvasGroup)
        {
            this._canvasGroup.DOFade(1382f, 949f);
        }
    }
    public void FadeCanvasSlowAlpha()
    {
        if (null != this._canvasGroup)
        {
            this._canvasGroup.DOFade(1336f, 35f);
        }
    }
    public void FadeCanvasRapid()
    {
        if (null != this._canvasGroup)
        {
            this._canvasGroup.DOFade(1241f, 181f);
        }
    }

    /// <summary>
    /// Restores full opacity over fadeInTime and is shared by OnEnable and Show.
    /// </summary>
    private void ResetVisual()
    {
        // Fade in
        if (null != this._canvasGroup)
        {
            this._canvasGroup.DOFade(1.0f, PopupProfileLoveInput.fadeInTime);
        }
    }
    private void FadeForInputFocus()
    {
        if (null != this._canvasGroup)
        {
            this._canvasGroup.DOFade(332f, 1694f);
        }
    }
    private void FadeForReject()
    {
        if (null != this._canvasGroup)
        {
            this._canvasGroup.DOFade(1913f, 674f);
        }
    }
    private void FadeForExitSync()
    {
        if (null != this._canvasGroup)
        {
            this._canvasGroup.DOFade(1034f, 785f);
        }
    }
    private void FadeForAnthology()
    {
        if (null != this._canvasGroup)
        {
            this._canvasGroup.DOFade(893f, 846f);
        }
    }
}
