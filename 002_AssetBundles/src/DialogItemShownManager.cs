/*
 * Fills a dialog that shows a story item by resolving its id, loading the item's sprite and a
 * localized title, and dispatching an event when its button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class DialogItemShownManager : MonoBehaviour
{
	public TextMeshProUGUI textTitle;
	public TextMeshProUGUI textAction;
	public TextMeshProUGUI textItem;

	public Image imageItem;

	public void OnButtonClick()
	{
		EventDispatcher.Instance.Dispatch("OnCollectableDialogShown", 0f);
	}

	public void Initialize(PopupCommand id, int index)
	{
		string additional = id.Id6;
		
		// Aliases are resolved only when the active story's material version is 2 or higher; below
		// that the raw Id6 is used.
		if (Account.Current.GetActiveStory2(-1).Data.GetMaterialVersion() >= 2)
			additional = Account.Current.GetActiveStory2(-1).Data.ResolveAlias(id.Id6);

		AssetStoryItem storyItem = AssetQueries.LoadStoryItem(additional);
		if(null == storyItem)
		{
			AppUtilities.DiscardNoticeJ("DialogItemShownManager.Initialize() - storyItem is null.");
			// When the item is missing, the texts and image stay unchanged.
			return;
		}

		// The string key comes from index, so index 3 reads "itemstitle3" in the selected
		// language.
		textItem.SetText(AssetQueries.GetString(storyItem.id, "itemstitle" + index.ToString(), LanguageManager.SharedInstance.GetSelectedLanguage()), true);
		imageItem.sprite = storyItem.sprite;
		imageItem.SetNativeSize();
	}

	private void Start()
	{
	}

	private void OnDestroy()
	{
		imageItem.sprite = null;
	}
}
