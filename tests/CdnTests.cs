// Lobby content from a CDN folder of JSON asset bundles, through the host's start: a bundle missing from the folder.
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class CdnTests
{
    static bool Logged(StringWriter log, string text) => log.ToString().Contains(text);

    [Fact]
    public void AMissingBundleShowsTheCdnErrorAndItsRetryLoadsTheLobbyOnceTheFileIsBack()
    {
        using Cdn cdn = LobbyScene.Content();
        string lobbyData = cdn.PathOf("abld");
        File.Move(lobbyData, lobbyData + ".away");
        // A new player leaves onboarding for the lobby (filled as its scene file holds it).
        LobbyScene.Run(HostRun.NewDataDir("cdn"), log =>
        {
            LobbyScene.LeaveOnboarding(log);
            Assert.True(Engine.RunUntil(() => Logged(log, "cdnActiv_dldFail_cdnLbyLoad"), 900), log.ToString());
            Engine.RunFrames(5);
            Assert.Equal(HostRun.Text("cdnerror"), CommonUserInterface.Instance.genericPopup.textBody.text);
            Assert.Null(AssetsManager.Instance.lobbyDataAsset);
            File.Move(lobbyData + ".away", lobbyData);
            CommonUserInterface.Instance.genericPopup.buttonPositive.onClick.Invoke();
            Assert.True(Engine.RunUntil(() => Logged(log, "cdnActiv_dldCompl_cdnLbyLoadPt2"), 300), log.ToString());
        });
        Assert.Equal(3, AssetsManager.Instance.lobbyDataAsset.maxAnthologyIndex);
    }
}
