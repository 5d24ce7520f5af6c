/*
 * Runs a text-entry popup. Show stores an integer flag, fades in the optional CanvasGroup, clears
 * the text and focuses the field once the fade-in time has passed. Ending the edit dispatches the
 * text through EventDispatcher. A canceled edit instead takes the close-button path, which
 * dispatches a cancel event with 0f. Either way the popup is then hidden through
 * animatedPopupManager.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class PopupProfileMessageInput : MonoBehaviour
{
    public const string onPopupProfileMessageInputEndEdit = "OnPopupProfileMessageInputEndEdit";
    public const string onPopupProfileMessageInputCancel = "OnPopupProfileMessageInputCancel";

    public const float fadeInTime = 0.5f;

    public const float fadeOutTime = 0.5f;
    public TextMeshProUGUI textInput;
    public TMP_InputField inputField;
    //Variables set in inspector
    public AnimatedPopupManager animatedPopupManager;
    //Private variables
    private CanvasGroup _canvasGroup;
    /// <summary>
    /// Set by Show and only read back through GetFlag.
    /// </summary>
    private int flag;

    private IEnumerator DelayedSelect()
    {
        inputField.Select();
        // Typing is activated only after the 0.5 s fade-in has elapsed.
        yield return new WaitForSeconds(fadeInTime);
        inputField.ActivateInputField();
    }

    public void OnCloseClick()
    {
        inputField.DeactivateInputField();
        EventDispatcher.Instance.Dispatch(onPopupProfileMessageInputCancel, 0f);
        animatedPopupManager.Hide();
    }

    public void OnEndEdit()
    {
        if (!inputField.wasCanceled)
        {
            inputField.DeactivateInputField();
            EventDispatcher.Instance.DispatchStringPayload(onPopupProfileMessageInputEndEdit, textInput.text);
            animatedPopupManager.Hide();
        }
        else
        {
            OnCloseClick();
        }
    }

    public void Show(int flag)
    {
        this.flag = flag;
        // If the object was inactive, this runs OnEnable, which also starts a fade-in and clears
        // the text before the lines below repeat both.
        gameObject.SetActive(true);
        GradualAppearanceSimple();
        textInput.SetText("");
        StartCoroutine(DelayedSelect());
    }

    //Getters

    public int GetFlag()
    {
        return flag;
    }

    public void DisappearAnimation()
    {
        if (null != _canvasGroup)
        {
            _canvasGroup.DOFade(0f, fadeOutTime);
        }
    }

    private void Awake()
    {
        _canvasGroup = gameObject.GetComponent<CanvasGroup>();

        if (null != _canvasGroup)
        {
            // Starting at alpha 0 makes the first fade-in go from fully transparent to opaque.
            _canvasGroup.alpha = 0;
        }
    }

    private void Start()
    {
    }

    private void OnEnable()
    {
        GradualAppearanceSimple();
        textInput.SetText("");
        textInput.text = "";
    }

    private void GradualAppearanceSimple()
    {
        if (null != _canvasGroup)
        {
            _canvasGroup.DOFade(1f, fadeInTime);
        }
    }

    private void OnDestroy()
    {
        if (null != _canvasGroup)
        {
            // Kills any fade tween still running on the CanvasGroup.
            _canvasGroup.DOKill();
        }
    }
}
