// After the chapter, the reward screen and back to the lobby, restarting a story, and a story's save slots.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[Collection("Engine")]
public class AfterChapterTests
{
    // A chapter of one narrator line, then its end.
    static readonly string ShortChapter = StoryChapter.Ink(
        "\"^$DEFAULTLANG lang(en)\",\"\\n\",\"^Narrator: The end. \",\"#\",\"^narrator\",\"/#\",\"\\n\",\"^$CHAPTEND id(1)\",\"\\n\",\"end\"");

    // The lobby's content, and the reward scene of the chapter's anthology: the camera with its bloom, and the manager.
    static Cdn Content()
    {
        Cdn cdn = LobbyScene.Content();
        cdn.Bundle("aby0prw2", Cdn.Asset<AssetAnthologyPreview2>("assetAnthology0Preview2", new { index = 0, thumbnailLargeFrames = new[] { "frame" } }));
        cdn.Bundle(AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.AssetBundleAnthologyReward, 0),
            Cdn.Scene(AssetBundleNameFormatter.BuildAssetNameWithPlaceholders(LoadableAsset.SceneAnthologyReward, 0),
                new[] { "ImageEffectsSelector", "UnityStandardAssets.ImageEffects.Bloom" }, new[] { "SceneRewardManager" }));
        return cdn;
    }

    // What the reward scene file sets: the manager's bloom is the scene camera's, and its counters count up.
    static void FillRewardScene(GameObject[] scene)
    {
        SceneRewardManager m = scene.Select(o => o.GetComponent<SceneRewardManager>()).First(c => c != null);
        m.imageEffectsUI2 = scene.Select(o => o.GetComponent<ImageEffectsSelector>()).First(c => c != null);
        foreach (TMPro.TextMeshProUGUI text in new[] { m.textHardCurrencyAmount, m.textHardCurrencyIncrement })
            text.gameObject.AddComponent<AnimationTextIncrement>();
    }

    // The lobby loads its content before the story opens; the reward scene is filled as it loads.
    static void ToLobby(StringWriter log)
    {
        LobbyScene.FillOnLoad();
        LobbyScene.ToLobby(log);
        Func<string[][], GameObject[]> build = Engine.BuildScene;
        Engine.BuildScene = objects => objects.Any(o => o.Contains("SceneRewardManager")) ? HostProgram.Build(objects, FillRewardScene) : build(objects);
    }

    [Fact]
    public void TheChapterEndsOnTheRewardScreenAndItsContinueGoesBackToTheLobby()
    {
        using Cdn cdn = Content();
        using var server = new ServerData(HostRun.NewDataDir("reward"), LobbyScene.ServerTables("{\"h\": 5}"));
        StoryChapter.Play(ShortChapter, () =>
        {
            int diamonds = Account.Current.FirstTypeGained.GetValue();
            Assert.True(StoryChapter.One<TapToContinueManager>(60));
            Engine.RunFrames(5);
            Input.Tap();
            StoryChapter.RatePopup().buttonNegative.onClick.Invoke();
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<SceneRewardManager>() != null, 400));
            Engine.RunFrames(100);
            // A chapter's first reward, from the server's balance, counted up on the screen.
            SceneRewardManager reward = Object.FindObjectOfType<SceneRewardManager>();
            Assert.Equal(diamonds + 15, Account.Current.FirstTypeGained.GetValue());
            Assert.Equal("15", reward.textHardCurrencyIncrement.text);
            Assert.Equal((diamonds + 15).ToString(), reward.textHardCurrencyAmount.text);

            // Doubling asks to watch a video; with the ad path off, the answer is the ads error.
            GenericPopupManager popup = CommonUserInterface.Instance.genericPopup;
            reward.OnDoubleRewardsClick();
            Engine.RunFrames(30);
            Assert.Equal(HostRun.Text("doublerewardbody"), popup.textBody.text);
            popup.buttonPositive.onClick.Invoke();
            Engine.RunFrames(30);
            Assert.True(popup.gameObject.activeInHierarchy);
            Assert.Equal(HostRun.Text("adserrorbody"), popup.textBody.text);
            popup.buttonPositive.onClick.Invoke();

            reward.OnContinueClick();
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<SceneLobbyManager2>() != null && SceneLobbyManager2.lobbyIsActive, 900));
            Assert.Null(Object.FindObjectOfType<SceneRewardManager>());
        }, ToLobby);
    }

    // The chapter's one line, shown once its tap prompt is there; a tap then ends the chapter on the rate popup.
    static GenericPopupManager PlayToTheEnd()
    {
        Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<DialogNarratorManager>().Any(d => d.textBody.text.TrimEnd() == "The end."), 60));
        Assert.True(StoryChapter.One<TapToContinueManager>(60));
        Input.Tap();
        return StoryChapter.RatePopup();
    }

    static int ServerEnergy() =>
        SimpleJSON.JSON.Parse(File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("GAME_DATA_DIR"), "server-ledger.json")))[0]["e"].AsInt;

    [Fact]
    public void TheRatePopupRestartsTheEpisodeForOneEnergyAndWithoutEnergyComesBack()
    {
        using Cdn cdn = Content();
        using var server = new ServerData(HostRun.NewDataDir("restartepisode"), LobbyScene.ServerTables("{\"h\": 5, \"e\": 1}"));
        StoryChapter.Play(ShortChapter, () =>
        {
            GenericPopupManager confirm = CommonUserInterface.Instance.genericPopupTwoButtons;
            PlayToTheEnd().buttonPositive.onClick.Invoke();
            Assert.True(Engine.RunUntil(() => confirm.gameObject.activeInHierarchy, 30));
            Assert.Equal(1, ServerEnergy());
            confirm.buttonPositive.onClick.Invoke();
            // The energy is taken and the app restarts into the lobby keeping the story; the chapter then starts again (with
            // the key of the server's signed start) from its first line.
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<SceneStoryManager>() == null, 300));
            Assert.Equal(0, ServerEnergy());
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<SceneLobbyManager2>() != null && SceneLobbyManager2.lobbyIsActive, 900));
            Assert.Equal(StoryChapter.Story, Account.Current.ActiveSlot);
            StoryChapter.Start();
            // The save that the chapter's end left is dropped as corrupt, with a notice that the player closes.
            CommonUserInterface.Instance.genericPopup.buttonPositive.onClick.Invoke();

            // With no energy left, the game says so; its second button brings the rate popup back.
            PlayToTheEnd().buttonPositive.onClick.Invoke();
            Assert.True(Engine.RunUntil(() => confirm.gameObject.activeInHierarchy, 30));
            confirm.buttonPositive.onClick.Invoke();
            GenericPopupManager popup = CommonUserInterface.Instance.genericPopup;
            Assert.True(Engine.RunUntil(() => popup.gameObject.activeInHierarchy, 120));
            Assert.Equal(HostRun.Text("areyousurerestartnotea"), popup.textBody.text);
            popup.buttonClose.onClick.Invoke();
            StoryChapter.RatePopup();
        }, ToLobby);
    }

    // A focus card's save-slot entries, as the lobby scene file holds them (three; the popup that names a slot is the
    // boot scene's).
    static SaveSlotsItem SlotsOf(FocusItem focus)
    {
        SaveSlotsItem slots = focus.saveSlotsItem;
        slots.transform.SetParent(focus.saveSlotsFade.transform, false);
        for (int i = 0; i < 3; i++)
        {
            var entry = new GameObject("slot" + i, typeof(RectTransform)).AddComponent<SaveSlotObject>();
            entry.transform.SetParent(slots.transform, false);
            foreach (System.Reflection.FieldInfo f in typeof(SaveSlotObject).GetFields())
            {
                var go = new GameObject(f.Name, typeof(RectTransform), typeof(CanvasGroup));
                go.transform.SetParent(entry.transform, false);
                if (f.FieldType == typeof(TMPro.TextMeshProUGUI)) f.SetValue(entry, go.AddComponent<TMPro.TextMeshProUGUI>());
                else if (f.FieldType == typeof(GameObject)) { go.AddComponent<UnityEngine.UI.Button>(); f.SetValue(entry, go); }
            }
            slots.saveSlots.Add(entry);
        }
        return slots;
    }

    static FocusItem OpenFocusCard(int anthology)
    {
        LobbyScene.Lobby.scrollView0Content.GetComponentsInChildren<ThumbnailItem>(true).First(c => c.index == anthology).OpenFocusPanelOnPointerUp();
        Engine.RunFrames(30);
        return LobbyScene.Lobby.focusItem.GetComponent<FocusItem>();
    }

    [Fact]
    public void RestartingAStoryFromItsFocusCardNeedsEnergyThenResetsItAndStartsItsChapter()
    {
        using Cdn cdn = LobbyScene.Content();
        LobbyScene.StartInLobby(log =>
        {
            LobbyScene.FirstChapterPlayed(2);
            LobbyScene.Restart(log);
            OpenFocusCard(2);
            PopupStoryRestartManager restart = CommonUserInterface.Instance.GetStoryRestartPopup();
            GenericPopupManager popup = CommonUserInterface.Instance.genericPopup;

            // No energy in the ledger: the restart is refused with the game's own popup, and nothing is reset or asked.
            LobbyScene.Lobby.OnRestartClick();
            Engine.RunFrames(10);
            Assert.True(restart.gameObject.activeInHierarchy);
            int mark = log.ToString().Length;
            restart.RestartStory();
            Engine.RunFrames(60);
            Assert.False(restart.gameObject.activeSelf);
            Assert.Equal(HostRun.Text("nomoreenergy"), popup.textBody.text);
            Assert.Equal(new[] { 0, 0 }, Account.Current.GetStorySave(20).State.Progress);
            Assert.DoesNotContain("startPlayChapter", log.ToString().Substring(mark));
            popup.buttonClose.onClick.Invoke();

            // A gift code brings one energy; the restart resets the story and asks the server to start its chapter
            // (whose unsigned reply then stops at the not-genuine popup).
            PromoCodesManager.backendOperationResult = -1;
            EventDispatcher.Instance.DispatchStringPayload("OnPopupPromoCodesReadInputEndEdit", "GIFT10");
            Assert.True(Engine.RunUntil(() => PromoCodesManager.backendOperationResult == 1 && !App42Manager.Instance.IsBusy(), 300));
            Assert.Equal(1, Account.Current.FirstTypeSpent.GetValue());
            popup.buttonPositive.onClick.Invoke();
            LobbyScene.Lobby.OnRestartClick();
            Engine.RunFrames(10);
            mark = log.ToString().Length;
            restart.RestartStory();
            Engine.RunFrames(60);
            Assert.Equal(new[] { -1, -1 }, Account.Current.GetStorySave(20).State.Progress);
            Assert.Contains("startPlayChapter", log.ToString().Substring(mark));

            // The lobby's restart story button restarts the story that the focus card shows, and the anthology goes back to it.
            LobbyScene.FirstChapterPlayed(2);
            LobbyScene.Lobby.OnRestartStoryClick();
            Engine.RunFrames(60);
            Assert.Equal(new[] { -1, -1 }, Account.Current.GetStorySave(20).State.Progress);
            Assert.Equal(0, Account.Current.GetOrAddStory(2).ReadProgress(-1));
        }, "{\"h\": 5, \"e\": 0, \"emax\": 3, \"esec\": 3600}");
    }

    [Fact]
    public void SaveSlotsAreNamedDeletedAndSwitchedFromTheFocusCardAndTheChosenSlotIsKept()
    {
        using Cdn cdn = LobbyScene.Content();
        string dir = HostRun.NewDataDir("slots");
        LobbyScene.StartInLobby(log =>
        {
            // The story's first chapter played in slot 0, its second too in slot 1.
            LobbyScene.FirstChapterPlayed(2);
            Account.Current.GetStorySave2(20, 1).State.Progress = new[] { 1, 1 };
            LobbyScene.Restart(log);
            FocusItem focus = OpenFocusCard(2);
            SaveSlotsItem slots = SlotsOf(focus);
            focus.OnSaveSlotsClick();
            Engine.RunFrames(30);
            // Slot 0 is the one in use; the three are free; an empty slot gets no save by being shown; a first opening
            // explains the slots.
            Assert.Equal(new[] { true, false, false }, slots.saveSlots.Select(o => o.selectionButtonActive.activeSelf));
            Assert.All(slots.saveSlots, o => Assert.False(o.selectionButtonInactive.activeSelf));
            Assert.Null(Account.Current.GetStorySave(20, 2));
            CommonUserInterface.Instance.genericPopup.buttonPositive.onClick.Invoke();

            // Naming slot 2: an empty name is refused, a name is kept.
            SaveSlotData anthology = Account.Current.FindAnthologyState(2);
            PopupSaveSlotInput input = CommonUserInterface.Instance.popupSaveSlotInput;
            foreach (string name in new[] { "", "Castle" })
            {
                slots.saveSlots[2].OnEditButtonClick();
                Assert.True(input.gameObject.activeInHierarchy);
                input.textInput.text = name;
                input.OnEndEdit();
                Assert.Equal(name, anthology.GetSlotText(2));
                Assert.Equal(name.Length > 0, SaveSlotsItem.slotEdited);
            }
            Assert.Equal("Castle", slots.saveSlots[2].slotText.text);

            // Deleting slot 1, once confirmed, resets its story.
            slots.saveSlots[1].OnDeleteButtonClick();
            Engine.RunFrames(30);
            CommonUserInterface.Instance.genericPopupTwoButtons.buttonPositive.onClick.Invoke();
            Assert.True(Account.Current.GetStorySave(20, 1).State.AreBothSlotsUnset());
            CommonUserInterface.Instance.genericPopup.buttonPositive.onClick.Invoke();

            // Switching to slot 2, once confirmed: the story's next chapter plays from that slot.
            slots.saveSlots[2].OnSelectionButtonClick();
            Engine.RunFrames(30);
            CommonUserInterface.Instance.genericPopupTwoButtons.buttonPositive.onClick.Invoke();
            Engine.RunFrames(60);
            Assert.Equal(2, Account.Current.GetSaveSlotForStory(20));
        }, dataDir: dir);

        // The next start keeps the chosen slot and its name (read as the boot scene wakes, before any download).
        HostRun.Run(0, log =>
        {
            Assert.Equal(2, Account.Current.FindAnthologyState(2).DefaultSlot);
            Assert.Equal("Castle", Account.Current.FindAnthologyState(2).GetSlotText(2));
        }, dir);
    }
}
