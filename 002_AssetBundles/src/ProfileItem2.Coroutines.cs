/*
 * Coroutines that pace lobby popups and card-gift animations over time. Three of them drain queues
 * (friend letters, profile notifications, friend gifts) with the same pattern: wait until no
 * blocking popup or connection animation is showing, take one item, show it, raise a pending flag,
 * then poll every 0.2 s until other code lowers that flag before taking the next item. When its
 * queue is empty, each drainer nulls a coroutine field and resets its flag. The remaining
 * coroutines delay a single action by a frame or a fixed time.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public partial class ProfileItem2 : MonoBehaviour
{
    private IEnumerator FriendsLetterCoroutine()
    {
        while (Account.Current.CurrentSession.DropChanceTable.CountMessages() > 0)
        {
            yield return new WaitForSeconds(0.5f);
            // Polls every 0.2 s while any generic popup, another letter popup or the connection
            // animation is up, so a new letter is never shown on top of them.
            while (CommonUserInterface.Instance.AnyGenericPopupIsActive() || LobbyUserInterface.Instance.FriendsLetterPopupActive() || CommonUserInterface.Instance.ConnectionAnimationEnabled())
            {
                yield return new WaitForSeconds(0.2f);
            }

            friendCompareProfile = Account.Current.CurrentSession.DropChanceTable.PopMessage();
            // A null item or one with an empty message is skipped without raising
            // hasPendingFriendAction, so the wait loop below exits at once and the outer loop
            // moves on.
            if (friendCompareProfile != null && friendCompareProfile.Message != null && friendCompareProfile.Message.Length > 0)
            {
                hasPendingFriendAction = true;
                LobbyUserInterface.Instance.ShowLetterReceivedAnimation(true, friendCompareProfile.Message, LocalizedTextProvider.Default.GetDecodedTextByKeySelected("continue"), Account.Current.CurrentSession, friendCompareProfile, onFriendsMessageConsume);
            }

            yield return new WaitForSeconds(0.2f);
            // hasPendingFriendAction is never lowered inside this coroutine; the queue stays held
            // until other code sets it false.
            while (hasPendingFriendAction)
            {
                yield return new WaitForSeconds(0.2f);
            }

            yield return new WaitForSeconds(0.2f);
        }

        // With the queue empty, the shared state is reset before OnNeedToCheckForEmptyFriendsPage
        // is called.
        messageCoroutine = null;
        hasPendingFriendAction = false;
        friendCompareProfile = null;
        OnNeedToCheckForEmptyFriendsPage();
    }

    private IEnumerator CardUpgradeRequestCoroutine()
    {
        // The backend request is sent only after the current frame ends plus another 0.1 s.
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.1f);
        ExecuteCardUpgradeBackendRequest();
    }

    private IEnumerator ProfileMessagePopupCoroutine()
    {
        while (NotificationQueue.Instance.GetRemainingCount() > 0)
        {
            yield return new WaitForSeconds(0.5f);
            while (CommonUserInterface.Instance.AnyGenericPopupIsActive() || CommonUserInterface.Instance.PopupGenericNotificationActive() || CommonUserInterface.Instance.ConnectionAnimationEnabled())
            {
                yield return new WaitForSeconds(0.2f);
            }

            SpriteEntry notification = NotificationQueue.Instance.PopFirstItem();
            if (notification != null)
            {
                // isCollectingGift blocks the loop below until other code clears it, one
                // notification at a time.
                isCollectingGift = true;
                CommonUserInterface.Instance.ShowPopupGenericNotification(notification, onProfileMessageClosed);
            }

            yield return new WaitForSeconds(0.2f);
            while (isCollectingGift)
            {
                yield return new WaitForSeconds(0.2f);
            }

            yield return new WaitForSeconds(0.2f);
        }

        downloadCoroutine = null;
        isCollectingGift = false;
    }

    private IEnumerator FriendsCurrencyPopupCoroutine()
    {
        // Unlike the other two drainers there is no 0.5 s lead-in delay, so the first gift check
        // can run in the same frame the coroutine starts.
        while (Account.Current.CurrentSession.DropChanceTable.CountReceivedGifts() > 0)
        {
            while (CommonUserInterface.Instance.AnyGenericPopupIsActive() || LobbyUserInterface.Instance.FriendsCurrencyPopupActive() || CommonUserInterface.Instance.ConnectionAnimationEnabled())
            {
                yield return new WaitForSeconds(0.2f);
            }

            friendGiftData = Account.Current.CurrentSession.DropChanceTable.DequeueReceivedGift();
            if (friendGiftData != null && friendGiftData.Gift != null)
            {
                isGiftCollectPending = true;
                // A Gift.Id of 0 selects the currency popup; any other Id selects the item gift
                // popup.
                if (friendGiftData.Gift.Id == 0)
                {
                    LobbyUserInterface.Instance.ShowFriendsCurrencyReceivedPopup(friendGiftData);
                }
                else
                {
                    LobbyUserInterface.Instance.ShowFriendsGiftReceivedPopup(friendGiftData);
                }
            }

            yield return new WaitForSeconds(0.2f);
            while (isGiftCollectPending)
            {
                yield return new WaitForSeconds(0.2f);
            }

            yield return new WaitForSeconds(0.2f);
        }

        fadeCoroutine = null;
        isGiftCollectPending = false;
        friendGiftData = null;
        OnNeedToCheckForEmptyFriendsPage();
    }

    private IEnumerator IncomingCardGiftCoroutine()
    {
        cardViewMode = GiftCardAction.viewGiftCardAsIncomingGift;
        // A non-negative Gift.Index opens the collected-cards list at that index; otherwise the
        // list reloads with no filter and -1 as the index.
        if (friendGiftData != null && friendGiftData.Gift != null && friendGiftData.Gift.Index >= 0)
        {
            EntryNavigator.Instance.ReloadEntries(CardsFilter.cardsFilterCollected, friendGiftData.Gift.Index);
        }
        else
        {
            EntryNavigator.Instance.ReloadEntries(CardsFilter.cardsFilterNone, -1);
        }

        LobbyUserInterface.Instance.ShowLetterAppearAnimation(false, "");
        // The one-second wait lets the letter animation play before ShowCardOptionsOrDownload
        // runs.
        yield return new WaitForSeconds(1f);
        ShowCardOptionsOrDownload();
    }

    private IEnumerator CardGiftDisappearCoroutine()
    {
        LobbyUserInterface.Instance.ShowLetterDisappearAnimation("");
        yield return new WaitForSeconds(0.25f);
        // showingCardGiftAnimation is cleared only after the 0.25 s disappear animation has had
        // time to play.
        showingCardGiftAnimation = false;
        ShowCardOptionsOrDownload();
    }

    private static IEnumerator EnableHeaderLayoutCoroutine(Transform headerStatusTransform)
    {
        // The layout group is enabled only after the frame has finished rendering.
        yield return new WaitForEndOfFrame();
        headerStatusTransform.GetComponent<HorizontalLayoutGroup>().enabled = true;
    }

    private static IEnumerator LayoutRebuildCoroutine(RectTransform rectTransform)
    {
        // The rebuild is forced after the frame ends rather than at the moment the coroutine
        // starts.
        yield return new WaitForEndOfFrame();
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
    }

    private IEnumerator AssetBundleInitCoroutine()
    {
        // pendingCutscene.ItemCount is cast to AnthologyId to choose the folder; success and
        // failure arrive through the two callbacks, and the coroutine itself ends one frame later.
        AssetsManager.Instance.InitializeAssetBundleFolder((AnthologyId)pendingCutscene.ItemCount, onCutsceneAssetBundleFolderReady, onCutsceneAssetsDownloadFailed);
        yield return null;
    }
}
