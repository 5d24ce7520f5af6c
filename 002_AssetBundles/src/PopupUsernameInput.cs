/*
 * Shows a username entry popup: it fades its CanvasGroup in, clears the text, selects the TMP
 * input field and activates it once the fade time has passed. When editing ends, it dispatches the
 * typed text, or a cancel event if editing was canceled, through EventDispatcher. It then asks
 * AnimatedPopupManager to hide the popup.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class PopupUsernameInput : MonoBehaviour {
	public const string onPopupUsernameInputEndEdit = "OnPopupUsernameInputEndEdit";
	public const string onPopupUsernameInputCancel = "OnPopupUsernameInputCancel";

	public const float fadeInTime = 0.5f;
	public const float fadeOutTime = 0.5f;

	public TextMeshProUGUI textInput;
	public TMP_InputField inputField;
	public AnimatedPopupManager animatedPopupManager;

	private CanvasGroup popupCanvasGroup;

	private void Awake () {
		// Alpha starts at 0 so the first fade-in starts from invisible; without a CanvasGroup
		// every fade is skipped.
		this.popupCanvasGroup = this.gameObject.GetComponent<CanvasGroup>();

		if (null != this.popupCanvasGroup) {
			this.popupCanvasGroup.alpha = 0f;
		}
	}

	public void Show () {
		// If the object was inactive, SetActive triggers OnEnable, so the fade and text clearing
		// run twice.
		this.gameObject.SetActive (true);
		FadeIn ();

		this.textInput.SetText("", true);

		StartCoroutine(SelectAndActivateInput());
	}

	IEnumerator SelectAndActivateInput()
	{
		this.inputField.Select();

		// wait for animation to end
		yield return new WaitForSeconds(PopupUsernameInput.fadeInTime);

		this.inputField.ActivateInputField();
	}

	public void OnEndEdit()
	{
		if (!this.inputField.wasCanceled)
		{
			this.inputField.DeactivateInputField(false);

			EventDispatcher.Instance.DispatchStringPayload(PopupUsernameInput.onPopupUsernameInputEndEdit, this.textInput.text);
			this.animatedPopupManager.Hide();
		}
		else
		{
			// A canceled edit takes the cancel path, so the text is not dispatched.
			OnCloseClick();
		}
	}
	
	public void OnCloseClick()
	{
		this.inputField.DeactivateInputField(false);

		// The cancel event carries 0f instead of text.
		EventDispatcher.Instance.Dispatch(PopupUsernameInput.onPopupUsernameInputCancel, 0f);
		this.animatedPopupManager.Hide();
	}

	private void FadeIn()
	{
		if (null != this.popupCanvasGroup)
		{
			this.popupCanvasGroup.DOFade(1.0f, PopupUsernameInput.fadeInTime);
		}
	}
	
	public void DisappearAnimation()
	{
		if (null != this.popupCanvasGroup)
		{
			this.popupCanvasGroup.DOFade(0.0f, PopupUsernameInput.fadeOutTime);
		}
	}

	void OnEnable()
	{
		FadeIn();

		this.textInput.SetText("", true);
		this.textInput.text = "";
	}
	

	private void Start () {
		
	}
	
	void OnDestroy()
	{
		if (null != this.popupCanvasGroup)
		{
			// Stops running fades without completing them.
			this.popupCanvasGroup.DOKill(false);
		}
	}
}
