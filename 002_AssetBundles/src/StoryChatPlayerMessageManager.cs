/*
 * Fills a player chat bubble from one sheet row. The title comes from the second text, with the
 * fifth text added when timestamps are on. The body comes from the first text, the icon from an
 * asset named by the third text, and an optional image named by the fourth text takes the body's
 * place. Initialize does all setup and OnDestroy releases the icon sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class StoryChatPlayerMessageManager : MonoBehaviour
{
    public TextMeshProUGUI title;
    public TextMeshProUGUI body;
    public Image icon;
	public Image bubble;

	public VerticalLayoutGroup bubbleVerticalLayout;
	public Image img;
	public RectOffset imgPaddingForBubbleVerticalLayout;

    public void Initialize(RewardSheetLoader sheet, StoryChatMessage message, SaveStateSync saveState)
    {
        if(message.ShowNames)
        {
            string title_final = StoryVariables.ResolvePercentTokens(sheet.SecondText);
            
                if(message.ShowTimestamps)
                {
                    // Gives "title, fifth text", and only when names are shown.
                    title_final += ", " + sheet.FifthText;
                }

            title.text = title_final;
            title.SetText(title_final, true);
        }
        else
        {
            title.gameObject.SetActive(false);
        }

        body.text = StoryVariables.ResolvePercentTokens(sheet.FirstText);
        body.SetText(StoryVariables.ResolvePercentTokens(sheet.FirstText), true);
        
        // The third text is an alias resolved against save data before loading, and if no asset is
        // found the icon is hidden.
        AssetStoryItem asi = AssetQueries.LoadStoryItem(saveState.Data.ResolveAlias(sheet.ThirdText));
        if(null != asi)
        {
            icon.sprite = asi.sprite;
            icon.SetNativeSize();
        }
        else
        {
            icon.gameObject.SetActive(false);
        }

			// Any exception here is logged and swallowed, so the title, body and icon already set
			// stay as they are.
			try {
				// If the fourth text is empty or img is unassigned, the image keeps its prefab
				// state.
				if(sheet.FourthText.Length > 0 && null != img)
				{
					asi = AssetQueries.LoadStoryItem(saveState.Data.ResolveAlias(sheet.FourthText));
					if(null != asi)
					{
						if(null != bubbleVerticalLayout)
						{
							// Copies the values into the layout's own padding, field by field.
							bubbleVerticalLayout.padding.left 	= imgPaddingForBubbleVerticalLayout.left;
							bubbleVerticalLayout.padding.right 	= imgPaddingForBubbleVerticalLayout.right;
							bubbleVerticalLayout.padding.top 	= imgPaddingForBubbleVerticalLayout.top;
							bubbleVerticalLayout.padding.bottom = imgPaddingForBubbleVerticalLayout.bottom;
						}
						img.gameObject.SetActive(true);
						img.sprite = asi.sprite;
						img.SetNativeSize();
						// The image replaces the text, so the body is hidden.
						body.gameObject.SetActive(false);
					}
					else
					{
						img.gameObject.SetActive(false);
					}
				}
			} catch (Exception e) {
				AppUtilities.LogExceptionWithPrefix(e);
			}
    }
    void OnDestroy()
    {
        icon.sprite = null;
    }
    void Awake()
    {
    
    }
    void Start()
    {

    }
}
