/*
 * Runs a promo-code entry popup that fades its CanvasGroup in when shown or enabled, clears the
 * entered text, and focuses the input field once the fade has had time to run. When editing ends
 * without cancel, the text is sent as a string event and the popup is hidden through
 * animatedPopupManager, while a cancelled edit takes the close path.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class PopupPromoCodes : MonoBehaviour
{
	public const string onPopupPromoCodesReadInputEndEdit = "OnPopupPromoCodesReadInputEndEdit";

	public const float fadeInTime = 0.5f;

	public const float fadeOutTime = 0.5f;

	public TextMeshProUGUI textInput;

	public TMP_InputField inputField;

	public AnimatedPopupManager animatedPopupManager;

	private CanvasGroup cachedCanvasGroup;

	private void Start()
	{
	}

	private void Awake()
	{
		// Starting at alpha 0 makes the first DOFade to 1 a visible fade-in.
		cachedCanvasGroup = base.gameObject.GetComponent<CanvasGroup>();
		if (null != cachedCanvasGroup)
		{
			cachedCanvasGroup.alpha = 0f;
		}
	}

	private void OnDestroy()
	{
		if (null != cachedCanvasGroup)
		{
			// Stops any running fade tween on this group before the object goes away.
			cachedCanvasGroup.DOKill();
		}
	}

	private void OnEnable()
	{
		AppearAnimation();
		textInput.SetText("", true);
		textInput.text = "";
	}

	private void AppearAnimation()
	{
		if (null != cachedCanvasGroup)
		{
			cachedCanvasGroup.DOFade(1f, fadeInTime);
		}
	}

	public void DisappearAnimation()
	{
		if (null != cachedCanvasGroup)
		{
			cachedCanvasGroup.DOFade(0f, fadeOutTime);
		}
	}

	public void Show()
	{
		base.gameObject.SetActive(true);
		AppearAnimation();
		textInput.SetText("", true);
		StartCoroutine(FocusInputField());
	}

	private IEnumerator FocusInputField()
	{
		inputField.Select();
		// Activation waits fadeInTime (0.5 s), the length of the fade-in.
		yield return new WaitForSeconds(fadeInTime);
		inputField.ActivateInputField();
	}

	public void OnEndEdit()
	{
		// A cancelled edit is handled as a close, so no text is dispatched.
		if (!inputField.wasCanceled)
		{
			inputField.DeactivateInputField(false);
			EventDispatcher.Instance.DispatchStringPayload(onPopupPromoCodesReadInputEndEdit, textInput.text);
			animatedPopupManager.Hide();
		}
		else
		{
			OnCloseClick();
		}
	}

	public void OnCloseClick()
	{
		inputField.DeactivateInputField();
		animatedPopupManager.Hide();
	}
}
