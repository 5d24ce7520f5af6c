/*
 * Drives a nickname entry popup: showing or enabling it fades a CanvasGroup in, clears the text,
 * selects the input field and activates it once the fade-in time has passed. Ending the edit
 * either broadcasts the typed text through the event dispatcher or, if the edit was canceled,
 * broadcasts a cancel event. Both paths deactivate the field and ask the animated popup manager to
 * hide. Awake caches the CanvasGroup and makes it transparent, and fades only run when that
 * component exists.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupProfileNicknameInput : MonoBehaviour
{
    #region Private Methods

    private void Start()
    {
    }

    #endregion




    #region Public

    public const string onPopupProfileNicknameInputEndEdit = "OnPopupProfileNicknameInputEndEdit";
    public const string onPopupProfileNicknameInputCancel = "OnPopupProfileNicknameInputCancel";

    public const float fadeInTime = 0.5f;
    public const float fadeOutTime = 0.5f;

    public TextMeshProUGUI textInput;
    public TMP_InputField inputField;
    public AnimatedPopupManager animatedPopupManager;

    public void Show()
    {
        gameObject.SetActive(true);
        FadeIn();
        textInput.SetText("", true);
        StartCoroutine(SelectAndActivateInput());
    }

    public void OnEndEdit()
    {
        // wasCanceled is set when the user cancels editing (for example with Escape), so a cancel
        // takes the same path as the close button instead of submitting.
        if (!inputField.wasCanceled) {
            inputField.DeactivateInputField();
            EventDispatcher.Instance.DispatchStringPayload(onPopupProfileNicknameInputEndEdit, textInput.text);
            animatedPopupManager.Hide();
        }
        else {
            OnCloseClick();
        }
    }

    public void OnCloseClick()
    {
        inputField.DeactivateInputField();
        // The cancel event carries a float payload of 0, unlike the string payload sent on submit.
        EventDispatcher.Instance.Dispatch(onPopupProfileNicknameInputCancel, 0f);
        animatedPopupManager.Hide();
    }

    public void DisappearAnimation()
    {
        // This only fades alpha to 0; the GameObject stays active.
        if (null != _CanvasGroup) {
            _CanvasGroup.DOFade(0f, fadeOutTime);
        }
    }


    #endregion

    CanvasGroup _CanvasGroup;

    private void OnEnable()
    {
        FadeIn();
        textInput.SetText("", true);
        textInput.text = "";
    }

    private void FadeIn()
    {
        if (null != _CanvasGroup) {
            _CanvasGroup.DOFade(1f, fadeInTime);
        }
    }

    void Awake()
    {
        _CanvasGroup = gameObject.GetComponent<CanvasGroup>();

        if (null != _CanvasGroup) {
            // Starting at alpha 0 makes the first FadeIn run from fully transparent to opaque over
            // 0.5 seconds.
            _CanvasGroup.alpha = 0f;
        }
    }

    private void OnDestroy()
    {
        if (null != _CanvasGroup) {
            // Kills any fade still running so the tween never touches a destroyed CanvasGroup.
            DG.Tweening.ShortcutExtensions.DOKill(_CanvasGroup);
        }
    }

    IEnumerator SelectAndActivateInput()
    {
        inputField.Select();
        // Waiting the same 0.5 seconds as the fade-in means editing only starts once the popup is
        // fully visible.
        yield return new WaitForSeconds(fadeInTime);
        inputField.ActivateInputField();
    }
}
