/*
 * Serializable data that pairs a language string with integer X and Y offsets for a logo.
 */
using UnityEngine;

[System.Serializable]
public class AssetLiveEventContentCustomLanguageLogoOffset
{
    public int logoOffsetX;
    public int logoOffsetY;
    public string language = "";
}
