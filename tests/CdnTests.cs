// Lobby content from a CDN folder of JSON asset bundles, through the host's start.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class CdnTests
{
    // The lobby's default bundles: two anthologies with their previews, one text table, lobby data, the shop view.
    static Cdn LobbyContent()
    {
        var cdn = new Cdn();
        object Anthology(int index) => new { header = new { index, availableStories = new[] { index * 10 } } };
        cdn.Bundle("abhp", Cdn.Asset<AssetHeadersPack>("assetHeadersPack", new
        {
            anthologiesList = new[] { Anthology(1), Anthology(2) },
            storyHeadersList = new[] { new { index = 10, totalChaptersCount = 3, availableChaptersCount = 3 }, new { index = 20, totalChaptersCount = 3, availableChaptersCount = 3 } },
            recommendatioAlgorithmBalance = "balance",
        }), Cdn.Asset<TextAsset>("balance", new { text = "{\"recommendationAlgorithmBalanceEn\": [{\"aind\": 1, \"prir\": 1}, {\"aind\": 2, \"prir\": 2}]}" }));
        cdn.Bundle("abhp2", Cdn.Asset<AssetHeadersPack2>("assetHeadersPack2"));
        cdn.Bundle("abtp", Cdn.Asset<AssetTextPack>("assetTextPack", new { textAssetsCollection = new[] { new { textAssets = new[] { "lobbytexts" } } } }),
            Cdn.Asset<TextAsset>("lobbytexts", new { text = "{\"lobbytexts\": [{\"id\": \"welcome\", \"en\": \"Welcome\"}]}" }));
        cdn.Bundle("abpv", Cdn.Scene("ScenePurchasingView", new[] { "PurchasingViewManager" }));
        cdn.Bundle("abld", Cdn.Asset<AssetLobbyData>("assetLobbyData", new { maxAnthologyIndex = 2 }));
        cdn.Bundle("aby1prw2", Cdn.Asset<AssetAnthologyPreview2>("assetAnthology1Preview2", new { index = 1 }));
        cdn.Bundle("aby2prw2", Cdn.Asset<AssetAnthologyPreview2>("assetAnthology2Preview2", new { index = 2 }));
        return cdn;
    }

    // A new player leaves onboarding for the lobby (filled as its scene file holds it).
    static string RunToLobby(Action<StringWriter> more) => LobbyScene.Run(HostRun.NewDataDir("cdn"), log =>
    {
        LobbyScene.LeaveOnboarding(log);
        more(log);
    });

    static bool Logged(StringWriter log, string text) => log.ToString().Contains(text);

    [Fact]
    public void TheLobbyLoadsTheCdnContentAndRegistersBothAnthologies()
    {
        using Cdn cdn = LobbyContent();
        string text = RunToLobby(log => Assert.True(Engine.RunUntil(() => Logged(log, "cdnActiv_dldCompl_cdnLbyLoadPt2"), 300), log.ToString()));
        Assert.DoesNotContain("cdnActiv_dldFail", text);
        Assert.Equal(new[] { 1, 2 }, AssetsManager.Instance.anthologyAssets.ConvertAll(a => a.header.index));
        Assert.Equal(new[] { 1, 2 }, AssetsManager.Instance.anthologyPreview2Assets.ConvertAll(p => p.index));
        Assert.Equal(2, AssetsManager.Instance.lobbyDataAsset.maxAnthologyIndex);
        Assert.Equal("Welcome", AssetQueries.GetString("welcome", "lobbytexts", Language.en));
        Assert.NotNull(AssetsManager.Instance.purchasingViewManager);
    }

    [Fact]
    public void AMissingBundleShowsTheCdnErrorAndItsRetryLoadsTheLobbyOnceTheFileIsBack()
    {
        using Cdn cdn = LobbyContent();
        string lobbyData = cdn.PathOf("abld");
        File.Move(lobbyData, lobbyData + ".away");
        RunToLobby(log =>
        {
            Assert.True(Engine.RunUntil(() => Logged(log, "cdnActiv_dldFail_cdnLbyLoad"), 900), log.ToString());
            Engine.RunFrames(5);
            Assert.Equal(HostRun.Text("cdnerror"), CommonUserInterface.Instance.genericPopup.textBody.text);
            Assert.Null(AssetsManager.Instance.lobbyDataAsset);
            File.Move(lobbyData + ".away", lobbyData);
            CommonUserInterface.Instance.genericPopup.buttonPositive.onClick.Invoke();
            Assert.True(Engine.RunUntil(() => Logged(log, "cdnActiv_dldCompl_cdnLbyLoadPt2"), 300), log.ToString());
        });
        Assert.Equal(2, AssetsManager.Instance.lobbyDataAsset.maxAnthologyIndex);
    }
}
