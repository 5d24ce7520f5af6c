// The server stand-in answers from its ledger of accounts and the tables of a data file that the test writes,
// so that each job reaches its result through the game's own code.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ServerTests
{
    // The server's tables: a product (the store is set up with it), ad rewards, and a new account's diamonds.
    const string Data = @"{
        ""products"": [{ ""pid"": ""pack1"", ""t"": 0, ""h"": 100, ""dp"": ""4,99"", ""u"": ""Pack"" }],
        ""adRewards"": [{ ""rwt"": 0, ""amt"": 3 }, { ""rwt"": 1, ""amt"": 7 }],
        ""start"": { ""h"": 10 } }";

    // A start of the game on the data folder, as a new process, with the server's tables. A player past onboarding
    // stays in the lobby. The test goes on once the lobby's start requests are answered (the store is set up with the
    // table's products), or once the given condition holds.
    static void Start(string dir, Action<StringWriter> more, bool pastOnboarding = false, Func<bool> until = null)
    {
        using var server = new ServerData(dir, Data);
        if (pastOnboarding) HostRun.SavedAccount(dir, account => account.AddUnlockedId((int)StoryFilter.newFilterSupernatural));
        HostRun.Run(30, log =>
        {
            Assert.True(Engine.RunUntil(until ?? PurchaseManagerBridge.Instance.GetPurchaseManager().IsInitialized, 900), log.ToString());
            more(log);
        }, dir);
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
            Request((ok, fail) => BackendOperationsManager.Instance.RequestBasicSync(ok, fail, false));
            Assert.Equal(17, Account.Current.FirstTypeGained.GetValue());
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
            string linked = HostRun.Text("signinlinkuserpass");
            Assert.True(Engine.RunUntil(() => CommonUserInterface.Instance.genericPopup.textBody.text == linked, 300), log.ToString());
            uid = Account.Current.Email;
        });
        Assert.Equal(24, uid.Length);

        // The new install signs in at its start under the same device name (the one sign-in name the server can read: the
        // rest is sealed in "spld"), and the game restores the first device's account and tells the player.
        HostRun.SwitchDevice(dir);
        string restored = HostRun.Text("signinsuccess");
        Start(dir, _ =>
        {
            Assert.Equal(uid, Account.Current.Email);
            Assert.True(Account.Current.IsCompletedFlagSet(3));
        }, until: () => CommonUserInterface.Instance.genericPopup.textBody.text == restored);
    }

    [Fact]
    public void AFriendsBatchTooLongToSealFailsInsteadOfReportingSuccess()
    {
        Start(HostRun.NewDataDir("server"), _ =>
        {
            // Ten friends' uids are more than one RSA block can seal.
            var friends = new SimpleJSON.JSONArray();
            for (int i = 0; i < 10; i++) friends.Add("friend" + i + "uid000000000000000000");
            bool ok = false, failed = false;
            EventDispatcher.Instance.RegisterListener("OnServerTestFriendsOk", () => ok = true);
            EventDispatcher.Instance.RegisterListener("OnServerTestFriendsFailed", () => failed = true);
            WaitFree();
            BackendOperationsManager.Instance.RequestUpdateUserPublicProfileFriends(friends, false, "OnServerTestFriendsOk", "OnServerTestFriendsFailed");
            Engine.RunFrames(120);
            Assert.Equal((false, true), (ok, failed));
        });
    }
}
