// The social profile's jobs reach their results on content (JSON bundles in a CDN folder, a server data file),
// from the host's start, with the scene content of tests/ProfileScene.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("Engine")]
public class ProfileTests
{
    static SaveSlotData AnthologyOne() => Account.Current.FindAnthologyState(1);

    static string Decoded(SimpleJSON.JSONNode base64) => System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(base64));

    [Fact]
    public void TheOwnProfileOpensOnceAChapterIsFinishedShowsThePlayersDataAndUploadsAnEditedNickname()
    {
        using Cdn cdn = ProfileScene.Content();
        string dir = ProfileScene.AccountWithAFinishedChapter(), picture = null;
        string uid = ProfileScene.EditProfile(dir, profile =>
        {
            Assert.Equal(ProfileItem2.PageType.MyProfile, profile.activePageType);
            Assert.Equal("1", profile.totalChapters.text);
            Assert.Equal("<" + HostRun.Text("profilenametitleshort") + ">", profile.avatarHeader.nickNameText.text);
            ProfileScene.TypeNickname(profile, "Alice Wonder");
            Assert.Equal("Alice Wonder", profile.avatarHeader.nickNameText.text);
            // The avatar page marks the current picture; a tap on another marks it alone, and the header shows it.
            ContentGridItem[] tiles = OpenGrid(profile, "contentAvatarPage", "contentAvatarTransform");
            string[] Marked() => tiles.Where(t => ProfileScene.Get<GameObject>(t, "selectedBorder").activeSelf).Select(t => ProfileScene.Get<string>(t, "contentName")).ToArray();
            Assert.Equal(new[] { Account.Current.CurrentSession.GetDecodedAvatarIcon() }, Marked());
            ContentGridItem other = tiles.First(t => !t.isSelected);
            other.OnItemSelect();
            other.gridButton.onClick.Invoke();
            picture = ProfileScene.Get<string>(other, "contentName");
            Assert.Equal(new[] { picture }, Marked());
            profile.FadeOut(ProfileScene.Get<GameObject>(profile, "contentAvatarPage"));
            Assert.Equal(picture, profile.avatarHeader.avatarImageThumb.sprite.name);
        });
        // A clean nickname passes the profanity filter: the profile is not marked "off".
        Assert.Equal(("Alice Wonder", 0), (Decoded(ProfileScene.ServerProfile(dir, uid)["nick"]), ProfileScene.ServerProfile(dir, uid)["off"].AsInt));
        Assert.Equal(picture, Decoded(ProfileScene.ServerProfile(dir, uid)["thmstr"]));
        // The next start shows the nickname and the picture that the server gives back.
        ProfileScene.Lobby(dir, (log, lobby) =>
        {
            ContentHeader header = ProfileScene.OpenProfile(lobby).avatarHeader;
            Assert.Equal(("Alice Wonder", picture), (header.nickNameText.text, header.avatarImageThumb.sprite.name));
        });
    }

    [Fact]
    public void AFriendRequestByUidIsAcceptedByTheOtherAccountThenFavouredUnfavouredAndDeleted()
    {
        using Cdn cdn = ProfileScene.Content();
        string dir = ProfileScene.AccountWithAFinishedChapter(), bob = ProfileScene.NamedAccount(dir, "Bob"), ann = null;
        var bobsDevice = HostRun.DeviceFiles(dir);

        // Ann, on another device of the same server, asks by uid: a short one and her own are refused, Bob's is sent.
        HostRun.SwitchDevice(dir);
        ProfileScene.AccountWithAFinishedChapter(dir);
        ProfileScene.Lobby(dir, (log, lobby) =>
        {
            ProfileItem2 profile = ProfileScene.OpenProfile(lobby);
            ProfileScene.TypeNickname(profile, "Ann");
            ann = Account.Current.Email;
            Assert.Equal(HostRun.Text("socialenteruseridmalformed"), ProfileScene.RequestFriendByUid(profile, "abc123"));
            Assert.Equal(HostRun.Text("socialrequestwarnyou"), ProfileScene.RequestFriendByUid(profile, ann));
            Assert.Equal(HostRun.Text("socialrequestfriendconfirm"), ProfileScene.RequestFriendByUid(profile, bob));
        });

        // Bob finds her request on his friends page and accepts it; she is listed as his friend, favoured, unfavoured and
        // deleted through the friend's options.
        HostRun.SwitchDevice(dir, bobsDevice);
        ProfileScene.Lobby(dir, (log, lobby) =>
        {
            ProfileItem2 profile = ProfileScene.OpenProfile(lobby);
            ContentFriendsPage page = ProfileScene.OpenFriendsPage(profile);
            FriendsPopupManager options = LobbyUserInterface.Instance.friendsPopup;
            ContentFriendItem row = Assert.Single(UnityEngine.Object.FindObjectsOfType<ContentFriendItem>());
            SocialInbox inbox() => Account.Current.CurrentSession.DropChanceTable;
            Assert.Equal("Ann", Assert.Single(inbox().Requests).Nickname);
            row.showFriendRequestOptionsButton.onClick.Invoke();
            options.OnAcceptFriend();
            Engine.RunFrames(60);
            Assert.Equal("Ann", Assert.Single(inbox().Friends).Nickname);
            Assert.Empty(inbox().Requests);
            Assert.Same(row.transform.parent, ProfileScene.Get<Transform>(page, "contentFriendsTransform"));

            GameObject heart = ProfileScene.Get<GameObject>(row, "isFavoriteFriendImage");
            row.showFriendRequestOptionsButton.onClick.Invoke();
            options.OnAddToFav();
            Assert.Equal(new List<string> { ann }, inbox().FavoriteIds);
            Assert.True(heart.activeSelf);
            row.showFriendRequestOptionsButton.onClick.Invoke();
            options.OnRemoveFromFav();
            Assert.Empty(inbox().FavoriteIds);
            Assert.False(heart.activeSelf);
            Assert.Single(inbox().Friends);

            row.showFriendRequestOptionsButton.onClick.Invoke();
            options.OnDeleteFriend();
            Engine.RunFrames(60);
            Assert.Empty(inbox().Friends);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<ContentFriendItem>());
        });
    }

    // Bob's gift, opened from the incoming gifts: its popup names him, and its button goes on.
    static void BobsGift(ProfileItem2 profile)
    {
        profile.CollectIncomingGifts();
        FriendsMessagePopupManager gift = LobbyUserInterface.Instance.friendsMessagePopup;
        Assert.True(Engine.RunUntil(() => gift.gameObject.activeSelf, 60));
        Assert.Equal("Bob", gift.friendTitleText.text);
        gift.OnProceedClick();
    }

    // Bob writes to his friend Ann and gives her five of his diamonds; her friends page opens his letter in the letter popup
    // and her incoming gift in the gift popup, and both leave her inbox once read and collected.
    [Fact]
    public void ALetterAndDiamondsToAFriendWaitInTheFriendsInboxAndOpenFromHerFriendsPage()
    {
        using Cdn cdn = ProfileScene.Content();
        string dir = ProfileScene.AccountWithAFinishedChapter();
        using var server = new ServerData(dir, "{\"generalBalance\": [{\"id\": \"shamt\", \"v\": 5}], \"start\": {\"h\": 20}}");
        // Bob, her friend, writes and gives through her options on his friends page.
        ProfileScene.BobAndAnnFriends(dir, log =>
        {
            Button options() => Assert.Single(UnityEngine.Object.FindObjectsOfType<ContentFriendItem>()).showFriendRequestOptionsButton;
            options().onClick.Invoke();
            LobbyUserInterface.Instance.friendsPopup.OnSendMessage();
            Engine.RunFrames(20);
            PopupProfileMessageInput input = CommonUserInterface.Instance.popupProfileMessageInput;
            input.textInput.text = "Hello Ann";
            input.OnEndEdit();
            Engine.RunFrames(5);
            ProfileScene.Popup().buttonPositive.onClick.Invoke();
            Engine.RunFrames(60);
            options().onClick.Invoke();
            // The simple gift's button names the diamonds it costs.
            Assert.Equal(HostRun.Text("x1ht").Replace("XXX", "5" + GameConfig2.EmojiIconIndex108), LobbyUserInterface.Instance.friendsPopup.simpleGiftButtonText.text);
            LobbyUserInterface.Instance.friendsPopup.OnSendSimple();
            Engine.RunFrames(5);
            ProfileScene.Popup().buttonPositive.onClick.Invoke();
            Engine.RunFrames(60);
            Assert.Equal(15, Account.Current.FirstTypeGained.GetValue());
        });

        ProfileScene.Lobby(dir, (log, lobby) =>
        {
            ProfileItem2 profile = ProfileScene.OpenProfile(lobby);
            ContentFriendsPage page = ProfileScene.Get<ContentFriendsPage>(profile, "contentFriendsPage");
            profile.FadeIn(page.gameObject);
            FriendsLetterPopupManager letter = LobbyUserInterface.Instance.friendsLetterPopup;
            Assert.True(Engine.RunUntil(() => letter.messageText.text.Length > 0, 120));
            Assert.Equal("Hello Ann", letter.messageText.text);
            Assert.Equal("Bob", letter.friendTitleText.text);
            letter.OnProceedClick();
            Engine.RunFrames(60);
            Assert.Equal("1", ProfileScene.Get<TMPro.TextMeshProUGUI>(page, "incommingGiftsCountText").text);
            BobsGift(profile);
            Engine.RunFrames(60);
            Assert.Equal(25, Account.Current.FirstTypeGained.GetValue());
            // What was read and collected is no longer in her inbox.
            ProfileScene.OpenProfile(lobby);
            SocialInbox inbox = Account.Current.CurrentSession.DropChanceTable;
            Assert.Empty(inbox.Messages);
            Assert.Empty(inbox.GiftsReceived);
            // The letter's animated show brings its message in at once.
            letter.ShowLetterAnimatedRoutine(false, "Hello again", "Go", Account.Current.CurrentSession, null, "");
            Engine.RunFrames(1);
            Assert.Equal(("Hello again", true), (letter.messageText.text, letter.messageContainer.activeSelf));
        });
    }

    [Fact]
    public void BadgesAnnounceAndLockAnAchievementOpensItsPopupAndTheHallOfFameListsTheServersProfiles()
    {
        using Cdn cdn = ProfileScene.Content();
        string dir = ProfileScene.AccountWithAFinishedChapter();
        // Badge 9 comes with a run of one day of play, badge 0 with five diamonds' worth of shopping.
        using var server = new ServerData(dir, "{\"generalBalance\": [{\"id\": \"sbdg9\", \"v\": 1}, {\"id\": \"sbdg0\", \"v\": 5}]}");
        string cleo = ProfileScene.NamedAccount(dir, "Cleo"), dan = null;
        var cleosDevice = HostRun.DeviceFiles(dir);
        // Dan, who has finished two chapters, and Cleo become friends.
        HostRun.SwitchDevice(dir);
        HostRun.SavedAccount(dir, account => { account.AddUnlockedId((int)StoryFilter.newFilterSupernatural); account.GetStorySave2(10, 0).State.Flags = 3; });
        ProfileScene.Lobby(dir, (log, lobby) =>
        {
            ProfileItem2 profile = ProfileScene.OpenProfile(lobby);
            ProfileScene.TypeNickname(profile, "Dan");
            dan = Account.Current.Email;
            ProfileScene.RequestFriendByUid(profile, cleo);
        });
        HostRun.SwitchDevice(dir, cleosDevice);
        ProfileScene.Lobby(dir, (log, lobby) => ProfileScene.RequestFriendByUid(ProfileScene.OpenProfile(lobby), dan));
        HostRun.SwitchDevice(dir);
        ProfileScene.AccountWithAFinishedChapter(dir);
        ProfileScene.Lobby(dir, (log, lobby) =>
        {
            ProfileItem2 profile = ProfileScene.OpenProfile(lobby);
            Assert.Equal("1", profile.daysStrike.text);
            // The badges granted on opening are announced, badge 1 with its logo for the account's creation year; once: the
            // next opening announces none.
            PopupGenericNotification notification = CommonUserInterface.Instance.popupGenericNotification;
            List<string> Announced()
            {
                var announced = new List<string>();
                for (int i = 0; i < 5 && Engine.RunUntil(() => notification.gameObject.activeInHierarchy && notification.logoImage.sprite != null, 60); i++)
                {
                    announced.Add(notification.logoImage.sprite.name);
                    notification.OnProceedClick();
                    Engine.RunUntil(() => !notification.gameObject.activeInHierarchy, 60);
                }
                return announced;
            }
            Assert.Equal(new[] { "socialbadge1" + DateTime.UtcNow.Year, "socialbadge9" }, Announced());
            profile.CloseFocus();
            Engine.RunFrames(30);
            ProfileScene.OpenProfile(lobby);
            Assert.Empty(Announced());
            // The badges section shows it unlocked and badge 0 locked; the locked one's popup tells of its lock.
            Transform badge0 = ProfileScene.Get<GameObject>(profile, "badges").transform.GetChild(0);
            Assert.Equal("socialbadgelocked0", badge0.GetComponent<ContentBadgeItem>().imageThumb.sprite.name);
            Assert.Equal("socialbadge9", ProfileScene.Get<GameObject>(profile, "badges").transform.GetChild(9).GetComponent<ContentBadgeItem>().imageThumb.sprite.name);
            badge0.GetComponent<Button>().onClick.Invoke();
            Engine.RunFrames(5);
            ProfileScene.Popup().buttonPositive.onClick.Invoke();
            Engine.RunFrames(5);
            Assert.StartsWith("<align=\"center\"><i><alpha=#88>" + HostRun.Text("socialbadgelocked"), ProfileScene.Popup().textBody.text);
            ProfileScene.Popup().buttonPositive.onClick.Invoke();

            // The icons pack's achievement opens its popup with the text pack's title and description.
            profile.FadeIn(ProfileScene.Get<GameObject>(profile, "contentAnthologyAchievementsPage"));
            Assert.Single(UnityEngine.Object.FindObjectsOfType<ContentAnthologyAchievementGridItem>()).gridButton.onClick.Invoke();
            Engine.RunFrames(5);
            Assert.Equal("Reader achievtitle", ProfileScene.Popup().textTitle.text);
            Assert.EndsWith("Reader achievdesc", ProfileScene.Popup().textBody.text);
            ProfileScene.Popup().buttonPositive.onClick.Invoke();

            // The hall of fame lists the profiles that the server holds, the most friends first: Cleo's and Dan's, then
            // one's own.
            profile.OnHallOfFameClick();
            Engine.RunFrames(5);
            ProfileScene.Popup().buttonPositive.onClick.Invoke();
            Engine.RunFrames(60);
            ContentHallOfFameItem[] entries = UnityEngine.Object.FindObjectsOfType<ContentHallOfFameItem>();
            Assert.Equal(3, entries.Length);
            Assert.Contains("Cleo", Account.Current.Profiles.ConvertAll(p => p.Nickname));
            Assert.Equal(Account.Current.Email, Account.Current.Profiles[2].Footer);

            // Dan's entry opens his profile: his chapter count, and no edit buttons.
            profile.OpenCustomProfileFromHallOfFame(Account.Current.Profiles.Find(p => p.Nickname == "Dan"));
            Assert.True(Engine.RunUntil(() => profile.activePageType == ProfileItem2.PageType.HallOfFameProfile, 120));
            Assert.Equal("2", profile.totalChapters.text);
            Assert.False(ProfileScene.Get<GameObject>(profile, "editCredoButton").activeSelf);
            // With no profile of one's own held (it is swapped out to be fetched again), his header still offers to befriend
            // and to report him.
            Account.Current.SwapOutUserProfile();
            profile.PopulateHeaderContent(ProfileScene.Get<LobbyData>(profile, "profileData"));
            Assert.True(profile.avatarHeader.addFriendButton.gameObject.activeSelf);
            Assert.True(profile.avatarHeader.reportButton.activeSelf);
        });
    }

    // An account that has finished a chapter, with a cutscene saved while playing story 10: its id, name, story asset pack
    // and anthology folder.
    static string AccountWithASavedCutscene()
    {
        string dir = ProfileScene.AccountWithAFinishedChapter();
        Account.Current.Messages.Add(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("kiss1$x$x$Under the moon$x$abs10asp1$x$x$x$x$2$1")));
        Account.Current.SaveProgress();
        return dir;
    }

    [Fact]
    public void ASavedCutsceneIsFavouredListedAmongTheFavouritesAndOpensInTheCutsceneView()
    {
        using Cdn cdn = ProfileScene.Content();
        ProfileScene.Lobby(AccountWithASavedCutscene(), (log, lobby) =>
        {
            ProfileItem2 profile = ProfileScene.OpenProfile(lobby);
            ContentCusceneSmallItem saved = Assert.Single(ProfileScene.OpenCutscenesPage(profile));
            ProfileScene.Get<Button>(saved, "addToFavButton").onClick.Invoke();
            profile.OnProfileClick();
            Engine.RunFrames(5);
            Transform favourite = ProfileScene.Get<GameObject>(profile, "favoriteCutscenes").transform.GetChild(0);
            Assert.True(favourite.gameObject.activeSelf);
            favourite.GetComponent<Button>().onClick.Invoke();
            Assert.True(Engine.RunUntil(() => AssetsManager.Instance.cutsceneViewManager?.gameObject.activeInHierarchy == true, 600), log.ToString());
            Assert.Equal("kiss1", ProfileScene.Get<RecordParser>(AssetsManager.Instance.cutsceneViewManager, "cutsceneViewData").RecordId);
        });
    }

    [Fact]
    public void TheCardsFromTheCardsBundleAndTheServersBalanceShowWithTheirOptionsAndASealedBreakLeavesTheBalance()
    {
        using Cdn cdn = ProfileScene.Content();
        string dir = ProfileScene.AccountWithAFinishedChapter();
        // The server's catalogue: two cards of volume 0 in anthology 1; a new account holds two copies of card 0, one of card 1.
        using var server = new ServerData(dir, "{\"cards\": [{\"vol\": 0, \"ant\": 1, \"rar\": 0, \"rev\": 0}, {\"vol\": 0, \"ant\": 1, \"rar\": 1, \"rev\": 0}],"
            + " \"cardVolumes\": [{\"rev\": 0, \"qfb\": 1, \"avc\": \"0,1\"}], \"start\": {\"colcds\": [\"0\", \"0\", \"1\"]}}");
        ProfileScene.Lobby(dir, (log, lobby) =>
        {
            ProfileItem2 profile = ProfileScene.OpenProfile(lobby);
            Assert.Equal(2, ProfileScene.Get<GameObject>(profile, "cards").transform.childCount);
            Assert.Equal(2, EntryNavigator.Instance.LookupEntryById(0).Width);

            // Card 0's options, from the friends page's card section, offer to break a copy; the card's frames come from
            // its bundle.
            ProfileScene.OpenFriendsPage(profile);
            profile.OnCardClickFromFriends(0);
            Engine.RunFrames(5);
            ProfileScene.Popup().buttonPositive.onClick.Invoke();
            Engine.RunFrames(5);
            GenericPopupManager options = ProfileScene.Popup();
            Assert.Same(CommonUserInterface.Instance.genericPopupFourButtonsInside, options);
            // Opening it loads the collected cards' bundles and shows the card.
            options.buttonPositive.onClick.Invoke();
            Assert.True(Engine.RunUntil(() => LobbyUserInterface.Instance.popupCardOptions.gameObject.activeInHierarchy, 300), log.ToString());
            Assert.Contains(AssetsManager.Instance.collectableCardAssets, c => c.index == 0 && c.frames[0].name == "card0");
            LobbyUserInterface.Instance.popupCardOptions.OnCloseClick();
            Engine.RunFrames(30);
            profile.OnCardClickFromFriends(0);
            Engine.RunFrames(5);
            ProfileScene.Popup().buttonOptional1.onClick.Invoke();
            Engine.RunFrames(5);
            ProfileScene.Popup().buttonPositive.onClick.Invoke();
            Engine.RunFrames(60);
            // The card to break travels sealed for the server, which cannot read it: the game's own failure path runs and the
            // copies stay.
            Assert.Contains("breakCard", log.ToString());
            Assert.Equal(0, ProfileItem2.breakCardsResult);
            Assert.Equal(2, EntryNavigator.Instance.LookupEntryById(0).Width);
        });
    }

    [Fact]
    public void TheProfanityFilterFromTheProfileBundleRefusesARudeNickname()
    {
        using Cdn cdn = ProfileScene.Content();
        string dir = ProfileScene.AccountWithAFinishedChapter(), uid = ProfileScene.NamedAccount(dir, "So Rude!");
        // A refused profile is uploaded marked "off", which keeps it out of others' view.
        Assert.Equal(1, ProfileScene.ServerProfile(dir, uid)["off"].AsInt);
    }

    [Fact]
    public void TheAvatarEditorOpensFromTheLobbyAndKeepsTheHairAndClothesChosenAfterARestart()
    {
        using Cdn cdn = ProfileScene.Content();
        string dir = ProfileScene.AccountWithAFinishedChapter();
        ProfileScene.Lobby(dir, (log, lobby) =>
        {
            // The anthology's card opens its focus panel, whose avatar button opens the editor of that anthology.
            ProfileScene.Get<Button>(UnityEngine.Object.FindObjectOfType<ThumbnailItem>(), "openFocusButton").onClick.Invoke();
            Engine.RunFrames(30);
            lobby.OnAvatarClick();
            Assert.True(Engine.RunUntil(() => AssetsManager.Instance.GetSceneAvatarManager(0)?.gameObject.activeInHierarchy == true, 600), log.ToString());
            SceneAvatarManager editor = AssetsManager.Instance.GetSceneAvatarManager(0);
            Engine.RunFrames(30);
            editor.OnFilterHairClick();
            editor.NextAssetOfComponentType();
            Engine.RunFrames(30);
            editor.OnFilterClothesClick();
            editor.NextAssetOfComponentType();
            Engine.RunFrames(30);
            editor.ApplyChanges();
            Engine.RunFrames(60);
        });
        ProfileScene.Lobby(dir, (log, lobby) =>
        {
            string[] parts = AnthologyOne().EnsureAvatarEntry(AnthologyOne().AvatarIndex).Components;
            Assert.Equal(new[] { "body1", "hair2", "clothes2", "face1", "trinket1", "overlay1" }, parts);
        });
    }

    // A page of the profile opened from its main page, and the grid items it lists.
    static ContentGridItem[] OpenGrid(ProfileItem2 profile, string page, string content)
    {
        profile.FadeIn(ProfileScene.Get<GameObject>(profile, page));
        Engine.RunFrames(5);
        return ProfileScene.Get<Transform>(profile, content).GetComponentsInChildren<ContentGridItem>();
    }

    // The main page's first favourite of a section, as the profile shows it again.
    static string FirstFavourite(ProfileItem2 profile, string section)
    {
        profile.OnProfileClick();
        Engine.RunFrames(5);
        Transform slot = ProfileScene.Get<GameObject>(profile, section).transform.GetChild(0);
        return slot.gameObject.activeSelf ? slot.GetComponent<ContentFavoriteItem>().imageThumb.sprite.name : null;
    }

    [Fact]
    public void TheCharactersPageOffersTheBundlesCharactersAndAChosenOneShowsOnTheMainPageOnTheServerAndAfterARestart()
    {
        using Cdn cdn = ProfileScene.Content();
        string dir = ProfileScene.AccountWithAFinishedChapter();
        string uid = ProfileScene.EditProfile(dir, profile =>
        {
            // The profile pack's character, chosen as its tile's button does.
            ContentGridItem character = Assert.Single(OpenGrid(profile, "contentCharactersPage", "contentCharactersTransform"));
            Assert.Equal("char0", ProfileScene.Get<Image>(character, "imageThumb").sprite.name);
            character.OnItemSelect();
            Assert.Equal("char0", FirstFavourite(profile, "favoriteChars"));
        });
        Assert.Equal("char0", Decoded(ProfileScene.ServerProfile(dir, uid)["favchrstr"][0]));
        ProfileScene.Lobby(dir, (log, lobby) => Assert.Equal("char0", FirstFavourite(ProfileScene.OpenProfile(lobby), "favoriteChars")));
    }

    [Fact]
    public void ClearOnTheStoriesPageEmptiesTheFavouriteStoriesShownAndUploadedAndKeepsTheCharacters()
    {
        using Cdn cdn = ProfileScene.Content();
        string dir = ProfileScene.AccountWithAFinishedChapter();
        string uid = ProfileScene.EditProfile(dir, profile =>
        {
            OpenGrid(profile, "contentCharactersPage", "contentCharactersTransform")[0].OnItemSelect();
            ContentGridItem story = Assert.Single(OpenGrid(profile, "contentStoriesPage", "contentStoriesTransform"));
            story.OnItemSelect();
            // The page's clear button, confirmed.
            profile.ConfirmClearFavorites(ProfileScene.Get<GameObject>(profile, "contentStoriesPage"));
            Engine.RunFrames(5);
            ProfileScene.Popup().buttonPositive.onClick.Invoke();
            Assert.False(story.isSelected);
            Assert.Null(FirstFavourite(profile, "favoriteStories"));
            Assert.Equal("char0", FirstFavourite(profile, "favoriteChars"));
        });
        SimpleJSON.JSONNode uploaded = ProfileScene.ServerProfile(dir, uid);
        Assert.Equal((0, "char0"), (uploaded["favstostr"].Count, Decoded(uploaded["favchrstr"][0])));
    }

    [Fact]
    public void AnotherPlayersProfileFromTheHallOfFameShowsTheCardsTheyWishFor()
    {
        using Cdn cdn = ProfileScene.Content();
        string dir = ProfileScene.AccountWithAFinishedChapter();
        // A new account has collected card 0.
        using var server = new ServerData(dir, "{\"start\": {\"colcds\": [\"0\"]}}");
        // Cleo wishes for card 1 on her wished cards page.
        ProfileScene.EditProfile(dir, profile =>
        {
            ProfileScene.TypeNickname(profile, "Cleo");
            profile.FadeIn(ProfileScene.Get<GameObject>(profile, "contentWishedCardsPage"));
            Engine.RunFrames(30);
            ProfileScene.Popup().buttonPositive.onClick.Invoke();
            Transform page = ProfileScene.Get<Transform>(profile, "contentWishedCardsPageTransform");
            page.GetChild(1).GetComponent<ContentCardItem>().onCardPressButton.onClick.Invoke();
        });

        // Dan opens her profile from the hall of fame; back from her wished cards page, its main page draws her wish.
        HostRun.SwitchDevice(dir);
        ProfileScene.AccountWithAFinishedChapter(dir);
        ProfileScene.Lobby(dir, (log, lobby) =>
        {
            ProfileItem2 profile = ProfileScene.OpenProfile(lobby);
            profile.OnHallOfFameClick();
            Engine.RunFrames(5);
            ProfileScene.Popup().buttonPositive.onClick.Invoke();
            Engine.RunFrames(60);
            profile.OpenCustomProfileFromHallOfFame(Account.Current.Profiles.Find(p => p.Nickname == "Cleo"));
            Assert.True(Engine.RunUntil(() => profile.activePageType == ProfileItem2.PageType.HallOfFameProfile, 120));
            GameObject page = ProfileScene.Get<GameObject>(profile, "contentWishedCardsPage");
            profile.FadeIn(page);
            Engine.RunFrames(30);
            ProfileScene.Popup().buttonPositive.onClick.Invoke();
            profile.FadeOut(page);
            Engine.RunFrames(30);
            GameObject wished = ProfileScene.Get<GameObject>(profile, "wishedCards");
            Assert.True(wished.activeSelf);
            Assert.Equal("userpublicprofilecard1", ProfileScene.Get<Image>(Assert.Single(wished.GetComponentsInChildren<ContentCardItem>()), "cardThumb").sprite.name);
        });
    }

    [Fact]
    public void ASavedCutsceneDeletedOnTheProfileStaysDeletedAfterTheNextStart()
    {
        using Cdn cdn = ProfileScene.Content();
        string dir = AccountWithASavedCutscene();
        // The cutscene saved while playing is deleted on the profile's cutscene page, which the profile's close uploads.
        ProfileScene.EditProfile(dir, profile =>
        {
            ProfileScene.Get<Button>(Assert.Single(ProfileScene.OpenCutscenesPage(profile)), "deleteButton").onClick.Invoke();
            Engine.RunFrames(5);
            ProfileScene.Popup().buttonPositive.onClick.Invoke();
        });
        ProfileScene.Lobby(dir, (log, lobby) => Assert.Empty(ProfileScene.OpenCutscenesPage(ProfileScene.OpenProfile(lobby))));
    }

    // Bob gives his friend Ann his gift card from her row on his friends page; she collects it from hers.
    [Fact]
    public void ACardSentToAFriendLeavesTheSendersCardsAndOnceCollectedIsAmongTheFriends()
    {
        using Cdn cdn = ProfileScene.Content();
        string dir = ProfileScene.AccountWithAFinishedChapter();
        // Two cards of volume 0 in anthology 1; a new account holds card 1 as a gift card.
        using var server = new ServerData(dir, "{\"cards\": [{\"vol\": 0, \"ant\": 1, \"rar\": 0, \"rev\": 0}, {\"vol\": 0, \"ant\": 1, \"rar\": 1, \"rev\": 0}],"
            + " \"cardVolumes\": [{\"rev\": 0, \"qfb\": 1, \"avc\": \"0,1\"}], \"start\": {\"gftcds\": [\"1\"]}}");
        // Bob, her friend: his gift card leaves his cards.
        ProfileScene.BobAndAnnFriends(dir, log =>
        {
            Assert.Equal(1, EntryNavigator.Instance.LookupEntryById(1).OffsetX);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<ContentFriendItem>()).showFriendRequestOptionsButton.onClick.Invoke();
            LobbyUserInterface.Instance.friendsPopup.OnSendPrem();
            PopupCardOptions card = LobbyUserInterface.Instance.popupCardOptions;
            Assert.True(Engine.RunUntil(() => card.gameObject.activeInHierarchy, 300), log.ToString());
            card.OnSendGiftClick();
            Engine.RunFrames(20);
            ProfileScene.Popup().buttonPositive.onClick.Invoke();
            Assert.True(Engine.RunUntil(() => ProfileScene.Popup()?.textBody.text == HostRun.Text("socialrequestsharegr2"), 60), log.ToString());
            Assert.Empty(Account.Current.CompletedChapters);
        });

        ProfileScene.Lobby(dir, (log, lobby) =>
        {
            ProfileItem2 profile = ProfileScene.OpenProfile(lobby);
            ProfileScene.OpenFriendsPage(profile);
            Assert.Empty(Account.Current.UnlockedChapters);
            // Its card shows, and the card's collect takes it.
            BobsGift(profile);
            PopupCardOptions card = LobbyUserInterface.Instance.popupCardOptions;
            Assert.True(Engine.RunUntil(() => card.gameObject.activeInHierarchy, 300), log.ToString());
            card.OnCollectGiftClick();
            Assert.True(Engine.RunUntil(() => ProfileScene.Popup()?.textBody.text == HostRun.Text("socialgiftcollectinfodone1"), 60), log.ToString());
            Assert.Equal(new[] { 1 }, Account.Current.UnlockedChapters);
        });
    }
}
