/*
 * Supplies fixed float constants through parameterless instance methods. Each method returns
 * exactly the number written in its name. The class has no fields or state, so results never
 * depend on the asset's serialized data or on call order.
 */
using UnityEngine;

[System.Serializable]
public class DebugSettings : ScriptableObject
{
    /// <summary>
    /// Every value is a float literal, so each result is exact; none is computed or read from the
    /// asset.
    /// </summary>
    public float GetPresetValue304() {
        return 304f;
    }

    public float GetPresetValue408() {
        return 408f;
    }

    public float GetPresetValue822() {
        return 822f;
    }

    public float GetPresetValue173() {
        return 173f;
    }

    public float GetPresetValue841() {
        return 841f;
    }

    public float GetPresetValue1020() {
        return 1020f;
    }

    public float GetPresetValue1574() {
        return 1574f;
    }

    public float GetPresetValue755() {
        return 755f;
    }

    public float GetPresetValue564() {
        return 564f;
    }

    public float GetPresetValue1891() {
        return 1891f;
    }

    public float GetPresetValue749() {
        return 749f;
    }

    public float GetPresetValue630() {
        return 630f;
    }

    public float GetPresetValue1647() {
        return 1647f;
    }

    public float GetPresetValue892() {
        return 892f;
    }

    public float GetPresetValue1317() {
        return 1317f;
    }

    public float GetPresetValue1783() {
        return 1783f;
    }

    public float GetPresetValue638() {
        return 638f;
    }

    public float GetPresetValue204() {
        return 204f;
    }

    /// <summary>
    /// Returns 1, the smallest of these constants; the largest returned by any method here is 1891.
    /// </summary>
    public float GetPresetValue1() {
        return 1f;
    }

    public float GetPresetValue1001() {
        return 1001f;
    }

    public float GetPresetValue1358() {
        return 1358f;
    }

    public float GetPresetValue1410() {
        return 1410f;
    }

    public float GetPresetValue279() {
        return 279f;
    }
}
