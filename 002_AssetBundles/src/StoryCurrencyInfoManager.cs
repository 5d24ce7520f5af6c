/*
 * Keeps a text label showing the current account's FirstTypeGained value and sends a stored string
 * key through EventDispatcher on click or through the trigger methods. While the object is
 * enabled, it listens for three named events. Two of them only refresh the label; the third also
 * shows an image and starts a delayed alpha animation, which is fetched from the same GameObject
 * in Awake. Until one of the setter methods runs, every dispatch uses the empty initial key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class StoryCurrencyInfoManager : MonoBehaviour {

	public TextMeshProUGUI premiumAmountText;
	public Image currencyHardFallingImage;
	/// <summary>
	/// Looked up in Awake from this GameObject, so it is null when that component is absent, which
	/// the coroutine checks before use.
	/// </summary>
	private AnimationCanvasGroupAlpha storyCurrencyFallingViewAnimation;

	/// <summary>
	/// Waits 0.5 seconds, so the falling image is already visible before the animation plays;
	/// SetDirection(true) is called before PlayAnimation(false).
	/// </summary>
	private IEnumerator DelayedAnimationRoutine() {
		yield return new WaitForSeconds(0.5f);
		if (null != storyCurrencyFallingViewAnimation) {
			storyCurrencyFallingViewAnimation.SetDirection(true);
			storyCurrencyFallingViewAnimation.PlayAnimation(false);
		}
	}
	/// <summary>
	/// Each setter refreshes the label and stores the key; they differ only in whether SetText
	/// receives true or false as its second argument.
	/// </summary>
	public void Initialize(string value) {
		premiumAmountText.SetText(Account.Current.FirstTypeGained.ToString(), true);
		premiumChoiceLevel = value;
	}
	public void SetStoryIdShowingAmountTrueB(string value) {
		premiumAmountText.SetText(Account.Current.FirstTypeGained.ToString(), true);
		premiumChoiceLevel = value;
	}
	public void SetStoryIdWithFlag(string value) {
		premiumAmountText.SetText(Account.Current.FirstTypeGained.ToString(), true);
		premiumChoiceLevel = value;
	}
	public void SetStoryIdShowingAmountNoFlag(string value) {
		premiumAmountText.SetText(Account.Current.FirstTypeGained.ToString(), false);
		premiumChoiceLevel = value;
	}
	public void SetStoryIdAndShowAmount(string value) {
		premiumAmountText.SetText(Account.Current.FirstTypeGained.ToString(), false);
		premiumChoiceLevel = value;
	}
	public void SetStoryIdKeepingAmount(string value) {
		premiumAmountText.SetText(Account.Current.FirstTypeGained.ToString(), true);
		premiumChoiceLevel = value;
	}
	public void SetStoryIdFalseC(string value) {
		premiumAmountText.SetText(Account.Current.FirstTypeGained.ToString(), false);
		premiumChoiceLevel = value;
	}
	public void SetStoryIdWithAmountAlt(string value) {
		premiumAmountText.SetText(Account.Current.FirstTypeGained.ToString(), true);
		premiumChoiceLevel = value;
	}
	public void SetStoryIdShowingAmountFalseB(string value) {
		premiumAmountText.SetText(Account.Current.FirstTypeGained.ToString(), false);
		premiumChoiceLevel = value;
	}
	/// <summary>
	/// Each trigger sends the stored key with its own fixed float; five go through
	/// DispatchAfterMediumDelay, and TriggerStoryOffsetA calls Dispatch directly.
	/// </summary>
	public void TriggerStoryOffsetC() {
		EventDispatcher.Instance.DispatchAfterMediumDelay(premiumChoiceLevel, 1209.0f);
	}
	public void TriggerStoryOffsetB() {
		EventDispatcher.Instance.DispatchAfterMediumDelay(premiumChoiceLevel, 1144.0f);
	}
	public void TriggerStoryOffsetE() {
		EventDispatcher.Instance.DispatchAfterMediumDelay(premiumChoiceLevel, 1208.0f);
	}
	public void TriggerStoryOffsetD() {
		EventDispatcher.Instance.DispatchAfterMediumDelay(premiumChoiceLevel, 812.0f);
	}
	public void TriggerStoryOffsetF() {
		EventDispatcher.Instance.DispatchAfterMediumDelay(premiumChoiceLevel, 1866.0f);
	}
	public void TriggerStoryOffsetA() {
		EventDispatcher.Instance.Dispatch(premiumChoiceLevel, 1557.0f);
	}
	private void Awake() {
		storyCurrencyFallingViewAnimation = base.gameObject.GetComponent<AnimationCanvasGroupAlpha>();
	}
	private void HandlePurchasingViewLeave() {
		premiumAmountText.SetText(Account.Current.FirstTypeGained.ToString(), true);
	}
	/// <summary>
	/// A focus change uses the same label refresh as leaving the purchasing view.
	/// </summary>
	private void HandleApplicationFocusNeedToUpdateCurrency() {
		HandlePurchasingViewLeave();
	}
	/// <summary>
	/// Shared by every setter and dispatch method, so the most recent setter call decides which key
	/// is sent.
	/// </summary>
	private string premiumChoiceLevel = "";
	public void OnStoryCurrencyInfoClick() {
		EventDispatcher.Instance.Dispatch(premiumChoiceLevel, 0.0f);
	}
	/// <summary>
	/// Refreshes the amount first, then activates the image and schedules its animation.
	/// </summary>
	private void HandlePremiumChoiceExecutedHardBased() {
		HandlePurchasingViewLeave();
		currencyHardFallingImage.gameObject.SetActive(true);
		StartCoroutine(DelayedAnimationRoutine());
	}
	/// <summary>
	/// Unregisters the same names and handlers that OnEnable registers, so a disabled object stops
	/// reacting to these events.
	/// </summary>
	private void OnDisable() {
		EventDispatcher.Instance.UnregisterHandler("OnPurchasingViewLeave", HandlePurchasingViewLeave);
		EventDispatcher.Instance.UnregisterHandler("OnPremiumChoiceExecutedHardBased", HandlePremiumChoiceExecutedHardBased);
		EventDispatcher.Instance.UnregisterHandler("OnApplicationFocusNeedToUpdateCurrency", HandleApplicationFocusNeedToUpdateCurrency);
	}
	private void OnEnable() {
		EventDispatcher.Instance.RegisterListener("OnPurchasingViewLeave", HandlePurchasingViewLeave);
		EventDispatcher.Instance.RegisterListener("OnPremiumChoiceExecutedHardBased", HandlePremiumChoiceExecutedHardBased);
		EventDispatcher.Instance.RegisterListener("OnApplicationFocusNeedToUpdateCurrency", HandleApplicationFocusNeedToUpdateCurrency);
	}
}
