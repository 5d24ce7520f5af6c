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
        Engine.Reset();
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
        Engine.Reset();
        Screen.SetResolution(1440, 2560, true);
        Engine.RegisterScene("SceneRestart", () => { });
        StartScene(out _);

        Engine.RunFrame();
        Assert.Equal(1080, Screen.width);
        Assert.Equal(1920, Screen.height);
        Assert.False(Screen.fullScreen);
    }
}
