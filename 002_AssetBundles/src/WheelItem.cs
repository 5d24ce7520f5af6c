/*
 * Drives a ten-slot prize wheel screen. Pressing the spin button starts an endless rotation, and
 * releasing it spends one token and sends a backend spin request. The request's success or failure
 * event then stops the wheel on the slot named by the static result fields, and a reward popup
 * follows once the wheel settles. A per-frame timer adds tokens while the count is below a
 * configured cap, and a double-odds option changes the drop chances shown on the slot labels. Card
 * rewards lead to a card options popup, downloading the card's bundle first when it is missing. A
 * card's full view downloads cutscene bundles, hides the lobby cameras and canvases, and restores
 * them when the cutscene view is left.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System.Collections;
using System.Collections.Generic;

public class WheelItem : MonoBehaviour
{
    /// <summary>
    /// Read as the outcome of the latest spin. Above zero, the wheel stops on spinWheelReward and a
    /// reward is issued. At zero or below, the wheel stops on the gems slot and no reward is
    /// issued. Within this class it is only written when a failed request resets it to 0.
    /// </summary>
    public static int spinWheelResult = 0;
    /// <summary>
    /// Cast to WheelResource to choose both the stop slot and the reward text branch. When
    /// spinWheelResult is positive it must be one of the ten keys of resourceSlots, or the
    /// dictionary lookup in StopWheelAt throws KeyNotFoundException.
    /// </summary>
    public static int spinWheelReward = 0;
    /// <summary>
    /// Substituted for XXX in the resource reward text.
    /// </summary>
    public static int spinWheelAmount = 1;

    /// <summary>
    /// Id of the won card. It drives the won-card popup, the collection filter and selection, and
    /// the bundle check in ShowCardOptionsOrDownload. A negative value makes IssueRewards only log
    /// instead of showing the card popup.
    /// </summary>
    public static int spinWheelCardIndex = -1;
    /// <summary>
    /// Countdown value given to spinTimer in Awake, after each successful spin request and after
    /// each focus sync. A countdown restarted after a refill uses GetSrtValue instead.
    /// </summary>
    public static int spinsFireTime = 1000000;
    /// <summary>
    /// Static, so an activation outlives this component. Together with Hearts2 above zero, it marks
    /// double odds as active for the drop chance labels, the icons and the double-odds button.
    /// </summary>
    public static bool doubleOddsRequested = false;

    /// <summary>
    /// Shown or hidden all together by UpdateDoubleOddsIcons, following the double-odds state.
    /// </summary>
    public List<GameObject> increaseDropChancesIcons = new List<GameObject>();

    /// <summary>
    /// Disabled while the cutscene view is shown and enabled again when it is left. The same holds
    /// for lobbyCameras.
    /// </summary>
    public List<Canvas> lobbyCanvases = new List<Canvas>();
    public List<Camera> lobbyCameras = new List<Camera>();

    [SerializeField]private TextMeshProUGUI wofResourcesGems;
    [SerializeField]private TextMeshProUGUI wofResourcesTea;
    [SerializeField]private TextMeshProUGUI wofResourcesSp0;
    [SerializeField]private TextMeshProUGUI wofResourcesSp1;
    [SerializeField]private TextMeshProUGUI wofResourcesSp2;
    [SerializeField]private TextMeshProUGUI wofResourcesCard0;
    [SerializeField]private GameObject wofResourcesCard0ActiveNumberImage;
    [SerializeField]private TextMeshProUGUI wofResourcesCard0ActiveNumberText;
    [SerializeField]private TextMeshProUGUI wofResourcesCard1;
    [SerializeField]private GameObject wofResourcesCard1ActiveNumberImage;
    [SerializeField]private TextMeshProUGUI wofResourcesCard1ActiveNumberText;
    [SerializeField]private TextMeshProUGUI wofResourcesCard2;
    [SerializeField]private GameObject wofResourcesCard2ActiveNumberImage;
    [SerializeField]private TextMeshProUGUI wofResourcesCard2ActiveNumberText;
    [SerializeField]private TextMeshProUGUI wofResourcesCard3;
    [SerializeField]private GameObject wofResourcesCard3ActiveNumberImage;
    [SerializeField]private TextMeshProUGUI wofResourcesCard3ActiveNumberText;
    [SerializeField]private TextMeshProUGUI wofResourcesCard4;
    [SerializeField]private GameObject wofResourcesCard4ActiveNumberImage;
    [SerializeField]private TextMeshProUGUI wofResourcesCard4ActiveNumberText;
    [SerializeField]private TextMeshProUGUI spinsText;
    [SerializeField]private TextMeshProUGUI timerText;
    [SerializeField]private GameObject doubleOddsIconButton;
    [SerializeField]private GameObject wheelAnimation;
    [SerializeField]private GameObject wheelBlurAnimation;
    [SerializeField]private Image selectorLightAnimation;
    [SerializeField]private ImageFrameAnimation starsAnimation;
    [SerializeField]private TextMeshProUGUI spinWheelText;
    [SerializeField]private Button spinWheelButton;
    [SerializeField]private UnityEngine.EventSystems.EventTrigger spinWheelEventTrigger;
    [SerializeField]private TextMeshProUGUI doubleCardsOddsText;
    [SerializeField]private Button doubleCardsOddsButton;

    /// <summary>
    /// Event names passed to RequestSpinWheel and listened for in OnEnable, so the request's
    /// outcome comes back as one of these two events.
    /// </summary>
    public const string onBackendRequestSpinWheelSuccess = "OnBackendRequestSpinWheelSuccess";
    public const string onBackendRequestSpinWheelException = "OnBackendRequestSpinWheelException";
    public const string onSpinsUnlockContinueToPurchasingScreen = "OnSpinsUnlockContinueToPurchasingScreen";

    /// <summary>
    /// Press and release counters. A press only counts while the two are equal, and a release only
    /// while they differ, so each press/release pair gives at most one spin. Example: a press makes
    /// 1/0 and starts spinning, a second press is ignored because 1 &gt; 0, the release makes 1/1
    /// and spends the token, and a further release is ignored because the counts are equal.
    /// </summary>
    private int spinPointerDownCount;
    private int spinPointerUpCount;
    /// <summary>
    /// The looping spin tween. Killing it is what starts the settling rotation, through its OnKill
    /// callback.
    /// </summary>
    private Tween wheelTween;

    /// <summary>
    /// Slot index from 0 to 9 that the wheel settles on. StopWheelAt writes it and
    /// OnWheelLoopKilled reads it.
    /// </summary>
    private int spinResult;
    /// <summary>
    /// Maps each resource to its slot position on the wheel. It is built in Start, so StopWheelAt
    /// relies on Start having run.
    /// </summary>
    private Dictionary<WheelResource, int> resourceSlots;
    /// <summary>
    /// Captured in Start and put back by PreCloseFocus.
    /// </summary>
    private Vector3 originalScale;

    private const string onAllCollectableCardsDownloadSuccess = "OnAllCollectableCardsDownloadSuccess";
    private const string onAllCollectableCardsDownloadFailed = "OnAllCollectableCardsDownloadFailed";

    private const string onCutsceneViewAssetBundleFolderInitializeSuccess = "OnCutsceneViewAssetBundleFolderInitializeSuccess";

    private const string onCutsceneViewAssetsDownloadSuccess = "OnCutsceneViewAssetsDownloadSuccess";
    private const string onCutsceneViewAssetsDownloadFailed = "OnCutsceneViewAssetsDownloadFailed";

    public const string onCutsceneViewShowWI = "OnCutsceneViewShowWI";

    /// <summary>
    /// Token refill countdown. It is acquired from a pool in Awake and released to the pool in
    /// OnDestroy.
    /// </summary>
    private PooledTimer spinTimer;
    /// <summary>
    /// Index of the spin product last chosen in the purchase popup, read by PurchaseProductWeb.
    /// </summary>
    private int selectedProductIndex;
    /// <summary>
    /// Consecutive download failures, shared by the card download path and the cutscene download
    /// path. It is reset to 0 on either success and whenever the error popup is shown.
    /// </summary>
    private int downloadRetryCount;
    /// <summary>
    /// Cutscene description kept from ViewCutscene through the later asynchronous steps: folder
    /// initialization, queued downloads and showing the view. Each of these steps reads it.
    /// </summary>
    private RecordParser customCutsceneViewData;

    /// <summary>
    /// Seconds per full turn of the looping spin.
    /// </summary>
    private float wheelLoopDuration = 0.8f;

    public void OnPopupNotEnoughEnergyOrHardCurrencyGetMore()
    {
        // Fades first, and opens the purchasing screen only from the fade's completion callback.
        CommonUserInterface.Instance.GetFader().FadeIn(OnPopupNotEnoughEnergyOrHardCurrencyGetMore2);
    }

    private void LoadStarsFrames()
    {
        // Copies the sprite list into a new array for the frame animation. OnDestroy clears the
        // array reference again.
        starsAnimation.framesSD = AssetsManager.Instance.profileDataAsset4.wheelStarsSprites.ToArray();
    }

    private void UpdateCardCounters()
    {
        // i runs from 5 to 9 while cardSlot = i - 5 gives 0 to 4, so each rarity slot updates its
        // own badge. The count text is written even when a count of 0 hides the badge.
        for (int i = 5; i <= 9; i++)
        {
            int cardSlot = i - 5;

            List<int> cardIds = ConfigTable.Shared.GetIdsByRarity(cardSlot);

            if (cardSlot == 0)
            {
                wofResourcesCard0ActiveNumberImage.SetActive(cardIds.Count > 0);
                wofResourcesCard0ActiveNumberText.text = cardIds.Count.ToString();
            }
            else if (cardSlot == 1)
            {
                wofResourcesCard1ActiveNumberImage.SetActive(cardIds.Count > 0);
                wofResourcesCard1ActiveNumberText.text = cardIds.Count.ToString();
            }
            else if (cardSlot == 2)
            {
                wofResourcesCard2ActiveNumberImage.SetActive(cardIds.Count > 0);
                wofResourcesCard2ActiveNumberText.text = cardIds.Count.ToString();
            }
            else if (cardSlot == 3)
            {
                wofResourcesCard3ActiveNumberImage.SetActive(cardIds.Count > 0);
                wofResourcesCard3ActiveNumberText.text = cardIds.Count.ToString();
            }
            else if (cardSlot == 4)
            {
                wofResourcesCard4ActiveNumberImage.SetActive(cardIds.Count > 0);
                wofResourcesCard4ActiveNumberText.text = cardIds.Count.ToString();
            }
        }
    }

    public void OnPurchasingViewLeave()
    {
        // Refreshes the spin count and the double-odds state after the purchasing view closes,
        // since either may have changed there.
        UpdateSpinsText();
        RefreshDoubleOdds();
    }

    public void ViewCutscene(RecordParser cutsceneData)
    {
        // A null description does nothing.
        if(null != cutsceneData)
        {
            // Rejects descriptions whose link asp number is above zero when
            // DeviceTierUtility.IsSafeAreaSupported returns false. Only a popup appears, and
            // nothing is stored or unloaded.
            if(cutsceneData.ReadLinkAspNumber() > 0 && !DeviceTierUtility.IsSafeAreaSupported())
            {
                CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected(""), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f, 28);
                return;
            }

            // Stored before the download starts, because every later step of the cutscene flow
            // reads it.
            customCutsceneViewData = cutsceneData;

            // Persistent bundles are unloaded before the cutscene bundles are fetched.
            AssetsManager.Instance.UnloadPersistentAssetBundles();

            DownloadAssetBundleFolder();
        }
    }

    private void OnBuySpinsClose()
    {
    }

    private void UpdateDropChances()
    {
        // Walks resource values 0 through 9, and the if chain below routes each value to its
        // label.
        for(int i = 0; i < 10; i++)
        {
            WheelResource resource = (WheelResource)i;

            // The second argument is true while double odds are active, meaning Hearts2 is above
            // zero or doubleOddsRequested is set.
            float dropChance = StatTable.Instance.SumBonus4(resource, (Account.Current.Hearts2.GetValue() > 0) || (doubleOddsRequested));

            string dropChanceText = "";

            // Precision grows as the chance shrinks: 12.34 shows as 12%, 3.456 as 3.5% and 0.5 as
            // 0.50%. Exactly 5 falls to the F1 branch (5.0%), and exactly 1 falls to the F2 branch
            // (1.00%).
            if(dropChance > 5)
            {
                dropChanceText = dropChance.ToString("F0") + "%";
            }
            else if(dropChance > 1)
            {
                dropChanceText = dropChance.ToString("F1") + "%";
            }
            else
            {
                dropChanceText = dropChance.ToString("F2") + "%";
            }

            if (resource == WheelResource.wofResourcesGems)
            {
                wofResourcesGems.text = dropChanceText;
            }
            else if (resource == WheelResource.wofResourcesTea)
            {
                wofResourcesTea.text = dropChanceText;
            }
            else if (resource == WheelResource.wofResourcesSp0)
            {
                wofResourcesSp0.text = dropChanceText;
            }
            else if (resource == WheelResource.wofResourcesSp1)
            {
                wofResourcesSp1.text = dropChanceText;
            }
            else if (resource == WheelResource.wofResourcesSp2)
            {
                wofResourcesSp2.text = dropChanceText;
            }
            else if (resource == WheelResource.wofResourcesCard0)
            {
                wofResourcesCard0.text = dropChanceText;
            }
            else if (resource == WheelResource.wofResourcesCard1)
            {
                wofResourcesCard1.text = dropChanceText;
            }
            else if (resource == WheelResource.wofResourcesCard2)
            {
                wofResourcesCard2.text = dropChanceText;
            }
            else if (resource == WheelResource.wofResourcesCard3)
            {
                wofResourcesCard3.text = dropChanceText;
            }
            else if (resource == WheelResource.wofResourcesCard4)
            {
                wofResourcesCard4.text = dropChanceText;
            }
        }
    }

    private void OnCardsDownloadFailed()
    {
        // This failure is counted before the comparison. With a PrimaryTierCount of 3, the first
        // two failures retry silently and the third shows the error popup.
        downloadRetryCount++;

        if (downloadRetryCount >= GameConfig2.PrimaryTierCount)
        {
            CommonUserInterface.Instance.HideConnectingAnimation();
            CommonUserInterface.Instance.HideGenericPopupNoButtons();

            FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.cdnActiv.ToString(), DiagnosticEvent.dldFail.ToString(), AnalyticsEvent.cdnWofToCrd.ToString(), false, false);

            // Reset so that pressing retry in the popup starts a fresh round of silent retries.
            downloadRetryCount = 0;

            // Retry calls ShowCardOptionsOrDownload, which downloads again only while the card is
            // still missing. Declining does nothing further.
            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("cdnerror"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"), ShowCardOptionsOrDownload, OnCardsDownloadRetryDeclined, ViewId.popupCdnDownloadFailed, 0f);
        }
        else
        {
            // Silent retry. ShowCardOptionsOrDownload starts a new download coroutine while the
            // card is still missing.
            ShowCardOptionsOrDownload();
        }
    }

    public void OnResourceDropChancesClick(int resourceIndex)
    {
        // The hint key is built from the index, so index 3 reads spinres3hint. XXX is then
        // replaced by the chance with two decimals, whatever its size, unlike the labels' variable
        // precision.
        string hint = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("spinres" + resourceIndex + "hint");

        float dropChance = StatTable.Instance.SumBonus4((WheelResource)resourceIndex, (Account.Current.Hearts2.GetValue() > 0) || (doubleOddsRequested));

        hint = hint.Replace("XXX", dropChance.ToString("F2") + "%");

        CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("energyhinttitle"), hint, LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupBonusUnlock, 0f, 28);
    }

    private void UpdateDoubleOddsIcons()
    {
        // The icon button and every drop-chance icon are shown exactly while double odds are
        // active.
        if (Account.Current.Hearts2.GetValue() <= 0 && !doubleOddsRequested)
        {
            doubleOddsIconButton.SetActive(false);

            for (int i = 0; i < increaseDropChancesIcons.Count; i++)
            {
                increaseDropChancesIcons[i].SetActive(false);
            }
        }
        else
        {
            doubleOddsIconButton.SetActive(true);

            for (int i = 0; i < increaseDropChancesIcons.Count; i++)
            {
                increaseDropChancesIcons[i].SetActive(true);
            }
        }
    }

    private void ShowCardWonPopup(string rewardText)
    {
        // Builds a TextMeshPro rich text body. It starts with the card note, centered at reduced
        // alpha, then switches back to left alignment and full alpha for the reward text, then
        // adds the copies hint.
        int cardIndex = spinWheelCardIndex;

        string body = "";

        body = "<align=\"center\"><alpha=#88>" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialcardvolinfonote").Replace("XXX", ConfigTable.Shared.GetBdhPlusOneText(cardIndex)) + "<align=\"left\"><alpha=#FF>\n\n" + rewardText;

        body += "\n\n";

        body += GetCardOnCopiesHint(cardIndex);

        ConfigTable.Shared.GetLocalizedCardsTitle(cardIndex);

        // The primary button opens the won card in the collection view. Closing the popup does
        // nothing further.
        CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("congratstitle"), body, LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialcollectedcardopenv2"), OnCardViewAsCollectedClick, OnCardWonPopupClose, ViewId.popupEnergyHint, 0f);
    }

    private void OnBuySpinsOption2Click()
    {
        // The three option handlers differ only in the product index stored for
        // PurchaseProductWeb.
        PurchaseSpinsProduct(2);
    }

    private void OnDoubleOddsDecline()
    {
    }

    private void OnDisable()
    {
        // Each unregistration mirrors a registration in OnEnable. Any listener added there needs a
        // matching line here, so a disabled wheel stops receiving events.
        EventDispatcher.Instance.UnregisterHandler(onBackendRequestSpinWheelSuccess, OnSpinWheelRequestSucceeded);
        EventDispatcher.Instance.UnregisterHandler(onBackendRequestSpinWheelException, OnSpinWheelRequestFailed);

        EventDispatcher.Instance.UnregisterHandler("OnApplicationFocusBasicSyncSuccess", OnApplicationFocusSynced);
        EventDispatcher.Instance.UnregisterHandler("OnPurchasingViewLeave", OnPurchasingViewLeave);
        EventDispatcher.Instance.UnregisterHandler(onAllCollectableCardsDownloadSuccess, OnCardsDownloadSucceeded);
        EventDispatcher.Instance.UnregisterHandler(onAllCollectableCardsDownloadFailed, OnCardsDownloadFailed);
        EventDispatcher.Instance.UnregisterHandler("OnFullscreenCardOptionClick", ViewCardCutscene);
        EventDispatcher.Instance.UnregisterHandler(onCutsceneViewAssetBundleFolderInitializeSuccess, OnCutsceneFolderInitialized);
        EventDispatcher.Instance.UnregisterHandler(onCutsceneViewAssetsDownloadSuccess, OnCutsceneAssetsDownloadSuccess);
        EventDispatcher.Instance.UnregisterHandler(onCutsceneViewAssetsDownloadFailed, OnCutsceneAssetsDownloadFailed);
        EventDispatcher.Instance.UnregisterHandler("OnCutsceneViewLeft", OnCutsceneViewLeft);
        EventDispatcher.Instance.UnregisterHandler("OnFriendsGiftPopulCollectPart2", OnFriendsGiftCollected);

        // Hides the selector light so it is off when the wheel is next enabled, until a spin ends
        // and OnWheelStopped shows it again.
        selectorLightAnimation.gameObject.SetActive(false);
    }

    private void Awake()
    {
        // Acquires the timer in Awake, so it exists before any Update reads it. The countdown then
        // starts at spinsFireTime.
        EnsureSpinTimer();

        spinTimer.ResetCountdown(spinsFireTime);
    }

    private void Start()
    {
        originalScale = transform.localScale;

        LoadStarsFrames();

        // Values are slot positions on the wheel, 36 degrees apart. For example, Card4 at slot 2
        // settles 72 degrees round, and Gems at slot 0 settles at 0.
        resourceSlots = new Dictionary<WheelResource, int>()
        {
            { WheelResource.wofResourcesGems, 0 },
            { WheelResource.wofResourcesSp0, 1 },
            { WheelResource.wofResourcesCard4, 2 },
            { WheelResource.wofResourcesSp2, 3 },
            { WheelResource.wofResourcesCard2, 4 },
            { WheelResource.wofResourcesTea, 5 },
            { WheelResource.wofResourcesSp1, 6 },
            { WheelResource.wofResourcesCard3, 7 },
            { WheelResource.wofResourcesCard0, 8 },
            { WheelResource.wofResourcesCard1, 9 },
        };
    }

    public void PreCloseFocus()
    {
        // Deactivating the parent also disables this component, which runs OnDisable and its
        // unregistrations. The scale saved in Start is then restored.
        transform.parent.GetComponent<CanvasGroup>().alpha = 0;

        transform.parent.gameObject.SetActive(false);

        transform.GetComponent<RectTransform>().localScale = originalScale;
    }

    public void CloseFocus()
    {
        PreCloseFocus();
    }

    public void OnCardViewAsCollectedClick()
    {
        // Filters the entry list to collected cards around the won one and selects it. The card's
        // options are then shown, with its bundle downloaded first if needed.
        EntryNavigator.Instance.ReloadEntries(CardsFilter.cardsFilterCollected, spinWheelCardIndex);

        EntryNavigator.Instance.SelectEntryById(spinWheelCardIndex);

        ShowCardOptionsOrDownload();
    }

    private void OnCardsDownloadRetryDeclined()
    {
    }

    public void OnDoubleCardsOddsClick()
    {
        // When double odds are already active, the button does nothing.
        if ((Account.Current.Hearts2.GetValue() > 0) || (doubleOddsRequested))
        {
            return;
        }

        CommonUserInterface.Instance.ShowGenericPopupWithTwoButtons(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("areyousure"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("woftutorial1"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("yes"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("no"), OnDoubleOddsConfirm, OnDoubleOddsDecline, ViewId.popupTools, 0f, 28);
    }

    private void OnCutsceneAssetsDownloadSuccess()
    {
        // Hides the progress UI, then shows the cutscene view from the fade callback. Music is
        // stopped and the shared retry count is reset.
        CommonUserInterface.Instance.HideGenericPopupNoButtons();

        CommonUserInterface.Instance.HideConnectingAnimation();

        CommonUserInterface.Instance.GetFader().FadeIn(ShowCutsceneView);

        AudioManager.Instance.KillMusic("", -1f);

        ResetDownloadRetries();
    }

    private void OnBuySpinsOption1Click()
    {
        PurchaseSpinsProduct(1);
    }

    private void StopWheelAt(WheelResource resource)
    {
        // spinResult must be set before Kill. Kill(true) fires the OnKill callback
        // OnWheelLoopKilled, which reads spinResult to compute the stop angle.
        spinResult = resourceSlots[resource];

        wheelTween.Kill(true);
    }

    private void SetDoubleOddsAvailable()
    {
        UpdateDoubleOddsIcons();
        // Reached only when double odds are inactive, so the button can be bought from.
        SetButtonAvailable(doubleCardsOddsButton, true);
    }

    private void OnCutsceneFolderInitialized()
    {
        // Folder initialization succeeded, so the bundle queue can be filled and downloaded.
        StartCoroutine(DownloadCutsceneAssets());
    }

    private void RefreshDoubleOdds()
    {
        // Inactive double odds leave the button usable, and active double odds disable it.
        // UpdateDoubleOddsIcons runs in both branches.
        if (Account.Current.Hearts2.GetValue() <= 0 && !doubleOddsRequested)
        {
            SetDoubleOddsAvailable();
        }
        else
        {
            SetDoubleOddsUnavailable();
        }

        // The labels are recomputed in both cases, because the odds flag passed to SumBonus4 may
        // have changed.
        UpdateDropChances();
    }

    private void OnWheelStopped()
    {
        // Stops the frame animation and fades its image over one second. The spin button comes
        // back only when that fade completes, in OnStarsFadedOut.
        starsAnimation.enabled = false;

        starsAnimation.GetComponent<Image>().DOFade(0f, 1.0f).OnComplete(OnStarsFadedOut);

        selectorLightAnimation.gameObject.SetActive(true);

        BeginIssueRewards();
    }

    private void BeginIssueRewards()
    {
        // Set to true just before the reward coroutine starts. IssueRewards itself does not change
        // it.
        Account.Current.IsSwitchingUser = true;

        StartCoroutine(IssueRewards());
    }

    private void OnFriendsGiftCollected()
    {
        CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("congratstitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("wofcollectcarddone"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("continue"), ViewId.popupBonusUnlock, 0f, 28);
    }

    private void OnEnable()
    {
        // Refreshes every display from the current account state before the listeners are
        // registered.
        UpdateCardCounters();

        UpdateSpinsText();
        RefreshDoubleOdds();

        // Shows the double-odds cost. OnDoubleOddsConfirm compares FirstTypeGained against the
        // same value.
        doubleCardsOddsText.text = GameBalanceConfig.Instance.GetWofcoicValue().ToString();

        EventDispatcher.Instance.RegisterListener(onBackendRequestSpinWheelSuccess, OnSpinWheelRequestSucceeded);
        EventDispatcher.Instance.RegisterListener(onBackendRequestSpinWheelException, OnSpinWheelRequestFailed);

        EventDispatcher.Instance.RegisterListener("OnApplicationFocusBasicSyncSuccess", OnApplicationFocusSynced);
        EventDispatcher.Instance.RegisterListener("OnPurchasingViewLeave", OnPurchasingViewLeave);
        EventDispatcher.Instance.RegisterListener(onAllCollectableCardsDownloadSuccess, OnCardsDownloadSucceeded);
        EventDispatcher.Instance.RegisterListener(onAllCollectableCardsDownloadFailed, OnCardsDownloadFailed);
        EventDispatcher.Instance.RegisterListener("OnFullscreenCardOptionClick", ViewCardCutscene);
        EventDispatcher.Instance.RegisterListener(onCutsceneViewAssetBundleFolderInitializeSuccess, OnCutsceneFolderInitialized);
        EventDispatcher.Instance.RegisterListener(onCutsceneViewAssetsDownloadSuccess, OnCutsceneAssetsDownloadSuccess);
        EventDispatcher.Instance.RegisterListener(onCutsceneViewAssetsDownloadFailed, OnCutsceneAssetsDownloadFailed);
        EventDispatcher.Instance.RegisterListener("OnCutsceneViewLeft", OnCutsceneViewLeft);
        EventDispatcher.Instance.RegisterListener("OnFriendsGiftPopulCollectPart2", OnFriendsGiftCollected);

        // Flag bit 33 is set before the tutorial popup is shown, so the popup appears on the first
        // enable only.
        if(!Account.Current.IsCompletedFlagSet(33))
        {
            Account.Current.SetFlagBit(33);

            CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("energyhinttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("woftutorial0"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("continue"), ViewId.popupTools, 0.5f, 28);
        }
    }

    public void OnPopupNotEnoughEnergyOrHardCurrencyGetMore2()
    {
        // Dispatches the event before showing the purchasing view, so any listeners react first.
        EventDispatcher.Instance.Dispatch(onSpinsUnlockContinueToPurchasingScreen, 0f);

        CommonUserInterface.Instance.GetPurchasingViewManager().Show(true);
    }

    private void OnStarsFadedOut()
    {
        // The end of the stars fade is where a new spin becomes possible. The button and event
        // trigger disabled in OnSpinWheelButtonPointerUp are restored here.
        starsAnimation.gameObject.SetActive(false);

        SetButtonAvailable(spinWheelButton, true);

        spinWheelEventTrigger.enabled = true;
    }

    private IEnumerator IssueRewards()
    {
        // Waits one second after the wheel stops, then unfreezes the UX frozen in
        // SendSpinWheelBackendRequest. This also happens after a failed request, before the
        // no-reward exit.
        yield return new WaitForSeconds(1f);

        CommonUserInterface.Instance.ResumeUX();

        // A spin the server drew nothing for stops the wheel without a reward.
        if (spinWheelResult <= 0) yield break;

        WheelResource rewardId = (WheelResource)spinWheelReward;

        string rewardText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("");

        string cardRewardText = "";

        // Logged for every positive result, before the reward type is inspected.
        FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.wofSpinRew.ToString(), rewardId.ToString(), "", false, false);

        // Resource rewards fill the template: YYY and WWW get the resource emoji, XXX gets
        // spinWheelAmount, and ZZZ gets the account's current value for that resource. Card
        // rewards leave rewardText as it is and set cardRewardText instead.
        if (rewardId == WheelResource.wofResourcesGems)
        {
            rewardText = rewardText.Replace("YYY", GameConfig2.EmojiIconIndex108).Replace("WWW", GameConfig2.EmojiIconIndex108).Replace("XXX", spinWheelAmount.ToString()).Replace("ZZZ", Account.Current.FirstTypeGained.GetValue().ToString());
        }
        else if (rewardId == WheelResource.wofResourcesTea)
        {
            rewardText = rewardText.Replace("YYY", GameConfig2.EmojiIconIndex3).Replace("WWW", GameConfig2.EmojiIconIndex3).Replace("XXX", spinWheelAmount.ToString()).Replace("ZZZ", Account.Current.FirstTypeSpent.GetValue().ToString());
        }
        else if (rewardId == WheelResource.wofResourcesSp0)
        {
            rewardText = rewardText.Replace("YYY", GameConfig2.EmojiIconIndex109).Replace("WWW", GameConfig2.EmojiIconIndex109).Replace("XXX", spinWheelAmount.ToString()).Replace("ZZZ", Account.Current.Gold.GetValue().ToString());
        }
        else if (rewardId == WheelResource.wofResourcesSp1)
        {
            rewardText = rewardText.Replace("YYY", GameConfig2.EmojiIconIndex77).Replace("WWW", GameConfig2.EmojiIconIndex77).Replace("XXX", spinWheelAmount.ToString()).Replace("ZZZ", Account.Current.Gems.GetValue().ToString());
        }
        else if (rewardId == WheelResource.wofResourcesSp2)
        {
            rewardText = rewardText.Replace("YYY", GameConfig2.EmojiIconIndex69).Replace("WWW", GameConfig2.EmojiIconIndex69).Replace("XXX", spinWheelAmount.ToString()).Replace("ZZZ", Account.Current.Tickets.GetValue().ToString());
        }
        else if (rewardId == WheelResource.wofResourcesCard0)
        {
            cardRewardText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("");
        }
        else if (rewardId == WheelResource.wofResourcesCard1)
        {
            cardRewardText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("");
        }
        else if (rewardId == WheelResource.wofResourcesCard2)
        {
            cardRewardText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("");
        }
        else if (rewardId == WheelResource.wofResourcesCard3)
        {
            cardRewardText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("");
        }
        else if (rewardId == WheelResource.wofResourcesCard4)
        {
            cardRewardText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("");
        }

        // An empty cardRewardText selects the plain collect popup. Any other value takes the card
        // path.
        if(cardRewardText.Length == 0)
        {
            CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("congratstitle"), rewardText, LocalizedTextProvider.Default.GetDecodedTextByKeySelected("collect"), ViewId.popupBonusUnlock, 0f, 28);
        }
        else
        {
            // The card path needs a non-negative card index and an entry for it. If either is
            // missing, the case is only logged and no popup appears.
            if(spinWheelCardIndex >= 0)
            {
                ActionRecord cardDesc = EntryNavigator.Instance.LookupEntryById(spinWheelCardIndex);

                if (cardDesc != null)
                {
                    // XXX in the card reward text becomes the entry's Tooltip.
                    cardRewardText = cardRewardText.Replace("XXX", cardDesc.Tooltip);

                    ShowCardWonPopup(cardRewardText);
                }
                else
                {
                    AppUtilities.DiscardNoticeJ("WheelItem.IssueRewards() - cardDesc is null.");
                }
            }
            else
            {
                AppUtilities.DiscardNoticeJ("WheelItem.IssueRewards() - spinWheelCardIndex < 0");
            }
        }
    }

    private void OnBuySpinsOption0Click()
    {
        PurchaseSpinsProduct(0);
    }

    public static string GetLocalizedCostData(int productIndex)
    {
        // Both the store product and the catalog record must exist. The price text comes from the
        // catalog record's Hint, not from the store product.
        Product productData = PurchaseManagerBridge.Instance.GetPurchaseManager().GetProductData(GameBalanceConfig.Instance.GetSpskuString(productIndex));
        ProductRecord productOfferData = ItemCatalog.Instance.FindFirstByName(GameBalanceConfig.Instance.GetSpskuString(productIndex));

        if (productData != null && productOfferData != null)
        {
            return productOfferData.Hint + " US$";
        }
        else
        {
            AppUtilities.DiscardNoticeJ("WheelItem.GetLocalizedCostData() - productData is null.");
        }

        // Returns an empty string when either lookup fails, so the option text is shown without a
        // price.
        return "";
    }

    private void ShowCutsceneView()
    {
        // The lobby cameras and canvases are turned off before the cutscene view is shown.
        // OnCutsceneViewLeft turns them back on.
        DisableLobbyCameras();
        DisableLobbyCanvases();

        EventDispatcher.Instance.Dispatch(onCutsceneViewShowWI, 0f);

        CommonUserInterface.Instance.GetCutsceneViewManager().Show(customCutsceneViewData);
    }

    private void DisableLobbyCanvases()
    {
        for (int i = 0; i < lobbyCanvases.Count; i++)
        {
            lobbyCanvases[i].enabled = false;
        }
    }

    public void ShowCardOptionsOrDownload()
    {
        // A missing card bundle starts a download, and the download's success event calls this
        // method again. By then the card is present, so the fireworks event fires and the options
        // popup opens.
        if(!AssetQueries.HasCollectableCard(spinWheelCardIndex))
        {
            StartCoroutine(DownloadCollectableCard());
        }
        else
        {
            EventDispatcher.Instance.Dispatch("OnLobbyStartFireworksEffectAutoHide", 0f);

            LobbyUserInterface.Instance.ShowPopupCardOptions(EntryNavigator.Instance.ResolveEntryClamped(), null, GiftCardAction.viewGiftCardAsWon, "");
        }
    }

    private void ResetDownloadRetries()
    {
        downloadRetryCount = 0;
    }

    private void OnSpinWheelRequestFailed()
    {
        // A failed request counts as a spin with no reward. spinWheelResult is zeroed so
        // IssueRewards shows nothing. The wheel is stopped on the gems slot (slot 0, angle 0), so
        // the usual stop sequence still re-enables the button and resumes the UX.
        CommonUserInterface.Instance.HideConnectingAnimation();

        CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("app42error"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupBackendError, 0f, 28);

        UpdateSpinsText();
        RefreshDoubleOdds();

        spinWheelResult = 0;
        StopWheelAt(WheelResource.wofResourcesGems);
    }

    public void OnDoubleOddsIconClick()
    {
        // XXX becomes the current Hearts2 value.
        string hint = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("spinsdoubleoddshint").Replace("XXX", Account.Current.Hearts2.GetValue().ToString());

        CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("energyhinttitle"), hint, LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f, 28);
    }

    private IEnumerator InitializeAssetBundleFolderRoutine()
    {
        // The folder id is the description's ItemCount cast to AnthologyId. Success and failure
        // come back as the named events handled by OnCutsceneFolderInitialized and
        // OnCutsceneAssetsDownloadFailed.
        AssetsManager.Instance.InitializeAssetBundleFolder((AnthologyId)customCutsceneViewData.ItemCount, onCutsceneViewAssetBundleFolderInitializeSuccess, onCutsceneViewAssetsDownloadFailed);

        yield return null;
    }

    private void PurchaseSpinsProduct(int productIndex)
    {
        selectedProductIndex = productIndex;

        PurchaseProductWeb();
    }

    private void OnSpinWheelRequestSucceeded()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();

        // A successful request restarts the refill countdown at spinsFireTime.
        spinTimer.ResetCountdown(spinsFireTime);

        UpdateSpinsText();
        RefreshDoubleOdds();

        // A positive result stops the wheel on the rewarded slot. Any other result stops it on the
        // gems slot, and IssueRewards then skips the reward.
        if (spinWheelResult > 0)
        {
            StopWheelAt((WheelResource)spinWheelReward);
        }
        else
        {
            StopWheelAt(WheelResource.wofResourcesGems);
        }
    }

    public void OnSpinWheelButtonPointerDown()
    {
        // With no tokens, the press opens the purchase popup and does not spin or count.
        if (Account.Current.Tokens.GetValue() <= 0)
        {
            OnPurchaseSpinsClick();
            return;
        }

        // A press that arrives before the matching release is ignored.
        if (spinPointerDownCount > spinPointerUpCount)
        {
            return;
        }

        spinPointerDownCount++;

        StartWheelSpin();
    }

    public void OnSpinsInfoClick()
    {
        CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("energyhinttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("spinsamounthint"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f, 28);
    }

    private void UpdateSpinTimer()
    {
        // The timer display and refills only run while tokens are below GetMfsValue. At or above
        // that value, the timer text is hidden.
        if (Account.Current.Tokens.GetValue() < GameBalanceConfig.Instance.GetMfsValue())
        {
            if(!timerText.gameObject.activeSelf)
            {
                timerText.gameObject.SetActive(true);
            }

            // The remaining time is truncated to whole seconds before formatting.
            timerText.text = AppUtilities.FormatClockSeconds((int)spinTimer.GetRemaining());

            // ConsumeFinishPending reports a finished countdown, and each finish adds one token.
            // The countdown restarts with GetSrtValue only while tokens are still below the cap.
            // With a cap of 5, reaching 4 restarts it and reaching 5 does not.
            if (spinTimer.ConsumeFinishPending())
            {
                Account.Current.Tokens.AddToValue(1);

                UpdateSpinsText();

                if (Account.Current.Tokens.GetValue() < GameBalanceConfig.Instance.GetMfsValue())
                {
                    spinTimer.ResetCountdown(GameBalanceConfig.Instance.GetSrtValue());
                }
            }
        }
        else
        {
            if (timerText.gameObject.activeSelf)
            {
                timerText.gameObject.SetActive(false);
            }
        }
    }

    private void EnableLobbyCanvases()
    {
        for (int i = 0; i < lobbyCanvases.Count; i++)
        {
            lobbyCanvases[i].enabled = true;
        }
    }

    private IEnumerator DownloadCollectableCard()
    {
        // Clears the progress batch and shows the progress animation, then waits 0.2 seconds
        // before queueing.
        AssetsManager.Instance.GetLoadingProgressSnapshot().SetBatchSizeClear(0);

        CommonUserInterface.Instance.ShowConnectingAnimationWithProgress(96);

        yield return new WaitForSeconds(0.2f);

        AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleCollectableCard, spinWheelCardIndex, -1, DownloadProceedMode.startDownloadAndProceed, false, false, false, null, -1, false, "", false, false);

        AssetsManager.Instance.GetLoadingProgressSnapshot().ApplyRatePresetFast(SpeedLevel.Fast);
        AssetsManager.Instance.GetLoadingProgressSnapshot().SetValueRange(0f, 1f);

        // The outcome arrives as an event handled by OnCardsDownloadSucceeded or
        // OnCardsDownloadFailed.
        AssetsManager.Instance.DownloadQueuedAssetBundles(onAllCollectableCardsDownloadSuccess, onAllCollectableCardsDownloadFailed, false);
    }

    public void OnPurchaseSpinsClick()
    {
        // Three options are built from the same template, for products 0, 1 and 2. XXX gets the
        // catalog record's ThirdId value, YYY an emoji, and ZZZ the price from
        // GetLocalizedCostData. If a catalog record is missing, that option keeps the unfilled
        // template.
        string firstOptionText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("spinsbuttoncustomize");

        ProductRecord productOfferData = ItemCatalog.Instance.FindFirstByName(GameBalanceConfig.Instance.GetSpskuString(0));

        if (productOfferData != null)
        {
            firstOptionText = firstOptionText.Replace("XXX", productOfferData.ThirdId.GetValue().ToString()).Replace("YYY", GameConfig2.EmojiIconIndex21).Replace("ZZZ", GetLocalizedCostData(0));
        }

        string secondOptionText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("spinsbuttoncustomize");

        productOfferData = ItemCatalog.Instance.FindFirstByName(GameBalanceConfig.Instance.GetSpskuString(1));

        if (productOfferData != null)
        {
            secondOptionText = secondOptionText.Replace("XXX", productOfferData.ThirdId.GetValue().ToString()).Replace("YYY", GameConfig2.EmojiIconIndex21).Replace("ZZZ", GetLocalizedCostData(1));
        }

        string thirdOptionText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("spinsbuttoncustomize");

        productOfferData = ItemCatalog.Instance.FindFirstByName(GameBalanceConfig.Instance.GetSpskuString(2));

        if (productOfferData != null)
        {
            thirdOptionText = thirdOptionText.Replace("XXX", productOfferData.ThirdId.GetValue().ToString()).Replace("YYY", GameConfig2.EmojiIconIndex21).Replace("ZZZ", GetLocalizedCostData(2));
        }

        // Each button stores its product index and opens the web purchase. Closing the popup does
        // nothing further.
        CommonUserInterface.Instance.ShowGenericPopupWithThreeButtonsInside(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("spinstitlenomorespins"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("spinsbodymorespins"), firstOptionText, secondOptionText, thirdOptionText, OnBuySpinsOption0Click, OnBuySpinsOption1Click, OnBuySpinsOption2Click, OnBuySpinsClose, ViewId.popupEnergyHint, 0.0f);
    }

    private void OnApplicationFocusSynced()
    {
        // After a focus sync the countdown restarts at spinsFireTime, and the token and odds
        // displays are refreshed.
        spinTimer.ResetCountdown(spinsFireTime);

        UpdateSpinsText();
        RefreshDoubleOdds();
    }

    private void SetDoubleOddsUnavailable()
    {
        UpdateDoubleOddsIcons();
        SetButtonAvailable(doubleCardsOddsButton, false);
    }

    private void StartWheelSpin()
    {
        OnSpinStarting();

        // Blur and stars are shown and the selector light hidden for the spin. OnWheelLoopKilled
        // and OnWheelStopped undo these in turn.
        wheelBlurAnimation.SetActive(true);

        starsAnimation.gameObject.SetActive(true);

        starsAnimation.enabled = true;

        selectorLightAnimation.gameObject.SetActive(false);

        // Rotates a full turn every wheelLoopDuration seconds. Incremental loops keep adding -360,
        // so the wheel spins until the tween is killed, and OnKill hands over to the settling
        // tween.
        wheelTween = wheelAnimation.transform.DORotate(new Vector3(0f, 0f, -360f), wheelLoopDuration, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental).OnKill(OnWheelLoopKilled);
    }

    private string GetCardOnCopiesHint(int cardIndex)
    {
        // YYY is the text with id 750 plus GetRarValue, followed by the emoji at that same index.
        // For example, a GetRarValue of 2 uses text id 752 and EmojiIconTable[2]. WWW and QQQ take
        // the entry's OffsetX and Width, each with an emoji appended.
        return LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialcardhintoncopiesv2").Replace("YYY", LocalizedTextProvider.Default.GetDecodedTextByIdSelected(750 + ConfigTable.Shared.GetRarValue(cardIndex)) + GameConfig2.EmojiIconTable[ConfigTable.Shared.GetRarValue(cardIndex)]).Replace("WWW", EntryNavigator.Instance.LookupEntryById(cardIndex).OffsetX.ToString() + GameConfig2.EmojiIconIndex67).Replace("QQQ", EntryNavigator.Instance.LookupEntryById(cardIndex).Width.ToString() + GameConfig2.EmojiIconIndex75);
    }

    private void OnCutsceneViewLeft()
    {
        // Restores the lobby music, cameras and canvases, and destroys the cutscene bundle assets.
        // The card options are then reopened if the reopen flag is set.
        AudioManager.Instance.PlayMusic("lobby", true, -1f, false);

        EnableLobbyCameras();
        EnableLobbyCanvases();

        AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleCutsceneView, -1);
        OnPopupCardOptionsReopen();
    }

    private void OnCardWonPopupClose()
    {
    }

    private void SetButtonAvailable(Button button, bool available)
    {
        // Child images and texts are tinted with the button's own normal or disabled color, so the
        // look follows the ColorBlock set on the button. GetComponentsInChildren also includes
        // components on the button's own object.
        ColorBlock colorBlock = button.colors;

        Color orgNormalColor = colorBlock.normalColor;
        Color orgDisabledColor = colorBlock.disabledColor;

        foreach (Image imageObj in button.GetComponentsInChildren<Image>())
        {
            imageObj.color = (available) ? orgNormalColor : orgDisabledColor;
        }

        foreach (TextMeshProUGUI textObj in button.GetComponentsInChildren<TextMeshProUGUI>())
        {
            textObj.color = (available) ? orgNormalColor : orgDisabledColor;
        }

        // Interactability is set last, alongside the tint.
        button.interactable = available;
    }

    private void Update()
    {
        // Ticks the refill timer every frame while the component is enabled.
        UpdateSpinTimer();
    }

    public void OnPopupCardOptionsReopen()
    {
        // The static flag is cleared before use, so the options reopen once per request. They open
        // only if the recount leaves at least one visible entry.
        if(PopupCardOptions.reopenCardOptionsFlag)
        {
            PopupCardOptions.reopenCardOptionsFlag = false;

            EntryNavigator.Instance.RecountAll();

            if (EntryNavigator.Instance.VisibleEntryCount() > 0)
            {
                ShowCardOptionsOrDownload();
            }
        }
    }

    public void OnSpinWheelClick()
    {

    }

    private void OnSpinStarting()
    {
    }

    private void UpdateSpinsText()
    {
        spinsText.text = Account.Current.Tokens.GetValue().ToString();
    }

    private void OnDoubleOddsConfirm()
    {
        // With too little FirstTypeGained, the purchasing filter is set to hard currency and a
        // prompt leads to the purchasing view. Otherwise double odds are activated by setting the
        // static flag and adding GetWofdcoiValue to Hearts2.
        if (Account.Current.FirstTypeGained.GetValue() < GameBalanceConfig.Instance.GetWofcoicValue())
        {
            CommonUserInterface.Instance.GetPurchasingViewManager().SetResourcesFilter(CurrencyType.hardCurrency);

            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("holdontitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("nomorediamonds"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("yes"), OnPopupNotEnoughEnergyOrHardCurrencyGetMore, OnPopupNotEnoughEnergyOrHardCurrencyDecline, ViewId.popupNotEnoughHardCurrency, 0f);
        }
        else
        {
            doubleOddsRequested = true;

            Account.Current.Hearts2.AddToValue(GameBalanceConfig.Instance.GetWofdcoiValue());

            // Refreshing here disables the button and switches the labels to the doubled-odds
            // chances.
            RefreshDoubleOdds();

            FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.wofDblOdds.ToString(), DiagnosticEvent.wofDblOddsAct.ToString(), "", false, false);
        }
    }

    private void OnCutsceneAssetsDownloadFailed()
    {
        // Follows the same retry rule as card downloads and shares downloadRetryCount with them.
        // Both the silent retry and the popup's retry restart from folder initialization.
        downloadRetryCount++;

        if (downloadRetryCount >= GameConfig2.PrimaryTierCount)
        {
            CommonUserInterface.Instance.HideConnectingAnimation();

            FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.cdnActiv.ToString(), DiagnosticEvent.dldFail.ToString(), AnalyticsEvent.cdnWofToCut.ToString(), false, false);

            downloadRetryCount = 0;

            CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("cdnerror"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"), DownloadAssetBundleFolder, ViewId.popupCdnDownloadFailed, 0f, 28);
        }
        else
        {
            DownloadAssetBundleFolder();
        }
    }

    public void PurchaseProductWeb()
    {
        Product productData = PurchaseManagerBridge.Instance.GetPurchaseManager().GetProductData(GameBalanceConfig.Instance.GetSpskuString(selectedProductIndex));
        ProductRecord productOfferData = ItemCatalog.Instance.FindFirstByName(GameBalanceConfig.Instance.GetSpskuString(selectedProductIndex));

        if (productData != null && productOfferData != null)
        {
            // Opens the catalog record's label as an online resource, with the account email
            // appended as a uid query parameter.
            CommonUserInterface.Instance.ShowPopupOnlineResources(productOfferData.GetLocalizedLabel() + "?uid=" + Account.Current.Email, 2);
        }
        else
        {
            AppUtilities.DiscardNoticeJ("WheelItem.PurchaseProductWeb(): productData or productBalanceData is null");
        }
    }

    public void OnSpinWheelButtonPointerUp()
    {
        // A release without a counted press is ignored.
        if(spinPointerUpCount == spinPointerDownCount)
        {
            return;
        }

        // With no tokens, no spin is paid for or requested.
        if (Account.Current.Tokens.GetValue() <= 0)
        {
            return;
        }

        spinPointerUpCount++;

        // The trigger and the button stay disabled until OnStarsFadedOut, after the wheel has
        // settled.
        spinWheelEventTrigger.enabled = false;

        SetButtonAvailable(spinWheelButton, false);

        // The token is spent locally before the request is sent, and the spins text shows the
        // lower count at once.
        Account.Current.Tokens.Decrement();

        UpdateSpinsText();

        SendSpinWheelBackendRequest();
    }

    public void ShowPendingOffer()
    {
        ResponseParser productUnlockRule = Account.Current.FindActiveCardEntry();

        // An offer is shown only when the account has an active entry and the purchase manager
        // knows its product.
        if (productUnlockRule != null && PurchaseManagerBridge.FindInstanceAccessor23().GetUnityManagerBase22().GetProductData(productUnlockRule.ParsedValue) != null)
        {
            CommonUserInterface.Instance.ShowPopupOffer(productUnlockRule.ParsedValue, CommonUserInterface.Instance.GetPurchasingViewManager().GetProductThumbnailGraphics(productUnlockRule.ParsedValue));
        }
    }

    private void EnsureSpinTimer()
    {
        // Acquires a timer only once, so repeated calls keep the same timer.
        if(null == spinTimer)
        {
            spinTimer = PooledTimer.Acquire(1000000f);
        }
    }

    private void EnableLobbyCameras()
    {
        for (int i = 0; i < lobbyCameras.Count; i++)
        {
            lobbyCameras[i].enabled = true;
        }
    }

    public void DownloadAssetBundleFolder()
    {
        StartCoroutine(InitializeAssetBundleFolderRoutine());
    }

    public void OnPopupNotEnoughEnergyOrHardCurrencyDecline()
    {
        ResponseParser productUnlockRule = Account.Current.FindActiveCardEntry();

        if (productUnlockRule != null && PurchaseManagerBridge.Instance.GetPurchaseManager().GetProductData(productUnlockRule.ParsedValue) != null)
        {
            CommonUserInterface.Instance.ShowPopupOffer(productUnlockRule.ParsedValue, CommonUserInterface.Instance.GetPurchasingViewManager().GetProductThumbnailGraphics(productUnlockRule.ParsedValue));
        }
    }

    public void ViewCardCutscene()
    {
        // The card id comes from the int payload of the OnFullscreenCardOptionClick event.
        int cardIndex = EventDispatcher.Instance.GetIntPayload();

        ActionRecord cardDesc = EntryNavigator.Instance.LookupEntryById(cardIndex);

        RecordParser cutsceneData = new RecordParser();

        cutsceneData.Title = ConfigTable.Shared.GetEnvText(cardIndex);
        cutsceneData.TagCount = 2;
        // LookupEntryById must return an entry here, because its Text and the entry itself are
        // used without a check.
        cutsceneData.Body = cardDesc.Text;

        cutsceneData.Caption = ConfigTable.Shared.GetMidText(cardIndex);
        cutsceneData.LastItemIndex = ConfigTable.Shared.GetAntValue(cardIndex);

        // ItemCount is LastItemIndex + 1, so a GetAntValue of 4 gives an ItemCount of 5.
        // InitializeAssetBundleFolderRoutine later casts that to AnthologyId.
        cutsceneData.ItemCount = cutsceneData.LastItemIndex + 1;
        // Footer and Code use an abs-number followed by an asp-number. For example, a GetEpsValue
        // of 3 and a GetEpiValue of 7 give abs3asp7.
        cutsceneData.Footer = "abs" + ConfigTable.Shared.GetEpsValue(cardIndex) + "asp" + ConfigTable.Shared.GetEpiValue(cardIndex);

        cutsceneData.Code = "abs" + ConfigTable.Shared.GetMpsValue(cardIndex) + "asp" + ConfigTable.Shared.GetMpiValue(cardIndex);

        cutsceneData.Options = cardDesc;

        ViewCutscene(cutsceneData);

        FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.socCards.ToString(), DiagnosticEvent.cdViewCardFull.ToString(), "card" + cardIndex.ToString(), false, false);
    }

    private IEnumerator DownloadCutsceneAssets()
    {
        AssetsManager.Instance.GetLoadingProgressSnapshot().SetBatchSizeClear(0);

        CommonUserInterface.Instance.ShowConnectingAnimationWithProgress(96);

        yield return new WaitForSeconds(0.2f);

        // The cutscene view bundle and the title story pack are always queued. The code, extra and
        // link packs are queued only when their numbers are non-negative, and for code and extra
        // only when the matching text is non-empty. The activate entry is queued last.
        AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleCutsceneView, -1, -1, DownloadProceedMode.finishDownloadAndProceed, false, true, false, null, -1, false, "", false, false);

        AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleStoryAssetPack, customCutsceneViewData.ReadTitleAspNumber(), customCutsceneViewData.ReadTitleAspSuffixNumber(), DownloadProceedMode.finishDownloadAndProceed, false, true, false, null, -1, false, "", false, false);

        if (customCutsceneViewData.ReadCodePrefixNumber() >= 0 && customCutsceneViewData.ReadCodeAspNumber() >= 0 && customCutsceneViewData.Caption.Length > 0)
        {
            AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleStoryAssetPack, customCutsceneViewData.ReadCodePrefixNumber(), customCutsceneViewData.ReadCodeAspNumber(), DownloadProceedMode.finishDownloadAndProceed, true, true, false, null, -1, false, "", false, false);
        }

        if (customCutsceneViewData.ReadExtraAbsNumber() >= 0 && customCutsceneViewData.ReadExtraAspNumber() >= 0 && customCutsceneViewData.Detail.Length > 0)
        {
            AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleStoryAssetPack, customCutsceneViewData.ReadExtraAbsNumber(), customCutsceneViewData.ReadExtraAspNumber(), DownloadProceedMode.finishDownloadAndProceed, true, true, false, null, -1, false, "", false, false);
        }

        if (customCutsceneViewData.ReadLinkAbsNumber() >= 0 && customCutsceneViewData.ReadLinkAspNumber() >= 0)
        {
            // The link pack goes through the NoSkip queue call, with
            // DeviceTierUtility.IsBlockedByPolicy passed as its final argument.
            AssetsManager.Instance.QueueAssetBundleDownloadNoSkip(AssetBundleKind.AssetBundleStoryAssetPack, customCutsceneViewData.ReadLinkAbsNumber(), customCutsceneViewData.ReadLinkAspNumber(), DownloadProceedMode.finishDownloadAndProceed, true, true, false, null, -1, "", false, DeviceTierUtility.IsBlockedByPolicy());
        }

        AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleStoryAssetPackActivate, 0, 0, DownloadProceedMode.finishDownloadAndProceed, false, false, false, null, -1, false, "", false, false);

        AssetsManager.Instance.GetLoadingProgressSnapshot().ApplyRatePresetFast(SpeedLevel.Fast);
        AssetsManager.Instance.GetLoadingProgressSnapshot().SetValueRange(0f, 1f);

        // The outcome arrives as an event handled by OnCutsceneAssetsDownloadSuccess or
        // OnCutsceneAssetsDownloadFailed.
        AssetsManager.Instance.DownloadQueuedAssetBundles(onCutsceneViewAssetsDownloadSuccess, onCutsceneViewAssetsDownloadFailed, false);
    }

    private void DisableLobbyCameras()
    {
        for (int i = 0; i < lobbyCameras.Count; i++)
        {
            lobbyCameras[i].enabled = false;
        }
    }

    public void SendSpinWheelBackendRequest()
    {
        // Freezes the UX until IssueRewards resumes it, one second after the wheel stops.
        CommonUserInterface.Instance.FreezeUX();

        BackendOperationsManager.Instance.RequestSpinWheel(onBackendRequestSpinWheelSuccess, onBackendRequestSpinWheelException);

        // Tokens were already decremented, so this compares the count after the spin. With
        // GetMfsValue 5, spending from 6 leaves 5 and logs free, while spending from 7 leaves 6
        // and logs paid.
        if (Account.Current.Tokens.GetValue() <= GameBalanceConfig.Instance.GetMfsValue())
        {
            FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.wofSpin.ToString(), DiagnosticEvent.wofFree.ToString(), "", false, false);
        }
        else
        {
            FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.wofSpin.ToString(), DiagnosticEvent.wofPaid.ToString(), "", false, false);
        }
    }

    private void OnCardsDownloadSucceeded()
    {
        CommonUserInterface.Instance.HideGenericPopupNoButtons();

        CommonUserInterface.Instance.HideConnectingAnimation();

        // Success clears the shared retry count, and the call below now finds the card present.
        ResetDownloadRetries();

        ShowCardOptionsOrDownload();
    }

    private void OnWheelLoopKilled()
    {
        wheelBlurAnimation.SetActive(false);

        // Each of the ten slots spans 36 degrees. Slot 4 gives 144 and a target z of -504, which
        // is one extra full turn past -144, reached in 3 seconds with OutQuad easing.
        float angle = spinResult * 36;

        // Completion calls OnWheelStopped, which starts the stars fade and the reward coroutine.
        wheelAnimation.transform.DORotate(new Vector3(0f, 0f, -angle - 360f), 3f, RotateMode.FastBeyond360).SetEase(Ease.OutQuad).OnComplete(OnWheelStopped);
    }

    private void OnDestroy()
    {
        try
        {
            // Returns the timer to the pool and drops the sprite references. Any exception during
            // teardown is logged instead of thrown.
            PooledTimer.ReleaseToPool(spinTimer);

            if (null != starsAnimation)
            {
                if (null != starsAnimation.GetComponent<Image>())
                {
                    starsAnimation.GetComponent<Image>().sprite = null;
                }

                starsAnimation.framesSD = null;
            }
        }
        catch (System.Exception ex)
        {
            AppUtilities.LogExceptionWithPrefix(ex);
        }
    }
}
