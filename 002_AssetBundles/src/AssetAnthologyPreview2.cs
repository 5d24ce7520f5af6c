/*
 * Holds an authored preview asset: cover frames, logo sprites with separate offsets and scales for
 * large and small layouts, stat icons and shadow alphas. At runtime it can also build one blurred
 * sprite from a chosen cover frame through AppUtilities.CreateThumbnailSprite. That sprite is kept
 * in a private list, and GetDisplayFrames returns the list in place of the authored frames only
 * when it holds more sprites than a caller-given minimum. The public wrappers just fix these
 * arguments.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Adds an entry to the Assets &gt; Create menu, so instances are made as project assets with this
/// default file name.
/// </summary>
[CreateAssetMenu(fileName = "assetAnthologyXPreview2", menuName = "ROMANCE/Create assetAnthologyXPreview2", order = 1)]
public class AssetAnthologyPreview2 : ScriptableObject
{
    public static bool isLowVersion;

    public int index;
    // 表紙 2置き用
    public List<Sprite> thumbnailLargeFrames;
    public Sprite thumbnailSmall;
    // ロゴ
    public Sprite logo;
    public Sprite logoSmall;
    public int logoOffsetY;
    public int logoOffsetYSmall;
    public int logoOffsetX;
    public int logoOffsetXSmall;
    public float logoScaleFactor = 1;
    public float logoScaleFactorSmall = 1;
    // 表紙2置きのスピード
    public float frameChangeInterval = 0.18f;

    public float pauseTime;
    public int pauseFrame = -1;
    // 出現関連
    public List<Sprite> statIcons;
    public Sprite autograph;
    // インナーシャドー用
    public float innerShadowFrontAlpha = 1f;
    public float innerShadowBackAlpha = 1f;

    /// <summary>
    /// The only runtime-created sprite this asset owns; it is destroyed before each rebuild and in
    /// OnDestroy so it never outlives its replacement or the asset.
    /// </summary>
    private Sprite blurredSprite;
    /// <summary>
    /// Holds at most one sprite, the current blurredSprite, because RebuildBlurred clears it before
    /// adding.
    /// </summary>
    private List<Sprite> thumbnailLargeFramesBlurred = new List<Sprite>();

    /// <summary>
    /// Replaces any earlier blur with a sprite made from thumbnailLargeFrames[frameIndex] using the
    /// given radius and offset; on any exception, including an out-of-range frameIndex, the field
    /// and the list both end empty.
    /// </summary>
    private void RebuildBlurred(bool boxBlur, int frameIndex, int radius, int offset)
    {
        try
        {
            if (null != blurredSprite)
            {
                // Destroying first means a failed rebuild leaves no blur at all rather than the
                // previous one.
                Destroy(blurredSprite);
            }
            thumbnailLargeFramesBlurred.Clear();
            Color color = default(Color);
            blurredSprite = boxBlur
                ? AppUtilities.CreateThumbnailSprite(thumbnailLargeFrames[frameIndex], radius, offset, ref color)
                : AppUtilities.CreateThumbnailSprite(thumbnailLargeFrames[frameIndex], radius, offset, ref color);
            // A null result leaves the list empty, so GetDisplayFrames falls back to the authored
            // frames.
            if (null != blurredSprite)
            {
                thumbnailLargeFramesBlurred.Add(blurredSprite);
            }
        }
        catch (System.Exception)
        {
            // Resets the field so it does not keep referring to the sprite destroyed above.
            blurredSprite = null;
            thumbnailLargeFramesBlurred.Clear();
        }
    }

    /// <summary>
    /// Returns the blurred list only if a blur exists and its count is above minimumBlurredCount;
    /// for example, with a minimum of 0 and one blurred sprite, 1 &gt; 0 selects the blurred list.
    /// Otherwise the authored list itself is returned, not a copy, so caller edits change the
    /// asset.
    /// </summary>
    private List<Sprite> GetDisplayFrames(int minimumBlurredCount)
    {
        if (null != blurredSprite && thumbnailLargeFramesBlurred.Count > minimumBlurredCount)
        {
            return thumbnailLargeFramesBlurred;
        }
        return thumbnailLargeFrames;
    }

    /// <summary>
    /// Releases the generated sprite together with the asset, and empties the list so it holds no
    /// reference to the destroyed sprite.
    /// </summary>
    private void OnDestroy()
    {
        if (null != blurredSprite)
        {
            Destroy(blurredSprite);
            blurredSprite = null;
        }
        thumbnailLargeFramesBlurred.Clear();
    }

    /// <summary>
    /// Each of these calls RebuildBlurred with the blur flag, frame index, radius and offset given
    /// in its name; the first-frame group uses index 0 and the second-frame groups use index 1.
    /// Index 1 needs at least two authored frames, or the rebuild clears the blur.
    /// </summary>
    public void RebuildBoxBlurFirstFrameRadius1Offset83() { RebuildBlurred(true, 0, 1, 83); }
    public void RebuildBoxBlurFirstFrameRadius3OffsetNeg77() { RebuildBlurred(true, 0, 3, -77); }
    public void RebuildBoxBlurFirstFrameRadius7Offset103() { RebuildBlurred(true, 0, 7, 103); }
    public void RebuildBoxBlurFirstFrameRadius8OffsetNeg98() { RebuildBlurred(true, 0, 8, -98); }
    public void RebuildBoxBlurFirstFrameRadius1OffsetNeg7() { RebuildBlurred(true, 0, 1, -7); }
    public void RebuildBoxBlurFirstFrameRadius2OffsetNeg76() { RebuildBlurred(true, 0, 2, -76); }

    public void RebuildBoxBlurSecondFrameRadius4OffsetNeg13() { RebuildBlurred(true, 1, 4, -13); }
    public void RebuildBoxBlurSecondFrameRadius3Offset88() { RebuildBlurred(true, 1, 3, 88); }
    public void RebuildBoxBlurSecondFrameRadius7Offset84() { RebuildBlurred(true, 1, 7, 84); }
    public void RebuildBoxBlurSecondFrameRadius7OffsetNeg58() { RebuildBlurred(true, 1, 7, -58); }
    public void RebuildBoxBlurSecondFrameRadius2Offset8() { RebuildBlurred(true, 1, 2, 8); }
    public void RebuildBoxBlurSecondFrameRadius0OffsetNeg26() { RebuildBlurred(true, 1, 0, -26); }
    public void RebuildBoxBlurSecondFrameRadius2Offset62() { RebuildBlurred(true, 1, 2, 62); }

    public void RebuildGaussianBlurFirstFrameRadius3OffsetNeg71() { RebuildBlurred(false, 0, 3, -71); }
    public void RebuildGaussianBlurFirstFrameRadius2Offset32() { RebuildBlurred(false, 0, 2, 32); }
    public void RebuildGaussianBlurFirstFrameRadius6OffsetNeg10() { RebuildBlurred(false, 0, 6, -10); }
    public void RebuildGaussianBlurFirstFrameRadius4Offset119() { RebuildBlurred(false, 0, 4, 119); }
    public void RebuildGaussianBlurFirstFrameRadius1OffsetNeg21() { RebuildBlurred(false, 0, 1, -21); }

    public void RebuildGaussianBlurSecondFrameRadius8OffsetNeg84() { RebuildBlurred(false, 1, 8, -84); }
    public void RebuildGaussianBlurSecondFrameRadius4OffsetNeg23() { RebuildBlurred(false, 1, 4, -23); }
    public void RebuildGaussianBlurSecondFrameRadius4OffsetNeg40() { RebuildBlurred(false, 1, 4, -40); }
    public void RebuildGaussianBlurSecondFrameRadius4Offset119() { RebuildBlurred(false, 1, 4, 119); }
    public void RebuildGaussianBlurSecondFrameRadius0OffsetNeg95() { RebuildBlurred(false, 1, 0, -95); }
    public void RebuildGaussianBlurSecondFrameRadius4OffsetNeg20() { RebuildBlurred(false, 1, 4, -20); }
    public void RebuildGaussianBlurSecondFrameRadius3OffsetNeg66() { RebuildBlurred(false, 1, 3, -66); }
    public void RebuildGaussianBlurSecondFrameRadius6Offset104() { RebuildBlurred(false, 1, 6, 104); }
    public void RebuildGaussianBlurSecondFrameRadius8OffsetNeg93() { RebuildBlurred(false, 1, 8, -93); }

    /// <summary>
    /// Each variant passes a fixed minimum of 0 or 1 to GetDisplayFrames; nothing else differs
    /// between them.
    /// </summary>
    public List<Sprite> GetDisplayFramesVariant01() { return GetDisplayFrames(1); }
    public List<Sprite> GetDisplayFramesVariant02() { return GetDisplayFrames(1); }
    public List<Sprite> GetDisplayFramesVariant03() { return GetDisplayFrames(1); }
    public List<Sprite> GetDisplayFramesVariant04() { return GetDisplayFrames(1); }
    public List<Sprite> GetDisplayFramesVariant05() { return GetDisplayFrames(1); }
    public List<Sprite> GetDisplayFramesVariant06() { return GetDisplayFrames(0); }
    public List<Sprite> GetDisplayFramesVariant07() { return GetDisplayFrames(0); }
    public List<Sprite> GetDisplayFramesVariant08() { return GetDisplayFrames(1); }
    public List<Sprite> GetDisplayFramesVariant09() { return GetDisplayFrames(1); }
    public List<Sprite> GetDisplayFramesVariant10() { return GetDisplayFrames(1); }
    public List<Sprite> GetDisplayFramesVariant11() { return GetDisplayFrames(0); }
    public List<Sprite> GetDisplayFramesVariant12() { return GetDisplayFrames(1); }
    public List<Sprite> GetDisplayFramesVariant13() { return GetDisplayFrames(0); }
    public List<Sprite> GetDisplayFramesVariant14() { return GetDisplayFrames(0); }
    public List<Sprite> GetDisplayFramesVariant15() { return GetDisplayFrames(1); }
    public List<Sprite> GetDisplayFramesVariant16() { return GetDisplayFrames(0); }
    public List<Sprite> GetDisplayFramesVariant17() { return GetDisplayFrames(1); }
    public List<Sprite> GetDisplayFramesVariant18() { return GetDisplayFrames(0); }
    public List<Sprite> GetDisplayFramesVariant19() { return GetDisplayFrames(1); }
    public List<Sprite> GetDisplayFramesVariant20() { return GetDisplayFrames(1); }
    public List<Sprite> GetDisplayFramesVariant21() { return GetDisplayFrames(0); }
    public List<Sprite> GetDisplayFramesVariant22() { return GetDisplayFrames(0); }
    public List<Sprite> GetDisplayFramesVariant23() { return GetDisplayFrames(1); }
    public List<Sprite> GetDisplayFramesVariant24() { return GetDisplayFrames(0); }
}
