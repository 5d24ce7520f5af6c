// Area D: lobby, shop and settings screens and the other scenes, driven through the game's own code.
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[Collection("Engine")]
public class AreaDTests
{
    static GameObject StartScene(out SceneStartManager manager)
    {
        var go = new GameObject("SceneStart");
        manager = go.AddComponent<SceneStartManager>();
        return go;
    }

    [Fact]
    public void SceneStartSizesTheWindowAndLoadsSceneRestart()
    {
        HostRun.NewProcess(HostRun.NewDataDir("area-d"));
        Screen.SetResolution(1080, 1920, true);
        bool restartBuilt = false;
        Engine.RegisterScene("SceneRestart", () => restartBuilt = true);
        StartScene(out _);

        Engine.RunFrame();
        Assert.True(SceneStartManager.sceneStartHit);
        // A 1920-high screen is below 2080, so the window is 95 % of (1920 - 80), kept at 9:16.
        Assert.Equal(1748, Screen.height);
        Assert.Equal(983, Screen.width);
        Assert.False(Screen.fullScreen);

        Assert.False(restartBuilt);
        Assert.True(Engine.RunUntil(() => restartBuilt, 60));
        // The load waited the routine's 0.25 s first.
        Assert.True(Time.time >= 0.25f);
    }

    [Fact]
    public void SceneStartKeeps1080By1920OnATallScreen()
    {
        HostRun.NewProcess(HostRun.NewDataDir("area-d"));
        Screen.SetResolution(1440, 2560, true);
        Engine.RegisterScene("SceneRestart", () => { });
        StartScene(out _);

        Engine.RunFrame();
        Assert.Equal(1080, Screen.width);
        Assert.Equal(1920, Screen.height);
        Assert.False(Screen.fullScreen);
    }

    // The onboarding scene object holds lists and widgets that its scene file would fill; they are built here.
    static void FillOnboarding(SceneOnboardingManager onb)
    {
        onb.buttonPositiveParent.AddComponent<AnimationCanvasGroupAlpha>();
        onb.buttonPositiveParent.AddComponent<CanvasGroup>();
        for (int i = 0; i < 10; i++)
        {
            onb.selectionList.Add(new GameObject("selection" + i));
            onb.activeList.Add(new GameObject("active" + i));
            onb.inactiveList.Add(new GameObject("inactive" + i));
        }
    }

    [Fact]
    public void NewPlayerPicksGenresThenTheLobbyLoadsAndEndsInTheCdnErrorPopup()
    {
        string text = HostRun.Run(400, log =>
        {
            // A new account has no genres yet, so the lobby sent the player to onboarding.
            var onb = Object.FindObjectOfType<SceneOnboardingManager>();
            Assert.NotNull(onb);
            FillOnboarding(onb);
            onb.OnGenreClick(0);
            onb.OnGenreClick(3);
            onb.OnStep3Continue();
            Assert.True(Account.Current.HasPendingIds());
            log.WriteLine("test: genres chosen");
            Engine.RunFrames(5);
            // The thank-you popup's button finishes onboarding, which restarts the app into the lobby.
            CommonUserInterface.Instance.genericPopup.buttonPositive.onClick.Invoke();
            Engine.RunFrames(900);
        });
        int chosen = text.IndexOf("test: genres chosen");
        string after = text.Substring(chosen);
        int lobby = after.IndexOf("scene SceneLobby2 loaded"), bundles = after.IndexOf("getDefaultBundles");
        int cdn = after.IndexOf("cdnActiv_dldStart_cdnLbyLoadPt1"), fail = after.IndexOf("cdnActiv_dldFail_cdnLbyLoad");
        Assert.True(chosen >= 0 && lobby >= 0 && lobby < bundles && bundles < cdn && cdn < fail, text);
        // Each failed CDN round asks the server again, up to the retry limit, before the popup.
        Assert.Equal(GameConfig2.MaxTierCount, after.Split("cdnActiv_dldStart_cdnLbyLoadPt1").Length - 1);
        Assert.Equal(HostRun.Text("cdnerror"), CommonUserInterface.Instance.genericPopup.textBody.text);
    }

    [Fact]
    public void OnboardingGenreClicksToggleTheCountAndTheContinueButton()
    {
        HostRun.NewProcess(HostRun.NewDataDir("area-d"));
        var go = new GameObject("SceneOnboarding");
        go.SetActive(false);
        var onb = go.AddComponent<SceneOnboardingManager>();
        onb.step0 = new GameObject(); onb.step1 = new GameObject(); onb.step2 = new GameObject(); onb.step3 = new GameObject();
        onb.counterText = new GameObject().AddComponent<TMPro.TextMeshProUGUI>();
        onb.buttonPositiveParent = new GameObject();
        onb.buttonPositive = new GameObject().AddComponent<UnityEngine.UI.Button>();
        onb.animList = new System.Collections.Generic.List<GameObject> { new GameObject() };
        onb.selectionList = new(); onb.activeList = new(); onb.inactiveList = new();
        FillOnboarding(onb);
        SceneOnboardingManager.startAtStep = 2;
        go.SetActive(true);

        Assert.True(onb.step2.activeSelf);
        Assert.False(onb.step0.activeSelf);
        Assert.Equal("0 / 3", onb.counterText.text);
        onb.OnGenreClick(9);
        Assert.True(onb.buttonPositive.interactable);
        Assert.True(onb.selectionList[9].activeSelf);
        Assert.False(onb.animList[0].activeSelf);
        onb.OnGenreClick(1);
        onb.OnGenreClick(2);
        Assert.Equal("3 / 3", onb.counterText.text);
        // With three picked, every other genre is shown inactive.
        Assert.True(onb.inactiveList[0].activeSelf);
        Assert.False(onb.activeList[0].activeSelf);
        Assert.False(onb.inactiveList[1].activeSelf || onb.inactiveList[2].activeSelf);
        // A second click on a genre takes it back out.
        onb.OnGenreClick(9);
        onb.OnGenreClick(1);
        onb.OnGenreClick(2);
        Assert.Equal("0 / 3", onb.counterText.text);
        Assert.False(onb.buttonPositive.interactable);
        Assert.Equal(0.5f, onb.buttonPositiveParent.GetComponent<CanvasGroup>().alpha);
        Assert.True(onb.animList[0].activeSelf);
        Assert.True(onb.activeList[0].activeSelf);
    }
}
