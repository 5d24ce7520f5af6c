/*
 * Gives an Image its own copy of an alpha-split material in Awake and binds a separate alpha
 * sprite's texture to the copy's _AlphaTex, swapping an "@SD" sprite for its HD counterpart when
 * DisplayQualityManager.IsHeightAbove1200 is true; OnDestroy destroys that copy.
 */
using UnityEngine;
using UnityEngine.UI;

public class Etc1AlphaSplitManager : MonoBehaviour
{
    public Sprite alphaChannelSD;
    public Material etc1AlphaSplitMaterial;
    private Material spriteMaterial;
    private void Start()
    {
    }
    private void OnDestroy()
    {
        Destroy(spriteMaterial);
    }
    private void Awake()
    {
        Image targetImage = gameObject.GetComponent<Image>();
        if (alphaChannelSD != null && targetImage != null && etc1AlphaSplitMaterial != null)
        {
            if (DisplayQualityManager.IsHeightAbove1200() && alphaChannelSD.name.Contains("@SD"))
            {
                // Replace swaps every "SD" in the name, so "icon@SD" becomes "icon@HD"; on a
                // failed load the SD sprite stays in use.
                string alphaSpriteReplacement = alphaChannelSD.name.Replace("SD", "HD");
                Sprite alphaSpriteReplacementSprite = Resources.Load<Sprite>(alphaSpriteReplacement);
                if (alphaSpriteReplacementSprite == null)
                {
                    AppUtilities.DiscardNoticeB("Etc1AlphaSplitManager - could not load HD sprite:" + alphaSpriteReplacement);
                }
                else
                {
                    alphaChannelSD = alphaSpriteReplacementSprite;
                }
            }
            // The copy keeps SetTexture off the shared material asset.
            if (spriteMaterial == null)
            {
                spriteMaterial = Instantiate(etc1AlphaSplitMaterial);
                targetImage.material = spriteMaterial;
            }
            targetImage.material.SetTexture("_AlphaTex", alphaChannelSD.texture);
        }
    }
}
