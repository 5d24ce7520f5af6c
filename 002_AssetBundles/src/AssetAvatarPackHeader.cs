/*
 * A ScriptableObject asset that stores a single integer index and can be created from the editor's
 * Create menu.
 */
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "assetAvatarPackHeader", menuName = "ROMANCE/Create assetAvatarPackHeader", order = 1)]
public class AssetAvatarPackHeader : ScriptableObject
{
    public int index;
}
