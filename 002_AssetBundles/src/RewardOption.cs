/*
 * Drives one entry in a rewards list by picking its behaviour from rewardType. It fills in the
 * localized description, keeps a countdown timer block current, and turns button presses into UI
 * actions, backend requests or dispatched events. Start queues a layout rebuild for after the
 * frame ends and resolves the optional custom description. Update refreshes the timer about once a
 * second from static fire-time fields that every instance shares. Most click branches dispatch
 * "OnRewardsItemClose" at once and then a type-specific event with a 0.15 delay.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using TMPro;
using DG.Tweening;

public class RewardOption : MonoBehaviour
{
	public RewardSource rewardType;
	public VerticalLayoutGroup textLayout;
	public TextMeshProUGUI textTitle;
	public TextMeshProUGUI textDescription;
	public GameObject timerBlock;
	public GameObject imageSandglass;
	public GameObject imageLock;
	public TextMeshProUGUI textTimer;
	public Button button;
	public Button buttonSecondary;

	#region Variables
	/// <summary>
	/// A value of -1 or below means no custom description, and Start then leaves textDescription as
	/// it was set in the scene.
	/// </summary>
	public int customTextDescriptionStringIndexClient = -1;

	/// <summary>
	/// These names go to RequestStartFreePass as the success and failure callbacks; the click
	/// constants below are dispatched as events.
	/// </summary>
	public const string onStartFreePassSuccess = "OnStartFreePassSuccess";
	public const string onStartFreePassException = "OnStartFreePassException";

	public const string onEmailSubscribeSuccess = "OnEmailSubscribeSuccess";
	public const string onEmailSubscribeException = "OnEmailSubscribeException";

	public const string onEmailUnsubscribeSuccess = "OnEmailUnsubscribeSuccess";
	public const string onEmailUnsubscribeException = "OnEmailUnsubscribeException";

	public const string onRewardOptionProfileClick = "OnRewardOptionProfileClick";
	public const string onRewardFirstEpisodeClick = "OnRewardFirstEpisodeClick";
	public const string onRewardSubsequentEpisodeClick = "OnRewardSubsequentEpisodeClick";
	public const string onRewardReplayEpisodeClick = "OnRewardReplayEpisodeClick";
	public const string onRewardStoryCompleteClick = "OnRewardStoryCompleteClick";
	public const string onRewardFreeDiamondsClick = "OnRewardFreeDiamondsClick";
	public const string onRewardFreePassPlayStory = "OnRewardFreePassPlayStore";

	/// <summary>
	/// Being static, these values are shared by all RewardOption instances; this class only reads
	/// them, formatting them as clock text and branching on dailyRewardFireTime &gt; 0 and
	/// hardAdCanBeWatched.
	/// </summary>
	public static int energyFireTime = 0;
	public static int hardAdFireTime = 0;
	public static int dailyRewardFireTime = 0;
	public static bool hardAdCanBeWatched = false;

	/// <summary>
	/// Its meaning depends on rewardType: a live event id for the free pass timer and request, an
	/// integer index parsed by the secondary click, and a product name for offers.
	/// </summary>
	public string extraData;
	private static float updateInterval = 1.0f;

	private ConfigRecord _currentLiveEvent;
	/// <summary>
	/// Seconds accumulated since the last timer refresh.
	/// </summary>
	private float _elapsed;
	#endregion

	#region MonoBehaviour
	void Awake()
	{
		// A Russian or Ukrainian selection caps the title font at 32; every other language caps it
		// at 30.
		if (LanguageManager.SharedInstance.GetSelectedLanguage() == Language.ru || LanguageManager.SharedInstance.GetSelectedLanguage() == Language.uk)
			textTitle.fontSizeMax = 32;
		else
			textTitle.fontSizeMax = 30;
	}

	private void Start()
	{
		// The coroutine runs only up to its first yield here, so the rebuild happens after the
		// description below has been set.
		StartCoroutine(StartCor(textLayout.GetComponent<RectTransform>()));

		if (customTextDescriptionStringIndexClient >= 0)
		{
			string sourceString = LocalizedTextProvider.Default.GetDecodedTextByIdSelected(customTextDescriptionStringIndexClient);
			textDescription.text = ResolveStringVars(sourceString);
			textDescription.SetText(ResolveStringVars(sourceString), true);
		}
	}

	void OnEnable()
	{
		// Starting above updateInterval (2.0 > 1.0) makes the first Update after enabling refresh
		// the timer at once instead of a second later.
		_elapsed = updateInterval + 1.0f;
	}

	private void Update()
	{
		_elapsed += Time.deltaTime;
		// With an interval of 1.0 at 60 frames per second, this branch runs about once every 60
		// frames.
		if (_elapsed > updateInterval)
		{
			// For free pass and free energy, the block's visibility is left to other code and the
			// text is only updated while it is shown. For free diamonds and daily login, this
			// method shows or hides the block itself.
			if (rewardType == RewardSource.rewardFreePass && timerBlock.gameObject.activeSelf)
			{
				if (LiveEventsManager.Instance.LiveEventActive(extraData))
				{
					_currentLiveEvent = LiveEventsManager.Instance.GetLiveEvent(extraData);
					if (_currentLiveEvent != null)
						textTimer.SetText(AppUtilities.FormatClockSeconds((int)_currentLiveEvent.PrimaryRange.GetRemaining()), true);
				}
			}
			else if (rewardType == RewardSource.rewardFreeEnergy && timerBlock.gameObject.activeSelf)
				textTimer.SetText(AppUtilities.FormatClockSeconds(energyFireTime), true);
			else if (rewardType == RewardSource.rewardFreeDiamonds)
			{
				if (!hardAdCanBeWatched)
				{
					if (!timerBlock.gameObject.activeSelf) timerBlock.gameObject.SetActive(true);
					textTimer.SetText(AppUtilities.FormatClockSeconds(hardAdFireTime), true);
				}
				else
				{
					if (timerBlock.gameObject.activeSelf) timerBlock.gameObject.SetActive(false);
				}
			}
			else if (rewardType == RewardSource.rewardDailyLogin)
			{
				if (dailyRewardFireTime > 0)
				{
					if (!timerBlock.gameObject.activeSelf) timerBlock.gameObject.SetActive(true);
					textTimer.SetText(AppUtilities.FormatClockSeconds(dailyRewardFireTime), true);
				}
				else
				{
					if (timerBlock.gameObject.activeSelf) timerBlock.gameObject.SetActive(false);
				}
			}

			// Resetting to zero rather than subtracting the interval drops any leftover fraction
			// of a second.
			_elapsed = 0.0f;
		}
	}
	#endregion

	#region UI Handlers
	public void OnActionClick()
	{
		if (rewardType == RewardSource.rewardNewsletterSubscribe)
		{
			if (LanguageManager.SharedInstance.GetSelectedLanguage() == Language.ru)
				Application.OpenURL(AssetsManager.Instance.lobbyDataAsset.newsletterSignUpRu);
			else
				Application.OpenURL(AssetsManager.Instance.lobbyDataAsset.newsletterSignUpEn);
		}
		else if (rewardType == RewardSource.rewardNewsletterUnsubscribe)
		{
		}
		else if (rewardType == RewardSource.rewardDiamondRush)
		{
			CommonUserInterface.Instance.ShowSocialSelect();
		}
		else if (rewardType == RewardSource.rewardTeaParty)
		{
			CommonUserInterface.Instance.ShowSocialSelect();
		}
		else if (rewardType == RewardSource.rewardShoppingDay)
		{
			CommonUserInterface.Instance.ShowSocialSelect();
		}
		else if (rewardType == RewardSource.rewardPromoCodes)
		{
			CommonUserInterface.Instance.ShowPopupPromoCodes();
		}
		else if (rewardType == RewardSource.rewardFreePass)
		{
			CommonUserInterface.Instance.ShowConnectingAnimation(96);
			// The connecting animation stays up until the backend answers through one of the two
			// event names.
			BackendOperationsManager.Instance.RequestStartFreePass(extraData, onStartFreePassSuccess, onStartFreePassException);
		}
		else if (rewardType == RewardSource.rewardOffer)
		{
			EventDispatcher.Instance.Dispatch("OnRewardsItemClose", 0f);
			// The purchasing screen is opened only from the fade-in callback, so it appears once
			// the screen is covered.
			CommonUserInterface.Instance.GetFader().FadeIn(OnPurchaseScreenFadeIn);
		}
		else if (rewardType == RewardSource.rewardAchievements)
		{
			EventDispatcher.Instance.Dispatch("OnRewardsItemClose", 0f);
			EventDispatcher.Instance.Dispatch(onRewardOptionProfileClick, 0.15f);
		}
		else if (rewardType == RewardSource.rewardFirstEpisode)
		{
			EventDispatcher.Instance.Dispatch("OnRewardsItemClose", 0f);
			EventDispatcher.Instance.Dispatch(onRewardFirstEpisodeClick, 0.15f);
		}
		else if (rewardType == RewardSource.rewardSubsequentEpisode)
		{
			EventDispatcher.Instance.Dispatch("OnRewardsItemClose", 0f);
			EventDispatcher.Instance.Dispatch(onRewardSubsequentEpisodeClick, 0.15f);
		}
		else if (rewardType == RewardSource.rewardReplayEpisode)
		{
			EventDispatcher.Instance.Dispatch("OnRewardsItemClose", 0f);
			EventDispatcher.Instance.Dispatch(onRewardReplayEpisodeClick, 0.15f);
		}
		else if (rewardType == RewardSource.rewardStoryComplete)
		{
			EventDispatcher.Instance.Dispatch("OnRewardsItemClose", 0f);
			EventDispatcher.Instance.Dispatch(onRewardStoryCompleteClick, 0.15f);
		}
		else if (rewardType == RewardSource.rewardFreeDiamonds)
		{
			// When the ad can't be watched, the event still fires, but with no delay and without
			// closing the rewards item.
			if (hardAdCanBeWatched)
			{
				EventDispatcher.Instance.Dispatch("OnRewardsItemClose", 0f);
				EventDispatcher.Instance.Dispatch(onRewardFreeDiamondsClick, 0.15f);
			}
			else
				EventDispatcher.Instance.Dispatch(onRewardFreeDiamondsClick, 0f);
		}
		else if (rewardType == RewardSource.rewardDailyLogin)
		{
			// While the daily reward is still counting down, a waiting popup is shown; otherwise a
			// sync is forced.
			if (dailyRewardFireTime > 0)
				CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("energyhinttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("newrewardsdailywaiting"),
					LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupIncentAd0Failed, 0f, 28);
			else
				ApplicationFocusManager.Instance.ForceBasicSync();
		}
		else
			AppUtilities.DiscardNoticeJ("RewardOption.OnActionClick() - rewardType " + rewardType.ToString() + " not implemented.");
	}

	public void OnActionSecondaryClick()
	{
		if (rewardType == RewardSource.rewardFreePass)
		{
			try
			{
				// int.Parse throws on null or non-numeric extraData before either dispatch, so a
				// bad value only resets the index to -1 and logs.
				SceneLobbyManager2.freePlayPassAnthologyIndex = int.Parse(extraData);
				EventDispatcher.Instance.Dispatch("OnRewardsItemClose", 0f);
				EventDispatcher.Instance.Dispatch(onRewardFreePassPlayStory, 0.15f);
			}
			catch (System.Exception ex)
			{
				SceneLobbyManager2.freePlayPassAnthologyIndex = -1;
				AppUtilities.LogExceptionWithPrefix(ex);
			}
		}
		else
			AppUtilities.DiscardNoticeJ("RewardOption.OnActionSecondaryClick() - rewardType " + rewardType.ToString() + " not implemented.");
	}
	#endregion

	#region Private Methods
	private void OnPurchaseScreenFadeIn()
	{
		EventDispatcher.Instance.Dispatch("OnPopupOfferManagerContinueToPurchasingScreen", 0f);
		CommonUserInterface.Instance.GetPurchasingViewManager().Show(false);
	}

	/// <summary>
	/// Replaces the placeholders XXX, YYY and ZZZ with values chosen by rewardType, and Replace
	/// swaps every occurrence. Types without a branch get the text back unchanged. For an offer
	/// whose Hint is "4.99", ZZZ becomes "4.99 US$".
	/// </summary>
	private string ResolveStringVars(string value)
	{
		string resolvedString = value;
		if (rewardType == RewardSource.rewardOffer)
		{
			Product productData = PurchaseManagerBridge.Instance.GetPurchaseManager().GetProductData(extraData);
			ProductRecord productBalanceData = ItemCatalog.Instance.FindFirstByName(extraData);
			// Both lookups must succeed; if either is null, the offer text is returned with its
			// placeholders still in it.
			if (productBalanceData != null && productData != null)
			{
				var wholePrice = productBalanceData.Hint + " US$";
				resolvedString = resolvedString.Replace("XXX", productBalanceData.SecondId.ToString());
				resolvedString = resolvedString.Replace("YYY", productBalanceData.FirstId.ToString());
				resolvedString = resolvedString.Replace("ZZZ", wholePrice);
			}
			else
				AppUtilities.DiscardNoticeJ("RewardOption.ResolveStringVars() - productBalanceData or productData is null.");
		}
		else if (rewardType == RewardSource.rewardFirstEpisode)
			resolvedString = resolvedString.Replace("XXX", GameBalanceConfig.Instance.GetFacrValue().ToString());
		else if (rewardType == RewardSource.rewardSubsequentEpisode)
		{
			resolvedString = resolvedString.Replace("XXX", GameBalanceConfig.Instance.GetHcfcValue().ToString());
			resolvedString = resolvedString.Replace("YYY", GameBalanceConfig.Instance.GetIahcValue(1).ToString());
		}
		else if (rewardType == RewardSource.rewardReplayEpisode)
		{
			resolvedString = resolvedString.Replace("XXX", GameBalanceConfig.Instance.GetBlankKeyValue().ToString());
			resolvedString = resolvedString.Replace("YYY", GameBalanceConfig.Instance.GetIahcValue(1).ToString());
		}
		else if (rewardType == RewardSource.rewardStoryComplete)
		{
			resolvedString = resolvedString.Replace("XXX", GameBalanceConfig.Instance.GetLacrValue().ToString());
		}
		else if (rewardType == RewardSource.rewardFreeDiamonds)
			resolvedString = resolvedString.Replace("XXX", GameBalanceConfig.Instance.GetIahcValue(0).ToString());

		return resolvedString;
	}
	#endregion

	#region Coroutines
	private System.Collections.IEnumerator StartCor(RectTransform rectTransform)
	{
		// Waiting for the end of the frame lets this frame's text changes, including the
		// description set in Start, take effect before the layout group is rebuilt.
		yield return new WaitForEndOfFrame();
		LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
	}
	#endregion
}
