// Issue 25: the social profile's jobs reach their results on content (JSON bundles in a CDN folder, a server data file),
// from the host's start, with the scene content of tests/ProfileScene.cs.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("Engine")]
public class ProfileTests
{
    static SaveSlotData AnthologyOne() => Account.Current.FindAnthologyState(1);

    [Fact]
    public void TheAvatarEditorOpensFromTheLobbyAndKeepsTheHairAndClothesChosenAfterARestart()
    {
        using Cdn cdn = ProfileScene.Content();
        string dir = ProfileScene.AccountWithAFinishedChapter();
        ProfileScene.Lobby(dir, (log, lobby) =>
        {
            // The anthology's card opens its focus panel, whose avatar button opens the editor of that anthology.
            ProfileScene.Get<Button>(UnityEngine.Object.FindObjectOfType<ThumbnailItem>(), "openFocusButton").onClick.Invoke();
            Engine.RunFrames(30);
            lobby.OnAvatarClick();
            Assert.True(Engine.RunUntil(() => AssetsManager.Instance.GetSceneAvatarManager(0)?.gameObject.activeInHierarchy == true, 600), log.ToString());
            SceneAvatarManager editor = AssetsManager.Instance.GetSceneAvatarManager(0);
            Engine.RunFrames(30);
            editor.OnFilterHairClick();
            editor.NextAssetOfComponentType();
            Engine.RunFrames(30);
            editor.OnFilterClothesClick();
            editor.NextAssetOfComponentType();
            Engine.RunFrames(30);
            editor.ApplyChanges();
            Engine.RunFrames(60);
        });
        ProfileScene.Lobby(dir, (log, lobby) =>
        {
            string[] parts = AnthologyOne().EnsureAvatarEntry(AnthologyOne().AvatarIndex).Components;
            Assert.Equal(new[] { "body1", "hair2", "clothes2", "face1", "trinket1", "overlay1" }, parts);
        });
    }
}
