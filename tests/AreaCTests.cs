// Area C: server, sign-in, store, ads and analytics, driven through the game's own code against the stand-ins.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class AreaCTests
{
    // One scene object per component, built as the host builds a scene's objects (its references filled with blank
    // placeholders, as a scene file would set them).
    static T Make<T>() where T : Component => HostProgram.Build(new[] { new[] { typeof(T).Name } })[0].GetComponent<T>();

    // A new process with the managers of the boot scene that the server requests need, built as one scene.
    static void Services()
    {
        HostRun.NewProcess(HostRun.NewDataDir("area-c"));
        HostProgram.Build(new[] { "AppManager", "App42Manager", "BackendOperationsManager", "LanguageManager", "CommonUserInterface", "FirebaseAnalyticsManager", "AssetsManager" }
            .Select(name => new[] { name }).ToArray());
    }

    static Func<bool> Heard(string eventName)
    {
        bool heard = false;
        EventDispatcher.Instance.RegisterListener(eventName, () => heard = true);
        return () => heard;
    }

    [Fact]
    public void DefaultBundlesPrefetchedAheadAreReplayedWithoutANewRequest()
    {
        Services();
        Make<PurchaseManagerBridge>();
        Make<LiveEventsManager>();
        Account.Current.Email = "player-1";
        var loaded = Heard("OnTestDefaultBundlesSuccess");
        BackendOperationsManager backend = BackendOperationsManager.Instance;

        // As the story scene does: the batch is sent ahead and its answer held, not dispatched.
        backend.RequestLoadDefaultBundles("OnTestDefaultBundlesSuccess", "OnTestDefaultBundlesException", true);
        Engine.RunFrames(30);
        Assert.False(loaded());
        Assert.True(backend.RequestIsCached("getDefaultBundles"));

        // As the lobby does: the held answer is applied and its event raised, and the entry is used up.
        backend.RequestLoadDefaultBundles("OnTestDefaultBundlesSuccess", "OnTestDefaultBundlesException", false);
        Assert.True(Engine.RunUntil(loaded, 30));
        Assert.False(backend.RequestIsCached("getDefaultBundles"));
    }

    [Fact]
    public void AdsStartOnceTrackingIsAllowedAndARewardedShowReportsCompletion()
    {
        HostRun.NewProcess(HostRun.NewDataDir("area-c"));
        Make<AppManager>();
        AdsManager ads = Make<AdsManager>();
        Assert.False(ads.IsReadyRewarded());

        ads.StartCoroutine("WaitForTrackingPermission");
        Assert.True(Engine.RunUntil(() => ads.IsReadyRewarded() && ads.IsReadyNonRewarded(), 30));

        var completed = Heard("OnTestAdCompleted");
        ads.ShowAdRewarded("OnTestAdCompleted", "OnTestAdSkipped", "OnTestAdFailed");
        Assert.True(Engine.RunUntil(completed, 30));
    }

    [Fact]
    public void ASecondRequestWhileOneIsRunningIsRefusedByTheSemaphore()
    {
        Services();
        Account.Current.Email = "player-1";
        var firstDone = Heard("OnTestFirstSuccess");
        var secondRefused = Heard("OnTestSecondException");
        var secondDone = Heard("OnTestSecondSuccess");

        App42Manager.Instance.RunCustomCode("basicSync", null, 0, null, "OnTestFirstSuccess", "OnTestFirstException");
        App42Manager.Instance.RunCustomCode("basicSync", null, 0, null, "OnTestSecondSuccess", "OnTestSecondException");

        Assert.Equal(OperationResult.redSemaphore, App42Manager.Instance.GetApp42OperationCode());
        Assert.True(Engine.RunUntil(() => firstDone() && secondRefused(), 60));
        Assert.False(secondDone());
        Assert.Equal(OperationResult.success, App42Manager.Instance.GetApp42OperationCode());
    }
}
