/*
 * On enable, flags the lobby to reload avatar data into player prefs, waits 0.05 seconds, resets
 * the active slot unless a chapter restart is flagged, then restarts the app.
 */
using System.Collections;
using UnityEngine;

public class SceneTransitionToLobbyManager : MonoBehaviour
{
    private void OnEnable()
    {
        StartCoroutine(WaitAndReboot());
    }

    // Start is called before the first frame update
    private void Start()
    {

    }

    IEnumerator WaitAndReboot()
    {
        LobbyTopMatchSelectorManager.updatePlayerPrefsWithAvatarDataOnAwake = true;
        yield return new WaitForSeconds(0.05f);
        if (!isRestartingChapter)
        {
            Account.Current.ActiveSlot = -1;
        }
        AppManager.Instance.RestartApp(false, false);
    }

    public static bool isRestartingChapter = false;     // used in unity onenable
}
