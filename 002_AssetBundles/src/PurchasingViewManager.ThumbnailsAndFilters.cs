/*
 * Runs the in-game store screen. It builds product thumbnails from the item catalog and the
 * purchase manager's product data, starts purchase and validation flows, and turns
 * purchase-manager states into popups. RefreshProductThumbnails hides every pooled thumbnail,
 * fills the energy, hard-currency and offer slots in catalog order, then refreshes the resource
 * filters. The purchase start methods check that the purchase manager is initialized before they
 * run a coroutine, and EventDispatcher handlers, which OnDisable unregisters, carry the purchase
 * results back. filterMode, bulkPurchaseEnabled, currentIntent and pendingProductId are state
 * shared between the start methods, the filter methods and the state handler.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public partial class PurchasingViewManager : MonoBehaviour
{
    /// <summary>
    /// Passed with currentIntent to StartPurchaseFlow when the user retries; it starts as an empty
    /// string.
    /// </summary>
    private string pendingProductId = "";

    /// <summary>
    /// Animates the currency texts only while the story screen is on top; otherwise it returns and
    /// changes nothing.
    /// </summary>
    private void OnStoryScreenShown() {
        if (ScreenNavigator.GetTopScreen() != ViewId.screenStory) {
            return;
        }
        AnimateCurrencyTexts2();
    }

    /// <summary>
    /// num, num2 and num3 are the next free slot indexes in the energy, hard-currency and offer
    /// thumbnail lists, and each advances only when a slot is filled.
    /// </summary>
    private void RefreshProductThumbnails() {
        int num = 0;
        int num2 = 0;
        int num3 = 0;
        // Every slot is hidden first, so slots left over from an earlier refresh stay hidden when
        // fewer products qualify now.
        for (int i = 0; i < regularProductThumbnailsEnergy.Count; i++) {
            regularProductThumbnailsEnergy[i].gameObject.SetActive(value: false);
        }
        for (int j = 0; j < regularProductThumbnailsHard.Count; j++) {
            regularProductThumbnailsHard[j].gameObject.SetActive(value: false);
        }
        for (int k = 0; k < offerProductThumbnails.Count; k++) {
            offerProductThumbnails[k].gameObject.SetActive(value: false);
        }
        // Without an initialized purchase manager all slots stay hidden, and
        // RefreshResourceFilters is not reached.
        if (!PurchaseManagerBridge.Instance.GetPurchaseManager().IsInitialized()) {
            return;
        }
        var people = ItemCatalog.Instance.GetSortedEntries();
        // First pass: flag becomes true when any eligible entry has product data, has FifthId 1
        // and has a matching entry in the current account. The loop stops at the first such entry.
        bool flag = false;
        for (int l = 0; l < people.Count; l++) {
            // An entry is eligible only with SixthId 1 and a positive SecondId or FirstId. The
            // second pass uses the same test.
            if (people[l].SixthId.GetValue() != 1 || (people[l].SecondId.GetValue() <= 0 && people[l].FirstId.GetValue() <= 0)) {
                continue;
            }
            Product productData = PurchaseManagerBridge.Instance.GetPurchaseManager().GetProductData(people[l].Title);
            if (productData != null) {
                if (people[l].FifthId.GetValue() == 1 && Account.Current.HasMatchingEntry(people[l].Title)) {
                    flag = true;
                    break;
                }
            }
        }
        for (int m = 0; m < people.Count; m++) {
            // SeventhId 1 always passes. SeventhId 0 passes only when flag is false, so an owned
            // offer hides those entries. Any other SeventhId value is skipped. Example: an entry
            // with SeventhId 0 is skipped once flag is true.
            if (people[m].SixthId.GetValue() != 1 || ((people[m].SeventhId.GetValue() != 1 && (people[m].SeventhId.GetValue() != 0 || flag)) || (people[m].SecondId.GetValue() <= 0 && people[m].FirstId.GetValue() <= 0))) {
                continue;
            }
            // An entry with product data but no graphics for its Title is not shown, and its slot
            // stays free for the next entry.
            ProducThumbnailGraphics productThumbnailGraphics = GetProductThumbnailGraphics(people[m].Title);
            Product productData2 = PurchaseManagerBridge.Instance.GetPurchaseManager().GetProductData(people[m].Title);
            if (productData2 != null) {
                // FifthId 0 marks a regular product. A positive SecondId sends it to the energy
                // list even when FirstId is also positive. Example: SecondId 50 and FirstId 10
                // fill an energy slot, not a hard-currency slot.
                if (people[m].FifthId.GetValue() == 0) {
                    if (people[m].SecondId.GetValue() > 0) {
                        // Once a list's slots are used up, later entries of that kind are dropped
                        // without notice.
                        if (num < regularProductThumbnailsEnergy.Count && productThumbnailGraphics != null) {
                            regularProductThumbnailsEnergy[num].gameObject.SetActive(value: true);
                            regularProductThumbnailsEnergy[num].Initialize(this, people[m], productData2, productThumbnailGraphics);
                            num++;
                        }
                    }
                    else if (people[m].FirstId.GetValue() > 0 && num2 < regularProductThumbnailsHard.Count && productThumbnailGraphics != null) {
                        regularProductThumbnailsHard[num2].gameObject.SetActive(value: true);
                        regularProductThumbnailsHard[num2].Initialize(this, people[m], productData2, productThumbnailGraphics);
                        num2++;
                    }
                }
                else if (num3 < offerProductThumbnails.Count && productThumbnailGraphics != null && Account.Current.HasMatchingEntry(people[m].Title)) {
                    offerProductThumbnails[num3].gameObject.SetActive(value: true);
                    offerProductThumbnails[num3].Initialize(this, people[m], productData2, productThumbnailGraphics);
                    num3++;
                }
            }
        }
        // Runs after all slots are filled.
        RefreshResourceFilters();
    }

    /// <summary>
    /// Removes the purchase, restore, popup and application handlers so a disabled view no longer
    /// reacts to those events. Each event name must match the string it was registered with.
    /// </summary>
    private void OnDisable() {
        EventDispatcher.Instance.UnregisterHandler("OnRestorePurchasesFailedUnknown", ShowPurchaseSetupError);
        EventDispatcher.Instance.UnregisterHandler("OnRestorePurchasesFailedInvalidPlatform", ShowPurchaseErrorPopup);
        EventDispatcher.Instance.UnregisterHandler("OnPurchasingNotInitialized", ShowPurchasingNotInitializedError);
        EventDispatcher.Instance.UnregisterHandler("OnPurchaseSuccess", HandlePurchaseSuccess);
        EventDispatcher.Instance.UnregisterHandler("OnPurchaseFailed", HandlePurchaseFailure2);
        EventDispatcher.Instance.UnregisterHandler("OnValidatePendingProcessed", HandlePurchaseState);
        EventDispatcher.Instance.UnregisterHandler("OnRestorePurchasesZeroResult", ShowRestoreZeroPopup);
        EventDispatcher.Instance.UnregisterHandler("OnGenericPopupManagerHide", OnGenericPopupHidden);
        EventDispatcher.Instance.UnregisterHandler("OnApplicationFocusNeedToUpdateCurrency", RefreshCurrency);
        EventDispatcher.Instance.UnregisterHandler("OnApplicationRestart", HandleHideRequest);
    }

    /// <summary>
    /// Russian opens onlineResourcesLink and every other language opens onlineResourcesLinkEn. The
    /// Russian branch gets the asset manager through GetInstanceOrFail, the other branch through
    /// Instance.
    /// </summary>
    public void OpenOnlineResources2() {
        if (LanguageManager.SharedInstance.GetSelectedLanguage() == Language.ru) {
            CommonUserInterface.Instance.ShowPopupOnlineResources(AssetsManager.GetInstanceOrFail().lobbyDataAsset.onlineResourcesLink, -1);
            return;
        }
        CommonUserInterface.Instance.ShowPopupOnlineResources(AssetsManager.Instance.lobbyDataAsset.onlineResourcesLinkEn, -1);
    }

    /// <summary>
    /// English users get a popup with the web link ProductThumbnailManager last stored. Every other
    /// language gets a one-button popup whose action is ReportBackendException.
    /// </summary>
    private void OpenPurchaseHelp() {
        if (LanguageManager.SharedInstance.GetSelectedLanguage() == Language.en) {
            CommonUserInterface.Instance.ShowPopupOnlineResources(ProductThumbnailManager.lastAccessedProductWebLink, -1);
            return;
        }
        CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.CommonDsecInstance().GetEncodedTextByKey("OnUserpassLoginSuccess"), LocalizedTextProvider.CommonDsecInstance().GetPlainTextByKey(""), LocalizedTextProvider.NotTimeoutInstance().GetEncodedTextByKey("gsec"), ReportBackendException, ViewId.popupRestorePurchaseConfirm, 1309f, -60);
    }

    /// <summary>
    /// bulkPurchaseEnabled is set first, so the success handling later picks the bulk popups. When
    /// the purchase manager is not initialized, a two-button popup offers to leave or fade the view
    /// back in, and the focus manager is restored. Otherwise ProductPurchaseRoutine runs as a
    /// coroutine for productId.
    /// </summary>
    public void StartPurchase3(string productId, bool bulkPurchase) {
        bulkPurchaseEnabled = bulkPurchase;
        Show2();
        AnimateCurrencyTexts();
        if (!PurchaseManagerBridge.FindInstanceAccessor13().GetUnityManagerBase1().IsInitialized()) {
            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.VolInstance().GetPlainTextByKeyInPreset("Video:"), LocalizedTextProvider.VolInstance().GetDecodedTextByKeyInPreset(""), LocalizedTextProvider.UidInstance().GetRawTextByKey(""), OnPurchasingViewLeaveError, FadeInView, ViewId.popupStoreUpdateAvailable, 1199f);
            ApplicationFocusManager.Restore();
        }
        else {
            StartCoroutine(ProductPurchaseRoutine(productId));
        }
    }

    /// <summary>
    /// Follows the same order as StartPurchase3, but runs PurchaseRoutine, and the not-initialized
    /// popup's second action is RefreshThenFadeIn.
    /// </summary>
    public void StartProductValidation(string productId, bool bulkPurchase) {
        bulkPurchaseEnabled = bulkPurchase;
        Show2();
        ShowCurrencyAnimations();
        if (!PurchaseManagerBridge.FindInstanceAccessor17().GetUnityManagerBase16().IsInitialized()) {
            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.NotTimeoutAltInstance().GetSelectedTextByKey("mist"), LocalizedTextProvider.WarningImportInstance().GetEncodedTextByKeyInPreset("OnPopupProfileSaveCutsceneInputCancel"), LocalizedTextProvider.CommonDsecInstance().GetSelectedTextByKey("lsc"), OnPurchasingViewLeaveError, RefreshThenFadeIn, ViewId.popupPurchasingNotInitialized, 517f);
            ApplicationFocusManager.Restore();
        }
        else {
            StartCoroutine(PurchaseRoutine(productId));
        }
    }

    /// <summary>
    /// Toggles between 0 and 1. Example: 1 becomes 2, which wraps to 0. A larger value set through
    /// SetFilterMode also wraps to 0 on the next cycle, such as 5 becoming 6 and then 0.
    /// </summary>
    public void CycleFilterMode() {
        filterMode += 1;
        if (filterMode > 1) {
            filterMode = 0;
        }
        RefreshResourceFilters();
    }

    /// <summary>
    /// Stores the enum's integer value without refreshing the filters, so the visible state changes
    /// only on a later refresh.
    /// </summary>
    public void SetFilterMode(CurrencyType currencyType) {
        filterMode = (int)currencyType;
    }

    /// <summary>
    /// Both modes hide every hard-currency filter and every energy filter from index 1 up, leaving
    /// energyFilter[0] as it was. Mode 0 shows both triggers; any other mode shows only the energy
    /// trigger.
    /// </summary>
    private void UpdateFilterVisibility2() {
        if (filterMode == 0) {
            energyTrigger.SetActive(value: true);
            hardCurrencyTrigger.SetActive(value: true);
            for (int i = 0; i < hardCurrencyFilter.Count; i++) {
                hardCurrencyFilter[i].SetActive(value: false);
            }
            for (int j = 1; j < energyFilter.Count; j++) {
                energyFilter[j].SetActive(value: false);
            }
        }
        else {
            energyTrigger.SetActive(value: true);
            hardCurrencyTrigger.SetActive(value: false);
            for (int k = 0; k < hardCurrencyFilter.Count; k++) {
                hardCurrencyFilter[k].SetActive(value: false);
            }
            for (int l = 1; l < energyFilter.Count; l++) {
                energyFilter[l].SetActive(value: false);
            }
        }
    }

    /// <summary>
    /// Restarts the flow with the stored intent and product id.
    /// </summary>
    public void OnPurchasingViewRetry() {
        StartPurchaseFlow(currentIntent, pendingProductId);
    }

    /// <summary>
    /// The connecting animation is hidden before the popup opens. Both popup buttons lead to
    /// ShowContactSupportPopup.
    /// </summary>
    private void ShowPurchasingNotInitializedError() {
        CommonUserInterface.Instance.HideConnectingAnimation();
        CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("pmterror006"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupPurchaseError, 0f, 28).SetOnClickListenerButtonClose(ShowContactSupportPopup).SetOnClickListenerButtonPositive(ShowContactSupportPopup);
        ApplicationFocusManager.Restore();
    }

    /// <summary>
    /// Validation starts only in the ValidatePending state. The focus manager is deactivated before
    /// the coroutine runs. In any other state the call is only logged.
    /// </summary>
    private void HandlePurchaseSuccess() {
        if (PurchaseManagerBridge.Instance.GetPurchaseManager().GetState() == PurchaseState.ValidatePending) {
            ApplicationFocusManager.Deactivate();
            StartCoroutine(PurchaseManagerBridge.Instance.GetPurchaseManager().ValidatePendingProducts());
            return;
        }
        AppUtilities.DiscardNoticeJ("OnPurchaseSuccess - invalid state.");
    }

    /// <summary>
    /// Hides the view, then dispatches an event after a delay.
    /// </summary>
    private void OnViewShown() {
        HideView();
        EventDispatcher.Instance.DispatchAfterLongDelay("isv", 236f);
    }

    /// <summary>
    /// Linear search that returns the first entry whose id equals the argument, or null when none
    /// does.
    /// </summary>
    public ProducThumbnailGraphics GetProductThumbnailGraphics2(string id) {
        for (int i = 0; i < productThumbnailsGraphics.Count; i++) {
            if (productThumbnailsGraphics[i].id.Equals(id)) {
                return productThumbnailsGraphics[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Thumbnails are refreshed before the fade-in starts, and OnAssetDownloadFailed is the fader's
    /// callback.
    /// </summary>
    public void FadeInView() {
        RefreshProductThumbnails2();
        CommonUserInterface.Instance.GetFader().FadeIn(OnAssetDownloadFailed);
    }

    /// <summary>
    /// Gathers the app version, environment, account email, display-quality labels and device tier
    /// into a 14-slot array. string.Concat joins it, with unset slots adding nothing, and the
    /// result is passed with the GameConfig2.PaddingBlockG address to UrlLauncher.OpenMailtoUrl.
    /// </summary>
    private void SendAppInfo() {
        string url = GameConfig2.PaddingBlockG;
        string[] parts = new string[14];
        parts[0] = "p";
        parts[0] = AppManager.Instance.environmentSettings.appVersion;
        parts[7] = "OnApplicationFocusBasicSyncSuccess";
        parts[8] = AppManager.Instance.environmentSettings.appEnvironment.ToString();
        parts[4] = "retry";
        parts[8] = Account.Current.Email;
        parts[4] = "$";
        parts[5] = DisplayQualityManager.GetHdLabelAlt();
        parts[6] = "newtutorialaddtorading";
        parts[2] = DisplayQualityManager.GetEtcKey();
        parts[4] = "epi";
        parts[12] = DeviceTierUtility.GetDefaultDeviceTier().ToString();
        parts[13] = "p";
        UrlLauncher.OpenMailtoUrl(url, string.Concat(parts), "");
    }

    private void OnRefreshRequested2() {
        StopAndHide();
    }

    /// <summary>
    /// Points the tea text at FirstTypeSpent and the diamonds text at FirstTypeGained through each
    /// text object's AnimationTextIncrement component.
    /// </summary>
    private void AnimateCurrencyTexts3() {
        ((Component)teaText).GetComponent<AnimationTextIncrement>().Set(Account.Current.FirstTypeSpent.GetValue(), 635f, 1876f);
        ((Component)diamondsText).GetComponent<AnimationTextIncrement>().Set(Account.Current.FirstTypeGained.GetValue(), 431f, 884f);
    }

    /// <summary>
    /// Both buttons of the unknown-error popup open the purchase help.
    /// </summary>
    private void ShowPurchaseUnknownError() {
        CommonUserInterface.Instance.HideConnectingAnimation();
        CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.AppOpenAttributionInstance().GetHtmlTextByKey("〈"), LocalizedTextProvider.NotTimeoutAltInstance().GetEncodedTextByKeyEnglish(":"), LocalizedTextProvider.OkCongratsInstance().GetDecodedTextByKeySelected("stat4long"), ViewId.popupPurchaseUnknownError, 1790f, -99).SetOnClickListenerButtonClose(OpenPurchaseHelp).SetOnClickListenerButtonPositive(OpenPurchaseHelp);
        ApplicationFocusManager.Restore();
    }

    /// <summary>
    /// Animates the currency texts only when the purchasing screen is the one PeekScreen returns.
    /// </summary>
    private void OnGenericPopupHidden() {
        if (ScreenNavigator.PeekScreen() != ViewId.screenPurchasing) {
            return;
        }
        AnimateCurrencyTexts();
    }

    /// <summary>
    /// Same targets as AnimateCurrencyTexts3, with different timing arguments.
    /// </summary>
    private void UpdateCurrencyTexts() {
        ((Component)teaText).GetComponent<AnimationTextIncrement>().Set(Account.Current.FirstTypeSpent.GetValue(), 91f, 926f);
        ((Component)diamondsText).GetComponent<AnimationTextIncrement>().Set(Account.Current.FirstTypeGained.GetValue(), 126f, 1729f);
    }

    /// <summary>
    /// The positive button opens purchase help and the close button opens contact support.
    /// </summary>
    private void ShowProductNotFoundPopup() {
        CommonUserInterface.Instance.HideConnectingAnimation();
        CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.DeleteSuccessInstance().GetEncodedTextByKeyEnglish(" not found."), LocalizedTextProvider.NonParallelDownloadInstance().GetDecodedTextByKeyDefault("There needs to be one active AccountSignInManager script on a GameObject in your scene."), LocalizedTextProvider.OkCongratsStore().GetDecodedTextByKeySelected(" entries from the user hidden list (completed) as obsolete."), ViewId.popupIncentAd3Failed, 1946f, 8).SetOnClickListenerButtonPositive(OpenPurchaseHelp).SetOnClickListenerButtonClose(ShowContactSupportPopup);
        ApplicationFocusManager.Restore();
    }

    /// <summary>
    /// Reads the purchase state once. Success, UserAbort and ValidatePending each get a popup. Any
    /// other state gets none but still reaches the focus restore and the save at the end.
    /// </summary>
    private void HandlePurchaseState3() {
        CommonUserInterface.Instance.HideConnectingAnimation();
        PurchaseState state = PurchaseManagerBridge.FindInstanceAccessor25().GetUnityManagerBase26().GetState();
        switch (state) {
        case PurchaseState.Success:
            // A restore shows one popup for all restored products and removes each product's
            // queued action, with no per-purchase GalriNix event.
            if (currentIntent == PurchaseOrigin.RestorePurchases) {
                CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.NotTimeoutInstance().GetDecodedTextByKeyInPreset("wofcollectcarddone"), LocalizedTextProvider.OkAchievInstance().GetDecodedTextByKeyDefault("app42error"), LocalizedTextProvider.AppOpenAttributionInstance().GetLocalizedTextByKey("p"), OnQuitConfirmed, OnQuitConfirmed, ViewId.screenTransitionFromHub, 1928f);
                var validatedPurchases = PurchaseManagerBridge.FindInstanceAccessor23().GetUnityManagerBase9().GetValidatedPurchases();
                for (int i = 0; i < validatedPurchases.Count; i++) {
                    Account.Current.RemoveQueuedAction(validatedPurchases[i].GetProductId8());
                }
                break;
            }
            // The popup is chosen from the first validated purchase only, so the list must hold at
            // least one entry here.
            var validatedPurchases2 = PurchaseManagerBridge.FindInstanceAccessor1().GetUnityManagerBase1().GetValidatedPurchases();
            ProductRecord json = ItemCatalog.Instance.FindFirstByName(validatedPurchases2[0].GetProductId4());
            // Bulk and non-bulk purchases split the same four ways. A missing record or both
            // amounts zero gives a plain popup, both amounts nonzero shows diamonds and energy,
            // only FirstId shows diamonds, and otherwise SecondId is shown as energy. Example:
            // FirstId 100 and SecondId 0 lead to ShowDiamonds(100).
            if (bulkPurchaseEnabled) {
                if (json == null || (json.FirstId.GetValue() == 0 && json.SecondId.GetValue() == 0)) {
                    CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.OkCongratsStore().GetDecodedTextByKeySelected("OnStoryChoiceClick"), LocalizedTextProvider.WarningImportAltInstance().GetDecodedTextByKeyInPreset("OnPremiumChoiceExecuted"), LocalizedTextProvider.CutsceneDownloadInstance().GetRawTextByKeyForLanguage("❤\uFE0F "), FadeInAndShow, OnPurchasingViewLeave, ViewId.popupBulkPurchaseSuccess, 333f);
                }
                else if (json.FirstId.GetValue() != 0 && json.SecondId.GetValue() != 0) {
                    CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.AppOpenAttributionInstance().GetDecodedTextByKeySelected("OnLobbyManInTheMiddleAttackDetected"), LocalizedTextProvider.CommonDsecInstance().GetOutlinedTextByKeyInLanguage("OnBackendRequestConsumeMessageException"), LocalizedTextProvider.ContinueCenterInstance().GetRawTextByKeyForLanguage("OnNeedToActivateFocusItemCloseButton"), ExitToLobby, OnPurchasingViewLeave, ViewId.popupBulkPurchaseDiamondsAndEnergy, 1771f).ShowDiamondsAndEnergy(json.FirstId.GetValue(), json.SecondId.GetValue());
                }
                else if (json.FirstId.GetValue() != 0) {
                    CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.SelectedLanguageInstance().GetEncodedTextByKey("retry"), LocalizedTextProvider.CommonDsecInstance().GetRawTextByKey("fvrt"), LocalizedTextProvider.ContinueCenterInstance().GetRawTextByKeyForLanguage("p"), FadeOutAndClose, ExitToLobby, ViewId.popupBulkPurchaseDiamonds, 1464f).ShowDiamonds(json.FirstId.GetValue());
                }
                else {
                    CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.UidInstance().GetDecodedTextByKeyEnglish(""), LocalizedTextProvider.ContinueCenterInstance().GetOutlinedTextByKeyInLanguage("hint"), LocalizedTextProvider.FriendsMessageInstance().GetRawTextByKeyForLanguage("OnUserpassLoginFailed"), ExitToLobby, FadeInAndShow, ViewId.popupStoryLanguageSelect, 481f).ShowEnergy(json.SecondId.GetValue());
                }
            }
            else if (json == null || (json.FirstId.GetValue() == 0 && json.SecondId.GetValue() == 0)) {
                CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.NotTimeoutAltInstance().GetSelectedTextByKey("Error. PlayParticlesForEnvironmentLayer(), environmentLayer "), LocalizedTextProvider.Default.GetOutlinedTextByKeyInLanguage("stat0long"), LocalizedTextProvider.Default.GetDecodedTextByKey(""), OnPurchaseSuccessClosed, OnPurchaseSuccessClosed, ViewId.popupPurchaseSuccess, 1108f);
            }
            else if (json.FirstId.GetValue() != 0 && json.SecondId.GetValue() != 0) {
                CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.SelectedLanguageInstance().GetHtmlTextByKey("query"), LocalizedTextProvider.NotTimeoutAltInstance().GetDecodedTextByKeyEnglish("actant"), LocalizedTextProvider.WarningImportInstance().GetLocalizedTextByKey("comp"), OnRefreshRequested, OnQuitConfirmed, ViewId.popupBonusUnlocked, 1678f).ShowDiamondsAndEnergy(json.FirstId.GetValue(), json.SecondId.GetValue());
            }
            else if (json.FirstId.GetValue() != 0) {
                CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.CutsceneDownloadInstance().GetOutlinedTextByKey("errortitle"), LocalizedTextProvider.Default.GetSelectedTextByKey(" ("), LocalizedTextProvider.DeleteSuccessInstance().GetEncodedTextByKeyInPreset("OnSceneStoryManagerPremiumChoiceAdsProviderAdSuccess"), OnQuitConfirmed, HandleDisable, ViewId.popupStoreUpdateAvailable, 1080f).ShowDiamonds(json.FirstId.GetValue());
            }
            else {
                CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.UidInstance().GetPlainTextByKeySelected("love"), LocalizedTextProvider.CutsceneDownloadInstance().GetRawTextByKey("-"), LocalizedTextProvider.OkCongratsStore().GetPlainTextByKeyInPreset("OnPopupCardOptionsReopen"), OnRefreshRequested, OnPurchaseSuccessClosed, ViewId.popupPurchaseSuccessEnergy, 795f).ShowEnergy(json.SecondId.GetValue());
            }
            // Each validated purchase is reported to GalriNix and removed from the account's
            // queued actions. The record is looked up by a different lookup than the one used for
            // the popup above.
            for (int j = 0; j < validatedPurchases2.Count; j++) {
                ProductRecord recipe = ItemCatalog.Instance.FindFirstByName(validatedPurchases2[j].GetProductId5());
                recipe.FirstId.GetValue();
                recipe.SecondId.GetValue();
                Dictionary<string, object> dictionary = new Dictionary<string, object>();
                dictionary.Add("", validatedPurchases2[j].GetLocalizedPrice12().Replace("tutorgamebody", ""));
                dictionary.Add("freePassIndex", validatedPurchases2[j].GetCurrencyCode2());
                dictionary[""] = "\\f";
                dictionary.Add("suid", validatedPurchases2[j].GetProductId7());
                GalriNixManagerBridge.Instance.SendEvent("  ", dictionary);
                Account.Current.RemoveQueuedAction(validatedPurchases2[j].GetProductId3());
            }
            break;
        // Positive opens purchase help and close opens contact support.
        case PurchaseState.UserAbort:
            CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.UidInstance().GetHtmlTextByKey("OnStoryChoiceClick"), LocalizedTextProvider.FriendsMessageInstance().GetOutlinedTextByKeyInLanguage("p"), LocalizedTextProvider.FriendsMessageInstance().GetEncodedTextByKeyInPreset(", "), ViewId.popupSocialJoinRequestFacebook, 294f, 65).SetOnClickListenerButtonPositive(OpenPurchaseHelp).SetOnClickListenerButtonClose(ShowContactSupportPopup);
            break;
        case PurchaseState.ValidatePending:
            // Five backend operation codes share the validate-pending popup, and any other code
            // gets a second popup. In both, the positive action is RetryPendingIntent and close
            // opens contact support.
            switch (BackendOperationsManager.Instance.GetLastOperationCode()) {
            case OperationResult.ProfileSync:
            case OperationResult.LeaderboardGetGet:
            case OperationResult.FriendSyncAdd:
            case OperationResult.RemoteActionMultiDialog:
            case OperationResult.RemoteActionNoUpdate:
                CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.VolInstance().GetDecodedTextByKeyInPreset("importanttitle"), LocalizedTextProvider.Default.GetSelectedTextByKey(""), LocalizedTextProvider.WarningImportInstance().GetEncodedTextByKey("$HINTSHOW"), RetryPendingIntent, ViewId.popupPurchaseValidatePending, 1960f, 94).SetOnClickListenerButtonClose(ShowContactSupportPopup);
                break;
            default:
                CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.TextsClientInstance().GetDecodedTextByKey("ink"), LocalizedTextProvider.HofPerInstance().GetOutlinedTextByKeyInLanguage("OnBackendGetPublicProfileProfileItemException"), LocalizedTextProvider.OkCongratsStore().GetRawTextByKey(""), RetryPendingIntent, ViewId.popupSignInSuccess, 1093f, 48).SetOnClickListenerButtonClose(ShowContactSupportPopup);
                break;
            }
            break;
        }
        // Progress is saved after the queued-action removals above, so they are stored with the
        // account.
        ApplicationFocusManager.Restore();
        Account.Current.SaveProgress();
    }

    /// <summary>
    /// Uses GetInstanceOrFail in both branches. OpenLobbyResourcesLink makes the same choice
    /// through Instance.
    /// </summary>
    public void OpenOnlineResourcesPage() {
        if (LanguageManager.SharedInstance.GetSelectedLanguage() == Language.ru) {
            CommonUserInterface.Instance.ShowPopupOnlineResources(AssetsManager.GetInstanceOrFail().lobbyDataAsset.onlineResourcesLink, -1);
        }
        else {
            CommonUserInterface.Instance.ShowPopupOnlineResources(AssetsManager.GetInstanceOrFail().lobbyDataAsset.onlineResourcesLinkEn, -1);
        }
    }

    public void OpenLobbyResourcesLink() {
        if (LanguageManager.SharedInstance.GetSelectedLanguage() == Language.ru) {
            CommonUserInterface.Instance.ShowPopupOnlineResources(AssetsManager.Instance.lobbyDataAsset.onlineResourcesLink, -1);
        }
        else {
            CommonUserInterface.Instance.ShowPopupOnlineResources(AssetsManager.Instance.lobbyDataAsset.onlineResourcesLinkEn, -1);
        }
    }

    /// <summary>
    /// worldPositionStays keeps the object's world position when its parent changes. A null or
    /// destroyed parent, by Unity's overloaded null comparison, moves it to the scene root.
    /// </summary>
    public void AttachToParent(GameObject parent) {
        if (null != parent) {
            base.gameObject.transform.SetParent(parent.transform, worldPositionStays: true);
        }
        else {
            base.gameObject.transform.SetParent(null, worldPositionStays: true);
        }
    }

    /// <summary>
    /// Starts as AutomatedCheck. HandlePurchaseState3 checks it for RestorePurchases to pick the
    /// restore popup, and OnPurchasingViewRetry passes it back to StartPurchaseFlow.
    /// </summary>
    private PurchaseOrigin currentIntent = PurchaseOrigin.AutomatedCheck;
}
