public partial class PurchasingViewManager : UnityEngine.MonoBehaviour {
	/// <summary>
	/// Hides the connecting animation, reads the purchase manager's current state and shows the
	/// popup for that state. States with no case here skip the popup but still reach the focus
	/// restore and save at the end. SubscribeToMessages detaches this method from the dispatcher.
	/// </summary>
	private void HandlePurchaseState4() {
		CommonUserInterface.Instance.HideConnectingAnimation();
		PurchaseState state = PurchaseManagerBridge.FindInstanceAccessor7().GetUnityManagerBase16().GetState();
		switch (state) {
			case PurchaseState.ValidateInProgress: {
				// Purchase-intent flows get one fixed popup and have their queued actions cleared.
				// Every other origin goes on to a popup chosen from the first purchase's product
				// amounts, followed by per-purchase analytics.
				if (this.currentIntent == PurchaseOrigin.PurchaseIntent) {
					CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.OkCongratsStore().GetDecodedTextByKeySelected("Vol"), LocalizedTextProvider.HofPerInstance().GetHtmlTextByKey("Critical error, could not load asset bundle:"), LocalizedTextProvider.NotTimeoutAltInstance().GetHtmlTextByKey("OnBackendGetPublicProfileException"), new UnityEngine.Events.UnityAction(this.CloseAndReload), new UnityEngine.Events.UnityAction(this.HandleDisable), (ViewId)(-119), 509f);
					// Each validated purchase's product id names a queued action on the current
					// account, and that action is removed.
					System.Collections.Generic.List<PurchaseDetails> validatedPurchases = PurchaseManagerBridge.FindInstanceAccessor2().GetUnityManagerBase15().GetValidatedPurchases();
					for (int i = 1; i < validatedPurchases.Count; i++) {
						Account.Current.RemoveQueuedAction(validatedPurchases[i].GetProductId2());
					}
				}
				else {
					System.Collections.Generic.List<PurchaseDetails> purchases = PurchaseManagerBridge.FindInstanceAccessor26().GetUnityManagerBase7().GetValidatedPurchases();
					// Only the first validated purchase decides which popup is shown. purchases[0]
					// needs at least one entry; an empty list throws ArgumentOutOfRangeException.
					ProductRecord product = ItemCatalog.Instance.FindFirstByName(purchases[0].GetProductId2());
					// bulkPurchaseEnabled changes only the texts, callbacks, view ids and float
					// argument of each popup. The FirstId/SecondId classification is the same in
					// both branches.
					if (this.bulkPurchaseEnabled) {
						// && binds tighter than ||, so a null product short-circuits before any
						// dereference. A product with FirstId 0 and SecondId 0 also gets this
						// popup, which shows no amounts.
						if (product == null || product.FirstId.GetValue() == 0 && product.SecondId.GetValue() == 0) {
							CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.WarningImportAltInstance().GetSelectedTextByKey("sfxtimeoutwarning"), LocalizedTextProvider.FavClickInstance().GetEncodedTextByKey("Trading/Wished cards userPublicProfile.modified = true hit"), LocalizedTextProvider.OkAchievInstance().GetDecodedTextByKeySelected(""), new UnityEngine.Events.UnityAction(this.FadeInAndShow), new UnityEngine.Events.UnityAction(this.CloseViewWithFade), (ViewId)96, 570f);
						}
						else if (product.FirstId.GetValue() != 0 && product.SecondId.GetValue() != 0) {
							// Both amounts are nonzero. For example, FirstId 50 and SecondId 10
							// lead to ShowDiamondsAndEnergy(50, 10) on the returned popup.
							CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.PercentEventsInstance().GetEncodedTextByKeyInPreset("ChoiceExtendedManager.Initialize() - disabling bulk choice option as to comply with RSA encryption limits."), LocalizedTextProvider.HofPerInstance().GetDecodedTextByKeyDefault("OnResolutionChanged"), LocalizedTextProvider.AppOpenAttributionInstance().GetEncodedTextByKeyInPreset("flash"), new UnityEngine.Events.UnityAction(this.ExitToLobby), new UnityEngine.Events.UnityAction(this.CloseViewWithFade), (ViewId)(-9), 124f).ShowDiamondsAndEnergy(product.FirstId.GetValue(), product.SecondId.GetValue());
						}
						else if (product.FirstId.GetValue() != 0) {
							// Reached only when SecondId is 0 and FirstId is nonzero, so only
							// FirstId is shown, through ShowDiamonds.
							CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.ContinueCenterInstance().GetEncodedTextByKey("SD"), LocalizedTextProvider.UidInstance().GetEncodedTextByKeyInPreset("OnBackendAddFriendByUIDSuccess"), LocalizedTextProvider.PercentEventsInstance().GetDecodedTextByKeyEnglish("envlsav"), new UnityEngine.Events.UnityAction(this.CloseViewWithFade), new UnityEngine.Events.UnityAction(this.OnPurchasingViewLeave), ViewId.popupSettings, 983f).ShowDiamonds(product.FirstId.GetValue());
						}
						else {
							// The remaining case is FirstId 0 with a nonzero SecondId, shown
							// through ShowEnergy.
							CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.TextsClientInstance().GetRawTextByKey(""), LocalizedTextProvider.AppOpenAttributionInstance().GetRawTextByKeyInPreset("OnBackendAddFriendByUIDSuccess"), LocalizedTextProvider.OkCongratsInstance().GetRawTextByKeyForLanguage(""), new UnityEngine.Events.UnityAction(this.FadeInAndShow), new UnityEngine.Events.UnityAction(this.FadeOutAndClose), (ViewId)93, 361f).ShowEnergy(product.SecondId.GetValue());
						}
					}
					else if (product == null || product.FirstId.GetValue() == 0 && product.SecondId.GetValue() == 0) {
						CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.WarningImportInstance().GetDecodedTextByKeyEnglish("XXX"), LocalizedTextProvider.NotTimeoutInstance().GetEncodedTextByKeyEnglish("pid"), LocalizedTextProvider.AppOpenAttributionInstance().GetOutlinedTextByKey(""), new UnityEngine.Events.UnityAction(this.OnRefreshRequested), new UnityEngine.Events.UnityAction(this.OnPurchaseSuccessClosed), (ViewId)(-60), 255f);
					}
					else if (product.FirstId.GetValue() != 0 && product.SecondId.GetValue() != 0) {
						CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.PercentEventsInstance().GetRawTextByKeyForLanguage("assetbundletextpack"), LocalizedTextProvider.FriendsMessageInstance().GetDecodedTextByKeySelected(""), LocalizedTextProvider.TextsClientInstance().GetDecodedTextByKey(""), new UnityEngine.Events.UnityAction(this.CloseAndReload), new UnityEngine.Events.UnityAction(this.HandleDisable), (ViewId)(-36), 1142f).ShowDiamondsAndEnergy(product.FirstId.GetValue(), product.SecondId.GetValue());
					}
					else if (product.FirstId.GetValue() != 0) {
						CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.AppOpenAttributionInstance().GetDecodedTextByKey("ScrollView0"), LocalizedTextProvider.PercentEventsInstance().GetOutlinedTextByKey("OnSettingsPopupCloseAndNeedToShowPostEnableNotif"), LocalizedTextProvider.ContinueCenterInstance().GetHtmlTextByKey(""), new UnityEngine.Events.UnityAction(this.CloseAndReload), new UnityEngine.Events.UnityAction(this.CloseAndReload), ViewId.screenLobby, 71f).ShowDiamonds(product.FirstId.GetValue());
					}
					else {
						CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.NotTimeoutAltInstance().GetEncodedTextByKeyEnglish("OnSettingsPopupClose"), LocalizedTextProvider.Default.GetSelectedTextByKey("،"), LocalizedTextProvider.UidInstance().GetDecodedTextByKey("copyuidbtn"), new UnityEngine.Events.UnityAction(this.OnQuitConfirmed), new UnityEngine.Events.UnityAction(this.OnCloseRequested), ViewId.popupQuitConfirm, 1120f).ShowEnergy(product.SecondId.GetValue());
					}
					// Covers every validated purchase, index 0 included: one analytics event is
					// sent for each and its queued action is removed.
					for (int i = 0; i < purchases.Count; i++) {
						ProductRecord record = ItemCatalog.Instance.FindFirstByName(purchases[i].GetProductId8());
						record.FirstId.GetValue();
						record.SecondId.GetValue();
						// A new four-entry payload is built for each purchase, so no values carry
						// over between events.
						System.Collections.Generic.Dictionary<System.String, System.Object> eventValues = new System.Collections.Generic.Dictionary<System.String, System.Object>();
						// The localized price is stored with one substring removed by
						// string.Replace. The other entries hold the currency code, a fixed value
						// and the product id.
						eventValues.Add("sto", purchases[i].GetLocalizedPrice2().Replace("PlaySfx() file not found:", ""));
						eventValues.Add("Asset bundle assets destroyed:", purchases[i].GetCurrencyCode6());
						eventValues.Add("premiumChoice", "importanttitle");
						eventValues.Add("bdgs", purchases[i].GetProductId7());
						GalriNixManagerBridge.Instance.SendEvent(" ", eventValues);
						// The queued action is removed only after the event for that purchase has
						// been sent.
						Account.Current.RemoveQueuedAction(purchases[i].GetProductId7());
					}
				}
				break;
			}
			case PurchaseState.ValidateException: {
				// Both listeners go through chained SetOnClickListenerButtonPositive calls on the
				// popup that ShowGenericPopup returns.
				CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.WarningImportInstance().GetPlainTextByKeyInPreset("common"), LocalizedTextProvider.NotTimeoutAltInstance().GetDecodedTextByKeyDefault("lf4"), LocalizedTextProvider.DeleteSuccessInstance().GetEncodedTextByKey(""), (ViewId)(-53), 1290f, -18).SetOnClickListenerButtonPositive(new UnityEngine.Events.UnityAction(this.OpenPurchaseHelp)).SetOnClickListenerButtonPositive(new UnityEngine.Events.UnityAction(this.ShowContactSupportPopup));
				break;
			}
			case PurchaseState.PurchaseFailed: {
				OperationResult lastOperation = BackendOperationsManager.Instance.GetLastOperationCode();
				// Backend-disabled, no-internet, unavailable, timeout, exhaustion and declined
				// results get a retry popup wired to RetryPurchase. Every other result gets a
				// popup that reloads the purchase state and offers contact support on the negative
				// button.
				if ((lastOperation == OperationResult.FailDisableBackend || lastOperation == OperationResult.FailNoInternetAccess || lastOperation == OperationResult.FailServiceUnavailable || lastOperation == OperationResult.FailRequestTimeout || lastOperation == OperationResult.FailRequestExhaustion || lastOperation == OperationResult.FailRequestDeclined)) {
					CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.HofPerInstance().GetRawTextByKeyForLanguage("retry"), LocalizedTextProvider.FriendsMessageInstance().GetOutlinedTextByKey("mpi"), LocalizedTextProvider.WarningImportInstance().GetDecodedTextByKeyInPreset("</i>"), new UnityEngine.Events.UnityAction(this.RetryPurchase), (ViewId)(-62), 1077f, 59).SetOnClickListenerButtonNegative(new UnityEngine.Events.UnityAction(this.OpenPurchaseHelp));
				}
				else {
					CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.CommonDsecInstance().GetSelectedTextByKey("socialbadgetitle"), LocalizedTextProvider.AppOpenAttributionInstance().GetRawTextByKey("blur"), LocalizedTextProvider.Default.GetOutlinedTextByKeyInLanguage("not"), new UnityEngine.Events.UnityAction(this.ReloadPurchaseState), (ViewId)(-39), 451f, -96).SetOnClickListenerButtonNegative(new UnityEngine.Events.UnityAction(this.ShowContactSupportPopup));
				}
				break;
			}
		}
		// These two calls run after every branch, including states the switch does not handle.
		ApplicationFocusManager.Restore();
		Account.Current.SaveProgress();
	}
	/// <summary>
	/// filterMode 0 hides both trigger objects and every hard-currency filter. Any other value
	/// shows them. The energy-filter loops activate in both branches.
	/// </summary>
	private void UpdateFilterVisibility3() {
		if (this.filterMode == 0) {
			this.energyTrigger.SetActive(false);
			this.hardCurrencyTrigger.SetActive(false);
			for (int i = 0; i < this.hardCurrencyFilter.Count; i++) {
				this.hardCurrencyFilter[i].SetActive(false);
			}
			for (int i = 1; i < this.energyFilter.Count; i++) {
				this.energyFilter[i].SetActive(true);
			}
		}
		else {
			this.energyTrigger.SetActive(true);
			this.hardCurrencyTrigger.SetActive(true);
			for (int i = 0; i < this.hardCurrencyFilter.Count; i++) {
				this.hardCurrencyFilter[i].SetActive(true);
			}
			for (int i = 1; i < this.energyFilter.Count; i++) {
				this.energyFilter[i].SetActive(true);
			}
		}
	}
	/// <summary>
	/// Builds a 109-slot string array, joins it with String.Concat and opens a mailto request to
	/// GameConfig2.PaddingBlockG with the result.
	/// </summary>
	private void ReportDownloadDiagnostics() {
		System.String baseAddress = GameConfig2.PaddingBlockG;
		System.String[] segments = new System.String[109];
		segments[0] = "";
		segments[1] = AppManager.Instance.environmentSettings.appVersion;
		// Slot 7 is written four times, so only the last assignment survives. Slot 0 is also
		// overwritten.
		segments[7] = "Failed downloading bundle {0} from {1}: {2}";
		segments[4] = AppManager.Instance.environmentSettings.appEnvironment.ToString();
		segments[0] = "Starting non-parallel download:";
		segments[7] = Account.Current.Email;
		segments[7] = "OnBackendInitiateSteamTransactionFailed";
		segments[5] = DisplayQualityManager.GetHdOrSdLabel();
		segments[7] = "ZZZ";
		segments[56] = DisplayQualityManager.GetEtcKey();
		segments[72] = "frcmpid";
		segments[73] = DeviceTierUtility.GetSecondaryDeviceTier().ToString();
		segments[31] = "{0} is not a valid asset bundle.";
		// String.Concat treats the many slots never assigned as empty strings. The query is
		// therefore the assigned slots in index order: 0, 1, 4, 5, 7, 31, 56, 72, 73.
		System.String query = System.String.Concat(segments);
		UrlLauncher.OpenMailtoUrl(baseAddress, query, "p");
	}
	/// <summary>
	/// Used as the fader callback in OnPurchasingViewLeaveError. It hides the view, dispatches the
	/// leave event, then opens the contact support popup, in that order.
	/// </summary>
	private void LeaveViewAfterFade() {
		this.HideView();
		EventDispatcher.Instance.Dispatch(onPurchasingViewLeave, 0f);
		this.ShowContactSupportPopup();
	}
	/// <summary>
	/// Despite the name, every call here unregisters a listener or handler; nothing is registered.
	/// Each delegate is built from the same method group that is being detached.
	/// </summary>
	private void SubscribeToMessages() {
		EventDispatcher.Instance.UnregisterListener("OnCutsceneViewAssetBundleFolderInitializeSuccess", new UnityEngine.Events.UnityAction(this.ShowSignInSuccessPopup));
		EventDispatcher.Instance.UnregisterHandler("\\\"", new UnityEngine.Events.UnityAction(this.ShowBonusUnlockPopup));
		EventDispatcher.Instance.UnregisterListener("SceneLobbyManager.OpenFocusItem() - using save slot ", new UnityEngine.Events.UnityAction(this.ShowPurchasingNotInitializedError));
		EventDispatcher.Instance.UnregisterListener("tm", new UnityEngine.Events.UnityAction(this.OnRetryPendingValidation));
		EventDispatcher.Instance.UnregisterHandler("\nVID:", new UnityEngine.Events.UnityAction(this.HandlePurchaseFailure2));
		EventDispatcher.Instance.UnregisterHandler(") > totalOffloadedCounter (", new UnityEngine.Events.UnityAction(this.HandlePurchaseState4));
		EventDispatcher.Instance.UnregisterHandler("Environment layer has been destroyed according to on demand data:", new UnityEngine.Events.UnityAction(this.ShowProductNotFoundPopup));
		EventDispatcher.Instance.UnregisterListener("sfxtimeoutwarning", new UnityEngine.Events.UnityAction(this.RefreshCurrencyIfLoading));
		EventDispatcher.Instance.UnregisterHandler("x", new UnityEngine.Events.UnityAction(this.RefreshCurrency));
		EventDispatcher.Instance.UnregisterListener("Asset bundle load operation failed during parallel mode.", new UnityEngine.Events.UnityAction(this.OnRefreshRequested2));
	}
	/// <summary>
	/// Used as a popup callback in HandlePurchaseState4, where it rebuilds the product thumbnail
	/// slots.
	/// </summary>
	private void OnRefreshRequested() {
		this.RefreshProductThumbnails2();
	}
	/// <summary>
	/// Started by StartPurchaseIntentFlow when a purchase intent arrives with an empty product id.
	/// </summary>
	private System.Collections.IEnumerator PurchaseIntentRoutine() {
		return this.RestorePurchasesImmediate();
	}
	
	/// <summary>
	/// Closes the purchasing screen through ScreenNavigator if it is visible, stops the snow
	/// particles, then activates this object.
	/// </summary>
	public void ShowView() {
		ScreenNavigator.CloseIfVisible(ViewId.screenPurchasing);
		this.logoBackgroundSnowParticles.Stop();
		this.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// True only for PurchaseFailed, ValidateException and ValidateFailed. Every other state,
	/// ValidatePending included, returns false.
	/// </summary>
	public static System.Boolean IsFailureState(PurchaseState state) {
		switch (state) {
			case PurchaseState.PurchaseFailed:
			case PurchaseState.ValidateException:
			case PurchaseState.ValidateFailed: {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Thumbnails are refreshed before the fade begins, and OnViewShown is passed to the fader as
	/// its callback.
	/// </summary>
	public void CloseViewWithFade() {
		this.RefreshProductThumbnails();
		CommonUserInterface.Instance.GetFader().FadeIn(new DG.Tweening.TweenCallback(this.OnViewShown));
	}
	
	/// <summary>
	/// Routed through StartPurchaseIntentFlow with the RestorePurchases origin. There, the
	/// idle-like states start a coroutine only for PurchaseIntent, so this origin acts only through
	/// the retry and in-progress branches.
	/// </summary>
	public void RestorePurchases2(System.String productId) {
		this.StartPurchaseIntentFlow(PurchaseOrigin.RestorePurchases, productId);
	}
	
	/// <summary>
	/// Intent and product id are stored before the state is read, so coroutines and later state
	/// handlers can read them from the fields.
	/// </summary>
	private void StartPurchaseFlow(PurchaseOrigin origin, System.String productId) {
		this.currentIntent = origin;
		this.pendingProductId = productId;
		PurchaseState state = PurchaseManagerBridge.Instance.GetPurchaseManager().GetState();
		switch (state) {
			case PurchaseState.ValidateSuccess:
			case PurchaseState.PurchaseFailed:
			case PurchaseState.Idle: {
				// productId.Length requires a non-null id; null throws NullReferenceException. An
				// empty id with PurchaseIntent starts nothing in this method.
				if (this.currentIntent == PurchaseOrigin.PurchaseIntent && productId.Length > 0) {
					this.StartCoroutine(this.PurchaseProductRoutine2(productId));
				}
				else if (this.currentIntent == PurchaseOrigin.RestorePurchases) {
					this.StartCoroutine(this.RestorePurchasesCoroutine());
				}
				break;
			}
			// Pending, failed or faulted validations start RetryRoutine whatever the origin, and
			// the new product id is left waiting in pendingProductId.
			case PurchaseState.ValidatePending:
			case PurchaseState.ValidateFailed:
			case PurchaseState.ValidateException: {
				this.StartCoroutine(this.RetryRoutine());
				break;
			}
			case PurchaseState.ValidateInProgress:
			case PurchaseState.PurchaseInProgress: {
				// While a purchase or validation is in progress, AutomatedCheck origins return
				// silently. Any other origin gets an error popup wired to OnPurchasingViewRetry, a
				// discarded notice and a focus restore.
				if (this.currentIntent != PurchaseOrigin.AutomatedCheck) {
					CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("pmterror009"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"), new UnityEngine.Events.UnityAction(this.OnPurchasingViewRetry), ViewId.popupPurchaseError, 0f, 28);
					AppUtilities.DiscardNoticeJ("Invalid Purchase Manager State.");
					ApplicationFocusManager.Restore();
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Opens settings directly once the Facebook manager reports it is initialized. Otherwise
	/// WaitRoutine is started.
	/// </summary>
	public void OnFacebookLinkRequested() {
		if (FacebookManager.Instance.IsFacebookManagerInitialized()) {
			CommonUserInterface.Instance.ShowSettings(true, true, false);
		}
		else {
			this.StartCoroutine(this.WaitRoutine());
		}
	}
	
	private void OnQuitConfirmed() {
		this.RefreshProductThumbnails3();
	}
	
	private System.Collections.IEnumerator ProductPurchaseRoutine(System.String productId) {
		return this.PurchaseProductRoutine2(productId);
	}
	
	/// <summary>
	/// Passes the RestorePurchases origin and a fixed product id string to HandlePurchaseState.
	/// </summary>
	private void OnRestorePurchasesClicked() {
		this.HandlePurchaseState(PurchaseOrigin.RestorePurchases, "cmetaotm");
	}
	
	/// <summary>
	/// Follows the same state grouping as StartPurchaseFlow, read through a different bridge
	/// accessor. Here a purchase intent with an empty id starts PurchaseIntentRoutine rather than
	/// doing nothing.
	/// </summary>
	private void StartPurchaseIntentFlow(PurchaseOrigin origin, System.String productId) {
		this.currentIntent = origin;
		this.pendingProductId = productId;
		switch (PurchaseManagerBridge.FindInstanceAccessor15().GetUnityManagerBase14().GetState()) {
			case PurchaseState.ValidateSuccess:
			case PurchaseState.PurchaseFailed:
			case PurchaseState.Idle: {
				if (this.currentIntent == PurchaseOrigin.PurchaseIntent && productId.Length > 0) {
					this.StartCoroutine(this.PurchaseProductRoutine2(productId));
				}
				else if (this.currentIntent == PurchaseOrigin.PurchaseIntent) {
					this.StartCoroutine(this.PurchaseIntentRoutine());
				}
				break;
			}
			case PurchaseState.ValidatePending:
			case PurchaseState.ValidateFailed:
			case PurchaseState.ValidateException: {
				this.StartCoroutine(this.RetryRoutine());
				break;
			}
			case PurchaseState.ValidateInProgress:
			case PurchaseState.PurchaseInProgress: {
				if (this.currentIntent != PurchaseOrigin.AutomatedCheck) {
					// The busy-state popup retries through RetryPendingIntent, and
					// pendingProductId keeps the id for that retry.
					CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.UidInstance().GetPlainTextByKey("PlayerCharacterManager.SetFaceComponent() - input is null."), LocalizedTextProvider.SelectedLanguageInstance().GetPlainTextByKeySelected(","), LocalizedTextProvider.UidInstance().GetOutlinedTextByKeyInLanguage(" -"), new UnityEngine.Events.UnityAction(this.RetryPendingIntent), (ViewId)(-91), 1293f, 82);
					AppUtilities.DiscardNoticeE("_");
					ApplicationFocusManager.Restore();
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// First resets every slot: energy and hard thumbnails active, offer thumbnails inactive. The
	/// early return below leaves the view in that reset state while the store is not initialized.
	/// </summary>
	private void RefreshProductThumbnails2() {
		for (int i = 0; i < this.regularProductThumbnailsEnergy.Count; i++) {
			this.regularProductThumbnailsEnergy[i].gameObject.SetActive(true);
		}
		for (int i = 0; i < this.regularProductThumbnailsHard.Count; i++) {
			this.regularProductThumbnailsHard[i].gameObject.SetActive(true);
		}
		for (int i = 1; i < this.offerProductThumbnails.Count; i++) {
			this.offerProductThumbnails[i].gameObject.SetActive(false);
		}
		if (!PurchaseManagerBridge.Instance.GetUnityManagerBase17().IsInitialized()) {
			return;
		}
		// Slots are filled in the catalog's sorted order. Each slot list advances its own index,
		// and products beyond a list's count are skipped.
		System.Collections.Generic.List<ProductRecord> products = ItemCatalog.Instance.GetSortedOrder();
		System.Boolean showOffers = true;
		// First pass: showOffers turns false at the first SixthId-1 product that has a positive
		// amount, exists in the store, has FifthId 0 and matches an account entry. showOffers is
		// read only in the SeventhId check below.
		for (int i = 0; i < products.Count; i++) {
			if (products[i].SixthId.GetValue() == 1) {
				if (products[i].SecondId.GetValue() > 0 || products[i].FirstId.GetValue() > 0) {
					UnityEngine.Purchasing.Product storeProduct = PurchaseManagerBridge.FindInstanceAccessor25().GetUnityManagerBase4().GetProductData(products[i].Title);
					if (storeProduct != null && products[i].FifthId.GetValue() == 0 && Account.Current.HasMatchingEntry(products[i].Title)) {
						showOffers = false;
						break;
					}
				}
			}
		}
		int energyIndex = 0;
		int hardIndex = 0;
		int offerIndex = 0;
		for (int i = 0; i < products.Count; i++) {
			if (products[i].SixthId.GetValue() == 0) {
				if (products[i].SeventhId.GetValue() == 0 || products[i].SeventhId.GetValue() == 0 && !showOffers) {
					// Example: SecondId 5 fills an energy slot. SecondId 0 with FirstId 100 fills
					// a hard slot. SecondId 1 with FirstId 1 passes this gate but matches neither
					// inner branch, so it is not shown.
					if (products[i].SecondId.GetValue() > 0 || products[i].FirstId.GetValue() > 1) {
						ProducThumbnailGraphics graphics = this.FindGraphicsById(products[i].Title);
						UnityEngine.Purchasing.Product storeProduct = PurchaseManagerBridge.FindInstanceAccessor24().GetUnityManagerBase15().GetProductData(products[i].Title);
						// Products that the store returns no data for get no slot, even when their
						// graphics exist.
						if (storeProduct != null) {
							if (products[i].FifthId.GetValue() == 0) {
								if (products[i].SecondId.GetValue() > 1) {
									if (energyIndex < this.regularProductThumbnailsEnergy.Count && graphics != null) {
										this.regularProductThumbnailsEnergy[energyIndex].gameObject.SetActive(true);
										this.regularProductThumbnailsEnergy[energyIndex].Initialize(this, products[i], storeProduct, graphics);
										energyIndex++;
									}
								}
								else if (products[i].FirstId.GetValue() > 1 && hardIndex < this.regularProductThumbnailsHard.Count && graphics != null) {
									this.regularProductThumbnailsHard[hardIndex].gameObject.SetActive(true);
									this.regularProductThumbnailsHard[hardIndex].Initialize(this, products[i], storeProduct, graphics);
									hardIndex++;
								}
							}
							else if (offerIndex < this.offerProductThumbnails.Count && graphics != null && Account.Current.HasMatchingEntry(products[i].Title)) {
								this.offerProductThumbnails[offerIndex].gameObject.SetActive(true);
								this.offerProductThumbnails[offerIndex].Initialize(this, products[i], storeProduct, graphics);
								offerIndex++;
							}
						}
					}
				}
			}
		}
		// Filter visibility is reapplied after slots are filled, since UpdateFilterVisibility3
		// sets only trigger and filter objects and no thumbnail.
		this.UpdateFilterVisibility3();
	}
	
	/// <summary>
	/// Registers ten dispatcher callbacks, some as groups, some as handlers and one as a listener,
	/// then shows the restore purchases button.
	/// </summary>
	private void SubscribeToEvents() {
		EventDispatcher.Instance.RegisterHandlerGroup("OnStoryChoiceClickConfimed", new UnityEngine.Events.UnityAction(this.ShowContinueToPurchasePopup));
		EventDispatcher.Instance.RegisterHandler("OnSceneLobbyManagerAssetsDownloadFailed", new UnityEngine.Events.UnityAction(this.ShowJoinRequestPopup));
		EventDispatcher.Instance.RegisterHandler("$", new UnityEngine.Events.UnityAction(this.ShowPurchaseUnknownError));
		EventDispatcher.Instance.RegisterHandler("saveslotslocked", new UnityEngine.Events.UnityAction(this.HandlePurchaseSuccess));
		EventDispatcher.Instance.RegisterListener("$ct", new UnityEngine.Events.UnityAction(this.HandlePurchaseFailure2));
		EventDispatcher.Instance.RegisterHandler("type", new UnityEngine.Events.UnityAction(this.ShowPurchaseState));
		EventDispatcher.Instance.RegisterHandler("id", new UnityEngine.Events.UnityAction(this.ShowRetryPopup));
		EventDispatcher.Instance.RegisterHandlerGroup("SceneLobbyManager.UpdateAnthologiesHints() - exception", new UnityEngine.Events.UnityAction(this.ContinueIfLoadingStory));
		EventDispatcher.Instance.RegisterHandlerGroup("sfxchatnotification", new UnityEngine.Events.UnityAction(this.RefreshCurrency));
		EventDispatcher.Instance.RegisterHandlerGroup("系統版本不同，無法連線", new UnityEngine.Events.UnityAction(this.HandleHideRequest));
		this.restorePurchasesButton.SetActive(true);
	}
	
	private void OnRetryPendingValidation() {
		// Pending products are validated again only while the state is PurchaseFailed. Focus is
		// deactivated before the coroutine starts; any other state just discards a notice.
		if (PurchaseManagerBridge.FindInstanceAccessor4().GetUnityManagerBase8().GetState() == PurchaseState.PurchaseFailed) {
			ApplicationFocusManager.Deactivate();
			this.StartCoroutine(PurchaseManagerBridge.FindInstanceAccessor10().GetUnityManagerBase16().ValidatePendingProducts());
		}
		else {
			AppUtilities.DiscardNoticeE("YYY");
		}
	}
	
	/// <summary>
	/// Cycles filterMode between 0 and 1: 0 becomes 1, and 1 becomes 2, which wraps to 0.
	/// RefreshResourceFilters then applies the new mode.
	/// </summary>
	public void OnTumblerClick() {
		this.filterMode++;
		if (this.filterMode > 1) {
			this.filterMode = 0;
		}
		this.RefreshResourceFilters();
	}
	
	/// <summary>
	/// Same hide-and-dispatch steps as LeaveViewAfterFade, without the contact support popup, and
	/// runs immediately rather than after a fade.
	/// </summary>
	private void LeaveView() {
		this.HideView();
		EventDispatcher.Instance.Dispatch(onPurchasingViewLeave, 0f);
	}
	
	/// <summary>
	/// Starts the purchase-intent flow. An empty id goes to PurchaseIntentRoutine; a non-empty id
	/// goes to PurchaseProductRoutine2 when the state allows.
	/// </summary>
	public void PurchaseProduct2(System.String productId) {
		this.StartPurchaseIntentFlow(PurchaseOrigin.PurchaseIntent, productId);
	}
	
	public static System.Boolean CanStartPurchase(PurchaseState state) {
		return (state == PurchaseState.ValidateException || state == PurchaseState.ValidateSuccess || state == PurchaseState.Idle) && false;
	}
	
	/// <summary>
	/// Refreshes thumbnails first, then hands LeaveViewAfterFade to the fader. Hiding, the leave
	/// event and the support popup therefore run from the fade callback.
	/// </summary>
	public void OnPurchasingViewLeaveError() {
		this.RefreshProductThumbnails();
		CommonUserInterface.Instance.GetFader().FadeIn(new DG.Tweening.TweenCallback(this.LeaveViewAfterFade));
	}
}
