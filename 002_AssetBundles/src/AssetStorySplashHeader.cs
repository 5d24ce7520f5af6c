/*
 * Adds a ScriptableObject asset, creatable from the Unity asset menu, that stores a single integer
 * index.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "assetStoryXSplashHeader", menuName = "ROMANCE/Create assetStoryXSplashHeader", order = 1)]
public class AssetStorySplashHeader : ScriptableObject
{
    public int index;
}
