// Issue 21: the server stand-in answers from its ledger of accounts and the tables of a data file that the test writes,
// so that each job reaches its result through the game's own code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using SimpleJSON;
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
    // server reads the data file. A player past onboarding stays in the lobby. The test goes on once the lobby's start
    // requests are answered (the store is set up with the table's products), or once the given condition holds.
    static void Start(string dir, Action<StringWriter> more, bool pastOnboarding = false, Func<bool> until = null)
    {
        Directory.CreateDirectory(dir);
        string data = Path.Combine(dir, "server-data.json");
        File.WriteAllText(data, Data);
        Environment.SetEnvironmentVariable("GAME_SERVER_DATA", data);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
        FieldInfo account = typeof(Account).GetField("Instance", BindingFlags.NonPublic | BindingFlags.Static);
        account.SetValue(null, null);
        if (pastOnboarding) { Account.Current.AddUnlockedId(1); Account.Current.SaveProgress(); }
        try
        {
            HostRun.Run(30, log =>
            {
                Assert.True(Engine.RunUntil(until ?? PurchaseManagerBridge.Instance.GetPurchaseManager().IsInitialized, 900), log.ToString());
                more(log);
            }, dir);
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_SERVER_DATA", null);
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", null);
            account.SetValue(null, null);
        }
    }

    // The game's own files in the data folder (the server's ledger and data file are not the device's).
    internal static Dictionary<string, byte[]> DeviceFiles(string dir) => Directory.GetFiles(dir)
        .Where(f => !f.EndsWith("server-ledger.json") && !f.EndsWith("server-data.json")).ToDictionary(f => f, File.ReadAllBytes);

    // Another device on the same server: the game's files are replaced by the given ones (none: a new install).
    internal static void SwitchDevice(string dir, Dictionary<string, byte[]> files = null)
    {
        foreach (string file in DeviceFiles(dir).Keys) File.Delete(file);
        foreach (var file in files ?? new Dictionary<string, byte[]>()) File.WriteAllBytes(file.Key, file.Value);
    }

    static JSONObject Profile(string nickname) => JSON.Parse("{\"nick\":\"" + Convert.ToBase64String(Encoding.UTF8.GetBytes(nickname)) + "\"}").AsObject;

    static void SendProfile(JSONObject profile, JSONObject operations) =>
        Request((ok, fail) => BackendOperationsManager.Instance.RequestGetUserPublicProfile(false, profile, operations, ok, fail));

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

    [Fact]
    public void ASpinWithSpinsLeftGivesTheDrawnPrizeAndWithoutSpinsTheGameOffersMore()
    {
        Start(HostRun.NewDataDir("server"), log =>
        {
            // As the lobby does before it opens the wheel; the basicSync sent ahead reports the account's one spin.
            Request((ok, fail) => BackendOperationsManager.Instance.RequestGetDropChancesBalance(ok, fail));
            Assert.Equal(1, Account.Current.Tokens.GetValue());
            // The wheel as its scene holds it, built as the host builds scene objects, and its art from its bundle.
            AssetsManager.Instance.profileDataAsset4 = ScriptableObject.CreateInstance<AssetProfileData4>();
            AssetsManager.Instance.profileDataAsset4.wheelStarsSprites = new List<Sprite>();
            var wheel = HostProgram.Build(new[] { new[] { "WheelItem" } })[0].GetComponent<WheelItem>();
            Engine.RunFrames(2);

            wheel.OnSpinWheelButtonPointerDown();
            wheel.OnSpinWheelButtonPointerUp();
            Assert.True(Engine.RunUntil(() => log.ToString().Contains("event wofSpinRew_wofResourcesGems"), 300), log.ToString());
            Assert.Equal(25, WheelItem.spinWheelAmount);
            Sync();
            Assert.Equal((35, 0), (Diamonds, Account.Current.Tokens.GetValue()));

            wheel.OnSpinWheelButtonPointerDown();
            string noMoreSpins = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("spinstitlenomorespins");
            Assert.True(Engine.RunUntil(() => CommonUserInterface.Instance.genericPopupThreeButtonsInside.textTitle.text == noMoreSpins, 60));
        }, pastOnboarding: true);
    }

    [Fact]
    public void ASecondDeviceSigningInUnderTheFirstOnesNameGetsItsSaves()
    {
        string dir = HostRun.NewDataDir("server"), uid = null;
        Start(dir, log =>
        {
            Account.Current.SetFlagBit(3);
            Request((ok, fail) => BackendOperationsManager.Instance.RequestSaveSync(ok, fail));
            // The player signs in from the settings with a user name and password, as their popups report them.
            AccountSignInManager.Instance.StartSignInLogic(LoginProvider.token, SyncMode.user, LoginProvider.none, 0);
            EventDispatcher.Instance.DispatchStringPayload("OnPopupUsernameInputEndEdit", "reader79story");
            Engine.RunFrames(12);
            EventDispatcher.Instance.DispatchStringPayload("OnPopupPasswordInputEndEdit", "pass4wordkey1");
            string linked = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("signinlinkuserpass");
            Assert.True(Engine.RunUntil(() => CommonUserInterface.Instance.genericPopup.textBody.text == linked, 300), log.ToString());
            uid = Account.Current.Email;
        });
        Assert.Equal(24, uid.Length);

        // The new install signs in at its start under the same device name (the one sign-in name the server can read: the
        // rest is sealed in "spld"), and the game restores the first device's account and tells the player.
        SwitchDevice(dir);
        string restored = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("signinsuccess");
        Start(dir, _ =>
        {
            Assert.Equal(uid, Account.Current.Email);
            Assert.True(Account.Current.IsCompletedFlagSet(3));
        }, until: () => CommonUserInterface.Instance.genericPopup.textBody.text == restored);
    }

    [Fact]
    public void TwoAccountsBecomeFriends()
    {
        string dir = HostRun.NewDataDir("server"), ann = null;
        Start(dir, _ =>
        {
            SendProfile(Profile("Ann"), null);
            ann = Account.Current.Email;
        });
        Dictionary<string, byte[]> annsDevice = DeviceFiles(dir);

        SwitchDevice(dir);
        Start(dir, _ =>
        {
            JSONObject request = ProfileItem2.GetDefaultOperationsJsonObject(0, true);
            request.Add("fruid", ann);
            SendProfile(Profile("Bob"), request);
            Assert.Equal(1, Account.Current.ServerConfig["fruidres"].AsInt);
        });

        SwitchDevice(dir, annsDevice);
        Start(dir, _ =>
        {
            SendProfile(null, null);
            SocialInbox inbox = Account.Current.CurrentSession.DropChanceTable;
            Assert.Equal("Bob", Assert.Single(inbox.Requests).Nickname);
            JSONObject accept = ProfileItem2.GetDefaultOperationsJsonObject(0, true);
            accept.Add("fraccpid", inbox.Requests[0].Footer);
            SendProfile(null, accept);
            inbox = Account.Current.CurrentSession.DropChanceTable;
            Assert.Empty(inbox.Requests);
            Assert.Equal("Bob", Assert.Single(inbox.Friends).Nickname);
        });
    }
}
