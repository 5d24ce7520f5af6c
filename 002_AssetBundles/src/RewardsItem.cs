/*
 * Shows or hides each reward row of a rewards panel from account data, game config, the selected
 * language, ad readiness and live events. It re-checks the rows every time the panel is enabled.
 * While enabled, it listens on the event dispatcher for newsletter, free pass and close events.
 * The special offers section stays visible only while at least one of its rows is active. The
 * close and show methods set focus through ApplicationFocusManager, then set the parent's
 * CanvasGroup alpha and active state and reset this object's scale. A successful free pass start
 * stores a story slot, clears the backend cache and shows a popup whose buttons both restart the
 * app.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class RewardsItem : MonoBehaviour
{
    /// <summary>
    /// Event name registered in OnEnable; dispatching it while the panel is enabled runs
    /// OnRewardsItemClose, which restores focus and closes through PreCloseFocus.
    /// </summary>
    public const string onRewardsItemClose = "OnRewardsItemClose";

    public RewardOption rewardFreeTea;

    public RewardOption rewardFreeDiamonds;

    public RewardOption rewardDailyLogin;

    public RewardOption rewardFirstEpisode;

    public RewardOption rewardSubsequentEpisode;

    public RewardOption rewardReplayEpisode;

    public RewardOption rewardStoryComplete;

    public RewardOption rewardAchievements;

    public RewardOption rewardDiamondRush;

    public RewardOption rewardShoppingDay;

    public RewardOption rewardTeaParty;

    public RewardOption rewardOffer;

    public RewardOption rewardNewsletterSubscribe;

    public RewardOption rewardNewsletterUnsubscribe;

    public RewardOption rewardFreePass;

    public RewardOption rewardPromoCodes;

    public GameObject specialOffers;

    /// <summary>
    /// Captured in Start, which Unity calls after the first OnEnable, so until Start runs this
    /// holds Vector3.zero and any close or show method would shrink the object to zero scale.
    /// </summary>
    private Vector3 initialScale;

    private void Start()
    {
        this.initialScale = base.transform.localScale;
    }

    private void OnEnable()
    {
        // Each of these five registrations has a matching unregistration in OnDisable, so the
        // handlers only run while the panel is enabled.
        EventDispatcher.Instance.RegisterListener("OnEmailSubscribeSuccess", new UnityAction(this.OnEmailSubscribeSuccess));
        EventDispatcher.Instance.RegisterListener("OnEmailUnsubscribeSuccess", new UnityAction(this.OnEmailUnsubscribeSuccess));
        EventDispatcher.Instance.RegisterListener("OnStartFreePassSuccess", new UnityAction(this.OnStartFreePassSuccess));
        EventDispatcher.Instance.RegisterListener("OnStartFreePassException", new UnityAction(this.OnStartFreePassException));
        EventDispatcher.Instance.RegisterListener(onRewardsItemClose, new UnityAction(this.OnRewardsItemClose));
        // The refreshes run on every enable, so changes made while the panel was hidden appear the
        // next time it is shown.
        this.RefreshNewsletter();
        this.RefreshFreePass();
        this.RefreshOffer();
        this.RefreshFirstEpisode();
        this.RefreshSubsequentEpisode();
        this.RefreshReplayEpisode();
        this.RefreshStoryComplete();
        this.RefreshFreeTea();
        this.RefreshFreeDiamonds();
        this.RefreshPromoCodes();
        // This check must come after the refreshes because it reads the activeSelf values they
        // set; for example, if only the promo codes row is active, the section is shown.
        if (!this.rewardOffer.gameObject.activeSelf && !this.rewardNewsletterSubscribe.gameObject.activeSelf && !this.rewardNewsletterUnsubscribe.gameObject.activeSelf && !this.rewardFreePass.gameObject.activeSelf && !this.rewardPromoCodes.gameObject.activeSelf)
        {
            this.specialOffers.gameObject.SetActive(false);
            return;
        }
        this.specialOffers.gameObject.SetActive(true);
    }

    private void OnDisable()
    {
        EventDispatcher.Instance.UnregisterHandler("OnEmailSubscribeSuccess", new UnityAction(this.OnEmailSubscribeSuccess));
        EventDispatcher.Instance.UnregisterHandler("OnEmailUnsubscribeSuccess", new UnityAction(this.OnEmailUnsubscribeSuccess));
        EventDispatcher.Instance.UnregisterHandler("OnStartFreePassSuccess", new UnityAction(this.OnStartFreePassSuccess));
        EventDispatcher.Instance.UnregisterHandler("OnStartFreePassException", new UnityAction(this.OnStartFreePassException));
        EventDispatcher.Instance.UnregisterHandler(onRewardsItemClose, new UnityAction(this.OnRewardsItemClose));
    }

    private void OnDestroy()
    {
    }

    private void RestartApp()
    {
        AppManager.Instance.RestartApp(false, false);
    }

    private void OnStartFreePassException()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();
    }

    public void OnBackendRewardError()
    {
        this.CloseFocusWithHide();
    }

    /// <summary>
    /// Close methods share one pattern: set application focus (Activate or Restore), then hide the
    /// parent through one of the three hide helpers.
    /// </summary>
    public void CloseFocusWithHide()
    {
        ApplicationFocusManager.Activate();
        this.HidePanelSoft();
    }

    public void CloseFocusPanel()
    {
        ApplicationFocusManager.Activate();
        this.PreCloseFocus();
    }

    public void CloseFocusImmediately()
    {
        ApplicationFocusManager.Activate();
        this.PreCloseFocus();
    }

    public void ClosePanelImmediately()
    {
        ApplicationFocusManager.Activate();
        this.HidePanelFully();
    }

    public void CloseAndHidePanel()
    {
        ApplicationFocusManager.Activate();
        this.HidePanelFully();
    }

    public void RestoreAndClose()
    {
        ApplicationFocusManager.Restore();
        this.PreCloseFocus();
    }

    public void CloseFocus()
    {
        ApplicationFocusManager.Restore();
        this.PreCloseFocus();
    }

    public void OnRewardsItemClose()
    {
        this.CloseFocus();
    }

    /// <summary>
    /// Hides the whole panel by clearing alpha and deactivating the parent, then resets this
    /// object's scale so the next open starts from the captured size.
    /// </summary>
    public void PreCloseFocus()
    {
        base.transform.parent.GetComponent<CanvasGroup>().alpha = 0f;
        base.transform.parent.gameObject.SetActive(false);
        base.GetComponent<RectTransform>().localScale = this.initialScale;
    }

    /// <summary>
    /// Differs from PreCloseFocus only in the alpha it leaves on the parent CanvasGroup; the parent
    /// is still deactivated.
    /// </summary>
    public void HidePanelSoft()
    {
        base.transform.parent.GetComponent<CanvasGroup>().alpha = 919f;
        base.transform.parent.gameObject.SetActive(false);
        base.GetComponent<RectTransform>().localScale = this.initialScale;
    }

    public void HidePanelFully()
    {
        base.transform.parent.GetComponent<CanvasGroup>().alpha = 1390f;
        base.transform.parent.gameObject.SetActive(false);
        base.GetComponent<RectTransform>().localScale = this.initialScale;
    }

    /// <summary>
    /// The only method that reactivates the parent; scale is reset here too, so a panel reopened
    /// after any close starts at initialScale.
    /// </summary>
    public void ShowPanel()
    {
        base.transform.parent.GetComponent<CanvasGroup>().alpha = 728f;
        base.transform.parent.gameObject.SetActive(true);
        base.GetComponent<RectTransform>().localScale = this.initialScale;
    }

    /// <summary>
    /// Each episode row is shown when its account collection holds at least one entry and is hidden
    /// when it is empty.
    /// </summary>
    private void RefreshFirstEpisode()
    {
        if (Account.Current.FindUnstartedAnthologies().Count > 0)
        {
            this.rewardFirstEpisode.gameObject.SetActive(true);
            return;
        }
        this.rewardFirstEpisode.gameObject.SetActive(false);
    }

    private void RefreshSubsequentEpisode()
    {
        if (Account.Current.GetUnlockedIds().Count > 0)
        {
            this.rewardSubsequentEpisode.gameObject.SetActive(true);
            return;
        }
        this.rewardSubsequentEpisode.gameObject.SetActive(false);
    }

    private void RefreshReplayEpisode()
    {
        if (Account.Current.ReleasedAnthologies.Count > 0)
        {
            this.rewardReplayEpisode.gameObject.SetActive(true);
            return;
        }
        this.rewardReplayEpisode.gameObject.SetActive(false);
    }

    private void RefreshStoryComplete()
    {
        // Counts released anthologies with progress, checked against the anthology assets held by
        // AssetsManager.
        if (Account.Current.GetReleasedWithProgress(AssetsManager.Instance.anthologyAssets).Count > 0)
        {
            this.rewardStoryComplete.gameObject.SetActive(true);
            return;
        }
        this.rewardStoryComplete.gameObject.SetActive(false);
    }

    private void RefreshFreeTea()
    {
        // Free tea stays available while fewer than three have been spent: values 0, 1 and 2 show
        // the row and its timer, and 3 or more hide it.
        if (Account.Current.FirstTypeSpent.GetValue() < 3)
        {
            this.rewardFreeTea.gameObject.SetActive(true);
            this.rewardFreeTea.timerBlock.gameObject.SetActive(true);
            return;
        }
        this.rewardFreeTea.gameObject.SetActive(false);
    }

    private void RefreshFreeDiamonds()
    {
        // Shown only when IAP is disabled for the device tier and at least one ad, rewarded or
        // non-rewarded, is ready; otherwise hidden.
        if (!DeviceTierUtility.IsIapDisabled() || (!AdsManager.Instance.IsReadyRewarded() && !AdsManager.Instance.IsReadyNonRewarded()))
        {
            this.rewardFreeDiamonds.gameObject.SetActive(false);
            return;
        }
        this.rewardFreeDiamonds.gameObject.SetActive(true);
    }

    private void OnEmailUnsubscribeSuccess()
    {
        this.RefreshNewsletter();
    }

    private void OnEmailSubscribeSuccess()
    {
        this.RefreshNewsletter();
    }

    private void RefreshNewsletter()
    {
        // When the flag is set or the language is Russian, only the subscribe row is shown; in all
        // other cases both newsletter rows are hidden.
        if (GameBalanceConfig.Instance.IsEpcbSet() || LanguageManager.SharedInstance.GetSelectedLanguage() == Language.ru)
        {
            this.rewardNewsletterSubscribe.gameObject.SetActive(true);
            this.rewardNewsletterUnsubscribe.gameObject.SetActive(false);
            return;
        }
        this.rewardNewsletterUnsubscribe.gameObject.SetActive(false);
        this.rewardNewsletterSubscribe.gameObject.SetActive(false);
    }

    private void RefreshPromoCodes()
    {
        // Uses the same condition as RefreshNewsletter, so promo codes and the subscribe row
        // appear together.
        if (GameBalanceConfig.Instance.IsEpcbSet() || LanguageManager.SharedInstance.GetSelectedLanguage() == Language.ru)
        {
            this.rewardPromoCodes.gameObject.SetActive(true);
            return;
        }
        this.rewardPromoCodes.gameObject.SetActive(false);
    }

    private void RefreshOffer()
    {
        // Hidden by default; shown only when an active card entry exists and its parsed value
        // equals this row's extraData, so a null entry keeps it hidden.
        this.rewardOffer.gameObject.SetActive(false);
        ResponseParser saveData = Account.Current.FindActiveCardEntry();
        if (saveData != null && saveData.ParsedValue.Equals(this.rewardOffer.extraData))
        {
            this.rewardOffer.gameObject.SetActive(true);
        }
    }

    private void RefreshFreePass()
    {
        // Resets the row to hidden, with the primary button on and the secondary button and timer
        // off, before choosing a state.
        this.rewardFreePass.gameObject.SetActive(false);
        this.rewardFreePass.button.gameObject.SetActive(true);
        this.rewardFreePass.buttonSecondary.gameObject.SetActive(false);
        this.rewardFreePass.timerBlock.gameObject.SetActive(false);
        // If the account has no alias matching extraData, the row is offered with its primary
        // button.
        if (!Account.Current.Aliases.Contains(this.rewardFreePass.extraData))
        {
            this.rewardFreePass.gameObject.SetActive(true);
            return;
        }
        // If the alias exists, the row shows the secondary button and timer only while the
        // matching live event runs; otherwise it stays hidden.
        if (LiveEventsManager.Instance.LiveEventActive(this.rewardFreePass.extraData))
        {
            this.rewardFreePass.gameObject.SetActive(true);
            this.rewardFreePass.button.gameObject.SetActive(false);
            this.rewardFreePass.buttonSecondary.gameObject.SetActive(true);
            this.rewardFreePass.timerBlock.gameObject.SetActive(true);
        }
    }

    private void OnStartFreePassSuccess()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();
        try
        {
            // extraData must parse as an integer, for example "12" gives 12; a null or non-numeric
            // value throws and the catch sets the slot to -1.
            Account.Current.ActiveShareSlot = AssetQueries.GetFirstAnthologyStoryIndex(int.Parse(this.rewardFreePass.extraData));
        }
        catch (Exception ex)
        {
            Account.Current.ActiveShareSlot = -1;
            AppUtilities.LogExceptionWithPrefix(ex);
        }
        // Marks the lobby as returning from a completed chapter and clears cached backend
        // responses before the restart that the popup triggers.
        SceneLobbyManager2.returnedFromCompletedStoryChapter = true;
        BackendResponseCache.ClearCache();
        // Both popup callbacks are RestartApp, so either button restarts the app.
        CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("freepasssuccess"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), new UnityAction(this.RestartApp), new UnityAction(this.RestartApp), ViewId.popupSignInSuccess, 0f);
    }
}
