/*
 * Serializable holder for two sprite lists, regular and locked variants.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SocialStatBadge
{
    public List<Sprite> sprites;
    public List<Sprite> spritesLocked;
}
