/*
 * Drives one story character on a UI canvas. Initialize resolves the character asset and its
 * overlay variants, picks the body sprite and material, adds offsets to the RectTransform, spawns
 * overlay images and prepares the two face images. SetEmotion then swaps facial expressions, using
 * GetNearestEmotion when the asset lacks the requested one, and Update lets EmotionLoopManager
 * push looped emotions each frame. AnimateAppearance, AnimateDisappearance and FadeOut tween
 * alpha, position, scale and faces with DOTween. ShowDialog spawns speech bubbles under
 * dialogPivot and retires earlier ones through DestroyDialogsCoroutine. Static fields hold timing
 * and mode settings that every instance shares.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public class NonPlayerCharacterManager : MonoBehaviour {

	/// <summary>
	/// Seconds LoadSetEmotion waits before applying the main emotion of an appearDelayed SetEmotion
	/// call; static, so every character shares it.
	/// </summary>
	public static float setEmotionDelay = 0.5f;
	public static float animatedEmotionChangeTime = 0.2f;

	public static float animationAppearTime = 0.2f;
	/// <summary>
	/// One-shot appear duration. When above zero, the next AnimateAppearance with fades enabled
	/// uses it instead of animationAppearTime and resets it to -1. It is set through
	/// SetCustomFadeInTime.
	/// </summary>
	public static float animationAppearTimeCustom = -1;
	public static float animationDisappearTime = 0.2f;
	/// <summary>
	/// Base offset that ShowDialog multiplies by 1.1 and by the two aspect-ratio curves, unless the
	/// dialog prefab supplies its own override.
	/// </summary>
	public static Vector2 maxCriticalAspectRatioOffset = new Vector2(60, 0);
	/// <summary>
	/// Horizontal distances, in anchored-position units, that the appear and disappear animations
	/// slide the character.
	/// </summary>
	public static int appearTranslationAmount = 40;
	public static int disappearTranslationAmount = 80;

	public GameObject dialogPivot;
	public GameObject overlayPivot;
	public Image bodyImage;
	public Image faceImagePrev;
	public Image faceImageCur;
	public Image overlayImagePrefab;

	/// <summary>
	/// Overlay image instances spawned by Initialize, one per overlay variant that has an overlay
	/// sprite; SetVisibility hides them.
	/// </summary>
	public List<Image> overlayImages = new List<Image>();
	/// <summary>
	/// Template copied for each body that uses a separate alpha texture; the copies go into
	/// etc1AlphaMaterials and are destroyed in OnDestroy.
	/// </summary>
	public Material genericEtc1AlphaSplitMaterial;

	/// <summary>
	/// Multiplies the face crossfade time. AnimateAppearance raises it when a custom appear time is
	/// used, and SetEmotion resets it to 1 after each face change, so it affects only the next
	/// change. Because it is static, one character's appearance can change another character's next
	/// fade.
	/// </summary>
	private static float etc1AlphaDataMultipler = 1;
	/// <summary>
	/// Selects the face transition rules in SetEmotion. Value 2 always fades out the previous face
	/// and skips the fade-in when the face sprite is unchanged.
	/// </summary>
	private static int EmotionsSystemVersion = 0;

	/// <summary>
	/// Dialog bubbles currently owned by this character; ShowDialog appends to it and
	/// DestroyDialogsCoroutine empties it.
	/// </summary>
	private List<GameObject> dialogs = new List<GameObject>();

	private AssetStoryNpc npcAsset = null;
	/// <summary>
	/// Overlay variants that resolved to an asset, in requested order. An id with no asset is
	/// dropped here but still kept in npcOverlayAssetIds for IsEqual.
	/// </summary>
	private List<AssetStoryNpc> npcsOverlay = new List<AssetStoryNpc>();
	private List<string> npcOverlayAssetIds = new List<string>();

	private CanvasGroup npcCanvasGroup;
	private RectTransform npcRectTransform;

	private bool animationsEnabled = true;

	private string npcAssetId;
	/// <summary>
	/// Side the character stands on; its integer value multiplies horizontal offsets in Initialize
	/// and ShowDialog.
	/// </summary>
	private SlideDirection center;
	/// <summary>
	/// Scaled size difference between the loaded body texture and the recorded original size when a
	/// separate alpha texture is used, otherwise 0. It moves the character in Initialize and its
	/// dialogs in ShowDialog, and drives GetAnimationScaleCoefficient.
	/// </summary>
	float bodyPadding = 0;
	float bodyVerticalPadding = 0;

	/// <summary>
	/// Images given a per-instance alpha-split material; OnDestroy clears their material before
	/// destroying the materials.
	/// </summary>
	List<Image> etc1AlphaImages = new List<Image>();
	List<Material> etc1AlphaMaterials = new List<Material>();
	/// <summary>
	/// Body material captured in Awake so Initialize can restore it when no separate alpha texture
	/// applies.
	/// </summary>
	Material npcDefaultMaterial = null;
	/// <summary>
	/// True while the shown face is the scream face; it makes the next non-scream change fade out
	/// the previous face.
	/// </summary>
	bool fearAnim = false;

	/// <summary>
	/// Caches the components and the default body material before Initialize runs; Initialize and
	/// the animations rely on these references.
	/// </summary>
	private void Awake()
	{
		npcCanvasGroup = gameObject.GetComponent<CanvasGroup>();
		npcRectTransform = gameObject.GetComponent<RectTransform>();

		npcDefaultMaterial = bodyImage.material;
	}

	void Start()
	{

	}

	/// <summary>
	/// Releases what this instance owns: sprite references, spawned dialogs, running tweens on the
	/// canvas group, transform and faces, and the materials it created with new Material.
	/// </summary>
	private void OnDestroy()
	{
		bodyImage.sprite = null;
		faceImagePrev.sprite = null;
		faceImageCur.sprite = null;
		overlayImages.Clear();
		npcsOverlay.Clear();
		npcAsset = null;
		for(int i=0; i<dialogs.Count; i++)
		{
			Destroy(dialogs[i]);
		}
		dialogs.Clear();
		npcCanvasGroup.DOKill(); // Stop any dotween animations that might be running
		npcRectTransform.DOKill();
		faceImageCur.DOKill();
		faceImagePrev.DOKill();
		overlayImages.Clear();
		// Detach the created materials from their images before destroying them.
		for(int i=0; i<etc1AlphaImages.Count; i++)
		{
			etc1AlphaImages[i].material = null;
		}
		etc1AlphaImages.Clear();
		for(int i=0; i<etc1AlphaMaterials.Count; i++)
		{
			Destroy(etc1AlphaMaterials[i]);
		}
		etc1AlphaMaterials.Clear();
		npcDefaultMaterial = null;
	}

	/// <summary>
	/// Builds the character for a body asset id and its overlay ids. The overlay ids are stored for
	/// IsEqual before any lookup, so they are kept even if loading fails. When the main asset is
	/// missing, the character is hidden. When its body sprite is missing, setup stops after the -1
	/// vertical nudge, leaving body, overlays and faces unset.
	/// </summary>
	public void Initialize(string assetId, List<string> overlayAssetIds, SlideDirection center)
	{
		this.center = center;
		npcAssetId = assetId;

		for(int i=0; i<overlayAssetIds.Count; i++)
		{
			npcOverlayAssetIds.Add(overlayAssetIds[i]);
		}

		npcAsset = AssetQueries.GetCharacter(assetId, "");

		if(npcAsset == null)
		{
			SetVisibility(false);
            AppUtilities.DiscardNoticeB("NonPlayerCharacterManager.Initialize() - npcAsset (" + assetId + ") is null.");
			return;
		}

		LayoutHelper.AddAnchorPos(npcRectTransform.GetComponent<RectTransform>(), 0, -1);
		if(npcAsset.bodySprite == null)
		{
            AppUtilities.DiscardNoticeB("NonPlayerCharacterManager.Initialize() - npcAsset.bodySprite (" + assetId + ") is null.");
			return;
		}

		// Drops overlays resolved by any earlier call before resolving them again.
		npcsOverlay.Clear();

		// Cache overlay assets
		for(int i=0; i<overlayAssetIds.Count; i++)
		{
			AssetStoryNpc npcOverlayAsset = AssetQueries.GetCharacter(assetId, overlayAssetIds[i]);

			if(npcOverlayAsset != null)
			{
				npcsOverlay.Add(npcOverlayAsset);
			}
		}

		// Set once an overlay body offset has been applied, so the main asset's offset is skipped
		// below.
		bool bodyAssetWithEtc1AlphaDetected = false;

		// Assign body sprite - approach A: try loading the first overlay variation that has a body
		bodyImage.sprite = null;
		// The first overlay that carries a body sprite wins; the loop breaks after it whether or
		// not its offset is applied.
		for(int i=0; i<npcsOverlay.Count; i++)
		{
			if(npcsOverlay[i].bodySprite != null)
			{
				bodyImage.sprite = npcsOverlay[i].bodySprite;

				// Setup etc1alpha separate alpha channel image behaviour
				if(npcsOverlay[i].bodySpriteEtc1Alpha != null &&
				   // Body in HD
				   ((DisplayQualityManager.IsDefaultKey() &&
				    DisplayQualityManager.IsHeightAbove1200() &&
				    npcsOverlay[i].bodySpriteEtc1AlphaApplyToDefHD)
				||
				   // Body in SD
				   (DisplayQualityManager.IsDefaultKey() &&
				    !DisplayQualityManager.IsHeightAbove1200() &&
				    npcsOverlay[i].bodySpriteEtc1AlphaApplyToDefSD))
				)
				{
					// Alpha-split path, taken only when the overlay has an alpha texture, the
					// default quality key is active and the flag for the current height class
					// (above 1200 or not) is set. Each body gets its own material copy, so setting
					// _AlphaTex leaves the shared template untouched.
					bodyImage.material = new Material(genericEtc1AlphaSplitMaterial);
					etc1AlphaMaterials.Add(bodyImage.material);
					bodyImage.material.SetTexture("_AlphaTex", npcsOverlay[i].bodySpriteEtc1Alpha.texture);

					// Adjust position and offset.
					etc1AlphaImages.Add(bodyImage);
					// Padding is the scaled size of the loaded texture minus the scaled original
					// size recorded on the asset; both values feed the final placement by side
					// below.
					bodyPadding = DisplayQualityManager.ScaleByNinthsIfLarge(bodyImage.sprite.texture.width) - DisplayQualityManager.ScaleByNinths(npcsOverlay[i].bodySpriteEtc1AlphaOriginalWidth);
					bodyVerticalPadding = DisplayQualityManager.ScaleByNinthsIfLarge(bodyImage.sprite.texture.height) - DisplayQualityManager.ScaleByNinths(npcsOverlay[i].bodySpriteEtc1AlphaOriginalHeight);
				}
				else
				{
					bodyImage.material = npcDefaultMaterial;
					bodyPadding = 0;
					bodyVerticalPadding = 0;
				}

				// The overlay offset applies only when it is non-zero, and for centered characters
				// only when the asset allows it. X is multiplied by the side's integer value and Y
				// is negated.
				if((npcsOverlay[i].bodyOffsetX != 0 || npcsOverlay[i].bodyOffsetY != 0) && 
				   (center != SlideDirection.center || (center == SlideDirection.center && npcsOverlay[i].applyOffsetsOnCenterAppearScenario)))
				{
					LayoutHelper.AddAnchorOffset(npcRectTransform.GetComponent<RectTransform>(),
							DisplayQualityManager.ScaleByNinths(npcsOverlay[i].bodyOffsetX) * (int)center, 
							-DisplayQualityManager.ScaleByNinths(npcsOverlay[i].bodyOffsetY)
						);
					bodyAssetWithEtc1AlphaDetected = true;
				}
				break;
			}
		}

		// Assign body sprite - approach B: try loading main package
		if(bodyImage.sprite == null)
		{
			// Falls back to the main asset body when no overlay supplies one, using the same
			// material and padding rules as above.
			bodyImage.sprite = npcAsset.bodySprite;

			// Setup etc1alpha separate alpha channel image behaviour
			if(npcAsset.bodySpriteEtc1Alpha != null &&
			   // Body in HD
			   ((DisplayQualityManager.IsDefaultKey() &&
				DisplayQualityManager.IsHeightAbove1200() &&
				npcAsset.bodySpriteEtc1AlphaApplyToDefHD)
			   ||
			   // Body in SD
			   (DisplayQualityManager.IsDefaultKey() &&
				!DisplayQualityManager.IsHeightAbove1200() &&
				npcAsset.bodySpriteEtc1AlphaApplyToDefSD))
			)
			{
				bodyImage.material = new Material(genericEtc1AlphaSplitMaterial);
				etc1AlphaMaterials.Add(bodyImage.material);
				bodyImage.material.SetTexture("_AlphaTex", npcAsset.bodySpriteEtc1Alpha.texture);

				// Adjust position and offset.
				etc1AlphaImages.Add(bodyImage);
				bodyPadding = DisplayQualityManager.ScaleByNinthsIfLarge(bodyImage.sprite.texture.width) - DisplayQualityManager.ScaleByNinths(npcAsset.bodySpriteEtc1AlphaOriginalWidth);
				bodyVerticalPadding = DisplayQualityManager.ScaleByNinthsIfLarge(bodyImage.sprite.texture.height) - DisplayQualityManager.ScaleByNinths(npcAsset.bodySpriteEtc1AlphaOriginalHeight);
			}
			else
			{
				bodyImage.material = npcDefaultMaterial;
				bodyPadding = 0;
				bodyVerticalPadding = 0;
			}
		}

		// Apply the main package body offset when no overlay offset has been applied
		if(!bodyAssetWithEtc1AlphaDetected)
		{
			// The main asset offset is added under the same center rule, even when both of its
			// values are zero.
			if(center != SlideDirection.center || (center == SlideDirection.center && npcAsset.applyOffsetsOnCenterAppearScenario))
			{
				LayoutHelper.AddAnchorOffset(npcRectTransform.GetComponent<RectTransform>(),
						DisplayQualityManager.ScaleByNinths(npcAsset.bodyOffsetX) * (int)center, 
						-DisplayQualityManager.ScaleByNinths(npcAsset.bodyOffsetY)
					);
				bodyAssetWithEtc1AlphaDetected = true;
            }
        }

        // Final placement by side. Left multiplies the horizontal padding by the side's integer
        // value, right adds it unchanged, and center adds half of it plus the asset's centered
        // offsets. The vertical padding is always subtracted from Y.
        if (center == SlideDirection.left)
        {
            LayoutHelper.AddAnchorPos(npcRectTransform.GetComponent<RectTransform>(),
                    bodyPadding * (int)center,
                    -bodyVerticalPadding
                );
        }
        else if (center == SlideDirection.right)
        {
            LayoutHelper.AddAnchorPos(npcRectTransform.GetComponent<RectTransform>(),
                    bodyPadding,
                    -bodyVerticalPadding
                );
        }
        else if (center == SlideDirection.center)
        {
            LayoutHelper.AddAnchorPos(npcRectTransform.GetComponent<RectTransform>(),
                    npcAsset.offsetWhenCenteredX + bodyPadding / 2f,
                    -bodyVerticalPadding + npcAsset.offsetWhenCenteredY
                );
        }
		
		// Hide the body in case the story NPC is missing
        bodyImage.SetNativeSize();
        if (npcAsset.isMissingBody)
        {
            bodyImage.color = new Color32(255, 255, 255, 0);
        }
        // Spawns one image per overlay that has an overlay sprite. Each image is parented without
        // keeping its world position, given its native size and offset by its scaled overlay
        // offsets.
        for (int i = 0; i < npcsOverlay.Count; i++)
        {
			// Load cached overlay asset
			if(npcsOverlay[i].overlaySprite != null)
			{
				GameObject overlayGo = Instantiate(overlayImagePrefab.gameObject) as GameObject;

				overlayGo.transform.SetParent(overlayPivot.transform, false);
				Image overlayImage = overlayGo.GetComponent<Image>();
				overlayImage.sprite = npcsOverlay[i].overlaySprite;
				overlayImages.Add(overlayImage);
				overlayImage.SetNativeSize();
				
				LayoutHelper.AddAnchorOffset(overlayImage.GetComponent<RectTransform>(),
						DisplayQualityManager.ScaleByNinths(npcsOverlay[i].overlayOffsetX), 
						-DisplayQualityManager.ScaleByNinths(npcsOverlay[i].overlayOffsetY)
					);
				
				// The sibling index is set on the shared overlayPivot, not on the spawned image.
				// The last overlay whose position is not unchanged therefore decides where the
				// whole overlay layer sits.
				if(npcsOverlay[i].hierarchyPosition != StoryNpcOverlayComponentHierarchyPosition.unchanged)
				{
					overlayPivot.transform.SetSiblingIndex((int)npcsOverlay[i].hierarchyPosition);
				}
			}
		}
		
		// Disable overlayPrefab which has been previously placed to the pivot panel.
		overlayImagePrefab.gameObject.SetActive(false);


		// Emotions are enabled for this character
		if(npcAsset.emotions.Count > 0)
		{
			// Only the first overlay that has emotions is consulted for face offsets. Zero offsets
			// there end the search and let the main asset's offsets apply.
			bool detectedFaceAssetWithOffset = false;
			
			// Load overlay face offsets, if they exist.
			for(int i = 0; i < npcsOverlay.Count; i++)
			{
				if(npcsOverlay[i].emotions.Count > 0)
				{
					if(npcsOverlay[i].faceOffsetX == 0 && npcsOverlay[i].faceOffsetY == 0)
					{
						break;
					}
					else
					{
						LayoutHelper.AddAnchorOffset(faceImageCur.GetComponent<RectTransform>(), DisplayQualityManager.ScaleByNinths(npcsOverlay[i].faceOffsetX), -DisplayQualityManager.ScaleByNinths(npcsOverlay[i].faceOffsetY));
						LayoutHelper.AddAnchorOffset(faceImagePrev.GetComponent<RectTransform>(), DisplayQualityManager.ScaleByNinths(npcsOverlay[i].faceOffsetX), -DisplayQualityManager.ScaleByNinths(npcsOverlay[i].faceOffsetY));
						detectedFaceAssetWithOffset = true;
						break;
					}
				}
			}
			
			// Load main face offsets, if no overlay one has been applied.
			if(!detectedFaceAssetWithOffset)
			{
				LayoutHelper.AddAnchorOffset(faceImageCur.GetComponent<RectTransform>(), DisplayQualityManager.ScaleByNinths(npcAsset.faceOffsetX), -DisplayQualityManager.ScaleByNinths(npcAsset.faceOffsetY));
				LayoutHelper.AddAnchorOffset(faceImagePrev.GetComponent<RectTransform>(), DisplayQualityManager.ScaleByNinths(npcAsset.faceOffsetX), -DisplayQualityManager.ScaleByNinths(npcAsset.faceOffsetY));
			}
			
			// The face starts transparent and appears on the first SetEmotion call. Characters
			// without a body, or with emotion fade disabled, get a neutral face right away.
			faceImageCur.color = new Color(1,1,1,0);
			faceImagePrev.gameObject.SetActive(false);
			
			if(npcAsset.isMissingBody || npcAsset.disableEmotionFade)
			{
				SetEmotion(EmotionType.neutral, PopupAppearMode.appearImmediate, EmotionType.neutral);
			}
		}
		else // Emotions are disabled for this character
		{
			// Without emotions both faces stay disabled, and SetEmotion returns early for this
			// character.
			faceImageCur.gameObject.SetActive(false);
			faceImagePrev.gameObject.SetActive(false);
		}
    }

	/// <summary>
	/// Fades the canvas group unless fades were disabled, slides and shrinks for directional
	/// disappear animations, and fades the faces. The durations use GameBalanceConfig multipliers,
	/// so GetAnimationDisappearTime reports the same length.
	/// </summary>
	public void AnimateDisappearance(StoryAnimation appearAnimation)
	{
		if(animationsEnabled)
		{
			npcCanvasGroup.DOFade(0.0f, animationDisappearTime * GameBalanceConfig.Instance.GetCachedFloat1()).SetEase(Ease.OutQuad);
		}
		
        if (appearAnimation == StoryAnimation.animationStoryDisappearToLeft || appearAnimation == StoryAnimation.animationStoryDisappearToRight)
        {
            // DisappearToLeft gives multiplier 1, so X moves by -80; DisappearToRight moves X by
            // +80. Both drop 5 units.
            int directionMultiplier = -1;
            if (appearAnimation == StoryAnimation.animationStoryDisappearToLeft)
            {
                directionMultiplier = 1;
            }

            npcRectTransform.DOAnchorPos(npcRectTransform.anchoredPosition + new Vector2(-disappearTranslationAmount * directionMultiplier, -5), animationDisappearTime  * GameBalanceConfig.Instance.GetCachedFloat1()).SetEase(Ease.OutQuad);
			npcRectTransform.DOScale(npcRectTransform.localScale * GetAnimationScaleCoefficient(), animationDisappearTime  * GameBalanceConfig.Instance.GetCachedFloat1());

        }
		
        // Faces fade over 0.1 × base speed normally, or over 0.5 × base speed for characters with
        // a missing body or emotion fade disabled.
        if (npcAsset != null)
		{
			if(!npcAsset.isMissingBody && !npcAsset.disableEmotionFade)
			{
                if (npcAsset.emotions.Count > 0)
                {
                    faceImageCur.DOFade(0f, 0.1f * GameBalanceConfig.Instance.GetBaseSpeed());
                    faceImagePrev.DOFade(0f, 0.1f * GameBalanceConfig.Instance.GetBaseSpeed());
                }
			}
			else
			{
                if (npcAsset.emotions.Count > 0)
                {
                    faceImageCur.DOFade(0f, 0.5f * GameBalanceConfig.Instance.GetBaseSpeed());
                    faceImagePrev.DOFade(0f, 0.5f * GameBalanceConfig.Instance.GetBaseSpeed());
                }
			}
		}
    }

	/// <summary>
	/// Scale target for the disappear tween. The absolute vertical padding is divided by 2048,
	/// clamped to 0..1, and used to lerp from 0.97 to 1. For example, padding -1024 gives 0.5 and a
	/// factor of 0.985, while zero padding gives 0.97.
	/// </summary>
	public float GetAnimationScaleCoefficient()
	{
		float yPadding = Mathf.Abs(bodyVerticalPadding) / 2048f;
		yPadding = Mathf.Clamp01(yPadding);
		return Mathf.Lerp(0.97f, 1f, yPadding);
	}

	/// <summary>
	/// Second half of an appearDelayed SetEmotion: after setEmotionDelay seconds it shows the main
	/// emotion with a fade.
	/// </summary>
	IEnumerator LoadSetEmotion(EmotionType emotion)
	{
		yield return new WaitForSeconds(NonPlayerCharacterManager.setEmotionDelay);
		SetEmotion(emotion, PopupAppearMode.appearImmediateFade, EmotionType.neutral);
	}

	/// <summary>
	/// Matches only the same body id and the same overlay ids in the same order. Ids are compared
	/// with the values stored by Initialize, including overlays that failed to resolve.
	/// </summary>
	public bool IsEqual(string assetId, List<string> overlayAssetIds)
	{
		if(npcAssetId.Equals(assetId) && npcOverlayAssetIds.Count == overlayAssetIds.Count)
		{
			for(int i = 0; i < overlayAssetIds.Count; i++)
			{
				if(!npcOverlayAssetIds[i].Equals(overlayAssetIds[i]))
				{
					return false;
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Maps a requested emotion to one this character can show. Overlays are searched first: an
	/// exact match returns it, otherwise paired substitutes (smile/laugh, fear/surprise,
	/// sadness/disappointment) are tried, then neutral. If overlays give nothing, the main asset is
	/// checked the same way, and its first emotion is returned when it lacks neutral. Example:
	/// asking for laugh when only smile and neutral exist returns smile.
	/// </summary>
	private EmotionType GetNearestEmotion(EmotionType emotion)
    {
		// Get nearest emotion
		if(npcAsset != null)
		{
			bool hasNeutral = false;
			bool hasSmile = false;
			bool hasLaugh = false;
			bool hasFear = false;
			bool hasSurprise = false;
			bool hasSadnes = false;
			bool hasDisappointment = false;

			if(npcsOverlay.Count > 0)
			{
				for(int i = 0; i < npcsOverlay.Count; i++)
				{
					for(int j = 0; j < npcsOverlay[i].emotions.Count; j++)
					{
						if(npcsOverlay[i].emotions[j].type == emotion)
						{
							return emotion;
						}
						else if(npcsOverlay[i].emotions[j].type == EmotionType.neutral)
						{
							hasNeutral = true;
						}
						else if(npcsOverlay[i].emotions[j].type == EmotionType.smile)
						{
							hasSmile = true;
						}
						else if(npcsOverlay[i].emotions[j].type == EmotionType.laugh)
						{
							hasLaugh = true;
						}
						else if(npcsOverlay[i].emotions[j].type == EmotionType.fear)
						{
							hasFear = true;
						}
						else if(npcsOverlay[i].emotions[j].type == EmotionType.surprise)
						{
							hasSurprise = true;
						}
						else if(npcsOverlay[i].emotions[j].type == EmotionType.sadness)
						{
							hasSadnes = true;
						}
						else if(npcsOverlay[i].emotions[j].type == EmotionType.disappointment)
						{
							hasDisappointment = true;
						}
					}
				}
				if(emotion == EmotionType.smile && hasLaugh)
				{
					return EmotionType.laugh;
				}
				else if(emotion == EmotionType.laugh && hasSmile)
				{
					return EmotionType.smile;
				}
				else if(emotion == EmotionType.fear && hasSurprise)
				{
					return EmotionType.surprise;
				}
				else if(emotion == EmotionType.surprise && hasFear)
				{
					return EmotionType.fear;
				}
				else if(emotion == EmotionType.sadness && hasDisappointment)
				{
					return EmotionType.disappointment;
				}
				else if(emotion == EmotionType.disappointment && hasSadnes)
				{
					return EmotionType.sadness;
				}
				else if(hasNeutral)
				{
					return EmotionType.neutral;
				}

				// The flags are reset so the main asset is judged on its own emotions only.
				hasNeutral = false;
				hasSmile = false;
				hasLaugh = false;
				hasFear = false;
				hasSurprise = false;
				hasSadnes = false;
				hasDisappointment = false;
			}

			for(int i = 0; i < npcAsset.emotions.Count; i++)
			{
				if(npcAsset.emotions[i].type == emotion)
				{
					return emotion;
				}
				else if(npcAsset.emotions[i].type == EmotionType.neutral)
				{
					hasNeutral = true;
				}
				else if(npcAsset.emotions[i].type == EmotionType.smile)
				{
					hasSmile = true;
				}
				else if(npcAsset.emotions[i].type == EmotionType.laugh)
				{
					hasLaugh = true;
				}
				else if(npcAsset.emotions[i].type == EmotionType.fear)
				{
					hasFear = true;
				}
				else if(npcAsset.emotions[i].type == EmotionType.surprise)
				{
					hasSurprise = true;
				}
				else if(npcAsset.emotions[i].type == EmotionType.sadness)
				{
					hasSadnes = true;
				}
				else if(npcAsset.emotions[i].type == EmotionType.disappointment)
				{
					hasDisappointment = true;
				}
			}
			if(emotion == EmotionType.smile && hasLaugh)
			{
				return EmotionType.laugh;
			}
			else if(emotion == EmotionType.laugh && hasSmile)
			{
				return EmotionType.smile;
			}
			else if(emotion == EmotionType.fear && hasSurprise)
			{
				return EmotionType.surprise;
			}
			else if(emotion == EmotionType.surprise && hasFear)
			{
				return EmotionType.fear;
			}
			else if(emotion == EmotionType.sadness && hasDisappointment)
			{
				return EmotionType.disappointment;
			}
			else if(emotion == EmotionType.disappointment && hasSadnes)
			{
				return EmotionType.sadness;
			}
			else if(!hasNeutral && npcAsset.emotions.Count > 0)
			{
				// With no neutral face, the first listed emotion stands in; with neutral present,
				// control falls through to the final neutral return.
				return npcAsset.emotions[0].type;
			}
		}
		// Also reached when npcAsset is null.
		return EmotionType.neutral;
	}

	/// <summary>
	/// Resolves both emotions through GetNearestEmotion, then swaps the face now, later, or both.
	/// appearImmediate shows the new face at full alpha, and appearImmediateFade fades it in.
	/// appearDelayed shows delayedEmotion now if it is not neutral, then schedules the main emotion
	/// via LoadSetEmotion. Example: appearDelayed with smile and delayed surprise shows surprise,
	/// then smile after setEmotionDelay seconds.
	/// </summary>
	public void SetEmotion(EmotionType emotion, PopupAppearMode animation, EmotionType delayedEmotion = EmotionType.neutral)
	{
		if(npcAsset == null)
		{
            AppUtilities.DiscardNoticeB("NonPlayerCharacterManager.SetEmotion() - npcAsset is null.");
			return;
		}

		if(npcAsset.emotions.Count == 0)
		{
			return;
		}

        // These characters never animate face changes, so any mode, appearDelayed included,
        // becomes immediate and no coroutine is started.
        if (npcAsset.isMissingBody || npcAsset.disableEmotionFade)
        {
            animation = PopupAppearMode.appearImmediate;
        }
		emotion = GetNearestEmotion(emotion);
		delayedEmotion = GetNearestEmotion(delayedEmotion);

		if(animation == PopupAppearMode.appearImmediate || animation == PopupAppearMode.appearImmediateFade || (animation == PopupAppearMode.appearDelayed && delayedEmotion != EmotionType.neutral))
		{
            EmotionType face = emotion;

            if(animation == PopupAppearMode.appearDelayed)
			{
				face = delayedEmotion;
			}

			// The outgoing face is copied into faceImagePrev at full alpha so the change can
			// crossfade over it. It is hidden instead when there was no previous sprite or emotion
			// fade is disabled.
			faceImagePrev.sprite = faceImageCur.sprite;
			faceImagePrev.color = new Color(1,1,1,1);
			faceImagePrev.SetNativeSize();
            if (faceImagePrev.sprite == null || npcAsset.disableEmotionFade)
            {
                faceImagePrev.gameObject.SetActive(false);
            }
            else
            {
                faceImagePrev.gameObject.SetActive(true);

                // Version 2 always fades out the previous face. Otherwise it fades only when
                // switching to neutral, for characters without a body, or when leaving a scream;
                // in all other cases it stays at full alpha under the new face.
                if (EmotionsSystemVersion == 2)
                {
                    faceImagePrev.DOFade(0, animatedEmotionChangeTime * etc1AlphaDataMultipler);
                }
                else if (face == EmotionType.neutral || npcAsset.isMissingBody || (fearAnim == true && face != EmotionType.scream))
                {
                    faceImagePrev.DOFade(0, animatedEmotionChangeTime * etc1AlphaDataMultipler);
                }
            }

			// Cleared first, so a face missing from every asset leaves the image empty.
			faceImageCur.sprite = null;

			// Overlays take priority over the main asset. Within them the last match found wins,
			// because the loops do not break.
			for(int i=0; i<npcsOverlay.Count; i++)
			{
				for(int j=0; j<npcsOverlay[i].emotions.Count; j++)
				{
					if(npcsOverlay[i].emotions[j].type == face)
					{
						faceImageCur.sprite = npcsOverlay[i].emotions[j].sprite;
					}
				}
			}

			if(faceImageCur.sprite == null)
			{
				for(int i=0; i<npcAsset.emotions.Count; i++)
				{
					if(npcAsset.emotions[i].type == face)
					{
						faceImageCur.sprite = npcAsset.emotions[i].sprite;
					}
				}
			}

            // fearAnim records whether a scream face is now shown, for the next call's fade rule.
            if (faceImageCur.sprite != null)
            {
                if (face == EmotionType.scream)
                {
                    fearAnim = true;
                }
                else
                {
                    fearAnim = false;
                }
            }
            else
            {
                fearAnim = false;
            }

            faceImageCur.SetNativeSize();

			if(animation == PopupAppearMode.appearImmediateFade)
			{
				if(EmotionsSystemVersion == 2)
				{
					// Same sprite as before: show it at once and jump the previous face's fade to
					// its end instead of replaying a fade.
					if (faceImageCur.sprite != faceImagePrev.sprite)
					{
						faceImageCur.color = new Color(1, 1, 1, 0);
						faceImageCur.DOFade(1, animatedEmotionChangeTime * etc1AlphaDataMultipler);
					}
					else
					{
						faceImageCur.color = new Color(1, 1, 1, 1);
						faceImagePrev.DOComplete();
					}
				}
				else
				{
					faceImageCur.color = new Color(1,1,1,0);
					faceImageCur.DOFade(1, animatedEmotionChangeTime * etc1AlphaDataMultipler);
				}
			}
			else
			{
				faceImageCur.color = new Color(1,1,1,1);
			}

			// Any custom multiplier set by AnimateAppearance applies to this one change only.
			etc1AlphaDataMultipler = 1;
		}
		
		if(animation == PopupAppearMode.appearDelayed)
		{
			StartCoroutine(LoadSetEmotion(emotion));
		}
	}

    /// <summary>
    /// Polls EmotionLoopManager each frame for this character's id. EmotionType.count means no
    /// change; any other value is faded in.
    /// </summary>
    void Update()
    {
        if (npcAsset != null)
        {
            EmotionType emotion = EmotionLoopManager.AdvanceLoopOnPlayOnce(npcAsset.id);

            if (emotion != EmotionType.count)
            {
                SetEmotion(emotion, PopupAppearMode.appearImmediateFade, EmotionType.neutral);
            }
        }
    }

	/// <summary>
	/// Fades the canvas group in from 0 unless fades are disabled. For directional appear
	/// animations it then offsets the start position and tweens back. A pending custom fade time is
	/// consumed here and also stretches the next emotion fade: custom 0.6 with an appear time of
	/// 0.2 gives (0.6/0.2)·0.5 = 1.5.
	/// </summary>
	public void AnimateAppearance(StoryAnimation appearAnimation)
	{
		if(animationsEnabled)
		{
			npcCanvasGroup.alpha = 0;
			if(animationAppearTimeCustom > 0)
			{
				// The check on animationAppearTime keeps the division away from zero.
				if(npcAsset != null && !npcAsset.isMissingBody && !npcAsset.disableEmotionFade && animationAppearTime > 0.0001)
				{
					// Scale the emotion change time along with the custom appear time
					etc1AlphaDataMultipler = (animationAppearTimeCustom / animationAppearTime) * 0.5f;
				}
				npcCanvasGroup.DOFade(1, animationAppearTimeCustom).SetEase(Ease.OutQuad);
				animationAppearTimeCustom = -1;
			}
			else
			{
				npcCanvasGroup.DOFade(1, animationAppearTime * GameBalanceConfig.Instance.GetCachedFloat1()).SetEase(Ease.OutQuad);
			}
		}

        if (appearAnimation == StoryAnimation.animationStoryAppearFromLeft || appearAnimation == StoryAnimation.animationStoryAppearFromRight)
        {
            // FromLeft uses -1: the character starts 40 units left and 5 down, then tweens by
            // (+40, +5) over animationAppearTime.
            int directionMultiplier = 1;
            if (appearAnimation == StoryAnimation.animationStoryAppearFromLeft)
            {
                directionMultiplier = -1;
            }

            LayoutHelper.AddAnchorPos(npcRectTransform, appearTranslationAmount * directionMultiplier, -5);
            npcRectTransform.DOAnchorPos(npcRectTransform.anchoredPosition + new Vector2(-appearTranslationAmount * directionMultiplier, +5), animationAppearTime * GameBalanceConfig.Instance.GetCachedFloat1()).SetEase(Ease.OutQuad);
        }
        else if (appearAnimation == StoryAnimation.animationChoiceMetaAppearFromLeft || appearAnimation == StoryAnimation.animationChoiceMetaAppearFromRight)
        {
            // The choice-meta variant slides horizontally only.
            int directionMultiplier = 1;
            if (appearAnimation == StoryAnimation.animationChoiceMetaAppearFromLeft)
            {
                directionMultiplier = -1;
            }

            LayoutHelper.AddAnchorPos(npcRectTransform, appearTranslationAmount * directionMultiplier, 0);
            npcRectTransform.DOAnchorPos(npcRectTransform.anchoredPosition + new Vector2(-appearTranslationAmount * directionMultiplier, +0 ), animationAppearTime * GameBalanceConfig.Instance.GetCachedFloat1()).SetEase(Ease.OutQuad);
        }
	}

	// Hides all NPC components when the given value is false
	public void SetVisibility(bool rawEnabler)
	{
		// Only hiding is handled: passing true changes nothing, and hiding sets alpha to 0 without
		// deactivating any object.
		if(rawEnabler == false)
		{
			bodyImage.color = new Color(1,1,1,0);
			faceImageCur.color = new Color(1,1,1,0);
			faceImagePrev.color = new Color(1,1,1,0);
			overlayImagePrefab.color = new Color(1,1,1,0);
			
			for(int i = 0; i < overlayImages.Count; i++)
			{	
				// Set invisibility applicable to overlayImages
				overlayImages[i].color =  new Color(1,1,1,0);
				
			}
		}
	}
	
	/// <summary>
	/// Like AnimateDisappearance, but with no movement and a caller-given duration. It fades even
	/// after DisableFadeOnAppearAndDisappar.
	/// </summary>
	public void FadeOut(float duration)
    {
        npcCanvasGroup.DOFade(0f, duration).SetEase(Ease.OutQuad);
        if (npcAsset != null && !npcAsset.isMissingBody && !npcAsset.disableEmotionFade && npcAsset.emotions.Count > 0)
        {
            faceImageCur.DOFade(0f, 0.1f * GameBalanceConfig.Instance.GetBaseSpeed());
            faceImagePrev.DOFade(0f, 0.1f * GameBalanceConfig.Instance.GetBaseSpeed());
        }
    }

    /// <summary>
    /// Turns off only the canvas-group fades of AnimateAppearance and AnimateDisappearance; slides,
    /// scaling and face fades still run.
    /// </summary>
    public void DisableFadeOnAppearAndDisappar()
	{
		animationsEnabled = false;
	}
	
	/// <summary>
	/// Gets the animation disappear time.
	/// </summary>
	/// <returns>The animation disappear time.</returns>
	public static float GetAnimationDisappearTime()
	{
		return (animationDisappearTime * GameBalanceConfig.Instance.GetCachedFloat1());
	}

	public static void SetEmotionsSystemVersion(int value)
	{
		EmotionsSystemVersion = value;
	}

	/// <summary>
	/// Consumed by the next AnimateAppearance that has fades enabled.
	/// </summary>
	public static void SetCustomFadeInTime(float time)
	{
		NonPlayerCharacterManager.animationAppearTimeCustom = time;
	}

	/// <summary>
	/// Replaces this character's speech bubbles. Earlier bubbles start disappearing, then a new
	/// instance is placed by stacking offsets: a mirrored body offset for side characters, padding,
	/// an aspect-ratio offset, the asset and prefab Y offsets and a text-length shift. The bubble
	/// is then initialized, animated in and tracked.
	/// </summary>
	public void ShowDialog(GameObject overlayDialog, DialogLine dialogText, ViewAnimation appearAnimation)
    {
		// The coroutine runs up to its first yield right away, so the old dialogs leave the list
		// before the new one is added, and the new one is not destroyed.
		StartCoroutine(DestroyDialogsCoroutine());

		GameObject dialogGo = GameObject.Instantiate(overlayDialog) as GameObject;
 
		dialogGo.transform.SetParent(dialogPivot.transform, false);

		if(center != SlideDirection.center && npcAsset != null)
		{
			// The body offset is applied with signs opposite to the body's: X negated, Y positive.
			LayoutHelper.AddAnchorOffset(dialogGo.GetComponent<RectTransform>(), -DisplayQualityManager.ScaleByNinths(npcAsset.bodyOffsetX) * (int)center, DisplayQualityManager.ScaleByNinths(npcAsset.bodyOffsetY));
		}
		
		// Shifts X by minus bodyPadding and Y by half the vertical padding.
		LayoutHelper.AddAnchorPos(dialogGo.GetComponent<RectTransform>(), -bodyPadding, (bodyVerticalPadding/2));
		
		// Use maxCriticalAspectRatioOffset for further offset.
		if(dialogGo.GetComponent<DialogNonPlayerCharacterManager>().enableMaxCriticalAspectRatioOffsetOverride == false)
		{
			// Default case: (60, 0) × 1.1 = (66, 0), scaled by the sum of the two ratio curves. A
			// prefab override is used without the 1.1 factor.
			LayoutHelper.AddAnchorPos(dialogGo.GetComponent<RectTransform>(),
					(1.1f * maxCriticalAspectRatioOffset * DisplayQualityManager.ComputeRatioCurveA()) + (1.1f * maxCriticalAspectRatioOffset * DisplayQualityManager.ComputeRatioCurveB())
				);
		}
		else
		{
			LayoutHelper.AddAnchorPos(dialogGo.GetComponent<RectTransform>(),
					(dialogGo.GetComponent<DialogNonPlayerCharacterManager>().maxCriticalAspectRatioOffsetOverride * DisplayQualityManager.ComputeRatioCurveA()) + (dialogGo.GetComponent<DialogNonPlayerCharacterManager>().maxCriticalAspectRatioOffsetOverride * DisplayQualityManager.ComputeRatioCurveB())
				);
		}
		
		if(npcAsset != null && npcAsset.dialogOffsetAppliesToNpcSide == true)
		{
			LayoutHelper.AddAnchorPos(dialogGo.GetComponent<RectTransform>(), 0, npcAsset.dialogOffsetY); // custom position
		}
		
		// The text is handed to the dialog before its localized length is queried below.
		dialogGo.GetComponent<DialogNonPlayerCharacterManager>().PreInitialize(dialogText);

		// Long texts push the bubble up. With a small font, over 300 characters adds length/8 (400
		// gives 50); with the normal font, over 180 adds length/4 (200 gives 50). Integer division
		// drops remainders, and errors here are logged while the bubble is still shown.
		int dialogAutoYPos = 0;
		
		try
		{
			if(dialogText != null)
			{
				int textLength = dialogGo.GetComponent<DialogNonPlayerCharacterManager>().GetLocalizedTextLength();
				
				if(dialogGo.GetComponent<DialogNonPlayerCharacterManager>().isSmallFont)
				{
					if(textLength > 300)
					{
						dialogAutoYPos = textLength / 8;
					}
				}
				else
				{
					// auto move dialog box to correct position
					if(textLength > 180)
					{
						dialogAutoYPos = textLength / 4;
					}
				}
			}
		}
		catch (System.Exception ex)
		{
            AppUtilities.LogExceptionWithPrefix(ex);
		}
		
		LayoutHelper.AddAnchorPos(dialogGo.GetComponent<RectTransform>(), 0, dialogGo.GetComponent<DialogNonPlayerCharacterManager>().dialogOffsetY + dialogAutoYPos);
		
		dialogGo.GetComponent<DialogNonPlayerCharacterManager>().Initialize(dialogText);

        dialogGo.GetComponent<DialogNonPlayerCharacterManager>().AppearAnimation(appearAnimation);

		dialogs.Add(dialogGo);
	}

	/// <summary>
	/// Snapshots and clears the list first, so dialogs added while waiting are untouched. It then
	/// plays the disappear animation on each old dialog, waits that animation's length and destroys
	/// them.
	/// </summary>
	IEnumerator DestroyDialogsCoroutine()
	{
		List<GameObject> tempDialogsList = new List<GameObject>();

		for(int i = 0; i < dialogs.Count; i++)
		{
			tempDialogsList.Add(dialogs[i]);
		}

		dialogs.Clear();

		for(int i = 0; i < tempDialogsList.Count; i++)
		{
			tempDialogsList[i].GetComponent<DialogNonPlayerCharacterManager>().DisappearAnimation(ViewAnimation.animationDisappearCached);
		}

		yield return new WaitForSeconds(DialogNonPlayerCharacterManager.GetDisappearAnimationLength());

		for(int i = 0; i < tempDialogsList.Count; i++)
		{
			Destroy(tempDialogsList[i]);
		}
	}

    /// <summary>
    /// Retires all current dialogs without showing a new one.
    /// </summary>
    public void DestroyDialogs()
    {
		StartCoroutine(DestroyDialogsCoroutine());
	}
}
