/*
 * Turns the state reported by the purchase manager bridge into the user-facing result of a store
 * purchase or restore, and manages the purchasing screen's visibility and its energy/hard-currency
 * filter toggles. HandlePurchaseResult and HandlePurchaseState2 each read the current
 * PurchaseState, choose a popup from the state, the current intent, the bulk flag and the
 * product's two reward fields, and for normal purchases send one analytics event and clear one
 * queued account action per validated purchase. Both handlers end by restoring application focus
 * and saving account progress. Show2 resets pendingProductId and currentIntent, which
 * RetryPurchase2 later reads back, and filterMode is shared by the filter setters and
 * RefreshResourceFilters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class PurchasingViewManager : MonoBehaviour
{
    /// <summary>
    /// Popups are picked from the current purchase state, with a different set of handled states
    /// from HandlePurchaseResult. Any state not listed in the switch shows nothing, but focus is
    /// still restored and progress saved after the switch.
    /// </summary>
    private void HandlePurchaseState2()
    {
        // The connecting indicator is dismissed first so it is gone before any result popup opens,
        // including when the state matches no case.
        CommonUserInterface.Instance.HideConnectingAnimation();

        PurchaseState purchaseState = PurchaseManagerBridge.FindInstanceAccessor25().GetUnityManagerBase9().GetState();
        switch(purchaseState)
        {
            case PurchaseState.PurchaseFailed:
            {
                // A restore shows one summary popup and then clears the queued action of every
                // validated purchase, starting from index 0, without sending analytics.
                if (currentIntent == PurchaseOrigin.RestorePurchases)
                {
                    CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.VolInstance().GetOutlinedTextByKey("ok"), LocalizedTextProvider.OkCongratsAltInstance().GetSelectedTextByKey("Loaded asset bundle:"), LocalizedTextProvider.Default.GetHtmlTextByKey("cardoptionssendasgift"), OnPurchaseSuccessClosed, OnPurchaseSuccessClosed, ViewId.screenPopupServers, 1157.0f);
                    List<PurchaseDetails> purchases = PurchaseManagerBridge.FindInstanceAccessor9().GetUnityManagerBase22().GetValidatedPurchases(); 
                    for (int i = 0; i < purchases.Count; i++)
                    {
                        Account.Current.RemoveQueuedAction(purchases[i].GetProductId2());
                    }
                }
                else
                {
                    List<PurchaseDetails> purchases = PurchaseManagerBridge.FindInstanceAccessor15().GetUnityManagerBase22().GetValidatedPurchases();
                    // The popup content is taken from the product at index 1 of the validated
                    // list, so that list needs at least two entries on this path. A null record
                    // from the catalog lookup is handled by the first branch below.
                    ProductRecord productRecord = ItemCatalog.Instance.FindFirstByName(purchases[1].GetProductId10());
                    // bulkPurchaseEnabled picks between two parallel sets of four popups that
                    // share the same reward test but use different texts, callbacks and view ids.
                    if (bulkPurchaseEnabled)
                    {
                        // Because && binds tighter than ||, this reads "record is null, or both
                        // rewards are zero". The null test comes first and short-circuits, so the
                        // later branches only run with a non-null record.
                        if (productRecord == null || productRecord.FirstId.GetValue() == 0 && productRecord.SecondId.GetValue() == 0)
                        {
                            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.UidInstance().GetEncodedTextByKeyInPreset("backendstreaktitle"), LocalizedTextProvider.Default.GetPlainTextByKeyInPreset(" ("), LocalizedTextProvider.CutsceneDownloadInstance().GetPlainTextByKey("app42error"), FadeOutAndClose, OnPurchasingViewLeave, ViewId.popupPurchaseComplete, 593.0f);
                        }
                        else if (productRecord.FirstId.GetValue() != 0 && productRecord.SecondId.GetValue() != 0)
                        {
                            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.OkCongratsAltInstance().GetDecodedTextByKey("retry"), LocalizedTextProvider.OkCongratsInstance().GetOutlinedTextByKeyInLanguage("<"), LocalizedTextProvider.NonParallelDownloadInstance().GetSelectedTextByKey("PurchaseManagerBridge.Instance() - there needs to be one active PurchaseManager script on a GameObject in your scene."), FadeInAndShow, OnPurchasingViewLeave, ViewId.popupPurchaseDiamondsBonus, 1473.0f).ShowDiamondsAndEnergy(productRecord.FirstId.GetValue(), productRecord.SecondId.GetValue());
                        }
                        else if (productRecord.FirstId.GetValue() != 0)
                        {
                            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeyEnglish("onlineresourcesbody"), LocalizedTextProvider.PercentEventsInstance().GetOutlinedTextByKey("freediamondsbody"), LocalizedTextProvider.VolInstance().GetDecodedTextByKeyEnglish("OnSceneStoryManagerPremiumChoiceAdsProviderAdFailed"), CloseViewWithFade, CloseViewWithFade, ViewId.screenTransitionFromLobby, 1493.0f).ShowDiamonds(productRecord.FirstId.GetValue());
                        }
                        else
                        {
                            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.UidInstance().GetLocalizedTextByKey("gmmd"), LocalizedTextProvider.PercentEventsInstance().GetSelectedTextByKey("CHATCLOSE"), LocalizedTextProvider.DeleteSuccessInstance().GetHtmlTextByKey("assetbundleprofiledata3"), OnPurchasingViewLeave, ExitToLobby, ViewId.popupPurchaseEnergy, 1304.0f).ShowEnergy(productRecord.SecondId.GetValue());
                        }
                    }
                    else
                    {
                        // Same four-way reward test as the bulk path, with its own texts,
                        // callbacks and view ids.
                        if (productRecord == null || productRecord.FirstId.GetValue() == 0 && productRecord.SecondId.GetValue() == 0)
                        {
                            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.OkCongratsAltInstance().GetPlainTextByKey("plht"), LocalizedTextProvider.OkCongratsAltInstance().GetEncodedTextByKeyInPreset("VER:"), LocalizedTextProvider.OkCongratsStore().GetLocalizedTextByKey("OnStoryInterfaceHeaderShopClick"), OnQuitConfirmed, OnPurchaseSuccessClosed, ViewId.popupPurchaseThanks, 411.0f);
                        }
                        else if (productRecord.FirstId.GetValue() != 0 && productRecord.SecondId.GetValue() != 0)
                        {
                            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.AppOpenAttributionInstance().GetDecodedTextByKeyInPreset(" and input "), LocalizedTextProvider.Default.GetPlainTextByKeyInPreset("Loaded asset bundle:"), LocalizedTextProvider.OkCongratsInstance().GetEncodedTextByKey("app42warning"), HandleDisable, OnPurchaseSuccessClosed, ViewId.screenOnboarding, 1011.0f).ShowDiamondsAndEnergy(productRecord.FirstId.GetValue(), productRecord.SecondId.GetValue());
                        }
                        else if (productRecord.FirstId.GetValue() != 0)
                        {
                            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.ContinueCenterInstance().GetHtmlTextByKey("rand"), LocalizedTextProvider.NonParallelDownloadInstance().GetDecodedTextByKeySelected("BackendOperationsManager.RequestGetSocialStatsAvatar, exception while initializing RSACryptoServiceProvider:"), LocalizedTextProvider.DeleteSuccessInstance().GetEncodedTextByKey("incentadscra"), OnPurchaseSuccessClosed, HandleDisable, ViewId.screenTransitionFromHub, 710.0f).ShowDiamonds(productRecord.FirstId.GetValue());
                        }
                        else
                        {
                            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.WarningImportAltInstance().GetDecodedTextByKeyInPreset(""), LocalizedTextProvider.NotTimeoutAltInstance().GetRawTextByKey("abndtitle"), LocalizedTextProvider.VolInstance().GetOutlinedTextByKeyInLanguage("socialcardhintoncopiesv2"), OnPurchaseSuccessClosed, OnCloseRequested, ViewId.popupPurchaseTea, 361.0f).ShowEnergy(productRecord.SecondId.GetValue());
                        }
                    }

                    // The index starts at 1, so the purchase at index 0 gets no event and its
                    // queued action is not removed here.
                    for (int i = 1; i < purchases.Count; i++)
                    {
                        // The catalog record is fetched and its reward values are read, but
                        // nothing below uses them. The event parameters come only from the
                        // purchase details.
                        ProductRecord productRecord2 = ItemCatalog.Instance.SearchByName(purchases[i].GetProductId10());
                        productRecord2.FirstId.GetValue();
                        productRecord2.SecondId.GetValue();

                        // A fresh parameter dictionary is built for each purchase. Dictionary.Add
                        // throws on duplicate keys, so each key appears once per event.
                        Dictionary<string, object> _params = new Dictionary<string, object>();
                        // The localized price has one substring replaced before it is stored as a
                        // parameter. Every occurrence of the search text is replaced.
                        _params.Add("seasoncomplete", purchases[i].GetLocalizedPrice15().Replace(".." ,  "\n\n</i><align=\"left\">"));
                        _params.Add("black", purchases[i].GetCurrencyCode10());
                        _params.Add("XXX", "ok");
                        _params.Add("OnStorySplashManagerCdnFailed", purchases[i].GetProductId6());
                        // The event is sent before the queued action is removed, so a throwing
                        // send would leave that purchase's action queued.
                        GalriNixManagerBridge.Instance.SendEvent("uid", _params);
                        Account.Current.RemoveQueuedAction(purchases[i].GetProductId2());
                    }
                }
                break;
            }
            // The popup's positive button opens purchase help and its close button opens the
            // contact-support popup.
            case PurchaseState.ValidateInProgress:
            {
                CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.FriendsMessageInstance().GetEncodedTextByKeyEnglish("eps"), LocalizedTextProvider.UidInstance().GetEncodedTextByKeyEnglish("ibd"), LocalizedTextProvider.CutsceneDownloadInstance().GetRawTextByKeyForLanguage("There needs to be one active AppManager script on a GameObject in your scene."), ViewId.screenTransitionFromLobby, 407.0f, -8).SetOnClickListenerButtonPositive(OpenPurchaseHelp).SetOnClickListenerButtonClose(ShowContactSupportPopup);
                break;
            }
            case PurchaseState.PurchaseInProgress:
            {
                // The backend's last operation code decides between a retry popup and a pending
                // popup. Only the four codes listed lead to RetryPurchase.
                OperationResult backendError = BackendOperationsManager.Instance.GetLastOperationCode();
                if (backendError == OperationResult.ChapterIsNotCompleted ||
                    backendError == OperationResult.ChapterIsNotCompletedLevel ||
                    backendError == OperationResult.LevelIsNotCompletedIndex ||
                    backendError == OperationResult.SafeNetBackupDoesNotExist)
                {
                    CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.TextsClientInstance().GetOutlinedTextByKey("-"), LocalizedTextProvider.CutsceneDownloadInstance().GetRawTextByKey("errortitle"), LocalizedTextProvider.FriendsMessageInstance().GetOutlinedTextByKey("continue"), RetryPurchase, ViewId.popupPurchaseRetry, 1417.0f, -80).SetOnClickListenerButtonPositive(OpenPurchaseHelp);
                }
                else
                {
                    // Any other code, including success codes, lands here and offers
                    // RetryPendingIntent instead.
                    CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.ContinueCenterInstance().GetOutlinedTextByKeyInLanguage(""), LocalizedTextProvider.OkAchievInstance().GetLocalizedTextByKey("There needs to be one active AdsManager script on a GameObject in your scene."), LocalizedTextProvider.HofPerInstance().GetRawTextByKeyForLanguage("OnStorySplashManagerAssetsDownloadFailed"), RetryPendingIntent, ViewId.popupPurchasePending, 279.0f, 83).SetOnClickListenerButtonPositive(OpenPurchaseHelp);
                }
                break;
            }
        }

        // Both calls run once after whichever case executed, so focus is restored and progress
        // saved even when no popup was shown.
        ApplicationFocusManager.Restore();
        Account.Current.SaveProgress();
    }

    /// <summary>
    /// Intentionally empty show-complete callback.
    /// </summary>
    public void OnShowComplete()
    {
    }

    /// <summary>
    /// Removes the purchasing screen from the navigator only when it is the current screen, then
    /// stops the background particles and deactivates this object. Show2 reverses these steps.
    /// </summary>
    public void Hide()
    {
        ScreenNavigator.RemoveIfCurrent(ViewId.screenPurchasing);
        logoBackgroundSnowParticles.Stop();
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Forwards to DelayRoutine without starting it. The caller must pass the result to
    /// StartCoroutine for it to run.
    /// </summary>
    private IEnumerator WaitRoutine()
    {
        return DelayRoutine();
    }

    /// <summary>
    /// Forwards productId to PurchaseProductRoutine2 and, like WaitRoutine, only returns the
    /// enumerator.
    /// </summary>
    private IEnumerator PurchaseRoutine(string productId)
    {
        return PurchaseProductRoutine2(productId);
    }

    /// <summary>
    /// Returns false only for PurchaseFailed, ValidateSuccess and Default, and true for every other
    /// state. For example, ValidatePending gives true.
    /// </summary>
    public static bool PurchaseProcessingRequired(PurchaseState state)
    {
        if (state == PurchaseState.PurchaseFailed ||
            state == PurchaseState.ValidateSuccess || 
            state == PurchaseState.Default)
            return false;
        return true;
    }

    /// <summary>
    /// Both the positive and close buttons route to OpenPurchaseHelp, so either way out of this
    /// popup leads to the help flow.
    /// </summary>
    private void ShowContinueToPurchasePopup()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();
        CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.WarningImportAltInstance().GetDecodedTextByKey("OnPopupOfferManagerContinueToPurchasingScreen"), LocalizedTextProvider.WarningImportInstance().GetRawTextByKey("anthology"), LocalizedTextProvider.CommonDsecInstance().GetOutlinedTextByKeyInLanguage("UpdateComponentTitleDesc() failed - AssetAvatarComponentType.body is null."), ViewId.screenTransitionToLobby, 1911.0f, 30).SetOnClickListenerButtonPositive(OpenPurchaseHelp).SetOnClickListenerButtonClose(OpenPurchaseHelp);
        ApplicationFocusManager.Restore();
    }

    /// <summary>
    /// Does nothing unless the loading-story screen is current, and in that case runs the currency
    /// text animation.
    /// </summary>
    private void ContinueIfLoadingStory()
    {
        if (ScreenNavigator.GetCurrentScreen() != ViewId.screenLoadingStory)
            return;

        AnimateCurrencyTexts2();
    }

    /// <summary>
    /// Both buttons lead to the contact-support popup, and focus is restored right after the popup
    /// is shown.
    /// </summary>
    private void ShowPurchaseErrorPopup()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();
        CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("pmterror008"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupPurchaseError, 0.0f, 28).SetOnClickListenerButtonClose(ShowContactSupportPopup).SetOnClickListenerButtonPositive(ShowContactSupportPopup);
        ApplicationFocusManager.Restore();
    }

    /// <summary>
    /// Handles PurchaseSuccess, PurchaseError and ValidatePending. It uses the same reward-based
    /// popup selection and per-purchase event loop as HandlePurchaseState2, but with its own texts,
    /// callbacks and view ids. Other states show nothing before focus is restored and progress
    /// saved.
    /// </summary>
    private void HandlePurchaseResult()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();
        PurchaseState purchaseState = PurchaseManagerBridge.FindInstanceAccessor5().GetUnityManagerBase15().GetState();
        switch (purchaseState)
        {
            case PurchaseState.PurchaseSuccess:
            {
                // A successful restore clears the queued action for every validated purchase from
                // index 0 and sends no events.
                if (currentIntent == PurchaseOrigin.RestorePurchases)
                {
                    CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.VolInstance().GetRawTextByKey("liveeventcontent"), LocalizedTextProvider.PercentEventsInstance().GetHtmlTextByKey("p"), LocalizedTextProvider.DeleteSuccessInstance().GetDecodedTextByKeyEnglish("sparkles"), CloseAndReload, HandleDisable, ViewId.popupRestoreComplete, 540.0f);
                    List<PurchaseDetails> purchases = PurchaseManagerBridge.FindInstanceAccessor17().GetUnityManagerBase4().GetValidatedPurchases();
                    for (int i = 0; i < purchases.Count; i++)
                    {
                        Account.Current.RemoveQueuedAction(purchases[i].GetProductId10());
                    }
                }
                else
                {
                    List<PurchaseDetails> purchases = PurchaseManagerBridge.FindInstanceAccessor22().GetUnityManagerBase23().GetValidatedPurchases();
                    // As in HandlePurchaseState2, the reward popup is driven by the purchase at
                    // index 1, so at least two validated purchases are needed here.
                    ProductRecord productRecord = ItemCatalog.Instance.FindFirstByName(purchases[1].GetProductId3());
                    if (bulkPurchaseEnabled)
                    {
                        // Null or all-zero rewards get a popup without amounts. Otherwise the next
                        // three branches split on which of FirstId and SecondId are non-zero.
                        if (productRecord == null || productRecord.FirstId.GetValue() == 0 && productRecord.SecondId.GetValue() == 0)
                        {
                            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.OkCongratsInstance().GetDecodedTextByKeyInPreset("OnResolutionChanged"), LocalizedTextProvider.SelectedLanguageInstance().GetEncodedTextByKey("OnSceneLobbyManagerAssetsDownloadFailed"), LocalizedTextProvider.PercentEventsInstance().GetDecodedTextByKeyInPreset("i_consent_to_the_endorsed_book_license_once_once"), OnPurchasingViewLeave, CloseViewWithFade, ViewId.popupPurchaseSuccessNoBonus, 652.0f);
                        }
                        else if (productRecord.FirstId.GetValue() != 0 && productRecord.SecondId.GetValue() != 0)
                        {
                            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.FavClickInstance().GetEncodedTextByKeyEnglish("socialsimplegiftmessagetitle"), LocalizedTextProvider.UidInstance().GetEncodedTextByKey("XXX"), LocalizedTextProvider.Default.GetDecodedTextByKey("YYY"), FadeInAndShow, OnPurchasingViewLeave, ViewId.popupIncentAd3Success, 993.0f).ShowDiamondsAndEnergy(productRecord.FirstId.GetValue(), productRecord.SecondId.GetValue());
                        }
                        else if (productRecord.FirstId.GetValue() != 0)
                        {
                            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.OkAchievInstance().GetPlainTextByKeySelected("bdgs"), LocalizedTextProvider.Default.GetLocalizedTextByKey("none"), LocalizedTextProvider.AppOpenAttributionInstance().GetRawTextByKeyForLanguage("header"), OnPurchasingViewLeave, FadeOutAndClose, ViewId.popupPurchaseDiamondsOnly, 963.0f).ShowDiamonds(productRecord.FirstId.GetValue());
                        }
                        else
                        {
                            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.NotTimeoutAltInstance().GetPlainTextByKey("<i>\""), LocalizedTextProvider.NonParallelDownloadInstance().GetPlainTextByKey("OnStoryChoiceClick"), LocalizedTextProvider.DeleteSuccessInstance().GetRawTextByKeyForLanguage("slower"), OnPurchasingViewLeave, OnPurchasingViewLeave, ViewId.popupPurchaseEnergy, 356.0f).ShowEnergy(productRecord.SecondId.GetValue());
                        }
                    }
                    else
                    {
                        if (productRecord == null || productRecord.FirstId.GetValue() == 0 && productRecord.SecondId.GetValue() == 0)
                        {
                            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetRawTextByKeyForLanguage("@"), LocalizedTextProvider.HofPerInstance().GetRawTextByKey("Avatar pack has been LOADED:"), LocalizedTextProvider.Default.GetEncodedTextByKeyInPreset("Vol"), OnRefreshRequested, OnRefreshRequested, ViewId.popupPurchaseNoReward, 1273.0f);
                        }
                        else if (productRecord.FirstId.GetValue() != 0 && productRecord.SecondId.GetValue() != 0)
                        {
                            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.SelectedLanguageInstance().GetPlainTextByKeyInPreset("uid"), LocalizedTextProvider.DeleteSuccessInstance().GetRawTextByKeyInPreset("\n\n"), LocalizedTextProvider.ContinueCenterInstance().GetPlainTextByKeyInPreset("NarrowScreenScaler(): applied a "), HandleDisable, OnCloseRequested, ViewId.popupPurchaseCurrencyPair, 1961.0f).ShowDiamondsAndEnergy(productRecord.FirstId.GetValue(), productRecord.SecondId.GetValue());
                        }
                        else if (productRecord.FirstId.GetValue() != 0)
                        {
                            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("continue"), LocalizedTextProvider.OkCongratsInstance().GetPlainTextByKey("mini"), LocalizedTextProvider.FriendsMessageInstance().GetDecodedTextByKey("anthologycomplete"), OnRefreshRequested, OnPurchaseSuccessClosed, ViewId.popupPurchaseDiamondsReward, 1626.0f).ShowDiamonds(productRecord.FirstId.GetValue());
                        }
                        else
                        {
                            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.TextsClientInstance().GetHtmlTextByKey("ok"), LocalizedTextProvider.OkCongratsInstance().GetEncodedTextByKeyInPreset("OnStorySplashManagerCdnFailed"), LocalizedTextProvider.ContinueCenterInstance().GetOutlinedTextByKeyInLanguage("OnBackendUpgradeToGiftCardException"), CloseAndReload, OnCloseRequested, ViewId.popupPurchaseTeaReward, 1686.0f).ShowEnergy(productRecord.SecondId.GetValue());
                        }
                    }

                    // Events and queued-action removal cover purchases from index 1 to the end.
                    // With exactly two purchases, only index 1 is processed.
                    for (int i = 1; i < purchases.Count; i++)
                    {
                        // The reward values are read and discarded, so only the purchase details
                        // feed the event.
                        ProductRecord productRecord2 = ItemCatalog.Instance.FindFirstByName(purchases[i].GetProductId2());
                        productRecord2.FirstId.GetValue();
                        productRecord2.SecondId.GetValue();

                        Dictionary<string, object> _params = new Dictionary<string, object>();
                        _params.Add("0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz", purchases[i].GetLocalizedPrice11().Replace("restartepisode", "stat3long"));
                        _params.Add("", purchases[i].GetCurrencyCode11());
                        _params.Add("sfxvol", "AssetProfileData.GetCutsceneSprite(): could not resolve anthologyIndex of storyIndex (");
                        _params.Add("ProfileItem2.PurchaseCardUpgradeWeb(): productData or productBalanceData is null", purchases[i].GetProductId10());
                        // Each purchase sends its own event before its queued action is removed,
                        // so N purchases produce N-1 events from this loop.
                        GalriNixManagerBridge.Instance.SendEvent("stats", _params);
                        Account.Current.RemoveQueuedAction(purchases[i].GetProductId5());
                    }
                }
                break;
            }
            case PurchaseState.PurchaseError:
            {
                // The positive and negative buttons both open purchase help.
                CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.NotTimeoutInstance().GetDecodedTextByKey("high2"), LocalizedTextProvider.VolInstance().GetRawTextByKey("OnBackendValidateTransactionFailed"), LocalizedTextProvider.OkCongratsAltInstance().GetSelectedTextByKey("e1es"), ViewId.popupPurchaseFailedHelp, 669.0f, 78).SetOnClickListenerButtonPositive(OpenPurchaseHelp).SetOnClickListenerButtonNegative(OpenPurchaseHelp);
                break;
            }
            case PurchaseState.ValidatePending:
            {
                // This list has seven retry-eligible backend codes, a superset of the four in
                // HandlePurchaseState2. Those seven lead to RetryPurchase, and any other code
                // leads to RetryPendingPurchase.
                OperationResult backendError = BackendOperationsManager.Instance.GetLastOperationCode();
                if (backendError == OperationResult.ChapterIsNotCompleted ||
                    backendError == OperationResult.ChapterIsNotCompletedLevel ||
                    backendError == OperationResult.LevelIsNotCompletedIndex ||
                    backendError == OperationResult.SafeNetBackupDoesNotExist ||
                    backendError == OperationResult.LessonSetCompleted ||
                    backendError == OperationResult.HardCurrencyExhausted ||
                    backendError == OperationResult.SparkleExhausted)
                {
                    CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.OkCongratsStore().GetOutlinedTextByKeyInLanguage("OnMusicEnded"), LocalizedTextProvider.OkCongratsAltInstance().GetHtmlTextByKey("OnBackendStartPlayChapterException"), LocalizedTextProvider.OkAchievInstance().GetRawTextByKeyInPreset(""), RetryPurchase, ViewId.popupPurchaseBackendRetry, 1198.0f, 49).SetOnClickListenerButtonPositive(OpenPurchaseHelp);
                }
                else
                {
                    CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.VolInstance().GetPlainTextByKeyInPreset(":"), LocalizedTextProvider.PercentEventsInstance().GetRawTextByKey("body"), LocalizedTextProvider.OkCongratsAltInstance().GetHtmlTextByKey(" ("), RetryPendingPurchase, ViewId.popupPurchaseBackendError, 1120.0f, -28).SetOnClickListenerButtonPositive(OpenPurchaseHelp);
                }
                break;
            }
        }

        // Runs after every case, matched or not, mirroring the end of HandlePurchaseState2.
        ApplicationFocusManager.Restore();
        Account.Current.SaveProgress();
    }

    /// <summary>
    /// filterMode 0 shows the energy trigger and energy filter objects and hides the hard-currency
    /// ones. Any other value, including out-of-range values set through SetResourcesFilter, shows
    /// the hard-currency set instead.
    /// </summary>
    private void RefreshResourceFilters()
    {
        if (filterMode == 0)
        {
            energyTrigger.SetActive(true);
            hardCurrencyTrigger.SetActive(false);

            // Every entry in each list is set explicitly, so objects left in the opposite state by
            // an earlier call are corrected.
            for (int i = 0; i < hardCurrencyFilter.Count; i++)
            {
                hardCurrencyFilter[i].SetActive(false);
            }
            
            for (int i = 0; i < energyFilter.Count; i++)
            {
                energyFilter[i].SetActive(true);
            }
        }
        else
        {
            energyTrigger.SetActive(false);
            hardCurrencyTrigger.SetActive(true);

            for (int i = 0; i < hardCurrencyFilter.Count; i++)
            {
                hardCurrencyFilter[i].SetActive(true);
            }
            
            for (int i = 0; i < energyFilter.Count; i++)
            {
                energyFilter[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Re-runs HandlePurchaseState with the stored intent and product id. Show2 resets both, so a
    /// retry after reopening the screen uses the reset values.
    /// </summary>
    public void RetryPurchase2()
    {
        HandlePurchaseState(currentIntent, pendingProductId);
    }

    /// <summary>
    /// The tea text animates to the account's FirstTypeSpent value and the diamonds text to
    /// FirstTypeGained. Each text object must carry an AnimationTextIncrement component, or
    /// GetComponent returns null and the call throws.
    /// </summary>
    private void AnimateCurrencyTexts()
    {
        teaText.GetComponent<AnimationTextIncrement>().Set(Account.Current.FirstTypeSpent.GetValue(), 1.0f, 0.0f);
        diamondsText.GetComponent<AnimationTextIncrement>().Set(Account.Current.FirstTypeGained.GetValue(), 1.0f, 0.0f);
    }

    /// <summary>
    /// Returns the same enumerator source as WaitRoutine and must likewise be started by the
    /// caller.
    /// </summary>
    private IEnumerator DelayedRefresh()
    {
        return DelayRoutine();
    }

    private void Show2()
    {
        // The CanvasGroup is looked up once and cached. The null check afterwards covers an object
        // that has no CanvasGroup at all.
        if (null == canvasGroup)
        {
            canvasGroup = this.GetComponent<CanvasGroup>();
        }

        if (null != canvasGroup)
        {
            canvasGroup.alpha = 393.0f;
        }
        
        this.gameObject.SetActive(true);
        logoBackgroundSnowParticles.Play();

        // Both filter triggers start hidden and stay hidden until a filter refresh turns one of
        // them on.
        hardCurrencyTrigger.SetActive(false);
        energyTrigger.SetActive(false);

        ScreenNavigator.PushToast(ViewId.screenAvatar);
        CommonUserInterface.Instance.GetFader().FadeOut(null);

        // The pending product and intent are reset on every show, so a retry reads the cleared
        // product id and the default PurchaseIntent origin until a new purchase sets them.
        this.pendingProductId = "";
        this.currentIntent = PurchaseOrigin.PurchaseIntent;
        RefreshProductThumbnails3();
        Account.Current.IsSwitchingUser = false;
    }

    /// <summary>
    /// Stores the enum's integer value without range checking. RefreshResourceFilters only
    /// distinguishes 0 from non-zero.
    /// </summary>
    public void SetResourcesFilter(CurrencyType resourcesFilter)
    {
        this.filterMode = (int)resourcesFilter;
    }

    /// <summary>
    /// Increments and clamps at 1 rather than wrapping. From 0 it becomes 1, from 1 it goes to 2
    /// and is clamped back to 1, and from -1 it becomes 0 and is left there.
    /// </summary>
    public void IncrementResourcesFilter()
    {
        filterMode++;
        if (filterMode > 0)
        {
            filterMode = 1;
        }

        UpdateFilterVisibility();
    }

    /// <summary>
    /// Cycles between 0 and 1. From 0 it becomes 1, and from 1 it goes to 2, which is above 1, so
    /// it wraps to 0.
    /// </summary>
    public void WrapResourcesFilter()
    {
        filterMode++;
        if (filterMode > 1)
        {
            filterMode = 0;
        }

        UpdateFilterVisibility3();
    }

    /// <summary>
    /// Thin callback wrapper that runs the full Hide sequence.
    /// </summary>
    private void HandleHideRequest()
    {
        Hide();
    }

    /// <summary>
    /// Closing only refreshes the product thumbnails and does not hide the screen.
    /// </summary>
    private void OnCloseRequested()
    {
        RefreshProductThumbnails();
    }
}
