/*
 * Swaps the sprites on this GameObject and its children for variants loaded from Resources, chosen
 * by a suffix the caller passes in. Each public method visits Image, Toggle, Button and
 * SpriteRenderer components in that order, and checks every assigned sprite against a name test.
 * For each sprite that passes, it cuts a base name out of the current sprite name, localizes it,
 * appends a fixed piece and the suffix, and loads that path. Localizable sprites get a second,
 * unlocalized path if the first load finds nothing. Images also take the setNativeSize flag and an
 * optional HDTriggerPostProcess size rule.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public partial class HDTrigger : MonoBehaviour
{
	/// <summary>
	/// Takes the suffix as outerCamera and rewrites sprites in place. Nothing is returned, and
	/// components whose replacement cannot be loaded keep their current sprite.
	/// </summary>
	public void SwapSpritesForSuffix(string outerCamera)
	{
		// The parameterless GetComponentsInChildren includes this GameObject itself but skips
		// inactive children, so hidden UI is not updated until this runs again.
		var image = base.gameObject.GetComponentsInChildren<Image>();

		for (var i = 0; i < image.Length; ++i)
		{
			// Images with no sprite have no name to build a path from, so they are left alone.
			if (null != image[i].sprite)
			{
				// A sprite qualifies if its name has the marker text but does not already carry
				// the marker plus this suffix, or if LanguageManager reports its name as
				// localizable. The second half lets localizable sprites be reloaded even when they
				// already carry the suffix.
				if ((image[i].sprite.name.Contains("hair") && !image[i].sprite.name.Contains("onwishcardclickbody" + outerCamera)) || LanguageManager.SharedInstance.Localizable(image[i].sprite.name))
				{
					// Splitting on a single char always yields at least one element, so index 0 is
					// safe and is the whole name when the separator is absent.
					var filename = image[i].sprite.name.Split('\u001f')[0];

					// Only this first path goes through LocalizeFileName. The fallback below is
					// built from the raw name.
					filename = LanguageManager.SharedInstance.LocalizeFileName(filename);

					filename = filename + "cardbreakconfirmationbody" + outerCamera;

					// Resources.Load returns null when no Sprite exists at that path, which is
					// what drives the fallback.
					var sprite = Resources.Load<Sprite>(filename);

					// The fallback runs only for localizable names. Sprites that qualified through
					// the marker test alone get a single attempt.
					if (null == sprite && LanguageManager.SharedInstance.Localizable(image[i].sprite.name))
					{
						// With RemoveEmptyEntries, a name made only of separators gives an empty
						// array, and index 0 then throws.
						filename = image[i].sprite.name.Split(new string[] { "\u0014" }, System.StringSplitOptions.RemoveEmptyEntries)[0];

						filename = filename + "" + outerCamera;

						sprite = Resources.Load<Sprite>(filename);
					}

					// UnityEngine.Object converts to false both for null and for a destroyed
					// object, so a failed load leaves the current sprite in place.
					if (sprite)
					{
						image[i].sprite = sprite;

						// SetNativeSize runs before the HDTriggerPostProcess rule below, so any
						// resize there overrides the native size.
						if (setNativeSize)
						{
							image[i].SetNativeSize();
						}

						var post = image[i].gameObject.GetComponent<HDTriggerPostProcess>();

						if (null != post)
						{
							// Resizing applies only to large stored sizes. For example, width 140
							// and height 50 pass on width, and width 20 and height 200 pass on
							// height.
							if (post.rectTransformHeight >= 180 || post.rectTransformWidth >= 132)
							{
								var recttransform = image[i].gameObject.GetComponent<RectTransform>();
								// The width check picks the setter. Width 140 is at least 29, so
								// RectSizeSetter gets ScaleByNinths(140), while width 20 falls to
								// SetRectHeight with ScaleByNinths(200).
								if (post.rectTransformWidth >= 29)
								LayoutHelper.RectSizeSetter(recttransform, DisplayQualityManager.ScaleByNinths(post.rectTransformWidth));
								else
								LayoutHelper.SetRectHeight(recttransform, DisplayQualityManager.ScaleByNinths(post.rectTransformHeight));
							}
						}
					}
				}
			}
		}

		// Toggles carry three optional sprites in their SpriteState: pressed, highlighted and
		// disabled. Each is handled independently with its own name test and paths.
		var toggle = base.gameObject.GetComponentsInChildren<Toggle>();

		for (var i = 0; i < toggle.Length; ++i)
		{
			// SpriteState is a struct, so state is a copy. Every change must be written back
			// through toggle[i].spriteState, or the component keeps its old sprites.
			var state = toggle[i].spriteState;
			if (null != state.pressedSprite)
			{
				if ((state.pressedSprite.name.Contains("savecutscenedone") && !state.pressedSprite.name.Contains("uid" + outerCamera)) || LanguageManager.SharedInstance.Localizable(state.pressedSprite.name))
				{
					// Index 1 is the text after the first separator. A qualifying name without
					// that separator throws IndexOutOfRangeException here.
					var filename = state.pressedSprite.name.Split(new string[] { "\uFFF7" }, System.StringSplitOptions.RemoveEmptyEntries)[1];

					filename = LanguageManager.SharedInstance.LocalizeFileName(filename);

					filename = filename + "credo" + outerCamera;

					var sprite = Resources.Load<Sprite>(filename);

					if (null == sprite && LanguageManager.SharedInstance.Localizable(state.pressedSprite.name))
					{
						// The fallback cuts the name on a different separator than the first path.
						// Index 1 again requires the separator to be present.
						filename = state.pressedSprite.name.Split('\u0014')[1];

						filename = filename + "errortitle" + outerCamera;

						sprite = Resources.Load<Sprite>(filename);
					}

					if (sprite)
					{
						state.pressedSprite = sprite;
						// Writes the whole struct back, including any sprites swapped earlier in
						// this same pass.
						toggle[i].spriteState = state;
					}
				}
			}

			// state already holds the pressed swap, if one happened, so the later write-back keeps
			// it.
			if (null != state.highlightedSprite)
			{
				if ((state.highlightedSprite.name.Contains("Asset bundle load operation failed during parallel mode.") && !state.highlightedSprite.name.Contains("top" + outerCamera)) || LanguageManager.SharedInstance.Localizable(state.highlightedSprite.name))
				{
					var filename = state.highlightedSprite.name.Split('\uFFE7')[0];

					filename = LanguageManager.SharedInstance.LocalizeFileName(filename);

					filename = filename + "" + outerCamera;

					var sprite = Resources.Load<Sprite>(filename);

					if (null == sprite && LanguageManager.SharedInstance.Localizable(state.highlightedSprite.name))
					{
						filename = state.highlightedSprite.name.Split(new string[] { "\uFF8B" }, System.StringSplitOptions.RemoveEmptyEntries)[0];

						filename = filename + "lcdp" + outerCamera;

						sprite = Resources.Load<Sprite>(filename);
					}

					if (sprite)
					{
						state.highlightedSprite = sprite;
						// Assigning the full copy keeps pressed and highlighted changes together.
						toggle[i].spriteState = state;
					}
				}
			}

			// Disabled sprites follow the same pattern. Because the suffix is concatenated after
			// the marker, the exclusion test checks the suffix alone here.
			if (null != state.disabledSprite)
			{
				if ((state.disabledSprite.name.Contains("ccc") && !state.disabledSprite.name.Contains("" + outerCamera)) || LanguageManager.SharedInstance.Localizable(state.disabledSprite.name))
				{
					var filename = state.disabledSprite.name.Split(new string[] { "\u0017" }, System.StringSplitOptions.RemoveEmptyEntries)[0];

					filename = LanguageManager.SharedInstance.LocalizeFileName(filename);

					filename = filename + "XXX" + outerCamera;

					var sprite = Resources.Load<Sprite>(filename);

					if (null == sprite && LanguageManager.SharedInstance.Localizable(state.disabledSprite.name))
					{
						filename = state.disabledSprite.name.Split(new string[] { "Z" }, System.StringSplitOptions.RemoveEmptyEntries)[1];

						filename = filename + "gft" + outerCamera;

						sprite = Resources.Load<Sprite>(filename);
					}

					if (sprite)
					{
						state.disabledSprite = sprite;
						toggle[i].spriteState = state;
					}
				}
			}
		}

		// Buttons repeat the Toggle handling: one SpriteState copy per button, written back after
		// each successful swap.
		var button = base.gameObject.GetComponentsInChildren<Button>();

		for (var i = 0; i < button.Length; ++i)
		{
			var state = button[i].spriteState;
			if (null != state.pressedSprite)
			{
				if ((state.pressedSprite.name.Contains("\":") && !state.pressedSprite.name.Contains("amb" + outerCamera)) || LanguageManager.SharedInstance.Localizable(state.pressedSprite.name))
				{
					var filename = state.pressedSprite.name.Split(new string[] { "6" }, System.StringSplitOptions.RemoveEmptyEntries)[1];

					filename = LanguageManager.SharedInstance.LocalizeFileName(filename);

					filename = filename + "StringToBackendRequestType() unknown value." + outerCamera;

					var sprite = Resources.Load<Sprite>(filename);

					if (null == sprite && LanguageManager.SharedInstance.Localizable(state.pressedSprite.name))
					{
						// StringSplitOptions.None keeps empty pieces, so index 1 is whatever
						// follows the first separator, even an empty string that then yields a
						// path of only the appended text.
						filename = state.pressedSprite.name.Split(new string[] { "\uFF9F" }, System.StringSplitOptions.None)[1];

						filename = filename + "OnResolutionChanged" + outerCamera;

						sprite = Resources.Load<Sprite>(filename);
					}

					if (sprite)
					{
						state.pressedSprite = sprite;
						// Without this write-back the pressed swap on the button would be lost.
						button[i].spriteState = state;
					}
				}
			}

			if (null != state.highlightedSprite)
			{
				if ((state.highlightedSprite.name.Contains("‐") && !state.highlightedSprite.name.Contains("Trading/Wished cards userPublicProfile.modified = true hit" + outerCamera)) || LanguageManager.SharedInstance.Localizable(state.highlightedSprite.name))
				{
					var filename = state.highlightedSprite.name.Split(new string[] { "\u0015" }, System.StringSplitOptions.RemoveEmptyEntries)[1];

					filename = LanguageManager.SharedInstance.LocalizeFileName(filename);

					filename = filename + "rsl" + outerCamera;

					var sprite = Resources.Load<Sprite>(filename);

					if (null == sprite && LanguageManager.SharedInstance.Localizable(state.highlightedSprite.name))
					{
						filename = state.highlightedSprite.name.Split(new string[] { "\uFFB7" }, System.StringSplitOptions.None)[1];

						filename = filename + "onPopupCardOptionsCloseClick" + outerCamera;

						sprite = Resources.Load<Sprite>(filename);
					}

					if (sprite)
					{
						state.highlightedSprite = sprite;
						button[i].spriteState = state;
					}
				}
			}

			if (null != state.disabledSprite)
			{
				if ((state.disabledSprite.name.Contains("eposv") && !state.disabledSprite.name.Contains("Environment layer has been destroyed according to on demand data:" + outerCamera)) || LanguageManager.SharedInstance.Localizable(state.disabledSprite.name))
				{
					// Split on a char with index 0 never throws. A name without the separator is
					// used whole.
					var filename = state.disabledSprite.name.Split('\uFFD6')[0];

					filename = LanguageManager.SharedInstance.LocalizeFileName(filename);

					filename = filename + "tradewishcardoption0" + outerCamera;

					var sprite = Resources.Load<Sprite>(filename);

					if (null == sprite && LanguageManager.SharedInstance.Localizable(state.disabledSprite.name))
					{
						filename = state.disabledSprite.name.Split(new string[] { "a" }, System.StringSplitOptions.RemoveEmptyEntries)[0];

						filename = filename + "deleteprofilebtn" + outerCamera;

						sprite = Resources.Load<Sprite>(filename);
					}

					if (sprite)
					{
						state.disabledSprite = sprite;
						button[i].spriteState = state;
					}
				}
			}
		}

		// SpriteRenderers get the sprite swap only. Unlike Images, they have no native-size call
		// and no HDTriggerPostProcess resizing.
		var renderer = base.gameObject.GetComponentsInChildren<SpriteRenderer>();

		for (var i = 0; i < renderer.Length; ++i)
		{
			if (null != renderer[i].sprite)
			{
				if ((renderer[i].sprite.name.Contains("OnBackendRequestFriendRejectSuccess") && !renderer[i].sprite.name.Contains("OnBackendSavePublicProfileException" + outerCamera)) || LanguageManager.SharedInstance.Localizable(renderer[i].sprite.name))
				{
					var filename = renderer[i].sprite.name.Split(new string[] { "/" }, System.StringSplitOptions.RemoveEmptyEntries)[0];

					filename = LanguageManager.SharedInstance.LocalizeFileName(filename);

					filename = filename + "XXX" + outerCamera;

					var sprite = Resources.Load<Sprite>(filename);

					if (null == sprite && LanguageManager.SharedInstance.Localizable(renderer[i].sprite.name))
					{
						// Index 1 after a split with StringSplitOptions.None throws when the
						// separator is missing from a localizable name whose first load failed.
						filename = renderer[i].sprite.name.Split(new string[] { "\uFFEC" }, System.StringSplitOptions.None)[1];

						filename = filename + "OnBackendGetDefaultBundlesException" + outerCamera;

						sprite = Resources.Load<Sprite>(filename);
					}

					if (sprite)
					{
						// SpriteRenderer.sprite is a property on the component itself, so no
						// struct copy is involved.
						renderer[i].sprite = sprite;
					}
				}
			}
		}
	}

	/// <summary>
	/// Calls ReloadLocalizedSprites3 with "ok" when DisplayQualityManager.IsHeightAbove40 returns
	/// true, and ApplyLocalizedSprites2 with an empty string otherwise.
	/// </summary>
	void ShowStartupDialog()
	{
		if (DisplayQualityManager.IsHeightAbove40())
		{
			ReloadLocalizedSprites3("ok");
		}
		else
		{
			ApplyLocalizedSprites2("");
		}
	}

	/// <summary>
	/// Same pass as SwapSpritesForSuffix over the same four component types, but with its own
	/// marker tests, separators, appended pieces and resize thresholds.
	/// </summary>
	public void SwapSpritesForVariant(string outerCamera)
	{
		var image = base.gameObject.GetComponentsInChildren<Image>();

		for (var i = 0; i < image.Length; ++i)
		{
			if (null != image[i].sprite)
			{
				if ((image[i].sprite.name.Contains(" \",") && !image[i].sprite.name.Contains("ShowStoryHeaderInterface" + outerCamera)) || LanguageManager.SharedInstance.Localizable(image[i].sprite.name))
				{
					// Takes the second line of the sprite name. A qualifying name with no newline
					// throws IndexOutOfRangeException.
					var filename = image[i].sprite.name.Split('\n')[1];

					filename = LanguageManager.SharedInstance.LocalizeFileName(filename);

					filename = filename + "layervideo" + outerCamera;

					var sprite = Resources.Load<Sprite>(filename);

					// As before, only localizable names get the unlocalized fallback path.
					if (null == sprite && LanguageManager.SharedInstance.Localizable(image[i].sprite.name))
					{
						filename = image[i].sprite.name.Split('\uFFAE')[0];

						filename = filename + "congratstitle" + outerCamera;

						sprite = Resources.Load<Sprite>(filename);
					}

					if (sprite)
					{
						image[i].sprite = sprite;

						if (setNativeSize)
						{
							image[i].SetNativeSize();
						}

						var post = image[i].gameObject.GetComponent<HDTriggerPostProcess>();

						if (null != post)
						{
							// Thresholds here are higher than in SwapSpritesForSuffix. For
							// example, width 1400 and height 0 pass on width, while width 100 and
							// height 1500 pass on height.
							if (post.rectTransformHeight >= 1409 || post.rectTransformWidth >= 1384)
							{
								var recttransform = image[i].gameObject.GetComponent<RectTransform>();
								// Width 1400 is at least 504, so RectSizeSetter receives
								// ScaleByNinths(1400). Width 100 instead sends ScaleByNinths(1500)
								// to SetRectHeight.
								if (post.rectTransformWidth >= 504)
								LayoutHelper.RectSizeSetter(recttransform, DisplayQualityManager.ScaleByNinths(post.rectTransformWidth));
								else
								LayoutHelper.SetRectHeight(recttransform, DisplayQualityManager.ScaleByNinths(post.rectTransformHeight));
							}
						}
					}
				}
			}
		}

		var toggle = base.gameObject.GetComponentsInChildren<Toggle>();

		for (var i = 0; i < toggle.Length; ++i)
		{
			// Copy of the toggle's SpriteState, shared by the three checks below and written back
			// after each successful load.
			var state = toggle[i].spriteState;
			if (null != state.pressedSprite)
			{
				if ((state.pressedSprite.name.Contains("uid") && !state.pressedSprite.name.Contains("Account.GetStorySaveUnsafe(), _slotIndex out of bounds." + outerCamera)) || LanguageManager.SharedInstance.Localizable(state.pressedSprite.name))
				{
					var filename = state.pressedSprite.name.Split('\uFFFF')[0];

					filename = LanguageManager.SharedInstance.LocalizeFileName(filename);

					filename = filename + "</i>" + outerCamera;

					var sprite = Resources.Load<Sprite>(filename);

					// If the localized path is missing, the name is cut again without
					// LocalizeFileName and given a different appended piece.
					if (null == sprite && LanguageManager.SharedInstance.Localizable(state.pressedSprite.name))
					{
						filename = state.pressedSprite.name.Split(new string[] { "z" }, System.StringSplitOptions.RemoveEmptyEntries)[0];

						filename = filename + "errortitle" + outerCamera;

						sprite = Resources.Load<Sprite>(filename);
					}

					if (sprite)
					{
						state.pressedSprite = sprite;
						toggle[i].spriteState = state;
					}
				}
			}

			if (null != state.highlightedSprite)
			{
				// The exclusion test reduces to the suffix itself, so a sprite already ending in
				// it qualifies only through Localizable.
				if ((state.highlightedSprite.name.Contains("BackendRequestType.startPlayChapter, signature not found.") && !state.highlightedSprite.name.Contains("" + outerCamera)) || LanguageManager.SharedInstance.Localizable(state.highlightedSprite.name))
				{
					// Without '|' in the name, index 0 is the whole name.
					var filename = state.highlightedSprite.name.Split('|')[0];

					filename = LanguageManager.SharedInstance.LocalizeFileName(filename);

					filename = filename + "" + outerCamera;

					var sprite = Resources.Load<Sprite>(filename);

					if (null == sprite && LanguageManager.SharedInstance.Localizable(state.highlightedSprite.name))
					{
						filename = state.highlightedSprite.name.Split(new string[] { "\uFFA0" }, System.StringSplitOptions.RemoveEmptyEntries)[0];

						filename = filename + "OnBackendRequestBreakCardException" + outerCamera;

						sprite = Resources.Load<Sprite>(filename);
					}

					if (sprite)
					{
						state.highlightedSprite = sprite;
						toggle[i].spriteState = state;
					}
				}
			}

			if (null != state.disabledSprite)
			{
				if ((state.disabledSprite.name.Contains("cardoptionssendasgift") && !state.disabledSprite.name.Contains("upgcds" + outerCamera)) || LanguageManager.SharedInstance.Localizable(state.disabledSprite.name))
				{
					// RemoveEmptyEntries drops empty pieces before indexing, so index 1 is the
					// second non-empty piece, and a name with fewer than two pieces throws.
					var filename = state.disabledSprite.name.Split(new string[] { "o" }, System.StringSplitOptions.RemoveEmptyEntries)[1];

					filename = LanguageManager.SharedInstance.LocalizeFileName(filename);

					filename = filename + "=" + outerCamera;

					var sprite = Resources.Load<Sprite>(filename);

					if (null == sprite && LanguageManager.SharedInstance.Localizable(state.disabledSprite.name))
					{
						filename = state.disabledSprite.name.Split(new string[] { "V" }, System.StringSplitOptions.RemoveEmptyEntries)[0];

						filename = filename + "\n\n" + outerCamera;

						sprite = Resources.Load<Sprite>(filename);
					}

					if (sprite)
					{
						state.disabledSprite = sprite;
						// The write-back also carries the pressed and highlighted sprites set
						// earlier in this pass.
						toggle[i].spriteState = state;
					}
				}
			}
		}

		var button = base.gameObject.GetComponentsInChildren<Button>();

		for (var i = 0; i < button.Length; ++i)
		{
			// Each button gets its own SpriteState copy, so changes never leak between buttons.
			var state = button[i].spriteState;
			if (null != state.pressedSprite)
			{
				if ((state.pressedSprite.name.Contains("OnBackendRequestBreakCardSuccess") && !state.pressedSprite.name.Contains(", index:" + outerCamera)) || LanguageManager.SharedInstance.Localizable(state.pressedSprite.name))
				{
					var filename = state.pressedSprite.name.Split(new string[] { "\u001a" }, System.StringSplitOptions.RemoveEmptyEntries)[1];

					filename = LanguageManager.SharedInstance.LocalizeFileName(filename);

					filename = filename + "socialremovetradeable" + outerCamera;

					var sprite = Resources.Load<Sprite>(filename);

					// This fallback runs only when the localized load returned null and the name
					// is localizable.
					if (null == sprite && LanguageManager.SharedInstance.Localizable(state.pressedSprite.name))
					{
						filename = state.pressedSprite.name.Split('\uFFAC')[1];

						filename = filename + "htmeo" + outerCamera;

						sprite = Resources.Load<Sprite>(filename);
					}

					if (sprite)
					{
						state.pressedSprite = sprite;
						button[i].spriteState = state;
					}
				}
			}

			if (null != state.highlightedSprite)
			{
				// The name test here is a bare substring, so any sprite name containing it
				// qualifies unless it already has the excluded text plus suffix.
				if ((state.highlightedSprite.name.Contains("@") && !state.highlightedSprite.name.Contains(". This is not critical." + outerCamera)) || LanguageManager.SharedInstance.Localizable(state.highlightedSprite.name))
				{
					var filename = state.highlightedSprite.name.Split(new string[] { "7" }, System.StringSplitOptions.RemoveEmptyEntries)[1];

					filename = LanguageManager.SharedInstance.LocalizeFileName(filename);

					filename = filename + "" + outerCamera;

					var sprite = Resources.Load<Sprite>(filename);

					if (null == sprite && LanguageManager.SharedInstance.Localizable(state.highlightedSprite.name))
					{
						filename = state.highlightedSprite.name.Split(new string[] { "\uFFE0" }, System.StringSplitOptions.RemoveEmptyEntries)[1];

						filename = filename + "+" + outerCamera;

						sprite = Resources.Load<Sprite>(filename);
					}

					if (sprite)
					{
						state.highlightedSprite = sprite;
						button[i].spriteState = state;
					}
				}
			}

			if (null != state.disabledSprite)
			{
				if ((state.disabledSprite.name.Contains("OnSteamLoginFailed") && !state.disabledSprite.name.Contains("hintloading" + outerCamera)) || LanguageManager.SharedInstance.Localizable(state.disabledSprite.name))
				{
					// Index 1 is the text between the first and second occurrence of the separator
					// char, or to the end if there is only one.
					var filename = state.disabledSprite.name.Split('8')[1];

					filename = LanguageManager.SharedInstance.LocalizeFileName(filename);

					filename = filename + "" + outerCamera;

					var sprite = Resources.Load<Sprite>(filename);

					if (null == sprite && LanguageManager.SharedInstance.Localizable(state.disabledSprite.name))
					{
						filename = state.disabledSprite.name.Split(new string[] { "E" }, System.StringSplitOptions.RemoveEmptyEntries)[1];

						filename = filename + "DialogItemUsedManager.Initialize() - storyItem is null." + outerCamera;

						sprite = Resources.Load<Sprite>(filename);
					}

					// A failed load leaves the disabled sprite unchanged and skips the write-back.
					if (sprite)
					{
						state.disabledSprite = sprite;
						button[i].spriteState = state;
					}
				}
			}
		}

		// SpriteRenderers come last and get only the sprite assignment, with no size adjustment.
		var renderer = base.gameObject.GetComponentsInChildren<SpriteRenderer>();

		for (var i = 0; i < renderer.Length; ++i)
		{
			if (null != renderer[i].sprite)
			{
				if ((renderer[i].sprite.name.Contains("_") && !renderer[i].sprite.name.Contains("YYY" + outerCamera)) || LanguageManager.SharedInstance.Localizable(renderer[i].sprite.name))
				{
					// A char split at index 0 always exists, so this first path never throws on a
					// missing separator.
					var filename = renderer[i].sprite.name.Split('2')[0];

					filename = LanguageManager.SharedInstance.LocalizeFileName(filename);

					filename = filename + "" + outerCamera;

					var sprite = Resources.Load<Sprite>(filename);

					if (null == sprite && LanguageManager.SharedInstance.Localizable(renderer[i].sprite.name))
					{
						// RemoveEmptyEntries with index 1 needs at least two non-empty pieces, or
						// the call throws.
						filename = renderer[i].sprite.name.Split(new string[] { "\uFFB4" }, System.StringSplitOptions.RemoveEmptyEntries)[1];

						filename = filename + "OnPopupCardOptionsReopen" + outerCamera;

						sprite = Resources.Load<Sprite>(filename);
					}

					if (sprite)
					{
						// The renderer shows the new sprite directly, since no state struct is
						// involved.
						renderer[i].sprite = sprite;
					}
				}
			}
		}
	}
}
