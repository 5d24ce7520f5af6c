// Issue 21: the server stand-in answers from its ledger of accounts and the tables of a data file that the test writes,
// so that each job reaches its result through the game's own code.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[Collection("Engine")]
public class ServerTests
{
    // The server's tables: a product, the wheel's one prize, ad rewards, a promo code, and what a new account starts with
    // (energy comes back one unit an hour, up to 2).
    const string Data = @"{
        ""products"": [{ ""pid"": ""pack1"", ""t"": 0, ""h"": 100, ""dp"": ""4,99"", ""u"": ""Pack"" }],
        ""wheel"": [{ ""it"": 0, ""a"": 25 }],
        ""adRewards"": [{ ""rwt"": 0, ""amt"": 3 }, { ""rwt"": 1, ""amt"": 7 }],
        ""promoCodes"": [{ ""code"": ""WELCOME5"", ""h"": 5, ""e"": 1 }],
        ""start"": { ""h"": 10, ""e"": 2, ""spns"": 1, ""emax"": 2, ""esec"": 3600 } }";

    // A start of the game on the data folder, as a new process: the account is built again from the folder, and the
    // server reads the data file. A player past onboarding stays in the lobby.
    static string Start(string dir, Action<StringWriter> more, bool pastOnboarding = false)
    {
        Directory.CreateDirectory(dir);
        string data = Path.Combine(dir, "server-data.json");
        File.WriteAllText(data, Data);
        Environment.SetEnvironmentVariable("GAME_SERVER_DATA", data);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
        typeof(Account).GetField("Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        if (pastOnboarding) { Account.Current.AddUnlockedId(1); Account.Current.SaveProgress(); }
        try { return HostRun.Run(30, more, dir); }
        finally { Environment.SetEnvironmentVariable("GAME_SERVER_DATA", null); Environment.SetEnvironmentVariable("GAME_DATA_DIR", null); }
    }

    // Another device on the same server: the game's own files of the folder are gone, the server's ledger stays.
    static void NewDevice(string dir)
    {
        foreach (string file in Directory.GetFiles(dir))
            if (!file.EndsWith("server-ledger.json") && !file.EndsWith("server-data.json")) File.Delete(file);
    }

    // One request of the game's, sent once the server is free, run until its success event.
    static void Request(Action<string, string> send)
    {
        WaitFree();
        string ok = "OnServerTestOk" + Guid.NewGuid().ToString("N");
        bool done = false;
        EventDispatcher.Instance.RegisterListener(ok, () => done = true);
        send(ok, "OnServerTestFailed");
        Assert.True(Engine.RunUntil(() => done, 300));
    }

    static void WaitFree() => Assert.True(Engine.RunUntil(() => !App42Manager.Instance.IsBusy(), 900));

    static void Sync() => Request((ok, fail) => BackendOperationsManager.Instance.RequestBasicSync(ok, fail, false));

    static int Diamonds => Account.Current.FirstTypeGained.GetValue();

    [Fact]
    public void AProductBoughtAndPaidShowsItsDiamondsAfterTheNextSync()
    {
        Start(HostRun.NewDataDir("server"), log =>
        {
            IPurchasingService store = PurchaseManagerBridge.Instance.GetPurchaseManager();
            Assert.True(Engine.RunUntil(store.IsInitialized, 900));
            bool paid = false, validated = false;
            EventDispatcher.Instance.RegisterListener("OnPurchaseSuccess", () => paid = true);
            EventDispatcher.Instance.RegisterListener("OnValidatePendingProcessed", () => validated = true);
            StoreStandIn.NextPurchasePays = true;
            store.StartPurchase("pack1");
            Assert.True(Engine.RunUntil(() => paid, 30));
            WaitFree();
            PurchaseManagerBridge.Instance.StartCoroutine(store.ValidatePendingProducts());
            Assert.True(Engine.RunUntil(() => validated, 300));
            Assert.True(PurchaseState.ValidateSuccess == store.GetState(), log.ToString());
            Sync();
            Assert.Equal(110, Diamonds);
        });
    }

    [Fact]
    public void ARewardedAdCreditsTheTablesAmount()
    {
        Start(HostRun.NewDataDir("server"), _ =>
        {
            Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<SceneLobbyManager2>() != null, 300));
            SceneLobbyManager2.incentAdResultAmount = 0;
            SceneLobbyManager2.incentAdResultRewardType = 1;
            // What the ads manager raises when the lobby's rewarded ad completes.
            WaitFree();
            EventDispatcher.Instance.Dispatch("OnLobbyStoryManagerAdsProviderAdSuccess");
            Assert.True(Engine.RunUntil(() => SceneLobbyManager2.incentAdResultAmount == 7, 300));
            Sync();
            Assert.Equal(17, Diamonds);
        }, pastOnboarding: true);
    }

    [Fact]
    public void EnergyRunsOutAndItsTimerRuns()
    {
        Start(HostRun.NewDataDir("server"), _ =>
        {
            foreach (int left in new[] { 1, 0, -1 })
            {
                Request((ok, fail) => BackendOperationsManager.Instance.RequestConsumeEnergy(ok, fail, 0, 1, 0));
                Assert.Equal(left, SceneStoryManager.consumeEnergyBackendOperationResult);
            }
            Sync();
            Assert.Equal(0, Account.Current.FirstTypeSpent.GetValue());
            Assert.InRange(SceneLobbyManager2.energyFireTime, 3500, 3600);
        });
    }

    [Fact]
    public void AValidPromoCodeCreditsOnceAndAnUnknownOneFails()
    {
        Start(HostRun.NewDataDir("server"), _ =>
        {
            Sync();
            foreach ((string code, int result, int diamonds) in new[] { ("welcome5", 1, 15), ("WELCOME5", 0, 15), ("nosuchcode", 0, 15) })
            {
                PromoCodesManager.backendOperationResult = -1;
                WaitFree();
                // What the promo code popup raises with the code typed.
                EventDispatcher.Instance.DispatchStringPayload("OnPopupPromoCodesReadInputEndEdit", code);
                Assert.True(Engine.RunUntil(() => PromoCodesManager.backendOperationResult >= 0 && !App42Manager.Instance.IsBusy(), 300));
                Assert.Equal(result, PromoCodesManager.backendOperationResult);
                Assert.Equal(diamonds, Diamonds);
                if (result == 1)
                {
                    // The game's popup shows what the code gave, each currency its own amount.
                    GenericPopupManager popup = CommonUserInterface.Instance.genericPopup;
                    Assert.Equal(("+5", "+1"), (popup.textDiamonds.text, popup.textEnergy.text));
                }
            }
            Assert.Equal(3, Account.Current.FirstTypeSpent.GetValue());
        });
    }
}
