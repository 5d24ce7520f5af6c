// Area A: core and save model (AppManager frame tick, timers, events, account and story saves), driven through the game's own code.
using System.IO;
using SimpleJSON;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class AreaATests
{
    // A new process on an empty data folder: a clean engine and a new account.
    static void Fresh() => HostRun.NewProcess(HostRun.NewDataDir("area-a"));

    static AppManager StartAppManager()
    {
        var go = new GameObject("AppManager");
        return go.AddComponent<AppManager>();
    }

    [Fact]
    public void AppManagerTicksNamedTimersAndDelayedEventsEachFrame()
    {
        // Fresh() gives each test its own empty data folder and a new engine, so counters,
        // listeners and the account start blank.
        Fresh();
        // The AppManager's Update steps every CooldownTimer, so without it neither event below
        // would fire.
        StartAppManager();
        int timerEvents = 0, delayedEvents = 0;
        EventDispatcher.Instance.RegisterListener("AreaATimerDone", () => timerEvents++);
        EventDispatcher.Instance.RegisterListener("AreaADelayed", () => delayedEvents++);
        CooldownTimer timer = CooldownTimer.CreateTracked(0.5f, "AreaATimerDone");
        // The 0.25 s delayed event is due before the 0.5 s timer, so the next asserts expect it to
        // arrive first, with the timer event still at 0.
        EventDispatcher.Instance.Dispatch("AreaADelayed", 0.25f);

        // RunUntil returns false if the condition still fails after the frame cap (200 here),
        // which fails the assert instead of hanging the test.
        Assert.True(Engine.RunUntil(() => delayedEvents > 0, 200));
        Assert.Equal(0, timerEvents);
        Assert.True(Engine.RunUntil(() => timerEvents > 0, 200));
        Assert.True(timer.IsFinished());
        Assert.Equal(0f, timer.GetRemaining());
        // The flag is handed out once: the first call returns true, and a second call right after
        // returns false.
        Assert.True(timer.TryConsumeFlagE());
        Assert.False(timer.TryConsumeFlagE());

        // Each event fires once; a reset timer fires its event again.
        Engine.RunFrames(60);
        Assert.Equal(1, timerEvents);
        Assert.Equal(1, delayedEvents);
        // ResetTimerTo restarts the finished timer with 0.1 s left, so it fires its event a second
        // time, raising the count from 1 to 2.
        timer.ResetTimerTo(0.1f);
        Assert.True(Engine.RunUntil(() => timerEvents == 2, 100));
        CooldownTimer.ReleaseTimer(timer);
    }

    [Fact]
    public void AStartedCountdownRunsUntilItsEndUnderTheAppManagersTick()
    {
        Fresh();
        StartAppManager();
        // A pooled timer is handed back with ReleaseToPool once the test is done with it.
        PooledTimer hint = PooledTimer.Acquire(877f);
        hint.StartCountdown(60f);
        Engine.RunFrames(5);

        Assert.False(hint.IsFinished());
        Assert.False(hint.ConsumeFinishPending());
        // Five frames are only a small part of the 60 s countdown, so progress stays near its
        // start, inside 0 to 0.1.
        Assert.InRange(hint.GetProgress(), 0f, 0.1f);
        PooledTimer.ReleaseToPool(hint);
    }

    [Fact]
    public void PausingTheAppSavesTheAccountAndASavedProfileLoadsBack()
    {
        Fresh();
        StartAppManager();
        Account.Current.SetFlagBit(3);
        Account.Current.SetFlagBit(33);
        Account.Current.AddWishedCard2(12);
        // Sending the pause event is what writes the account file that the next lines read back.
        Engine.SendApplicationPause(true);

        string file = Path.Combine(Application.persistentDataPath, Account.AccountFileName);
        Assert.True(File.Exists(file));
        JSONObject saved = (JSONObject)JSON.Parse(File.ReadAllText(file));
        // Bits 3 and 33 each read back as 8, one in tbits and one in tbits2, so each bit lands in
        // its own word.
        Assert.Equal(8, saved["tbits"].AsInt);
        Assert.Equal(8, saved["tbits2"].AsInt);

        // A server reply's save is kept, then applied once.
        Account.Current.DeleteAllData();
        Assert.False(Account.Current.IsCompletedFlagSet(33));
        Assert.True(Account.Current.HasNoProfileData());
        // SetProfileData only holds the save as pending; the flags stay cleared until
        // ApplyPendingSave.
        Account.Current.SetProfileData(saved);
        Assert.False(Account.Current.HasNoProfileData());
        Account.Current.ApplyPendingSave();
        // Applying the pending save also clears it, so the account reports no profile data again.
        Assert.True(Account.Current.HasNoProfileData());
        Assert.True(Account.Current.IsCompletedFlagSet(3));
        Assert.True(Account.Current.IsCompletedFlagSet(33));
        Assert.False(Account.Current.IsCompletedFlagSet(4));
        Assert.Equal(12, Account.Current.PurchaseLog[0].AsInt);
    }

    [Fact]
    public void WishedCardsAreRemovedAndCollectedOnesPruned()
    {
        Fresh();
        Account.Current.AddWishedCard2(1);
        Account.Current.AddWishedCard2(2);
        Account.Current.AddWishedCard2(3);
        Account.Current.RemoveWishedCard(2);
        // Quotes and spaces are stripped so the JSON text compares the same in any format;
        // removing 2 from [1,2,3] leaves [1,3].
        Assert.Equal("[1,3]", Account.Current.PurchaseLog.ToString().Replace("\"", "").Replace(" ", ""));

        // Loading the collected cards drops the wished ones already collected.
        var collected = new JSONArray();
        collected.Add(3);
        // Card 3 is in the collected list, so it is pruned from the wished cards, leaving only
        // [1].
        Account.Current.LoadExcludedStoryIds(collected);
        Assert.Equal(1, Account.Current.PurchaseLog.Count);
        Assert.Equal(1, Account.Current.PurchaseLog[0].AsInt);
    }

    [Fact]
    public void StorySaveRoundTripsThroughItsJsonAndGivesTheNextChapter()
    {
        Fresh();
        SaveStateSync save = Account.Current.GetStorySave2(1000007, 2);
        // Asking again with the same story id and slot returns the same instance, not a new save.
        Assert.Same(save, Account.Current.GetStorySave2(1000007, 2));
        Assert.Equal(1000007, save.State.Index);
        Assert.True(save.State.AreBothSlotsUnset());
        Assert.Equal(0, save.State.ComputeNextIndexE());

        save.State.Progress = new[] { 3, 3 };
        save.State.Checkpoint = 5;
        save.State.ToggleFlagB(3);
        save.State.AddFlag(5);
        save.Data.Environment = "forest";
        JSONObject json = save.ExportFullState(false);

        var loaded = new SaveStateSync(json, false);
        Assert.Equal(2, loaded.SlotId);
        Assert.Equal(1000007, loaded.State.Index);
        Assert.False(loaded.State.AreBothSlotsUnset());
        // With both progress slots at 3, the next index is 4.
        Assert.Equal(4, loaded.State.ComputeNextIndexE());
        Assert.Equal(5, loaded.State.Checkpoint);
        Assert.True(loaded.State.HasFlagA(3));
        Assert.False(loaded.State.HasFlagA(2));
        Assert.True(loaded.State.HasFlagA(5));
        Assert.Equal("forest", loaded.Data.Environment);

        // A chapter in progress (slots differ) resumes that chapter.
        loaded.State.Progress = new[] { 4, 3 };
        Assert.True(loaded.State.SlotsDiffer());
        // Here the slots differ, so the next index is the first slot's 4, not one past the second
        // slot's 3.
        Assert.Equal(4, loaded.State.ComputeNextIndexE());
    }
}
