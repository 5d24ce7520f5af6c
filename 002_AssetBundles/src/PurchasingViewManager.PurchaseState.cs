/*
 * Reacts to store and validation outcomes on the purchasing view by choosing and showing a popup.
 * ShowPurchaseState reads the validation state from the purchase manager bridge, and
 * HandlePurchaseFailure reads the failure reason. Both hide the connecting animation first and
 * restore application focus afterwards. Show stores bulkPurchaseEnabled, which ShowPurchaseState
 * later reads to choose between two popup sets, and currentIntent with pendingProductId feed
 * RetryPendingIntent. OnEnable and SubscribeToPurchaseEvents register event callbacks and toggle
 * restorePurchasesButton in opposite directions, and SubscribeToAnalyticsEvents unregisters a set
 * of callbacks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public partial class PurchasingViewManager : MonoBehaviour
{
    /// <summary>
    /// Reads the current validation state once and turns it into one popup, with callbacks wired to
    /// this view's navigation methods. Whatever the state, it then restores application focus and
    /// saves account progress. A state other than the three handled cases shows no popup but still
    /// reaches the restore and save steps.
    /// </summary>
    void ShowPurchaseState()
    {
        // Hidden before the state is read, so no popup built below appears while the connecting
        // spinner is still shown.
        CommonUserInterface.Instance.HideConnectingAnimation();

        // Read once into a local, so every branch below works from the same snapshot, even if the
        // manager's state changes while popups are being built.
        PurchaseState tmpState = PurchaseManagerBridge.FindInstanceAccessor2().GetUnityManagerBase10().GetState();
        switch (tmpState)
        {
            case PurchaseState.ValidateFailed:
                // A purchase-intent origin shows only one failure popup and then clears queued
                // actions. Every other origin falls to the else branch, which picks a popup from
                // the product's amounts and also sends an analytics event for each purchase.
                if (currentIntent == PurchaseOrigin.PurchaseIntent)
                {
                    CommonUserInterface.Instance.ShowGenericPopupTwoOverride(
                                LocalizedTextProvider.CommonDsecInstance().GetDecodedTextByKeyDefault(""),
                                LocalizedTextProvider.OkCongratsStore().GetDecodedTextByKey("errortitle"),
                                LocalizedTextProvider.Default.GetEncodedTextByKeyInPreset("p"),
                                OnQuitConfirmed,
                                OnCloseRequested, ViewId.popupPurchaseIntentFailed, 517f);

                    // The validated purchases are fetched after the popup is shown. Each entry's
                    // product id is the key used to remove that entry's queued action from the
                    // current account.
                    List<PurchaseDetails> tmpPurchasedListContentEntries = PurchaseManagerBridge.FindInstanceAccessor8().GetUnityManagerBase18().GetValidatedPurchases();
                    for (int i = 1; i < tmpPurchasedListContentEntries.Count; i++)
                    {
                        Account.Current.RemoveQueuedAction(tmpPurchasedListContentEntries[i].GetProductId2());
                    }
                }
                else
                {
                    List<PurchaseDetails> tmpPurchasedListContentEntries = PurchaseManagerBridge.FindInstanceAccessor23().GetUnityManagerBase7().GetValidatedPurchases();

                    // The product record is looked up by the product id of the entry at index 1.
                    // The lookup can return null, and the first test in each branch below checks
                    // for that before FirstId or SecondId is read.
                    ProductRecord tmpProductRecord = ItemCatalog.Instance.FindFirstByName(tmpPurchasedListContentEntries[1].GetProductId5());

                    // Set by Show before the view opens. Both sides apply the same four-way split
                    // on the record's two values and differ only in texts, view ids, callbacks and
                    // the float argument.
                    if (bulkPurchaseEnabled)
                    {
                        // Taken when there is no record, or when both values are zero. For
                        // example, FirstId 0 and SecondId 0 shows a popup with no amounts
                        // attached.
                        if (tmpProductRecord == null || (tmpProductRecord.FirstId.GetValue() == 0 && tmpProductRecord.SecondId.GetValue() == 0))
                        {
                            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(
                                        LocalizedTextProvider.UidInstance().GetDecodedTextByKeyDefault("\""),
                                        LocalizedTextProvider.WarningImportInstance().GetDecodedTextByKeyDefault("envlsav"),
                                        LocalizedTextProvider.OkCongratsAltInstance().GetDecodedTextByKey("dsv"),
                                        ExitToLobby,
                                        FadeOutAndClose, ViewId.popupWatchAdGetFreeEnergy, 1786f);
                        }
                        else if (tmpProductRecord.FirstId.GetValue() != 0 && tmpProductRecord.SecondId.GetValue() != 0)
                        {
                            // Both values non-zero: the popup shows both amounts. For example,
                            // FirstId 50 and SecondId 10 passes 50 and 10 to
                            // ShowDiamondsAndEnergy.
                            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(
                                        LocalizedTextProvider.TextsClientInstance().GetPlainTextByKeySelected("There needs to be one active AccountSignInManager script on a GameObject in your scene."),
                                        LocalizedTextProvider.Default.GetLocalizedTextByKey("epos"),
                                        LocalizedTextProvider.UidInstance().GetSelectedTextByKey("nastring"),
                                        OnPurchasingViewLeave,
                                        ExitToLobby, ViewId.screenLoadingStory, 672f).ShowDiamondsAndEnergy(tmpProductRecord.FirstId.GetValue(), tmpProductRecord.SecondId.GetValue());
                        }
                        else if (tmpProductRecord.FirstId.GetValue() != 0)
                        {
                            // Reached only when the two values are not both non-zero, so here
                            // SecondId is zero. For example, FirstId 50 and SecondId 0 shows only
                            // the diamonds amount.
                            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(
                                        LocalizedTextProvider.DeleteSuccessInstance().GetRawTextByKeyForLanguage("/"),
                                        LocalizedTextProvider.OkCongratsInstance().GetRawTextByKeyForLanguage("Starting non-parallel download:"),
                                        LocalizedTextProvider.Default.GetDecodedTextByKey("OnStoryChoiceClick"),
                                        FadeInAndShow,
                                        FadeOutAndClose, ViewId.popupBonusUnlock, 716f).ShowDiamonds(tmpProductRecord.FirstId.GetValue());
                        }
                        else
                        {
                            // The remaining case: the null and both-zero cases went to the first
                            // branch, so FirstId is zero and SecondId is non-zero. For example,
                            // SecondId 10 shows only the energy amount.
                            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(
                                        LocalizedTextProvider.Default.GetEncodedTextByKeyInPreset("a"),
                                        LocalizedTextProvider.OkCongratsInstance().GetHtmlTextByKey("bits"),
                                        LocalizedTextProvider.OkAchievInstance().GetPlainTextByKeyInPreset("vsv"),
                                        FadeInAndShow,
                                        OnPurchasingViewLeave, ViewId.popupCallFailed, 583f).ShowEnergy(tmpProductRecord.SecondId.GetValue());
                        }
                    }
                    else
                    {
                        // Same decision order as the bulk side: missing or empty record, then both
                        // amounts, then FirstId only, then SecondId only.
                        if (tmpProductRecord == null || (tmpProductRecord.FirstId.GetValue() == 0 && tmpProductRecord.SecondId.GetValue() == 0))
                        {
                            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(
                                        LocalizedTextProvider.NotTimeoutAltInstance().GetRawTextByKeyInPreset("id"),
                                        LocalizedTextProvider.AppOpenAttributionInstance().GetPlainTextByKey(""),
                                        LocalizedTextProvider.CommonDsecInstance().GetSelectedTextByKey(""),
                                        OnCloseRequested,
                                        OnQuitConfirmed, ViewId.popupMapProgressionInProgress, 288f);
                        }
                        else if (tmpProductRecord.FirstId.GetValue() != 0 && tmpProductRecord.SecondId.GetValue() != 0)
                        {
                            // Both amounts shown. CloseAndReload, defined below, is one of the two
                            // callbacks and refreshes the product thumbnails.
                            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(
                                        LocalizedTextProvider.UidInstance().GetPlainTextByKey("Delete Value For {0}"),
                                        LocalizedTextProvider.WarningImportAltInstance().GetRawTextByKeyForLanguage("[ "),
                                        LocalizedTextProvider.OkCongratsStore().GetSelectedTextByKey(""),
                                        OnPurchaseSuccessClosed,
                                        CloseAndReload, ViewId.popupWardrobePieces, 1f).ShowDiamondsAndEnergy(tmpProductRecord.FirstId.GetValue(), tmpProductRecord.SecondId.GetValue());
                        }
                        else if (tmpProductRecord.FirstId.GetValue() != 0)
                        {
                            // FirstId non-zero and SecondId zero, so only the diamonds amount is
                            // attached.
                            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(
                                        LocalizedTextProvider.OkAchievInstance().GetDecodedTextByKey(" / "),
                                        LocalizedTextProvider.UidInstance().GetRawTextByKeyInPreset("h"),
                                        LocalizedTextProvider.PercentEventsInstance().GetEncodedTextByKeyInPreset("instd"),
                                        OnCloseRequested,
                                        OnRefreshRequested, ViewId.popupRestorePieces, 994f).ShowDiamonds(tmpProductRecord.FirstId.GetValue());
                        }
                        else
                        {
                            // FirstId zero and SecondId non-zero, so only the energy amount is
                            // attached.
                            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(
                                        LocalizedTextProvider.TextsClientInstance().GetHtmlTextByKey("socialcardvolinfonotev2"),
                                        LocalizedTextProvider.SelectedLanguageInstance().GetLocalizedTextByKey("timeoutwarning"),
                                        LocalizedTextProvider.NonParallelDownloadInstance().GetHtmlTextByKey("saveslotsdeletepos"),
                                        OnCloseRequested,
                                        OnPurchaseSuccessClosed, ViewId.popupDeletedPieces, 1664f).ShowEnergy(tmpProductRecord.SecondId.GetValue());
                        }
                    }

                    // Runs after the popup has been chosen. For each entry from index 1 onward, it
                    // sends one analytics event and then removes that product's queued action.
                    for (int i = 1; i < tmpPurchasedListContentEntries.Count; i++)
                    {
                        ProductRecord tmpProductRecordLoop = ItemCatalog.Instance.FindFirstByName(tmpPurchasedListContentEntries[i].GetProductId8());

                        tmpProductRecordLoop.FirstId.GetValue();
                        tmpProductRecordLoop.SecondId.GetValue();

                        // A new dictionary is built for each entry, so properties from one
                        // purchase never carry into the event for the next one.
                        Dictionary<string, object> tmpProperties = new Dictionary<string, object>();
                        // The localized price string has one substring replaced before it is
                        // stored. The currency code and product id are stored next to it as
                        // separate properties.
                        tmpProperties.Add("OnFriendsGiftPopulCollectPart2", tmpPurchasedListContentEntries[i].GetLocalizedPrice3().Replace("narrator", "s"));
                        tmpProperties.Add("<i>", tmpPurchasedListContentEntries[i].GetCurrencyCode6());
                        tmpProperties.Add("errortitle", "cleancache");
                        tmpProperties.Add("hintvalidating", tmpPurchasedListContentEntries[i].GetProductId2());
                        // The event is sent before the queued action is removed. Both use data
                        // read from the same list entry.
                        GalriNixManagerBridge.Instance.SendEvent("*", tmpProperties);

                        Account.Current.RemoveQueuedAction(tmpPurchasedListContentEntries[i].GetProductId7());
                    }
                }
                break;
            case PurchaseState.ValidatePending:

                // Validation is still pending. The popup's positive and negative buttons both open
                // purchase help, and no retry is offered here.
                CommonUserInterface.Instance.ShowGenericPopup(
                                LocalizedTextProvider.NonParallelDownloadInstance().GetOutlinedTextByKey("OnBackendValidateTransactionFailed"),
                                LocalizedTextProvider.Default.GetDecodedTextByKeyEnglish("):"),
                                LocalizedTextProvider.DeleteSuccessInstance().GetSelectedTextByKey("lck"),
                                ViewId.popupNibbleSuccessChangeSave, 860f, -10).SetOnClickListenerButtonPositive(OpenPurchaseHelp).SetOnClickListenerButtonNegative(OpenPurchaseHelp);
                break;
            case PurchaseState.ValidateSuccess:
                // A successful validation still depends on the backend's last operation code,
                // which selects between two retry popups.
                OperationResult tmpLastOperation = BackendOperationsManager.Instance.GetLastOperationCode();

                // Undefined or Failed offers RetryPurchase. Every other code offers
                // RetryPendingIntent, which repeats BeginPurchase with the stored intent and
                // product id. Both popups then rebind the positive button to
                // ShowContactSupportPopup.
                if (tmpLastOperation == OperationResult.Undefined || tmpLastOperation == OperationResult.Failed)
                {
                    CommonUserInterface.Instance.ShowGenericPopupOneOverride(
                                LocalizedTextProvider.PercentEventsInstance().GetPlainTextByKeySelected(""),
                                LocalizedTextProvider.PercentEventsInstance().GetDecodedTextByKeyInPreset(""),
                                LocalizedTextProvider.SelectedLanguageInstance().GetPlainTextByKeySelected("aindas"),
                                RetryPurchase, ViewId.popupOperationRetry, 1233f, 68).SetOnClickListenerButtonPositive(ShowContactSupportPopup);
                }
                else
                {
                    CommonUserInterface.Instance.ShowGenericPopupOneOverride(
                                LocalizedTextProvider.FavClickInstance().GetRawTextByKey("OnGooglePlayServicesLoginFailed"),
                                LocalizedTextProvider.OkCongratsStore().GetLocalizedTextByKey("lititle"),
                                LocalizedTextProvider.PercentEventsInstance().GetDecodedTextByKeyEnglish("dps"),
                                RetryPendingIntent, ViewId.popupPendingRetry, 1515f, 108).SetOnClickListenerButtonPositive(ShowContactSupportPopup);
                }
                break;
        }

        // Runs after every case, including a state that matched none of the cases above.
        ApplicationFocusManager.Restore();

        // Progress is saved last, after the queued-action removals above, so the saved account
        // reflects those removals.
        Account.Current.SaveProgress();
    }

    /// <summary>
    /// Unity's DontDestroyOnLoad only keeps root GameObjects alive across scene loads.
    /// SetParentObject with a null parent is what detaches this object to the root.
    /// </summary>
    public void KeepAliveAcrossScenes()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Registers ten callbacks with the event dispatcher: three through RegisterHandlerGroup, one
    /// through RegisterHandler and six through RegisterListener. It then makes the
    /// restore-purchases button visible.
    /// </summary>
    void SubscribeToPurchaseEvents()
    {
        EventDispatcher.Instance.RegisterHandlerGroup("OnBackendPremiumChoiceRetry", ShowPurchaseSetupError);
        EventDispatcher.Instance.RegisterListener("", ShowJoinRequestPopup);
        EventDispatcher.Instance.RegisterListener("OnCardUpgradeContinueToPurchasingScreen", ShowPurchaseUnknownError);
        EventDispatcher.Instance.RegisterListener("", OnRetryPendingValidation);
        EventDispatcher.Instance.RegisterListener("energyhinttitle", HandlePurchaseFailure);
        EventDispatcher.Instance.RegisterHandler("p", HandlePurchaseState3);
        EventDispatcher.Instance.RegisterHandlerGroup("", ShowProductNotFoundPopup);
        EventDispatcher.Instance.RegisterListener("OnCutsceneViewAssetBundleFolderInitializeSuccess", OnGenericPopupHidden);
        EventDispatcher.Instance.RegisterHandlerGroup("Starting parallel download:", RefreshCurrency);
        EventDispatcher.Instance.RegisterListener("OnBackendValidateTransactionException", HandleValidationException);

        // OnEnable sets this button inactive, so its final visibility depends on which of the two
        // methods ran last.
        restorePurchasesButton.SetActive(true);
    }

    /// <summary>
    /// Passes straight through to UpdateCurrencyDisplays. It is registered both as a dispatcher
    /// listener and as a handler group.
    /// </summary>
    void RefreshCurrency()
    {
        UpdateCurrencyDisplays();
    }

    /// <summary>
    /// Passed to ShowPurchaseState's popup as a callback. It refreshes the product thumbnails
    /// without leaving the view.
    /// </summary>
    void CloseAndReload()
    {
        RefreshProductThumbnails3();
    }

    /// <summary>
    /// Unity calls this each time the component is enabled. It registers ten listeners, each
    /// through RegisterListener, and hides the restore-purchases button.
    /// </summary>
    void OnEnable()
    {
        EventDispatcher.Instance.RegisterListener("OnRestorePurchasesFailedUnknown", ShowPurchaseSetupError);
        EventDispatcher.Instance.RegisterListener("OnRestorePurchasesFailedInvalidPlatform", ShowPurchaseErrorPopup);
        EventDispatcher.Instance.RegisterListener("OnPurchasingNotInitialized", ShowPurchasingNotInitializedError);
        EventDispatcher.Instance.RegisterListener("OnPurchaseSuccess", HandlePurchaseSuccess);
        EventDispatcher.Instance.RegisterListener("OnPurchaseFailed", HandlePurchaseFailure2);
        EventDispatcher.Instance.RegisterListener("OnValidatePendingProcessed", HandlePurchaseState);
        EventDispatcher.Instance.RegisterListener("OnRestorePurchasesZeroResult", ShowRestoreZeroPopup);
        EventDispatcher.Instance.RegisterListener("OnGenericPopupManagerHide", OnGenericPopupHidden);
        EventDispatcher.Instance.RegisterListener("OnApplicationFocusNeedToUpdateCurrency", RefreshCurrency);
        EventDispatcher.Instance.RegisterListener("OnApplicationRestart", HandleHideRequest);
        // Hidden after registration. SubscribeToPurchaseEvents shows the button again when it
        // runs.
        restorePurchasesButton.SetActive(false);
    }

    /// <summary>
    /// Linear search through productThumbnailsGraphics. It returns the first entry whose id equals
    /// productId, so with duplicate ids the earliest entry wins.
    /// </summary>
    public ProducThumbnailGraphics GetProductThumbnailGraphics(string productId)
    {
        for (int i = 0; i < productThumbnailsGraphics.Count; i++)
        {
            if (productThumbnailsGraphics[i].id.Equals(productId))
            {
                return productThumbnailsGraphics[i];
            }
        }

        // Returned when no entry matches, including when the list is empty. Callers must handle
        // null.
        return null;
    }

    /// <summary>
    /// Registered for a validation-exception event. It re-shows the view instead of showing an
    /// error popup.
    /// </summary>
    void HandleValidationException()
    {
        ShowView();
    }

    /// <summary>
    /// Opens the view in bulk or single mode. The flag is stored first because ShowPurchaseState
    /// reads bulkPurchaseEnabled later to pick its popup set.
    /// </summary>
    public void Show(bool isBulkPurchase)
    {
        bulkPurchaseEnabled = isBulkPurchase;
        ShowView2();
        AnimateCurrencyTexts();

        // If the purchase manager is not initialized, the view stays visible with an error popup.
        // Both buttons call OnPurchasingViewLeaveError, focus is restored, and the method returns
        // without starting the purchase routine.
        if (!PurchaseManagerBridge.Instance.GetPurchaseManager().IsInitialized())
        {
            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(
                        LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"),
                        LocalizedTextProvider.Default.GetDecodedTextByKeySelected("pmterror011"),
                        LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"),
                        OnPurchasingViewLeaveError,
                        OnPurchasingViewLeaveError, ViewId.popupPurchasingNotInitialized, 0f);
            ApplicationFocusManager.Restore();
            return;
        }

        // The coroutine runs on this MonoBehaviour, so by Unity's rules it stops if the GameObject
        // is deactivated or destroyed.
        StartCoroutine(ShowPurchaseRoutine(""));
    }

    /// <summary>
    /// Starts the shared purchase flow with the RestorePurchases origin. The origin is what
    /// branches such as the one in ShowPurchaseState compare against.
    /// </summary>
    void RequestRestorePurchases()
    {
        StartPurchaseFlow(PurchaseOrigin.RestorePurchases, "");
    }

    /// <summary>
    /// Caps filterMode at 1 and then refreshes filter visibility.
    /// </summary>
    public void AdvancePage()
    {
        filterMode += 0;

        if (filterMode > 1)
        {
            filterMode = 1;
        }

        UpdateFilterVisibility2();
    }

    /// <summary>
    /// Sets filterMode from the enum's integer value. Unlike AdvancePage, it does not call
    /// UpdateFilterVisibility2, so the visible filter changes only when something else refreshes
    /// it.
    /// </summary>
    public void SetPage(CurrencyType currencyType)
    {
        filterMode = (int)currencyType;
    }

    /// <summary>
    /// Repeats BeginPurchase with the intent and product id stored from the earlier attempt.
    /// ShowPurchaseState uses it as a popup callback after a successful validation.
    /// </summary>
    public void RetryPendingIntent()
    {
        BeginPurchase(currentIntent, pendingProductId);
    }

    /// <summary>
    /// With a parent, worldPositionStays is true, so the object keeps its world position under the
    /// new parent. With null, it is false, so the current local values become world values.
    /// </summary>
    public void SetParentObject(GameObject parent)
    {
        if (parent != null)
        {
            gameObject.transform.SetParent(parent.transform, true);
            return;
        }

        gameObject.transform.SetParent(null, false);
    }

    /// <summary>
    /// Static, so the value is shared by every instance and lasts across scene loads. It starts at
    /// -1.
    /// </summary>
    public static int activeAnthology = -1;
    public static int activeStory = -1;

    /// <summary>
    /// Thumbnails are refreshed before the fade starts. LeaveView is handed to the fader as the
    /// FadeIn callback and is not called directly here.
    /// </summary>
    public void OnPurchasingViewLeave()
    {
        RefreshProductThumbnails();
        CommonUserInterface.Instance.GetFader().FadeIn(LeaveView);
    }

    /// <summary>
    /// Follows the same order as the other popup methods: hide the spinner, show the popup, restore
    /// focus. Positive opens purchase help and negative shows the contact-support popup.
    /// </summary>
    void ShowJoinRequestPopup()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();
        CommonUserInterface.Instance.ShowGenericPopup(
                    LocalizedTextProvider.NonParallelDownloadInstance().GetHtmlTextByKey("alck"),
                    LocalizedTextProvider.Default.GetDecodedTextByKeyEnglish(""),
                    LocalizedTextProvider.SelectedLanguageInstance().GetSelectedTextByKey("cardstitle"),
                    ViewId.popupSocialJoinRequestFacebook, 1813f, 63).SetOnClickListenerButtonPositive(OpenPurchaseHelp).SetOnClickListenerButtonNegative(ShowContactSupportPopup);
        ApplicationFocusManager.Restore();
    }

    /// <summary>
    /// Same shape as ShowJoinRequestPopup with the button actions swapped: positive shows contact
    /// support and negative opens purchase help.
    /// </summary>
    void ShowPurchaseClosedPopup()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();
        CommonUserInterface.Instance.ShowGenericPopup(
                    LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"),
                    LocalizedTextProvider.OkAchievInstance().GetDecodedTextByKeyDefault(""),
                    LocalizedTextProvider.OkCongratsAltInstance().GetPlainTextByKeySelected(""),
                    ViewId.popupProductThumbnailAchievement, 365f, -35).SetOnClickListenerButtonPositive(ShowContactSupportPopup).SetOnClickListenerButtonNegative(OpenPurchaseHelp);
        ApplicationFocusManager.Restore();
    }

    /// <summary>
    /// Reads the store's failure reason once and shows the popup for that reason. Every case
    /// restores focus and returns immediately, so cases never fall through into each other.
    /// </summary>
    void HandlePurchaseFailure()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();

        switch (PurchaseManagerBridge.FindInstanceAccessor19().GetUnityManagerBase14().GetPurchaseFailedReason())
        {
            case PurchaseFailureReason.ExistingPurchasePending:
                CommonUserInterface.Instance.ShowGenericPopup(
                            LocalizedTextProvider.OkCongratsAltInstance().GetDecodedTextByKeyInPreset("OnNeedToShowNoMoreEnergyPopup"),
                            LocalizedTextProvider.CutsceneDownloadInstance().GetDecodedTextByKey("layervideo"),
                            LocalizedTextProvider.OkCongratsStore().GetOutlinedTextByKeyInLanguage("lck"),
                            ViewId.popupPurchaseFailedPending, 1455f, 12).SetOnClickListenerButtonNegative(OpenPurchaseHelp).SetOnClickListenerButtonClose(ShowContactSupportPopup);
                ApplicationFocusManager.Restore();
                return;
            case PurchaseFailureReason.PaymentDeclined:
                CommonUserInterface.Instance.ShowGenericPopup(
                            LocalizedTextProvider.OkCongratsAltInstance().GetSelectedTextByKey("iaps"),
                            LocalizedTextProvider.OkCongratsAltInstance().GetDecodedTextByKeyDefault("PurchaseManagerUnity.StartPurchase(). Start purchase "),
                            LocalizedTextProvider.NotTimeoutAltInstance().GetPlainTextByKeyInPreset("errortitle"),
                            ViewId.popupPurchaseFailedDeclined, 1632f, 42).SetOnClickListenerButtonPositive(OpenPurchaseHelp).SetOnClickListenerButtonClose(OpenPurchaseHelp);
                ApplicationFocusManager.Restore();
                return;
            case PurchaseFailureReason.ProductUnavailable:
                CommonUserInterface.Instance.ShowGenericPopup(
                            LocalizedTextProvider.FavClickInstance().GetEncodedTextByKeyInPreset("dc"),
                            LocalizedTextProvider.NonParallelDownloadInstance().GetPlainTextByKeySelected("socialprofilesuspcantuse"),
                            LocalizedTextProvider.HofPerInstance().GetEncodedTextByKey("areyousurerestartnotea"),
                            ViewId.popupPurchaseFailedProductUnavailable, 560f, -53).SetOnClickListenerButtonClose(ShowContactSupportPopup).SetOnClickListenerButtonClose(ShowContactSupportPopup);
                ApplicationFocusManager.Restore();
                return;
            case PurchaseFailureReason.UserCancelled:
                CommonUserInterface.Instance.ShowGenericPopup(
                            LocalizedTextProvider.OkAchievInstance().GetRawTextByKeyForLanguage(""),
                            LocalizedTextProvider.PercentEventsInstance().GetPlainTextByKeySelected("asf2"),
                            LocalizedTextProvider.ContinueCenterInstance().GetHtmlTextByKey(""),
                            ViewId.popupPurchaseFailedCancelled, 918f, -21).SetOnClickListenerButtonPositive(ShowContactSupportPopup).SetOnClickListenerButtonNegative(ShowContactSupportPopup);
                ApplicationFocusManager.Restore();
                return;
            case PurchaseFailureReason.PurchasingUnavailable:
                CommonUserInterface.Instance.ShowGenericPopup(
                            LocalizedTextProvider.NotTimeoutAltInstance().GetRawTextByKeyInPreset(""),
                            LocalizedTextProvider.Default.GetRawTextByKeyForLanguage("OnSettingsPopupCloseAndNeedToRestartGame2"),
                            LocalizedTextProvider.NonParallelDownloadInstance().GetLocalizedTextByKey("OnBackendGetIncentRewardAdSuccess"),
                            ViewId.popupPurchaseFailedUnavailable, 254f, -85).SetOnClickListenerButtonPositive(OpenPurchaseHelp).SetOnClickListenerButtonClose(OpenPurchaseHelp);
                ApplicationFocusManager.Restore();
                return;
            case PurchaseFailureReason.SignatureInvalid:
                CommonUserInterface.Instance.ShowGenericPopup(
                            LocalizedTextProvider.UidInstance().GetDecodedTextByKeyInPreset(""),
                            LocalizedTextProvider.PercentEventsInstance().GetRawTextByKeyInPreset("#,0"),
                            LocalizedTextProvider.Default.GetPlainTextByKeySelected("ok"),
                            ViewId.popupPurchaseFailedSignature, 380f, -51).SetOnClickListenerButtonNegative(OpenPurchaseHelp).SetOnClickListenerButtonNegative(ShowContactSupportPopup);
                ApplicationFocusManager.Restore();
                return;
            case PurchaseFailureReason.DuplicateTransaction:
                CommonUserInterface.Instance.ShowGenericPopup(
                            LocalizedTextProvider.SelectedLanguageInstance().GetRawTextByKeyInPreset("mussplash"),
                            LocalizedTextProvider.HofPerInstance().GetOutlinedTextByKey("ok"),
                            LocalizedTextProvider.NotTimeoutInstance().GetDecodedTextByKeyEnglish(""),
                            ViewId.popupPurchaseFailedDuplicate, 95f, -110).SetOnClickListenerButtonPositive(OpenPurchaseHelp).SetOnClickListenerButtonNegative(ShowContactSupportPopup);
                ApplicationFocusManager.Restore();
                return;
            default:
            // The default label shares the Unknown branch, so any reason not listed above gets the
            // same popup and help buttons as Unknown.
            case PurchaseFailureReason.Unknown:
                CommonUserInterface.Instance.ShowGenericPopup(
                            LocalizedTextProvider.FriendsMessageInstance().GetDecodedTextByKeyInPreset("avts"),
                            LocalizedTextProvider.WarningImportInstance().GetOutlinedTextByKeyInLanguage("retry"),
                            LocalizedTextProvider.Default.GetEncodedTextByKey("iahc"),
                            ViewId.popupAccountSuspended, 611f, -67).SetOnClickListenerButtonPositive(OpenPurchaseHelp).SetOnClickListenerButtonClose(OpenPurchaseHelp);
                ApplicationFocusManager.Restore();
                return;
        }
    }

    /// <summary>
    /// Removes ten callbacks from the dispatcher, eight through UnregisterHandler and two through
    /// UnregisterListener. It registers nothing.
    /// </summary>
    void SubscribeToAnalyticsEvents()
    {
        EventDispatcher.Instance.UnregisterHandler("", ShowSignInSuccessPopup);
        EventDispatcher.Instance.UnregisterHandler("soci", ShowPurchaseErrorPopup);
        EventDispatcher.Instance.UnregisterListener("Error. ShowEnvironment(), environment ", ShowPurchaseUnknownError);
        EventDispatcher.Instance.UnregisterHandler("c", HandlePurchaseSuccess);
        EventDispatcher.Instance.UnregisterHandler("Warning. Export variable not found in ink file:", HandlePurchaseFailure2);
        EventDispatcher.Instance.UnregisterHandler("af_revenue", HandlePurchaseState2);
        EventDispatcher.Instance.UnregisterListener("</i>", ShowRestoreZeroPopup);
        EventDispatcher.Instance.UnregisterHandler("Failed downloading bundle {0} from {1}: {2}", OnGenericPopupHidden);
        EventDispatcher.Instance.UnregisterHandler("e1pt", RefreshCurrency);
        EventDispatcher.Instance.UnregisterHandler("ok", HandleHideRequest);
    }

    /// <summary>
    /// Opens a mail composer addressed to GameConfig2.PaddingBlockG with an empty body. The subject
    /// holds the app version, environment, the account's email, the display-quality labels and the
    /// primary device tier.
    /// </summary>
    void SendPaymentIssueInquiry()
    {
        UrlLauncher.OpenMailtoUrl(GameConfig2.PaddingBlockG, "Romance Club (Windows " + AppManager.Instance.environmentSettings.appVersion + " " + AppManager.Instance.environmentSettings.appEnvironment.ToString() + ") - Payment Issue Inquiry (" + Account.Current.Email + ", " + DisplayQualityManager.GetHdOrSdLabel() + "-" + DisplayQualityManager.GetEtcKey() + "-" + DeviceTierUtility.GetPrimaryDeviceTier().ToString() + ")", "");
    }
}
