// Area G: social profile (friends inbox, badges, lobby top matches), driven through the game's own code.
using System;
using System.Collections.Generic;
using System.Text;
using SimpleJSON;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class AreaGTests
{
    /// <summary>
    /// Each test calls this first, so it runs in a new host process on its own new data directory
    /// named from "area-g".
    /// </summary>
    static void Fresh() => HostRun.NewProcess(HostRun.NewDataDir("area-g"));

    /// <summary>
    /// The profile's "nick" and "msg64" fields are given as UTF-8 text in Base64; for example, "hi"
    /// is written as "aGk=".
    /// </summary>
    static string B64(string s) => Convert.ToBase64String(Encoding.UTF8.GetBytes(s));

    // A session profile whose friends block ("fdata") holds one request, one gift, one message and two friends.
    static LobbyData LoadSession(string ffav = "[\"f2\",\"x9\",\"f2\"]", int active = 1)
    {
        // The default favourites list "f2" twice plus "x9", who is not a friend, so the filtering
        // can be checked. `active` is written into "fdiood" as 1 or 0.
        string json = "{\"rand\":0,\"alvl\":[],\"fdata\":{\"fdiood\":" + active + ","
            + "\"bdid\":{\"freq\":[{\"suid\":\"r1\",\"nick\":\"" + B64("Rae") + "\"}],"
            + "\"gfts\":[{\"suid\":\"g1\",\"gft\":{\"type\":0,\"h\":5,\"c\":7,\"msg64\":\"" + B64("hi") + "\"}}],"
            + "\"msgs\":[{\"suid\":\"m1\"}]},"
            + "\"fdid\":{\"frds\":[{\"suid\":\"f1\"},{\"suid\":\"f2\"}],\"ffav\":" + ffav + ",\"gfts\":[]}}}";
        var me = new LobbyData();
        me.ParseProfile((JSONObject)JSON.Parse(json));
        return me;
    }

    /// <summary>
    /// A bare profile whose AcceptTitle carries the id; the inbox's lookups match it against the
    /// "suid" values parsed from the profile.
    /// </summary>
    static LobbyData Person(string id)
    {
        var p = new LobbyData();
        p.AcceptTitle = id;
        return p;
    }

    [Fact]
    public void TheProfileReplyFillsTheFriendsInbox()
    {
        Fresh();
        LobbyData me = LoadSession();
        SocialInbox inbox = me.DropChanceTable;

        Assert.Equal("Rae", Assert.Single(inbox.Requests).Nickname);
        LobbyData gift = Assert.Single(inbox.GiftsReceived);
        // The gift record: type 0 (currency), 5 hard currency, card 7, message "hi".
        Assert.Equal(0, gift.Gift.Id);
        Assert.Equal(5, gift.Gift.Version);
        Assert.Equal(7, gift.Gift.Index);
        Assert.Equal("hi", gift.Gift.Label);
        Assert.Single(inbox.Messages);
        Assert.Equal(2, inbox.Friends.Count);
        // Favourites keep friends only, once each.
        Assert.Equal(new List<string> { "f2" }, inbox.FavoriteIds);
        Assert.True(inbox.IsActive);
        // Two slots while the friends block is active; the inactive case below gets 1.
        Assert.Equal(2, me.GetActiveSlot());
        // One request, one gift and one message make 3; friends are not counted.
        Assert.Equal(3, inbox.CountTotalPending());
    }

    [Fact]
    public void AnInactiveFriendsBlockHidesTheFriendsAndFallsBackToOneSlot()
    {
        Fresh();
        LobbyData me = LoadSession(active: 0);
        Assert.False(me.DropChanceTable.IsActive);
        Assert.False(me.DropChanceTable.CanShowFriends());
        Assert.Equal(1, me.GetActiveSlot());
    }

    [Fact]
    public void AcceptingARequestMakesAFriendOnceAndEmptyIdsNeverMatch()
    {
        Fresh();
        SocialInbox inbox = LoadSession().DropChanceTable;

        Assert.True(inbox.HasRequest(Person("r1")));
        Assert.True(inbox.AcceptRequest(Person("r1")));
        Assert.Empty(inbox.Requests);
        Assert.True(inbox.HasFriend("r1"));
        // 3 is f1 and f2 from the profile plus r1.
        Assert.Equal(3, inbox.CountFriends());

        // A request from someone who is already a friend is dropped without a second friend entry.
        inbox.Requests.Add(Person("f1"));
        // Returns false because f1 is already a friend, yet the request is still removed, as the
        // next assert shows.
        Assert.False(inbox.AcceptRequest(Person("f1")));
        Assert.Empty(inbox.Requests);
        Assert.Equal(3, inbox.CountFriends());

        // A request with an empty id sits in the list but never matches, and neither does an empty
        // friend id.
        inbox.Requests.Add(Person(""));
        Assert.False(inbox.HasRequest(Person("")));
        Assert.False(inbox.HasFriend(""));
    }

    [Fact]
    public void FavouritesMarkTheOwnerOnlyWhenTheyChangeAndGoWithTheFriend()
    {
        Fresh();
        LobbyData me = LoadSession();
        SocialInbox inbox = me.DropChanceTable;
        // Cleared so the next asserts see only the flag set by AddFavorite.
        me.IsDirty = false;

        // f2 is already a favourite, so adding it again changes nothing and leaves the owner
        // clean.
        inbox.AddFavorite(Person("f2"));
        Assert.False(me.IsDirty);
        inbox.AddFavorite(Person("f1"));
        Assert.True(me.IsDirty);
        Assert.True(me.FavoriteModeEnabled);
        Assert.True(inbox.IsFavorite(Person("f1")));

        // Unfriending drops the favourite first, then the friend.
        inbox.UnfriendUser(Person("f1"));
        Assert.False(inbox.IsFavorite(Person("f1")));
        Assert.False(inbox.HasFriend("f1"));
        // Only f2 is left of the two profile friends.
        Assert.Equal(1, inbox.CountFriends());
    }

    [Fact]
    public void RefreshedFriendsReplaceTheListOnlyWhenSomeArrived()
    {
        Fresh();
        SocialInbox inbox = LoadSession().DropChanceTable;

        // Nothing is pending yet, so the two profile friends stay.
        inbox.LoadPendingFriends();
        Assert.Equal(2, inbox.CountFriends());

        // One pending entry: loading replaces the whole list with n1 (its "lvl" becomes Level 4)
        // and empties the pending queue.
        inbox.PendingFriendsJson.Add(JSON.Parse("{\"suid\":\"n1\",\"lvl\":4}"));
        inbox.LoadPendingFriends();
        LobbyData only = Assert.Single(inbox.Friends);
        Assert.Equal("n1", only.AcceptTitle);
        Assert.Equal(4, only.Level);
        Assert.Equal(0, inbox.PendingFriendsJson.Count);
        Assert.False(inbox.NeedsToRefreshProfileFriends());
    }

    [Fact]
    public void ABadgeIsAnnouncedOnceAndNotWhenTheSessionAlreadyHoldsIt()
    {
        // The boot scene's managers (analytics, languages, assets), and the badge's art in the lobby data bundle.
        HostRun.Run(0, log =>
        {
            // A 4x4 sprite named "socialbadge3"; the notice for badge 3 must carry this exact
            // object as its icon.
            Sprite badge3 = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero, 100f);
            badge3.name = "socialbadge3";
            var lobbyAsset = ScriptableObject.CreateInstance<AssetLobbyData>();
            // One badge entry in the lobby asset, holding the sprite for badge 3.
            lobbyAsset.socialStatsBadges = new List<SocialStatBadge> { new SocialStatBadge { sprites = new List<Sprite> { badge3 } } };
            AssetsManager.Instance.lobbyDataAsset = lobbyAsset;
            Account.Current.CurrentSession = LoadSession();
            // The session already holds badge 2, so granting it below queues no notice.
            Account.Current.CurrentSession.BadgeSprites.Add("socialbadge2");
            var tracker = new BadgeProgressTracker();

            tracker.GrantSocialBadge(2);
            Assert.Equal(0, NotificationQueue.Instance.GetRemainingCount());
            // Reset so the check after granting badge 3 sees only that grant's change.
            Account.Current.CurrentSession.IsDirty = false;
            tracker.GrantSocialBadge(3);
            // A repeated grant of the same badge adds no second notice; the count stays at 1.
            tracker.GrantSocialBadge(3);
            Assert.Equal(1, NotificationQueue.Instance.GetRemainingCount());
            Assert.True(Account.Current.CurrentSession.IsDirty);
            // Badge 2 is recorded even though it was not announced, and badge 3 only once.
            Assert.Equal(new List<int> { 2, 3 }, tracker.grantedBadges);
            SpriteEntry notice = NotificationQueue.Instance.PopFirstItem();
            Assert.Equal(ProfileMessageType.profileMessageNewBadge, notice.Source);
            Assert.Same(badge3, notice.Icon);
            // The same badge announced in the server's notifications reads as the one granted here.
            NotificationQueue.Instance.LoadBadgeMessages((JSONArray)JSON.Parse("[{\"msgt\": 0, \"extd\": \"socialbadge3\"}]"));
            Assert.Equal(notice.SecondaryText, NotificationQueue.Instance.PopFirstItem().SecondaryText);
        });
    }

    /// <summary>
    /// A selector with two theme children, vacation then fantasy, added to its themes in that
    /// order.
    /// </summary>
    static LobbyTopMatchSelectorManager Selector(out LobbyTopMatchManager vacation, out LobbyTopMatchManager fantasy)
    {
        Fresh();
        var selectorGo = new GameObject("TopMatches");
        var selector = selectorGo.AddComponent<LobbyTopMatchSelectorManager>();
        vacation = Theme(selectorGo.transform, ChapterTheme.vacation, "v");
        fantasy = Theme(selectorGo.transform, ChapterTheme.fantasy, "f");
        selector.themes.Add(vacation);
        selector.themes.Add(fantasy);
        return selector;
    }

    static LobbyTopMatchManager Theme(Transform parent, ChapterTheme type, string prefix)
    {
        var go = new GameObject(type.ToString());
        go.transform.SetParent(parent);
        var theme = go.AddComponent<LobbyTopMatchManager>();
        theme.themeType = type;
        // Each theme gets left items A and B, centre item C, and right items D and E, named with
        // the prefix (for example vA to vE); these names are the PlayerPrefs keys the selector
        // writes.
        foreach (var (list, names) in new[] { (theme.left, "A,B"), (theme.center, "C"), (theme.right, "D,E") })
            foreach (string n in names.Split(','))
            {
                var item = new GameObject(prefix + n);
                item.transform.SetParent(go.transform);
                list.Add(item);
            }
        return theme;
    }

    /// <summary>
    /// SecondPart is the item's name, and RetryCount is its match score.
    /// </summary>
    static TextPair Match(string name, int percent) => new TextPair { SecondPart = name, RetryCount = percent };

    [Fact]
    public void TheLobbyShowsTheSavedThemeWithTheBestMatchOfEachPanel()
    {
        LobbyTopMatchSelectorManager selector = Selector(out LobbyTopMatchManager vacation, out LobbyTopMatchManager fantasy);

        // vB beats vA on the left; vC is already a title character, so the centre keeps its first item;
        // on the right the first of two equal scores wins.
        selector.UpdatePlayerPrefsWithTopMatchData(
            new List<TextPair> { Match("vA", 40), Match("vB", 80), Match("vC", 90), Match("vE", 30), Match("vD", 30) },
            new List<string> { "vC+1" });
        // Left: vB (80) beats vA (40), so vB is stored as 1 and vA as 0.
        Assert.Equal(1, PlayerPrefs.GetInt("vB"));
        Assert.Equal(0, PlayerPrefs.GetInt("vA"));
        // vC scores 90, but "vC+1" in the second list rules it out, so its key stays 0.
        Assert.Equal(0, PlayerPrefs.GetInt("vC"));
        // vE and vD tie at 30; vE comes first in the input, so it wins.
        Assert.Equal(1, PlayerPrefs.GetInt("vE"));

        // No "ltwt" key has been set in this test yet, and vacation is the theme shown.
        selector.UpdateThemes();
        Assert.True(vacation.gameObject.activeSelf);
        Assert.False(fantasy.gameObject.activeSelf);
        // left[1] is vB and right[1] is vE, the winners; the centre's only item, vC, stays shown.
        Assert.True(vacation.left[1].activeSelf);
        Assert.False(vacation.left[0].activeSelf);
        Assert.True(vacation.center[0].activeSelf);
        Assert.True(vacation.right[1].activeSelf);
        Assert.False(vacation.right[0].activeSelf);

        // "ltwt" holds the chosen theme as its enum's int value.
        PlayerPrefs.SetInt("ltwt", (int)ChapterTheme.fantasy);
        selector.UpdateThemes();
        Assert.True(fantasy.gameObject.activeSelf);
        Assert.False(vacation.gameObject.activeSelf);
    }

    [Fact]
    public void ALockedThemeStaysUntilUnlocked()
    {
        LobbyTopMatchSelectorManager selector = Selector(out LobbyTopMatchManager vacation, out LobbyTopMatchManager fantasy);
        selector.UpdateThemes();
        Assert.True(vacation.gameObject.activeSelf);

        // The lock is static, so the finally block releases it even if an assert fails and other
        // tests in the collection would otherwise stay locked.
        LobbyTopMatchSelectorManager.LockThemeChange();
        try
        {
            PlayerPrefs.SetInt("ltwt", (int)ChapterTheme.fantasy);
            selector.UpdateThemes();
            Assert.True(vacation.gameObject.activeSelf);
            Assert.False(fantasy.gameObject.activeSelf);
        }
        finally
        {
            LobbyTopMatchSelectorManager.UnlockThemeChange();
        }
        // Once unlocked, the fantasy value stored while locked takes effect on the next update.
        selector.UpdateThemes();
        Assert.True(fantasy.gameObject.activeSelf);
    }
}
