/*
 * Fills a non-player chat message from one sheet row. The title comes from the second text, with
 * the fifth appended when timestamps show. The body comes from the first text, the icon from the
 * third, and an optional picture from the fourth. Asset names pass through the save data's alias
 * resolution before loading, and a missing asset hides its image object.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StoryChatNonPlayerMessageManager : MonoBehaviour
{
	public TextMeshProUGUI title;
	public TextMeshProUGUI body;
	public Image icon;
	public Image bubble;
	public VerticalLayoutGroup bubbleVerticalLayout;
	public Image img;
	public RectOffset imgPaddingForBubbleVerticalLayout;
	private void OnDestroy()
	{
		icon.sprite = null;
	}
	public void Initialize(RewardSheetLoader sheet, StoryChatMessage chatMessage, SaveStateSync saveState)
	{
		AssetStoryItem storyItem;
		if (chatMessage.ShowNames)
		{
			string text = StoryVariables.ResolvePercentTokens(sheet.SecondText);
			if (chatMessage.ShowTimestamps)
			{
				// For example, "A" and "B" become "A, B".
				text = text + ", " + sheet.FifthText;
			}
			title.text = text;
			title.SetText(text);
		}
		else
		{
			title.gameObject.SetActive(value: false);
		}
		body.text = StoryVariables.ResolvePercentTokens(sheet.FirstText);
		body.SetText(StoryVariables.ResolvePercentTokens(sheet.FirstText));
		storyItem = AssetQueries.LoadStoryItem(saveState.Data.ResolveAlias(sheet.ThirdText));
		if (storyItem != null)
		{
			icon.sprite = storyItem.sprite;
			icon.SetNativeSize();
		}
		else
		{
			icon.gameObject.SetActive(value: false);
		}
		// Errors in the picture step are logged, not thrown, so the title, body and icon already
		// set stay shown.
		try
		{
			// An empty fourth text or no assigned img ends here with the body text visible.
			if (sheet.FourthText.Length <= 0 || !(img != null))
			{
				return;
			}
			// A loaded picture replaces the body text, and the layout takes the image padding.
			storyItem = AssetQueries.LoadStoryItem(saveState.Data.ResolveAlias(sheet.FourthText));
			if (storyItem != null)
			{
				if (bubbleVerticalLayout != null)
				{
					bubbleVerticalLayout.padding.left = imgPaddingForBubbleVerticalLayout.left;
					bubbleVerticalLayout.padding.right = imgPaddingForBubbleVerticalLayout.right;
					bubbleVerticalLayout.padding.top = imgPaddingForBubbleVerticalLayout.top;
					bubbleVerticalLayout.padding.bottom = imgPaddingForBubbleVerticalLayout.bottom;
				}
				img.gameObject.SetActive(value: true);
				img.sprite = storyItem.sprite;
				img.SetNativeSize();
				body.gameObject.SetActive(value: false);
			}
			else
			{
				img.gameObject.SetActive(value: false);
			}
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
		}
	}
}
