/*
 * Builds and maintains the friends page: a section of incoming friend requests, a section of
 * accepted friends, two gift counters and a grid of collected cards. The public
 * PopulateContentFriends must run first; it stores the profile and ProfileItem2 that every later
 * callback reads, and it hooks both lazy-loading methods to the scroll view. Each friend list is
 * sorted once and then created a few items at a time. Scrolling triggers a coroutine that adds the
 * next batch once the last created item reports itself visible. A separate coroutine re-sends the
 * friends list to the backend in pages, using a status field set by event handlers to wait on each
 * reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

/// <summary>
/// Per-list state is kept in parallel fields: a sorted list, its count, the sorted index and
/// GameObject of the last created item, and a busy flag. Accept, reject and delete handlers
/// re-derive the last index from the container's last child, so child order must match sorted
/// order.
/// </summary>
public class ContentFriendsPage : MonoBehaviour
{
    /// <summary>
    /// Event name given to the backend request as its success event; OnEnable registers
    /// HandleUpdateFriendsDataSuccess under it.
    /// </summary>
    public const string onBackendUpdateFriendsDataSuccess = "OnBackendUpdateFriendsDataSuccess";

    /// <summary>
    /// Event name given to the backend request as its failure event; OnEnable registers
    /// HandleUpdateFriendsDataException under it.
    /// </summary>
    public const string onBackendUpdateFriendsDataException = "OnBackendUpdateFriendsDataException";

    /// <summary>
    /// Initial population stops after creating the item at this index, so up to 11 items (indices 0
    /// to 10) are created per list.
    /// </summary>
    private int maxSortedFriendsNumberToRender = 10;

    /// <summary>
    /// Later batches end on an index that is a multiple of this value: after index 10, indices 11
    /// to 15 are created, then 16 to 20.
    /// </summary>
    private int numberOfFriendsToPopulatePerSwipe = 5;

    public Transform friendsScrollView;

    [SerializeField] private Transform contentFriendsSections;

    /// <summary>
    /// Friends+.
    /// </summary>
    [Header("Friends+")]
    [SerializeField] private GameObject friendsPlus;

    [SerializeField] private GameObject friendsOutOfDate;

    /// <summary>
    /// Incomming gifts.
    /// </summary>
    [Header("Incomming gifts")]
    [SerializeField] private GameObject titleIncommingGifts;

    [SerializeField] private GameObject incommingGifts;

    [SerializeField] private Image incommingGiftsThumbAnimation;

    [SerializeField] private TextMeshProUGUI incommingGiftsCountText;

    /// <summary>
    /// Friends.
    /// </summary>
    [Header("Friends")]
    [SerializeField] private GameObject contentIncomingFriendsTitle;

    [SerializeField] private Transform contentIncomingFriendsTransform;

    [SerializeField] private GameObject contentFriendsTitle;

    [SerializeField] private Transform contentFriendsTransform;

    [SerializeField] private GameObject resetSearchButton;

    /// <summary>
    /// Received gifts.
    /// </summary>
    [Header("Received gifts")]
    [SerializeField] private GameObject titleReceivedGifts;

    [SerializeField] private GameObject receivedGifts;

    [SerializeField] private TextMeshProUGUI receivedGiftsCountText;

    /// <summary>
    /// Cards.
    /// </summary>
    [Header("Cards")]
    [SerializeField] private GameObject titleCards;

    [SerializeField] private GameObject cards;
    [SerializeField] private GameObject cardsHidden;
    [SerializeField] private TextMeshProUGUI cardsHiddenText;
    [SerializeField] private Button cardsExpandButton;

    /// <summary>
    /// Prefabs.
    /// </summary>
    [Header("Prefabs")]
    [SerializeField] private GameObject friendItem;

    [SerializeField] private GameObject cardItem;

    /// <summary>
    /// Set by the public PopulateContentFriends and read by every callback and coroutine, so it is
    /// null until that call has run.
    /// </summary>
    private LobbyData myProfile;

    private ProfileItem2 profileItem2;

    /// <summary>
    /// Computed once per full rebuild and handed to every friend item's SetContent.
    /// </summary>
    private Vector2 friendsViewportUpDownMargins;

    /// <summary>
    /// Sorted-list index of the friend item created most recently. PopulateMoreFriends resumes from
    /// the index after it.
    /// </summary>
    private int lastPopulatedSortedFriendIndex;

    private GameObject lastPopulatedSortedFriendGameObject;

    private int lastPopulatedSortedIncomingFriendsIndex;

    private GameObject lastPopulatedSortedIncomingFriendGameObject;

    private List<LobbyData> sortedIncomingFriends;

    private int numberOfIncomingFriends;

    private List<LobbyData> sortedFriends;

    private int numberOfFriends;

    /// <summary>
    /// Set before the batch coroutine starts and cleared one frame after it finishes, so scroll
    /// events in between start no second batch.
    /// </summary>
    private bool isPopulatingMoreIncommingFriends = false;

    private bool isPopulatingMoreFriends = false;

    /// <summary>
    /// 0 means idle, 1 means a page was sent and no reply has arrived, 2 means success and 3 means
    /// the backend reported an exception. RequestFriendsDataUpdate polls this value.
    /// </summary>
    private int refreshBackendDataStatus = 0;

    /// <summary>
    /// Hides the Friends+ offer and shows the Friends+ icon in the avatar header.
    /// </summary>
    public void OnFriendsPlusUpgradeSuccess()
    {
        AppUtilities.DiscardNoticeJ("OnFriendsPlusUpgradeSuccess");

        this.friendsPlus.SetActive(false);
        this.profileItem2.avatarHeader.friendsPlusIcon.SetActive(true);
    }

    public void OnFriendPlusUpgradeClick()
    {
        AppUtilities.DiscardNoticeJ("OnFriendPlusUpgradeClick");
    }

    /// <summary>
    /// Resets the request status before asking for confirmation. Yes starts
    /// RequestFriendsDataUpdate; No does nothing.
    /// </summary>
    public void OnUpdateFriendsDataClick()
    {
        this.refreshBackendDataStatus = 0;

        CommonUserInterface.Instance.ShowGenericPopupWithTwoButtons(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"),
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("friendsoutofdatetutor"),
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("yes"),
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("no"),
            this.YesButtonUpdateFriendsData, this.NoButtonUpdateFriendsData, ViewId.popupQuitConfirm, 0.15f, 28);
    }

    /// <summary>
    /// Replaces the friends section with the search results held in searchList. The reset button is
    /// shown only when the filtered list is not empty.
    /// </summary>
    public void OnFriendsSearchCardComplete()
    {
        AppUtilities.DiscardNoticeJ("OnFriendsSearchCardComplete");

        // DestroyImmediate removes the child at once, so childCount falls each pass. A deferred
        // Destroy would keep the child in place and this loop would never end.
        while (this.contentFriendsTransform.childCount > 0)
        {
            DestroyImmediate(this.contentFriendsTransform.GetChild(0).gameObject);
        }

        if (this.PopulateContentFriends(this.myProfile, this.profileItem2, true) > 0)
        {
            this.resetSearchButton.SetActive(true);
        }
        else
        {
            this.resetSearchButton.SetActive(false);
        }
    }

    /// <summary>
    /// Empties searchList and rebuilds the friends section from the full, unfiltered friend list.
    /// </summary>
    public void OnFriendsSearchClearFilter()
    {
        AppUtilities.DiscardNoticeJ("OnFriendsSearchClearFilter");

        this.myProfile.DropChanceTable.searchList.Clear();

        while (this.contentFriendsTransform.childCount > 0)
        {
            DestroyImmediate(this.contentFriendsTransform.GetChild(0).gameObject);
        }

        this.PopulateContentFriends(this.myProfile, this.profileItem2, false);

        this.resetSearchButton.SetActive(false);
    }

    public void OnFriendsSearchCardClick()
    {
        AppUtilities.DiscardNoticeJ("OnFriendsSearchCardClick");
    }

    /// <summary>
    /// scrollPosition matches the Vector2 argument of ScrollRect.onValueChanged and is not read.
    /// All four checks must pass before a batch starts: items remain, no batch is running, a last
    /// item exists, and that item reports isVisible.
    /// </summary>
    public void ContinueToPopulateIncomingFriends(Vector2 scrollPosition)
    {
        if (this.lastPopulatedSortedIncomingFriendsIndex < this.numberOfIncomingFriends)
            if (this.isPopulatingMoreIncommingFriends == false)
                if (this.lastPopulatedSortedIncomingFriendGameObject != null)
                    if (this.lastPopulatedSortedIncomingFriendGameObject.GetComponent<ContentFriendItem>().isVisible)
            {
                this.isPopulatingMoreIncommingFriends = true;
                this.StartCoroutine(this.PopulateMoreIncomingFriends());
            }
    }

    /// <summary>
    /// The rejected item is destroyed immediately, so the container's remaining children already
    /// show the shorter list when the last item is read below.
    /// </summary>
    public void RefreshContentFriendsOnRejectFriend(GameObject friendItemGO)
    {
        this.sortedIncomingFriends = this.SortIncomingFriends(this.myProfile);

        DestroyImmediate(friendItemGO);

        // With no requests left, both the title and the container of the incoming section are
        // hidden.
        if (this.myProfile.DropChanceTable.Requests.Count == 0)
        {
            this.contentIncomingFriendsTitle.SetActive(false);
            this.contentIncomingFriendsTransform.gameObject.SetActive(false);
        }
        else
        {
            // Children sit in sorted order from index 0, so the last child's sibling index equals
            // the sorted index of the last created request.
            this.lastPopulatedSortedIncomingFriendGameObject = this.contentIncomingFriendsTransform.GetChild(this.contentIncomingFriendsTransform.childCount - 1).gameObject;
            this.lastPopulatedSortedIncomingFriendsIndex = this.lastPopulatedSortedIncomingFriendGameObject.transform.GetSiblingIndex();
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(this.contentIncomingFriendsTransform.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.contentFriendsTransform.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.contentFriendsSections.GetComponent<RectTransform>());

        // Vector2.zero stands in for the scroll argument. The call fills in the next batch if the
        // new last item is already visible.
        this.ContinueToPopulateIncomingFriends(Vector2.zero);
    }


    /// <summary>
    /// Coroutine that moves an accepted request's item into the friends section. The same
    /// GameObject is reparented instead of a new item being created, and only when its sorted
    /// position falls inside, or right after, the range already shown.
    /// </summary>
    public IEnumerator RefreshContentFriendsOnAcceptFriend(GameObject activeFriendOptionsGameObject, LobbyData activeFriendOptions, bool isNewFriend)
    {
        this.sortedFriends = this.SortFriends(this.myProfile, false);
        this.sortedIncomingFriends = this.SortIncomingFriends(this.myProfile);

        GameObject newFriendGameObject = activeFriendOptionsGameObject;

        // Waits one second when this accept leaves no pending requests and exactly one friend;
        // otherwise the wait is zero seconds.
        int wait = 0;
        if(this.myProfile.DropChanceTable.Requests.Count == 0 && this.myProfile.DropChanceTable.Friends.Count == 1)
        {
            wait = 1;
        }

        yield return new WaitForSeconds(wait);

        this.contentFriendsTitle.SetActive(true);

        this.contentFriendsTransform.gameObject.SetActive(true);

        if (isNewFriend)
        {
            // The position is computed against the full Friends list with the same ordering as
            // SortFriends, even while a search filter is active.
            int newSiblingIndex = this.GetSiblingIndexInSortedFriendsList(this.myProfile, activeFriendOptions);

            // Example: with items 0 to 10 created, a friend sorting at 3 is inserted at sibling 3,
            // and one sorting at 11 is appended. One sorting at 14 is destroyed;
            // PopulateMoreFriends creates it later from sortedFriends.
            if (newSiblingIndex <= this.lastPopulatedSortedFriendIndex + 1)
            {
                //only add the friend if it belongs among the friends that were already populated

                newFriendGameObject.transform.SetParent(this.contentFriendsTransform);

                this.SetSiblingIndexInSortedFriendsList(this.myProfile, activeFriendOptions, newFriendGameObject);

                // Only an append extends the created range, so only then do the last index and
                // last GameObject move.
                if (newSiblingIndex == this.lastPopulatedSortedFriendIndex + 1)
                {
                    this.lastPopulatedSortedFriendIndex = newSiblingIndex;

                    this.lastPopulatedSortedFriendGameObject = newFriendGameObject;
                }
            }
            else
            {
                DestroyImmediate(newFriendGameObject);
            }
        }
        else
        {
            // An item that is not a new friend is not kept here.
            DestroyImmediate(newFriendGameObject);
        }

        if (this.myProfile.DropChanceTable.Requests.Count == 0)
        {
            this.contentIncomingFriendsTitle.SetActive(false);
            this.contentIncomingFriendsTransform.gameObject.SetActive(false);
        }
        else
        {
            this.lastPopulatedSortedIncomingFriendGameObject = this.contentIncomingFriendsTransform.GetChild(this.contentIncomingFriendsTransform.childCount - 1).gameObject;
            this.lastPopulatedSortedIncomingFriendsIndex = this.lastPopulatedSortedIncomingFriendGameObject.transform.GetSiblingIndex();
        }

        // Updates the friend count shown in the avatar header after the lists change.
        this.profileItem2.avatarHeader.UpdateFriendsCount();

        LayoutRebuilder.ForceRebuildLayoutImmediate(this.contentIncomingFriendsTransform.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.contentFriendsTransform.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.contentFriendsSections.GetComponent<RectTransform>());

        this.ContinueToPopulateIncomingFriends(Vector2.zero);
    }

    /// <summary>
    /// Mirrors the reject handler for the accepted-friends section: re-sort, destroy the item, then
    /// take the new last child as the last created friend and load more if it is visible.
    /// </summary>
    public void RefreshContentFriendsOnDeleteFriend(GameObject friendItemGO)
    {
        this.sortedFriends = this.SortFriends(this.myProfile, false);

        DestroyImmediate(friendItemGO);

        if (this.myProfile.DropChanceTable.Friends.Count == 0)
        {
            this.contentFriendsTitle.SetActive(false);
            this.contentFriendsTransform.gameObject.SetActive(false);
        }
        else
        {
            // Relies on children staying in sorted order, so the last child's sibling index equals
            // its sorted index.
            this.lastPopulatedSortedFriendGameObject = this.contentFriendsTransform.GetChild(this.contentFriendsTransform.childCount - 1).gameObject;
            this.lastPopulatedSortedFriendIndex = this.lastPopulatedSortedFriendGameObject.transform.GetSiblingIndex();
        }

        this.profileItem2.avatarHeader.UpdateFriendsCount();

        LayoutRebuilder.ForceRebuildLayoutImmediate(this.contentIncomingFriendsTransform.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.contentFriendsTransform.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.contentFriendsSections.GetComponent<RectTransform>());

        this.ContinueToPopulateFriends(Vector2.zero);
    }

    /// <summary>
    /// The guard compares a last index with a count, so it still passes when the final friend is
    /// already created. PopulateMoreFriends then finds no index to add and only rebuilds layouts
    /// before clearing the busy flag.
    /// </summary>
    public void ContinueToPopulateFriends(Vector2 scrollPosition)
    {
        if (this.lastPopulatedSortedFriendIndex < this.numberOfFriends)
            if (this.isPopulatingMoreFriends == false)
                if (this.lastPopulatedSortedFriendGameObject != null)
                    if (this.lastPopulatedSortedFriendGameObject.GetComponent<ContentFriendItem>().isVisible)
                    {
                        this.isPopulatingMoreFriends = true;
                        this.StartCoroutine(this.PopulateMoreFriends());
                    }
    }

    /// <summary>
    /// Full rebuild of the page; later handlers depend on the state it stores. The two-argument
    /// call in OnFriendsDataUpdateSuccess resolves to this overload, not the private one, because
    /// this one needs no default parameter.
    /// </summary>
    public void PopulateContentFriends(LobbyData myProfile, ProfileItem2 profileItem2)
    {
        this.ClearFriends();

        this.myProfile = myProfile;

        this.profileItem2 = profileItem2;

        // Resets the scroll view to its top before new content is added. The scroll listeners
        // added here are removed only by OnDisable.
        this.friendsScrollView.GetComponent<ScrollRect>().verticalNormalizedPosition = 1.0f;
        this.friendsScrollView.GetComponent<ScrollRect>().onValueChanged.AddListener(this.ContinueToPopulateIncomingFriends);
        this.friendsScrollView.GetComponent<ScrollRect>().onValueChanged.AddListener(this.ContinueToPopulateFriends);

        this.friendsViewportUpDownMargins = profileItem2.CalculateViewportUpDownMargins(this.friendsScrollView);

        profileItem2.PopulateHeaderContent(myProfile);

        // The Friends+ offer is shown only while the account reports itself offline.
        this.friendsPlus.SetActive(Account.Current.IsOffline());
        this.friendsOutOfDate.SetActive(myProfile.DropChanceTable.NeedsToRefreshProfileFriends());

        // Incoming requests are built before friends, and gifts and cards after both. The three
        // rebuilds at the end run innermost container first, so the sections container measures
        // final child sizes.
        this.PopulateContentFriendSections(myProfile, profileItem2);

        this.PopulateContentFriends(myProfile, profileItem2, false);

        this.UpdateIncommingGifts(myProfile);

        this.UpdateReceivedGifts(myProfile);

        this.PopulateCardsOnFriends(myProfile, profileItem2);

        LayoutRebuilder.ForceRebuildLayoutImmediate(this.contentIncomingFriendsTransform.GetComponent<RectTransform>());

        LayoutRebuilder.ForceRebuildLayoutImmediate(this.contentFriendsTransform.GetComponent<RectTransform>());

        LayoutRebuilder.ForceRebuildLayoutImmediate(this.contentFriendsSections.GetComponent<RectTransform>());
    }

    /// <summary>
    /// Marks a page as in flight before sending it, so the polling loop in RequestFriendsDataUpdate
    /// waits until a handler changes the status.
    /// </summary>
    private void UpdateMyProfileFriendsData(JSONArray friendsPlatformMeta, bool isLastPage)
    {
        this.refreshBackendDataStatus = 1;

        BackendOperationsManager.Instance.RequestUpdateUserPublicProfileFriends(friendsPlatformMeta, isLastPage, onBackendUpdateFriendsDataSuccess, onBackendUpdateFriendsDataException);
    }

    /// <summary>
    /// Coroutine that sends the friend list in pages of GetFubsValue entries and waits for each
    /// reply before sending the next. It stops early when a reply sets the status to 3. With no
    /// friends the loop never runs and the success popup appears at once.
    /// </summary>
    private IEnumerator RequestFriendsDataUpdate()
    {
        FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.socFeatrs.ToString(), DiagnosticEvent.profUpdFriends.ToString(), "");

        CommonUserInterface.Instance.ShowConnectingAnimationWithProgress(96);

        /// Clear Receivedfriend list
        ///

        Account.Current.CurrentSession.DropChanceTable.PendingFriendsJson = new JSONArray();

        // Each pass covers one page: i is the first friend index and the page spans GetFubsValue
        // entries.
        for (int i = 0; i < Account.Current.CurrentSession.DropChanceTable.Friends.Count; i = i + GameBalanceConfig.Instance.GetFubsValue())
        {
            JSONArray friendsPlatformMeta = new JSONArray();

            SceneLobbyManager2.doNotUpdatePercent = true;

            // Progress is the share of friends covered after this page, capped at 1. With 25
            // friends and pages of 10 it reads 40%, 80%, then 30/25 capped to 100%.
            float percent = (float)(i + GameBalanceConfig.Instance.GetFubsValue()) / (float)Account.Current.CurrentSession.DropChanceTable.Friends.Count;
            if(percent > 1.0f)
            {
                percent = 1.0f;
            }

            CommonUserInterface.Instance.UpdateConnectionAnimationProgress((percent * 100.0f).ToString("0") + "%");

            // Collects the non-empty AcceptTitle of each non-null friend in the page. The index
            // check guards the final, shorter page.
            for (int j = i; j < i + GameBalanceConfig.Instance.GetFubsValue(); j++)
            {
                if (j < Account.Current.CurrentSession.DropChanceTable.Friends.Count)
                {
                    if (Account.Current.CurrentSession.DropChanceTable.Friends[j] != null)
                    {
                        if (Account.Current.CurrentSession.DropChanceTable.Friends[j].AcceptTitle.Length > 0)
                        {
                            friendsPlatformMeta.Add(Account.Current.CurrentSession.DropChanceTable.Friends[j].AcceptTitle);
                        }
                    }
                }
            }

            // A page with no titles sends nothing and the loop moves on to the next page.
            if (friendsPlatformMeta.Count > 0)
            {
                // isLastPage is true for the page that reaches the end. With 25 friends and pages
                // of 10 it is true only for the page starting at 20.
                this.UpdateMyProfileFriendsData(friendsPlatformMeta, (i + GameBalanceConfig.Instance.GetFubsValue() >= Account.Current.CurrentSession.DropChanceTable.Friends.Count));
            }
            else
            {
                continue;
            }

            // Polls every quarter second until a handler moves the status out of 1.
            while (this.refreshBackendDataStatus == 1)
            {
                yield return new WaitForSeconds(0.25f);

                continue;
            }

            // Status 3 ends the whole update. The exception handler has already shown an error
            // popup, so only pending friends gathered so far are applied here.
            if (this.refreshBackendDataStatus == 3)
            {
                this.refreshBackendDataStatus = 0;

                CommonUserInterface.Instance.HideConnectingAnimation();

                SceneLobbyManager2.doNotUpdatePercent = false;

                if (Account.Current.CurrentSession.DropChanceTable.PendingFriendsJson.Count > 0)
                {
                    this.ApplyFriendsDataUpdate();
                }

                yield break;
            }
            else
            {
                // Any other status is taken as success: it resets to idle so the next page can be
                // sent.
                this.refreshBackendDataStatus = 0;

                continue;
            }
        }

        // Both popup buttons apply the pending friends and rebuild the page.
        CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"),
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("friendsoutofdatesuccess"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("continue"), this.ApplyFriendsDataUpdate, this.ApplyFriendsDataUpdate, ViewId.popupEnergyHint, 0.25f);

        // Clears the forced-update flag before the out-of-date panel is re-evaluated on the next
        // line.
        Account.Current.CurrentSession.DropChanceTable.shouldForceFriendsUpdate = false;

        this.friendsOutOfDate.SetActive(Account.Current.CurrentSession.DropChanceTable.NeedsToRefreshProfileFriends());

        CommonUserInterface.Instance.HideConnectingAnimation();

        SceneLobbyManager2.doNotUpdatePercent = false;

        yield return null;
    }

    /// <summary>
    /// Creates the next batch of incoming request items after the last created one, then clears the
    /// busy flag one frame later.
    /// </summary>
    private IEnumerator PopulateMoreIncomingFriends()
    {
        for (int i = this.lastPopulatedSortedIncomingFriendsIndex + 1; i < this.sortedIncomingFriends.Count; i++)
        {
            // The batch stops on the first index that is a multiple of five or on the list's final
            // index. That item is still created before the break.
            if (i % this.numberOfFriendsToPopulatePerSwipe == 0 || i == this.sortedIncomingFriends.Count - 1)
            {
                this.PopulatePersonalSortedFriend(this.myProfile, this.profileItem2, i);

                break;
            }

            this.PopulatePersonalSortedFriend(this.myProfile, this.profileItem2, i);
        }

        // Rebuilds the friends and sections layouts after the batch is added.
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.contentFriendsTransform.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.contentFriendsSections.GetComponent<RectTransform>());

        yield return null;

        this.isPopulatingMoreIncommingFriends = false;
    }

    /// <summary>
    /// Same batching as PopulateMoreIncomingFriends, applied to sortedFriends. Because
    /// sortedFriends may hold search results, scrolling keeps loading the filtered list.
    /// </summary>
    private IEnumerator PopulateMoreFriends()
    {
        for (int i = this.lastPopulatedSortedFriendIndex + 1; i < this.sortedFriends.Count; i++)
        {
            if (i % this.numberOfFriendsToPopulatePerSwipe == 0 || i == this.sortedFriends.Count - 1)
            {
                this.PopulateOthersSortedFriend(this.myProfile, this.profileItem2, i);

                break;
            }

            this.PopulateOthersSortedFriend(this.myProfile, this.profileItem2, i);
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(this.contentFriendsTransform.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.contentFriendsSections.GetComponent<RectTransform>());

        yield return null;

        this.isPopulatingMoreFriends = false;
    }

    /// <summary>
    /// Incoming requests are ordered by Compatibility, highest first.
    /// </summary>
    private List<LobbyData> SortIncomingFriends(LobbyData myProfile)
    {
        List<LobbyData> sortedList = myProfile.DropChanceTable.Requests.OrderByDescending(f => f.Compatibility).ToList();

        return sortedList;
    }

    /// <summary>
    /// The filtered path sorts searchList instead of the full Friends list; both use the same
    /// ordering.
    /// </summary>
    private List<LobbyData> SortFriends(LobbyData myProfile, bool isFilteringActive = false)
    {
        List<LobbyData> friendsToSort;

        if (isFilteringActive)
        {
            friendsToSort = myProfile.DropChanceTable.searchList;
        }
        else
        {
            friendsToSort = myProfile.DropChanceTable.Friends;
        }

        // Favourite friends come first, because true sorts before false in descending order,
        // then friends by Compatibility, highest first. LINQ ordering is stable, so ties keep list
        // order and agree with GetSiblingIndexInSortedFriendsList.
        List<LobbyData> sortedList = friendsToSort.OrderByDescending(f => myProfile.DropChanceTable.IsFavorite(f)).ThenByDescending(f => f.Compatibility).ToList();

        return sortedList;
    }

    /// <summary>
    /// Returns the friend's position in the sorted full Friends list, matched with ==, or -1 when
    /// FindIndex finds no match.
    /// </summary>
    public int GetSiblingIndexInSortedFriendsList(LobbyData myProfile, LobbyData friend)
    {
        int index = myProfile.DropChanceTable.Friends.OrderByDescending(f => myProfile.DropChanceTable.IsFavorite(f)).ThenByDescending(f => f.Compatibility).ToList().FindIndex(item => item == friend);

        return index;
    }

    /// <summary>
    /// Moves the item to the friend's sorted position and rebuilds all three layouts so the new
    /// order is measured at once.
    /// </summary>
    public void SetSiblingIndexInSortedFriendsList(LobbyData myProfile, LobbyData friend, GameObject friendGameObject)
    {
        int index = this.GetSiblingIndexInSortedFriendsList(myProfile, friend);

        friendGameObject.transform.SetSiblingIndex(index);

        LayoutRebuilder.ForceRebuildLayoutImmediate(this.contentIncomingFriendsTransform.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.contentFriendsTransform.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.contentFriendsSections.GetComponent<RectTransform>());
    }

    /// <summary>
    /// Fills the friends section from index 0. It does not clear the container, so callers destroy
    /// old items first. When the list is empty no item is created and section visibility is left as
    /// it was.
    /// </summary>
    private int PopulateContentFriends(LobbyData myProfile, ProfileItem2 profileItem2, bool isFilteringActive = false)
    {
        // Sorting reads the stored profile field; the myProfile parameter is only passed on to
        // each item.
        this.sortedFriends = this.SortFriends(this.myProfile, isFilteringActive);

        this.numberOfFriends = this.sortedFriends.Count;

        if (this.numberOfFriends > 0)
        {
            this.contentFriendsTitle.SetActive(true);

            this.contentFriendsTransform.gameObject.SetActive(true);

            for (int i = 0; i < this.sortedFriends.Count; i++)
            {
                // Creates the item at index 10 before stopping, which leaves 11 items.
                // PopulateMoreFriends resumes at 11.
                if (i == this.maxSortedFriendsNumberToRender)
                {
                    this.PopulateOthersSortedFriend(myProfile, profileItem2, i);

                    break;
                }

                this.PopulateOthersSortedFriend(myProfile, profileItem2, i);
            }
        }

        return this.numberOfFriends;
    }

    /// <summary>
    /// Creates one friend item under the friends container and records it as the last created
    /// friend. Each button delegate captures this call's friend and GameObject, so every item opens
    /// its own entry.
    /// </summary>
    private GameObject PopulateOthersSortedFriend(LobbyData myProfile, ProfileItem2 profileItem2, int sortedFriendsIndex)
    {
        LobbyData sortedFriend = this.sortedFriends[sortedFriendsIndex];

        //add friend item gameobject

        GameObject friendGO = Instantiate(this.friendItem, this.contentFriendsTransform);

        // Passes the viewport margins stored by the public PopulateContentFriends along with the
        // friend's data.
        friendGO.GetComponent<ContentFriendItem>().SetContent(myProfile, sortedFriend, this.friendsViewportUpDownMargins);

        /// Add button

        friendGO.GetComponent<ContentFriendItem>().showFriendRequestOptionsButton.onClick.AddListener(delegate { profileItem2.ShowFriendOptions(sortedFriend, friendGO); });

        friendGO.GetComponent<ContentFriendItem>().openCustomProfileButton.onClick.AddListener(delegate { profileItem2.OpenCustomProfileFromFriends(sortedFriend); });

        this.lastPopulatedSortedFriendIndex = sortedFriendsIndex;

        this.lastPopulatedSortedFriendGameObject = friendGO;

        return friendGO;
    }

    /// <summary>
    /// Same as PopulateOthersSortedFriend, but for the incoming-requests list and container, and it
    /// updates the incoming last index and GameObject.
    /// </summary>
    private GameObject PopulatePersonalSortedFriend(LobbyData myProfile, ProfileItem2 profileItem2, int sortedIncomingFriendsIndex)
    {
        LobbyData sortedIncomingFriend = this.sortedIncomingFriends[sortedIncomingFriendsIndex];

        GameObject incomingFriendGO = Instantiate(this.friendItem, this.contentIncomingFriendsTransform);

        incomingFriendGO.GetComponent<ContentFriendItem>().SetContent(myProfile, sortedIncomingFriend, this.friendsViewportUpDownMargins);

        /// Add button

        incomingFriendGO.GetComponent<ContentFriendItem>().showFriendRequestOptionsButton.onClick.AddListener(delegate { profileItem2.ShowFriendOptions(sortedIncomingFriend, incomingFriendGO); });

        incomingFriendGO.GetComponent<ContentFriendItem>().openCustomProfileButton.onClick.AddListener(delegate { profileItem2.OpenCustomProfileFromFriends(sortedIncomingFriend); });

        this.lastPopulatedSortedIncomingFriendsIndex = sortedIncomingFriendsIndex;

        this.lastPopulatedSortedIncomingFriendGameObject = incomingFriendGO;

        return incomingFriendGO;
    }

    /// <summary>
    /// Builds the first batch of incoming request items, at most 11, and stores the request count
    /// that later batches compare against.
    /// </summary>
    private void PopulateContentFriendSections(LobbyData myProfile, ProfileItem2 profileItem2)
    {
        this.sortedIncomingFriends = this.SortIncomingFriends(myProfile);

        this.numberOfIncomingFriends = this.sortedIncomingFriends.Count;

        if (this.numberOfIncomingFriends > 0)
        {
            this.contentIncomingFriendsTitle.SetActive(true);

            this.contentIncomingFriendsTransform.gameObject.SetActive(true);

            for (int i = 0; i < this.sortedIncomingFriends.Count; i++)
            {
                if (i == this.maxSortedFriendsNumberToRender)
                {
                    this.PopulatePersonalSortedFriend(myProfile, profileItem2, i);

                    break;
                }

                this.PopulatePersonalSortedFriend(myProfile, profileItem2, i);
            }
        }
    }

    /// <summary>
    /// Shows the incoming-gifts block only when CountGiftsReceived is above zero, with that count
    /// as its text.
    /// </summary>
    public void UpdateIncommingGifts(LobbyData myProfile)
    {
        int numberOfAcceptedFriendsWithGifts = myProfile.DropChanceTable.CountGiftsReceived();

        if (numberOfAcceptedFriendsWithGifts > 0)
        {
            this.titleIncommingGifts.SetActive(true);

            this.incommingGifts.SetActive(true);

            // Loads the animation frames from the profile asset's small gift sprites; OnDestroy
            // clears them again.
            this.incommingGiftsThumbAnimation.GetComponent<ImageFrameAnimation>().framesSD = AssetsManager.Instance.profileDataAsset3.smallGiftSprites.ToArray();

            this.incommingGiftsCountText.text = numberOfAcceptedFriendsWithGifts.ToString();
        }
        else
        {
            this.titleIncommingGifts.SetActive(false);

            this.incommingGifts.SetActive(false);
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(this.contentFriendsSections.GetComponent<RectTransform>());
    }

    /// <summary>
    /// Shows the received-gifts block only when CountGiftsSent is above zero, with that count as
    /// its text.
    /// </summary>
    public void UpdateReceivedGifts(LobbyData myProfile)
    {
        int numberOfAcceptedFriendMilestoneGiftsClaimedOfflineAndPurchases = myProfile.DropChanceTable.CountGiftsSent();

        if (numberOfAcceptedFriendMilestoneGiftsClaimedOfflineAndPurchases > 0)
        {
            this.titleReceivedGifts.SetActive(true);

            this.receivedGifts.SetActive(true);

            this.receivedGiftsCountText.text = numberOfAcceptedFriendMilestoneGiftsClaimedOfflineAndPurchases.ToString();
        }
        else
        {
            this.titleReceivedGifts.SetActive(false);

            this.receivedGifts.SetActive(false);
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(this.contentFriendsSections.GetComponent<RectTransform>());
    }

    /// <summary>
    /// Removes every listener from the scroll view's onValueChanged, including any added elsewhere,
    /// and unregisters the two backend handlers added in OnEnable.
    /// </summary>
    private void OnDisable()
    {
        this.friendsScrollView.GetComponent<ScrollRect>().onValueChanged.RemoveAllListeners();

        EventDispatcher.Instance.UnregisterHandler(ContentFriendsPage.onBackendUpdateFriendsDataSuccess, this.HandleUpdateFriendsDataSuccess);

        EventDispatcher.Instance.UnregisterHandler(ContentFriendsPage.onBackendUpdateFriendsDataException, this.HandleUpdateFriendsDataException);
    }

    /// <summary>
    /// Drops sprite and frame references when the page is destroyed. Any exception is logged and
    /// not rethrown.
    /// </summary>
    private void OnDestroy()
    {
        try
        {
            if (this.incommingGiftsThumbAnimation != null)
            {
                this.incommingGiftsThumbAnimation.sprite = null;

                if (this.incommingGiftsThumbAnimation.GetComponent<ImageFrameAnimation>() != null)
                {
                    this.incommingGiftsThumbAnimation.GetComponent<ImageFrameAnimation>().framesSD = null;
                }
            }
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
    }

    /// <summary>
    /// Rebuilds the card grid from CollectActiveIds. Unless the shared expand flag is set, only the
    /// first maxShownItems cards are created and the expand button loads the rest. Once set, the
    /// flag stays true in this code, so later rebuilds show every card.
    /// </summary>
    public void PopulateCardsOnFriends(LobbyData myProfile, ProfileItem2 profileItem2)
    {
        Vector2 friendsViewportUpDownMargins = profileItem2.CalculateViewportUpDownMargins(this.friendsScrollView);

        /// Clear hidden cards
        ///

        this.cardsHidden.SetActive(false);

        /// Clear cards on populate
        ///

        Transform cardsParent = this.cards.transform;

        // Card items are destroyed immediately so the childCount loop ends.
        while (cardsParent.childCount > 0)
        {
            DestroyImmediate(cardsParent.GetChild(0).gameObject);
        }

        List<int> unlockedCards = myProfile.CollectActiveIds();

        if (unlockedCards.Count > 0)
        {
            this.titleCards.SetActive(true);

            this.cards.SetActive(true);

            for (int i = 0; i < unlockedCards.Count; i++)
            {
                // With 9 ids and a maxShownItems of 6, cards 0 to 5 are created and the loop stops
                // at 6. The note then appears and the button is wired to ExpandMoreCards.
                if (i == profileItem2.maxShownItems && ProfileItem2.expandCollectedCardsByDefault == false)
                {
                    this.cardsHidden.SetActive(true);

                    string cardsHiddenTextString = profileItem2.GetCollectedCardsNoteText();

                    this.cardsHiddenText.SetText(cardsHiddenTextString, true);

                    // The note text is set through SetText and again through the text property.
                    this.cardsHiddenText.text = cardsHiddenTextString;

                    this.cardsExpandButton.GetComponent<AnimationPress>().enabled = true;
                    this.cardsExpandButton.GetComponent<Button>().enabled = true;

                    this.cardsExpandButton.onClick.RemoveAllListeners();
                    this.cardsExpandButton.onClick.AddListener(delegate { this.ExpandMoreCards(myProfile); });

                    break;
                }

                int id = unlockedCards[i];

                GameObject newCardItem = Instantiate(this.cardItem, cardsParent);

                newCardItem.GetComponent<ContentCardItem>().SetContent(id, false, friendsViewportUpDownMargins, false, false);

                /// Add button

                newCardItem.GetComponent<ContentCardItem>().onCardPressButton.onClick.AddListener(delegate { profileItem2.OnCardClickFromFriends(id); });
            }

            // When already expanded, every card is created. The note is still shown for a long
            // list, but its button is left inactive with no listener.
            if (unlockedCards.Count >= profileItem2.maxShownItems && ProfileItem2.expandCollectedCardsByDefault == true)
            {
                this.cardsHidden.SetActive(true);

                string cardsHiddenTextString = profileItem2.GetCollectedCardsNoteText();

                this.cardsHiddenText.SetText(cardsHiddenTextString, true);

                this.cardsHiddenText.text = cardsHiddenTextString;

                this.cardsExpandButton.onClick.RemoveAllListeners();

                this.cardsExpandButton.GetComponent<AnimationPress>().enabled = false;
                this.cardsExpandButton.GetComponent<Button>().enabled = false;
            }

            LayoutRebuilder.ForceRebuildLayoutImmediate(this.cards.GetComponent<RectTransform>());

            LayoutRebuilder.ForceRebuildLayoutImmediate(this.contentFriendsSections.GetComponent<RectTransform>());
        }
        else
        {
            this.titleCards.SetActive(false);

            this.cards.SetActive(false);

            LayoutRebuilder.ForceRebuildLayoutImmediate(this.contentFriendsSections.GetComponent<RectTransform>());
        }
    }

    /// <summary>
    /// Sets the shared expand flag, appends the cards from maxShownItems onward after those already
    /// created, then disables the expand button.
    /// </summary>
    private void ExpandMoreCards(LobbyData myProfile)
    {
        ProfileItem2.expandCollectedCardsByDefault = true;

        Vector2 friendsViewportUpDownMargins = this.profileItem2.CalculateViewportUpDownMargins(this.friendsScrollView);

        Transform cardsParent = this.cards.transform;

        List<int> unlockedCards = myProfile.CollectActiveIds();

        // Starts at maxShownItems because PopulateCardsOnFriends already created the cards before
        // it.
        for (int i = this.profileItem2.maxShownItems; i < unlockedCards.Count; i++)
        {
            int id = unlockedCards[i];

            GameObject newCardItem = Instantiate(this.cardItem, cardsParent);

            newCardItem.GetComponent<ContentCardItem>().SetContent(id, myProfile.IsLoaded, friendsViewportUpDownMargins, false, false);

            /// Add button

            newCardItem.GetComponent<ContentCardItem>().onCardPressButton.onClick.AddListener(delegate { this.profileItem2.OnCardClickFromFriends(id); });
        }

        this.cardsExpandButton.onClick.RemoveAllListeners();
        this.cardsExpandButton.GetComponent<AnimationPress>().enabled = false;
        this.cardsExpandButton.GetComponent<Button>().enabled = false;


        LayoutRebuilder.ForceRebuildLayoutImmediate(this.cards.GetComponent<RectTransform>());

        LayoutRebuilder.ForceRebuildLayoutImmediate(this.contentFriendsSections.GetComponent<RectTransform>());
    }

    /// <summary>
    /// Empties the incoming, friends and card containers before a full rebuild; each loop uses
    /// DestroyImmediate so childCount drops.
    /// </summary>
    private void ClearFriends()
    {
        while (this.contentIncomingFriendsTransform.childCount > 0)
        {
            DestroyImmediate(this.contentIncomingFriendsTransform.GetChild(0).gameObject);
        }

        while (this.contentFriendsTransform.childCount > 0)
        {
            DestroyImmediate(this.contentFriendsTransform.GetChild(0).gameObject);
        }

        while (this.cards.transform.childCount > 0)
        {
            DestroyImmediate(this.cards.transform.GetChild(0).gameObject);
        }
    }

    /// <summary>
    /// Runs a full rebuild with the stored profile, which re-sorts both lists from current data.
    /// </summary>
    public void OnFriendsDataUpdateSuccess()
    {
        this.PopulateContentFriends(this.myProfile, this.profileItem2);
    }

    /// <summary>
    /// Loads pending friends into the session, then rebuilds the page from the stored profile.
    /// </summary>
    private void ApplyFriendsDataUpdate()
    {
        Account.Current.CurrentSession.DropChanceTable.LoadPendingFriends();

        this.OnFriendsDataUpdateSuccess();
    }

    /// <summary>
    /// Registers the backend result handlers while the page is active; OnDisable unregisters them.
    /// </summary>
    private void OnEnable()
    {
        EventDispatcher.Instance.RegisterListener(ContentFriendsPage.onBackendUpdateFriendsDataSuccess, this.HandleUpdateFriendsDataSuccess);

        EventDispatcher.Instance.RegisterListener(ContentFriendsPage.onBackendUpdateFriendsDataException, this.HandleUpdateFriendsDataException);
    }

    /// <summary>
    /// Starts the paged friends update; any exception raised while starting it is logged.
    /// </summary>
    private void YesButtonUpdateFriendsData()
    {
        try
        {
            this.StartCoroutine(this.RequestFriendsDataUpdate());
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
    }

    private void NoButtonUpdateFriendsData()
    {
    }

    /// <summary>
    /// Moves the status from 1 to 2, which lets the polling loop send the next page.
    /// </summary>
    private void HandleUpdateFriendsDataSuccess()
    {
        this.refreshBackendDataStatus = 2;
    }

    /// <summary>
    /// Hides the progress animation and shows the backend error popup before setting the status to
    /// 3. The polling loop then stops the update without the success popup.
    /// </summary>
    private void HandleUpdateFriendsDataException()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();

        SceneLobbyManager2.doNotUpdatePercent = false;

        CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"),
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("app42error"),
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupBackendError, 0.0f, 28);

        this.refreshBackendDataStatus = 3;
    }
}
