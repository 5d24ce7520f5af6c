/*
 * Restarts the game back to the lobby. Awake deletes the account's data if the static clearProfile
 * flag was set, then clears the flag. OnEnable sets the static flags and starts a coroutine that
 * waits 0.1 seconds, resets the shared interface and loads "SceneLobby2" in place of the open
 * scenes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneRestartManager : MonoBehaviour
{

    public static bool sceneRestartManagerHit;

    public static bool clearProfile;

    private IEnumerator RestartToLobby()
    {
        yield return new WaitForSeconds(.1f);
        CommonUserInterface.Instance.Reset();
        CommonUserInterface.Instance.DisableRestartFade();
        CommonUserInterface.Instance.ShowConnectingAnimation(0);
        yield return LoadScene("SceneLobby2", false);
    }

    private IEnumerator LoadScene(string sceneName, bool additive)
    {
        var operation = SceneManager.LoadSceneAsync(sceneName, additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
        operation.allowSceneActivation = false;
        while (!operation.isDone)
        {
            // Unity's load progress stops at 0.9 while activation is held back, so dividing by 0.9
            // maps that point to 1. For example, 0.45 becomes 0.5, and 0.9 becomes 1, which allows
            // activation.
            if (Mathf.Approximately(Mathf.Clamp01(operation.progress / 0.9f), 1))
            {
                operation.allowSceneActivation = true;
            }
            yield return null;
        }
    }

    void Awake()
    {
        if (clearProfile)
        {
            Account.Current.DeleteAllData();
        }
        // Cleared after the check so one request deletes data only once.
        clearProfile = false;
        PopupOnlineResources.textFlagDefault = 1;
    }

    void OnEnable()
    {
        SceneLobbyManager2.selectedFirstStoryOffering = -1;
        sceneRestartManagerHit = true;
        DisplayQualityManager.EnableVSyncUncappedAlt();
        StartCoroutine(RestartToLobby());
    }

}
