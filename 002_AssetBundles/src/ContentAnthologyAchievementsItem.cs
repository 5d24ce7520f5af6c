/*
 * Displays the sprite found for an achievement id and records that id on the item.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContentAnthologyAchievementsItem : MonoBehaviour
{
    public string id;

    public Image imageThumb;

    public ContentAnthologyAchievementsItem()
    {

    }

    public void SetContent(string achievementId)
    {
        id = achievementId;
        imageThumb.sprite = AssetQueries.GetAchievementSprite(achievementId);
        // Resizes the image to the sprite's own pixel size.
        imageThumb.SetNativeSize();
    }
}
