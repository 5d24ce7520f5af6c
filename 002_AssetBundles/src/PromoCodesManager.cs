/*
 * Redeems a promo code typed into a popup. The input event's string payload is reduced to
 * alphanumerics and, if anything is left, sent to the backend manager along with the two event
 * names this class listens for. The success handler reads the static result code and shows either
 * a reward popup or an invalid-code error. The exception handler offers a retry that resends the
 * stored code. Listeners are added in OnEnable and removed in OnDisable, and the object survives
 * scene loads.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class PromoCodesManager : MonoBehaviour
{
	public const string onPromoCodeConsumeSuccess = "OnPromoCodeConsumeSuccess";

	public const string onPromoCodeConsumeException = "OnPromoCodeConsumeException";

	/// <summary>
	/// A value of 1 means the code was accepted; any other value shows the invalid-code popup. This
	/// class only reads it.
	/// </summary>
	public static int backendOperationResult;

	/// <summary>
	/// Kept after the request so the retry button can resend the same code.
	/// </summary>
	private string promoCode = "";

	private void Awake()
	{
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
	}

	private void OnEnable()
	{
		EventDispatcher.Instance.RegisterListener("OnPopupPromoCodesReadInputEndEdit", new UnityAction(OnPromoCodeInputEndEdit));
		EventDispatcher.Instance.RegisterListener(onPromoCodeConsumeSuccess, new UnityAction(HandlePromoCodeConsumeSuccess));
		EventDispatcher.Instance.RegisterListener(onPromoCodeConsumeException, new UnityAction(HandlePromoCodeConsumeException));
	}

	private void OnDisable()
	{
		EventDispatcher.Instance.UnregisterHandler("OnPopupPromoCodesReadInputEndEdit", new UnityAction(OnPromoCodeInputEndEdit));
		EventDispatcher.Instance.UnregisterHandler(onPromoCodeConsumeSuccess, new UnityAction(HandlePromoCodeConsumeSuccess));
		EventDispatcher.Instance.UnregisterHandler(onPromoCodeConsumeException, new UnityAction(HandlePromoCodeConsumeException));
	}

	private void OnPromoCodeInputEndEdit()
	{
		promoCode = AppUtilities.KeepAlphanumeric(EventDispatcher.Instance.GetStringPayload());
		// If nothing is left after cleanup, no request is sent and no spinner is shown.
		if (promoCode.Length > 0)
		{
			RequestConsumePromoCode();
		}
	}

	private void RequestConsumePromoCode()
	{
		CommonUserInterface.Instance.ShowConnectingAnimation(128);
		BackendOperationsManager.Instance.RequestConsumePromoCode(promoCode, onPromoCodeConsumeSuccess, onPromoCodeConsumeException);
	}

	private void HandlePromoCodeConsumeSuccess()
	{
		CommonUserInterface.Instance.HideConnectingAnimation();
		if (backendOperationResult == 1)
		{
			// These balances decide which reward popup opens. For example, diamonds 50 and energy
			// 0 shows diamonds only. If both are zero or negative, nothing is shown and no
			// currency update is sent.
			int diamonds = Account.Current.GetNetBalance(CurrencyType.hardCurrency);
			int energy = Account.Current.GetNetBalance(CurrencyType.energy);
			// If another popup is already open, no reward popup is stacked on it. A positive
			// balance then triggers the currency update directly instead.
			if (!CommonUserInterface.Instance.AnyGenericPopupIsActive())
			{
				if (diamonds <= 0 && energy <= 0)
				{
					return;
				}
				if (diamonds > 0 && energy > 0)
				{
					// Both popup buttons request a currency update, so closing the popup either
					// way refreshes balances.
					CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("congratstitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("youreceived"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), new UnityAction(RequestCurrencyUpdate), new UnityAction(RequestCurrencyUpdate), ViewId.popupPurchaseSuccess, 0f).ShowDiamondsAndEnergy(diamonds, energy);
				}
				else if (diamonds > 0)
				{
					CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("congratstitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("youreceived"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), new UnityAction(RequestCurrencyUpdate), new UnityAction(RequestCurrencyUpdate), ViewId.popupPurchaseSuccess, 0f).ShowDiamonds(diamonds);
				}
				else if (energy > 0)
				{
					CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("congratstitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("youreceived"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), new UnityAction(RequestCurrencyUpdate), new UnityAction(RequestCurrencyUpdate), ViewId.popupPurchaseSuccess, 0f).ShowEnergy(energy);
				}
			}
			else if (diamonds > 0 || energy > 0)
			{
				EventDispatcher.Instance.Dispatch("OnApplicationFocusNeedToUpdateCurrency", 0f);
			}
		}
		else
		{
			// Covers every result other than 1.
			CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("promocodeinvalid2"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupBackendError, 0f, 28);
		}
	}

	private void HandlePromoCodeConsumeException()
	{
		CommonUserInterface.Instance.HideConnectingAnimation();
		// Retry calls RequestConsumePromoCode, which shows the connecting animation again and
		// reuses the stored promoCode.
		CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("app42error"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"), new UnityAction(RequestConsumePromoCode), ViewId.popupBackendError, 0f, 28);
	}

	private void RequestCurrencyUpdate()
	{
		EventDispatcher.Instance.Dispatch("OnApplicationFocusNeedToUpdateCurrency", 0f);
	}
}
