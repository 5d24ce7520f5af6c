/*
 * Assembles a layered character portrait from six avatar component assets (body, face, clothes,
 * hair, trinket, overlay), each drawn by its own UI Image. Initialization or a Set...Component
 * call stores the assets and runs UpdateAvatarGraphics, which places each layer, picks its
 * material, sets its alpha from the other parts' doNotRender flags and orders the siblings by one
 * of two layering paths chosen through the static anthology index. Update steps multi-frame layers
 * on CooldownTimers and plays looped emotions, and SetEmotion crossfades the face between a
 * current and a previous image. Dialogs and extensions are placed beside the body, and OnDestroy
 * releases timers, tweens and copied materials.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Awake caches the CanvasGroup, the RectTransform and each layer's inspector material. Fades,
/// slides and default-material resets therefore depend on Awake having run before the first
/// initialization or animation call.
/// </summary>
public class PlayerCharacterManager : MonoBehaviour
{
	/// <summary>
	/// Parent for the dialog objects made by ShowDialog. Each one is attached without keeping its
	/// world position, so the prefab's local values apply under this pivot.
	/// </summary>
	public GameObject dialogPivot;
	/// <summary>
	/// Parent for the objects made by InitializeExtensions. ClearExtensions destroys them before a
	/// new set is built.
	/// </summary>
	public GameObject extensionsPivot;

	/// <summary>
	/// Layer objects in their default draw order. ResetComponentsHierarchy gives each one the
	/// sibling index equal to its list index. BuildComponentsLinks and
	/// UpdateComponentsHierarchyBasedOnComponentsLinks tell which part an object is by substrings
	/// of its lower-cased name.
	/// </summary>
	public List<GameObject> componentsHierarchy = new List<GameObject>();
	/// <summary>
	/// Parallel to componentsHierarchy and used only by the layering inside UpdateAvatarGraphics
	/// itself, not the V2 path. Each entry holds the sibling position last recorded for that
	/// object, or -1 when none was recorded. It is filled with -1 entries the first time that path
	/// runs with the list empty.
	/// </summary>
	public List<int> componentsHierarchyDepth = new List<int>();

	/// <summary>
	/// Animation frames for each multi-frame layer, rebuilt whenever that layer is updated. An
	/// empty list means the layer is static, and Update skips it.
	/// </summary>
	private List<AssetAvatarComponent> trinketFrames = new List<AssetAvatarComponent>();
	private List<AssetAvatarComponent> clothesFrames = new List<AssetAvatarComponent>();
	private List<AssetAvatarComponent> hairFrames = new List<AssetAvatarComponent>();
	private List<AssetAvatarComponent> overlayFrames = new List<AssetAvatarComponent>();

	//wrapper components from old, direct-asset-based versions 
	private AssetAvatarComponent bodyAsset; //body
	private AssetAvatarComponent hairAsset; //hair
	private AssetAvatarComponent clothesAsset; //clothes
	/// <summary>
	/// Face asset. Its emotions list supplies every face sprite. Its
	/// neutralEmotionIsDifferentFromBody flag decides whether a neutral face sprite is drawn over
	/// the body when the face is redrawn.
	/// </summary>
	private AssetAvatarComponent npcAsset; //face - emotions go here
	private AssetAvatarComponent trinketAsset; //trinket
	private AssetAvatarComponent overlayAsset; //overlay

	public UnityEngine.UI.Image bodyImage;
	/// <summary>
	/// faceImagePrev takes the sprite that was showing before the latest SetEmotion call, so the
	/// old face can fade while faceImageCur shows the new one.
	/// </summary>
	public UnityEngine.UI.Image faceImagePrev;
	public UnityEngine.UI.Image faceImageCur;
	public UnityEngine.UI.Image clothesImage;
	public UnityEngine.UI.Image hairImage;
	public UnityEngine.UI.Image trinketImage;
	public UnityEngine.UI.Image overlayImage;

	/// <summary>
	/// Component of each extension instance under extensionsPivot, in the order of the ids given to
	/// InitializeExtensions. Used to hide, invoke and destroy them.
	/// </summary>
	private List<AssetAvatarExtension> extensions = new List<AssetAvatarExtension>();

	/// <summary>
	/// Images given a copied ETC1 alpha-split material, and every such copy created. A copy is
	/// recorded each time a layer takes the split material. OnDestroy clears the materials from
	/// these images and destroys the copies.
	/// </summary>
	private List<UnityEngine.UI.Image> etc1AlphaImages = new List<UnityEngine.UI.Image>();
	private List<UnityEngine.Material> etc1AlphaMaterials = new List<UnityEngine.Material>();

	/// <summary>
	/// Dialogs currently shown by this character. ShowDialog adds the new one after
	/// DisappearDialogs has taken and cleared the previous entries.
	/// </summary>
	private List<GameObject> activeDialogs = new List<GameObject>();

	private CanvasGroup canvasGroup;
	/// <summary>
	/// Optional group that AnimateAppearance and AnimateDisappearance fade instead of this object's
	/// own CanvasGroup. Null means the own group is used.
	/// </summary>
	private CanvasGroup parentCanvasGroup;
	private RectTransform rectTransform;

	/// <summary>
	/// Nodes built by BuildComponentsLinks in componentsHierarchy order and relinked by
	/// UpdateComponentLink. The list itself keeps build order, while Next and Previous describe the
	/// draw order. Walks start from index 0.
	/// </summary>
	private List<ChainNode> componentsLinks = new List<ChainNode>();

	/// <summary>
	/// Side the character stands on. Its integer value multiplies the body's x offset and the
	/// dialog's mirrored x offset. The value none switches root offsetting to the centered rule.
	/// </summary>
	private SideAlignment sideAlignment;

	/// <summary>
	/// Body-only value: the sprite texture size minus the original size recorded for its ETC1 alpha
	/// split, both scaled for the display. It is zero when the body uses its default material. It
	/// feeds root offsetting, dialog height and the disappear scale.
	/// </summary>
	private float etc1AlphaOffsetX = 0f;
	private float etc1AlphaOffsetY = 0f;

	/// <summary>
	/// Parts of etc1AlphaOffsetX and Y already applied to the root RectTransform, so each body
	/// update moves the root only by the change.
	/// </summary>
	private float lastAppliedEtc1AlphaOffsetX = 0f;
	private float lastAppliedEtc1AlphaOffsetY = 0f;

	/// <summary>
	/// Template copied for each layer that uses a separate ETC1 alpha texture. The copy gets that
	/// texture under _AlphaTex.
	/// </summary>
	public Material genericEtc1AlphaSplitMaterial;

	/// <summary>
	/// Materials the layer images had at Awake. They are put back when a layer's new asset does not
	/// use the alpha-split material.
	/// </summary>
	private Material defaultBodyMaterial;
	private Material defaultClothesMaterial;
	private Material defaultHairMaterial;
	private Material defaultTrinketMaterial;
	private Material defaultOverlayMaterial;

	/// <summary>
	/// Shared tuning for all instances, in seconds: the delay before the second stage of a delayed
	/// emotion, and the crossfade, appear and disappear durations. Appear and disappear durations
	/// are multiplied by GameBalanceConfig's cached factor when used.
	/// </summary>
	public static float setEmotionDelay = 0.5f;
	public static float animatedEmotionChangeTime = 0.2f;
	public static float animationAppearTime = 0.2f;
	public static float animationDisappearTime = 0.2f;

	/// <summary>
	/// Base dialog offset. ShowDialog scales it by 1.1 and by the sum of the two display ratio
	/// curves, unless the dialog prefab supplies its own override.
	/// </summary>
	public static Vector2 maxCriticalAspectRatioOffset = new Vector2(-60.0f, 0.0f);

	/// <summary>
	/// Horizontal travel of the appear slide and of the disappear slide, in anchored-position
	/// units.
	/// </summary>
	public static int appearTranslationAmount = 40;
	public static int disappearTranslationAmount = 80;

	/// <summary>
	/// Counts runs of the UpdateAvatarGraphics layering path. The first run skips
	/// ResetComponentsHierarchy, so the inspector order is used as it stands.
	/// </summary>
	private int updateCount = 0;

	/// <summary>
	/// One timer and current frame index per animated layer. Timers are created in Awake and
	/// released in OnDestroy. The indices advance in Update modulo the layer's frame count.
	/// </summary>
	private CooldownTimer trinketTimer;
	private int trinketFrameIndex = 0;
	private CooldownTimer clothesTimer;
	private int clothesFrameIndex = 0;
	private CooldownTimer hairTimer;
	private int hairFrameIndex = 0;
	private CooldownTimer overlayTimer;
	private int overlayFrameIndex = 0;

    /// <summary>
    /// Body offsetWhenCentered values already applied to the root for centered alignment, so a new
    /// body shifts the root only by the difference.
    /// </summary>
    private int lastCenteredOffsetX = 0;

    private int lastCenteredOffsetY = 0;

	/// <summary>
	/// Shared by all instances and set by SetEmotionsSystemVersion. With a value of 2, SetEmotion
	/// fades the previous face after a short delay instead of leaving it in place under a new
	/// non-neutral face.
	/// </summary>
	private static int emotionsSystemVersion = 0;

	/// <summary>
	/// Shared by all instances. UpdateAvatarGraphics takes the V2 path for the values 25, 28, 29
	/// and 35 or more, so the starting -1 selects the other path until SetCurrentAnthologyIndex is
	/// called.
	/// </summary>
	private static int currentAnthologyIndex = -1;

	void Start()
	{
	}

	/// <summary>
	/// Only hides. With false, every layer image is made transparent and the extensions are
	/// deactivated. With true, nothing changes. Later calls that set alpha, such as
	/// UpdateAvatarGraphics, make layers visible again; extensions are not reactivated here.
	/// </summary>
	public void SetVisibility(bool visible)
	{
		if (!visible)
		{
			bodyImage.color = new Color(1, 1, 1, 0);
			faceImageCur.color = new Color(1, 1, 1, 0);
			faceImagePrev.color = new Color(1, 1, 1, 0);
			clothesImage.color = new Color(1, 1, 1, 0);
			hairImage.color = new Color(1, 1, 1, 0);
			trinketImage.color = new Color(1, 1, 1, 0);
			overlayImage.color = new Color(1, 1, 1, 0);
			for (int i = (0); i < extensions.Count; i++)
			{
				extensions[i].gameObject.SetActive(false);
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
		// Each animated layer advances only when its image, timer and asset are set, it has frames
		// and its timer has finished. The timer is then restarted with the asset's
		// frameChangeInterval.
		int _frameAdd;
		if ((null != trinketImage) && (null != trinketTimer) && (null != trinketAsset) && (trinketFrames.Count > 0) && (trinketTimer.IsFinished()))
		{
			// Only on the step from frame 0 is the integer part of the timer's ratio added as
			// extra frames to skip. Every later step advances exactly one frame.
			_frameAdd = (int)trinketTimer.GetRatio();
			if (trinketFrameIndex > 0)
			{
				_frameAdd = 0;
			}

			trinketTimer.ResetTimerTo(trinketAsset.frameChangeInterval);

			// Example: with four frames, index 0 and a ratio of 2.4, the new index is (0 + 1 + 2)
			// % 4 = 3. From index 3 the next step gives (3 + 1 + 0) % 4 = 0, wrapping to the first
			// frame.
			trinketFrameIndex = ((trinketFrameIndex + 1) + _frameAdd) % trinketFrames.Count;
			if (trinketFrames.Count > 0)
			{
				trinketImage.sprite = trinketFrames[(trinketFrameIndex) % trinketFrames.Count].sprite;
			}
		}

		if ((null != clothesImage) && (null != clothesTimer) && (null != clothesAsset) && (clothesFrames.Count > 0) && (clothesTimer.IsFinished()))
		{
			_frameAdd = (int)clothesTimer.GetRatio();
			if (clothesFrameIndex > 0)
			{
				_frameAdd = 0;
			}

			clothesTimer.ResetTimerTo(clothesAsset.frameChangeInterval);

			clothesFrameIndex = ((clothesFrameIndex + 1) + _frameAdd) % clothesFrames.Count;
			if (clothesFrames.Count > 0)
			{
				clothesImage.sprite = clothesFrames[(clothesFrameIndex) % clothesFrames.Count].sprite;
			}
		}

		if ((null != hairImage) && (null != hairTimer) && (null != hairAsset) && (hairFrames.Count > 0) && (hairTimer.IsFinished()))
		{
			_frameAdd = (int)hairTimer.GetRatio();
			if (hairFrameIndex > 0)
			{
				_frameAdd = 0;
			}

			hairTimer.ResetTimerTo(hairAsset.frameChangeInterval);

			hairFrameIndex = ((hairFrameIndex + 1) + _frameAdd) % (hairFrames.Count);
			if (hairFrames.Count > 0)
			{
				hairImage.sprite = hairFrames[(hairFrameIndex) % hairFrames.Count].sprite;
			}
		}

		if ((null != overlayImage) && (null != overlayTimer) && (null != overlayAsset) && (overlayFrames.Count > 0) && (overlayTimer.IsFinished()))
		{
			_frameAdd = (int)overlayTimer.GetRatio();
			if (overlayFrameIndex > 0)
			{
				_frameAdd = 0;
			}

			overlayTimer.ResetTimerTo(overlayAsset.frameChangeInterval);

			overlayFrameIndex = ((overlayFrameIndex + 1) + _frameAdd) % overlayFrames.Count;
			if (overlayFrames.Count > 0)
			{
				overlayImage.sprite = overlayFrames[(overlayFrameIndex) % overlayFrames.Count].sprite;
			}
		}

		// A result of EmotionType.count is ignored. Any other result is shown with a fade, unless
		// some part hides the face, in which case the face sprite is left unchanged.
		EmotionType _loopEmotion = EmotionLoopManager.AdvanceLoopOnPlayOnce("");
		if (_loopEmotion != EmotionType.count)
		{
			bool _faceHidden = ((null != clothesAsset) && (clothesAsset.doNotRenderFace))
				|| ((null != trinketAsset) && (trinketAsset.doNotRenderFace))
				|| ((null != overlayAsset) && (overlayAsset.doNotRenderFace))
				|| ((null != bodyAsset) && (bodyAsset.doNotRenderFace))
				|| ((null != hairAsset) && (hairAsset.doNotRenderFace));

			if (!_faceHidden)
			{
				SetEmotion(_loopEmotion, AppearAnimation.appearImmediateFade, EmotionType.neutral);
			}
		}
	}

	/// <summary>
	/// Started by SetEmotion when emotionsSystemVersion is 2. It waits half the change time, then
	/// fades the previous face over the full change time, so the old face stays opaque while the
	/// new one begins fading in. Nothing happens if the previous image was deactivated in the
	/// meantime.
	/// </summary>
	private IEnumerator FadePreviousFace()
	{
		yield return new WaitForSeconds(animatedEmotionChangeTime / 2.0f);
		if ((null != faceImagePrev) && (faceImagePrev.gameObject.activeSelf))
		{
			faceImagePrev.DOFade(0.0f, animatedEmotionChangeTime);
		}
	}

	/// <summary>
	/// Second stage of a delayed emotion: after setEmotionDelay seconds, the given emotion is shown
	/// with a fade-in. SetEmotion maps the emotion through GetCorrectEmotionType again.
	/// </summary>
	private IEnumerator SetEmotionDelayed(EmotionType emotion)
	{
		yield return new WaitForSeconds(setEmotionDelay);
		SetEmotion(emotion, AppearAnimation.appearImmediateFade);
	}

	/// <summary>
	/// Compares each stored asset with the asset the descriptor's id resolves to, and returns false
	/// at the first mismatch. Components must hold at least six entries: body, hair, clothes, face,
	/// trinket and overlay at indices 0 to 5, the same layout InitializeFromSaveData reads.
	/// </summary>
	public bool IsEqual(ContentDescriptor descriptor)
	{
		if (bodyAsset != AssetQueries.GetAvatarComponentAsset(AvatarPart.body, descriptor.Components[0]))
		{
			return false;
		}

		if (hairAsset != AssetQueries.GetAvatarComponentAsset(AvatarPart.hair, descriptor.Components[1]))
		{
			return false;
		}

		if (trinketAsset != AssetQueries.GetAvatarComponentAsset(AvatarPart.trinket, descriptor.Components[4]))
		{
			return false;
		}

		if (clothesAsset != AssetQueries.GetAvatarComponentAsset(AvatarPart.clothes, descriptor.Components[2]))
		{
			return false;
		}

		if (npcAsset != AssetQueries.GetAvatarComponentAsset(AvatarPart.face, descriptor.Components[3]))
		{
			return false;
		}

		if (overlayAsset != AssetQueries.GetAvatarComponentAsset(AvatarPart.overlay, descriptor.Components[5]))
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Fades the target CanvasGroup from 0 to 1. For slide animations it also starts the object
	/// displaced and tweens it back to where it was. Durations are animationAppearTime times the
	/// cached balance factor; other animation types only fade.
	/// </summary>
	public void AnimateAppearance(StoryAnimation animationType)
	{
		if (null == parentCanvasGroup)
		{
			canvasGroup.alpha = 0;
			canvasGroup.DOFade(1, animationAppearTime * GameBalanceConfig.Instance.GetCachedFloat1()).SetEase(Ease.OutQuad);
		}
		else
		{
			parentCanvasGroup.alpha = 0;
			parentCanvasGroup.DOFade(1, animationAppearTime * GameBalanceConfig.Instance.GetCachedFloat1()).SetEase(Ease.OutQuad);
		}

		// Story slides shift the object 40 units toward the entry side and 5 down, then tween by
		// the opposite amount. A right entry starts at +40,-5 from its place and ends back on it;
		// a left entry starts at -40,-5.
		if ((animationType == StoryAnimation.animationStoryAppearFromLeft) || (animationType == StoryAnimation.animationStoryAppearFromRight))
		{
			int sideSign = -1;
			if (animationType == StoryAnimation.animationStoryAppearFromRight)
			{
				sideSign = 1;
			}
			LayoutHelper.OffsetAnchoredPosition(rectTransform, (appearTranslationAmount * sideSign), -5);
			rectTransform.DOAnchorPos(rectTransform.anchoredPosition + new Vector2(-appearTranslationAmount * sideSign, 5.0f), animationAppearTime * GameBalanceConfig.Instance.GetCachedFloat1()).SetEase(Ease.OutQuad);
		}

		// Choice-meta slides use the same horizontal shift with no vertical part.
		if ((animationType == StoryAnimation.animationChoiceMetaAppearFromLeft) || (animationType == StoryAnimation.animationChoiceMetaAppearFromRight))
		{
			int sideSign = -1;
			if (animationType == StoryAnimation.animationChoiceMetaAppearFromRight)
			{
				sideSign = 1;
			}
			LayoutHelper.OffsetAnchoredPosition(rectTransform, (appearTranslationAmount * sideSign), 0);
			rectTransform.DOAnchorPos(rectTransform.anchoredPosition + new Vector2(-appearTranslationAmount * sideSign, 0.0f), animationAppearTime * GameBalanceConfig.Instance.GetCachedFloat1()).SetEase(Ease.OutQuad);
		}
	}

	/// <summary>
	/// Rebuilds componentsLinks as a doubly linked list, one node per layer object in
	/// componentsHierarchy order, each tagged with the part matched from the object's name. The
	/// walk stops at the first object whose name matches no part, so only the objects before it get
	/// nodes.
	/// </summary>
	private void BuildComponentsLinks()
	{
		ChainNode _previous = null;
		componentsLinks = new List<ChainNode>();

		for (int i = (0); i < componentsHierarchy.Count; i++)
		{
			if (i > 0)
			{
				_previous = componentsLinks[componentsLinks.Count - 1];
			}

			string _name = componentsHierarchy[i].name.ToLower();
			AvatarPart _part;
			// An object whose name contains faceprev gets the body tag. The checks run in this
			// order, so a name containing several of these substrings takes the first match.
			if (_name.Contains("faceprev"))
			{
				_part = AvatarPart.body;
			}
			else if (_name.Contains("facecur"))
			{
				_part = AvatarPart.face;
			}
			else if (_name.Contains("trinket"))
			{
				_part = AvatarPart.trinket;
			}
			else if (_name.Contains("clothes"))
			{
				_part = AvatarPart.clothes;
			}
			else if (_name.Contains("hair"))
			{
				_part = AvatarPart.hair;
			}
			else if (_name.Contains("overlay"))
			{
				_part = AvatarPart.overlay;
			}
			else
			{
				// Ending the loop here, rather than skipping the object, leaves every later object
				// without a node as well.
				break;
			}

			ChainNode _node = new ChainNode();
			_node.Item = _part;
			componentsLinks.Add(_node);

			// The first node has no Previous and the last node's Next stays null. That null ends
			// the walks in UpdateComponentLink and
			// UpdateComponentsHierarchyBasedOnComponentsLinks.
			if (_previous != null)
			{
				_node.Previous = _previous;
				_previous.Next = _node;
			}
		}
	}

	/// <summary>
	/// Stores the six given assets without any lookup, sets the fade target and side, then redraws
	/// every layer. Extensions are left as they are. Null assets are allowed; UpdateAvatarGraphics
	/// does not redraw their layers.
	/// </summary>
	public void InitializeFromComponents(AssetAvatarComponent body, AssetAvatarComponent hair, AssetAvatarComponent clothes, AssetAvatarComponent face, AssetAvatarComponent trinket, AssetAvatarComponent overlay, SideAlignment alignment, CanvasGroup canvasGroupOverride = null)
	{
		bodyAsset = body;
		hairAsset = hair;
		clothesAsset = clothes;
		npcAsset = face;
		trinketAsset = trinket;
		overlayAsset = overlay;

		parentCanvasGroup = canvasGroupOverride;

		sideAlignment = alignment;

		UpdateAvatarGraphics(true, true, true, true, true, true);
	}
	
	/// <summary>
	/// Moves the node for part so that it follows the anchor node named by hierarchyPosition.
	/// afterBodyAndFace anchors on the face node; afterTrinket, afterClothes, afterHair and
	/// afterOverlay anchor on that part's node. The list is left untouched for an unchanged
	/// position, for a part placed after itself, for body or face placed after body-and-face, and
	/// when the order is already as required.
	/// </summary>
	private void UpdateComponentLink(AvatarPart part, OverlayHierarchyPosition hierarchyPosition, AssetAvatarComponent component)
	{
		if (hierarchyPosition == OverlayHierarchyPosition.unchanged)
		{
			return;
		}

		// Each rejected pair is logged through DiscardNoticeB with the component id and then
		// skipped.
		if ((part == AvatarPart.body) && (hierarchyPosition == OverlayHierarchyPosition.afterBodyAndFace))
		{
			AppUtilities.DiscardNoticeB("PlayerCharacterManager.UpdateComponentLink() - invalid custom hierarchy for " + component.id + ", " + part.ToString() + "/" + hierarchyPosition.ToString());
			return;
		}

		if ((part == AvatarPart.face) && (hierarchyPosition == OverlayHierarchyPosition.afterBodyAndFace))
		{
			AppUtilities.DiscardNoticeB("PlayerCharacterManager.UpdateComponentLink() - invalid custom hierarchy for " + component.id + ", " + part.ToString() + "/" + hierarchyPosition.ToString());
			return;
		}

		if ((part == AvatarPart.trinket) && (hierarchyPosition == OverlayHierarchyPosition.afterTrinket))
		{
			AppUtilities.DiscardNoticeB("PlayerCharacterManager.UpdateComponentLink() - invalid custom hierarchy for " + component.id + ", " + part.ToString() + "/" + hierarchyPosition.ToString());
			return;
		}

		if ((part == AvatarPart.clothes) && (hierarchyPosition == OverlayHierarchyPosition.afterClothes))
		{
			AppUtilities.DiscardNoticeB("PlayerCharacterManager.UpdateComponentLink() - invalid custom hierarchy for " + component.id + ", " + part.ToString() + "/" + hierarchyPosition.ToString());
			return;
		}

		if ((part == AvatarPart.hair) && (hierarchyPosition == OverlayHierarchyPosition.afterHair))
		{
			AppUtilities.DiscardNoticeB("PlayerCharacterManager.UpdateComponentLink() - invalid custom hierarchy for " + component.id + ", " + part.ToString() + "/" + hierarchyPosition.ToString());
			return;
		}

		if ((part == AvatarPart.overlay) && (hierarchyPosition == OverlayHierarchyPosition.afterOverlay))
		{
			AppUtilities.DiscardNoticeB("PlayerCharacterManager.UpdateComponentLink() - invalid custom hierarchy for " + component.id + ", " + part.ToString() + "/" + hierarchyPosition.ToString());
			return;
		}

		//temporary check to avoid duplicating specific conditions for single rendering hierarchies
		for (int i = (0); i < componentsLinks.Count; i++)
		{
			if (componentsLinks[i] != null)
			{
				if (componentsLinks[i].Next != null)
				{
					// These branches leave the list alone when the part already sits right after
					// its anchor. They cover trinket after face, clothes after trinket, hair after
					// clothes and overlay after hair.
					if ((componentsLinks[i].Item == AvatarPart.face) && (hierarchyPosition == OverlayHierarchyPosition.afterBodyAndFace) && (part == AvatarPart.trinket) && (componentsLinks[i].Next.Item == AvatarPart.trinket))
					{
						AppUtilities.DiscardNoticeB("PlayerCharacterManager.UpdateComponentLink() - skipping updating custom hierarchy for " + component.id + ", because it is already set for " + part.ToString() + "/" + hierarchyPosition.ToString());
						return;
					}
					else if ((componentsLinks[i].Item == AvatarPart.trinket) && (hierarchyPosition == OverlayHierarchyPosition.afterTrinket) && (part == AvatarPart.clothes) && (componentsLinks[i].Next.Item == AvatarPart.clothes))
					{
						AppUtilities.DiscardNoticeB("PlayerCharacterManager.UpdateComponentLink() - skipping updating custom hierarchy for " + component.id + ", because it is already set for " + part.ToString() + "/" + hierarchyPosition.ToString());
						return;
					}
					else if ((componentsLinks[i].Item == AvatarPart.clothes) && (hierarchyPosition == OverlayHierarchyPosition.afterClothes) && (part == AvatarPart.hair) && (componentsLinks[i].Next.Item == AvatarPart.hair))
					{
						AppUtilities.DiscardNoticeB("PlayerCharacterManager.UpdateComponentLink() - skipping updating custom hierarchy for " + component.id + ", because it is already set for " + part.ToString() + "/" + hierarchyPosition.ToString());
						return;
					}
					else if ((componentsLinks[i].Item == AvatarPart.hair) && (hierarchyPosition == OverlayHierarchyPosition.afterHair) && (part == AvatarPart.overlay) && (componentsLinks[i].Next.Item == AvatarPart.overlay))
					{
						AppUtilities.DiscardNoticeB("PlayerCharacterManager.UpdateComponentLink() - skipping updating custom hierarchy for " + component.id + ", because it is already set for " + part.ToString() + "/" + hierarchyPosition.ToString());
						return;
					}
				}
			}
		}

		// Takes the first node tagged with part. If there is no such node, for example because
		// BuildComponentsLinks stopped before that layer, nothing is moved.
		ChainNode _link = null;
		for (int i = (0); i < componentsLinks.Count; i++)
		{
			if (componentsLinks[i].Item == part)
			{
				_link = componentsLinks[i];
				break;
			}
		}

		if (_link == null)
		{
			AppUtilities.DiscardNoticeJ("PlayerCharacterManager.UpdateComponentLink() - componentLink is null.");
			return;
		}

		// The part is inserted after every node that is the anchor for hierarchyPosition. With one
		// node per part, this happens once.
		for (int i = (0); i < componentsLinks.Count; i++)
		{
			if (((componentsLinks[i].Item == AvatarPart.face) && (hierarchyPosition == OverlayHierarchyPosition.afterBodyAndFace)) || ((componentsLinks[i].Item == AvatarPart.trinket) && (hierarchyPosition == OverlayHierarchyPosition.afterTrinket)) || ((componentsLinks[i].Item == AvatarPart.clothes) && (hierarchyPosition == OverlayHierarchyPosition.afterClothes)) || ((componentsLinks[i].Item == AvatarPart.hair) && (hierarchyPosition == OverlayHierarchyPosition.afterHair)) || ((componentsLinks[i].Item == AvatarPart.overlay) && (hierarchyPosition == OverlayHierarchyPosition.afterOverlay)))
			{
				// Saved before relinking: the anchor's old successor, which becomes the moved
				// node's Next. If it already is the moved node, the order is already as required.
				ChainNode _pt1 = componentsLinks[i].Next;

				if (_pt1 == _link)
				{
					AppUtilities.DiscardNoticeB("PlayerCharacterManager.UpdateComponentLink() - skipping updating custom hierarchy for " + component.id + ", because it's hierarchy is already as needed:" + hierarchyPosition.ToString());
					return;
				}

				// Unlinks the node by joining its neighbours. Example: from
				// body→face→trinket→clothes→hair→overlay, moving hair after body-and-face first
				// joins clothes to overlay. It then inserts hair between face and trinket, giving
				// body→face→hair→trinket→clothes→overlay.
				if (_link.Previous != null)
				{
					_link.Previous.Next = _link.Next;
				}
				else
				{
					AppUtilities.DiscardNoticeB("PlayerCharacterManager.UpdateComponentLink() - componentsLinks[i].prev is null");
				}

				if (_link.Next != null)
				{
					_link.Next.Previous = _link.Previous;
				}
				else
				{
					AppUtilities.DiscardNoticeB("PlayerCharacterManager.UpdateComponentLink() - componentsLinks[i].next is null");
				}

				// Inserts the node between the anchor and its saved successor. A null successor
				// means the node becomes the tail.
				componentsLinks[i].Next = _link;
				_link.Next = _pt1;

				if (_pt1 != null)
				{
					_pt1.Previous = _link;
				}
				else
				{
					AppUtilities.DiscardNoticeB("PlayerCharacterManager.UpdateComponentLink() - pt1 is null");
				}

				_link.Previous = componentsLinks[i];
			}
		}
	}

	/// <summary>
	/// Replaces only the body asset and redraws only the body layer. A null input is logged and
	/// ignored, and the current body stays.
	/// </summary>
	public void SetBodyComponent(AssetAvatarComponent component)
	{
		if (null == component)
		{
			AppUtilities.DiscardNoticeB("PlayerCharacterManager.SetBodyComponent() - input is null.");
			return;
		}

		bodyAsset = component;
		UpdateAvatarGraphics(true, false, false, false, false, false);
	}

	/// <summary>
	/// Restores the list order in the scene by giving each layer object the sibling index equal to
	/// its position in componentsHierarchy. Because indices are set from 0 upward, the objects end
	/// up first among their siblings, in list order.
	/// </summary>
	public void ResetComponentsHierarchy()
	{
		for (int i = (0); i < componentsHierarchy.Count; i++)
		{
			componentsHierarchy[i].transform.SetSiblingIndex(i);
		}
	}

	/// <summary>
	/// Applies the linked order to the scene. Walking from componentsLinks[0] along Next, each
	/// node's layer object gets the next sibling index from 0, so the first node is drawn first and
	/// later nodes are drawn over it.
	/// </summary>
	public void UpdateComponentsHierarchyBasedOnComponentsLinks()
	{
		AvatarPart _currentType = AvatarPart.body;
		int _componentsAdded = 0;
		int _linksVisited = 0;
		// componentsLinks must hold at least one node. The V2 path rebuilds it before calling
		// this.
		ChainNode _link = componentsLinks[0];
		while (_link != null)
		{
			_linksVisited++;

			// Finds the object for the node by name. _currentType carries over across objects and
			// nodes: an object whose name matches none of the checks, such as faceprev, keeps the
			// type of the object before it, starting from body. With faceprev first in the list,
			// the body node therefore matches that first object.
			for (int i = (0); i < componentsHierarchy.Count; i++)
			{
				if (componentsHierarchy[i].name.ToLower().Contains("facecur"))
				{
					_currentType = AvatarPart.face;
				}
				else if (componentsHierarchy[i].name.ToLower().Contains("trinket"))
				{
					_currentType = AvatarPart.trinket;
				}
				else if (componentsHierarchy[i].name.ToLower().Contains("clothes"))
				{
					_currentType = AvatarPart.clothes;
				}
				else if (componentsHierarchy[i].name.ToLower().Contains("hair"))
				{
					_currentType = AvatarPart.hair;
				}
				else if (componentsHierarchy[i].name.ToLower().Contains("overlay"))
				{
					_currentType = AvatarPart.overlay;
				}

				if (_link.Item == _currentType)
				{
					componentsHierarchy[i].gameObject.transform.SetSiblingIndex(_componentsAdded);
					_componentsAdded++;

					break;
				}
			}

			// Stops at the tail or after six nodes, so the walk ends even if the links were to
			// form a loop.
			if ((_link.Next == null) || (_linksVisited >= 6))
			{
				break;
			}

			_link = _link.Next;
		}
	}

	/// <summary>
	/// Redraws each layer whose flag is true and whose asset is set. This path resets the scene to
	/// list order on every run after the first, lets each updated layer set and record its own
	/// sibling index, and re-applies recorded indices to the rest. Layers are handled in the order
	/// body, clothes, hair, face, trinket, overlay, so later sibling moves can shift earlier ones.
	/// </summary>
	private void UpdateAvatarGraphics(bool updateBody, bool updateFace, bool updateClothes, bool updateHair, bool updateTrinket, bool updateOverlay)
	{
		// The V2 path is used only for the listed anthology index values. If it throws, the
		// exception is logged and this path runs with the same flags.
		if ((currentAnthologyIndex == 25) || (currentAnthologyIndex == 28) || (currentAnthologyIndex == 29) || (currentAnthologyIndex >= 35))
		{
			try
			{
				UpdateAvatarGraphicsV2(updateBody, updateFace, updateClothes, updateHair, updateTrinket, updateOverlay);
				return;
			}
			catch (Exception _exception)
			{
				AppUtilities.DiscardNoticeJ("PlayerCharacterManager.UpdateAvatarGraphicsV2() - exception raised:" + _exception.ToString());
			}
		}

		// Every run after the first restores list order, so recorded positions are re-applied from
		// a known base.
		if (updateCount > 0)
		{
			ResetComponentsHierarchy();
		}

		// Filled once with one -1 per layer object, so the index lookups below stay in range. An
		// entry stays -1 until a layer records a position.
		if (componentsHierarchyDepth.Count == 0)
		{
			for (int i = (0); i < componentsHierarchy.Count; i++)
			{
				componentsHierarchyDepth.Add(-1);
			}
		}

		updateCount++;

		if ((updateBody) && (null != bodyAsset))
		{
			// With side alignment, the body is placed at its scaled offset: x multiplied by the
			// alignment's integer value and the image's x scale, y negated. With no alignment, the
			// position is left as it was.
			if (sideAlignment != SideAlignment.none)
			{
				LayoutHelper.SetAnchoredPosition(bodyImage.GetComponent<RectTransform>(), (DisplayQualityManager.ScaleByNinths(bodyAsset.offsetX) * (int)sideAlignment * bodyImage.GetComponent<RectTransform>().localScale.x), -DisplayQualityManager.ScaleByNinths(bodyAsset.offsetY));
			}
			// A relative one-unit downward shift, applied on top of the position set above.
			LayoutHelper.OffsetAnchoredPosition(bodyImage.GetComponent<RectTransform>(), 0, -1);
			bodyImage.sprite = bodyAsset.sprite;

			bool _etc1AlphaSplitMaterialApplied = false;

			// The alpha-split material is used only under the default quality key. It also needs
			// the asset's flag for the current height class: the HD flag when IsHeightAbove1200 is
			// true, the SD flag otherwise.
			if (bodyAsset.spriteEtc1Alpha != null)
			{
				if (((DisplayQualityManager.IsDefaultKey()) && (DisplayQualityManager.IsHeightAbove1200()) && (bodyAsset.spriteEtc1AlphaApplyToDefHD)) ||
				    ((DisplayQualityManager.IsDefaultKey()) && !(DisplayQualityManager.IsHeightAbove1200()) && (bodyAsset.spriteEtc1AlphaApplyToDefSD)))
				{
					// Each use creates a new copy of the template, so the alpha texture set below
					// affects this image only. Both the copy and the image are recorded for
					// release in OnDestroy.
					bodyImage.material = new Material(genericEtc1AlphaSplitMaterial);
					etc1AlphaMaterials.Add(bodyImage.material);
					bodyImage.material.SetTexture("_AlphaTex", bodyAsset.spriteEtc1Alpha.texture);
					etc1AlphaImages.Add(bodyImage);

					// These offsets are used for root offsetting, dialog placement and the
					// disappear scale.
					etc1AlphaOffsetX = DisplayQualityManager.ScaleByNinthsIfLarge(bodyImage.sprite.texture.width) - DisplayQualityManager.ScaleByNinths(bodyAsset.spriteEtc1AlphaOriginalWidth);
					etc1AlphaOffsetY = DisplayQualityManager.ScaleByNinthsIfLarge(bodyImage.sprite.texture.height) - DisplayQualityManager.ScaleByNinths(bodyAsset.spriteEtc1AlphaOriginalHeight);

					_etc1AlphaSplitMaterialApplied = true;
				}
			}

			// Without the split material, the default material is restored and the offsets drop to
			// zero. The root delta below then moves the root back by whatever was applied for the
			// previous body.
			if (_etc1AlphaSplitMaterialApplied == false)
			{
				bodyImage.material = defaultBodyMaterial;
				etc1AlphaOffsetX = 0;
				etc1AlphaOffsetY = 0;
			}

			// Sizes the RectTransform to the new sprite, so it has to follow the sprite
			// assignment.
			bodyImage.SetNativeSize();

			//NOTE: due to how many types we've added specific checks need to be added to ensure that bodyImage won't be initially rendered
			if ((null != overlayAsset) && (overlayAsset.doNotRenderBody))
			{
				bodyImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != trinketAsset) && (trinketAsset.doNotRenderBody))
			{
				bodyImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != npcAsset) && (npcAsset.doNotRenderBody))
			{
				bodyImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != clothesAsset) && (clothesAsset.doNotRenderBody))
			{
				bodyImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != hairAsset) && (hairAsset.doNotRenderBody))
			{
				bodyImage.color = new Color(1, 1, 1, 0);
			}
			else
			{
				bodyImage.color = new Color(1, 1, 1, 1);
			}

			// Left alignment moves the root vertically by the change in the Y offset only.
			// Example: going from 0 to 12 moves it by -12 and records 12; a later body with no
			// split then moves it by +12. Other alignments apply no root offset here.
			if (sideAlignment == SideAlignment.left)
			{
				LayoutHelper.OffsetAnchoredPosition(gameObject.GetComponent<RectTransform>(), 0, -(etc1AlphaOffsetY - lastAppliedEtc1AlphaOffsetY));
				lastAppliedEtc1AlphaOffsetY = etc1AlphaOffsetY;
			}
			else if (sideAlignment == SideAlignment.none)
			{
				// Only the change from the previous body's centred offset is applied, because the
				// root keeps earlier shifts. For example, going from 10 to 25 moves it by 15, plus
				// half of the change in etc1AlphaOffsetX.
				LayoutHelper.OffsetAnchoredPosition(gameObject.GetComponent<RectTransform>(), bodyAsset.offsetWhenCenteredX - lastCenteredOffsetX + (etc1AlphaOffsetX - lastAppliedEtc1AlphaOffsetX) * 1 / 2, bodyAsset.offsetWhenCenteredY - lastCenteredOffsetY - (etc1AlphaOffsetY - lastAppliedEtc1AlphaOffsetY));

				lastCenteredOffsetX = bodyAsset.offsetWhenCenteredX;
				lastCenteredOffsetY = bodyAsset.offsetWhenCenteredY;
				lastAppliedEtc1AlphaOffsetX = etc1AlphaOffsetX;
				lastAppliedEtc1AlphaOffsetY = etc1AlphaOffsetY;
			}
		}
		else
		{
			// Body not updated: its recorded sibling index is re-applied if one exists, because
			// the reset above restored list order.
			for (int i = (0); i < componentsHierarchy.Count; i++)
			{
				if (componentsHierarchy[i] == bodyImage.gameObject)
				{
					if (componentsHierarchyDepth[i] < 0)
					{
						break;
					}
					bodyImage.gameObject.transform.SetSiblingIndex(componentsHierarchyDepth[i]);
					break;
				}
			}
		}

		// Clothes: rebuilds the frame list, places and draws the sprite, applies the draw position
		// and material, then the visibility.
		if ((updateClothes) && (null != clothesAsset))
		{
			// Frames are used only when the asset has extra frames; the asset itself then goes
			// first if useAvatarComponentSpriteAsFirstFrame is set. Example: two extra frames with
			// the flag give [asset, f0, f1]. With no extra frames the list stays empty even when
			// the flag is set.
			clothesFrames.Clear();
			if (clothesAsset.frames.Count > 0)
			{
				if (clothesAsset.useAvatarComponentSpriteAsFirstFrame)
				{
					clothesFrames.Add(clothesAsset);
				}
				for (int i = (0); i < clothesAsset.frames.Count; i++)
				{
					clothesFrames.Add(clothesAsset.frames[i]);
				}
			}
			LayoutHelper.SetAnchoredPosition(clothesImage.GetComponent<RectTransform>(), DisplayQualityManager.ScaleByNinths(clothesAsset.offsetX), -DisplayQualityManager.ScaleByNinths(clothesAsset.offsetY));
			clothesImage.sprite = clothesAsset.sprite;

			// For afterClothes and afterHair, one more is added to the sibling index than for
			// other positions; for example, afterHair with an increment of 1 gives (int)afterHair
			// + 2. The recorded depth is the bare position value, without the increment or the
			// extra one.
			if (clothesAsset.hierarchyPosition != OverlayHierarchyPosition.unchanged)
			{
				if ((clothesAsset.hierarchyPosition == OverlayHierarchyPosition.afterClothes) || (clothesAsset.hierarchyPosition == OverlayHierarchyPosition.afterHair))
				{
					clothesImage.gameObject.transform.SetSiblingIndex(((int)clothesAsset.hierarchyPosition + clothesAsset.additionalHierarchiPositionIncrement) + 1);
				}
				else
				{
					clothesImage.gameObject.transform.SetSiblingIndex((int)clothesAsset.hierarchyPosition + clothesAsset.additionalHierarchiPositionIncrement);
				}

				for (int i = (0); i < componentsHierarchy.Count; i++)
				{
					if (componentsHierarchy[i] == clothesImage.gameObject)
					{
						componentsHierarchyDepth[i] = (int)clothesAsset.hierarchyPosition;
						break;
					}
				}
			}

			// Same rule as for the body decides the alpha-split material, but no size offset is
			// computed for clothes.
			if (clothesAsset.spriteEtc1Alpha != null)
			{
				if (((DisplayQualityManager.IsDefaultKey()) && (DisplayQualityManager.IsHeightAbove1200()) && (clothesAsset.spriteEtc1AlphaApplyToDefHD)) ||
				    ((DisplayQualityManager.IsDefaultKey()) && !(DisplayQualityManager.IsHeightAbove1200()) && (clothesAsset.spriteEtc1AlphaApplyToDefSD)))
				{
					clothesImage.material = new Material(genericEtc1AlphaSplitMaterial);
					etc1AlphaMaterials.Add(clothesImage.material);
					clothesImage.material.SetTexture("_AlphaTex", clothesAsset.spriteEtc1Alpha.texture);
					etc1AlphaImages.Add(clothesImage);
				}
				else
				{
					clothesImage.material = defaultClothesMaterial;
				}
			}
			else
			{
				clothesImage.material = defaultClothesMaterial;
			}

			clothesImage.SetNativeSize();

			//NOTE: due to how many types we've added specific checks need to be added to ensure that clothesImage won't be initially rendered
			if ((null != overlayAsset) && (overlayAsset.doNotRenderClothes))
			{
				clothesImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != trinketAsset) && (trinketAsset.doNotRenderClothes))
			{
				clothesImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != npcAsset) && (npcAsset.doNotRenderClothes))
			{
				clothesImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != bodyAsset) && (bodyAsset.doNotRenderClothes))
			{
				clothesImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != hairAsset) && (hairAsset.doNotRenderClothes))
			{
				clothesImage.color = new Color(1, 1, 1, 0);
			}
			else
			{
				clothesImage.color = new Color(1, 1, 1, 1);
			}
		}
		else
		{
			// Clothes not updated: the recorded bare position value is re-applied as the sibling
			// index.
			for (int i = (0); i < componentsHierarchy.Count; i++)
			{
				if (componentsHierarchy[i] == clothesImage.gameObject)
				{
					if (componentsHierarchyDepth[i] < 0)
					{
						break;
					}
					clothesImage.gameObject.transform.SetSiblingIndex(componentsHierarchyDepth[i]);
					break;
				}
			}
		}

		// Hair follows the same steps and rules as clothes, including the extra one for
		// afterClothes and afterHair.
		if ((updateHair) && (null != hairAsset))
		{
			hairFrames.Clear();
			if (hairAsset.frames.Count > 0)
			{
				if (hairAsset.useAvatarComponentSpriteAsFirstFrame)
				{
					hairFrames.Add(hairAsset);
				}
				for (int i = (0); i < hairAsset.frames.Count; i++)
				{
					hairFrames.Add(hairAsset.frames[i]);
				}
			}
			LayoutHelper.SetAnchoredPosition(hairImage.GetComponent<RectTransform>(), DisplayQualityManager.ScaleByNinths(hairAsset.offsetX), -DisplayQualityManager.ScaleByNinths(hairAsset.offsetY));
			hairImage.sprite = hairAsset.sprite;

			if (hairAsset.hierarchyPosition != OverlayHierarchyPosition.unchanged)
			{
				if ((hairAsset.hierarchyPosition == OverlayHierarchyPosition.afterClothes) || (hairAsset.hierarchyPosition == OverlayHierarchyPosition.afterHair))
				{
					hairImage.gameObject.transform.SetSiblingIndex(((int)hairAsset.hierarchyPosition + hairAsset.additionalHierarchiPositionIncrement) + 1);
				}
				else
				{
					hairImage.gameObject.transform.SetSiblingIndex((int)hairAsset.hierarchyPosition + hairAsset.additionalHierarchiPositionIncrement);
				}

				for (int i = (0); i < componentsHierarchy.Count; i++)
				{
					if (componentsHierarchy[i] == hairImage.gameObject)
					{
						componentsHierarchyDepth[i] = (int)hairAsset.hierarchyPosition;
						break;
					}
				}
			}

			if (hairAsset.spriteEtc1Alpha != null)
			{
				if (((DisplayQualityManager.IsDefaultKey()) && (DisplayQualityManager.IsHeightAbove1200()) && (hairAsset.spriteEtc1AlphaApplyToDefHD)) ||
				    ((DisplayQualityManager.IsDefaultKey()) && !(DisplayQualityManager.IsHeightAbove1200()) && (hairAsset.spriteEtc1AlphaApplyToDefSD)))
				{
					hairImage.material = new Material(genericEtc1AlphaSplitMaterial);
					etc1AlphaMaterials.Add(hairImage.material);
					hairImage.material.SetTexture("_AlphaTex", hairAsset.spriteEtc1Alpha.texture);
					etc1AlphaImages.Add(hairImage);
				}
				else
				{
					hairImage.material = defaultHairMaterial;
				}
			}
			else
			{
				hairImage.material = defaultHairMaterial;
			}

			hairImage.SetNativeSize();

			//NOTE: due to how many types we've added specific checks need to be added to ensure that hairImage won't be initially rendered
			if ((null != clothesAsset) && (clothesAsset.doNotRenderHair))
			{
				hairImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != overlayAsset) && (overlayAsset.doNotRenderHair))
			{
				hairImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != bodyAsset) && (bodyAsset.doNotRenderHair))
			{
				hairImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != npcAsset) && (npcAsset.doNotRenderHair))
			{
				hairImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != trinketAsset) && (trinketAsset.doNotRenderHair))
			{
				hairImage.color = new Color(1, 1, 1, 0);
			}
			else
			{
				hairImage.color = new Color(1, 1, 1, 1);
			}
		}
		else
		{
			for (int i = (0); i < componentsHierarchy.Count; i++)
			{
				if (componentsHierarchy[i] == hairImage.gameObject)
				{
					if (componentsHierarchyDepth[i] < 0)
					{
						break;
					}
					hairImage.gameObject.transform.SetSiblingIndex(componentsHierarchyDepth[i]);
					break;
				}
			}
		}

		// Face: both face images are cleared and made transparent. The neutral sprite is shown
		// only when the asset marks neutral as different from the body; otherwise the face stays
		// empty until SetEmotion sets one.
		if ((updateFace) && (null != npcAsset))
		{
			LayoutHelper.SetAnchoredPosition(faceImageCur.GetComponent<RectTransform>(), DisplayQualityManager.ScaleByNinths(npcAsset.offsetX), -DisplayQualityManager.ScaleByNinths(npcAsset.offsetY));

			//FIXED - should hide and then show after we set a visible emotion, according to setting 'neutralEmotionIsDifferentFromBody'
			faceImageCur.color = new Color(1, 1, 1, 0);
			faceImageCur.sprite = null;
			faceImagePrev.color = new Color(1, 1, 1, 0);
			faceImagePrev.sprite = null;
			// Only the first neutral entry is used.
			if (npcAsset.neutralEmotionIsDifferentFromBody)
			{
				for (int i = (0); i < npcAsset.emotions.Count; i++)
				{
					if (npcAsset.emotions[i].type == EmotionType.neutral)
					{
						faceImageCur.sprite = npcAsset.emotions[i].sprite;
						faceImageCur.SetNativeSize();
						faceImageCur.color = new Color(1, 1, 1, 1);
						break;
					}
				}
			}

			//temporary re-applying offsets for face prev and adding visibility check if neutral emo is different
			LayoutHelper.SetAnchoredPosition(faceImagePrev.GetComponent<RectTransform>(), DisplayQualityManager.ScaleByNinths(npcAsset.offsetX), -DisplayQualityManager.ScaleByNinths(npcAsset.offsetY));

			//NOTE: due to how many types we've added specific checks need to be added to ensure that faceImage won't be initially rendered
			if ((null != overlayAsset) && (overlayAsset.doNotRenderFace))
			{
				faceImageCur.color = new Color(1, 1, 1, 0);
				faceImagePrev.color = new Color(1, 1, 1, 0);
			}
			else if ((null != trinketAsset) && (trinketAsset.doNotRenderFace))
			{
				faceImageCur.color = new Color(1, 1, 1, 0);
				faceImagePrev.color = new Color(1, 1, 1, 0);
			}
			else if ((null != bodyAsset) && (bodyAsset.doNotRenderFace))
			{
				faceImageCur.color = new Color(1, 1, 1, 0);
				faceImagePrev.color = new Color(1, 1, 1, 0);
			}
			else if ((null != clothesAsset) && (clothesAsset.doNotRenderFace))
			{
				faceImageCur.color = new Color(1, 1, 1, 0);
				faceImagePrev.color = new Color(1, 1, 1, 0);
			}
			else if ((null != hairAsset) && (hairAsset.doNotRenderFace))
			{
				faceImageCur.color = new Color(1, 1, 1, 0);
				faceImagePrev.color = new Color(1, 1, 1, 0);
			}
			else
			{
				//NOP
			}

			// The previous-face image starts inactive. SetEmotion activates it when there is an
			// old sprite to fade.
			faceImagePrev.gameObject.SetActive(false);
		}
		else
		{
			// Face not updated: the recorded index of the current-face object is re-applied.
			for (int i = (0); i < componentsHierarchy.Count; i++)
			{
				if (componentsHierarchy[i] == faceImageCur.gameObject)
				{
					if (componentsHierarchyDepth[i] < 0)
					{
						break;
					}
					faceImageCur.gameObject.transform.SetSiblingIndex(componentsHierarchyDepth[i]);
					break;
				}
			}
		}

		// Trinket: its draw position can depend on the current clothes, and a dependency's offsets
		// are added to its own.
		if ((updateTrinket) && (null != trinketAsset))
		{
			trinketFrames.Clear();
			if (trinketAsset.frames.Count > 0)
			{
				if (trinketAsset.useAvatarComponentSpriteAsFirstFrame)
				{
					trinketFrames.Add(trinketAsset);
				}
				for (int i = (0); i < trinketAsset.frames.Count; i++)
				{
					trinketFrames.Add(trinketAsset.frames[i]);
				}
			}
			AvatarComponentDependencyDesc componentDependencyDesc = null;

			int _offsetX = 0;
			int _offsetY = 0;

			// When the trinket lists dependencies, only a dependency matching the clothes id is
			// used. With no clothes or no match, the trinket keeps the reset order and its own
			// offsets, and its own hierarchyPosition is not consulted.
			if ((trinketAsset.dependantComponents != null) && (trinketAsset.dependantComponents.Count > 0))
			{
				if (null != clothesAsset)
				{
					componentDependencyDesc = trinketAsset.FindDependencyByComponentId17(clothesAsset.id);
					if (componentDependencyDesc != null)
					{
						if (componentDependencyDesc.hierarchyPosition != OverlayHierarchyPosition.unchanged)
						{
							// Dependency positions add the trinket's increment but no extra one,
							// and record the bare position value.
							trinketImage.gameObject.transform.SetSiblingIndex((int)componentDependencyDesc.hierarchyPosition + trinketAsset.additionalHierarchiPositionIncrement);
							for (int i = (0); i < componentsHierarchy.Count; i++)
							{
								if (componentsHierarchy[i] == trinketImage.gameObject)
								{
									componentsHierarchyDepth[i] = (int)componentDependencyDesc.hierarchyPosition;
									break;
								}
							}
						}

						_offsetX = componentDependencyDesc.offsetX;
						_offsetY = componentDependencyDesc.offsetY;
					}
				}
			}
			else if (trinketAsset.hierarchyPosition != OverlayHierarchyPosition.unchanged)
			{
				// When both clothes and trinket carry flagVariableClothesHierarchy and the trinket
				// goes after body and face, a fixed index of 3 plus the increment is used and 3 is
				// recorded.
				if ((clothesAsset != null) && (clothesAsset.flag == ClothesFlags.flagVariableClothesHierarchy) && (trinketAsset.flag == ClothesFlags.flagVariableClothesHierarchy) && (trinketAsset.hierarchyPosition == OverlayHierarchyPosition.afterBodyAndFace))
				{
					trinketImage.gameObject.transform.SetSiblingIndex(3 + trinketAsset.additionalHierarchiPositionIncrement);
					for (int i = (0); i < componentsHierarchy.Count; i++)
					{
						if (componentsHierarchy[i] == trinketImage.gameObject)
						{
							componentsHierarchyDepth[i] = 3;
							break;
						}
					}
				}
				else
				{
					trinketImage.gameObject.transform.SetSiblingIndex((int)trinketAsset.hierarchyPosition + trinketAsset.additionalHierarchiPositionIncrement);
					for (int i = (0); i < componentsHierarchy.Count; i++)
					{
						if (componentsHierarchy[i] == trinketImage.gameObject)
						{
							componentsHierarchyDepth[i] = (int)trinketAsset.hierarchyPosition;
							break;
						}
					}
				}
			}

			// Offsets are summed before scaling: a trinket offset of 10 and a dependency offset of
			// 4 are scaled as 14. The y value is negated as for the other layers.
			LayoutHelper.SetAnchoredPosition(trinketImage.GetComponent<RectTransform>(), DisplayQualityManager.ScaleByNinths(trinketAsset.offsetX + _offsetX), -DisplayQualityManager.ScaleByNinths(trinketAsset.offsetY + _offsetY));
			trinketImage.sprite = trinketAsset.sprite;

			if (trinketAsset.spriteEtc1Alpha != null)
			{
				if (((DisplayQualityManager.IsDefaultKey()) && (DisplayQualityManager.IsHeightAbove1200()) && (trinketAsset.spriteEtc1AlphaApplyToDefHD)) ||
				    ((DisplayQualityManager.IsDefaultKey()) && !(DisplayQualityManager.IsHeightAbove1200()) && (trinketAsset.spriteEtc1AlphaApplyToDefSD)))
				{
					trinketImage.material = new Material(genericEtc1AlphaSplitMaterial);
					etc1AlphaMaterials.Add(trinketImage.material);
					trinketImage.material.SetTexture("_AlphaTex", trinketAsset.spriteEtc1Alpha.texture);
					etc1AlphaImages.Add(trinketImage);
				}
				else
				{
					trinketImage.material = defaultTrinketMaterial;
				}
			}
			else
			{
				trinketImage.material = defaultTrinketMaterial;
			}

			trinketImage.SetNativeSize();

			//NOTE: due to how many types we've added specific checks need to be added to ensure that trinketImage won't be initially rendered
			if ((null != clothesAsset) && (clothesAsset.doNotRenderTrinket))
			{
				trinketImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != overlayAsset) && (overlayAsset.doNotRenderTrinket))
			{
				trinketImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != npcAsset) && (npcAsset.doNotRenderTrinket))
			{
				trinketImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != bodyAsset) && (bodyAsset.doNotRenderTrinket))
			{
				trinketImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != hairAsset) && (hairAsset.doNotRenderTrinket))
			{
				trinketImage.color = new Color(1, 1, 1, 0);
			}
			else
			{
				trinketImage.color = new Color(1, 1, 1, 1);
			}
		}
		else
		{
			for (int i = (0); i < componentsHierarchy.Count; i++)
			{
				if (componentsHierarchy[i] == trinketImage.gameObject)
				{
					if (componentsHierarchyDepth[i] < 0)
					{
						break;
					}
					trinketImage.gameObject.transform.SetSiblingIndex(componentsHierarchyDepth[i]);
					break;
				}
			}
		}

		// Overlay follows the same steps and rules as clothes.
		if ((updateOverlay) && (null != overlayAsset))
		{
			overlayFrames.Clear();
			if (overlayAsset.frames.Count > 0)
			{
				if (overlayAsset.useAvatarComponentSpriteAsFirstFrame)
				{
					overlayFrames.Add(overlayAsset);
				}
				for (int i = (0); i < overlayAsset.frames.Count; i++)
				{
					overlayFrames.Add(overlayAsset.frames[i]);
				}
			}
			LayoutHelper.SetAnchoredPosition(overlayImage.GetComponent<RectTransform>(), DisplayQualityManager.ScaleByNinths(overlayAsset.offsetX), -DisplayQualityManager.ScaleByNinths(overlayAsset.offsetY));
			overlayImage.sprite = overlayAsset.sprite;

			if (overlayAsset.hierarchyPosition != OverlayHierarchyPosition.unchanged)
			{
				if ((overlayAsset.hierarchyPosition == OverlayHierarchyPosition.afterClothes) || (overlayAsset.hierarchyPosition == OverlayHierarchyPosition.afterHair))
				{
					overlayImage.gameObject.transform.SetSiblingIndex(((int)overlayAsset.hierarchyPosition + overlayAsset.additionalHierarchiPositionIncrement) + 1);
				}
				else
				{
					overlayImage.gameObject.transform.SetSiblingIndex((int)overlayAsset.hierarchyPosition + overlayAsset.additionalHierarchiPositionIncrement);
				}

				for (int i = (0); i < componentsHierarchy.Count; i++)
				{
					if (componentsHierarchy[i] == overlayImage.gameObject)
					{
						componentsHierarchyDepth[i] = (int)overlayAsset.hierarchyPosition;
						break;
					}
				}
			}

			if (overlayAsset.spriteEtc1Alpha != null)
			{
				if (((DisplayQualityManager.IsDefaultKey()) && (DisplayQualityManager.IsHeightAbove1200()) && (overlayAsset.spriteEtc1AlphaApplyToDefHD)) ||
				    ((DisplayQualityManager.IsDefaultKey()) && !(DisplayQualityManager.IsHeightAbove1200()) && (overlayAsset.spriteEtc1AlphaApplyToDefSD)))
				{
					overlayImage.material = new Material(genericEtc1AlphaSplitMaterial);
					etc1AlphaMaterials.Add(overlayImage.material);
					overlayImage.material.SetTexture("_AlphaTex", overlayAsset.spriteEtc1Alpha.texture);
					etc1AlphaImages.Add(overlayImage);
				}
				else
				{
					overlayImage.material = defaultOverlayMaterial;
				}
			}
			else
			{
				overlayImage.material = defaultOverlayMaterial;
			}

			overlayImage.SetNativeSize();

			//NOTE: due to how many types we've added specific checks need to be added to ensure that overlayImage won't be rendered initially
			if ((null != clothesAsset) && (clothesAsset.doNotRenderOverlay))
			{
				overlayImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != trinketAsset) && (trinketAsset.doNotRenderOverlay))
			{
				overlayImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != npcAsset) && (npcAsset.doNotRenderOverlay))
			{
				overlayImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != bodyAsset) && (bodyAsset.doNotRenderOverlay))
			{
				overlayImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != hairAsset) && (hairAsset.doNotRenderOverlay))
			{
				overlayImage.color = new Color(1, 1, 1, 0);
			}
			else
			{
				overlayImage.color = new Color(1, 1, 1, 1);
			}
		}
		else
		{
			for (int i = (0); i < componentsHierarchy.Count; i++)
			{
				if (componentsHierarchy[i] == overlayImage.gameObject)
				{
					if (componentsHierarchyDepth[i] < 0)
					{
						break;
					}
					overlayImage.gameObject.transform.SetSiblingIndex(componentsHierarchyDepth[i]);
					break;
				}
			}
		}
	}

	/// <summary>
	/// V2 layering path. Instead of recorded depths, it rebuilds componentsLinks from the reset
	/// order, moves each positioned part's node after its anchor with UpdateComponentLink, then
	/// reorders siblings from the list. It does not read trinket dependency descriptors and does
	/// not touch componentsHierarchyDepth or updateCount.
	/// </summary>
	private void UpdateAvatarGraphicsV2(bool updateBody, bool updateFace, bool updateClothes, bool updateHair, bool updateTrinket, bool updateOverlay)
	{
		bool _componentLinksChanged = false;
		// Relinking is skipped only for a full update with no custom positions. Any partial
		// update, such as a single Set...Component call, triggers it, and so does any custom
		// position on clothes, hair, trinket or overlay.
		if ((updateBody) && (updateFace) && (updateClothes) && (updateHair) && (updateTrinket) && (updateOverlay))
		{
			//NOP
		}
		else
		{
			_componentLinksChanged = true;
		}

		if ((null != clothesAsset) && (clothesAsset.hierarchyPosition != OverlayHierarchyPosition.unchanged))
		{
			_componentLinksChanged = true;
		}
		else if ((null != hairAsset) && (hairAsset.hierarchyPosition != OverlayHierarchyPosition.unchanged))
		{
			_componentLinksChanged = true;
		}
		else if ((null != trinketAsset) && (trinketAsset.hierarchyPosition != OverlayHierarchyPosition.unchanged))
		{
			_componentLinksChanged = true;
		}
		else if ((null != overlayAsset) && (overlayAsset.hierarchyPosition != OverlayHierarchyPosition.unchanged))
		{
			_componentLinksChanged = true;
		}

		// The reset puts the scene back in list order, and the rebuilt links start from that same
		// order.
		if (_componentLinksChanged)
		{
			ResetComponentsHierarchy();
			BuildComponentsLinks();
		}

		if ((updateBody) && (null != bodyAsset))
		{
			if (sideAlignment != SideAlignment.none)
			{
				LayoutHelper.SetAnchoredPosition(bodyImage.GetComponent<RectTransform>(), (DisplayQualityManager.ScaleByNinths(bodyAsset.offsetX) * (int)sideAlignment * bodyImage.GetComponent<RectTransform>().localScale.x), -DisplayQualityManager.ScaleByNinths(bodyAsset.offsetY));
			}
			LayoutHelper.OffsetAnchoredPosition(bodyImage.GetComponent<RectTransform>(), 0, -1);
			bodyImage.sprite = bodyAsset.sprite;

			bool _bodyMaterialApplied = false;
			if (bodyAsset.spriteEtc1Alpha != null)
			{
				if (((DisplayQualityManager.IsDefaultKey()) && (DisplayQualityManager.IsHeightAbove1200()) && (bodyAsset.spriteEtc1AlphaApplyToDefHD)) ||
				    ((DisplayQualityManager.IsDefaultKey()) && !(DisplayQualityManager.IsHeightAbove1200()) && (bodyAsset.spriteEtc1AlphaApplyToDefSD)))
				{
					bodyImage.material = new Material(genericEtc1AlphaSplitMaterial);
					etc1AlphaMaterials.Add(bodyImage.material);
					bodyImage.material.SetTexture("_AlphaTex", bodyAsset.spriteEtc1Alpha.texture);
					etc1AlphaImages.Add(bodyImage);

					etc1AlphaOffsetX = DisplayQualityManager.ScaleByNinthsIfLarge(bodyImage.sprite.texture.width) - DisplayQualityManager.ScaleByNinths(bodyAsset.spriteEtc1AlphaOriginalWidth);
					etc1AlphaOffsetY = DisplayQualityManager.ScaleByNinthsIfLarge(bodyImage.sprite.texture.height) - DisplayQualityManager.ScaleByNinths(bodyAsset.spriteEtc1AlphaOriginalHeight);

					_bodyMaterialApplied = true;
				}
			}

			if (!_bodyMaterialApplied)
			{
				bodyImage.material = defaultBodyMaterial;
				etc1AlphaOffsetX = 0;
				etc1AlphaOffsetY = 0;
			}

			bodyImage.SetNativeSize();

			bool _bodyHidden = ((null != overlayAsset) && (overlayAsset.doNotRenderBody))
				|| ((null != trinketAsset) && (trinketAsset.doNotRenderBody))
				|| ((null != npcAsset) && (npcAsset.doNotRenderBody))
				|| ((null != clothesAsset) && (clothesAsset.doNotRenderBody))
				|| ((null != hairAsset) && (hairAsset.doNotRenderBody));
			bodyImage.color = new Color(1, 1, 1, _bodyHidden ? 0 : 1);

			// Root offsetting follows the same delta rule as the UpdateAvatarGraphics path.
			if (sideAlignment == SideAlignment.left)
			{
				LayoutHelper.OffsetAnchoredPosition(gameObject.GetComponent<RectTransform>(), 0, -(etc1AlphaOffsetY - lastAppliedEtc1AlphaOffsetY));
				lastAppliedEtc1AlphaOffsetY = etc1AlphaOffsetY;
			}
			else if (sideAlignment == SideAlignment.none)
			{
				// Only the change from the previous body's centred offset is applied, because the
				// root keeps earlier shifts. For example, a previous offsetWhenCenteredX of 10 and
				// a new one of 25 move the root by 15, plus half of the change in etc1AlphaOffsetX
				// (a change of 30 adds 15).
				LayoutHelper.OffsetAnchoredPosition(gameObject.GetComponent<RectTransform>(), bodyAsset.offsetWhenCenteredX - lastCenteredOffsetX + (etc1AlphaOffsetX - lastAppliedEtc1AlphaOffsetX) * 1 / 2, bodyAsset.offsetWhenCenteredY - lastCenteredOffsetY - (etc1AlphaOffsetY - lastAppliedEtc1AlphaOffsetY));

				lastCenteredOffsetX = bodyAsset.offsetWhenCenteredX;
				lastCenteredOffsetY = bodyAsset.offsetWhenCenteredY;
				lastAppliedEtc1AlphaOffsetX = etc1AlphaOffsetX;
				lastAppliedEtc1AlphaOffsetY = etc1AlphaOffsetY;
			}
		}

		if ((updateClothes) && (null != clothesAsset))
		{
			clothesFrames.Clear();
			if (clothesAsset.frames.Count > 0)
			{
				if (clothesAsset.useAvatarComponentSpriteAsFirstFrame)
				{
					clothesFrames.Add(clothesAsset);
				}
				for (int i = (0); i < clothesAsset.frames.Count; i++)
				{
					clothesFrames.Add(clothesAsset.frames[i]);
				}
			}
			LayoutHelper.SetAnchoredPosition(clothesImage.GetComponent<RectTransform>(), DisplayQualityManager.ScaleByNinths(clothesAsset.offsetX), -DisplayQualityManager.ScaleByNinths(clothesAsset.offsetY));
			clothesImage.sprite = clothesAsset.sprite;

			// Same conditions as in the UpdateAvatarGraphics path, combined into one test.
			if ((clothesAsset.spriteEtc1Alpha != null) &&
			    (((DisplayQualityManager.IsDefaultKey()) && (DisplayQualityManager.IsHeightAbove1200()) && (clothesAsset.spriteEtc1AlphaApplyToDefHD)) ||
			     ((DisplayQualityManager.IsDefaultKey()) && !(DisplayQualityManager.IsHeightAbove1200()) && (clothesAsset.spriteEtc1AlphaApplyToDefSD))))
			{
				clothesImage.material = new Material(genericEtc1AlphaSplitMaterial);
				etc1AlphaMaterials.Add(clothesImage.material);
				clothesImage.material.SetTexture("_AlphaTex", clothesAsset.spriteEtc1Alpha.texture);
				etc1AlphaImages.Add(clothesImage);
			}
			else
			{
				clothesImage.material = defaultClothesMaterial;
			}

			clothesImage.SetNativeSize();

			bool _clothesHidden = ((null != overlayAsset) && (overlayAsset.doNotRenderClothes))
				|| ((null != trinketAsset) && (trinketAsset.doNotRenderClothes))
				|| ((null != npcAsset) && (npcAsset.doNotRenderClothes))
				|| ((null != bodyAsset) && (bodyAsset.doNotRenderClothes))
				|| ((null != hairAsset) && (hairAsset.doNotRenderClothes));
			clothesImage.color = new Color(1, 1, 1, _clothesHidden ? 0 : 1);
		}

		// Runs whenever the links were rebuilt, even if clothes were not updated, because the
		// rebuild discarded every earlier move. Moves run in the order clothes, hair, trinket,
		// overlay, so a later move can change what an earlier one sits next to.
		if ((null != clothesAsset) && (_componentLinksChanged))
		{
			UpdateComponentLink(AvatarPart.clothes, clothesAsset.hierarchyPosition, clothesAsset);
		}

		if ((updateHair) && (null != hairAsset))
		{
			hairFrames.Clear();
			if (hairAsset.frames.Count > 0)
			{
				if (hairAsset.useAvatarComponentSpriteAsFirstFrame)
				{
					hairFrames.Add(hairAsset);
				}
				for (int i = (0); i < hairAsset.frames.Count; i++)
				{
					hairFrames.Add(hairAsset.frames[i]);
				}
			}
			LayoutHelper.SetAnchoredPosition(hairImage.GetComponent<RectTransform>(), DisplayQualityManager.ScaleByNinths(hairAsset.offsetX), -DisplayQualityManager.ScaleByNinths(hairAsset.offsetY));
			hairImage.sprite = hairAsset.sprite;

			if ((hairAsset.spriteEtc1Alpha != null) &&
			    (((DisplayQualityManager.IsDefaultKey()) && (DisplayQualityManager.IsHeightAbove1200()) && (hairAsset.spriteEtc1AlphaApplyToDefHD)) ||
			     ((DisplayQualityManager.IsDefaultKey()) && !(DisplayQualityManager.IsHeightAbove1200()) && (hairAsset.spriteEtc1AlphaApplyToDefSD))))
			{
				hairImage.material = new Material(genericEtc1AlphaSplitMaterial);
				etc1AlphaMaterials.Add(hairImage.material);
				hairImage.material.SetTexture("_AlphaTex", hairAsset.spriteEtc1Alpha.texture);
				etc1AlphaImages.Add(hairImage);
			}
			else
			{
				hairImage.material = defaultHairMaterial;
			}

			hairImage.SetNativeSize();

			bool _hairHidden = ((null != clothesAsset) && (clothesAsset.doNotRenderHair))
				|| ((null != overlayAsset) && (overlayAsset.doNotRenderHair))
				|| ((null != bodyAsset) && (bodyAsset.doNotRenderHair))
				|| ((null != npcAsset) && (npcAsset.doNotRenderHair))
				|| ((null != trinketAsset) && (trinketAsset.doNotRenderHair));
			hairImage.color = new Color(1, 1, 1, _hairHidden ? 0 : 1);
		}

		if ((null != hairAsset) && (_componentLinksChanged))
		{
			UpdateComponentLink(AvatarPart.hair, hairAsset.hierarchyPosition, hairAsset);
		}

		if ((updateFace) && (null != npcAsset))
		{
			LayoutHelper.SetAnchoredPosition(faceImageCur.GetComponent<RectTransform>(), DisplayQualityManager.ScaleByNinths(npcAsset.offsetX), -DisplayQualityManager.ScaleByNinths(npcAsset.offsetY));

			faceImageCur.color = new Color(1, 1, 1, 0);
			faceImageCur.sprite = null;
			faceImagePrev.color = new Color(1, 1, 1, 0);
			faceImagePrev.sprite = null;
			if (npcAsset.neutralEmotionIsDifferentFromBody)
			{
				for (int i = (0); i < npcAsset.emotions.Count; i++)
				{
					if (npcAsset.emotions[i].type == EmotionType.neutral)
					{
						faceImageCur.sprite = npcAsset.emotions[i].sprite;
						faceImageCur.SetNativeSize();
						faceImageCur.color = new Color(1, 1, 1, 1);
						break;
					}
				}
			}

			// The previous image is placed at the same offset as the current one, so the two faces
			// line up during a crossfade.
			LayoutHelper.SetAnchoredPosition(faceImagePrev.GetComponent<RectTransform>(), DisplayQualityManager.ScaleByNinths(npcAsset.offsetX), -DisplayQualityManager.ScaleByNinths(npcAsset.offsetY));

			bool _faceHidden = ((null != overlayAsset) && (overlayAsset.doNotRenderFace))
				|| ((null != trinketAsset) && (trinketAsset.doNotRenderFace))
				|| ((null != bodyAsset) && (bodyAsset.doNotRenderFace))
				|| ((null != clothesAsset) && (clothesAsset.doNotRenderFace))
				|| ((null != hairAsset) && (hairAsset.doNotRenderFace));
			if (_faceHidden)
			{
				faceImageCur.color = new Color(1, 1, 1, 0);
				faceImagePrev.color = new Color(1, 1, 1, 0);
			}

			faceImagePrev.gameObject.SetActive(false);
		}

		if ((updateTrinket) && (null != trinketAsset))
		{
			trinketFrames.Clear();
			if (trinketAsset.frames.Count > 0)
			{
				if (trinketAsset.useAvatarComponentSpriteAsFirstFrame)
				{
					trinketFrames.Add(trinketAsset);
				}
				for (int i = (0); i < trinketAsset.frames.Count; i++)
				{
					trinketFrames.Add(trinketAsset.frames[i]);
				}
			}
			// Unlike the UpdateAvatarGraphics path, the trinket is placed at its own offsets only.
			LayoutHelper.SetAnchoredPosition(trinketImage.GetComponent<RectTransform>(), DisplayQualityManager.ScaleByNinths(trinketAsset.offsetX), -DisplayQualityManager.ScaleByNinths(trinketAsset.offsetY));
			trinketImage.sprite = trinketAsset.sprite;

			if ((trinketAsset.spriteEtc1Alpha != null) &&
			    (((DisplayQualityManager.IsDefaultKey()) && (DisplayQualityManager.IsHeightAbove1200()) && (trinketAsset.spriteEtc1AlphaApplyToDefHD)) ||
			     ((DisplayQualityManager.IsDefaultKey()) && !(DisplayQualityManager.IsHeightAbove1200()) && (trinketAsset.spriteEtc1AlphaApplyToDefSD))))
			{
				trinketImage.material = new Material(genericEtc1AlphaSplitMaterial);
				etc1AlphaMaterials.Add(trinketImage.material);
				trinketImage.material.SetTexture("_AlphaTex", trinketAsset.spriteEtc1Alpha.texture);
				etc1AlphaImages.Add(trinketImage);
			}
			else
			{
				trinketImage.material = defaultTrinketMaterial;
			}

			trinketImage.SetNativeSize();

			bool _trinketHidden = ((null != clothesAsset) && (clothesAsset.doNotRenderTrinket))
				|| ((null != overlayAsset) && (overlayAsset.doNotRenderTrinket))
				|| ((null != npcAsset) && (npcAsset.doNotRenderTrinket))
				|| ((null != bodyAsset) && (bodyAsset.doNotRenderTrinket))
				|| ((null != hairAsset) && (hairAsset.doNotRenderTrinket));
			trinketImage.color = new Color(1, 1, 1, _trinketHidden ? 0 : 1);
		}

		// The trinket's own hierarchyPosition is used here, never a clothes dependency.
		if ((null != trinketAsset) && (_componentLinksChanged))
		{
			UpdateComponentLink(AvatarPart.trinket, trinketAsset.hierarchyPosition, trinketAsset);
		}

		if ((updateOverlay) && (null != overlayAsset))
		{
			overlayFrames.Clear();
			if (overlayAsset.frames.Count > 0)
			{
				if (overlayAsset.useAvatarComponentSpriteAsFirstFrame)
				{
					overlayFrames.Add(overlayAsset);
				}
				for (int i = (0); i < overlayAsset.frames.Count; i++)
				{
					overlayFrames.Add(overlayAsset.frames[i]);
				}
			}
			LayoutHelper.SetAnchoredPosition(overlayImage.GetComponent<RectTransform>(), DisplayQualityManager.ScaleByNinths(overlayAsset.offsetX), -DisplayQualityManager.ScaleByNinths(overlayAsset.offsetY));
			overlayImage.sprite = overlayAsset.sprite;

			if ((overlayAsset.spriteEtc1Alpha != null) &&
			    (((DisplayQualityManager.IsDefaultKey()) && (DisplayQualityManager.IsHeightAbove1200()) && (overlayAsset.spriteEtc1AlphaApplyToDefHD)) ||
			     ((DisplayQualityManager.IsDefaultKey()) && !(DisplayQualityManager.IsHeightAbove1200()) && (overlayAsset.spriteEtc1AlphaApplyToDefSD))))
			{
				overlayImage.material = new Material(genericEtc1AlphaSplitMaterial);
				etc1AlphaMaterials.Add(overlayImage.material);
				overlayImage.material.SetTexture("_AlphaTex", overlayAsset.spriteEtc1Alpha.texture);
				etc1AlphaImages.Add(overlayImage);
			}
			else
			{
				overlayImage.material = defaultOverlayMaterial;
			}

			overlayImage.SetNativeSize();

			bool _overlayHidden = ((null != clothesAsset) && (clothesAsset.doNotRenderOverlay))
				|| ((null != trinketAsset) && (trinketAsset.doNotRenderOverlay))
				|| ((null != npcAsset) && (npcAsset.doNotRenderOverlay))
				|| ((null != bodyAsset) && (bodyAsset.doNotRenderOverlay))
				|| ((null != hairAsset) && (hairAsset.doNotRenderOverlay));
			overlayImage.color = new Color(1, 1, 1, _overlayHidden ? 0 : 1);
		}

		if ((null != overlayAsset) && (_componentLinksChanged))
		{
			UpdateComponentLink(AvatarPart.overlay, overlayAsset.hierarchyPosition, overlayAsset);
		}

		// The list is written to sibling indices once, after all moves.
		if (_componentLinksChanged)
		{
			UpdateComponentsHierarchyBasedOnComponentsLinks();
		}
	}

	/// <summary>
	/// Replaces the clothes asset and redraws only clothes. A null input is logged and ignored.
	/// </summary>
	public void SetClothesComponent(AssetAvatarComponent component)
	{
		if (null == component)
		{
			AppUtilities.DiscardNoticeB("PlayerCharacterManager.SetClothesComponent() - input is null.");
			return;
		}

		clothesAsset = component;
		UpdateAvatarGraphics(false, false, true, false, false, false);
	}

	/// <summary>
	/// Affects every instance on its next UpdateAvatarGraphics call; layers already drawn are not
	/// redrawn.
	/// </summary>
	public static void SetCurrentAnthologyIndex(int index)
	{
		currentAnthologyIndex = index;
	}

	/// <summary>
	/// Maps the body's ETC1 Y offset to a scale factor for the disappear tween: ratio = |offset| /
	/// 2048, clamped to [0, 1], then a lerp from 0.97 to 1. Offsets of 0, 1024 and 4096 give 0.97,
	/// 0.985 and 1.0, so larger offsets shrink less.
	/// </summary>
	public float GetAnimationScaleCoefficient()
	{
		float _ratio = Mathf.Abs(etc1AlphaOffsetY) / 2048.0f;
		_ratio = Mathf.Clamp01(_ratio);

		return Mathf.Lerp(0.97f, 1.0f, _ratio);
	}

	/// <summary>
	/// Fades the target CanvasGroup to 0. For story exits it also slides 80 units toward the exit
	/// side and 5 down while shrinking. Other animation types only fade.
	/// </summary>
	public void AnimateDisappearance(StoryAnimation animationType, bool hideFace = false)
	{
		if (null == parentCanvasGroup)
		{
			canvasGroup.DOFade(0, animationDisappearTime * GameBalanceConfig.Instance.GetCachedFloat1()).SetEase(Ease.OutQuad);
		}
		else
		{
			parentCanvasGroup.DOFade(0, animationDisappearTime * GameBalanceConfig.Instance.GetCachedFloat1()).SetEase(Ease.OutQuad);
		}

		// A left exit uses sign 1, giving -80 on x; a right exit uses -1, giving +80.
		if ((animationType == StoryAnimation.animationStoryDisappearToLeft) || (animationType == StoryAnimation.animationStoryDisappearToRight))
		{
			int sideSign = 1;
			if (animationType == StoryAnimation.animationStoryDisappearToRight)
			{
				sideSign = -1;
			}
			rectTransform.DOAnchorPos(rectTransform.anchoredPosition + new Vector2(-disappearTranslationAmount * sideSign, -5.0f), animationDisappearTime * GameBalanceConfig.Instance.GetCachedFloat1()).SetEase(Ease.OutQuad);
			// The target is the current scale multiplied by GetAnimationScaleCoefficient, over the
			// same duration as the slide.
			rectTransform.DOScale(rectTransform.localScale * GetAnimationScaleCoefficient(), animationDisappearTime * GameBalanceConfig.Instance.GetCachedFloat1());
		}

		// hideFace fades both face images over a fixed 0.1 seconds, with no balance factor.
		if (hideFace)
		{
			faceImageCur.DOFade(0, 0.1f);
			faceImagePrev.DOFade(0, 0.1f);
		}
	}

	/// <summary>
	/// Picks an emotion the face asset can show. It returns the requested one if listed, else its
	/// partner from the pairs smile/laugh, fear/surprise and sadness/disappointment if that is
	/// listed, else neutral; with no face asset the answer is neutral. Example: laugh on an asset
	/// listing smile and sadness returns smile.
	/// </summary>
	private EmotionType GetCorrectEmotionType(EmotionType emotion)
	{
		if (null != npcAsset)
		{
			bool _smileFound = false;
			bool _laughFound = false;
			bool _fearFound = false;
			bool _surpriseFound = false;
			bool _sadnessFound = false;
			bool _disappointmentFound = false;

			// Returns on the first exact match. The found flags matter only when there is no
			// match, in which case every entry has been scanned.
			for (int i = (0); i < npcAsset.emotions.Count; i++)
			{
				if (npcAsset.emotions[i].type == emotion)
				{
					return emotion;
				}
				else if (npcAsset.emotions[i].type == EmotionType.smile)
				{
					_smileFound = true;
				}
				else if (npcAsset.emotions[i].type == EmotionType.laugh)
				{
					_laughFound = true;
				}
				else if (npcAsset.emotions[i].type == EmotionType.fear)
				{
					_fearFound = true;
				}
				else if (npcAsset.emotions[i].type == EmotionType.surprise)
				{
					_surpriseFound = true;
				}
				else if (npcAsset.emotions[i].type == EmotionType.sadness)
				{
					_sadnessFound = true;
				}
				else if (npcAsset.emotions[i].type == EmotionType.disappointment)
				{
					_disappointmentFound = true;
				}
			}

			if ((emotion == EmotionType.smile) && (_laughFound))
			{
				return EmotionType.laugh;
			}

			if ((emotion == EmotionType.laugh) && (_smileFound))
			{
				return EmotionType.smile;
			}

			if ((emotion == EmotionType.fear) && (_surpriseFound))
			{
				return EmotionType.surprise;
			}

			if ((emotion == EmotionType.surprise) && (_fearFound))
			{
				return EmotionType.fear;
			}

			if ((emotion == EmotionType.sadness) && (_disappointmentFound))
			{
				return EmotionType.disappointment;
			}

			if ((emotion == EmotionType.disappointment) && (_sadnessFound))
			{
				return EmotionType.sadness;
			}
		}

		// Neutral is returned even if the asset lists no neutral entry; SetEmotion then leaves the
		// current sprite unchanged.
		return EmotionType.neutral;
	}

	/// <summary>
	/// Both emotions are first mapped through GetCorrectEmotionType. The immediate stage runs for
	/// the two immediate styles, for a delayed style whose second-stage emotion is not neutral, or
	/// when neutral differs from the body; it moves the current face to the previous image and
	/// shows the new one. A delayed style also schedules the main emotion after setEmotionDelay.
	/// </summary>
	public void SetEmotion(EmotionType emotion, AppearAnimation loadingStyle, EmotionType emotionIfSecondStageOfDelayed = EmotionType.neutral)
	{
		if (null == npcAsset)
		{
			AppUtilities.DiscardNoticeB("PlayerCharacterManager.SetEmotion() - npcAsset is null.");
			return;
		}

		emotion = GetCorrectEmotionType(emotion);
		emotionIfSecondStageOfDelayed = GetCorrectEmotionType(emotionIfSecondStageOfDelayed);

		//NOTE: we need to update the emotion in case we're loading the game screen inactively because after it's shown the emotion won't be updated so we need to update the emotion no matter where we are in the game:
		if ((loadingStyle == AppearAnimation.appearImmediatelyFadeIfNotSecondDelay) || (loadingStyle == AppearAnimation.appearImmediateFade) || ((loadingStyle == AppearAnimation.appearDelayed) && (emotionIfSecondStageOfDelayed != EmotionType.neutral)) || (npcAsset.neutralEmotionIsDifferentFromBody))
		{
			// For a delayed style, the immediate stage shows the second-stage emotion; the main
			// emotion follows from SetEmotionDelayed.
			EmotionType _emotion = emotion;
			if (loadingStyle == AppearAnimation.appearDelayed)
			{
				_emotion = emotionIfSecondStageOfDelayed;
			}

			// The outgoing sprite moves to the previous image at full alpha so it covers the
			// change. With no previous sprite the image is deactivated instead.
			faceImagePrev.sprite = faceImageCur.sprite;
			faceImagePrev.color = new Color(1, 1, 1, 1);
			faceImagePrev.SetNativeSize();
			if (faceImagePrev.sprite == null)
			{
				faceImagePrev.gameObject.SetActive(false);
			}
			else
			{
				faceImagePrev.gameObject.SetActive(true);

				//ANIMATION
				if (_emotion == EmotionType.neutral)
				{
					// A change to neutral starts fading the previous face at once. Under version 2
					// the fade starts half the change time later; otherwise the previous face
					// stays opaque.
					faceImagePrev.DOFade(0.0f, animatedEmotionChangeTime);
				}
				else if (emotionsSystemVersion == 2)
				{
					StartCoroutine(FadePreviousFace());
				}
			}

			// The loop does not stop at a match, so the last entry of that type wins. With no
			// match, the current image keeps the sprite it had.
			for (int i = (0); i < npcAsset.emotions.Count; i++)
			{
				if (npcAsset.emotions[i].type == _emotion)
				{
					faceImageCur.sprite = npcAsset.emotions[i].sprite;
					faceImageCur.SetNativeSize();
				}
			}

			// appearImmediateFade fades the new face in over the change time, except that a
			// neutral face differing from the body shows at once. Other styles show the face at
			// full alpha at once.
			if (loadingStyle == AppearAnimation.appearImmediateFade)
			{
				if ((npcAsset.neutralEmotionIsDifferentFromBody) && (_emotion == EmotionType.neutral))
				{
					faceImageCur.color = new Color(1, 1, 1, 1);
				}
				else
				{
					faceImageCur.color = new Color(1, 1, 1, 0);
					faceImageCur.DOFade(1.0f, animatedEmotionChangeTime);
				}
			}
			else
			{
				faceImageCur.color = new Color(1, 1, 1, 1);
			}
		}

		// Scheduled even when the immediate stage was skipped, so a delayed call with a neutral
		// second stage shows nothing new until the delay ends, unless neutral differs from the
		// body.
		if (loadingStyle == AppearAnimation.appearDelayed)
		{
			StartCoroutine(SetEmotionDelayed(emotion));
		}
	}

	/// <summary>
	/// Creates each missing timer through CooldownTimer.CreateTracked. Existing timers are kept, so
	/// repeated calls create nothing new.
	/// </summary>
	private void CreateTimers()
	{
		if (trinketTimer == null)
		{
			trinketTimer = CooldownTimer.CreateTracked(true);
		}

		if (hairTimer == null)
		{
			hairTimer = CooldownTimer.CreateTracked(true);
		}

		if (clothesTimer == null)
		{
			clothesTimer = CooldownTimer.CreateTracked(true);
		}

		if (overlayTimer == null)
		{
			overlayTimer = CooldownTimer.CreateTracked(true);
		}
	}

	/// <summary>
	/// Replaces the face asset and redraws only the face, which clears the emotion shown. A null
	/// input is logged and ignored.
	/// </summary>
	public void SetFaceComponent(AssetAvatarComponent component)
	{
		if (null == component)
		{
			AppUtilities.DiscardNoticeB("PlayerCharacterManager.SetFaceComponent() - input is null.");
			return;
		}

		npcAsset = component;
		UpdateAvatarGraphics(false, true, false, false, false, false);
	}

	/// <summary>
	/// Destroys every extension instance and empties the list, so later hide and invoke calls see
	/// none.
	/// </summary>
	private void ClearExtensions()
	{
		for (int i = (0); i < extensions.Count; i++)
		{
			Destroy(extensions[i].gameObject);
		}
		extensions.Clear();
	}

	/// <summary>
	/// Replaces all extensions with new instances for the given ids. Ids that AssetQueries resolves
	/// to null are skipped; the remaining instances keep the order of the ids.
	/// </summary>
	public void InitializeExtensions(List<string> extensionIds)
	{
		ClearExtensions();

		for (int i = (0); i < extensionIds.Count; i++)
		{
			AssetAvatarExtension _component = AssetQueries.GetAvatarExtension(extensionIds[i]);
			if (null != _component)
			{
				GameObject _extension = Instantiate(_component.gameObject);
				// The anchor is set before reparenting. SetParent with false keeps the instance's
				// local values, so the scaled offset below is measured from the top-left anchor
				// set here.
				LayoutHelper.SetAnchor(_extension.GetComponent<RectTransform>(), ScreenAnchor.TopLeft);

				_extension.transform.SetParent(extensionsPivot.transform, false);

				LayoutHelper.SetAnchoredPosition(_extension.GetComponent<RectTransform>(), DisplayQualityManager.ScaleByNinths(_component.offsetX), -DisplayQualityManager.ScaleByNinths(_component.offsetY));

				extensions.Add(_extension.GetComponent<AssetAvatarExtension>());
			}
		}
	}

	/// <summary>
	/// Calls InvokeExtension on every extension whose id equals the given one, not only the first.
	/// </summary>
	public void InvokeExtension(string extensionId)
	{
		for (int i = (0); i < extensions.Count; i++)
		{
			if (extensions[i].extensionId.Equals(extensionId))
			{
				extensions[i].InvokeExtension();
			}
		}
	}

	/// <summary>
	/// Resolves the six parts from the descriptor's ids (0 body, 1 hair, 2 clothes, 3 face, 4
	/// trinket, 5 overlay), sets the fade target and side, rebuilds extensions, then redraws every
	/// layer. A null result for a part leaves that layer out of the redraw.
	/// </summary>
	public void InitializeFromSaveData(ContentDescriptor descriptor, SideAlignment alignment, CanvasGroup canvasGroupOverride = null)
	{
		//NOTE: here we're using a helper method to modify re-assigned asset transition indexes
		bodyAsset = AssetQueries.GetAvatarComponentAsset(AvatarPart.body, descriptor.Components[0]);
		hairAsset = AssetQueries.GetAvatarComponentAsset(AvatarPart.hair, descriptor.Components[1]);
		trinketAsset = AssetQueries.GetAvatarComponentAsset(AvatarPart.trinket, descriptor.Components[4]);
		overlayAsset = AssetQueries.GetAvatarComponentAsset(AvatarPart.overlay, descriptor.Components[5]);
		clothesAsset = AssetQueries.GetAvatarComponentAsset(AvatarPart.clothes, descriptor.Components[2]);
		npcAsset = AssetQueries.GetAvatarComponentAsset(AvatarPart.face, descriptor.Components[3]);

		parentCanvasGroup = canvasGroupOverride;

		sideAlignment = alignment;

		InitializeExtensions(descriptor.Extensions);

		UpdateAvatarGraphics(true, true, true, true, true, true);
	}

	/// <summary>
	/// Dismisses every dialog shown so far: plays their disappear animation, waits for its length,
	/// then destroys them.
	/// </summary>
	IEnumerator DisappearDialogs()
	{
		List<GameObject> _tempGameObjectsList = new List<GameObject>();
		for (int i = (0); i < activeDialogs.Count; i++)
		{
			_tempGameObjectsList.Add(activeDialogs[i]);
		}

		// StartCoroutine runs this body at once up to the first yield, so the list is snapshotted
		// and cleared before ShowDialog adds its new dialog. The new dialog is therefore not among
		// those destroyed.
		activeDialogs.Clear();
		for (int i = (0); i < _tempGameObjectsList.Count; i++)
		{
			_tempGameObjectsList[i].GetComponent<DialogPlayerCharacterManager>().DisappearAnimation(PopupAnimation.animationDisappearCached);
		}
		// Destruction waits for DialogPlayerCharacterManager's disappear length, so the animation
		// can finish first.
		yield return new WaitForSeconds(DialogPlayerCharacterManager.GetDisappearAnimationLength());
		for (int i = (0); i < _tempGameObjectsList.Count; i++)
		{
			Destroy(_tempGameObjectsList[i]);
		}
	}

	/// <summary>
	/// Replaces the current dialog with a new instance of the prefab under dialogPivot and
	/// positions it. The position is mirrored against the body offset for side alignment, shifted
	/// by half the body's ETC1 Y offset, then moved by an aspect-ratio offset plus vertical extras
	/// for extra choices and long text. Errors while measuring are logged, and the dialog is still
	/// shown.
	/// </summary>
	public void ShowDialog(GameObject dialogPrefab, DialogStep dialogSource, KeyedInt[] selectStoryChoiceActions, int additionalOffsetY, PopupAnimation animationType)
	{
		// Old dialogs start disappearing first; activeDialogs is already empty when this call
		// returns.
		StartCoroutine(DisappearDialogs());
		GameObject _storyDialog = Instantiate(dialogPrefab);
		_storyDialog.transform.SetParent(dialogPivot.transform, false);

		if ((sideAlignment != SideAlignment.none) && (null != bodyAsset))
		{
			// The dialog uses the negated x offset times the alignment value and the positive y
			// offset. This is the opposite of the body's placement, apart from the body's x scale.
			LayoutHelper.SetAnchoredPosition(_storyDialog.GetComponent<RectTransform>(), -DisplayQualityManager.ScaleByNinths(bodyAsset.offsetX) * (int)sideAlignment, DisplayQualityManager.ScaleByNinths(bodyAsset.offsetY));
		}
		LayoutHelper.OffsetAnchoredPosition(_storyDialog.GetComponent<RectTransform>(), 0, etc1AlphaOffsetY / 2.0f);

		int _numberOfChoices = 0;
		int _additionalTextLengthOffset = 0;
		// A zero argument means the prefab's own additionalDialogOffsetY is used instead.
		if (additionalOffsetY == 0)
		{
			additionalOffsetY = _storyDialog.GetComponent<DialogPlayerCharacterManager>().additionalDialogOffsetY;
		}

		try
		{
			// Each choice beyond three adds a fixed amount: 32, 48 or 64 per choice in small font
			// and 64, 96 or 128 otherwise, for compact, mid-sized and other layouts. Example: five
			// choices, normal font, mid-sized gives (5 - 3) * 96 = 192.
			if ((dialogSource != null) && (dialogSource.Choices != null) && (dialogSource.Choices.Count > 3))
			{
				if (_storyDialog.GetComponent<DialogPlayerCharacterManager>().isSmallFont)
				{
					if (_storyDialog.GetComponent<DialogPlayerCharacterManager>().choicesAreCompact)
					{
						_numberOfChoices = ((dialogSource.Choices.Count - 3) * 32);
					}
					else if (_storyDialog.GetComponent<DialogPlayerCharacterManager>().choicesAreMidSized)
					{
						_numberOfChoices = ((dialogSource.Choices.Count - 3) * 48);
					}
					else
					{
						_numberOfChoices = ((dialogSource.Choices.Count - 3) * 64);
					}
				}
				else
				{
					if (_storyDialog.GetComponent<DialogPlayerCharacterManager>().choicesAreCompact)
					{
						_numberOfChoices = ((dialogSource.Choices.Count - 3) * 64);
					}
					else if (_storyDialog.GetComponent<DialogPlayerCharacterManager>().choicesAreMidSized)
					{
						_numberOfChoices = ((dialogSource.Choices.Count - 3) * 96);
					}
					else
					{
						_numberOfChoices = ((dialogSource.Choices.Count - 3) * 128);
					}
				}
			}

			_storyDialog.GetComponent<DialogPlayerCharacterManager>().PreInitialize(dialogSource);

			if ((dialogSource != null) && (dialogSource.Choices != null))
			{
				// Long text adds height only past a threshold. With no choices, small font adds a
				// quarter of the length above 256, other fonts half above 160. With choices, small
				// font adds half above 128, other fonts the full length above 64. Example: 200
				// characters, normal font, no choices adds 100; a null choices list adds nothing.
				int _textLengthLocalized = _storyDialog.GetComponent<DialogPlayerCharacterManager>().GetLocalizedTextLength();
				if (dialogSource.Choices.Count == 0)
				{
					if (_storyDialog.GetComponent<DialogPlayerCharacterManager>().isSmallFont)
					{
						if (_textLengthLocalized > 256)
						{

							_additionalTextLengthOffset = (_textLengthLocalized / 4);
						}
					}
					else
					{

						if (_textLengthLocalized > 160)
						{
							_additionalTextLengthOffset = _textLengthLocalized / 2;
						}
					}
				}
				else
				{
					if (_storyDialog.GetComponent<DialogPlayerCharacterManager>().isSmallFont)
					{
						if (_textLengthLocalized > 128)
						{

							_additionalTextLengthOffset = (_textLengthLocalized / 2);
						}
					}
					else
					{

						if (_textLengthLocalized > 64)
						{
							_additionalTextLengthOffset = _textLengthLocalized;
						}
					}
				}
			}
		}
		catch (Exception _exception)
		{
			// A failure keeps whatever offsets were computed before it, and setup continues.
			AppUtilities.LogExceptionWithPrefix(_exception);
		}

		// The aspect offset is a base times the sum of ComputeRatioCurveA and ComputeRatioCurveB.
		// The shared base is also scaled by 1.1, while a prefab override is used as it is. The
		// vertical extras are added on top.
		if (!_storyDialog.GetComponent<DialogPlayerCharacterManager>().enableMaxCriticalAspectRatioOffsetOverride)
		{
			LayoutHelper.OffsetAnchoredPosition(_storyDialog.GetComponent<RectTransform>(), (maxCriticalAspectRatioOffset * 1.1f * DisplayQualityManager.ComputeRatioCurveA() + maxCriticalAspectRatioOffset * 1.1f * DisplayQualityManager.ComputeRatioCurveB()) + new Vector2(0.0f, additionalOffsetY + _numberOfChoices + _additionalTextLengthOffset));
		}
		else
		{
			LayoutHelper.OffsetAnchoredPosition(_storyDialog.GetComponent<RectTransform>(), (_storyDialog.GetComponent<DialogPlayerCharacterManager>().maxCriticalAspectRatioOffsetOverride * DisplayQualityManager.ComputeRatioCurveA() + _storyDialog.GetComponent<DialogPlayerCharacterManager>().maxCriticalAspectRatioOffsetOverride * DisplayQualityManager.ComputeRatioCurveB()) + new Vector2(0.0f, additionalOffsetY + _numberOfChoices + _additionalTextLengthOffset));
		}

		// The dialog is initialized with the active story from Account.Current after it is
		// positioned, and then its appear animation starts.
		_storyDialog.GetComponent<DialogPlayerCharacterManager>().Initialize(dialogSource, Account.Current.GetActiveStory2(-1), selectStoryChoiceActions);
		_storyDialog.GetComponent<DialogPlayerCharacterManager>().AppearAnimation(animationType);

		// Recorded so that the next ShowDialog and OnDestroy remove it.
		activeDialogs.Add(_storyDialog);
	}

	/// <summary>
	/// Replaces the hair asset and redraws only hair. A null input is logged and ignored.
	/// </summary>
	public void SetHairComponent(AssetAvatarComponent component)
	{
		if (null == component)
		{
			AppUtilities.DiscardNoticeB("PlayerCharacterManager.SetHairComponent() - input is null.");
			return;
		}

		hairAsset = component;
		UpdateAvatarGraphics(false, false, false, true, false, false);
	}

	/// <summary>
	/// Creates the frame timers, caches the components, and records each layer's inspector material
	/// as the default to restore later.
	/// </summary>
	void Awake()
	{
		CreateTimers();

		canvasGroup = gameObject.GetComponent<CanvasGroup>();
		rectTransform = gameObject.GetComponent<RectTransform>();
		defaultBodyMaterial = bodyImage.material;
		defaultClothesMaterial = clothesImage.material;
		defaultHairMaterial = hairImage.material;
		defaultTrinketMaterial = trinketImage.material;
		defaultOverlayMaterial = overlayImage.material;
	}

	/// <summary>
	/// Replaces the trinket asset and redraws only the trinket. A null input is logged and ignored.
	/// </summary>
	public void SetTrinketComponent(AssetAvatarComponent component)
	{
		if (null == component)
		{
			AppUtilities.DiscardNoticeB("PlayerCharacterManager.SetTrinketComponent() - input is null.");
			return;
		}

		trinketAsset = component;
		UpdateAvatarGraphics(false, false, false, false, true, false);
	}

	/// <summary>
	/// Releases the frame timers, drops asset and sprite references, and destroys dialogs and
	/// extensions. It then stops tweens, removes and destroys every copied alpha-split material,
	/// and empties the frame lists.
	/// </summary>
	void OnDestroy()
	{
		CooldownTimer.ReleaseTimer(trinketTimer);
		trinketTimer = null;
		CooldownTimer.ReleaseTimer(overlayTimer);
		overlayTimer = null;
		CooldownTimer.ReleaseTimer(hairTimer);
		hairTimer = null;
		CooldownTimer.ReleaseTimer(clothesTimer);
		clothesTimer = null;

		bodyAsset = null;
		hairAsset = null;
		clothesAsset = null;
		npcAsset = null;
		trinketAsset = null;
		overlayAsset = null;

		bodyImage.sprite = null;
		faceImagePrev.sprite = null;
		faceImageCur.sprite = null;
		clothesImage.sprite = null;
		hairImage.sprite = null;
		trinketImage.sprite = null;
		overlayImage.sprite = null;

		for (int i = (0); i < activeDialogs.Count; i++)
		{
			Destroy(activeDialogs[i]);
		}
		activeDialogs.Clear();

		ClearExtensions();

		// Stops the fades, slides, scale tweens and face crossfades started on these objects, so
		// none keep running after destruction.
		canvasGroup.DOKill();
		rectTransform.DOKill();
		faceImageCur.DOKill();
		faceImagePrev.DOKill();

		// Materials are detached from the images before the copies are destroyed.
		for (int i = (0); i < etc1AlphaImages.Count; i++)
		{
			etc1AlphaImages[i].material = null;
		}
		etc1AlphaImages.Clear();

		for (int i = (0); i < etc1AlphaMaterials.Count; i++)
		{
			Destroy(etc1AlphaMaterials[i]);
		}
		etc1AlphaMaterials.Clear();

		defaultBodyMaterial = null;
		defaultClothesMaterial = null;
		defaultHairMaterial = null;
		defaultTrinketMaterial = null;
		defaultOverlayMaterial = null;

		hairFrames.Clear();
		overlayFrames.Clear();
		clothesFrames.Clear();
		trinketFrames.Clear();
	}

	/// <summary>
	/// Recomputes only the alpha of each layer whose asset is set, from the other parts'
	/// doNotRender flags, with the same outcome as UpdateAvatarGraphics. Sprites, materials,
	/// positions and order are not touched.
	/// </summary>
	public void ForceUpdateComponentsInterVisibility()
	{
		//NOTE: for perfomance reasons this should be called instead of updating all visuals when we only want to see if components' visiblity in UI has changed
		if (null != clothesAsset)
		{
			if ((null != overlayAsset) && (overlayAsset.doNotRenderClothes))
			{
				clothesImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != trinketAsset) && (trinketAsset.doNotRenderClothes))
			{
				clothesImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != npcAsset) && (npcAsset.doNotRenderClothes))
			{
				clothesImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != bodyAsset) && (bodyAsset.doNotRenderClothes))
			{
				clothesImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != hairAsset) && (hairAsset.doNotRenderClothes))
			{
				clothesImage.color = new Color(1, 1, 1, 0);
			}
			else
			{
				clothesImage.color = new Color(1, 1, 1, 1);
			}
		}

		if (null != hairAsset)
		{
			if ((null != clothesAsset) && (clothesAsset.doNotRenderHair))
			{
				hairImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != overlayAsset) && (overlayAsset.doNotRenderHair))
			{
				hairImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != npcAsset) && (npcAsset.doNotRenderHair))
			{
				hairImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != bodyAsset) && (bodyAsset.doNotRenderHair))
			{
				hairImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != trinketAsset) && (trinketAsset.doNotRenderHair))
			{
				hairImage.color = new Color(1, 1, 1, 0);
			}
			else
			{
				hairImage.color = new Color(1, 1, 1, 1);
			}
		}

		if (null != trinketAsset)
		{
			if ((null != clothesAsset) && (clothesAsset.doNotRenderTrinket))
			{
				trinketImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != overlayAsset) && (overlayAsset.doNotRenderTrinket))
			{
				trinketImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != npcAsset) && (npcAsset.doNotRenderTrinket))
			{
				trinketImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != bodyAsset) && (bodyAsset.doNotRenderTrinket))
			{
				trinketImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != hairAsset) && (hairAsset.doNotRenderTrinket))
			{
				trinketImage.color = new Color(1, 1, 1, 0);
			}
			else
			{
				trinketImage.color = new Color(1, 1, 1, 1);
			}
		}

		if (null != overlayAsset)
		{
			if ((null != clothesAsset) && (clothesAsset.doNotRenderOverlay))
			{
				overlayImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != trinketAsset) && (trinketAsset.doNotRenderOverlay))
			{
				overlayImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != npcAsset) && (npcAsset.doNotRenderOverlay))
			{
				overlayImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != bodyAsset) && (bodyAsset.doNotRenderOverlay))
			{
				overlayImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != hairAsset) && (hairAsset.doNotRenderOverlay))
			{
				overlayImage.color = new Color(1, 1, 1, 0);
			}
			else
			{
				overlayImage.color = new Color(1, 1, 1, 1);
			}
		}

		// The face is only ever hidden here. When no part hides it, its alpha is left as it is, so
		// fades set by SetEmotion are not overridden.
		if (null != npcAsset)
		{
			if ((null != clothesAsset) && (clothesAsset.doNotRenderFace))
			{
				faceImageCur.color = new Color(1, 1, 1, 0);
				faceImagePrev.color = new Color(1, 1, 1, 0);
			}
			else if ((null != trinketAsset) && (trinketAsset.doNotRenderFace))
			{
				faceImageCur.color = new Color(1, 1, 1, 0);
				faceImagePrev.color = new Color(1, 1, 1, 0);
			}
			else if ((null != overlayAsset) && (overlayAsset.doNotRenderFace))
			{
				faceImageCur.color = new Color(1, 1, 1, 0);
				faceImagePrev.color = new Color(1, 1, 1, 0);
			}
			else if ((null != bodyAsset) && (bodyAsset.doNotRenderFace))
			{
				faceImageCur.color = new Color(1, 1, 1, 0);
				faceImagePrev.color = new Color(1, 1, 1, 0);
			}
			else if ((null != hairAsset) && (hairAsset.doNotRenderFace))
			{
				faceImageCur.color = new Color(1, 1, 1, 0);
				faceImagePrev.color = new Color(1, 1, 1, 0);
			}
			else
			{
				//NOP
			}
		}

		if (null != bodyAsset)
		{
			if ((null != clothesAsset) && (clothesAsset.doNotRenderBody))
			{
				bodyImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != trinketAsset) && (trinketAsset.doNotRenderBody))
			{
				bodyImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != npcAsset) && (npcAsset.doNotRenderBody))
			{
				bodyImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != overlayAsset) && (overlayAsset.doNotRenderBody))
			{
				bodyImage.color = new Color(1, 1, 1, 0);
			}
			else if ((null != hairAsset) && (hairAsset.doNotRenderBody))
			{
				bodyImage.color = new Color(1, 1, 1, 0);
			}
			else
			{
				bodyImage.color = new Color(1, 1, 1, 1);
			}
		}
	}

	/// <summary>
	/// Replaces the overlay asset and redraws only the overlay. A null input is logged and ignored.
	/// </summary>
	public void SetOverlayComponent(AssetAvatarComponent component)
	{
		if (null == component)
		{
			AppUtilities.DiscardNoticeB("PlayerCharacterManager.SetOverlayComponent() - input is null.");
			return;
		}

		overlayAsset = component;
		UpdateAvatarGraphics(false, false, false, false, false, true);
	}

	/// <summary>
	/// Disappear duration with the balance factor applied, the same duration AnimateDisappearance
	/// uses.
	/// </summary>
	public static float GetAnimationDisappearTime()
	{
		return animationDisappearTime * GameBalanceConfig.Instance.GetCachedFloat1();
	}

	/// <summary>
	/// Shared by all instances. Only the value 2 changes SetEmotion's behaviour.
	/// </summary>
	public static void SetEmotionsSystemVersion(int version)
	{
		emotionsSystemVersion = version;
	}
}
