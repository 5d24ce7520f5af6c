/*
 * Drives a card-details popup: Show fills in the card art, titles, counts, message and friend
 * section, and picks which buttons appear from the GiftCardAction. The button handlers then move
 * through entries with EntryNavigator, send named events through EventDispatcher and hide the
 * popup through AnimatedPopupManager. Locked cards lead to ShowPurchaseOffer, which builds a
 * two-button offer and stores per-currency costs in unlockCosts for
 * UnlockVolumeWithSpecialCurrency. The backend answers through the two unlock events registered in
 * OnEnable. State shared between calls includes the custom gift message, the friend chosen in
 * Show, the isPurchasingVolume flag and the static reopen flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using TMPro;
using System;

/// <summary>
/// Show, OnDisable and OnDestroy use cardImage and the other inspector references without null
/// checks, so every one of them must be assigned.
/// </summary>
public class PopupCardOptions : MonoBehaviour {

    /// <summary>
    /// Event names shared with other code through EventDispatcher; the class dispatches most of
    /// them and listens for the two unlock results.
    /// </summary>
    public const string onCardVolumeUnlockContinueToPurchasingScreen = "OnCardVolumeUnlockContinueToPurchasingScreen";
    public const string onPopupCardOptionsNextClick = "OnPopupCardOptionsNextClick";
    public const string onPopupCardOptionsBackClick = "OnPopupCardOptionsBackClick";
    public const string onPopupCardOptionsReopen = "OnPopupCardOptionsReopen";
    public const string onFullscreenCardOptionClick = "OnFullscreenCardOptionClick";
    public const string onPopupCardOptionsSendGiftClick = "OnPopupCardOptionsSendGiftClick";
    public const string onPopupCardOptionsEditClick = "OnPopupCardOptionsEditClick";
    public const string onPopupCardOptionsCloseClick = "onPopupCardOptionsCloseClick";
    public const string onPopupCardOptionsUnlockWithSpSuccess = "OnPopupCardOptionsUnlockWithSpSuccess";
    public const string onPopupCardOptionsUnlockWithSpException = "OnPopupCardOptionsUnlockWithSpException";
    public const string onPopupCardOptionsUnlockWithSpSuccessContinue = "OnPopupCardOptionsUnlockWithSpSuccessContinue";

    /// <summary>
    /// Every closing path goes through this manager, and SetAnimationProperties is always called
    /// just before Hide or HideAndDispatchEvent.
    /// </summary>
    public AnimatedPopupManager animatedPopupManager;

    public Image cardImage;
    public GameObject lockZone;
    public Image rarityImage;
    public TextMeshProUGUI cardTitle;
    public TextMeshProUGUI volumeTitle;
    public TextMeshProUGUI copiesTitle;
    public TextMeshProUGUI giftsTitle;
    public TextMeshProUGUI rewardAmount;
    public TextMeshProUGUI sendingOrReceivedText;
    public GameObject hardIcon;
    public GameObject energyIcon;
    public GameObject rewardObject;
    public GameObject infoPanel;
    public Button sendGift;
    public Button sendGiftLocked;
    public Button viewCard;
    public Button viewCardLocked;
    public Button collectCard;
    public Button breakCard;
    public Button purchaseVol;
    public TextMeshProUGUI breakCardText;
    public Image profileImage;
    public Image heartIcon;
    public GameObject friendMatch;
    public TextMeshProUGUI friendMatchText;
    public TextMeshProUGUI friendTitleText;
    public TextMeshProUGUI sendGiftLockedText;
    public TextMeshProUGUI viewLockedText;
    public TextMeshProUGUI purchaseVolText;
    public Button viewProfile;
    public Button closeButton;
    public TextMeshProUGUI messageToFriend;
    public Button nextButton;
    public Button prevButton;
    public Button editButton;
    public GameObject profileSection;

    /// <summary>
    /// Set by UpdateMessage and, when non-empty, it replaces the message passed to Show; close,
    /// next, previous and ResetCustomMessageToFriend clear it.
    /// </summary>
    private string customMessageToFriend = "";
    /// <summary>
    /// Quoted localized card description built by the latest Show; UpdateMessage falls back to it
    /// for an empty message, and it stays empty until Show has reached a card with frames.
    /// </summary>
    private string defaultMessageToFriend = "";
    
    /// <summary>
    /// Costs for currency indexes 0, 1 and 2, written by ShowPurchaseOffer and compared in
    /// UnlockVolumeWithSpecialCurrency against Gold, Gems and Tickets in that order; all zero until
    /// an offer has been built.
    /// </summary>
    private int[] unlockCosts = new int[3];
    /// <summary>
    /// Static, so all instances share it; it is set to true before the popup hides for the
    /// fullscreen view, for a web purchase and after a successful unlock, and this class only ever
    /// sets it to true.
    /// </summary>
    public static bool reopenCardOptionsFlag;
    /// <summary>
    /// The normalUser from the latest Show, possibly null; OnSendGiftClick copies it onto the
    /// current entry.
    /// </summary>
    private LobbyData selectedFriend;

    /// <summary>
    /// Chooses the volume-purchase title in ShowPurchaseOffer; it is true only between
    /// OnPurchaseVolumeClick and the end of OnViewCardLockedClick.
    /// </summary>
    private bool isPurchasingVolume = false;

    /*-------------------------------------------------------------------------------------------*/

    private void OnEnable()
    {
        // Unlock results reach this popup only while it is enabled, because these listeners exist
        // only between OnEnable and OnDisable.
        EventDispatcher.Instance.RegisterListener(onPopupCardOptionsUnlockWithSpSuccess, new UnityAction(OnPopupCardOptionsUnlockWithSpSuccess));
        EventDispatcher.Instance.RegisterListener(onPopupCardOptionsUnlockWithSpException, new UnityAction(OnPopupCardOptionsUnlockWithSpException));
    }

    private void OnDisable()
    {
        // A new UnityAction over the same instance method compares equal to the one registered, so
        // this removes the listener added in OnEnable.
        EventDispatcher.Instance.UnregisterHandler(onPopupCardOptionsUnlockWithSpSuccess, new UnityAction(OnPopupCardOptionsUnlockWithSpSuccess));
        EventDispatcher.Instance.UnregisterHandler(onPopupCardOptionsUnlockWithSpException, new UnityAction(OnPopupCardOptionsUnlockWithSpException));

        // Dropping the sprite and the frame array releases references to the card art while the
        // popup is hidden; Show sets them again.
        cardImage.sprite = null;
        if (cardImage.gameObject.GetComponent<ImageFrameAnimation>() != null)
        {
            cardImage.GetComponent<ImageFrameAnimation>().framesSD = null;
        }
    }

    /// <summary>
    /// Sets messages that should be used for gift only when we press 'Edit' button
    /// </summary>
    /// <param name="message"></param>
    public void UpdateMessage(string message)
    {
        // Cleared first, so a null or empty message also drops any earlier custom text and the
        // default description is shown.
        customMessageToFriend = "";

        if (message != null && message.Length > 0)
        {
            customMessageToFriend = message;
            // Custom text is wrapped in double quotes, like the default description.
            messageToFriend.text = "\"" + message + "\"";
            messageToFriend.SetText("\"" + message + "\"");
        }
        else
        {
            messageToFriend.text = defaultMessageToFriend;
            messageToFriend.SetText(defaultMessageToFriend);
        }
    }

    public void ResetCustomMessageToFriend()
    {
        customMessageToFriend = "";
    }

    /// <summary>
    /// activeSelf reports only the popup's own active flag, not whether its parents are active.
    /// </summary>
    public bool IsActive()
    {
        return gameObject.activeSelf;
    }

    public void OnViewCardClick()
    {
        // Sends the current entry's Index, resolved with clamping by the navigator, so the
        // fullscreen view gets the same card; the reopen flag then marks that this popup was
        // hidden for that view.
        EventDispatcher.Instance.DispatchIntValue(onFullscreenCardOptionClick, EntryNavigator.Instance.ResolveEntryClamped().Index);

        reopenCardOptionsFlag = true;
        animatedPopupManager.SetAnimationProperties(1, 1, false);
        animatedPopupManager.Hide();
    }

    public void OnCollectGiftClick()
    {
        // Dispatches a fixed event name with a zero value, then hides without an event of its own.
        EventDispatcher.Instance.Dispatch("OnFriendsGiftPopulCollectPart2", 0f);
        animatedPopupManager.SetAnimationProperties(1, 1, false);
        animatedPopupManager.Hide();
    }

    public void OnButtonEditClick()
    {
        // Only raises the event; the popup stays open.
        EventDispatcher.Instance.Dispatch(onPopupCardOptionsEditClick, 0f);
    }

    public void FlipVerticalAnimatedPopupManagerAnimationsScale()
    {
        animatedPopupManager.FlipVerticalAnimatedPopupManagerAnimationsScale();
    }

    public void FlipHorizontalAnimatedPopupManagerAnimationsScale()
    {
        animatedPopupManager.FlipHorizontalAnimatedPopupManagerAnimationsScale();
    }

    public void OnButtonNextClick()
    {
        // Cleared so the next card starts from its own default description rather than text
        // written for this one.
        ResetCustomMessageToFriend();

        // The navigator moves before the hide, so a handler of the dispatched event already sees
        // the new current entry; the previous-button handler does the same with -1 as the second
        // animation argument.
        EntryNavigator.Instance.MoveNext();
        animatedPopupManager.SetAnimationProperties(1, 1, true);
        animatedPopupManager.HideAndDispatchEvent(onPopupCardOptionsNextClick, 0.1f);
    }

    public void OnButtonPrevClick()
    {
        ResetCustomMessageToFriend();

        EntryNavigator.Instance.MovePrevious();
        animatedPopupManager.SetAnimationProperties(1, -1, true);
        animatedPopupManager.HideAndDispatchEvent(onPopupCardOptionsBackClick, 0.1f);
    }

    /// <summary>
    /// Called after a successful special-currency unlock; it hides without dispatching an event and
    /// sets the reopen flag.
    /// </summary>
    public void HideAndRememberToReopen()
    {
        animatedPopupManager.SetAnimationProperties(1, 1, false);
        animatedPopupManager.Hide();
        reopenCardOptionsFlag = true;
    }

    /// <summary>
    /// Whenever a card is tapped, except for the case of user having already sent this card as a gift to the QUERIED user.
    /// </summary>
    public void Show(ActionRecord card, LobbyData matchingFriend, LobbyData normalUser, GiftCardAction action, string message = "")
    {
        // A null card leaves the popup untouched, and the info-panel layout refresh is skipped
        // too.
        if (card == null)
        {
            return;
        }

        // A custom message from UpdateMessage takes precedence over the message argument.
        if (customMessageToFriend.Length > 0)
        {
            message = customMessageToFriend;
        }

        card.Caption = "";
        card.Description = "";

        selectedFriend = normalUser;

        // Get collectable card with frames in case valid id
        AssetCollectableCard collectableCard = AssetQueries.GetCollectableCard(card.Index);
        // All display work happens only when the index resolves to a collectable card with at
        // least one frame; otherwise the popup is not activated here and keeps its previous
        // content.
        if (null != collectableCard)
        {
            if (collectableCard.frames != null && collectableCard.frames.Count > 0)
            {
                // show
                gameObject.SetActive(true);

                // The frame animator is added on first use and reused afterwards; it receives the
                // card's interval and frames, and the first frame sets the image's native size.
                if (cardImage.gameObject.GetComponent<ImageFrameAnimation>() == null)
                {
                    cardImage.gameObject.AddComponent<ImageFrameAnimation>();
                }
                cardImage.GetComponent<ImageFrameAnimation>().frameChangeInterval = collectableCard.frameChangeInterval;
                cardImage.GetComponent<ImageFrameAnimation>().framesSD = collectableCard.frames.ToArray();
                cardImage.sprite = collectableCard.frames[0];
                cardImage.SetNativeSize();

                if (action == GiftCardAction.sendGiftCardByUserId || action == GiftCardAction.sendGiftCardByProfileId)
                {
                    if (card.OffsetX == 0) lockZone.gameObject.SetActive(true);
                    else lockZone.gameObject.SetActive(false);
                }
                else {
                    lockZone.gameObject.SetActive(false);
                }


                // The rarity sprite is picked by the card's GetRarValue through the lobby data
                // asset.
                rarityImage.sprite = AssetsManager.Instance.lobbyDataAsset.GetCollectableCardRaritySprite1(ConfigTable.Shared.GetRarValue(card.Index));

                cardTitle.text = "\"" + ConfigTable.Shared.GetLocalizedCardsTitle(card.Index) + "\"";
                cardTitle.SetText("\"" + ConfigTable.Shared.GetLocalizedCardsTitle(card.Index) + "\"");

                volumeTitle.text = ConfigTable.Shared.GetBdhPlusOneText(card.Index) + "";
                volumeTitle.SetText(ConfigTable.Shared.GetBdhPlusOneText(card.Index) + "");

                if (action == GiftCardAction.sendGiftCardByUserId || action == GiftCardAction.sendGiftCardByProfileId)
                {
                    // copiesTitle shows card.Width and giftsTitle shows card.OffsetX, each as a
                    // plain number; for example Width 3 and OffsetX 1 show "3" and "1".
                    copiesTitle.text = card.Width.ToString() + "";
                    copiesTitle.SetText(card.Width.ToString() + "");

                    giftsTitle.text = card.OffsetX.ToString() + "";
                    giftsTitle.SetText(card.OffsetX.ToString() + "");
                }
                else {
                    copiesTitle.text = card.Width.ToString() + "";
                    copiesTitle.SetText(card.Width.ToString() + "");

                    giftsTitle.text = card.OffsetX.ToString() + "";
                    giftsTitle.SetText(card.OffsetX.ToString() + "");
                }

                // Rebuilt for every card shown, so UpdateMessage's fallback always matches the
                // current card.
                defaultMessageToFriend = "\"" + ConfigTable.Shared.GetLocalizedCardsDesc(card.Index) + "\"";
                if (message != null && message.Length > 0)
                {
                    messageToFriend.text = "\"" + message + "\"";
                    messageToFriend.SetText("\"" + message + "\"");
                }
                else {
                    messageToFriend.text = defaultMessageToFriend;
                    messageToFriend.SetText(defaultMessageToFriend);
                }

                // Break and purchase buttons start hidden for every action; only send mode can
                // turn purchaseVol back on.
                breakCard.gameObject.SetActive(false);
                purchaseVol.gameObject.SetActive(false);

                // Send modes and incoming gifts show the friend section, collected and won cards
                // hide it, and any other action leaves it as it was.
                if (action == GiftCardAction.sendGiftCardByUserId || action == GiftCardAction.sendGiftCardByProfileId || action == GiftCardAction.viewGiftCardAsIncomingGift)
                {

                    profileSection.SetActive(true);
                    if (normalUser != null)
                    {
                        // The avatar is looked up in the profile data asset by the user's decoded
                        // avatar icon.
                        profileImage.sprite = AssetsManager.Instance.profileDataAsset.FindThemeSpriteByAnthologyIndex(normalUser.GetDecodedAvatarIcon());

                        string friendName = "";
                        // An empty nickname falls back to a localized placeholder inside angle
                        // brackets.
                        if (normalUser.Nickname.Length == 0)
                        {
                            friendName = "<" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("profilenametitleshort") + ">";
                        }
                        else {
                            friendName = normalUser.Nickname;
                        }

                        friendTitleText.SetText(friendName);
                        friendTitleText.text = friendName;

                        // The heart shows only when a matchingFriend is given and its
                        // DropChanceTable marks normalUser as a favorite.
                        if (matchingFriend != null)
                        {
                            if (matchingFriend.DropChanceTable.IsFavorite(normalUser))
                            {
                                heartIcon.gameObject.SetActive(true);
                            }
                            else {
                                heartIcon.gameObject.SetActive(false);
                            }
                        }
                        else {
                            heartIcon.gameObject.SetActive(false);
                        }

                        friendMatch.gameObject.SetActive(true);

                        // Compatibility is written as a plain number.
                        friendMatchText.SetText(normalUser.Compatibility.ToString() + "");
                        friendMatchText.text = normalUser.Compatibility.ToString() + "";
                        friendMatchText.SetText(normalUser.Compatibility.ToString() + "");
                        friendMatchText.text = normalUser.Compatibility.ToString() + "";

                        viewProfile.gameObject.SetActive(false);

                        // The layout refresh runs over later frames, after the new name text has
                        // been set.
                        StartCoroutine(RefreshFriendTitleLayout());
                    }
                    else {

                        // With no user, a generic profile icon and a localized text take the place
                        // of the profile, and the heart and match display are hidden.
                        profileImage.sprite = AssetsManager.Instance.lobbyDataAsset.unknownProfileIconSprite;
                        string missingFriendText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialsendpremcardmissuidornick");
                        friendTitleText.SetText(missingFriendText);
                        friendTitleText.text = missingFriendText;

                        heartIcon.gameObject.SetActive(false);
                        friendMatch.gameObject.SetActive(false);

                        viewProfile.gameObject.SetActive(false);

                        StartCoroutine(RefreshFriendTitleLayout());
                    }
                }
                else if (action == GiftCardAction.viewGiftCardAsCollected || action == GiftCardAction.viewGiftCardAsWon)
                {
                    profileSection.SetActive(false);
                }

                // Close is shown by default; the incoming and won views below hide it and show
                // collectCard instead.
                closeButton.gameObject.SetActive(true);

                // Send mode: a positive OffsetX shows the active send button, while zero or less
                // shows the locked send and purchase buttons. For example, OffsetX 0 shows
                // lockZone, sendGiftLocked and purchaseVol, and OffsetX 2 shows sendGift only.
                if (action == GiftCardAction.sendGiftCardByUserId || action == GiftCardAction.sendGiftCardByProfileId)
                {
                    sendingOrReceivedText.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialgiftsendtotitle");
                    sendingOrReceivedText.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialgiftsendtotitle"));

                    sendGift.gameObject.SetActive(card.OffsetX > 0);
                    sendGiftLocked.gameObject.SetActive(card.OffsetX <= 0);
                    purchaseVol.gameObject.SetActive(card.OffsetX <= 0);
                    viewCard.gameObject.SetActive(false);
                    viewCardLocked.gameObject.SetActive(false);

                    // Label texts are filled only for the buttons that ended up visible.
                    if (sendGiftLocked.gameObject.activeSelf)
                    {
                        sendGiftLockedText.text = GameConfig2.EmojiIconIndex5 + " " + LocalizedTextProvider.Default.GetDecodedTextByIdSelected(817);
                        sendGiftLockedText.SetText(GameConfig2.EmojiIconIndex5 + " " + LocalizedTextProvider.Default.GetDecodedTextByIdSelected(817));
                    }

                    if (purchaseVol.gameObject.activeSelf)
                    {
                        purchaseVolText.text = LocalizedTextProvider.Default.GetDecodedTextByIdSelected(818);
                        purchaseVolText.SetText(LocalizedTextProvider.Default.GetDecodedTextByIdSelected(818));
                    }

                    collectCard.gameObject.SetActive(false);

                    // The navigation arrows appear only when more than one entry is visible.
                    prevButton.gameObject.SetActive(EntryNavigator.Instance.VisibleEntryCount() > 1);
                    nextButton.gameObject.SetActive(EntryNavigator.Instance.VisibleEntryCount() > 1);

                    // The reward display prefers GetHrdValue over GetEngValue. Example: Hrd 0 and
                    // Eng 5 show the energy icon and "+5"; if both are zero, the reward is hidden.
                    if (ConfigTable.Shared.GetHrdValue(card.Index) > 0)
                    {
                        rewardObject.gameObject.SetActive(true);
                        energyIcon.gameObject.SetActive(false);
                        hardIcon.gameObject.SetActive(true);
                        rewardAmount.SetText("+" + ConfigTable.Shared.GetHrdValue(card.Index));
                        rewardAmount.text = "+" + ConfigTable.Shared.GetHrdValue(card.Index);
                    }
                    else if (ConfigTable.Shared.GetEngValue(card.Index) > 0)
                    {
                        rewardObject.gameObject.SetActive(true);
                        energyIcon.gameObject.SetActive(true);
                        hardIcon.gameObject.SetActive(false);
                        rewardAmount.SetText("+" + ConfigTable.Shared.GetEngValue(card.Index));
                        rewardAmount.text = "+" + ConfigTable.Shared.GetEngValue(card.Index);
                    }
                    else {
                        rewardObject.gameObject.SetActive(false);
                    }

                    // Editing the gift message is offered only in send mode.
                    editButton.gameObject.SetActive(true);
                }
                else if (action == GiftCardAction.viewGiftCardAsIncomingGift || action == GiftCardAction.viewGiftCardAsCollected || action == GiftCardAction.viewGiftCardAsWon)
                {
                    sendingOrReceivedText.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialgiftreceviedfromtitle");
                    sendingOrReceivedText.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialgiftreceviedfromtitle"));

                    purchaseVol.gameObject.SetActive(false);
                    sendGift.gameObject.SetActive(false);
                    sendGiftLocked.gameObject.SetActive(false);
                    viewCard.gameObject.SetActive(true);
                    viewCardLocked.gameObject.SetActive(false);
                    rewardObject.gameObject.SetActive(false);

                    // Incoming and won views hide close, arrows and lock overlay and leave
                    // collectCard beside viewCard; collected views keep the arrows according to
                    // the entry count.
                    if (action == GiftCardAction.viewGiftCardAsIncomingGift || action == GiftCardAction.viewGiftCardAsWon)
                    {
                        closeButton.gameObject.SetActive(false);
                        prevButton.gameObject.SetActive(false);
                        nextButton.gameObject.SetActive(false);
                        lockZone.gameObject.SetActive(false);

                        collectCard.gameObject.SetActive(true);
                    }
                    else {
                        prevButton.gameObject.SetActive(EntryNavigator.Instance.VisibleEntryCount() > 1);
                        nextButton.gameObject.SetActive(EntryNavigator.Instance.VisibleEntryCount() > 1);
                        collectCard.gameObject.SetActive(false);
                        lockZone.gameObject.SetActive(false);
                    }

                    editButton.gameObject.SetActive(false);
                }
            }
        }

		// Starts for every non-null card, even when no content above was updated.
		StartCoroutine(RefreshInfoPanelLayout());
    }

    /// <summary>
    /// Waits two end-of-frame points, deactivates the name, waits two more, then reactivates it and
    /// forces an immediate rebuild of its RectTransform, so its layout is recomputed for the new
    /// name text.
    /// </summary>
    private IEnumerator RefreshFriendTitleLayout()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        friendTitleText.gameObject.SetActive(false);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        friendTitleText.gameObject.SetActive(true);
        LayoutRebuilder.ForceRebuildLayoutImmediate(friendTitleText.GetComponent<RectTransform>());
    }

    /// <summary>
    /// One end-of-frame wait lets this frame's content changes land before the info panel's layout
    /// is rebuilt.
    /// </summary>
    private IEnumerator RefreshInfoPanelLayout()
    {
        yield return new WaitForEndOfFrame();
        LayoutRebuilder.ForceRebuildLayoutImmediate(infoPanel.GetComponent<RectTransform>());
    }
    
    public void OnSendGiftClick()
    {
        // Stores the chosen recipient on the current entry before the event, so listeners can read
        // it through the navigator; null is stored when Show had no user.
        EntryNavigator.Instance.ResolveEntryClamped().Icon = selectedFriend;
        EventDispatcher.Instance.Dispatch(onPopupCardOptionsSendGiftClick, 0f);
        animatedPopupManager.SetAnimationProperties(1, 1, false);
        animatedPopupManager.Hide();
    }

    public void PurchaseProductWeb()
    {
        // Both lookups use the SKU string mapped from the current category id; only when the store
        // product and the catalog record both exist does it open the record's localized label with
        // the account email appended as a uid query.
        UnityEngine.Purchasing.Product product = PurchaseManagerBridge.Instance.GetPurchaseManager().GetProductData(GameBalanceConfig.Instance.GetCvskuString(EntryNavigator.Instance.GetCurrentCategoryId()));
        ProductRecord purchaseProductBalanceData = ItemCatalog.Instance.FindFirstByName(GameBalanceConfig.Instance.GetCvskuString(EntryNavigator.Instance.GetCurrentCategoryId()));

        if (product != null && purchaseProductBalanceData != null)
        {
            CommonUserInterface.Instance.ShowPopupOnlineResources(purchaseProductBalanceData.GetLocalizedLabel() + "?uid=" + Account.Current.Email, 2);
        }
        else {
            AppUtilities.DiscardNoticeJ("PopupCardOptions.PurchaseProductWeb(): productData or productBalanceData is null");
        }
    }

    /// <summary>
    /// Static, with the same two lookups as PurchaseProductWeb; it returns the record's Hint
    /// followed by " US$", so Hint 4.99 gives "4.99 US$", or it logs and returns an empty string
    /// when either lookup fails.
    /// </summary>
    public static string GetLocalizedCostData()
    {
        UnityEngine.Purchasing.Product product = PurchaseManagerBridge.Instance.GetPurchaseManager().GetProductData(GameBalanceConfig.Instance.GetCvskuString(EntryNavigator.Instance.GetCurrentCategoryId()));
        ProductRecord purchaseProductBalanceData = ItemCatalog.Instance.FindFirstByName(GameBalanceConfig.Instance.GetCvskuString(EntryNavigator.Instance.GetCurrentCategoryId()));

        if (product != null && purchaseProductBalanceData != null)
        {
            return purchaseProductBalanceData.Hint + " US$";
        }

        AppUtilities.DiscardNoticeJ("PopupCardOptions.GetLocalizedCostData() - productData is null.");
        return "";
    }

    private void OnDestroy()
    {
        // Repeats the release of the card sprite and frames done in OnDisable.
        cardImage.sprite = null;
        if (cardImage.gameObject.GetComponent<ImageFrameAnimation>() != null)
        {
            cardImage.GetComponent<ImageFrameAnimation>().framesSD = null;
        }
    }

    /// <summary>
    /// Web-button callback of the offer: opens the purchase page, then hides the popup and sets the
    /// reopen flag.
    /// </summary>
    private void PurchaseVolumeOnWeb()
    {
        PurchaseProductWeb();
        animatedPopupManager.SetAnimationProperties(1, 1, false);
        animatedPopupManager.Hide();
        reopenCardOptionsFlag = true;
    }

    private void OnPurchaseOfferClosed()
    {

    }

    public void OnPurchaseVolumeClick()
    {
        // ShowPurchaseOffer, reached through OnViewCardLockedClick, reads this flag, and
        // OnViewCardLockedClick resets it afterwards, so only this one offer uses the volume
        // title.
        isPurchasingVolume = true;
        OnViewCardLockedClick();
    }

    public void ShowPurchaseOffer()
    {
        string offerBody = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("cardcollectcardismissingbody");
        // The first XXX-style placeholder handled by Replace becomes the current card's title in
        // italics.
        offerBody = offerBody.Replace("XXX", "<i>" + ConfigTable.Shared.GetLocalizedCardsTitle(EntryNavigator.Instance.ResolveEntryClamped().Index) + "</i>");

        // Lists every card of the current category in italics, numbered from 1; two cards A and B
        // give "<i>1. A</i>" and "<i>2. B</i>" on separate lines.
        List<int> volumeCards = EntryNavigator.Instance.CollectSameCategoryIds();
        offerBody += "\n\n";
        for (int i = 0; i < volumeCards.Count; i++)
        {
            string cardName = ConfigTable.Shared.GetLocalizedCardsTitle(volumeCards[i]);
            int cardNumber = i + 1;
            offerBody += "<i>" + cardNumber.ToString() + ". " + cardName + "</i>";

            // No newline follows the last entry, because the blank-line separators around the list
            // are added separately.
            if (i != volumeCards.Count - 1)
            {
                offerBody += "\n";
            }
        }
        offerBody += "\n\n";
        offerBody += LocalizedTextProvider.Default.GetDecodedTextByKeySelected("giftcardexplanationres");

        string costText = "";
        // Only positive costs reach the text, each followed by its currency's emoji; costs 100, 0
        // and 3 give "100" plus the currency-0 emoji, then "3" plus the currency-2 emoji.
        for (int currency = 0; currency < 3; currency++)
        {
            int cost = RecordCatalog.Instance.GetSpValue(EntryNavigator.Instance.GetCurrentCategoryId(), currency);
            if (cost > 0)
            {
                if (currency == 0)
                {
                    costText += cost.ToString() + GameConfig2.EmojiIconIndex109;
                }
                else if (currency == 1)
                {
                    costText += cost.ToString() + GameConfig2.EmojiIconIndex77;
                }
                else if (currency == 2)
                {
                    costText += cost.ToString() + GameConfig2.EmojiIconIndex69;
                }
            }

            // Every index is stored, zeros included, so the unlock check compares against all
            // three costs from this offer.
            unlockCosts[currency] = cost;
        }

        string specialCurrencyButtonText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("cardcollectcardpurchase1").Replace("XXX", costText);

        string offerTitle = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("cardcollectcardismissing");
        if (isPurchasingVolume)
        {
            offerTitle = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialgiftpurchasevoltitl");
            // Volumes are numbered from one, so category id 0 reads as volume 1.
            int volumeNumber = EntryNavigator.Instance.GetCurrentCategoryId() + 1;
            offerTitle = offerTitle.Replace("XXX", volumeNumber.ToString());
        }

        // When the product lookup fails, GetLocalizedCostData returns an empty string, and that
        // empty text replaces XXX.
        string webPurchaseButtonText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("cardcollectcardpurchase0").Replace("XXX", GetLocalizedCostData());

        // The first button runs PurchaseVolumeOnWeb, the second runs
        // UnlockVolumeWithSpecialCurrency, and OnPurchaseOfferClosed is passed as the close
        // callback.
        CommonUserInterface.Instance.ShowGenericPopupWithTwoButtonsAndCloseOverride(offerTitle, offerBody, webPurchaseButtonText, specialCurrencyButtonText, new UnityAction(PurchaseVolumeOnWeb), new UnityAction(UnlockVolumeWithSpecialCurrency), new UnityAction(OnPurchaseOfferClosed), ViewId.popupTools, 0f, 24);
    }

    private void UnlockVolumeWithSpecialCurrency()
    {
        // Checks all three balances against the costs stored by the latest ShowPurchaseOffer; the
        // backend is asked only when every balance is at least its cost.
        if (Account.Current.Gold.GetValue() >= unlockCosts[0] && Account.Current.Gems.GetValue() >= unlockCosts[1] && Account.Current.Tickets.GetValue() >= unlockCosts[2])
        {
            CommonUserInterface.Instance.ShowConnectingAnimationWithHint("", 32);

            // The two event names serve as result callbacks, and their handlers are the listeners
            // registered in OnEnable, which hide the connecting animation shown just above.
            BackendOperationsManager.Instance.RequestUnlockCardsVolume(onPopupCardOptionsUnlockWithSpSuccess, onPopupCardOptionsUnlockWithSpException, EntryNavigator.Instance.GetCurrentCategoryId());
        } else
        {
			CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("specialcurrencyoptionnotenough"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f, 28);
		}
    }

    public void OnPopupCardOptionsUnlockWithSpSuccess()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();

        // Only a result of 1 continues with the success event and hides for reopening; any other
        // value shows the same notice as the failed local balance check.
        if (ProfileItem2.unlockCardWithSpecialCurrencyResult == 1)
        {
            EventDispatcher.Instance.Dispatch(onPopupCardOptionsUnlockWithSpSuccessContinue, 0f);
            HideAndRememberToReopen();
        }
        else {
			CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("specialcurrencyoptionnotenough"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f, 28);
		}

        // Reset after every callback, so a later response cannot read a stale result.
        ProfileItem2.unlockCardWithSpecialCurrencyResult = 0;
    }

    public void OnPopupCardOptionsUnlockWithSpException()
    {
        // The exception path only hides the animation and shows a backend error popup; the card
        // popup stays as it was.
        CommonUserInterface.Instance.HideConnectingAnimation();
		CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("app42error"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupBackendError, 0f, 28);
	}

    public void OnBreakCardClick()
    {
        // Always shows the same notice popup; Show hides breakCard for every action.
        CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("specialcurrencyoptionna"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f, 28);
    }

    public void OnViewProfileClick()
	{
	}

	public void OnCloseClick()
    {
		// Custom text is dropped so the next Show uses the message it receives.
		customMessageToFriend = "";

		animatedPopupManager.SetAnimationProperties(1, 1, false);
        animatedPopupManager.HideAndDispatchEvent(onPopupCardOptionsCloseClick, 0f);
    }

    public void OnViewCardLockedClick()
    {
        // The offer opens only when RecordCatalog's IsBypassedAt returns true for the current
        // entry's Id; otherwise a not-for-sale notice shows the entry's Name in place of XXX.
        if (RecordCatalog.Instance.IsBypassedAt(EntryNavigator.Instance.ResolveEntryClamped().Id))
        {
            ShowPurchaseOffer();
        }
        else {
            string notForSaleText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("specialcardpacknotforsale");
			notForSaleText = notForSaleText.Replace("XXX", EntryNavigator.Instance.ResolveEntryClamped().Name);
			CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), notForSaleText, LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f, 28);
		}

		// Reset on both paths, after ShowPurchaseOffer has already read it.
		isPurchasingVolume = false;
	}

    public void OnSendGiftLockedClick()
    {
        // The locked send button takes the same path as the locked view button, without setting
        // the volume-title flag.
        OnViewCardLockedClick();
    }
}
