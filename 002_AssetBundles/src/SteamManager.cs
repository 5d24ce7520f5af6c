/*
 * Reports a fixed Steam status: every query returns a constant, with Steam shown as initialized
 * and running and controllers as supported, while offline mode, overlay, stats, cloud, debug,
 * demo, restart and Steam Input all read as off.
 */
using Object = UnityEngine.Object;
using System;
using UnityEngine;

/// <summary>
/// Unity refuses a second copy of this component on the same GameObject.
/// </summary>
[DisallowMultipleComponent]
public class SteamManager : MonoBehaviour
{
    public static bool IsOfflineMode()
    {
        return false;
    }

    public static bool IsSteamInitialized()
    {
        return true;
    }

    public static bool IsSteamRunning()
    {
        return true;
    }

    public static bool IsOverlayEnabled()
    {
        return false;
    }

    public static bool IsStatsReady()
    {
        return false;
    }

    public static bool IsCloudEnabled()
    {
        return false;
    }

    public static bool IsDebugBuild()
    {
        return false;
    }

    public static bool IsDemoMode {
        get {
            return false;
        }
    }

    /// <summary>
    /// Left empty, so adding the component to a scene runs no setup.
    /// </summary>
    void Start() {
    }

    public static bool IsRestartRequired()
    {
        return false;
    }

    public static bool IsSteamInputActive()
    {
        return false;
    }

    public static bool IsControllerSupported()
    {
        return true;
    }
}
