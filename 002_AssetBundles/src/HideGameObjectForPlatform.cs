/*
 * Deactivates its GameObject on Awake when hideStandalonePC is ticked in the Inspector.
 */
using UnityEngine;

public class HideGameObjectForPlatform : MonoBehaviour
{
    public bool hideForAndroidMobile;
    public bool hideForAndroidPlayGamesForPC;
    public bool hideForIos;
    public bool hideStandalonePC;
    public bool hideStandaloneSteam;

    void Awake()
    {
        if (hideStandalonePC)
        {
            gameObject.SetActive(false);
        }
    }
}
