// Issue 19: the host builds scenes as Unity loads them (whole before Awake, each placeholder in its own container,
// the boot scene's settings filled), checked through the host's own start.
using System;
using System.IO;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class HostScenesTests
{
    [Fact]
    public void APopupOpenedByTheGameStaysOpenAndItsButtonRunsItsListener()
    {
        int yes = 0;
        HostRun.Run(1, log =>
        {
            GenericPopupManager popup = CommonUserInterface.Instance.ShowGenericPopupWithTwoButtons(
                "title", "body", "yes", "no", () => yes++, null, ViewId.popupQuitConfirm);
            Engine.RunFrames(3);
            Assert.True(popup.gameObject.activeInHierarchy);
            popup.buttonPositive.onClick.Invoke();
            Assert.Equal(1, yes);
            Assert.False(popup.gameObject.activeSelf);
        });
    }

    [Fact]
    public void ASecondStartLoadsAnAccountWithADuplicateStorySaveWhole()
    {
        string dir = HostRun.NewDataDir("host-scenes");
        DateTime created = default;
        HostRun.Run(5, log =>
        {
            Account.Current.GetStorySave2(101, 0);
            Account.Current.SaveProgress();
            created = Account.Current.CreatedAt;
        }, dir);
        // The file holds the story's save twice, so the load takes the code's duplicate path (an analytics report).
        string file = Path.Combine(dir, Account.AccountFileName);
        JsonNode json = JsonNode.Parse(File.ReadAllText(file));
        json["sto"].AsArray().Add(json["sto"][0].DeepClone());
        File.WriteAllText(file, json.ToJsonString());

        string text = HostRun.Run(5, null, dir);
        Assert.DoesNotContain("Exception", text);
        // The dates are read after the duplicate check, so a load cut off there leaves the new account's own.
        Assert.True(Math.Abs((Account.Current.CreatedAt - created).TotalMilliseconds) < 1, text);
    }

    [Fact]
    public void TheSettingsLanguageButtonSwitchesTheLanguageAndTheNextStartKeepsIt()
    {
        string dir = HostRun.NewDataDir("host-scenes");
        HostRun.Run(5, log =>
        {
            Assert.Equal(Language.en, LanguageManager.SharedInstance.GetSelectedLanguage());
            // With no supported language the button's loop never ends, so it runs aside with a time limit.
            Task click = Task.Run(CommonUserInterface.Instance.settingsPopup.OnNextLanguageClick);
            Assert.True(click.Wait(TimeSpan.FromSeconds(10)), "the language button did not return");
            Assert.Equal(Language.ru, LanguageManager.SharedInstance.GetSelectedLanguage());
        }, dir);
        HostRun.Run(5, log => Assert.Equal(Language.ru, LanguageManager.SharedInstance.GetSelectedLanguage()), dir);
    }

    [Fact]
    public void AClipInASceneAudioContainerPlaysAsMusic()
    {
        HostRun.Run(5, log =>
        {
            // The clip is content: a scene's AudioContainer that holds it is built here.
            var scene = new GameObject("scene audio");
            scene.SetActive(false);
            var container = scene.AddComponent<AudioContainer>();
            container.sfxList = new();
            container.musicList = new() { AudioClip.Create("theme", 30000, 1, 1000, false) };
            container.ambientList = new();
            scene.SetActive(true);
            Assert.True(AudioManager.Instance.PlayMusic("theme", true));
            Engine.RunFrames(2);
            Assert.True(AudioManager.Instance.AudioSourceTypePlaying(AudioChannel.music));
        });
    }
}
