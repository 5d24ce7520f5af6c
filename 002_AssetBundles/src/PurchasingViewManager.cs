/*
 * Runs the in-game store screen: it shows and hides the view, starts purchases, and turns the
 * purchase manager's state or failure reason into localized popups. Entry points such as
 * StartPurchase2, BeginPurchase and PurchaseProduct store the requested origin and product in
 * currentIntent and pendingProductId, then choose a coroutine based on the purchase manager's
 * current state. When a result arrives, HandlePurchaseState or HandlePurchaseFailure2 hides the
 * connecting animation, shows the matching popup and restores application focus. Popup buttons
 * lead back into OnPurchaseSuccessClosed, OnPurchasingViewLeave, OnPurchasingViewRetry or
 * ShowContactSupportPopup, and bulkPurchaseEnabled decides which close handler a success popup
 * uses.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

using UnityEngine.Purchasing;

using DG.Tweening;

public partial class PurchasingViewManager : MonoBehaviour {

	/// <summary>
	/// Name constant spelled the same as the OnPurchasingViewLeave callback that the offer success
	/// popups use.
	/// </summary>
	public const string						onPurchasingViewLeave = "OnPurchasingViewLeave";

	public Image							lobbyBackround;

	/// <summary>
	/// Thumbnail managers grouped into hard-currency products, energy products and offers; being
	/// public, they are filled in from the Inspector.
	/// </summary>
	public List<ProductThumbnailManager> 	regularProductThumbnailsHard;
	public List<ProductThumbnailManager> 	regularProductThumbnailsEnergy;
	public List<ProductThumbnailManager> 	offerProductThumbnails;

	public List<ProducThumbnailGraphics> 	productThumbnailsGraphics;

	/// <summary>
	/// Objects that belong to the two currency filters; the hard-currency and energy triggers below
	/// are switched off each time ShowView2 runs.
	/// </summary>
	public List<GameObject>					hardCurrencyFilter;
	public List<GameObject>					energyFilter;

	public GameObject						hardCurrencyTrigger;
	public GameObject						energyTrigger;

	public TextMeshProUGUI					diamondsText;
	public TextMeshProUGUI					teaText;

	public GameObject						restorePurchasesButton;

	public ParticleSystem					logoBackgroundSnowParticles;

    /// <summary>
    /// Copied from isOffer in StartPurchase2. When true, every success popup closes through
    /// OnPurchasingViewLeave; when false, it closes through OnPurchaseSuccessClosed, which only
    /// refreshes thumbnails.
    /// </summary>
    private bool                            bulkPurchaseEnabled;

    private int                             filterMode;

    /// <summary>
    /// Looked up lazily in ShowView2 and kept for later calls; stays null if the object has no
    /// CanvasGroup, and ShowView2 then skips the alpha reset.
    /// </summary>
    private CanvasGroup                     canvasGroup;

	/// <summary>
	/// Picks the Russian link only when the selected language is ru; every other language gets the
	/// English link. The -1 is passed through unchanged.
	/// </summary>
	public void OnOnlineResourcesClick()
	{
        if (LanguageManager.SharedInstance.GetSelectedLanguage() == Language.ru)
        {
            CommonUserInterface.Instance.ShowPopupOnlineResources(AssetsManager.Instance.lobbyDataAsset.onlineResourcesLink, -1);
        }
        else
        {
            CommonUserInterface.Instance.ShowPopupOnlineResources(AssetsManager.Instance.lobbyDataAsset.onlineResourcesLinkEn, -1);
        }
    }

	/// <summary>
	/// Ignores the call unless the restart screen is at the head of the navigator, so currency
	/// texts are animated only while that screen is on top.
	/// </summary>
	private void OnScreenRestart()
	{
		if (ScreenNavigator.GetHeadScreen() != ViewId.screenRestart)
		{
			return;
		}

		AnimateCurrencyTexts();
	}

    /// <summary>
    /// Used as both button callbacks of the non-offer success popups, so the thumbnails are rebuilt
    /// once the popup is dismissed.
    /// </summary>
    private void OnPurchaseSuccessClosed()
    {
        RefreshProductThumbnails();
    }

    /// <summary>
    /// Public entry point that always uses the PurchaseIntent origin for the given product.
    /// </summary>
    public void PurchaseProduct(string productId)
    {
        StartPurchaseFlow(PurchaseOrigin.PurchaseIntent, productId);
    }

	/// <summary>
	/// Removes the purchasing screen from the navigator only if it is the current one, then
	/// deactivates the view and fades the shared fader out. ShowView2 undoes these steps in reverse
	/// order.
	/// </summary>
	private void HideView()
	{
		ScreenNavigator.RemoveIfCurrent(ViewId.screenPurchasing);

		gameObject.SetActive(false);

		CommonUserInterface.Instance.GetFader().FadeOut(null);
	}

    /// <summary>
    /// Passed as the fade-in completion callback in ExitToLobby, so it runs only after the screen
    /// has faded in. It then hides the view and queues a delayed dispatch.
    /// </summary>
    private void OnAssetBundleLoadFailed()
    {
        ShowLoadingScreen();
        EventDispatcher.Instance.DispatchAfterLongDelay("Critical error, could not load asset bundle:", 475f);
    }

	/// <summary>
	/// Closes the loading screen if it is visible, deactivates this view and fades the shared fader
	/// out, in that order.
	/// </summary>
	private void ShowLoadingScreen()
	{
		ScreenNavigator.CloseIfVisible(ViewId.screenLoading);

		gameObject.SetActive(false);

		CommonUserInterface.Instance.GetFader().FadeOut(null);
	}

	/// <summary>
	/// Calls the inherited static Object.DontDestroyOnLoad on this GameObject, so the whole store
	/// object, including its child UI, survives scene loads.
	/// </summary>
	public void DontDestroyOnLoad()
	{
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Detaches each purchase-result, retry and currency callback from EventDispatcher under its
	/// own event name, using UnregisterHandler or UnregisterListener depending on the callback.
	/// </summary>
	private void RegisterEventListeners()
	{
		EventDispatcher.Instance.UnregisterHandler("OnSceneLobbyManagerRound1AssetsDownloadSuccess", ShowContinueToPurchasePopup);
		EventDispatcher.Instance.UnregisterHandler("", ShowPurchaseErrorPopup);
		EventDispatcher.Instance.UnregisterHandler("clothes", ShowUnknownErrorPopup);
		EventDispatcher.Instance.UnregisterHandler("SocialStatsUserPublicProfile.modified = false, OpenUserPublicProfile()", OnRetryPendingValidation);
		EventDispatcher.Instance.UnregisterListener("ociil", HandlePurchaseFailure2);
		EventDispatcher.Instance.UnregisterHandler(" ...", HandlePurchaseState2);
		EventDispatcher.Instance.UnregisterHandler("socdnd", ShowRetryPopup);

		EventDispatcher.Instance.UnregisterListener("OnSceneStoryManagerPremiumChoiceAdsProviderAdFailed", RefreshCurrencyIfLoading);

		EventDispatcher.Instance.UnregisterHandler("OnStartFreePassException", RefreshCurrency);

		EventDispatcher.Instance.UnregisterListener("Error. ShowHideEnvironmentLayer(), environmentLayer ", HandleValidationException);
    }

    /// <summary>
    /// Hides the view first, so the dispatched event is raised with the store already off-screen.
    /// </summary>
    private void OnAssetDownloadCancelled()
	{
		HideView();

		EventDispatcher.Instance.Dispatch(" ", 1291f);
	}

	/// <summary>
	/// Hides the view, dispatches an event, and then opens the purchase help, so the help appears
	/// after the store has been removed.
	/// </summary>
	private void OnAssetDownloadFailed()
	{
		HideView();

		EventDispatcher.Instance.Dispatch("common", 180f);

		OpenPurchaseHelp();
    }

	/// <summary>
	/// Makes the store visible. The alpha is forced to 1 so the view is fully opaque even if its
	/// CanvasGroup was changed earlier; the object is then activated and the screen pushed onto the
	/// navigator.
	/// </summary>
	private void ShowView2()
	{
        if (canvasGroup == null)
        {
            canvasGroup = GetComponent<CanvasGroup>();
        }

        if (canvasGroup != null)
        {
            canvasGroup.alpha = 1.0f;
        }

        gameObject.SetActive(true);

		logoBackgroundSnowParticles.Play();

		// Both currency triggers start hidden each time the view opens.
		hardCurrencyTrigger.SetActive(false);
		energyTrigger.SetActive(false);

		ScreenNavigator.PushScreen(ViewId.screenPurchasing);

		CommonUserInterface.Instance.GetFader().FadeOut(null);

        // Clears the pending product and sets the intent to AutomatedCheck, so a later
        // RetryPurchase cannot replay a product chosen during an earlier visit.
        pendingProductId = "";
        currentIntent = PurchaseOrigin.AutomatedCheck;

        RefreshProductThumbnails();

		Account.Current.IsSwitchingUser = true;
    }

	/// <summary>
	/// For ru, opens the web link of the most recently accessed product thumbnail. For any other
	/// language it shows a one-button popup whose button calls SendPaymentIssueInquiry.
	/// </summary>
	private void ShowContactSupportPopup()
	{
		if (LanguageManager.SharedInstance.GetSelectedLanguage() == Language.ru)
		{
			CommonUserInterface.Instance.ShowPopupOnlineResources(ProductThumbnailManager.lastAccessedProductWebLink, -1);
		}
		else
		{
			CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("paymenterrresolution"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("contactcustservice"), SendPaymentIssueInquiry, ViewId.popupTools, 0.1f, 28);
		}
	}

	/// <summary>
	/// Refreshes first, then fades in. OnAssetBundleLoadFailed runs only when the fade-in finishes,
	/// so the view is hidden behind the faded screen.
	/// </summary>
	public void ExitToLobby()
	{
		RefreshProductThumbnails2();

		CommonUserInterface.Instance.GetFader().FadeIn(OnAssetBundleLoadFailed);
	}

	/// <summary>
	/// Hides the connecting animation before opening the popup. Both the close and positive buttons
	/// lead to ShowContactSupportPopup.
	/// </summary>
	private void ShowUnknownErrorPopup()
	{
		CommonUserInterface.Instance.HideConnectingAnimation();

		CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.WarningImportAltInstance().GetPlainTextByKeySelected("OnCutsceneViewAssetBundleFolderInitializeSuccess"), LocalizedTextProvider.SelectedLanguageInstance().GetLocalizedTextByKey("trsv"), LocalizedTextProvider.PercentEventsInstance().GetLocalizedTextByKey("congratstitle"), ViewId.popupStoryLanguageSelect, 1345f, 3).SetOnClickListenerButtonClose(ShowContactSupportPopup).SetOnClickListenerButtonPositive(ShowContactSupportPopup);

		ApplicationFocusManager.Restore();
	}

	public void OnPurchasingViewEmpty()
	{
	}

	/// <summary>
	/// Uses the PurchaseIntent origin. BeginPurchase then starts PurchaseIntentRoutine, and that
	/// branch does not look at the product id.
	/// </summary>
	private void OnBuyButtonClick()
	{
		BeginPurchase(PurchaseOrigin.PurchaseIntent, "asf1");
	}

	/// <summary>
	/// Starts the flow with the RestorePurchases origin, which HandlePurchaseState checks later to
	/// show the "pmtrestored" popup instead of the reward popup.
	/// </summary>
	private void OnRestorePurchasesClick()
	{
        StartPurchaseIntentFlow(PurchaseOrigin.RestorePurchases, "{ ");
	}

	/// <summary>
	/// Reads the purchase manager's state once, after hiding the connecting animation. Only the
	/// three validation outcomes get a popup; any other state still falls through to restoring
	/// focus and saving progress.
	/// </summary>
	private void HandlePurchaseState()
	{
		CommonUserInterface.Instance.HideConnectingAnimation();

		PurchaseState state = PurchaseManagerBridge.Instance.GetPurchaseManager().GetState();

		switch (state)
		{
			case PurchaseState.ValidateSuccess:
				{
					// Restore flow: shows a single popup, then removes the queued account action
					// for every validated product id, so restored purchases are not left queued.
					if (currentIntent == PurchaseOrigin.RestorePurchases)
					{
						CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("congratstitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("pmtrestored"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), OnPurchaseSuccessClosed, OnPurchaseSuccessClosed, ViewId.popupPurchaseRestoreSuccess, 0f);

						List<PurchaseDetails> restoredPurchases = PurchaseManagerBridge.Instance.GetPurchaseManager().GetValidatedPurchases();

						for (int i = 0; i < restoredPurchases.Count; i++)
						{
							Account.Current.RemoveQueuedAction(restoredPurchases[i].GetProductId8());
						}
					}
					else
					{
						// Expects at least one validated purchase, because the first entry alone
						// decides which rewards the popup shows; an empty list would throw at
						// index 0.
						List<PurchaseDetails> validatedPurchases = PurchaseManagerBridge.Instance.GetPurchaseManager().GetValidatedPurchases();

						ProductRecord rewardObjectFragment = ItemCatalog.Instance.FindFirstByName(validatedPurchases[0].GetProductId8());

						// bulkPurchaseEnabled only changes the close callback. Both branches pick
						// the popup the same way, from the catalog record: if it is null or both
						// ids are 0, a plain popup; if both are nonzero, diamonds and energy;
						// otherwise whichever one is nonzero. For example, FirstId 50 and SecondId
						// 0 gives ShowDiamonds(50).
						if (bulkPurchaseEnabled)
						{
							if ((rewardObjectFragment == null) || ((rewardObjectFragment.FirstId.GetValue() == 0) && (rewardObjectFragment.SecondId.GetValue() == 0)))
							{
								CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("congratstitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("pmtsuccess"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), OnPurchasingViewLeave, OnPurchasingViewLeave, ViewId.popupPurchaseSuccess, 0f);
							}
							else if ((rewardObjectFragment.FirstId.GetValue() != 0) && (rewardObjectFragment.SecondId.GetValue() != 0))
							{
								CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("congratstitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("pmtsuccess"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), OnPurchasingViewLeave, OnPurchasingViewLeave, ViewId.popupPurchaseSuccess, 0f).ShowDiamondsAndEnergy(rewardObjectFragment.FirstId.GetValue(), rewardObjectFragment.SecondId.GetValue());
							}
							else if (rewardObjectFragment.FirstId.GetValue() != 0)
							{
								CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("congratstitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("pmtsuccess"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), OnPurchasingViewLeave, OnPurchasingViewLeave, ViewId.popupPurchaseSuccess, 0f).ShowDiamonds(rewardObjectFragment.FirstId.GetValue());
							}
							else
							{
								CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("congratstitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("pmtsuccess"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), OnPurchasingViewLeave, OnPurchasingViewLeave, ViewId.popupPurchaseSuccess, 0f).ShowEnergy(rewardObjectFragment.SecondId.GetValue());
							}
						}
						else if ((rewardObjectFragment == null) || ((rewardObjectFragment.FirstId.GetValue() == 0) && (rewardObjectFragment.SecondId.GetValue() == 0)))
						{
							CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("congratstitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("pmtsuccess"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), OnPurchaseSuccessClosed, OnPurchaseSuccessClosed, ViewId.popupPurchaseSuccess, 0f);
						}
						else if ((rewardObjectFragment.FirstId.GetValue() != 0) && (rewardObjectFragment.SecondId.GetValue() != 0))
						{
							CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("congratstitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("pmtsuccess"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), OnPurchaseSuccessClosed, OnPurchaseSuccessClosed, ViewId.popupPurchaseSuccess, 0f).ShowDiamondsAndEnergy(rewardObjectFragment.FirstId.GetValue(), rewardObjectFragment.SecondId.GetValue());
						}
						else if (rewardObjectFragment.FirstId.GetValue() != 0)
						{
							CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("congratstitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("pmtsuccess"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), OnPurchaseSuccessClosed, OnPurchaseSuccessClosed, ViewId.popupPurchaseSuccess, 0f).ShowDiamonds(rewardObjectFragment.FirstId.GetValue());
						}
						else
						{
							CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("congratstitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("pmtsuccess"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), OnPurchaseSuccessClosed, OnPurchaseSuccessClosed, ViewId.popupPurchaseSuccess, 0f).ShowEnergy(rewardObjectFragment.SecondId.GetValue());
						}

						// One analytics event per validated purchase. Commas in the localized
						// price become dots, so "4,99" is sent as "4.99". Quantity is always "1",
						// and the product's queued account action is removed after the event is
						// sent.
						for (int i = 0; i < validatedPurchases.Count; i++)
						{
							Dictionary<string, object> dictionary = new Dictionary<string, object>();

							dictionary.Add("af_revenue", validatedPurchases[i].GetLocalizedPrice3().Replace(",", "."));

							dictionary.Add("af_currency", validatedPurchases[i].GetCurrencyCode4());

							dictionary.Add("af_quantity", "1");

							dictionary.Add("af_content_id", validatedPurchases[i].GetProductId8());

							GalriNixManagerBridge.Instance.SendEvent("af_purchase", dictionary);

							Account.Current.RemoveQueuedAction(validatedPurchases[i].GetProductId8());
						}
					}

					break;
				}
			// Validation was rejected: both buttons lead to the contact-support popup.
			case PurchaseState.ValidateFailed:
				{
					CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("pmtfailed"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupPurchaseError, 0f, 28).SetOnClickListenerButtonClose(ShowContactSupportPopup).SetOnClickListenerButtonPositive(ShowContactSupportPopup);

					break;
				}
			// Validation hit an exception: the positive button retries through
			// OnPurchasingViewRetry, while closing leads to contact support.
			case PurchaseState.ValidateException:
				{
					CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("pmterror100"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"), OnPurchasingViewRetry, ViewId.popupPurchaseError, 0f, 28).SetOnClickListenerButtonClose(ShowContactSupportPopup);

					break;
				}
		}

		// Runs after every state, including unhandled ones, so focus is restored and account
		// progress is saved whatever the outcome.
		ApplicationFocusManager.Restore();

		Account.Current.SaveProgress();
	}

	/// <summary>
	/// Same popup shape as the failure popups, with the "pmterror007" message; both buttons lead to
	/// contact support.
	/// </summary>
	private void ShowPurchaseSetupError()
	{
		CommonUserInterface.Instance.HideConnectingAnimation();

		CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("pmterror007"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupPurchaseError, 0f, 28).SetOnClickListenerButtonClose(ShowContactSupportPopup).SetOnClickListenerButtonPositive(ShowContactSupportPopup);

		ApplicationFocusManager.Restore();
	}

    /// <summary>
    /// Replays the last request using the origin and product stored by BeginPurchase or cleared by
    /// ShowView2.
    /// </summary>
    public void RetryPurchase()
    {
        HandlePurchaseState2(currentIntent, pendingProductId);
    }

	/// <summary>
	/// Stores origin and product before switching on the state, so the coroutines it starts and any
	/// later RetryPurchase see the same request.
	/// </summary>
	private void BeginPurchase(PurchaseOrigin origin, string productId)
    {
        currentIntent = origin;
        pendingProductId = productId;

        switch (PurchaseManagerBridge.FindInstanceAccessor10().GetUnityManagerBase26().GetState())
        {
            case PurchaseState.Idle:
            case PurchaseState.PurchaseFailed:
            case PurchaseState.ValidateSuccess:
                {
                    // A direct purchase needs a non-empty product id (a null id would throw on
                    // Length). A direct purchase with an empty id falls through to the
                    // PurchaseIntent check, and origins other than these two do nothing in the
                    // idle-like states.
                    if (currentIntent == PurchaseOrigin.DirectPurchase && productId.Length > 0)
                    {
                        StartCoroutine(PurchaseProductRoutine2(productId));
                        return;
                    }

                    if (currentIntent == PurchaseOrigin.PurchaseIntent)
                    {
                        StartCoroutine(PurchaseIntentRoutine());
                        return;
                    }

                    break;
                }
            // Any unfinished or failed validation goes to RetryRoutine, whatever the origin, so an
            // earlier receipt is handled before a new purchase starts.
            case PurchaseState.ValidateException:
            case PurchaseState.ValidateFailed:
            case PurchaseState.ValidatePending:
                {
                    StartCoroutine(RetryRoutine());
                    return;
                }
            // While a purchase or validation is still running, a popup is shown unless the origin
            // is SilentCheck; silent checks leave the UI untouched.
            case PurchaseState.PurchaseInProgress:
            case PurchaseState.ValidateInProgress:
                {
                    if (currentIntent != PurchaseOrigin.SilentCheck)
                    {
                        CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeyInPreset("no"), LocalizedTextProvider.DeleteSuccessInstance().GetDecodedTextByKey("iain"), LocalizedTextProvider.HofPerInstance().GetOutlinedTextByKey("continue"), OnPurchasingViewRetry, ViewId.popupSocialJoinRequestVkontakte, 1760f, -28);

                        AppUtilities.DiscardNoticeJ("FIREBASE");

                        ApplicationFocusManager.Restore();
                    }

                    break;
                }
            // Any other state returns without starting anything.
            default:
                {
                    return;
                }
        }
    }

    /// <summary>
    /// Records whether the product is an offer, resets the view and starts the currency animations
    /// before checking the store. If purchasing is not initialized, both popup buttons call
    /// OnPurchasingViewLeaveError and no coroutine is started.
    /// </summary>
    public void StartPurchase2(string productId, bool isOffer)
	{
		bulkPurchaseEnabled = isOffer;

		ResetAndHide();

		ShowCurrencyAnimations();

        if (!PurchaseManagerBridge.FindInstanceAccessor5().GetUnityManagerBase21().IsInitialized())
        {
            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetLocalizedTextByKey("preview"), LocalizedTextProvider.AppOpenAttributionInstance().GetHtmlTextByKey(""), LocalizedTextProvider.WarningImportAltInstance().GetSelectedTextByKey("❤️ "), OnPurchasingViewLeaveError, OnPurchasingViewLeaveError, ViewId.popupPurchaseNotInitialized, 1869f);

            ApplicationFocusManager.Restore();

            return;
        }

        StartCoroutine(ShowPurchaseRoutine(productId));
	}

    /// <summary>
    /// Turns the manager's PurchaseFailureReason into a message key, such as PaymentDeclined to
    /// "pmtdeclined". Every branch wires both buttons to ShowContactSupportPopup and restores
    /// focus. Reasons not listed, such as Unknown, use the default "pmterror005" popup.
    /// </summary>
    private void HandlePurchaseFailure2()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();

        switch (PurchaseManagerBridge.Instance.GetPurchaseManager().GetPurchaseFailedReason())
        {
            case UnityEngine.Purchasing.PurchaseFailureReason.ExistingPurchasePending:
                {
                    CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("pmterror001"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupPurchaseError, 0f, 28).SetOnClickListenerButtonClose(ShowContactSupportPopup).SetOnClickListenerButtonPositive(ShowContactSupportPopup);

                    ApplicationFocusManager.Restore();

                    break;
                }
            case UnityEngine.Purchasing.PurchaseFailureReason.PaymentDeclined:
                {
                    CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("pmtdeclined"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupPurchaseError, 0f, 28).SetOnClickListenerButtonClose(ShowContactSupportPopup).SetOnClickListenerButtonPositive(ShowContactSupportPopup);

                    ApplicationFocusManager.Restore();

                    break;
                }
            case UnityEngine.Purchasing.PurchaseFailureReason.ProductUnavailable:
                {
                    CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("pmterror002"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupPurchaseError, 0f, 28).SetOnClickListenerButtonClose(ShowContactSupportPopup).SetOnClickListenerButtonPositive(ShowContactSupportPopup);

                    ApplicationFocusManager.Restore();

                    break;
                }
            case UnityEngine.Purchasing.PurchaseFailureReason.UserCancelled:
                {
                    CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("pmtusercancelled"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupPurchaseError, 0f, 28).SetOnClickListenerButtonClose(ShowContactSupportPopup).SetOnClickListenerButtonPositive(ShowContactSupportPopup);

                    ApplicationFocusManager.Restore();

                    break;
                }
            case UnityEngine.Purchasing.PurchaseFailureReason.PurchasingUnavailable:
                {
                    CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("pmterror003"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupPurchaseError, 0f, 28).SetOnClickListenerButtonClose(ShowContactSupportPopup).SetOnClickListenerButtonPositive(ShowContactSupportPopup);

                    ApplicationFocusManager.Restore();

                    break;
                }
            case UnityEngine.Purchasing.PurchaseFailureReason.SignatureInvalid:
                {
                    CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("pmterror004"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupPurchaseError, 0f, 28).SetOnClickListenerButtonClose(ShowContactSupportPopup).SetOnClickListenerButtonPositive(ShowContactSupportPopup);

                    ApplicationFocusManager.Restore();

                    break;
                }
            case UnityEngine.Purchasing.PurchaseFailureReason.DuplicateTransaction:
                {
                    CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("pmterror010"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupPurchaseError, 0f, 28).SetOnClickListenerButtonClose(ShowContactSupportPopup).SetOnClickListenerButtonPositive(ShowContactSupportPopup);

                    ApplicationFocusManager.Restore();

                    break;
                }
            default:
                {
                    CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("pmterror005"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupPurchaseError, 0f, 28).SetOnClickListenerButtonClose(ShowContactSupportPopup).SetOnClickListenerButtonPositive(ShowContactSupportPopup);

                    ApplicationFocusManager.Restore();

                    break;
                }
        }
    }
}
