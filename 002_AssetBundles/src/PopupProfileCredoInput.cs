/*
 * Runs a fading text-entry popup. Show activates it, fades its CanvasGroup in and puts focus in
 * the input field. A finished edit sends the typed text as a string event, while a cancelled edit
 * or the close button sends a cancel event. Both paths then hide the popup through the popup
 * manager.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public class PopupProfileCredoInput : MonoBehaviour
{
	public const string onPopupProfileCredoInputEndEdit = "OnPopupProfileCredoInputEndEdit";
	public const string onPopupProfileCredoInputCancel = "OnPopupProfileCredoInputCancel";

	public const float fadeInTime = 0.5f;
	public const float fadeOutTime = 0.5f;

	public TextMeshProUGUI textInput;
	public TMP_InputField inputField;
	public AnimatedPopupManager animatedPopupManager;

	CanvasGroup canvasGroup;

	void Awake()
	{
		// The CanvasGroup is optional, and every fade checks it for null; alpha starts at 0, so
		// the first fade rises from invisible.
		canvasGroup = gameObject.GetComponent<CanvasGroup>();

		if(null != canvasGroup)
		{
			canvasGroup.alpha = 0.0f;
		}
	}

	private void AppearAnimation()
	{
		 if(null != canvasGroup)
		{
			 canvasGroup.DOFade(1.0f, fadeInTime);
		}
	}

	void OnEnable () {
		 AppearAnimation ();
		 textInput.SetText("", true);

		textInput.text = "" ;
	}

	public void Show()
	{
		gameObject.SetActive(true);
		AppearAnimation();
		textInput.SetText("", true);
		
		StartCoroutine(ActivateInputFieldDelayed());
	}

	/// <summary>
	/// Selects the field at once but activates it only after fadeInTime (0.5 s), when the fade-in
	/// has finished.
	/// </summary>
	IEnumerator ActivateInputFieldDelayed()
	{
		inputField.Select();

		yield return new WaitForSeconds(fadeInTime);

		inputField.ActivateInputField();
	}

	public void DisappearAnimation()
	{
		if(null != canvasGroup)
		{
			canvasGroup.DOFade(0.0f, fadeOutTime);
		}
	}

	void Start () {
	}

	public void OnEndEdit ()
	{
		// A cancelled edit goes to OnCloseClick, so no text event is sent.
		if ( ! inputField.wasCanceled ) {
			inputField.DeactivateInputField(false);

			EventDispatcher.Instance.DispatchStringPayload(onPopupProfileCredoInputEndEdit, textInput.text);

			animatedPopupManager.Hide();
			return;
		}

		OnCloseClick();
	}

	private void OnDestroy () {
		if(null != canvasGroup) {
			 // Stops any running fades on the CanvasGroup before it is destroyed.
			 canvasGroup.DOKill();
		}
	}

	public void OnCloseClick ()
	{
		inputField.DeactivateInputField(false);

		// The cancel event carries a float payload of 0 instead of text.
		EventDispatcher.Instance.Dispatch(onPopupProfileCredoInputCancel, 0.0f);

		animatedPopupManager.Hide();
	}
}
