/*
 * Drives the purchasing view's store flow: it attaches and detaches handler methods on the
 * EventDispatcher by string key, starts purchases, restores and validations through the
 * PurchaseManagerBridge, and refreshes the tea and diamonds counters. BeginPurchase,
 * BeginPurchaseCheck and ShowAndPurchaseProduct first check that the purchase manager is
 * initialized; if it is not, they show an error popup and restore application focus. If it is,
 * they start a coroutine that waits a frame or a second before calling the store. The fields
 * currentIntent, pendingProductId and bulkPurchaseEnabled are shared, so the Retry, Continue and
 * Reload methods can replay the last request. ApplicationFocusManager.Deactivate is called just
 * before each store call.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class PurchasingViewManager : MonoBehaviour {

    /// <summary>
    /// Subscribes handler methods to dispatcher keys, either singly or as handler groups, and then
    /// hides the restore-purchases button.
    /// </summary>
    private void RegisterPurchaseHandlers()
    {
        EventDispatcher.Instance.RegisterHandlerGroup("PremiumChoicePurchased(2) - Could not parse choice data:", ShowSignInSuccessPopup);

        EventDispatcher.Instance.RegisterListener("USD", ShowAnthologyPopup);

        EventDispatcher.Instance.RegisterHandlerGroup("OnConsumeEnergySuccess", ShowUnknownErrorPopup);

        EventDispatcher.Instance.RegisterHandler("", HandlePurchaseSuccess);

        EventDispatcher.Instance.RegisterHandlerGroup("Character ", HandlePurchaseFailure2);

        EventDispatcher.Instance.RegisterListener("x$", HandlePurchaseState3);

        EventDispatcher.Instance.RegisterListener("Account.GetCompletedStoriesV2():", ShowRestoreZeroPopup);

        EventDispatcher.Instance.RegisterHandler("storyAssetPackManager[i].storyNpcAssets[j] is null!", OnGenericPopupHidden);

        EventDispatcher.Instance.RegisterHandlerGroup("no", RefreshCurrency);

        EventDispatcher.Instance.RegisterHandlerGroup("OnBackendValidateTransactionSuccess", HandleValidationException);

        restorePurchasesButton.SetActive(false);
    }

    /// <summary>
    /// Same store call as RestorePurchasesCoroutine but with no hint and no wait; yield break ends
    /// the coroutine in the frame it starts.
    /// </summary>
    private IEnumerator RestorePurchasesImmediate()
    {
        ApplicationFocusManager.Deactivate();
        PurchaseManagerBridge.Instance.GetPurchaseManager().RestorePurchases();
        yield break;
    }

    /// <summary>
    /// Shows the processing hint and waits one second so it is visible, then deactivates focus and
    /// asks the purchase manager to restore purchases.
    /// </summary>
    private IEnumerator RestorePurchasesCoroutine()
    {
        CommonUserInterface.Instance.ShowConnectingAnimationWithHint(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("hintprocessing"), 128);
        yield return new WaitForSeconds(1f);
        ApplicationFocusManager.Deactivate();
        PurchaseManagerBridge.Instance.GetPurchaseManager().RestorePurchases();
    }

    /// <summary>
    /// Sets the tea text to FirstTypeSpent and the diamonds text to FirstTypeGained, using the same
    /// two trailing arguments for both.
    /// </summary>
    private void UpdateCurrencyDisplays()
    {
        teaText.GetComponent<AnimationTextIncrement>().Set(Account.Current.FirstTypeSpent.GetValue(), -1f, 0f);
        diamondsText.GetComponent<AnimationTextIncrement>().Set(Account.Current.FirstTypeGained.GetValue(), -1f, 0f);
    }

    /// <summary>
    /// Stores the origin and product id first, so ReloadPurchaseState and the retry methods can
    /// replay this request. It then acts on the purchase manager's current state. States not listed
    /// below do nothing.
    /// </summary>
    private void HandlePurchaseState2(PurchaseOrigin origin, string productId)
    {
        currentIntent = origin;
        pendingProductId = productId;
        switch (PurchaseManagerBridge.FindInstanceAccessor27().GetUnityManagerBase3().GetState())
        {
            // A new purchase may start here. AutomatedCheck buys directly only when the id is
            // longer than one character, so an id of "a" does nothing. PurchaseIntent runs the
            // intent routine, and any other origin does nothing.
            case PurchaseState.Idle:
            case PurchaseState.PurchaseFailed:
            case PurchaseState.ValidateSuccess:
                {
                    if (currentIntent == PurchaseOrigin.AutomatedCheck && productId.Length > 1)
                    {
                        StartCoroutine(PurchaseProductRoutine2(productId));
                    }
                    else if (currentIntent == PurchaseOrigin.PurchaseIntent)
                    {
                        StartCoroutine(PurchaseIntentRoutine());
                    }
                    break;
                }
            // Validation is unresolved, so pending products are revalidated instead of starting
            // another purchase.
            case PurchaseState.ValidateException:
            case PurchaseState.ValidateFailed:
            case PurchaseState.ValidatePending:
                StartCoroutine(RetryRoutine());
                break;
            // A purchase or validation is already running. Origins other than PurchaseIntent get a
            // popup whose callback is RetryPendingIntent, and focus is restored. A PurchaseIntent
            // origin has no effect here.
            case PurchaseState.PurchaseInProgress:
            case PurchaseState.ValidateInProgress:
                {
                    if (currentIntent != PurchaseOrigin.PurchaseIntent)
                    {
                        CommonUserInterface.Instance.ShowGenericPopupOneOverride(
                            LocalizedTextProvider.OkCongratsAltInstance().GetEncodedTextByKeyEnglish("high"),
                            LocalizedTextProvider.OkCongratsInstance().GetOutlinedTextByKey("id"),
                            LocalizedTextProvider.NonParallelDownloadInstance().GetOutlinedTextByKeyInLanguage(""),
                            RetryPendingIntent,
                            ViewId.popupPurchaseInProgress,
                            288f,
                            98);
                        AppUtilities.DiscardNoticeJ("youreceived");
                        ApplicationFocusManager.Restore();
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Opens settings at once if the Facebook manager is ready. Otherwise a coroutine initializes
    /// it and waits before opening settings.
    /// </summary>
    public void OnSettingsClick()
    {
        if (FacebookManager.Instance.IsFacebookManagerInitialized())
        {
            CommonUserInterface.Instance.ShowSettings(true, false, true);
        }
        else
        {
            StartCoroutine(WaitForFacebookRoutine());
        }
    }

    /// <summary>
    /// Stores the bulk flag, shows the view and animates the counters before the initialization
    /// check, so the error popup appears over the shown view. FadeInView and RefreshThenFadeIn are
    /// the popup's two callbacks.
    /// </summary>
    public void BeginPurchase(string productId, bool enableBulkPurchase)
    {
        bulkPurchaseEnabled = enableBulkPurchase;

        Show2();

        AnimateCurrencyTexts3();

        if (!PurchaseManagerBridge.FindInstanceAccessor16().GetUnityManagerBase16().IsInitialized())
        {
            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(
                LocalizedTextProvider.Default.GetDecodedTextByKey("acomp"),
                LocalizedTextProvider.AppOpenAttributionInstance().GetRawTextByKeyForLanguage("<"),
                LocalizedTextProvider.FriendsMessageInstance().GetDecodedTextByKeyInPreset(""),
                FadeInView,
                RefreshThenFadeIn,
                ViewId.popupConnectionError,
                1402f);

            ApplicationFocusManager.Restore();
            return;
        }
        // The purchase flow only starts after the manager is known to be initialized.
        StartCoroutine(ShowPurchaseRoutine(productId));
    }

    /// <summary>
    /// Like BeginPurchase, but it resets and hides the view first and goes straight to
    /// PurchaseProductRoutine, without the one-frame wait in ShowPurchaseRoutine.
    /// </summary>
    public void BeginPurchaseCheck(string productId, bool enableBulkPurchase)
    {
        bulkPurchaseEnabled = enableBulkPurchase;

        ResetAndHide();

        AnimateCurrencyTexts3();

        if (!PurchaseManagerBridge.FindInstanceAccessor14().GetUnityManagerBase16().IsInitialized())
        {
            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(
                LocalizedTextProvider.Default.GetEncodedTextByKeyEnglish("psk"),
                LocalizedTextProvider.SelectedLanguageInstance().GetRawTextByKeyForLanguage("socialbadgelocked"),
                LocalizedTextProvider.OkCongratsInstance().GetRawTextByKeyForLanguage("socialgiftreceviedfromtitle"),
                OnPurchasingViewLeaveError,
                RefreshThenFadeIn,
                ViewId.popupPurchasingError,
                621f);

            ApplicationFocusManager.Restore();
            return;
        }
        StartCoroutine(PurchaseProductRoutine(productId));
    }

    /// <summary>
    /// Replays the stored origin and product id through the BeginPurchase overload that takes them.
    /// The values are whatever HandlePurchaseState2 or other code last stored.
    /// </summary>
    public void RetryPendingPurchase()
    {
        BeginPurchase(currentIntent, pendingProductId);
    }

    /// <summary>
    /// Replays the stored origin and product id through HandlePurchaseState.
    /// </summary>
    public void ContinuePendingPurchase()
    {
        HandlePurchaseState(currentIntent, pendingProductId);
    }

    /// <summary>
    /// Shows the loading screen, queues a delayed dispatcher event, then opens the contact-support
    /// popup.
    /// </summary>
    private void ResetPurchaseView()
    {
        ShowLoadingScreen();
        EventDispatcher.Instance.DispatchAfterMediumDelay("", 1373f);
        ShowContactSupportPopup();
    }

    /// <summary>
    /// Uses the English link only when the selected language is Language.en; every other language
    /// gets the general link.
    /// </summary>
    public void OpenOnlineResources()
    {
        if (LanguageManager.SharedInstance.GetSelectedLanguage() == Language.en)
        {
            CommonUserInterface.Instance.ShowPopupOnlineResources(AssetsManager.GetInstanceOrFail().lobbyDataAsset.onlineResourcesLinkEn, -1);
        }
        else
        {
            CommonUserInterface.Instance.ShowPopupOnlineResources(AssetsManager.GetInstance().lobbyDataAsset.onlineResourcesLink, -1);
        }
    }

    /// <summary>
    /// Each call detaches the named method from the given key. A handler stays attached under any
    /// key that is not listed here.
    /// </summary>
    private void RegisterDownloadHandlers()
    {
        EventDispatcher.Instance.UnregisterHandler("anthology", ShowSignInSuccessPopup);
        EventDispatcher.Instance.UnregisterHandler("", ShowJoinRequestPopup);
        EventDispatcher.Instance.UnregisterHandler("", ShowPurchaseUnknownError);
        EventDispatcher.Instance.UnregisterListener("prgr", OnRetryPendingValidation);
        EventDispatcher.Instance.UnregisterListener("SHA256", HandlePurchaseFailure);
        EventDispatcher.Instance.UnregisterListener(" ", HandlePurchaseState);
        EventDispatcher.Instance.UnregisterListener("app42error", ShowProductNotFoundPopup);
        EventDispatcher.Instance.UnregisterListener(" ", ContinueIfLoadingStory);
        EventDispatcher.Instance.UnregisterListener("Starting non-parallel download:", RefreshCurrency);
        EventDispatcher.Instance.UnregisterHandler("trialmode", OnRefreshRequested2);
    }

    /// <summary>
    /// Detaches another set of key and method pairs, in the same way as RegisterDownloadHandlers.
    /// </summary>
    private void RegisterSocialHandlers()
    {
        EventDispatcher.Instance.UnregisterHandler("rt", ShowSignInSuccessPopup);
        EventDispatcher.Instance.UnregisterListener(":", ShowJoinRequestPopup);
        EventDispatcher.Instance.UnregisterHandler("OnUpdateSocialEventsCounter", ShowPurchaseUnknownError);
        EventDispatcher.Instance.UnregisterListener("assetbundleprofiledatalocalized", OnRetryPendingValidation);
        EventDispatcher.Instance.UnregisterListener("OnRewardReplayEpisodeClick", HandlePurchaseFailure2);
        EventDispatcher.Instance.UnregisterListener("stat", ShowPurchaseState);
        EventDispatcher.Instance.UnregisterHandler("$", ShowRestoreZeroPopup);
        EventDispatcher.Instance.UnregisterHandler("no", OnGenericPopupHidden);
        EventDispatcher.Instance.UnregisterHandler("abouttitle", RefreshCurrency);
        EventDispatcher.Instance.UnregisterHandler("OnRewardSubsequentEpisodeClick", OnRefreshRequested2);
    }

    /// <summary>
    /// Same replay as ContinuePendingPurchase, through HandlePurchaseState with the stored values.
    /// </summary>
    public void RetryPurchaseHandling()
    {
        HandlePurchaseState(currentIntent, pendingProductId);
    }

    /// <summary>
    /// Runs the stored request through the state switch in HandlePurchaseState2 again, which also
    /// rewrites the same two fields.
    /// </summary>
    public void ReloadPurchaseState()
    {
        HandlePurchaseState2(currentIntent, pendingProductId);
    }

    /// <summary>
    /// Shows the purchase hint, waits one second, deactivates focus, then starts the store purchase
    /// for productId.
    /// </summary>
    private IEnumerator PurchaseProductRoutine2(string productId)
    {
        CommonUserInterface.Instance.ShowConnectingAnimationWithHint(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("hintpurchase"), 128);
        yield return new WaitForSeconds(1f);
        ApplicationFocusManager.Deactivate();
        PurchaseManagerBridge.Instance.GetPurchaseManager().StartPurchase(productId);
    }

    private IEnumerator ShowPurchaseRoutine(string productId)
    {
        // The view shows first; an empty id only checks for purchases left to validate.
        yield return null;
        // For example, "" becomes AutomatedCheck and a non-empty id becomes PurchaseIntent, with
        // the id passed on unchanged.
        StartPurchaseFlow(productId.Length > 0 ? PurchaseOrigin.PurchaseIntent : PurchaseOrigin.AutomatedCheck, productId);
    }

    /// <summary>
    /// Focus is deactivated before validation. The routine yields what ValidatePendingProducts
    /// returns, so Unity waits on it when it is a coroutine or enumerator.
    /// </summary>
    private IEnumerator RetryRoutine()
    {
        ApplicationFocusManager.Deactivate();
        yield return PurchaseManagerBridge.Instance.GetPurchaseManager().ValidatePendingProducts();
    }

    /// <summary>
    /// Third entry point. It checks the bridge instance's purchase manager directly, and both popup
    /// buttons call OnPurchasingViewLeaveError.
    /// </summary>
    public void ShowAndPurchaseProduct(string productId, bool enableBulkPurchase)
	{
        bulkPurchaseEnabled = enableBulkPurchase;

        ShowView2();

        AnimateCurrencyTexts();

        if (!PurchaseManagerBridge.Instance.GetPurchaseManager().IsInitialized())
        {
            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(
                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"),
                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("pmterror011"),
                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"),
                OnPurchasingViewLeaveError,
                OnPurchasingViewLeaveError,
                ViewId.popupPurchasingNotInitialized,
                0f);

            ApplicationFocusManager.Restore();
            return;
        }

        StartCoroutine(ShowPurchaseRoutine(productId));
	}

    public void RetryLastPurchase()
    {
        HandlePurchaseState(currentIntent, pendingProductId);
    }

    /// <summary>
    /// Waits 0.5 s, initializes, then checks up to six times, waiting 0.5 s after each check that
    /// finds it not ready. The longest wait is 0.5 + 6 × 0.5 = 3.5 s. Once ready, the remaining
    /// checks add no wait. Settings opens even if initialization never completes.
    /// </summary>
    private IEnumerator WaitForFacebookRoutine()
    {
        CommonUserInterface.Instance.ShowConnectingAnimation(96);
        yield return new WaitForSeconds(0.5f);

        FacebookManager.Instance.InitializeFacebookManager();

        for (int i = 0; i < 6; i++)
        {
            if (!FacebookManager.Instance.IsFacebookManagerInitialized())
            {
                yield return new WaitForSeconds(0.5f);
            }
        }

        CommonUserInterface.Instance.HideConnectingAnimation();

        CommonUserInterface.Instance.ShowSettings(true, false, true);
    }

    /// <summary>
    /// Animates both counters to their current values, using this method's own pair of timing
    /// arguments.
    /// </summary>
    private void AnimateCurrencyDisplays()
    {
        teaText.GetComponent<AnimationTextIncrement>().Set(Account.Current.FirstTypeSpent.GetValue(), 1989f, 1871f);
        diamondsText.GetComponent<AnimationTextIncrement>().Set(Account.Current.FirstTypeGained.GetValue(), 1219f, 1037f);
    }

    /// <summary>
    /// Same targets as AnimateCurrencyDisplays, but with a different pair of arguments for each
    /// text.
    /// </summary>
    private void ShowCurrencyAnimations()
    {
        teaText.GetComponent<AnimationTextIncrement>().Set(Account.Current.FirstTypeSpent.GetValue(), 708f, 1797f);
        diamondsText.GetComponent<AnimationTextIncrement>().Set(Account.Current.FirstTypeGained.GetValue(), 237f, 1136f);
    }

    /// <summary>
    /// A null parent moves the object to the scene root. Passing false keeps its local position,
    /// rotation and scale relative to the new parent rather than its world placement.
    /// </summary>
    public void SetParentContainer(GameObject parent)
    {
        if (parent == null)
        {
            gameObject.transform.SetParent(null, false);
        }
        else
        {
            gameObject.transform.SetParent(parent.transform, false);
        }
    }
}
