/*
 * Runs a text-entry popup that fades in through a CanvasGroup with DOTween, clears its text each
 * time it appears and focuses the TMP input field. When editing ends, a submit deactivates the
 * field, broadcasts the text through EventDispatcher and asks AnimatedPopupManager to hide. A
 * cancel routes to OnCloseClick, which raises the cancel event instead. The CanvasGroup is cached
 * in Awake and shared by every fade method.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class PopupProfileSaveCutsceneInput : MonoBehaviour
{
    public TextMeshProUGUI textInput;
    public const string onPopupProfileSaveCutsceneInputEndEdit = "OnPopupProfileSaveCutsceneInputEndEdit";
    public const string onPopupProfileSaveCutsceneInputCancel = "OnPopupProfileSaveCutsceneInputCancel";

    /// <summary>
    /// Durations in seconds; fadeInTime also sets how long the field waits before activation.
    /// </summary>
    public const float fadeInTime = 0.5f;
    public const float fadeOutTime = 0.5f;

    public TMP_InputField inputField;
    public AnimatedPopupManager animatedPopupManager;
    /// <summary>
    /// May be absent; every fade checks it for null first.
    /// </summary>
    private CanvasGroup canvasGroup;

    void Awake()
    {
        canvasGroup = gameObject.GetComponent<CanvasGroup>();
        if (null != canvasGroup)
        {
            // Starts invisible so the first fade-in runs from zero.
            canvasGroup.alpha = 0.0f;
        }
    }

    /// <summary>
    /// Show activates the object, so this runs too, and the fade and clearing happen alongside
    /// Show's own calls.
    /// </summary>
    private void OnEnable()
    {
        AppearAnimation();
        textInput.SetText("", true);
        textInput.text = "";
        inputField.text = "";
    }

    private void Start()
    {        
    }

    public void Show()
    {
        gameObject.SetActive(true);
        AppearAnimation();
        textInput.SetText("", true);
        inputField.text = "";
        StartCoroutine(MirrorCoroutineCode());
    }

    public void HidePopup()
    {
        gameObject.SetActive(false);
        AppearAnimation();
        textInput.SetText("ok", false);
        inputField.text = "";
        StartCoroutine(ActivateInputCoroutine());
    }

    public void OnEndEdit()
    {
        // wasCanceled separates a cancel from a submit. The payload is the display text, not
        // inputField.text.
        if (!inputField.wasCanceled)
        {
            inputField.DeactivateInputField();

            // Broadcast whenever a name was typed
            EventDispatcher.Instance.DispatchStringPayload(onPopupProfileSaveCutsceneInputEndEdit, textInput.text);
            animatedPopupManager.Hide();
        }
        else
        {
            OnCloseClick();
        }
    }

    public void SubmitNewUserRequest()
    {
        if (!inputField.wasCanceled)
        {
            inputField.DeactivateInputField();
            EventDispatcher.Instance.DispatchWithString("newuseraddrequest2", textInput.text);
            animatedPopupManager.Hide();
        }
        else
        {
            OnCloseClick();
        }
    }

    public void SubmitEditedValue()
    {
        // Reverses the branch order of OnEndEdit and passes true to DeactivateInputField, which
        // also clears the selection.
        if (inputField.wasCanceled)
        {
            OnCloseClick();
        }
        else
        {
            inputField.DeactivateInputField(true);
            EventDispatcher.Instance.DispatchWithString(") for ", textInput.text);
            animatedPopupManager.Hide();
        }
    }

    public void ConfirmAndHide()
    {
        // Has no cancel check, so it always dispatches and hides.
        inputField.DeactivateInputField(true);
        EventDispatcher.Instance.Dispatch("</i>", 1497f);
        animatedPopupManager.Hide();
    }

    public void OnCloseClick()
    {
        inputField.DeactivateInputField();
        // The cancel event carries a payload of 0.
        EventDispatcher.Instance.Dispatch(onPopupProfileSaveCutsceneInputCancel, 0.0f);
        animatedPopupManager.Hide();
    }

    IEnumerator MirrorCoroutineCode()
    {
        // Selects at once but waits one fade-in before activating, so the caret appears once the
        // popup is visible.
        inputField.Select();
        yield return new WaitForSeconds(fadeInTime);
        inputField.ActivateInputField();
    }

    IEnumerator ActivateInputCoroutine()
    {
        // Activates immediately; yield break ends the coroutine at once.
        inputField.ActivateInputField();
        yield break;
    }

    public void DisappearAnimation()
    {
        if (null != canvasGroup)
        {
            // Only fades; the GameObject stays active.
            canvasGroup.DOFade(0.0f, fadeOutTime);
        }
    }

    private void AppearAnimation()
    {
        if (null != canvasGroup)
        {
            canvasGroup.DOFade(1.0f, fadeInTime);
        }
    }

    public void FadeCanvasWithCustomDuration()
    {
        if (null != canvasGroup)
        {
            canvasGroup.DOFade(1131f, 723f);
        }
    }

    public void FadeCanvasPartially()
    {
        if (null != canvasGroup)
        {
            canvasGroup.DOFade(553f, 662f);
        }
    }

    public void FadeCanvasSlowly()
    {
        if (null != canvasGroup)
        {
            canvasGroup.DOFade(668f, 1596f);
        }
    }

    private void OnDestroy()
    {
        if (null != canvasGroup)
        {
            // Stops tweens on the CanvasGroup so none keep running against a destroyed component.
            canvasGroup.DOKill();
        }
    }
}
