// The lobby's jobs on content, each from the host's start with a CDN folder of JSON bundles and a server data
// file that the test writes, and the lobby scene's objects built as its scene file holds them (LobbyScene.cs).
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class LobbyTests
{
    // Frames, as the game runs them, until the condition holds or the clock's seconds pass (timers read the clock).
    static bool RunUntilClock(Func<bool> condition, double seconds)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (!condition() && DateTime.Now < end) { Engine.RunFrame(); System.Threading.Thread.Sleep(5); }
        return condition();
    }

    static SceneLobbyManager2 Lobby => LobbyScene.Lobby;

    static ThumbnailItem[] Cards(Transform parent) => parent.Cast<Transform>().Select(t => t.GetComponent<ThumbnailItem>()).ToArray();

    [Fact]
    public void TheLobbyLoadsItsDefaultBundlesFromTheCdnAndTheCarouselShowsTheAnthologiesInRankingOrderWithTheirTexts()
    {
        using Cdn cdn = LobbyScene.Content();
        LobbyScene.StartInLobby(log =>
        {
            // The first-ranked story takes the middle of the carousel; the Russian-only one is left out.
            ThumbnailItem[] cards = Cards(Lobby.largeItemsParent);
            Assert.Equal(new[] { 2, 1 }, cards.Select(c => c.index));
            Assert.Equal(new[] { "A family by the sea", "A night of ghosts" }, cards.Select(c => c.description.text));
            Assert.Equal(2, Lobby.pageIndicatorsParent.childCount);
            Assert.Equal(new[] { 1, 2 }, AssetsManager.Instance.anthologyAssets.ConvertAll(a => a.header.index));
            // Every default bundle came from the CDN folder: the previews, the lobby data, the shop view's scene.
            Assert.DoesNotContain("cdnActiv_dldFail", log.ToString());
            Assert.Equal(new[] { 1, 2 }, AssetsManager.Instance.anthologyPreview2Assets.ConvertAll(p => p.index));
            Assert.Equal(3, AssetsManager.Instance.lobbyDataAsset.maxAnthologyIndex);
            Assert.NotNull(AssetsManager.Instance.purchasingViewManager);
            // A large card showing a mini preview swaps to the full one given it, and animates the full one's frames.
            AssetAnthologyPreview2 mini = AssetsManager.Instance.anthologyPreview2Assets.Find(p => p.index == 2), full = ScriptableObject.CreateInstance<AssetAnthologyPreview2>();
            (full.index, full.thumbnailLargeFrames) = (2, new() { Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero, 100f) });
            AssetsManager.Instance.anthologyPreview2AssetsMini.Add(mini);
            cards[0].UpdateGraphics(full);
            Engine.RunFrames(2);
            Assert.Equal(full.thumbnailLargeFrames, cards[0].thumbnail.GetComponent<ImageFrameAnimation>().framesSD);
            // The next-update notice, once its delay has passed, gives the lobby data's interval in the player's language, English here.
            (AssetsManager.Instance.lobbyDataAsset.nextUpdateIntervalEn, AssetsManager.Instance.lobbyDataAsset.nextUpdateIntervalPl) = ("in two weeks", "za dwa tygodnie");
            Lobby.ShowNextUpdateInterval();
            Assert.True(Engine.RunUntil(() => CommonUserInterface.Instance.genericPopup.gameObject.activeSelf, 30 * 500), log.ToString());
            Assert.Contains("in two weeks", CommonUserInterface.Instance.genericPopup.textBody.text);
            // A Czech player gets the Czech interval.
            CommonUserInterface.Instance.genericPopup.buttonPositive.onClick.Invoke();
            Assert.True(Engine.RunUntil(() => !CommonUserInterface.Instance.genericPopup.gameObject.activeSelf, 120), log.ToString());
            LanguageManager.SharedInstance.ChangeLanguage(Language.cz);
            AssetsManager.Instance.lobbyDataAsset.nextUpdateIntervalCz = "za dva týdny";
            Lobby.ShowNextUpdateInterval();
            Assert.True(Engine.RunUntil(() => CommonUserInterface.Instance.genericPopup.gameObject.activeSelf, 30 * 500), log.ToString());
            Assert.Contains("za dva týdny", CommonUserInterface.Instance.genericPopup.textBody.text);
            // The download count that the lobby's load reads from the balance is found in the balance's first row too.
            GameBalanceConfig.Instance.SetConfigData((SimpleJSON.JSONArray)SimpleJSON.JSON.Parse("[{\"odrci\": \"anthology\", \"OnAppleLoginSuccess\": 3}]"));
            Assert.Equal(3, GameBalanceConfig.Instance.GetAnthologyValue());
        });
    }

    [Fact]
    public void TappingACardOpensItsFocusWithItsProgressAndPlayAsksTheServerToStartTheChapter()
    {
        using Cdn cdn = LobbyScene.Content();
        LobbyScene.StartInLobby(log =>
        {
            LobbyScene.FirstChapterPlayed(2);
            LobbyScene.Restart(log);
            // The story in progress is listed under continue playing; a tap on its card opens the focus card on it.
            ThumbnailItem card = Assert.Single(Cards(Grid(StoryFilter.filterContinuePlaying).transform));
            Assert.Equal(2, card.index);
            card.OpenFocusPanelOnPointerUp();
            Engine.RunFrames(30);
            FocusItem focus = Lobby.focusItem.GetComponent<FocusItem>();
            Assert.True(Lobby.focusFade.activeSelf);
            Assert.Equal(2, focus.currentAnthologyIndex);
            // One chapter of three played, and the prologue started: 34 %; the next episode is the second.
            Assert.Equal("34%", focus.itemTagText.text);
            Assert.StartsWith(HostRun.Text("episode") + " 2/3", focus.season.text);
            Assert.True(Lobby.playButton.interactable);
            // The focus card on a mini preview swaps to the full one once it is loaded, and animates its frames.
            AssetAnthologyPreview2 mini = AssetsManager.Instance.anthologyPreview2Assets.Find(p => p.index == 2), full = ScriptableObject.CreateInstance<AssetAnthologyPreview2>();
            (full.index, full.thumbnailLargeFrames) = (2, new() { Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero, 100f) });
            AssetsManager.Instance.anthologyPreview2Assets[AssetsManager.Instance.anthologyPreview2Assets.IndexOf(mini)] = full;
            AssetsManager.Instance.anthologyPreview2AssetsMini.Add(mini);
            Engine.RunFrames(2);
            Assert.Equal(full.thumbnailLargeFrames, focus.thumbnail.GetComponent<ImageFrameAnimation>().framesSD);

            // Play sends the chapter start; the reply carries no signature, so the code's own not-genuine stop follows.
            int mark = log.ToString().Length;
            Lobby.OnPlayClick();
            Engine.RunFrames(60);
            Assert.Contains("startPlayChapter", log.ToString().Substring(mark));
            Assert.StartsWith(HostRun.Text("notgenuinecopy"), CommonUserInterface.Instance.genericPopup.textBody.text);
        });
    }

    static string[] Tabs() => Lobby.filterItemsParent.Cast<Transform>().Select(t => t.GetComponent<FilterItem>().id.ToString()).ToArray();

    static GridController Grid(StoryFilter filter) => Lobby.scrollView0Content.GetComponentsInChildren<GridController>(true).Single(g => g.filter == filter);

    static FilterItem Tab(StoryFilter filter) => Lobby.filterItemsParent.GetComponentsInChildren<FilterItem>(true).Single(f => f.id == filter);

    [Fact]
    public void FilterTabsFollowProgressAClickShowsItsGridAndAFavouriteJoinsTheFavouritesGrid()
    {
        // The balance names the second story new, and both stories of the English content among all stories.
        using Cdn cdn = LobbyScene.Content(new[] { new[] { "supernatural", "all" }, new[] { "drama", "new", "all" }, new[] { "fantasy" } });
        LobbyScene.StartInLobby(log =>
        {
            // A new player: the new stories, selected, the recommended ones, the server's ranking and all stories.
            Assert.Equal(new[] { "filterNew", "filterTopRated", "filterMostPopular", "filterAll" }, Tabs());
            Assert.True(Tab(StoryFilter.filterNew).toggle.isOn);
            Assert.True(Grid(StoryFilter.filterNew).gameObject.activeSelf);
            Assert.Equal(new[] { 2 }, Cards(Grid(StoryFilter.filterNew).transform).Select(c => c.index));
            Assert.Equal(new[] { 1, 2 }, Cards(Grid(StoryFilter.filterAll).transform).Select(c => c.index).OrderBy(i => i));
            LobbyScene.FirstChapterPlayed(2);
            LobbyScene.Restart(log);
            // A story started: favourites and continue playing too.
            Assert.Equal(new[] { "filterNew", "filterTopRated", "filterMostPopular", "filterFavorites", "filterContinuePlaying", "filterAll" }, Tabs());
            Assert.Equal(new[] { 1, 2 }, Cards(Grid(StoryFilter.filterTopRated).transform).Select(c => c.index).OrderBy(i => i));

            // A click on a tab shows its grid alone.
            Tab(StoryFilter.filterMostPopular).toggle.isOn = true;
            Engine.RunFrames(3);
            Assert.True(Grid(StoryFilter.filterMostPopular).gameObject.activeSelf);
            Assert.False(Grid(StoryFilter.filterTopRated).gameObject.activeSelf);
            Assert.Equal(new[] { 2 }, Cards(Grid(StoryFilter.filterMostPopular).transform).Select(c => c.index));

            // The "What's new" popup's button selects the new stories' tab.
            CommonUserInterface.Instance.popupGenericNotification.animatedPopupManager = LobbyScene.Add<AnimatedPopupManager>(CommonUserInterface.Instance.popupGenericNotification.gameObject);
            CommonUserInterface.Instance.ShowPopupUpdateWelcome();
            CommonUserInterface.Instance.popupGenericNotification.OnProceedClick();
            Engine.RunFrames(3);
            Assert.True(Grid(StoryFilter.filterNew).gameObject.activeSelf);
            Assert.False(Grid(StoryFilter.filterMostPopular).gameObject.activeSelf);
            // With no lobby data the popup still shows, with its button's label.
            CommonUserInterface.Instance.popupGenericNotification.ShowUpdateWelcomeNotification(null, "See", "");
            Assert.Equal("See", CommonUserInterface.Instance.popupGenericNotification.buttonText.text);
            CommonUserInterface.Instance.popupGenericNotification.OnProceedClick();

            // The other story, opened from the recommended grid and made a favourite, leads the favourites grid.
            Cards(Grid(StoryFilter.filterTopRated).transform).Single(c => c.index == 1).OpenFocusPanelOnPointerUp();
            Engine.RunFrames(10);
            FocusItem focus = Lobby.focusItem.GetComponent<FocusItem>();
            focus.OnFavoritesActivate();
            Lobby.OnFavoritesActivate();
            Engine.RunFrames(3);
            Assert.True(focus.favoritesActive.activeSelf);
            Assert.Equal(1, Account.Current.FindAnthologyState(1).FavoriteSlot);
            Assert.Equal(new[] { 1, 2 }, Cards(Grid(StoryFilter.filterFavorites).transform).Select(c => c.index));
        });
    }

    [Fact]
    public void TheEnergyTimerCountsDownToAGrantAndTheDailyRewardCountsDownAndIsGranted()
    {
        using Cdn cdn = LobbyScene.Content();
        string dataDir = HostRun.NewDataDir("lobby");
        // No energy. The server's refill (a unit back every two seconds) and daily reward (every three seconds) come into
        // its tables once the player is in the lobby, so both timers start at the lobby's next start, however long the
        // way to the lobby took.
        using var server = new ServerData(dataDir, LobbyScene.ServerTables("{\"h\": 5, \"e\": 0, \"emax\": 3}"));
        LobbyScene.Run(dataDir, log =>
        {
            LobbyScene.ToLobby(log);
            server.Write(LobbyScene.ServerTables("{\"h\": 5, \"e\": 0, \"emax\": 3, \"esec\": 2, \"dsec\": 3}"));
            LobbyScene.Restart(log);
            Assert.True(Lobby.energyTimerBlock.activeSelf);
            Assert.Matches("^00:00:0[0-2]$", Lobby.textEnergyTimer.text);
            Assert.InRange(RewardOption.dailyRewardFireTime, 1, 3);
            Assert.True(RunUntilClock(() => Account.Current.FirstTypeSpent.GetValue() == 1, 5), log.ToString());
            Engine.RunFrames(2);
            Assert.False(Lobby.energyTimerBlock.activeSelf);
            Assert.Equal("1", Lobby.teaText.text);

            // Once the daily countdown ends, the rewards panel's daily entry asks the server, which grants the day's reward.
            Assert.True(RunUntilClock(() => RewardOption.dailyRewardFireTime == 0, 5), log.ToString());
            RunUntilClock(() => false, 1);   // the countdown shows whole seconds: the player taps a moment later
            Lobby.rewardItem.GetComponentsInChildren<RewardOption>(true)[0].OnActionClick();
            Assert.True(Engine.RunUntil(() => CommonUserInterface.Instance.genericPopup.gameObject.activeSelf, 120), log.ToString());
            Assert.Equal(HostRun.Text("youreceived"), CommonUserInterface.Instance.genericPopup.textBody.text);
            Assert.Equal(7, Account.Current.FirstTypeGained.GetValue());
            Assert.Equal(new[] { 1, 2 }, new[] { Account.Current.ErrorCode, Account.Current.Hearts });
            Assert.InRange(RewardOption.dailyRewardFireTime, 1, 3);
        });
    }

    [Fact]
    public void AStoryLeftOpenResumesThroughItsSplashWithItsLoadingTips()
    {
        using Cdn cdn = LobbyScene.Content();
        LobbyScene.StartInLobby(log =>
        {
            // The earlier session left the first story open, as its splash does on the way into the story; it was the
            // player's first lobby visit (the lobby resumes a story only within its first two starts).
            LobbyScene.FirstChapterPlayed(1);
            Account.Current.ActiveSlot = 10;
            Account.Current.ActiveAnthologySlot = 1;
            Account.Current.LastSaveCounter = 1;
            Account.Current.SaveProgress();
            int mark = log.ToString().Length;
            AppManager.Instance.RestartApp(true, false);
            Assert.True(Engine.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "SceneTransitionFromLobby", 900), log.ToString().Substring(mark));
            Engine.RunFrames(30);
            string after = log.ToString().Substring(mark);
            // The chapter start went with the default bundles; the splash bundle's scene shows the story's season and next
            // episode and a tip from the text pack's loading hints. The chapter's own bundles come next, but the start's
            // unsigned reply has met the code's not-genuine stop, whose popup stays up.
            Assert.Contains("startPlayChapter", after);
            StorySplashManager splash = UnityEngine.Object.FindObjectOfType<StorySplashManager>();
            Assert.True(splash.gameObject.activeSelf);
            Assert.Contains(" 1 - ", splash.seasonEpisodeText.text);
            Assert.EndsWith(" 2", splash.seasonEpisodeText.text);
            Assert.Contains(splash.tipsText.text, new[] { "Choices you make today shape the ending of the night.", "Some doors open only for the patient and the brave ones." });
            Assert.StartsWith(HostRun.Text("notgenuinecopy"), CommonUserInterface.Instance.genericPopup.textBody.text);

            // The same start once the content no longer holds that story's anthology: the story is dropped, the lobby shows.
            var pack = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(cdn.PathOf("abhp")));
            var anthologies = pack["assets"][0]["fields"]["anthologiesList"].AsArray();
            anthologies.Remove(anthologies.Single(a => (int)a["header"]["index"] == 1));
            File.WriteAllText(cdn.PathOf("abhp"), pack.ToJsonString());
            Assert.Equal(10, Account.Current.ActiveSlot);
            Account.Current.LastSaveCounter = 1;
            Account.Current.SaveProgress();
            LobbyScene.Restart(log);
            Assert.Equal(-1, Account.Current.ActiveSlot);
        });
    }

    static string[] Descriptions() => Cards(Lobby.largeItemsParent).Select(c => c.description.text).ToArray();

    // The settings popup, opened from the lobby's settings button.
    static PopupSettingsManager Settings(StringWriter log)
    {
        Lobby.OnSettingsClick();
        Assert.True(Engine.RunUntil(() => CommonUserInterface.Instance.settingsPopup.gameObject.activeSelf, 200), log.ToString());
        return CommonUserInterface.Instance.settingsPopup;
    }

    // The next start of the game on the same device (and server), run until the lobby has loaded.
    static void NextStart(string dataDir, Action<StringWriter> more)
    {
        using var server = new ServerData(dataDir, LobbyScene.ServerTables());
        LobbyScene.Run(dataDir, log => { LobbyScene.LobbyLoaded(log); more(log); });
    }

    [Fact]
    public void ALanguageChangedInSettingsReloadsTheCardTextsAndIsKeptOnTheNextStart()
    {
        using Cdn cdn = LobbyScene.Content();
        string dataDir = HostRun.NewDataDir("lobby");
        LobbyScene.StartInLobby(log =>
        {
            PopupSettingsManager settings = Settings(log);
            // The language after English: the cards' texts come again from the text pack, in Russian.
            settings.OnNextLanguageClick();
            Engine.RunFrames(2);
            Assert.Equal(Language.ru, LanguageManager.SharedInstance.GetSelectedLanguage());
            Assert.Equal(new[] { "Семья у моря", "Ночь призраков" }, Descriptions());
            // Closing settings asks for the restart; after it the Russian-only story is offered too.
            settings.Hide();
            Assert.True(Engine.RunUntil(() => CommonUserInterface.Instance.genericPopup.gameObject.activeSelf, 60), log.ToString());
            Assert.Equal(HostRun.Text("needtorestartgeneric"), CommonUserInterface.Instance.genericPopup.textBody.text);
            CommonUserInterface.Instance.genericPopup.buttonPositive.onClick.Invoke();
            Assert.True(Engine.RunUntil(() => !SceneLobbyManager2.lobbyIsActive, 300), log.ToString());
            LobbyScene.LobbyLoaded(log);
            Assert.Contains(AssetsManager.Instance.anthologyAssets, a => a.header.index == 3);
            Assert.Contains("Прогулка в лесу", Descriptions());
        }, dataDir: dataDir);

        // The next start is in Russian.
        NextStart(dataDir, log =>
        {
            Assert.Equal(Language.ru, LanguageManager.SharedInstance.GetSelectedLanguage());
            Assert.Contains("Ночь призраков", Descriptions());
        });
    }

    static GenericPopupManager Popup(Func<CommonUserInterface, GenericPopupManager> which, StringWriter log)
    {
        GenericPopupManager popup = which(CommonUserInterface.Instance);
        Assert.True(Engine.RunUntil(() => popup.gameObject.activeSelf, 60), log.ToString());
        return popup;
    }

    // The about popup of the settings' tools button: copy uid, promo code, clean cache, delete profile.
    static GenericPopupManager Tools(StringWriter log)
    {
        CommonUserInterface.Instance.settingsPopup.OnToolsClick();
        return Popup(ui => ui.genericPopupFourButtonsInsideBlack, log);
    }

    // A code typed in the promo code popup; the log after it.
    static string PromoCode(string code, StringWriter log)
    {
        int mark = log.ToString().Length;
        Tools(log).buttonOptional1.onClick.Invoke();
        PopupPromoCodes promo = CommonUserInterface.Instance.popupPromoCodes;
        Assert.True(Engine.RunUntil(() => promo.gameObject.activeSelf, 60), log.ToString());
        promo.textInput.text = code;
        promo.OnEndEdit();
        Engine.RunFrames(30);
        return log.ToString().Substring(mark);
    }

    [Fact]
    public void SettingsSwitchSoundsAndGraphicsModeTakePromoCodesOnceAndDeleteTheProfile()
    {
        using Cdn cdn = LobbyScene.Content();
        string dataDir = HostRun.NewDataDir("lobby");
        LobbyScene.StartInLobby(log =>
        {
            // Effects, then music, off (the settings as the screens without the account rows open them).
            CommonUserInterface.Instance.ShowSettings(false, false, false);
            PopupSettingsManager settings = CommonUserInterface.Instance.settingsPopup;
            Assert.True(settings.soundOn.activeSelf && settings.sfxOn.activeSelf);
            // The frame-rate row shows with its default, on, so it can be switched off.
            Assert.True(settings.fpsBlock.activeSelf && settings.fpsOn.activeSelf);
            settings.OnSfxOnClick();
            Engine.RunFrames(5);
            Assert.True(settings.sfxOff.activeSelf);
            settings.OnSoundOnClick();
            Engine.RunFrames(5);
            Assert.True(settings.soundOff.activeSelf);
            Assert.True(AudioManager.Instance.masterMixerParent.audioMixer.GetFloat(AudioManager.Instance.masterMixerParent.name + "Vol", out float volume));
            Assert.Equal(-80f, volume);
            // The lite graphics mode: on closing, the lobby offers the modes; lite, then the restart it asks for.
            settings.OnGameModeOnClick();
            settings.Hide();
            Assert.Equal(HostRun.Text("lightmodeintrobody"), Popup(ui => ui.genericPopupTwoButtons, log).textBody.text);
            CommonUserInterface.Instance.genericPopupTwoButtons.buttonPositive.onClick.Invoke();
            Assert.Equal(HostRun.Text("needtorestartgeneric"), Popup(ui => ui.genericPopup, log).textBody.text);
            CommonUserInterface.Instance.genericPopup.buttonPositive.onClick.Invoke();
            Assert.True(Engine.RunUntil(() => !SceneLobbyManager2.lobbyIsActive, 300), log.ToString());
            LobbyScene.LobbyLoaded(log);
            Assert.Equal(BuildVariant.lite, Account.Current.CurrentUser);
            Assert.Equal(new[] { 0f, 0f }, new[] { Account.Current.PlaybackSpeed, Account.Current.ScrollOffset });
        }, dataDir: dataDir);

        // The next start keeps the lite mode.
        NextStart(dataDir, log =>
        {
            Assert.Equal(BuildVariant.lite, Account.Current.CurrentUser);

            // Promo codes: an empty field sends nothing, an unknown code is refused, the table's code (in any letter case)
            // credits its diamonds and energy, each shown with its amount, once: its second use is refused.
            Settings(log);
            Assert.DoesNotContain("consumePromoCode", PromoCode("", log));
            Assert.Contains("consumePromoCode", PromoCode("nope", log));
            Assert.Equal(HostRun.Text("promocodeinvalid2"), Popup(ui => ui.genericPopup, log).textBody.text);
            CommonUserInterface.Instance.genericPopup.buttonPositive.onClick.Invoke();
            Engine.RunFrames(30);
            PromoCode("gift10", log);
            GenericPopupManager received = Popup(ui => ui.genericPopup, log);
            Assert.Equal((HostRun.Text("youreceived"), "+10", "+1"), (received.textBody.text, received.textDiamonds.text, received.textEnergy.text));
            Assert.Equal((15, 4), (Account.Current.FirstTypeGained.GetValue(), Account.Current.FirstTypeSpent.GetValue()));
            received.buttonPositive.onClick.Invoke();
            Engine.RunFrames(30);
            Assert.Contains("consumePromoCode", PromoCode("GIFT10", log));
            Assert.Equal(HostRun.Text("promocodeinvalid2"), Popup(ui => ui.genericPopup, log).textBody.text);
            Assert.Equal((15, 4), (Account.Current.FirstTypeGained.GetValue(), Account.Current.FirstTypeSpent.GetValue()));
            CommonUserInterface.Instance.genericPopup.buttonPositive.onClick.Invoke();
            Engine.RunFrames(30);

            // Deleting the profile: confirmed, forgotten by the server, then a new account starts over in onboarding.
            string uid = Account.Current.Email;
            Tools(log).buttonOptional3.onClick.Invoke();
            Assert.Equal(HostRun.Text("deleteprofilebody"), Popup(ui => ui.genericPopupTwoButtons, log).textBody.text);
            CommonUserInterface.Instance.genericPopupTwoButtons.buttonPositive.onClick.Invoke();
            Assert.Equal(HostRun.Text("deleteprofilesuccess"), Popup(ui => ui.genericPopup, log).textBody.text);
            CommonUserInterface.Instance.genericPopup.buttonPositive.onClick.Invoke();
            Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<SceneOnboardingManager>() != null, 900), log.ToString());
            Assert.NotEqual(uid, Account.Current.Email);
            Assert.NotEmpty(Account.Current.Email);
        });
    }

    [Fact]
    public void TheRestartAskedWhileARefusedPromoCodeNoticeShowsStillRestartsOnItsButton()
    {
        using Cdn cdn = LobbyScene.Content();
        LobbyScene.StartInLobby(log =>
        {
            Settings(log);
            PromoCode("nope", log);
            Assert.Equal(HostRun.Text("promocodeinvalid2"), Popup(ui => ui.genericPopup, log).textBody.text);
            // With the notice still open, a language change asks on closing settings for the restart in the same popup.
            PopupSettingsManager settings = Settings(log);
            settings.OnNextLanguageClick();
            settings.Hide();
            Assert.True(Engine.RunUntil(() => CommonUserInterface.Instance.genericPopup.textBody.text == HostRun.Text("needtorestartgeneric"), 60), log.ToString());
            CommonUserInterface.Instance.genericPopup.buttonPositive.onClick.Invoke();
            Assert.True(Engine.RunUntil(() => !SceneLobbyManager2.lobbyIsActive, 300), log.ToString());
        });
    }

    [Fact]
    public void TheThemeButtonSwitchesTheThemeAndItsLabelWhichTheNextStartKeepsAndBack()
    {
        using Cdn cdn = LobbyScene.Content();
        string dataDir = HostRun.NewDataDir("lobby");
        string dark = null, bright = null;
        LobbyScene.StartInLobby(log =>
        {
            PopupSettingsManager settings = Settings(log);
            dark = settings.themeName.text;
            settings.OnNextThemeClick();
            bright = settings.themeName.text;
            Assert.NotEqual(dark, bright);
            settings.Hide();
            LobbyScene.Restart(log);
        }, dataDir: dataDir);

        NextStart(dataDir, log =>
        {
            PopupSettingsManager settings = Settings(log);
            Assert.Equal((ThemeVariant.bright, bright), (Account.Current.CurrentTheme, settings.themeName.text));
            settings.OnNextThemeClick();
            Assert.Equal((ThemeVariant.dark, dark), (Account.Current.CurrentTheme, settings.themeName.text));
        });
    }

    [Fact]
    public void TheShuffleButtonShowsWithSeveralStoriesNotWithOneAndATapDealsOtherStoriesToTheCarousel()
    {
        using (Cdn cdn = LobbyScene.Content())
            LobbyScene.StartInLobby(log =>
            {
                Assert.True(Lobby.shuffleButton.activeSelf);
                int[] before = Cards(Lobby.largeItemsParent).Select(c => c.index).ToArray();
                // The first tap explains the shuffle; its continue shuffles.
                Lobby.OnShuffleClick();
                Assert.Equal(HostRun.Text("tutshufflebody"), Popup(ui => ui.genericPopup, log).textBody.text);
                CommonUserInterface.Instance.genericPopup.buttonPositive.onClick.Invoke();
                Engine.RunFrames(30);
                Assert.NotEqual(before, Cards(Lobby.largeItemsParent).Select(c => c.index));
            });
        using (Cdn cdn = ProfileScene.Content())
            ProfileScene.Lobby(ProfileScene.AccountWithAFinishedChapter(), (log, lobby) => Assert.False(lobby.shuffleButton.activeSelf));
    }

    // The server's tables with more of them.
    static string TablesWith(string more) => LobbyScene.ServerTables().Insert(1, more + ", ");

    // The rewards panel as the lobby's scene file holds it, each time the lobby loads: in its fade, hidden until the rewards
    // button shows it, with a free pass row for anthology 1.
    static void RewardsPanelOnLoad() => UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
    {
        if (scene.name != "SceneLobby2") return;
        Lobby.rewardItem.transform.SetParent(Lobby.rewardFade.transform, false);
        Lobby.rewardFade.SetActive(false);
        RewardOption freePass = LobbyScene.Add<RewardsItem>(Lobby.rewardItem).rewardFreePass;
        (freePass.rewardType, freePass.extraData) = (RewardSource.rewardFreePass, "1");
    };

    [Fact]
    public void AFreePassStartedFromTheRewardsPanelOffersPlayAfterTheRestartAndPlayOpensItsStory()
    {
        using Cdn cdn = LobbyScene.Content();
        string dataDir = HostRun.NewDataDir("lobby");
        // The free pass of anthology 1 runs for a day, as an event with no lobby card of its own.
        using var server = new ServerData(dataDir, TablesWith("\"liveEvents\": [{\"freePassIndex\": \"1\", \"eventIsHidden\": true, \"endsAt\": "
            + (DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 86400) + "}]"));
        LobbyScene.Run(dataDir, log =>
        {
            RewardsPanelOnLoad();
            LobbyScene.ToLobby(log);
            RewardOption Row() => Lobby.rewardItem.GetComponent<RewardsItem>().rewardFreePass;
            Lobby.OnRewardsButtonClick();
            Engine.RunFrames(30);
            Assert.True(Row().button.gameObject.activeSelf);
            Assert.False(Row().buttonSecondary.gameObject.activeSelf);
            // Its start is confirmed, and the popup's button restarts the game.
            Row().OnActionClick();
            GenericPopupManager done = Popup(ui => ui.genericPopup, log);
            Assert.Equal(HostRun.Text("freepasssuccess"), done.textBody.text);
            done.buttonPositive.onClick.Invoke();
            Assert.True(Engine.RunUntil(() => !SceneLobbyManager2.lobbyIsActive, 300), log.ToString());
            LobbyScene.LobbyLoaded(log);

            // The started pass offers play, which opens its story's focus card.
            Lobby.OnRewardsButtonClick();
            Assert.True(Engine.RunUntil(() => Row().buttonSecondary.gameObject.activeSelf, 300), log.ToString());
            Assert.False(Row().button.gameObject.activeSelf);
            Row().OnActionSecondaryClick();
            Assert.True(Engine.RunUntil(() => Lobby.focusFade.activeSelf, 300), log.ToString());
            Assert.Equal(1, Lobby.focusItem.GetComponent<FocusItem>().currentAnthologyIndex);
        });
    }

    // The account on the server's ledger, its last sync moved the given days back.
    static SimpleJSON.JSONNode ServerAccount(string dataDir, int daysBack = 0)
    {
        string path = Path.Combine(dataDir, "server-ledger.json");
        SimpleJSON.JSONArray ledger = SimpleJSON.JSON.Parse(File.ReadAllText(path)).AsArray;
        SimpleJSON.JSONNode account = Enumerable.Range(0, ledger.Count).Select(i => ledger[i]).Single(a => a["uid"] == Account.Current.Email);
        account["sday"] = account["sday"].AsLong - daysBack;
        File.WriteAllText(path, ledger.ToString());
        return account;
    }

    [Fact]
    public void APlayerBackAfterTheTablesDaysSeesTheWelcomeBackRewardAndOneBackSoonerSeesNone()
    {
        using Cdn cdn = LobbyScene.Content();
        string dataDir = HostRun.NewDataDir("lobby");
        // Three days away bring two energy and ten diamonds.
        using var server = new ServerData(dataDir, TablesWith("\"returnReward\": {\"days\": 3, \"e\": 2, \"h\": 10}"));
        LobbyScene.Run(dataDir, log =>
        {
            // The popup is hidden in the lobby's scene file.
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == "SceneLobby2") Lobby.returnRewardManager.gameObject.SetActive(false); };
            LobbyScene.ToLobby(log);
            ServerAccount(dataDir, 2);
            LobbyScene.Restart(log);
            Assert.False(Lobby.returnRewardManager.gameObject.activeSelf);
            ServerAccount(dataDir, 3);
            LobbyScene.Restart(log);
            PopupReturnRewardManager popup = Lobby.returnRewardManager;
            Assert.True(popup.gameObject.activeSelf);
            Assert.Equal(("+2", "+10"), (popup.teaText.text, popup.diamondsText.text));
            Assert.Equal((5, 15), (Account.Current.FirstTypeSpent.GetValue(), Account.Current.FirstTypeGained.GetValue()));
            SimpleJSON.JSONNode ledger = ServerAccount(dataDir);
            Assert.Equal((5, 15), (ledger["e"].AsInt, ledger["h"].AsInt));
        });
    }
}
