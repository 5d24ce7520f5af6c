/*
 * Shows a story item's sprite at native size. When enabled, it also makes this object's own Image
 * transparent and hides the first object in its hierarchy whose name contains "flash", using a
 * list that a recursive walk fills once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StoryItemManager : MonoBehaviour
{
	public Image itemImage;

	private List<GameObject> objectsInChildren = new List<GameObject>();

	public void Initialize(AssetStoryItem model, bool enabled = false)
	{
		// A null model is only logged, and the image keeps its previous sprite.
		if (null == model)
		{
			AppUtilities.DiscardNoticeJ("StoryItemManager.Initialize() - _item is null.");
			return;
		}
		itemImage.sprite = model.sprite;
		itemImage.SetNativeSize();
		if (enabled)
		{
			base.gameObject.GetComponent<Image>().color = new Color32(255, 255, 255, 0);
			try
			{
				// The list is cached, so children added after the first walk are never checked.
				if (objectsInChildren.Count == 0)
				{
					FindAllObjectsInChildren(base.gameObject);
				}
				for (int objectIndex = 0; objectIndex < objectsInChildren.Count; objectIndex++)
				{
					if (objectsInChildren[objectIndex].name.ToLowerInvariant().Contains("flash"))
					{
						objectsInChildren[objectIndex].SetActive(false);
						break;
					}
				}
			}
			catch (Exception ex)
			{
				AppUtilities.LogExceptionWithPrefix(ex);
			}
		}
	}

	/// <summary>
	/// Depth-first walk that adds go before its descendants. Calling it again appends duplicates.
	/// </summary>
	public void FindAllObjectsInChildren(GameObject go)
	{
		if (!(go != null))
		{
			return;
		}
		objectsInChildren.Add(go);
		for (int childIndex = 0; childIndex < go.transform.childCount; childIndex++)
		{
			FindAllObjectsInChildren(go.transform.GetChild(childIndex).gameObject);
		}
	}
}
