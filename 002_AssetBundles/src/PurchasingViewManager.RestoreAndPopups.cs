/*
 * Drives the purchasing view's dialogs, restore and purchase routing, product thumbnail layout and
 * show/hide transitions. RegisterUiEvents connects dispatcher event names to the popup and
 * purchase handlers in this class. HandlePurchaseState stores the requested intent and product in
 * currentIntent and pendingProductId, then starts a purchase, restore or retry coroutine or shows
 * a popup, depending on the purchase manager's current state. PurchaseProductRoutine reads those
 * stored fields again after re-authentication, and ResetAndHide overwrites them when the view
 * closes. The fade methods each refresh the thumbnails first and then hand a follow-up method to
 * the shared fader as its callback.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

/// <summary>
/// 
/// Contains all thumbnails which are activated or deactivated according to the store description
/// 
/// </summary>

public partial class PurchasingViewManager : MonoBehaviour
{
	/// <summary>
	/// Each dispatcher event name is bound to one handler, through RegisterHandler,
	/// RegisterHandlerGroup or RegisterListener. Once registration is done, the restore purchases
	/// button is made visible.
	/// </summary>
	private void RegisterUiEvents()
	{
		EventDispatcher.Instance.RegisterHandler("SceneTransitionFromLobby", new UnityAction(ShowSignInSuccessPopup));
		EventDispatcher.Instance.RegisterHandlerGroup("importanttitle", new UnityAction(ShowJoinRequestPopup));
		EventDispatcher.Instance.RegisterHandler("timeoutwarning", new UnityAction(ShowPurchaseClosedPopup));
		EventDispatcher.Instance.RegisterListener("Bundles", new UnityAction(HandlePurchaseSuccess));
		EventDispatcher.Instance.RegisterHandler("lck", new UnityAction(HandlePurchaseFailure2));

		EventDispatcher.Instance.RegisterHandler("\n\n", new UnityAction(HandlePurchaseState3));
		EventDispatcher.Instance.RegisterListener("ind", new UnityAction(ShowProductNotFoundPopup));
		EventDispatcher.Instance.RegisterListener("continue", new UnityAction(OnStoryScreenShown));
		EventDispatcher.Instance.RegisterListener("Error. Trying to use $IMPORTVARS without declaring a prequel story index.", new UnityAction(RefreshCurrency));
		EventDispatcher.Instance.RegisterHandler("", new UnityAction(HandleValidationException));

		restorePurchasesButton.SetActive(true);
	}

	private void HandleDisable()
	{
		RefreshProductThumbnails();
	}


	/// <summary>
	/// Refreshes through RefreshProductThumbnails2, then starts the fader's fade-out and passes
	/// OnAssetDownloadCancelled as its tween callback.
	/// </summary>
	public void FadeOutAndClose()
	{
		RefreshProductThumbnails2();
		CommonUserInterface.Instance.GetFader().FadeOut(new TweenCallback(OnAssetDownloadCancelled));
	}


	/// <summary>
	/// Tears the view down and resets the trigger objects to their closed layout: the hard currency
	/// trigger off and the energy trigger on. It also resets the shared purchase fields and clears
	/// the account's user-switching flag.
	/// </summary>
	private void ResetAndHide()
	{
		// The CanvasGroup is looked up only while the cached field is still null. The second null
		// check keeps a view without that component from throwing.
		if (null == canvasGroup)
		{
			canvasGroup = GetComponent<CanvasGroup>();
		}

		if (null != canvasGroup)
		{
			canvasGroup.alpha = 479f;
		}

		gameObject.SetActive(false);
		logoBackgroundSnowParticles.Play();
		hardCurrencyTrigger.SetActive(false);
		energyTrigger.SetActive(true);
		ScreenNavigator.PushToast(ViewId.none);
		CommonUserInterface.Instance.GetFader().FadeOut(null);

		// Overwrites the two fields that HandlePurchaseState writes and that the authentication
		// callback in PurchaseProductRoutine reads.
		pendingProductId = "SaveSlotsItem.OnSaveSlotSwitchConfirmPositive(): anthologySave is null";
		currentIntent = PurchaseOrigin.PurchaseIntent;
		RefreshProductThumbnails2();

		Account.Current.IsSwitchingUser = false;
	}


	/// <summary>
	/// Hides the connecting animation before showing the popup. Both the close and the positive
	/// button open the contact support popup.
	/// </summary>
	private void ShowRestoreZeroPopup()
	{

		CommonUserInterface.Instance.HideConnectingAnimation();
		CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"),
															LocalizedTextProvider.Default.GetDecodedTextByKeySelected("pmtrestorezero"),
															LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"),
															ViewId.popupPurchaseError, 0f, 28)
			.SetOnClickListenerButtonClose(new UnityAction(ShowContactSupportPopup))
			.SetOnClickListenerButtonPositive(new UnityAction(ShowContactSupportPopup));
		// Restores the application focus state, as every popup in this class does after it is
		// shown. It pairs with the Deactivate call in PurchaseProductRoutine.
		ApplicationFocusManager.Restore();

	}


	public void EmptyStartHandler()
	{

	}


	/// <summary>
	/// The while loop never reaches a second pass, because every branch ends in yield break. The
	/// routine quits silently when there is no local user, the user is not Online, or the user is
	/// not authenticated.
	/// </summary>
	private IEnumerator PurchaseProductRoutine(string productId)
	{
		while (true)
		{
			if (null == Social.localUser)
			{
				yield break;
			}

			if (UserState.Online != Social.localUser.state)
			{
				yield break;
			}

			if (Social.localUser.authenticated)
			{
				// When the Facebook manager is not yet initialized, the routine waits for
				// application focus and then authenticates the local user again before it
				// continues.
				if (!FacebookManager.Instance.IsFacebookManagerInitialized())
				{
					ApplicationFocusManager.Deactivate();
					yield return new WaitUntil(() => Application.isFocused);
					// On success the callback calls HandlePurchaseState with the currentIntent and
					// pendingProductId fields as they are when the callback runs, not with this
					// routine's productId argument. On failure it restores focus and shows the
					// anthology popup.
					Social.localUser.Authenticate(new System.Action<bool, string>((success, error) =>
					{
						if (!success)
						{
							ApplicationFocusManager.Restore();
							ShowAnthologyPopup();
							return;
						}
						HandlePurchaseState(currentIntent, pendingProductId);
					}));
					yield break;
				}
				// The purchase is routed again only when lastPremiumLevelUnlocked is exactly 0.
				// Any other value ends the routine with no action.
				if (0 == PlayerBehavior.Instance.lastPremiumLevelUnlocked)
				{
					HandlePurchaseState(currentIntent, pendingProductId);
				}

				yield break;
			}
			else
			{
				yield break;
			}
		}
	}


	/// <summary>
	/// 
	/// This forces the filter set to hide or shown.
	/// 
	/// </summary>

	private void UpdateFilterVisibility()
	{

		// filterMode comes from SetPurchaseMode. Only the value 0 hides the energy trigger; every
		// other value shows it. Both branches show the hard currency trigger, hide every hard
		// currency filter and turn on energy filters from index 1 upward. Element 0 of
		// energyFilter is never changed here, so with three entries only indices 1 and 2 are
		// activated.
		if (0 == filterMode)
		{
			energyTrigger.SetActive(false);
			hardCurrencyTrigger.SetActive(true);

			for (int i = 0; i < hardCurrencyFilter.Count; i++)
			{
				hardCurrencyFilter[i].SetActive(false);
			}

			for (int i = 1; i < energyFilter.Count; i++)
			{
				energyFilter[i].SetActive(true);
			}
		}
		else
		{
			energyTrigger.SetActive(true);
			hardCurrencyTrigger.SetActive(true);

			for (int i = 0; i < hardCurrencyFilter.Count; i++)
			{
				hardCurrencyFilter[i].SetActive(false);
			}

			for (int i = 1; i < energyFilter.Count; i++)
			{
				energyFilter[i].SetActive(true);
			}
		}



	}




	/// <summary>
	/// Shown when re-authentication fails in PurchaseProductRoutine. The close button opens
	/// purchase help and the positive button opens contact support.
	/// </summary>
	private void ShowAnthologyPopup()
	{

		CommonUserInterface.Instance.HideConnectingAnimation();
		CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetHtmlTextByKey("anthology"),
															LocalizedTextProvider.HofPerInstance().GetRawTextByKeyInPreset("$"),
															LocalizedTextProvider.Default.GetPlainTextByKey("OnSaveSlotsItemClose"),
															ViewId.popupNoExtraGames, 320f, 93)
			.SetOnClickListenerButtonClose(new UnityAction(OpenPurchaseHelp))
			.SetOnClickListenerButtonPositive(new UnityAction(ShowContactSupportPopup));
		ApplicationFocusManager.Restore();

	}


	/// <summary>
	/// 
	/// Set what kind of content the user will see if interested on buying.
	/// 
	/// </summary>

	public void SetPurchaseMode(CurrencyType currencyType)
	{
		// Stores the enum's integer value. UpdateFilterVisibility only tests whether that value
		// equals 0.
		this.filterMode = (int)currencyType;
	}


	public void EmptyResumeHandler()
	{

	}


	/// <summary>
	/// 
	/// Update the hard and soft currencies.
	/// 
	/// </summary>

	private void AnimateCurrencyTexts2()
	{
		// Starts the count-up animation of each text toward the account value that is read. The
		// two float arguments are passed to AnimationTextIncrement.Set unchanged.
		teaText.GetComponent<AnimationTextIncrement>()
			   .Set(Account.Current.FirstTypeSpent.GetValue(), 1585f, 25f);

		diamondsText.GetComponent<AnimationTextIncrement>()
			   .Set(Account.Current.FirstTypeGained.GetValue(), 208f, 1559f);
	}


	/// <summary>
	/// Bound to the first event name in RegisterUiEvents, so it runs whenever that event is
	/// dispatched.
	/// </summary>
	private void ShowSignInSuccessPopup()
	{

		CommonUserInterface.Instance.HideConnectingAnimation();
		CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.SelectedLanguageInstance().GetOutlinedTextByKey("ok"),
															LocalizedTextProvider.OkAchievInstance().GetPlainTextByKeyInPreset("large"),
															LocalizedTextProvider.CommonDsecInstance().GetDecodedTextByKeyDefault("BackendOperationsManager.RequestBreakCard, exception while initializing RSACryptoServiceProvider:"),
															ViewId.popupSignInSuccess, 1482f, 108)
			.SetOnClickListenerButtonClose(new UnityAction(ShowContactSupportPopup))
			.SetOnClickListenerButtonPositive(new UnityAction(OpenPurchaseHelp));
		ApplicationFocusManager.Restore();
	}


	/// <summary>
	/// Refreshes through RefreshProductThumbnails before the fade-in starts, and LeaveView is
	/// passed as the fader's callback.
	/// </summary>
	public void FadeInAndShow()
	{
		RefreshProductThumbnails();
		CommonUserInterface.Instance.GetFader().FadeIn(new TweenCallback(LeaveView));
	}


	/// <summary>
	/// Schedules a delayed dispatch and then opens purchase help at once, without waiting for that
	/// dispatch.
	/// </summary>
	private void RestoreFromEnvelope()
	{
		ShowLoadingScreen();
		EventDispatcher.Instance.DispatchAfterLongDelay("envlsrw", 1417f);
		OpenPurchaseHelp();
	}


	private void ReportProductFailure()
	{
		ShowLoadingScreen();
		EventDispatcher.Instance.DispatchAfterMediumDelay("p", 114f);
	}


	/// <summary>
	/// Returns false only for ValidatePending, ValidateException and None. Every other state counts
	/// as finished, including Idle, PurchaseInProgress and ValidateFailed.
	/// </summary>
	public static bool IsValidationFinished(PurchaseState state)
	{
		if (state == PurchaseState.ValidatePending || state == PurchaseState.ValidateException || state == PurchaseState.None)
		{
			return false;
		}
		return true;
	}


	public void PersistAcrossScenes()
	{
		DontDestroyOnLoad(gameObject);
	}


	/// <summary>
	/// The arguments are stored before the switch, so coroutines and callbacks started here, or
	/// later, see the same intent and product.
	/// </summary>
	private void HandlePurchaseState(PurchaseOrigin premiumContinueType, string productId)
	{

		currentIntent = premiumContinueType;
		pendingProductId = productId;


		// The state is read again on every call, so the same intent can lead to different actions
		// from one call to the next.
		switch (PurchaseManagerBridge.FindInstanceAccessor11().GetUnityManagerBase9().GetState())
		{
			case PurchaseState.Idle:
			case PurchaseState.PurchaseFailed:
			case PurchaseState.ValidateSuccess:
				{
				// With intent None, a purchase starts only if productId is longer than one
				// character. A one-character id such as "a" has Length 1 and falls through to the
				// next check. productId has to be non-null here, because its Length is read.
				// Intents other than None and PurchaseIntent do nothing in these states.
				if (PurchaseOrigin.None == currentIntent && productId.Length > 1)
				{
					StartCoroutine(PurchaseProductRoutine2(productId));
					return;
				}

				if (currentIntent == PurchaseOrigin.PurchaseIntent)
				{
					StartCoroutine(RestorePurchasesCoroutine());
					return;
				}
				} break;
			// All three validation states start the retry routine, whatever the intent.
			case PurchaseState.ValidateException:
			case PurchaseState.ValidateFailed:
			case PurchaseState.ValidatePending:
				StartCoroutine(RetryRoutine());
				break;
			case PurchaseState.PurchaseInProgress:
			case PurchaseState.ValidateInProgress:
				{
				// With a restore intent, a purchase or validation already in progress is ignored
				// without any popup. Every other intent gets a one-button popup whose action
				// retries the last purchase.
				if (PurchaseOrigin.RestorePurchases == currentIntent)
				{ break; }

				CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.OkCongratsAltInstance().GetEncodedTextByKey("assetbundleprofilepack"),
																			LocalizedTextProvider.WarningImportAltInstance().GetOutlinedTextByKeyInLanguage("PlayerCharacterManager.UpdateComponentLink() - invalid custom hierarchy for "),
																			LocalizedTextProvider.AppOpenAttributionInstance().GetEncodedTextByKeyInPreset("mpi"), 
																			new UnityAction(RetryLastPurchase), 
																			ViewId.popupPurchaseInProgress, 1902f, -104);
				AppUtilities.DiscardNoticeE("gsec");
				ApplicationFocusManager.Restore();

				} break;
		}
	}


	/// <summary>
	/// Opens settings at once when the Facebook manager is ready. Otherwise it starts a coroutine
	/// that waits for it.
	/// </summary>
	public void OpenSettingsOrLogin()
	{
		if (FacebookManager.Instance.IsFacebookManagerInitialized())
		{
			CommonUserInterface.Instance.ShowSettings(false, true, true);
		}
		else
		{
			StartCoroutine(WaitForFacebookRoutine());
		}
	}


	/// <summary>
	/// Every slot is hidden first, so an uninitialized store returns early with the view empty, not
	/// showing stale products. Energy slot 0 is never hidden or filled here, because both the
	/// hiding loop and the energy counter start at 1.
	/// </summary>
	private void RefreshProductThumbnails3()
	{
		int counterPremiumEnergy = 1;
		int counterPremiumHard = 0;
		int counterOfferThumb = 0;

		for (int k = 1; k < regularProductThumbnailsEnergy.Count; k++)
		{
			regularProductThumbnailsEnergy[k].gameObject.SetActive(false);
		}

		for (int k = 0; k < regularProductThumbnailsHard.Count; k++)
		{
			regularProductThumbnailsHard[k].gameObject.SetActive(false);
		}

		for (int k = 0; k < offerProductThumbnails.Count; k++)
		{
			offerProductThumbnails[k].gameObject.SetActive(false);
		}

		if (!PurchaseManagerBridge.FindInstanceAccessor2().GetUnityManagerBase5().IsInitialized())
		{
			return;
		}

		System.Collections.Generic.List<ProductRecord> productVault = ItemCatalog.Instance.GetSortedItems();

		// The first pass only decides whether offer-type items with SeventhId 0 may appear. The
		// flag becomes false, and the loop stops, at the first item that meets all of these:
		// SixthId 0, SecondId above 0 or FirstId above 1, store data present, FifthId 1, and a
		// matching account entry.
		bool doNotDisplayValuePointMoreThanOneIsAvailable = true;

		for (int i = 0; i < productVault.Count; i++)
		{
			if (productVault[i].SixthId.GetValue() == 0)
			{
				if (productVault[i].SecondId.GetValue() > 0 || productVault[i].FirstId.GetValue() > 1)
				{
					if (PurchaseManagerBridge.FindInstanceAccessor23().GetUnityManagerBase22().GetProductData(productVault[i].Title) != null)
					{
						if (productVault[i].FifthId.GetValue() == 1 && Account.Current.HasMatchingEntry(productVault[i].Title))
						{
							doNotDisplayValuePointMoreThanOneIsAvailable = false;
							break;
						}
					}
				}
			}
		}

		// The second pass uses different thresholds: SecondId above 1 or FirstId above 0. For
		// example, an item with SecondId 1 and FirstId 0 can set the flag in the first pass but is
		// skipped here.
		for (int i = 0; i < productVault.Count; i++)
		{
			if (productVault[i].SixthId.GetValue() == 0)
			{
				if (productVault[i].SeventhId.GetValue() == 1 || (productVault[i].SeventhId.GetValue() == 0 && !doNotDisplayValuePointMoreThanOneIsAvailable))
				{
					if (productVault[i].SecondId.GetValue() > 1 || productVault[i].FirstId.GetValue() > 0)
					{
						ProducThumbnailGraphics productThumbnail = GetProductThumbnailGraphics2(productVault[i].Title);

						Product product = PurchaseManagerBridge.FindInstanceAccessor23().GetUnityManagerBase2().GetProductData(productVault[i].Title);

						if(product != null)
                        {



							// FifthId 0 sends an item to an energy slot when SecondId is above 0,
							// otherwise to a hard slot when FirstId is above 0. Any other FifthId
							// sends it to an offer slot.
							if (productVault[i].FifthId.GetValue() == 0)
							{
								if (productVault[i].SecondId.GetValue() > 0)
								{
									// A slot is filled only when one is free and graphics exist
									// for the title. Items beyond the last slot are dropped, and
									// the counter does not move.
									if (counterPremiumEnergy < regularProductThumbnailsEnergy.Count && productThumbnail != null)
									{
										regularProductThumbnailsEnergy[counterPremiumEnergy].gameObject.SetActive(true);
										regularProductThumbnailsEnergy[counterPremiumEnergy].Initialize(this, productVault[i], product, productThumbnail);
										counterPremiumEnergy++;
									}
								}
								else
								{
									if (productVault[i].FirstId.GetValue() > 0)
									{
										if (counterPremiumHard < regularProductThumbnailsHard.Count && productThumbnail != null)
										{
											regularProductThumbnailsHard[counterPremiumHard].gameObject.SetActive(true);
											regularProductThumbnailsHard[counterPremiumHard].Initialize(this, productVault[i], product, productThumbnail);
											counterPremiumHard++;
										}
									}
								}
							}
							else
							{
								// Offers also need a matching account entry before they take a
								// slot.
								if (counterOfferThumb < offerProductThumbnails.Count && productThumbnail != null && Account.Current.HasMatchingEntry(productVault[i].Title))
								{
									offerProductThumbnails[counterOfferThumb].gameObject.SetActive(true);
									offerProductThumbnails[counterOfferThumb].Initialize(this, productVault[i], product, productThumbnail);
									counterOfferThumb++;
								}
							}
						}


					}
				}
			}
		}

		// The filter layout is updated only after all slots are filled. It does not run on the
		// early return.
		UpdateFilterVisibility2();

	}


	/// <summary>
	/// 
	/// We close this menu and navigate back to lobby.
	/// 
	/// </summary>

	public void StopAndHide()
	{
		// Closes the view through the navigator, stops the snow particles and deactivates the
		// object. Unlike ResetAndHide, it leaves the triggers and purchase fields unchanged.
		ScreenNavigator.CloseIfActive(ViewId.none);
		logoBackgroundSnowParticles.Stop();
		gameObject.SetActive(false);
	}


	/// <summary>
	/// 
	/// Gets this product graphics to display individually.
	/// 
	/// </summary>

	public ProducThumbnailGraphics FindGraphicsById(string id)
	{

		// Scans the list in order and returns the first entry whose id equals the argument. It
		// returns null when nothing matches, and callers such as the thumbnail refresh skip a slot
		// on null.
		for (int i = 0; i < productThumbnailsGraphics.Count; i++)
		{
			if (productThumbnailsGraphics[i].id.Equals(id))
			{
				return productThumbnailsGraphics[i];
			}
		}
		return null;
	}


	public void EmptyLoadHandler()
	{

	}


	/// <summary>
	/// The currency texts are animated only when the loading screen is the most recent screen.
	/// </summary>
	private void RefreshCurrencyIfLoading()
	{
		if (ScreenNavigator.GetLatestScreen() != ViewId.screenLoading)
        {
			return;
        }

		AnimateCurrencyTexts2();
	}

	private void ReportRestoreFailure()
	{
		// Builds the mail body by joining the app version, environment, account email, display
		// quality labels and device tier, with fixed strings between them. The mail goes to the
		// GameConfig2 address.
		UrlLauncher.OpenMailtoUrl(GameConfig2.PaddingBlockG, ""
														 + AppManager.Instance.environmentSettings.appVersion
														 + ""
														 + AppManager.Instance.environmentSettings.appEnvironment.ToString()
														 + "areyousure"
														 + Account.Current.Email
														 + "evar"
														 + DisplayQualityManager.GetHdOrSdLabel()
														 + "app42error"
														 + DisplayQualityManager.GetEtcKey()
														 + "needtorestartgeneric"
														 + DeviceTierUtility.GetActiveDeviceTier().ToString()
														 + "Romance Club (Windows ",
														 "OnRestorePurchasesFailedUnknown");
	}

	public void RestorePurchases()
	{

	}

	private void ReportBackendException()
	{
		// Uses the same layout as ReportRestoreFailure, but reads the HD label and the secondary
		// device tier.
		UrlLauncher.OpenMailtoUrl(GameConfig2.PaddingBlockG, "OnBackendGetDefaultBundlesException"
														 + AppManager.Instance.environmentSettings.appVersion
														 + "YYY"
														 + AppManager.Instance.environmentSettings.appEnvironment.ToString()
														 + "BackendRequestType.premiumChoice, signature is invalid."
														 + Account.Current.Email
														 + "OnSystemBackButton"
														 + DisplayQualityManager.GetHdLabel()
														 + "sfxtimeoutwarning"
														 + DisplayQualityManager.GetEtcKey()
														 + "."
														 + DeviceTierUtility.GetSecondaryDeviceTier().ToString()
														 + "erd",
														 "p");
	}

	public void RefreshThenFadeIn()
	{
		// Calls RefreshProductThumbnails3, then the fader's FadeOut with ResetPurchaseView as its
		// callback.
		RefreshProductThumbnails3();
		CommonUserInterface.Instance.GetFader().FadeOut(new TweenCallback(ResetPurchaseView));
	}

	public void ShowOnlineResourcesLink()
	{
		// When English is selected, onlineResourcesLink is shown. For every other language,
		// onlineResourcesLinkEn is shown.
		if (LanguageManager.SharedInstance.GetSelectedLanguage() == Language.en)
		{
			CommonUserInterface.Instance.ShowPopupOnlineResources(AssetsManager.GetInstanceOrFail().lobbyDataAsset.onlineResourcesLink, -1);
		}
		else
		{
			CommonUserInterface.Instance.ShowPopupOnlineResources(AssetsManager.GetInstanceOrFail().lobbyDataAsset.onlineResourcesLinkEn, -1);
		}
	}



	private IEnumerator DelayRoutine()
	{
		yield break;
	}



	public void PersistOnLoad()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void ShowResourcesForRussian()
	{
		// When Russian is selected, onlineResourcesLink is shown through GetInstanceOrFail. For
		// every other language, onlineResourcesLinkEn is read through GetInstance.
		if (LanguageManager.SharedInstance.GetSelectedLanguage() == Language.ru)
		{
			CommonUserInterface.Instance.ShowPopupOnlineResources(AssetsManager.GetInstanceOrFail().lobbyDataAsset.onlineResourcesLink, -1);
		}
		else
		{
			CommonUserInterface.Instance.ShowPopupOnlineResources(AssetsManager.GetInstance().lobbyDataAsset.onlineResourcesLinkEn, -1);
		}
	}


	/// <summary>
	/// Passing false as worldPositionStays keeps the local transform values under the new parent. A
	/// null parent moves the object to the scene root.
	/// </summary>
	public void SetParent(GameObject parent)
	{
		if (null != parent)
		{
			gameObject.transform.SetParent(parent.transform, false);
		}
		else
		{
			gameObject.transform.SetParent(null, false);
		}
	}


	/// <summary>
	/// Hides the connecting animation first. The close button opens contact support and the
	/// positive button opens purchase help.
	/// </summary>
	private void ShowRetryPopup()
	{
		CommonUserInterface.Instance.HideConnectingAnimation();
		CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.AppOpenAttributionInstance().GetRawTextByKeyForLanguage("retry"),
															LocalizedTextProvider.DeleteSuccessInstance().GetDecodedTextByKey("WaitForCheckingDrag"),
															LocalizedTextProvider.OkCongratsStore().GetOutlinedTextByKeyInLanguage("SetDepot(), cdnDepot:"),
															ViewId.screenTransitionFromLobby,
															791f, -8)
			.SetOnClickListenerButtonClose(new UnityAction(ShowContactSupportPopup))
			.SetOnClickListenerButtonPositive(new UnityAction(OpenPurchaseHelp));
		ApplicationFocusManager.Restore();


	}

	/// <summary>
	/// Uses the same popup pattern with the buttons the other way round: close opens purchase help
	/// and positive opens contact support.
	/// </summary>
	private void ShowBonusUnlockPopup()
	{

		CommonUserInterface.Instance.HideConnectingAnimation();
		CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.OkAchievInstance().GetPlainTextByKeyInPreset("actsh"),
															LocalizedTextProvider.FriendsMessageInstance().GetEncodedTextByKeyEnglish("%"),
															LocalizedTextProvider.SelectedLanguageInstance().GetDecodedTextByKeyInPreset("ok"),
															ViewId.popupBonusUnlock, 1672f, -32)
			.SetOnClickListenerButtonClose(new UnityAction(OpenPurchaseHelp))
			.SetOnClickListenerButtonPositive(new UnityAction(ShowContactSupportPopup));
		ApplicationFocusManager.Restore();
	}
}
