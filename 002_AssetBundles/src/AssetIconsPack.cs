/*
 * Editor-creatable ScriptableObject asset storing an index and a list of achievement sprites.
 */
using UnityEngine;
using System.Collections.Generic;
[CreateAssetMenu(fileName = "assetIconsPack", menuName = "ROMANCE/Create assetIconsPackX", order = 1)]
public class AssetIconsPack : ScriptableObject
{
    public int index = 0;
    public List<Sprite> achievements;
}
