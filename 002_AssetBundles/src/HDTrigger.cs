/*
 * Replaces the sprites under this GameObject with variants whose Resources paths are built from
 * each current sprite's name. Two public passes share one shape but use different markers,
 * separators, suffixes and resize limits. Each pass walks active Image, Toggle, Button and
 * SpriteRenderer components in that order. A sprite qualifies if it carries the pass's marker
 * without the marker-plus-extension form, or if LanguageManager reports it localizable; the pass
 * then tries a localized path, then a fallback path for localizable names, and swaps only on a
 * successful load. InitializeSprites picks the pass, and Image swaps may resize from an
 * HDTriggerPostProcess.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public partial class HDTrigger : MonoBehaviour
{
	/// <summary>
	/// When true, each Image whose sprite is replaced takes the new sprite's native size first, and
	/// any HDTriggerPostProcess sizing runs after it and so overrides it.
	/// </summary>
	public bool setNativeSize;
	/// <summary>
	/// newExt is appended to every built path and is also part of the already-swapped test, so a
	/// name containing marker plus newExt is left alone unless it is localizable. Nothing is
	/// returned; a sprite whose loads all fail stays as it was.
	/// </summary>
	public void ApplyLocalizedSprites5(string newExt)
	{
		// With no argument, GetComponentsInChildren includes this GameObject itself and skips
		// inactive children, so images under disabled objects keep their sprites.
		Image[] components = base.gameObject.GetComponentsInChildren<Image>();
		for (int i = 0; i < components.Length; i++)
		{
			// Unity's overloaded comparison counts a destroyed sprite as null too, so unset and
			// destroyed sprites are both skipped.
			if (null != components[i].sprite)
			{
				// Because "" + newExt is just newExt, a name qualifies by marker when it contains
				// "gsec" but not newExt. With newExt "woftutorial1", "btn_gsec" qualifies, while
				// "btn_gsecwoftutorial1" qualifies only if it is localizable.
				if ((components[i].sprite.name.Contains("gsec") && !components[i].sprite.name.Contains("" + newExt)) || LanguageManager.SharedInstance.Localizable(components[i].sprite.name))
				{
					// Split with None always yields at least one element, so this is the text
					// before the first ',' or the whole name when there is none.
					string text = components[i].sprite.name.Split(',', StringSplitOptions.None)[0];
					// The first attempt is built on the localized file name, not on the raw name.
					text = LanguageManager.SharedInstance.LocalizeFileName(text);
					text = text + "ok" + newExt;
					// Resources.Load returns null when no Sprite exists at the path, and that null
					// is what triggers the fallback below.
					Sprite sprite = Resources.Load<Sprite>(text);
					// Only localizable names get a second attempt, built on the unlocalized prefix
					// cut at a different separator; a name that qualified through the marker alone
					// gets one try.
					if (null == sprite && LanguageManager.SharedInstance.Localizable(components[i].sprite.name))
					{
						// With RemoveEmptyEntries, index 0 is the first non-empty piece, so
						// leading separators are dropped before the suffix is added.
						text = components[i].sprite.name.Split('\uFFC5', StringSplitOptions.RemoveEmptyEntries)[0];
						text += "<RSAKeyValue><Exponent>AQAB</Exponent><Modulus>PLACEHOLDER_PUBLIC_KEY_MODULUS</Modulus></RSAKeyValue>" + newExt;
						sprite = Resources.Load<Sprite>(text);
					}
					// Unity's bool conversion is false for a null or destroyed object, so the
					// image keeps its old sprite when both loads fail.
					if ((bool)sprite)
					{
						components[i].sprite = sprite;
						// This runs before the post-process sizing below, so that sizing wins
						// wherever its limits are met.
						if (setNativeSize)
						{
							components[i].SetNativeSize();
						}
						HDTriggerPostProcess component = components[i].gameObject.GetComponent<HDTriggerPostProcess>();
						// Resizing happens only when the stored height is at least 411 or the
						// stored width is at least 1523; width 1450 with height 300 meets neither
						// limit and keeps the native or current size.
						if (null != component && (component.rectTransformHeight >= 411f || component.rectTransformWidth >= 1523f))
						{
							RectTransform component2 = components[i].gameObject.GetComponent<RectTransform>();
							// Width 1392 or more sets the whole size from the scaled width;
							// otherwise only the height is set from the scaled height. Width 1400
							// with height 500 takes the first branch, and width 1000 with height
							// 500 the second.
							if (component.rectTransformWidth >= 1392f)
							{
								LayoutHelper.RectSizeSetter(component2, DisplayQualityManager.ScaleByFactor309(component.rectTransformWidth));
							}
							else
							{
								LayoutHelper.RectHeightSetter(component2, DisplayQualityManager.ScaleByFactor309(component.rectTransformHeight));
							}
						}
					}
				}
			}
		}
		// Toggles keep their transition sprites in a SpriteState, and this loop checks pressed,
		// highlighted and disabled in turn, each with its own marker, separators and suffix.
		Toggle[] components2 = base.gameObject.GetComponentsInChildren<Toggle>();
		for (int j = 0; j < components2.Length; j++)
		{
			// SpriteState is a struct, so this is a copy. Each change must be written back to the
			// Toggle, and each later write also carries the earlier changes.
			SpriteState spriteState = components2[j].spriteState;
			if (null != spriteState.pressedSprite)
			{
				if ((spriteState.pressedSprite.name.Contains("OnPopupCardOptionsUnlockWithSpException") && !spriteState.pressedSprite.name.Contains("votes" + newExt)) || LanguageManager.SharedInstance.Localizable(spriteState.pressedSprite.name))
				{
					string text2 = spriteState.pressedSprite.name.Split('@', StringSplitOptions.None)[0];
					text2 = LanguageManager.SharedInstance.LocalizeFileName(text2);
					text2 += "cardoptionssendasgift";
					text2 += newExt;
					Sprite sprite2 = Resources.Load<Sprite>(text2);
					if (null == sprite2 && LanguageManager.SharedInstance.Localizable(spriteState.pressedSprite.name))
					{
						text2 = spriteState.pressedSprite.name.Split(' ', StringSplitOptions.RemoveEmptyEntries)[0];
						text2 += "p";
						text2 += newExt;
						sprite2 = Resources.Load<Sprite>(text2);
					}
					if ((bool)sprite2)
					{
						// Changing only the local copy would not affect the Toggle; the assignment
						// on the next line makes the swap take effect.
						spriteState.pressedSprite = sprite2;
						components2[j].spriteState = spriteState;
					}
				}
			}
			if (null != spriteState.highlightedSprite)
			{
				if ((spriteState.highlightedSprite.name.Contains("randomprofilewhatis") && !spriteState.highlightedSprite.name.Contains("$e1pt" + newExt)) || LanguageManager.SharedInstance.Localizable(spriteState.highlightedSprite.name))
				{
					// Index 0 always exists, so a name without the separator is used whole.
					string text3 = spriteState.highlightedSprite.name.Split('{', StringSplitOptions.RemoveEmptyEntries)[0];
					text3 = LanguageManager.SharedInstance.LocalizeFileName(text3);
					text3 = text3 + "%" + newExt;
					Sprite sprite3 = Resources.Load<Sprite>(text3);
					if (null == sprite3 && LanguageManager.SharedInstance.Localizable(spriteState.highlightedSprite.name))
					{
						text3 = spriteState.highlightedSprite.name.Split('\uFFCA', StringSplitOptions.None)[0];
						text3 += "OnBackendValidateTransactionException";
						text3 += newExt;
						sprite3 = Resources.Load<Sprite>(text3);
					}
					if ((bool)sprite3)
					{
						spriteState.highlightedSprite = sprite3;
						components2[j].spriteState = spriteState;
					}
				}
			}
			// The disabled state uses early continues instead of nesting. The toggle is skipped
			// exactly when the name neither carries the marker without marker plus newExt nor is
			// localizable, which is the same rule as the branches above.
			if (null == spriteState.disabledSprite)
			{
				continue;
			}
			if (!spriteState.disabledSprite.name.Contains("OnStorySplashManagerAssetsDownloadFailed") || spriteState.disabledSprite.name.Contains("OnSystemBackButton" + newExt))
			{
				if (!LanguageManager.SharedInstance.Localizable(spriteState.disabledSprite.name))
				{
					continue;
				}
			}
			string text4 = spriteState.disabledSprite.name.Split('3', StringSplitOptions.RemoveEmptyEntries)[0];
			text4 = LanguageManager.SharedInstance.LocalizeFileName(text4);
			text4 += "docid";
			text4 += newExt;
			Sprite sprite4 = Resources.Load<Sprite>(text4);
			if (null == sprite4 && LanguageManager.SharedInstance.Localizable(spriteState.disabledSprite.name))
			{
				text4 = spriteState.disabledSprite.name.Split('\uFFBB', StringSplitOptions.RemoveEmptyEntries)[0];
				text4 += "ok";
				text4 += newExt;
				sprite4 = Resources.Load<Sprite>(text4);
			}
			if ((bool)sprite4)
			{
				spriteState.disabledSprite = sprite4;
				components2[j].spriteState = spriteState;
			}
		}
		// Buttons get the same three-state treatment as toggles, with their own markers,
		// separators and suffixes.
		Button[] componentsInChildren = base.gameObject.GetComponentsInChildren<Button>();
		for (int k = 0; k < componentsInChildren.Length; k++)
		{
			// Button.spriteState is also a struct copy, so every swap below is written back with
			// an assignment.
			SpriteState spriteState2 = componentsInChildren[k].spriteState;
			if (null != spriteState2.pressedSprite)
			{
				if ((spriteState2.pressedSprite.name.Contains("asp") && !spriteState2.pressedSprite.name.Contains("sfxtimeoutwarning" + newExt)) || LanguageManager.SharedInstance.Localizable(spriteState2.pressedSprite.name))
				{
					string text5 = spriteState2.pressedSprite.name.Split('u', StringSplitOptions.None)[0];
					text5 = LanguageManager.SharedInstance.LocalizeFileName(text5);
					text5 += "e1jp";
					text5 += newExt;
					Sprite sprite5 = Resources.Load<Sprite>(text5);
					if (null == sprite5 && LanguageManager.SharedInstance.Localizable(spriteState2.pressedSprite.name))
					{
						text5 = spriteState2.pressedSprite.name.Split('U', StringSplitOptions.RemoveEmptyEntries)[0];
						text5 += "PurchaseManagerUnity.SetState(). Changing manager state to:";
						text5 += newExt;
						sprite5 = Resources.Load<Sprite>(text5);
					}
					if ((bool)sprite5)
					{
						spriteState2.pressedSprite = sprite5;
						componentsInChildren[k].spriteState = spriteState2;
					}
				}
			}
			if (null != spriteState2.highlightedSprite)
			{
				if ((spriteState2.highlightedSprite.name.Contains("cind") && !spriteState2.highlightedSprite.name.Contains("OnCutsceneViewLeft" + newExt)) || LanguageManager.SharedInstance.Localizable(spriteState2.highlightedSprite.name))
				{
					// Index 1 is the piece after the first separator. A name without that
					// separator yields a one-element array, and indexing it throws, so only names
					// containing it get past this step.
					string text6 = spriteState2.highlightedSprite.name.Split('\u0010', StringSplitOptions.None)[1];
					text6 = LanguageManager.SharedInstance.LocalizeFileName(text6);
					text6 += "continue";
					text6 += newExt;
					Sprite sprite6 = Resources.Load<Sprite>(text6);
					if (null == sprite6 && LanguageManager.SharedInstance.Localizable(spriteState2.highlightedSprite.name))
					{
						// With RemoveEmptyEntries, empty pieces are dropped before indexing; for
						// example, "=a=b" splits to ["a","b"], so index 1 is "b".
						text6 = spriteState2.highlightedSprite.name.Split('=', StringSplitOptions.RemoveEmptyEntries)[1];
						text6 += "ok";
						text6 += newExt;
						sprite6 = Resources.Load<Sprite>(text6);
					}
					if ((bool)sprite6)
					{
						spriteState2.highlightedSprite = sprite6;
						componentsInChildren[k].spriteState = spriteState2;
					}
				}
			}
			if (null == spriteState2.disabledSprite)
			{
				continue;
			}
			// The marker here is a single "+", so any disabled sprite name containing a plus sign
			// qualifies unless it already contains "startPlayChapter" plus newExt.
			if (!spriteState2.disabledSprite.name.Contains("+") || spriteState2.disabledSprite.name.Contains("startPlayChapter" + newExt))
			{
				if (!LanguageManager.SharedInstance.Localizable(spriteState2.disabledSprite.name))
				{
					continue;
				}
			}
			// Split with None keeps empty pieces, so a name that starts with the separator gives
			// an empty prefix here.
			string text7 = spriteState2.disabledSprite.name.Split('\uFFFB', StringSplitOptions.None)[0];
			text7 = LanguageManager.SharedInstance.LocalizeFileName(text7);
			text7 += "x";
			text7 += newExt;
			Sprite sprite7 = Resources.Load<Sprite>(text7);
			if (null == sprite7 && LanguageManager.SharedInstance.Localizable(spriteState2.disabledSprite.name))
			{
				text7 = spriteState2.disabledSprite.name.Split('\uFFCB', StringSplitOptions.None)[0];
				text7 += "";
				text7 += newExt;
				sprite7 = Resources.Load<Sprite>(text7);
			}
			if ((bool)sprite7)
			{
				spriteState2.disabledSprite = sprite7;
				componentsInChildren[k].spriteState = spriteState2;
			}
		}
		// SpriteRenderers have a single sprite and no transition states, and no resizing follows a
		// swap.
		SpriteRenderer[] componentsInChildren2 = base.gameObject.GetComponentsInChildren<SpriteRenderer>();
		for (int l = 0; l < componentsInChildren2.Length; l++)
		{
			// && binds tighter than ||, so a renderer is skipped when its sprite is null, or when
			// the name fails the marker test and is not localizable. It proceeds when the name has
			// the marker without marker plus newExt, or when it is localizable.
			if (null == componentsInChildren2[l].sprite || (!componentsInChildren2[l].sprite.name.Contains("OnPurchasingNotInitialized") || componentsInChildren2[l].sprite.name.Contains("OnVideoLayerPlaybackEndsSoon" + newExt)) && !LanguageManager.SharedInstance.Localizable(componentsInChildren2[l].sprite.name))
			{
				continue;
			}
			// Index 1 takes the piece after the first separator, so the name must contain that
			// separator for this step to succeed.
			string text8 = componentsInChildren2[l].sprite.name.Split('\uFFB6', StringSplitOptions.None)[1];
			text8 = LanguageManager.SharedInstance.LocalizeFileName(text8);
			text8 += "rat";
			text8 += newExt;
			Sprite sprite8 = Resources.Load<Sprite>(text8);
			if (null == sprite8 && LanguageManager.SharedInstance.Localizable(componentsInChildren2[l].sprite.name))
			{
				// The fallback keeps the text before the first '?', or the whole name if there is
				// none, then appends " • " and newExt.
				text8 = componentsInChildren2[l].sprite.name.Split('?', StringSplitOptions.None)[0];
				text8 += " • ";
				text8 += newExt;
				sprite8 = Resources.Load<Sprite>(text8);
			}
			if ((bool)sprite8)
			{
				componentsInChildren2[l].sprite = sprite8;
			}
		}
	}
	/// <summary>
	/// IsHeightAboveMinus185() chooses the pass. True runs ApplyLocalizedSprites5 with
	/// "woftutorial1"; false runs ApplyAlternateSprites with an empty extension.
	/// </summary>
	private void InitializeSprites()
	{
		if (DisplayQualityManager.IsHeightAboveMinus185())
		{
			ApplyLocalizedSprites5("woftutorial1");
		}
		else
		{
			// With an empty newExt, every built path ends in its fixed suffix alone, and each
			// marker-plus-newExt test reduces to the bare second string.
			ApplyAlternateSprites("");
		}
	}
	/// <summary>
	/// Same walk as ApplyLocalizedSprites5, over Images, Toggles, Buttons and SpriteRenderers, with
	/// its own markers, separators, suffixes and resize limits.
	/// </summary>
	public void ApplyAlternateSprites(string newExt)
	{
		Image[] components = base.gameObject.GetComponentsInChildren<Image>();
		for (int i = 0; i < components.Length; i++)
		{
			if (null != components[i].sprite)
			{
				if ((components[i].sprite.name.Contains("OnValidatePendingProcessed") && !components[i].sprite.name.Contains("retry" + newExt)) || LanguageManager.SharedInstance.Localizable(components[i].sprite.name))
				{
					// Index 1 is the piece after the first separator, so the sprite name must
					// contain it.
					string imagePath = components[i].sprite.name.Split('\uFF94', StringSplitOptions.None)[1];
					imagePath = LanguageManager.SharedInstance.LocalizeFileName(imagePath);
					imagePath += "Video:";
					imagePath += newExt;
					Sprite sprite = Resources.Load<Sprite>(imagePath);
					if (null == sprite && LanguageManager.SharedInstance.Localizable(components[i].sprite.name))
					{
						imagePath = components[i].sprite.name.Split('W', StringSplitOptions.RemoveEmptyEntries)[0];
						imagePath += "There needs to be one active GooglePlayServicesManager script on a GameObject in your scene.";
						imagePath += newExt;
						sprite = Resources.Load<Sprite>(imagePath);
					}
					// A failed load moves straight on to the next image, leaving its sprite,
					// native size and RectTransform untouched.
					if (!sprite)
					{
						continue;
					}
					components[i].sprite = sprite;
					if (setNativeSize)
					{
						components[i].SetNativeSize();
					}
					HDTriggerPostProcess postProcess = components[i].gameObject.GetComponent<HDTriggerPostProcess>();
					// Resizing needs a height of at least 1743 or a width of at least 1406. Any
					// width of 1406 or more also passes the inner 1100 check, so the height-only
					// branch runs only for widths below 1100. Width 800 with height 1800 sets the
					// height, width 1200 with height 1800 sets the size, and width 1200 with
					// height 900 changes nothing.
					if (null != postProcess && (postProcess.rectTransformHeight >= 1743f || postProcess.rectTransformWidth >= 1406f))
					{
						RectTransform rectTransform = components[i].gameObject.GetComponent<RectTransform>();
						if (postProcess.rectTransformWidth >= 1100f)
						{
							LayoutHelper.RectSizeSetter(rectTransform, DisplayQualityManager.ScaleByFactor309(postProcess.rectTransformWidth));
						}
						else
						{
							LayoutHelper.RectHeightSetter(rectTransform, DisplayQualityManager.ScaleByFactor309(postProcess.rectTransformHeight));
						}
					}
				}
			}
		}
		Toggle[] components2 = base.gameObject.GetComponentsInChildren<Toggle>();
		for (int j = 0; j < components2.Length; j++)
		{
			SpriteState spriteState = components2[j].spriteState;
			if (null != spriteState.pressedSprite)
			{
				if ((spriteState.pressedSprite.name.Contains("importanttitle") && !spriteState.pressedSprite.name.Contains("OnSceneStoryManagerPremiumChoiceAdsProviderAdSuccess" + newExt)) || LanguageManager.SharedInstance.Localizable(spriteState.pressedSprite.name))
				{
					string togglePressedPath = spriteState.pressedSprite.name.Split('\uFFFF', StringSplitOptions.RemoveEmptyEntries)[0];
					togglePressedPath = LanguageManager.SharedInstance.LocalizeFileName(togglePressedPath);
					togglePressedPath += "fhva";
					togglePressedPath += newExt;
					Sprite sprite2 = Resources.Load<Sprite>(togglePressedPath);
					if (null == sprite2 && LanguageManager.SharedInstance.Localizable(spriteState.pressedSprite.name))
					{
						// The fallback uses the piece after the separator, so this name must
						// contain it, unlike the index 0 split above.
						togglePressedPath = spriteState.pressedSprite.name.Split('\uFFB2', StringSplitOptions.None)[1];
						togglePressedPath += "%";
						togglePressedPath += newExt;
						sprite2 = Resources.Load<Sprite>(togglePressedPath);
					}
					if ((bool)sprite2)
					{
						spriteState.pressedSprite = sprite2;
						components2[j].spriteState = spriteState;
					}
				}
			}
			if (null != spriteState.highlightedSprite)
			{
				if ((spriteState.highlightedSprite.name.Contains("retry") && !spriteState.highlightedSprite.name.Contains("OnCutsceneViewAssetBundleFolderInitializeSuccess" + newExt)) || LanguageManager.SharedInstance.Localizable(spriteState.highlightedSprite.name))
				{
					string toggleHighlightedPath = spriteState.highlightedSprite.name.Split('Y', StringSplitOptions.RemoveEmptyEntries)[0];
					toggleHighlightedPath = LanguageManager.SharedInstance.LocalizeFileName(toggleHighlightedPath);
					toggleHighlightedPath += "profilenametitleshort";
					toggleHighlightedPath += newExt;
					Sprite sprite3 = Resources.Load<Sprite>(toggleHighlightedPath);
					if (null == sprite3 && LanguageManager.SharedInstance.Localizable(spriteState.highlightedSprite.name))
					{
						toggleHighlightedPath = spriteState.highlightedSprite.name.Split('q', StringSplitOptions.None)[0];
						toggleHighlightedPath += "yes";
						toggleHighlightedPath += newExt;
						sprite3 = Resources.Load<Sprite>(toggleHighlightedPath);
					}
					if ((bool)sprite3)
					{
						spriteState.highlightedSprite = sprite3;
						components2[j].spriteState = spriteState;
					}
				}
			}
			if (null == spriteState.disabledSprite)
			{
				continue;
			}
			// The marker is a double line break, so only names containing two consecutive newlines
			// qualify by marker; others need LanguageManager to report them localizable.
			if (!spriteState.disabledSprite.name.Contains("\n\n") || spriteState.disabledSprite.name.Contains("onlineresourcesbody" + newExt))
			{
				if (!LanguageManager.SharedInstance.Localizable(spriteState.disabledSprite.name))
				{
					continue;
				}
			}
			// Index 1 again requires the separator to appear in the name; the fallback below has
			// the same requirement for 'f'.
			string toggleDisabledPath = spriteState.disabledSprite.name.Split('\uFFC0', StringSplitOptions.None)[1];
			toggleDisabledPath = LanguageManager.SharedInstance.LocalizeFileName(toggleDisabledPath);
			toggleDisabledPath += "lightmodebtn1";
			toggleDisabledPath += newExt;
			Sprite sprite4 = Resources.Load<Sprite>(toggleDisabledPath);
			if (null == sprite4 && LanguageManager.SharedInstance.Localizable(spriteState.disabledSprite.name))
			{
				toggleDisabledPath = spriteState.disabledSprite.name.Split('f', StringSplitOptions.None)[1];
				toggleDisabledPath += "OnCutsceneViewAssetsDownloadFailed";
				toggleDisabledPath += newExt;
				sprite4 = Resources.Load<Sprite>(toggleDisabledPath);
			}
			if ((bool)sprite4)
			{
				spriteState.disabledSprite = sprite4;
				components2[j].spriteState = spriteState;
			}
		}
		Button[] componentsInChildren = base.gameObject.GetComponentsInChildren<Button>();
		for (int k = 0; k < componentsInChildren.Length; k++)
		{
			SpriteState spriteState2 = componentsInChildren[k].spriteState;
			if (null != spriteState2.pressedSprite)
			{
				// The already-swapped check looks for "/" followed by newExt; with an empty newExt
				// this is any name containing "/".
				if ((spriteState2.pressedSprite.name.Contains("comcc2") && !spriteState2.pressedSprite.name.Contains("/" + newExt)) || LanguageManager.SharedInstance.Localizable(spriteState2.pressedSprite.name))
				{
					string buttonPressedPath = spriteState2.pressedSprite.name.Split('\uFFD0', StringSplitOptions.RemoveEmptyEntries)[0];
					buttonPressedPath = LanguageManager.SharedInstance.LocalizeFileName(buttonPressedPath);
					buttonPressedPath += "YYY";
					buttonPressedPath += newExt;
					Sprite sprite5 = Resources.Load<Sprite>(buttonPressedPath);
					if (null == sprite5 && LanguageManager.SharedInstance.Localizable(spriteState2.pressedSprite.name))
					{
						buttonPressedPath = spriteState2.pressedSprite.name.Split('\uFFE8', StringSplitOptions.None)[0];
						buttonPressedPath += "rsl";
						buttonPressedPath += newExt;
						sprite5 = Resources.Load<Sprite>(buttonPressedPath);
					}
					if ((bool)sprite5)
					{
						spriteState2.pressedSprite = sprite5;
						componentsInChildren[k].spriteState = spriteState2;
					}
				}
			}
			if (null != spriteState2.highlightedSprite)
			{
				// Because "" + newExt is newExt, an empty newExt (as InitializeSprites passes)
				// makes the second test always fail, since every string contains "". Such sprites
				// then qualify only when localizable.
				if ((spriteState2.highlightedSprite.name.Contains(")") && !spriteState2.highlightedSprite.name.Contains("" + newExt)) || LanguageManager.SharedInstance.Localizable(spriteState2.highlightedSprite.name))
				{
					string buttonHighlightedPath = spriteState2.highlightedSprite.name.Split('\uFFD9', StringSplitOptions.RemoveEmptyEntries)[0];
					buttonHighlightedPath = LanguageManager.SharedInstance.LocalizeFileName(buttonHighlightedPath);
					buttonHighlightedPath += "";
					buttonHighlightedPath += newExt;
					Sprite sprite6 = Resources.Load<Sprite>(buttonHighlightedPath);
					if (null == sprite6 && LanguageManager.SharedInstance.Localizable(spriteState2.highlightedSprite.name))
					{
						buttonHighlightedPath = spriteState2.highlightedSprite.name.Split('\uFFD7', StringSplitOptions.None)[1];
						buttonHighlightedPath += "sparkles";
						buttonHighlightedPath += newExt;
						sprite6 = Resources.Load<Sprite>(buttonHighlightedPath);
					}
					if ((bool)sprite6)
					{
						spriteState2.highlightedSprite = sprite6;
						componentsInChildren[k].spriteState = spriteState2;
					}
				}
			}
			if (null == spriteState2.disabledSprite)
			{
				continue;
			}
			if (!spriteState2.disabledSprite.name.Contains("OnProfileMessageClosed") || spriteState2.disabledSprite.name.Contains("OnPopupStoryRestartManagerRestartStory4" + newExt))
			{
				if (!LanguageManager.SharedInstance.Localizable(spriteState2.disabledSprite.name))
				{
					continue;
				}
			}
			// With RemoveEmptyEntries, index 1 is the second non-empty piece, so the name needs at
			// least two pieces around the separator.
			string buttonDisabledPath = spriteState2.disabledSprite.name.Split('\uFFF8', StringSplitOptions.RemoveEmptyEntries)[1];
			buttonDisabledPath = LanguageManager.SharedInstance.LocalizeFileName(buttonDisabledPath);
			buttonDisabledPath += "Opened from Gley Notification";
			buttonDisabledPath += newExt;
			Sprite sprite7 = Resources.Load<Sprite>(buttonDisabledPath);
			if (null == sprite7 && LanguageManager.SharedInstance.Localizable(spriteState2.disabledSprite.name))
			{
				// The fallback keeps the text before the first '?', or the whole name, and appends
				// "@" and newExt.
				buttonDisabledPath = spriteState2.disabledSprite.name.Split('?', StringSplitOptions.None)[0];
				buttonDisabledPath += "@";
				buttonDisabledPath += newExt;
				sprite7 = Resources.Load<Sprite>(buttonDisabledPath);
			}
			if ((bool)sprite7)
			{
				spriteState2.disabledSprite = sprite7;
				componentsInChildren[k].spriteState = spriteState2;
			}
		}
		SpriteRenderer[] componentsInChildren2 = base.gameObject.GetComponentsInChildren<SpriteRenderer>();
		for (int l = 0; l < componentsInChildren2.Length; l++)
		{
			// Every string contains "", so the first marker test never skips. A renderer is
			// skipped only when its sprite is null, or when the name contains "lck" plus newExt
			// and is not localizable.
			if (null == componentsInChildren2[l].sprite || (!componentsInChildren2[l].sprite.name.Contains("") || componentsInChildren2[l].sprite.name.Contains("lck" + newExt)) && !LanguageManager.SharedInstance.Localizable(componentsInChildren2[l].sprite.name))
			{
				continue;
			}
			// With RemoveEmptyEntries, index 0 is the first non-empty piece before or between 'j'
			// characters.
			string rendererPath = componentsInChildren2[l].sprite.name.Split('j', StringSplitOptions.RemoveEmptyEntries)[0];
			rendererPath = LanguageManager.SharedInstance.LocalizeFileName(rendererPath);
			rendererPath += "pmterror100";
			rendererPath += newExt;
			Sprite sprite8 = Resources.Load<Sprite>(rendererPath);
			if (null == sprite8 && LanguageManager.SharedInstance.Localizable(componentsInChildren2[l].sprite.name))
			{
				// Index 1 here needs at least two non-empty pieces around the separator in the
				// sprite name.
				rendererPath = componentsInChildren2[l].sprite.name.Split('\uFFBA', StringSplitOptions.RemoveEmptyEntries)[1];
				rendererPath += "ok";
				rendererPath += newExt;
				sprite8 = Resources.Load<Sprite>(rendererPath);
			}
			// On success only the renderer's sprite changes; unlike Image swaps, no native sizing
			// or RectTransform adjustment follows.
			if ((bool)sprite8)
			{
				componentsInChildren2[l].sprite = sprite8;
			}
		}
	}
}
