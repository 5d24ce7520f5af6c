/*
 * Limits the width of a TextMeshPro name label to one of two widths, depending on whether an icon
 * is shown, and can cut overflowing text and append a suffix. A configure call must come before
 * Start, because Start reads the label, string and flags it stores. Start sets the text, forces a
 * layout rebuild to measure the text's natural width and keeps that measurement. It then shrinks
 * the rect to the limit if the text is wider, optionally truncates, and switches off the layout
 * components that drive the size. The clamp methods later restore the kept width and apply the
 * limit again for a new icon state.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ContentFlexibleText : MonoBehaviour
{
	/// <summary>
	/// Width limit applied when no icon is shown beside the name.
	/// </summary>
	public float maxNameWidthDefault = 205f;

	/// <summary>
	/// Tighter limit used when the icon is active, 30 less than the default.
	/// </summary>
	public float maxNameWidthOnActiveIcon = 175f;

	/// <summary>
	/// Natural width measured once in Start after the forced rebuild; the clamp methods restore it
	/// before clamping again, and it stays zero until Start has run.
	/// </summary>
	private float friendNameContentWidth;

	private TextMeshProUGUI friendName;

	private string firendNameString;

	private bool isFriendHasActiveIcon;

	private bool isNeedToAddThreeDots;

	private void Start()
	{
		friendName.SetText(firendNameString, true);
		RectTransform nameRect = friendName.GetComponent<RectTransform>();
		// Makes the layout group and size fitter resize the rect for the new text right away, so
		// the width read next is the text's natural width.
		LayoutRebuilder.ForceRebuildLayoutImmediate(nameRect);
		friendNameContentWidth = nameRect.rect.width;
		// Example: a natural width of 190 with an icon exceeds 175 and is shrunk; without an icon
		// it is under 205 and left as it is.
		if (isFriendHasActiveIcon)
		{
			if (friendNameContentWidth > maxNameWidthOnActiveIcon)
			{
				LayoutHelper.RectSizeSetter(friendName.GetComponent<RectTransform>(), maxNameWidthOnActiveIcon);
				if (isNeedToAddThreeDots)
				{
					// Truncation runs after the shrink so TextMeshPro measures overflow against
					// the narrower rect.
					AddThreePointsAtTheEndOfVisibleText(friendName);
				}
			}
		}
		else if (friendNameContentWidth > maxNameWidthDefault)
		{
			LayoutHelper.RectSizeSetter(friendName.GetComponent<RectTransform>(), maxNameWidthDefault);
			if (isNeedToAddThreeDots)
			{
				AddThreePointsAtTheEndOfVisibleText(friendName);
			}
		}
		// Switched off so these components stop resizing the rect and do not undo the width set
		// above.
		friendName.GetComponent<HorizontalLayoutGroup>().enabled = false;
		friendName.GetComponent<ContentSizeFitter>().enabled = false;
	}

	/// <summary>
	/// Only stores the label and flags; nothing is measured or resized until Start runs.
	/// </summary>
	public void ConfigureLabel(TextMeshProUGUI friendNameTmp, string friendName, bool isIconActive, bool needToAddThreeDots = false)
	{
		this.friendName = friendNameTmp;
		firendNameString = friendName;
		isFriendHasActiveIcon = isIconActive;
		isNeedToAddThreeDots = needToAddThreeDots;
	}

	public void ApplyWidthClamp(bool hasActiveIcon)
	{
		// Restores the measured width first so a label shrunk for an icon can grow again: a
		// natural 190 clamped to 175, then called with false, goes back to 190, which is under 205
		// and stays.
		LayoutHelper.RectSizeSetter(friendName.GetComponent<RectTransform>(), friendNameContentWidth);
		if (hasActiveIcon)
		{
			if (friendName.GetComponent<RectTransform>().rect.width > maxNameWidthOnActiveIcon)
			{
				LayoutHelper.RectSizeSetter(friendName.GetComponent<RectTransform>(), maxNameWidthOnActiveIcon);
				return;
			}
		}
		else if (friendName.GetComponent<RectTransform>().rect.width > maxNameWidthDefault)
		{
			LayoutHelper.RectSizeSetter(friendName.GetComponent<RectTransform>(), maxNameWidthDefault);
		}
	}

	/// <summary>
	/// Stores the same four values as ConfigureLabel; the displayed text only changes when Start
	/// runs.
	/// </summary>
	public void SetText(TextMeshProUGUI friendNameTmp, string friendName, bool isIconActive, bool needToAddThreeDots = false)
	{
		this.friendName = friendNameTmp;
		firendNameString = friendName;
		isFriendHasActiveIcon = isIconActive;
		isNeedToAddThreeDots = needToAddThreeDots;
	}

	public void ResizeTextRect(bool hasActiveIcon)
	{
		// Same reset-then-clamp as ApplyWidthClamp.
		LayoutHelper.RectSizeSetter(friendName.GetComponent<RectTransform>(), friendNameContentWidth);
		if (hasActiveIcon)
		{
			if (friendName.GetComponent<RectTransform>().rect.width > maxNameWidthOnActiveIcon)
			{
				LayoutHelper.RectSizeSetter(friendName.GetComponent<RectTransform>(), maxNameWidthOnActiveIcon);
				return;
			}
		}
		else if (friendName.GetComponent<RectTransform>().rect.width > maxNameWidthDefault)
		{
			LayoutHelper.RectSizeSetter(friendName.GetComponent<RectTransform>(), maxNameWidthDefault);
		}
	}

	public static void AddThreePointsAtTheEndOfVisibleText(TextMeshProUGUI text)
	{
		// Rebuilds textInfo so characterCount matches the current text and rect before the
		// comparison below.
		text.ForceMeshUpdate();
		if (text.text.Length <= 0 || text.textInfo == null)
		{
			return;
		}
		int characterCount = text.textInfo.characterCount;
		string trimmedText = text.text;
		int length = text.text.Length;
		string suffix = "...";
		// A string longer than the rendered character count is treated as cut off by the rect;
		// otherwise the text is left unchanged.
		if (length > characterCount)
		{
			// Example: length 30, characterCount 20, suffix length 3, so Remove(17) keeps indices
			// 0 to 16, leaving room for the suffix within the 20 shown characters.
			trimmedText = trimmedText.Remove(characterCount - suffix.Length);
			// Starting at i = 4, checks index characterCount - i, which is the last kept
			// character, and keeps stepping back, dropping trailing punctuation and whitespace so
			// the suffix never follows a space or comma.
			for (int i = suffix.Length + 1; char.IsPunctuation(trimmedText[characterCount - i]) || char.IsWhiteSpace(trimmedText[characterCount - i]); i++)
			{
				trimmedText = trimmedText.Remove(characterCount - i);
			}
			trimmedText += suffix;
			text.text = trimmedText;
			text.SetText(trimmedText, true);
		}
	}

	public void ConfigureLabelVariantB(TextMeshProUGUI friendNameTmp, string friendName, bool isIconActive, bool needToAddThreeDots = false)
	{
		this.friendName = friendNameTmp;
		firendNameString = friendName;
		isFriendHasActiveIcon = isIconActive;
		isNeedToAddThreeDots = needToAddThreeDots;
	}

	/// <summary>
	/// Same reset-then-clamp as ApplyWidthClamp.
	/// </summary>
	public void ApplyWidthClampAlt(bool hasActiveIcon)
	{
		LayoutHelper.RectSizeSetter(friendName.GetComponent<RectTransform>(), friendNameContentWidth);
		if (hasActiveIcon)
		{
			if (friendName.GetComponent<RectTransform>().rect.width > maxNameWidthOnActiveIcon)
			{
				LayoutHelper.RectSizeSetter(friendName.GetComponent<RectTransform>(), maxNameWidthOnActiveIcon);
				return;
			}
		}
		else if (friendName.GetComponent<RectTransform>().rect.width > maxNameWidthDefault)
		{
			LayoutHelper.RectSizeSetter(friendName.GetComponent<RectTransform>(), maxNameWidthDefault);
		}
	}

	/// <summary>
	/// Follows the AddThreePointsAtTheEndOfVisibleText steps with its own suffix and
	/// ForceMeshUpdate arguments, and also returns early for one-character text.
	/// </summary>
	public static void TrimAndAppendSuffix(TextMeshProUGUI friendName)
	{
		friendName.ForceMeshUpdate(false, true);
		if (friendName.text.Length <= 1 || friendName.textInfo == null)
		{
			return;
		}
		int characterCount = friendName.textInfo.characterCount;
		string text = friendName.text;
		int length = friendName.text.Length;
		string suffix = "assetbundleprofilepack";
		if (length > characterCount)
		{
			// The cut point moves left by the suffix length, so a longer suffix keeps fewer of the
			// original characters.
			text = text.Remove(characterCount - suffix.Length);
			for (int i = suffix.Length + 1; char.IsPunctuation(text[characterCount - i]) || char.IsWhiteSpace(text[characterCount - i]); i++)
			{
				text = text.Remove(characterCount - i);
			}
			text += suffix;
			friendName.text = text;
			friendName.SetText(text, false);
		}
	}

	/// <summary>
	/// Same trim-and-append steps; only the ForceMeshUpdate arguments and suffix differ.
	/// </summary>
	public static void TrimAndAppendSuffixLong(TextMeshProUGUI friendName)
	{
		friendName.ForceMeshUpdate(true, true);
		if (friendName.text.Length <= 0 || friendName.textInfo == null)
		{
			return;
		}
		int characterCount = friendName.textInfo.characterCount;
		string text = friendName.text;
		int length = friendName.text.Length;
		string suffix = "SocialStatsUserPublicProfile.modified = false, OnFriendsCurrencyPopupCollect()";
		if (length > characterCount)
		{
			text = text.Remove(characterCount - suffix.Length);
			for (int i = suffix.Length + 1; char.IsPunctuation(text[characterCount - i]) || char.IsWhiteSpace(text[characterCount - i]); i++)
			{
				text = text.Remove(characterCount - i);
			}
			text += suffix;
			friendName.text = text;
			friendName.SetText(text, true);
		}
	}

	/// <summary>
	/// Same trim-and-append steps; only the ForceMeshUpdate arguments and suffix differ.
	/// </summary>
	public static void TrimAndAppendSuffixAlt(TextMeshProUGUI friendName)
	{
		friendName.ForceMeshUpdate(true, false);
		if (friendName.text.Length <= 0 || friendName.textInfo == null)
		{
			return;
		}
		int characterCount = friendName.textInfo.characterCount;
		string text = friendName.text;
		int length = friendName.text.Length;
		string suffix = "PurchaseManagerUnity.RestorePurchases(). Not initialized.";
		if (length > characterCount)
		{
			text = text.Remove(characterCount - suffix.Length);
			for (int i = suffix.Length + 1; char.IsPunctuation(text[characterCount - i]) || char.IsWhiteSpace(text[characterCount - i]); i++)
			{
				text = text.Remove(characterCount - i);
			}
			text += suffix;
			friendName.text = text;
			friendName.SetText(text, true);
		}
	}

	/// <summary>
	/// Same trim-and-append steps; only the ForceMeshUpdate arguments and suffix differ.
	/// </summary>
	public static void TrimAndAppendSuffixWide(TextMeshProUGUI friendName)
	{
		friendName.ForceMeshUpdate(false, true);
		if (friendName.text.Length <= 0 || friendName.textInfo == null)
		{
			return;
		}
		int characterCount = friendName.textInfo.characterCount;
		string text = friendName.text;
		int length = friendName.text.Length;
		string suffix = "Romance Club (Windows ";
		if (length > characterCount)
		{
			text = text.Remove(characterCount - suffix.Length);
			for (int i = suffix.Length + 1; char.IsPunctuation(text[characterCount - i]) || char.IsWhiteSpace(text[characterCount - i]); i++)
			{
				text = text.Remove(characterCount - i);
			}
			text += suffix;
			friendName.text = text;
			friendName.SetText(text, true);
		}
	}

	/// <summary>
	/// Stores the same four values as ConfigureLabel.
	/// </summary>
	public void ConfigureLabelVariantC(TextMeshProUGUI friendNameTmp, string friendName, bool isIconActive, bool needToAddThreeDots = false)
	{
		this.friendName = friendNameTmp;
		firendNameString = friendName;
		isFriendHasActiveIcon = isIconActive;
		isNeedToAddThreeDots = needToAddThreeDots;
	}

	/// <summary>
	/// Same reset-then-clamp as ApplyWidthClamp.
	/// </summary>
	public void ApplyWidthClampVariant(bool hasActiveIcon)
	{
		LayoutHelper.RectSizeSetter(friendName.GetComponent<RectTransform>(), friendNameContentWidth);
		if (hasActiveIcon)
		{
			if (friendName.GetComponent<RectTransform>().rect.width > maxNameWidthOnActiveIcon)
			{
				LayoutHelper.RectSizeSetter(friendName.GetComponent<RectTransform>(), maxNameWidthOnActiveIcon);
				return;
			}
		}
		else if (friendName.GetComponent<RectTransform>().rect.width > maxNameWidthDefault)
		{
			LayoutHelper.RectSizeSetter(friendName.GetComponent<RectTransform>(), maxNameWidthDefault);
		}
	}
}
