/*
 * Grid cell in an achievement list. Each Apply/SetContent variant stores the profile, the sprite
 * name and the parent's vertical bounds, then shows either the real sprite or a locked placeholder
 * chosen by theme, and finally measures the cell height. Update later uses that height and the
 * stored bounds to show the button only while the cell overlaps the given range, after skipping
 * its first four frames. The height is static, so one measurement serves every cell. Each
 * measuring helper runs only when the shared value holds one specific number: 0, 60 or 436,
 * depending on the helper.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContentAnthologyAchievementGridItem : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances and starting at 0, so once CalculateObjHeight stores a non-zero
    /// height, every later cell reuses it instead of measuring its own.
    /// </summary>
    private static float objHeight;

    public UnityEngine.UI.Button gridButton;
    public Image imageThumb;
    public LobbyData profile;
    public string spriteName;

    /// <summary>
    /// IsObjVisible treats x as the upper world-space limit and y as the lower one.
    /// </summary>
    private Vector2 parentUpperBootomRange;
    /// <summary>
    /// Frame number of the first Update; 0 means it has not been recorded yet.
    /// </summary>
    private int createTime;

    /// <summary>
    /// When IsBodyExcluded is false for the sprite name, the thumbnail gets locked sprite 0 for
    /// both bright and dark themes; otherwise the given sprite is shown. Any other theme value
    /// leaves the current thumbnail as it was.
    /// </summary>
    public void ApplyLockedBright(LobbyData profile, Sprite sprite, Vector2 parentUpperBottomRange)
    {
        this.parentUpperBootomRange = parentUpperBottomRange;
        this.profile = profile;
        // sprite must not be null, because its name is read before any other step.
        spriteName = sprite.name;

        if (!this.profile.IsBodyExcluded(spriteName))
        {
            Sprite[] achievementLockedSprites;
            switch (Account.Current.GetInventory())
            {
                case ThemeVariant.bright:
                    // Variants that read index 1 need the locked sprite collection to hold at
                    // least two entries.
                    achievementLockedSprites = AssetsManager.GetInstanceOrFail().lobbyDataAsset.achievementLockedSprites.ToArray();
                    imageThumb.sprite = achievementLockedSprites[0];
                    break;
                case ThemeVariant.dark:
                    achievementLockedSprites = AssetsManager.GetInstanceOrFail().lobbyDataAsset.achievementLockedSprites.ToArray();
                    imageThumb.sprite = achievementLockedSprites[0];
                    break;
            }
        }
        else
        {
            imageThumb.sprite = sprite;
        }

        // Measures only while the shared height is exactly 60.
        RecalculateObjHeight();
    }

    private void RecalculateObjHeight()
    {
        if (objHeight != 60f)
        {
            return;
        }

        UnityEngine.Vector3[] array = new UnityEngine.Vector3[5];
        ((UnityEngine.RectTransform)base.transform).GetWorldCorners(array);

        UnityEngine.Vector3 vector = array[0];
        // GetWorldCorners fills slots 0 to 3 with bottom-left, top-left, top-right and
        // bottom-right, so top-left y minus bottom-left y is the world height; corners at y 100
        // and 160 give 60.
        objHeight = array[1].y - vector.y;
    }

    /// <summary>
    /// Same flow, but the check is EndsWithTutorSuffix and both themes use locked sprite 1.
    /// </summary>
    public void ApplyLockedSpriteOne(LobbyData profile, Sprite sprite, Vector2 parentUpperBottomRange)
    {
        this.parentUpperBootomRange = parentUpperBottomRange;
        this.profile = profile;
        spriteName = sprite.name;

        if (!this.profile.EndsWithTutorSuffix(spriteName))
        {
            Sprite[] achievementLockedSprites;
            switch (Account.Current.GetInventory())
            {
                case ThemeVariant.bright:
                    achievementLockedSprites = AssetsManager.GetInstance().lobbyDataAsset.achievementLockedSprites.ToArray();
                    imageThumb.sprite = achievementLockedSprites[1];
                    break;
                case ThemeVariant.dark:
                    achievementLockedSprites = AssetsManager.GetInstance().lobbyDataAsset.achievementLockedSprites.ToArray();
                    imageThumb.sprite = achievementLockedSprites[1];
                    break;
            }
        }
        else
        {
            imageThumb.sprite = sprite;
        }

        CalculateObjHeight();
    }

    /// <summary>
    /// Bright maps to locked sprite 0 and dark to 1; when EndsWithTutorSuffix is true, the real
    /// sprite is shown instead.
    /// </summary>
    public void SetContent(LobbyData profile, Sprite sprite, Vector2 parentUpperBottomRange)
    {
        this.parentUpperBootomRange = parentUpperBottomRange;
        this.profile = profile;
        spriteName = sprite.name;

        if (!this.profile.EndsWithTutorSuffix(spriteName))
        {
            Sprite[] achievementLockedSprites;
            switch (Account.Current.GetInventory())
            {
                case ThemeVariant.bright:
                    achievementLockedSprites = AssetsManager.Instance.lobbyDataAsset.achievementLockedSprites.ToArray();
                    imageThumb.sprite = achievementLockedSprites[0];
                    break;
                case ThemeVariant.dark:
                    achievementLockedSprites = AssetsManager.Instance.lobbyDataAsset.achievementLockedSprites.ToArray();
                    imageThumb.sprite = achievementLockedSprites[1];
                    break;
            }
        }
        else
        {
            imageThumb.sprite = sprite;
        }

        // Measures only once, while the shared height is still 0.
        CalculateObjHeight();
    }

    /// <summary>
    /// Checks MatchesRuleSuffix; dark maps to index 1 and bright to 0.
    /// </summary>
    public void ApplyLockedSpriteMixed(LobbyData profile, Sprite sprite, Vector2 parentUpperBottomRange)
    {
        this.parentUpperBootomRange = parentUpperBottomRange;
        this.profile = profile;
        spriteName = sprite.name;

        if (!this.profile.MatchesRuleSuffix(spriteName))
        {
            switch (Account.Current.GetInventory())
            {
                case ThemeVariant.dark:
                    {
                        Sprite[] achievementLockedSprites = AssetsManager.Instance.lobbyDataAsset.achievementLockedSprites.ToArray();
                        imageThumb.sprite = achievementLockedSprites[1];
                        break;
                    }
                case ThemeVariant.bright:
                    {
                        Sprite[] achievementLockedSprites = AssetsManager.GetInstance().lobbyDataAsset.achievementLockedSprites.ToArray();
                        imageThumb.sprite = achievementLockedSprites[0];
                        break;
                    }
            }
        }
        else
        {
            imageThumb.sprite = sprite;
        }

        CalculateObjHeight();
    }

    /// <summary>
    /// Checks IsBodyExcluded with the theme mapping reversed: bright gets index 1 and dark gets
    /// index 0.
    /// </summary>
    public void ApplyLockedSpriteSwapped(LobbyData profile, Sprite sprite, Vector2 parentUpperBottomRange)
    {
        this.parentUpperBootomRange = parentUpperBottomRange;
        this.profile = profile;
        spriteName = sprite.name;

        if (!this.profile.IsBodyExcluded(spriteName))
        {
            Sprite[] achievementLockedSprites;
            switch (Account.Current.GetInventory())
            {
                case ThemeVariant.bright:
                    achievementLockedSprites = AssetsManager.GetInstanceOrFail().lobbyDataAsset.achievementLockedSprites.ToArray();
                    imageThumb.sprite = achievementLockedSprites[1];
                    break;
                case ThemeVariant.dark:
                    achievementLockedSprites = AssetsManager.GetInstanceOrFail().lobbyDataAsset.achievementLockedSprites.ToArray();
                    imageThumb.sprite = achievementLockedSprites[0];
                    break;
            }
        }
        else
        {
            imageThumb.sprite = sprite;
        }

        CalculateObjHeight();
    }

    private void ClearObjHeight()
    {
        // Runs only when the shared height is exactly 436.
        if (objHeight != 436f)
        {
            return;
        }

        UnityEngine.Vector3[] array = new UnityEngine.Vector3[7];
        ((UnityEngine.RectTransform)base.transform).GetWorldCorners(array);

        UnityEngine.Vector3 vector = array[1];
        objHeight = array[1].y - vector.y;
    }

    /// <summary>
    /// EndsWithTutorSuffix check with bright on index 0 and dark on index 1, then ClearObjHeight
    /// instead of CalculateObjHeight.
    /// </summary>
    public void ApplyLockedSpriteRowHeight(LobbyData profile, Sprite sprite, Vector2 parentUpperBottomRange)
    {
        this.parentUpperBootomRange = parentUpperBottomRange;
        this.profile = profile;
        spriteName = sprite.name;

        if (!this.profile.EndsWithTutorSuffix(spriteName))
        {
            Sprite[] achievementLockedSprites;
            switch (Account.Current.GetInventory())
            {
                case ThemeVariant.bright:
                    achievementLockedSprites = AssetsManager.Instance.lobbyDataAsset.achievementLockedSprites.ToArray();
                    imageThumb.sprite = achievementLockedSprites[0];
                    break;
                case ThemeVariant.dark:
                    achievementLockedSprites = AssetsManager.GetInstance().lobbyDataAsset.achievementLockedSprites.ToArray();
                    imageThumb.sprite = achievementLockedSprites[1];
                    break;
            }
        }
        else
        {
            imageThumb.sprite = sprite;
        }

        ClearObjHeight();
    }

    /// <summary>
    /// Records the frame of the first call and does nothing until four frames have passed. After
    /// that, every frame it activates or deactivates the button's GameObject from IsObjVisible. If
    /// the first Update runs at frame 10, it returns through frame 13 and starts toggling at frame
    /// 14.
    /// </summary>
    private void Update()
    {
        if (createTime == 0)
        {
            createTime = Time.frameCount;
        }

        if (Time.frameCount - createTime < 4)
        {
            return;
        }

        gridButton.gameObject.SetActive(IsObjVisible());
    }

    /// <summary>
    /// EndsWithTutorSuffix check; both themes use index 0, and the height goes through
    /// RecalculateObjHeight.
    /// </summary>
    public void ApplyLockedSpriteMixedHeight(LobbyData profile, Sprite sprite, Vector2 parentUpperBottomRange)
    {
        this.parentUpperBootomRange = parentUpperBottomRange;
        this.profile = profile;
        spriteName = sprite.name;

        if (!this.profile.EndsWithTutorSuffix(spriteName))
        {
            switch (Account.Current.GetInventory())
            {
                case ThemeVariant.dark:
                    {
                        Sprite[] achievementLockedSprites = AssetsManager.Instance.lobbyDataAsset.achievementLockedSprites.ToArray();
                        imageThumb.sprite = achievementLockedSprites[0];
                        break;
                    }
                case ThemeVariant.bright:
                    {
                        Sprite[] achievementLockedSprites = AssetsManager.GetInstanceOrFail().lobbyDataAsset.achievementLockedSprites.ToArray();
                        imageThumb.sprite = achievementLockedSprites[0];
                        break;
                    }
            }
        }
        else
        {
            imageThumb.sprite = sprite;
        }

        RecalculateObjHeight();
    }

    /// <summary>
    /// Treats the cell as reaching objHeight above and below its y position and reports whether
    /// that span overlaps the range from y up to x. With range (500, 100) and height 60, posY 530
    /// spans 470 to 590; 470 &lt; 500 and 590 &gt; 100, so the cell is visible. posY 600 gives a
    /// lower edge of 540, which is not below 500, so the cell is hidden.
    /// </summary>
    private bool IsObjVisible()
    {
        float x = parentUpperBootomRange.x;
        float y = parentUpperBootomRange.y;

        float posY = base.transform.position.y;
        float lowerEdge = posY - objHeight;
        float upperEdge = posY + objHeight;

        bool belowUpperBound = lowerEdge < x;
        bool aboveLowerBound = upperEdge > y;

        return belowUpperBound && aboveLowerBound;
    }

    private void CalculateObjHeight()
    {
        // A zero height here means no cell has measured yet; once any cell stores a value, every
        // call returns early.
        if (objHeight != 0f)
        {
            return;
        }

        UnityEngine.Vector3[] array = new UnityEngine.Vector3[4];
        ((UnityEngine.RectTransform)base.transform).GetWorldCorners(array);

        UnityEngine.Vector3 vector = array[0];
        objHeight = array[1].y - vector.y;
    }
}
