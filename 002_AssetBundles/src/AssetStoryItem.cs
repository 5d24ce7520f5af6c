/*
 * Defines a ScriptableObject asset that pairs an id and a list of mappings with a sprite.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "assetStoryXItemY", menuName = "ROMANCE/Create assetStoryXItemY", order = 1)]
public class AssetStoryItem : ScriptableObject
{
    public string id;
    public List<string> mappings;
    public Sprite sprite;
}
