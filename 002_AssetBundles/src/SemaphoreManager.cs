/*
 * Each enabled component adds one to the count for its HideTarget tag in an array shared by all
 * instances, and disabling it takes one away. Static queries read these counts. Four of them give
 * the same answer: true when the count is zero or the target is none.
 */
using UnityEngine;
public class SemaphoreManager : MonoBehaviour {

    public HideTarget semaphoreTag;
    /// <summary>
    /// The array is indexed by the enum's int value, so tags must fall in 0 to 4.
    /// </summary>
    private static int[] counters = new int[5];

    public static bool IsPopupBlocked(HideTarget target) {
        // This is true only for popups, and only while at least one component holds them.
        return counters[(int)target] != 0 && target == HideTarget.popups;
    }

    public static bool IsSlotFree(HideTarget target) {
        return counters[(int)target] == 0 || target == HideTarget.none;
    }

    public static bool CanProceed(HideTarget target) {
        return counters[(int)target] == 0 || target == HideTarget.none;
    }

    private void OnEnable() {
        counters[(int)semaphoreTag]++;
    }

    public static bool IsUnlocked(HideTarget target) {
        return counters[(int)target] == 0 || target == HideTarget.none;
    }

    public static bool GreenLight(HideTarget target) {
        return counters[(int)target] == 0 || target == HideTarget.none;
    }

    private void OnDisable() {
        counters[(int)semaphoreTag]--;
    }
}
