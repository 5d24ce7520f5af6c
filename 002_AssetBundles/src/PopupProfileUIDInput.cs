/*
 * A popup that collects one line of text and reports it through EventDispatcher, fading its
 * CanvasGroup in and out with DOTween. Show stores a mode flag, picks a localized title from it,
 * activates the object and starts a coroutine that focuses the input field once the fade-in ends.
 * Finishing an edit dispatches the typed text, while Escape or the close button dispatches a
 * cancel event; either way the popup hides through the animated popup manager. Callers read the
 * mode back with GetFlag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;

public class PopupProfileUIDInput : MonoBehaviour
{
    public const string onPopupProfileUIDInputEndEdit = "OnPopupProfileUIDInputEndEdit";
    public const string onPopupProfileUIDInputCancel = "OnPopupProfileUIDInputCancel";
    public const float fadeInTime = 0.5f;
    public const float fadeOutTime = 0.5f;

    public TextMeshProUGUI textTitle;
    public TextMeshProUGUI textInput;
    public TMP_InputField inputField;

    public AnimatedPopupManager animatedPopupManager;

    private CanvasGroup canvasGroup;
    /// <summary>
    /// Mode set by Show: 0, 1 and 2 each select their own title key, and any other value takes the
    /// final else branch.
    /// </summary>
    private int flag;

    public int GetFlag()
    {
        return flag;
    }

    void Awake()
    {
        canvasGroup = gameObject.GetComponent<CanvasGroup>();
        if (null != canvasGroup)
        {
            // Starts fully transparent so the first FadeIn animates up from zero.
            canvasGroup.alpha = 0f;
        }
    }

    void Start()
    {
    }

    void OnEnable()
    {
        // When Show activates an inactive object, OnEnable runs inside SetActive, so this fade
        // starts before Show calls FadeIn again.
        FadeIn();
        textInput.SetText("", true);
        textInput.text = "";
    }

    void OnDestroy()
    {
        if (null != canvasGroup)
        {
            // Passing false kills running fades without jumping them to their end values, so no
            // tween keeps driving the group after destruction.
            canvasGroup.DOKill(false);
        }
    }

    private void FadeIn()
    {
        if (null != canvasGroup)
        {
            canvasGroup.DOFade(1f, fadeInTime);
        }
    }

    public void DisappearAnimation()
    {
        if (null != canvasGroup)
        {
            canvasGroup.DOFade(0f, fadeOutTime);
        }
    }

    public void Show(int theFlag)
    {
        flag = theFlag;
        gameObject.SetActive(true);
        FadeIn();
        textInput.SetText("", true);

        if (flag == 0)
        {
            textTitle.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialrequestsearchuid"), true);
            textTitle.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialrequestsearchuid");
        }
        else if (flag == 1)
        {
            textTitle.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("sendcardbyuserid"), true);
            textTitle.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("sendcardbyuserid");
        }
        else if (flag == 2)
        {
            textTitle.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialrequestsearchnick"), true);
            textTitle.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialrequestsearchnick");
        }
        else
        {
            textTitle.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("sendcardbynick"), true);
            textTitle.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("sendcardbynick");
        }

        StartCoroutine(DelayedStart());
    }

    public void OnCloseClick()
    {
        inputField.DeactivateInputField();
        // The cancel event carries 0f as its payload.
        EventDispatcher.Instance.Dispatch(onPopupProfileUIDInputCancel, 0f);
        animatedPopupManager.Hide();
    }

    public void OnEndEdit()
    {
        // wasCanceled is set when editing ends through Escape, so that path goes to OnCloseClick
        // and sends the cancel event instead of the text.
        if (!inputField.wasCanceled)
        {
            inputField.DeactivateInputField();
            // The payload is read from the textInput label, not from inputField.text.
            EventDispatcher.Instance.DispatchStringPayload(onPopupProfileUIDInputEndEdit, textInput.text);
            animatedPopupManager.Hide();
        }
        else
        {
            OnCloseClick();
        }
    }

    private System.Collections.IEnumerator DelayedStart()
    {
        inputField.Select();
        // The field is selected at once, but activation waits fadeInTime, 0.5 seconds, the same
        // length as the fade-in.
        yield return new WaitForSeconds(fadeInTime);
        inputField.ActivateInputField();
    }
}
