/*
 * Holds the artwork and tuning values for one live event as an asset created from the editor menu:
 * front and back thumbnail frame lists, a logo with an optional back logo and their offsets and
 * scales, per-language logo offsets, the frame change interval, text colour and inner-shadow
 * alphas.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu(fileName = "assetLiveEventContentX", menuName = "ROMANCE/Create assetLiveEventContentX", order = 1)]
public class AssetLiveEventContent : ScriptableObject
{
    public int index;
    
    public List<Sprite> thumbnailLargeFramesFront;
    public List<Sprite> thumbnailLargeFramesBack;

    public Sprite logo;
    public int logoOffsetY;
    public int logoOffsetX;
    public List<AssetLiveEventContentCustomLanguageLogoOffset> customLanguageLogoOffset;
    public float logoScaleFactor = 1f;
    public float logoBackOptionalScaleFactor = 1f;
    public Sprite logoBackOptional;
    public int logoBackOptionalOffsetY;
    public int logoBackOptionalOffsetX;

    public float frameChangeInterval = 0.18f;
    public Color textColor;
    
    public float innerShadowFrontAlpha = 1f;
    public float innerShadowBackAlpha = 1f;
    
    public bool disableBackAnimationLoop;

}
