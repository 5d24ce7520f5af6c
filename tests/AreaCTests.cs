// Area C: server, sign-in, store, ads and analytics, driven through the game's own code against the stand-ins.
using System;
using System.Collections;
using System.Reflection;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

[Collection("Engine")]
public class AreaCTests
{
    // One scene object per component, its serialized references filled with blank objects, as a scene file would.
    static T Make<T>() where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        T c = go.AddComponent<T>();
        Fill(c, 0);
        go.SetActive(true);
        return c;
    }

    static void Fill(object target, int depth)
    {
        for (Type t = target.GetType(); t != null && t.Assembly == typeof(AppManager).Assembly; t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsInitOnly || f.GetValue(target) != null) continue;
                Type type = f.FieldType;
                object value = null;
                if (type == typeof(string)) value = "";
                else if (type.IsArray) value = Array.CreateInstance(type.GetElementType(), 0);
                else if (typeof(IList).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null) value = Activator.CreateInstance(type);
                else if (depth < 2 && typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract) value = ScriptableObject.CreateInstance(type);
                else if (depth < 2 && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) && !type.IsAbstract))
                {
                    var go = new GameObject(f.Name);
                    go.SetActive(false);
                    go.transform.SetParent(((Component)target).transform, false);
                    Component c = type == typeof(GameObject) ? go.transform : typeof(Transform).IsAssignableFrom(type) ? go.transform : go.AddComponent(type);
                    if (c.GetType().Assembly == typeof(AppManager).Assembly) Fill(c, depth + 1);
                    go.SetActive(true);
                    value = type == typeof(GameObject) ? go : c;
                }
                if (value != null) f.SetValue(target, value);
            }
    }

    static void Services()
    {
        Engine.Reset();
        Make<AppManager>();
        Make<App42Manager>();
        Make<BackendOperationsManager>();
        Make<LanguageManager>();
        Make<CommonUserInterface>();
        Make<FirebaseAnalyticsManager>();
        Make<AssetsManager>();
    }

    static Func<bool> Heard(string eventName)
    {
        bool heard = false;
        EventDispatcher.Instance.RegisterListener(eventName, () => heard = true);
        return () => heard;
    }

    [Fact]
    public void DeviceSignInRegistersANewUserWithTheServer()
    {
        Services();
        Make<AccountSignInManager>();
        Account.Current.Email = "";
        var signedIn = Heard(AccountSignInManager.onAccountSignInSuccess);

        AccountSignInManager.Instance.StartSignInLogic(LoginProvider.device, SyncMode.auto, LoginProvider.none, 0);

        Assert.True(Engine.RunUntil(signedIn, 300));
        // The server stand-in registered the batch's user: registerUser gave the account its id.
        Assert.False(string.IsNullOrEmpty(Account.Current.Email));
        Assert.Equal((int)LoginProvider.device, Account.Current.ChapterIndex);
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
    public void APurchaseFromTheStoreViewIsAnsweredUnpaid()
    {
        Services();
        PurchaseManagerBridge bridge = Make<PurchaseManagerBridge>();
        ItemCatalog.Instance.LoadAndSortAscending(JSON.Parse("[{\"pid\":\"pack1\",\"t\":0,\"h\":100,\"dp\":\"4,99\"}]").AsArray);
        bridge.GetPurchaseManager().Initialize();
        Assert.True(bridge.GetPurchaseManager().IsInitialized());
        // The fader's screen-wide image, which the scene holds.
        CommonUserInterface.Instance.GetFader().gameObject.AddComponent<UnityEngine.UI.Image>();
        PurchasingViewManager view = Make<PurchasingViewManager>();
        view.teaText.gameObject.AddComponent<AnimationTextIncrement>();
        view.diamondsText.gameObject.AddComponent<AnimationTextIncrement>();
        var failed = Heard("OnPurchaseFailed");

        view.ShowAndPurchaseProduct("pack1", false);

        Assert.True(Engine.RunUntil(failed, 200));
        Assert.Equal(PurchaseState.PurchaseFailed, bridge.GetPurchaseManager().GetState());
        Assert.Equal(UnityEngine.Purchasing.PurchaseFailureReason.PaymentDeclined, bridge.GetPurchaseManager().GetPurchaseFailedReason());
    }

    [Fact]
    public void AdsStartOnceTrackingIsAllowedAndARewardedShowReportsCompletion()
    {
        Engine.Reset();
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
