/*
 * Shows one thumbnail in a grid of selectable content (icons, characters or stories) and keeps its
 * selected border in step with the favourites and avatar icon stored in LobbyData. SetContent
 * marks the item as selected from the stored data and measures a row height that all items share.
 * From the fourth frame after its first Update, the item hides its button whenever it lies outside
 * the vertical band passed in. OnItemSelect toggles the item and writes the change back to
 * LobbyData, clearing sibling items when needed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ContentGridItem : MonoBehaviour
{
	public void SetContent(LobbyData lobbyData, Sprite sprite, AssetCategory category, Vector2 visibleBounds)
	{
		this.visibleBounds = visibleBounds;
		this.lobbyData = lobbyData;
		this.contentName = sprite.name;
		this.imageThumb.sprite = sprite;
		this.category = category;
		// An item is preselected when it matches the stored avatar icon or appears in the
		// character or story favourites for its category.
		if (this.category == AssetCategory.Icon && this.contentName == this.lobbyData.GetDecodedAvatarIcon())
		{
			this.selectedBorder.SetActive(true);
			this.isSelected = true;
		}
		if (this.category == AssetCategory.Char && this.lobbyData.GetFavoriteCharacterList().Contains(this.contentName))
		{
			this.selectedBorder.SetActive(true);
			this.isSelected = true;
		}
		if (this.category == AssetCategory.Story && this.lobbyData.GetFavoriteStories().Contains(this.contentName))
		{
			this.selectedBorder.SetActive(true);
			this.isSelected = true;
		}
		// Runs only on the first item, because the height is static and is measured just once.
		this.MeasureItemHeight();
	}

	private void Update()
	{
		// The first Update records a start frame. Visibility is not checked until four frames
		// later.
		if (this.startFrame == 0)
		{
			this.startFrame = Time.frameCount;
		}
		if (Time.frameCount - this.startFrame >= 4)
		{
			bool isVisible = this.IsInVisibleBounds();
			this.gridButton.gameObject.SetActive(isVisible);
		}
	}

	public void ResetItem()
	{
		this.isSelected = false;
		this.selectedBorder.SetActive(false);
	}

	private void MeasureItemHeight()
	{
		if (ContentGridItem.itemHeight != 0f)
		{
			return;
		}
		Vector3[] corners = new Vector3[4];
		((RectTransform)base.transform).GetWorldCorners(corners);
		Vector3 bottomLeft = corners[0];
		// Corners come in the order bottom-left, top-left, top-right, bottom-right, so index 1
		// minus index 0 gives the world-space height.
		ContentGridItem.itemHeight = corners[1].y - bottomLeft.y;
	}

	private bool IsInVisibleBounds()
	{
		float upperY = this.visibleBounds.x;
		float lowerY = this.visibleBounds.y;
		// The margin of one item height keeps partly visible rows shown. With upper 500, lower
		// 100, height 50 and y 540: 490 < 500 and 590 > 100, so the item is visible.
		bool belowUpperBound = base.transform.position.y - ContentGridItem.itemHeight < upperY;
		bool aboveLowerBound = base.transform.position.y + ContentGridItem.itemHeight > lowerY;
		return belowUpperBound && aboveLowerBound;
	}

	private void TrimSelection(List<string> selection, int maxCount)
	{
		// Trims only when the list is exactly one over the limit, which is what one Add does. The
		// oldest entry, at index 0, is dropped and the sibling showing that entry is cleared.
		if (selection.Count == maxCount + 1)
		{
			foreach (object obj in base.transform.parent.transform)
			{
				Transform transform = (Transform)obj;
				if (transform.GetComponent<ContentGridItem>().imageThumb.sprite.name == selection[0])
				{
					transform.GetComponent<ContentGridItem>().ResetItem();
				}
			}
			selection.RemoveAt(0);
		}
	}

	public void OnItemSelect()
	{
		// Checks the border's state rather than isSelected. A selected Icon has no branch here, so
		// clicking it again leaves it selected.
		if (this.selectedBorder.activeSelf)
		{
			if (this.category == AssetCategory.Char)
			{
				List<string> favoriteCharacters = this.lobbyData.GetFavoriteCharacterList();
				favoriteCharacters.Remove(this.contentName);
				this.lobbyData.UpdateFavoriteCharacters(favoriteCharacters);
				this.selectedBorder.SetActive(false);
				this.isSelected = false;
			}
			if (this.category == AssetCategory.Story)
			{
				List<string> favoriteStories = this.lobbyData.GetFavoriteStories();
				favoriteStories.Remove(this.contentName);
				this.lobbyData.SetFavoriteStories(favoriteStories);
				this.selectedBorder.SetActive(false);
				this.isSelected = false;
			}
		}
		else
		{
			if (this.category == AssetCategory.Icon)
			{
				// Only one icon may be chosen, so the borders of all siblings, this item included,
				// are hidden first.
				if (base.transform.parent.transform.GetEnumerator() is IEnumerator enumerator)
				{
					while (enumerator.MoveNext())
					{
						((Transform)enumerator.Current).GetComponent<ContentGridItem>().selectedBorder.SetActive(false);
					}
				}
				this.lobbyData.SetAvatarIcon2(this.contentName);
			}
			if (this.category == AssetCategory.Char)
			{
				List<string> favoriteCharacters = this.lobbyData.GetFavoriteCharacterList();
				favoriteCharacters.Add(this.contentName);
				// With 18 favourites stored, adding a 19th gives a count of 19 = 18 + 1. The first
				// favourite is then removed.
				int maxCount = 18;
				this.TrimSelection(favoriteCharacters, maxCount);
				this.lobbyData.UpdateFavoriteCharacters(favoriteCharacters);
			}
			if (this.category == AssetCategory.Story)
			{
				List<string> favoriteStories = this.lobbyData.GetFavoriteStories();
				favoriteStories.Add(this.contentName);
				int maxCount = 18;
				this.TrimSelection(favoriteStories, maxCount);
				this.lobbyData.SetFavoriteStories(favoriteStories);
			}
			this.selectedBorder.SetActive(true);
			this.isSelected = true;
		}
	}

	[SerializeField]
	private Image imageThumb;

	[SerializeField]
	private GameObject selectedBorder;

	public Button gridButton;

	public bool isSelected;

	private LobbyData lobbyData;

	private AssetCategory category;

	private string contentName;

	private Vector2 visibleBounds;

	private int startFrame;

	private static float itemHeight;
}
