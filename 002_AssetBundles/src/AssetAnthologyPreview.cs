/*
 * Editor-creatable asset pairing an index with an array of story thumbnail prefabs.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "assetAnthologyXPreview", menuName = "ROMANCE/Create assetAnthologyXPreview", order = 1)]
public class AssetAnthologyPreview : ScriptableObject
{
    public int index;
    public GameObject[] storyThumbnailPrefabs;
}
