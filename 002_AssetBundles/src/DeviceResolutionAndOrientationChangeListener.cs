/*
 * Polls screen size and device orientation every second from a coroutine, and broadcasts a named
 * event through EventDispatcher when either changes. The object survives scene loads.
 */
using System.Collections;
using UnityEngine;

public class DeviceResolutionAndOrientationChangeListener : MonoBehaviour
{
    /// <summary>
    /// Event names sent through EventDispatcher.Instance.Dispatch; listeners must subscribe with
    /// the same strings.
    /// </summary>
    public const string onResolutionChanged = "OnResolutionChanged";
    public const string onOrientationChanged = "OnOrientationChanged";

    private Vector2 lastResolution;
    private DeviceOrientation lastOrientation;

    /// <summary>
    /// Seconds between checks, so a change is reported up to one interval late.
    /// </summary>
    private float UpdateInterval = 1f;
    private bool CheckDeviceResolutionOrientation = true;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        StartCoroutine(CheckDeviceResolutionAndOrientation());
    }

    private void OnDestroy()
    {
        // Clearing the flag ends the polling loop at its next check.
        CheckDeviceResolutionOrientation = false;
    }

    private IEnumerator CheckDeviceResolutionAndOrientation()
    {
        // Records a baseline first, so the starting size and orientation are never reported as
        // changes.
        lastResolution.x = Screen.width;
        lastResolution.y = Screen.height;

        lastOrientation = Input.deviceOrientation;

        while (CheckDeviceResolutionOrientation)
        {
            if (lastResolution.x != Screen.width || lastResolution.y != Screen.height)
            {
                lastResolution.x = Screen.width;
                lastResolution.y = Screen.height;

                EventDispatcher.Instance.Dispatch(onResolutionChanged, 0f);
            }

            DeviceOrientation currentOrientation = Input.deviceOrientation;
            // Unknown, FaceUp and FaceDown readings are skipped, so laying the device flat keeps
            // the last upright orientation and dispatches nothing.
            if (currentOrientation != DeviceOrientation.Unknown && 
                currentOrientation != DeviceOrientation.FaceUp && 
                currentOrientation != DeviceOrientation.FaceDown)
            {
                if (lastOrientation != Input.deviceOrientation)
                {
                    lastOrientation = Input.deviceOrientation;

                    EventDispatcher.Instance.Dispatch(onOrientationChanged, 0f);
                }
            }
            yield return new WaitForSeconds(UpdateInterval);
        }
    }

}
