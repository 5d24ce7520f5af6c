/*
 * Shows a story splash for the lobby while enabled, after unloading avatar packs. It restarts the
 * app when either of two hide events arrives, and only the second event passes true as the
 * restart's second argument.
 */
using UnityEngine;
using UnityEngine.Events;
public class SceneTransitionFromLobbyManager : MonoBehaviour {

    private void Start() {
    }

    private void OnEnable() {
        AssetQueries.UnloadAvatarPacks();
        AssetQueries.UnloadAvatarExtensionPacks();
        AssetsManager.Instance.GetStorySplashManager(0).Show(ViewId.screenLobby);
        EventDispatcher.Instance.RegisterListener("OsnStorySplashManagerHide", OnStorySplashHide);
        EventDispatcher.Instance.RegisterListener("OnStorySplashManagerHideAndCleanCache", OnStorySplashHideAndCleanCache);
        // The collect runs first so that objects held only by managed references already dropped
        // can count as unused in the unload.
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
    }

    private void OnDisable() {
        // These names must match the ones registered in OnEnable character for character, or the
        // handlers stay registered.
        EventDispatcher.Instance.UnregisterHandler("OsnStorySplashManagerHide", OnStorySplashHide);
        EventDispatcher.Instance.UnregisterHandler("OnStorySplashManagerHideAndCleanCache", OnStorySplashHideAndCleanCache);
    }

    private void OnStorySplashHide() {
        AppManager.Instance.RestartApp(true, false);
    }

    private void OnStorySplashHideAndCleanCache() {
        AppManager.Instance.RestartApp(true, true);
    }
}
