/*
 * Password entry popup: a CanvasGroup fades it in, its input field is focused, and on submit or
 * cancel it dispatches a named event through EventDispatcher and asks the AnimatedPopupManager to
 * hide it. Show activates the object, which also runs OnEnable, so both paths fade in and clear
 * the text.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using System.Collections;
using UnityEngine.UI;

public class PopupPasswordInput : MonoBehaviour
{
	public const string onPopupPasswordInputEndEdit    = "OnPopupPasswordInputEndEdit";
	public const string onPopupPasswordInputCancel     = "OnPopupPasswordInputCancel";

	public const float fadeInTime = 0.5f;
	public const float fadeOutTime = 0.5f;
	public TextMeshProUGUI textInput;
	public TMP_InputField inputField;
	public AnimatedPopupManager animatedPopupManager;

	private CanvasGroup mCanvasGroup;

	void Awake()
	{
		// Alpha starts at 0 so the fade-in is visible; without a CanvasGroup no fading happens.
		mCanvasGroup = gameObject.GetComponent<CanvasGroup>();
		if (null != mCanvasGroup)
		{
			mCanvasGroup.alpha = 0;
		}
	}

	void Start()
	{
	}

	private void OnDestroy()
	{
		// Killing without completing leaves tweens from running against a destroyed group.
		if (null != mCanvasGroup)
		{
			// stop the animation
			mCanvasGroup.DOKill(false);
		}
	}


	private void OnEnable()
	{
		// Show
		FadeIn();
		textInput.SetText("");
		textInput.text = "";
	}


	// Show (fade in)
	public void Show()
	{
		gameObject.SetActive(true);
		FadeIn();
		textInput.SetText("");
		StartCoroutine(FocusInputRoutine());
	}


	public void OnCloseClick()
	{
		inputField.DeactivateInputField(false);
		EventDispatcher.Instance.Dispatch(onPopupPasswordInputCancel, 0f);
		animatedPopupManager.Hide();
	}


	public void OnEndEdit()
	{
		// A cancelled edit goes to OnCloseClick, sending the cancel event instead of the text.
		if (false == inputField.wasCanceled)
		{
			inputField.DeactivateInputField(false);
			EventDispatcher.Instance.DispatchStringPayload(onPopupPasswordInputEndEdit, textInput.text);
			animatedPopupManager.Hide();
		}
		else
		{
			OnCloseClick();
		}
	}

	IEnumerator FocusInputRoutine()
	{
		inputField.Select();
		// Typing is enabled only after fadeInTime (0.5 s), once the popup is fully shown.
		yield return new WaitForSeconds(fadeInTime);
		inputField.ActivateInputField();
	}

	private void FadeIn()
	{
		if (null != mCanvasGroup)
		{
			// ANIM 1 : Fade in
			mCanvasGroup.DOFade(1f, fadeInTime);
		}
	}

	// DisappearAnimation
	public void DisappearAnimation()
	{
		if (null != mCanvasGroup)
		{
			// ANIM 1 : Fade out 
			mCanvasGroup.DOFade(0f, fadeOutTime);
		}
	}
}
