/*
 * Shows one ranked row of a top-match list and hides its background unless the row straddles a
 * vertical range. SetContent fills the row from a TextPair and wires the toggle button. Update
 * then shows the background only while the row spans visibleRange. The row height is measured once
 * and shared by all instances. ToggleHideButton and UpdateHideState switch the hide button on and
 * off.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using TMPro;
using UnityEngine.Events;
public class ContentTopMatchItem : MonoBehaviour
{
	/// <summary>
	/// Measured only by the first CalculateItemHeight call that finds it zero, as full world-space
	/// height plus one.
	/// </summary>
	private static float itemHeight;
	public Button hide;

	[SerializeField]
	TextMeshProUGUI orderNumber, percent, title;
	[SerializeField]
	Image thumb;
	[SerializeField]
	GameObject background, locked, unlocked, upArrow, downArrow;
	[SerializeField]
	Button toggleButton;

	Vector2 visibleRange;
	private int startFrame;
	private bool isHideVisible;
	private int orderIndex;

	public void ResetOnUnhide()
	{
		UpdateHideState();
		orderIndex = transform.GetSiblingIndex();
		orderNumber.text = (orderIndex + 1).ToString();
	}

	public void SetContent(TextPair item, Vector2 visibleRange, LobbyData lobbyData, UnityAction onToggle, UnityAction onLoadedClick)
	{
		orderIndex = transform.GetSiblingIndex();
		this.visibleRange = visibleRange;
		orderNumber.text = (orderIndex + 1).ToString();
		percent.text = item.RetryCount +
				"%";
		
		title.text = AssetQueries.GetString(item.FirstPart, "lititle",
					LanguageManager.SharedInstance.GetSelectedLanguage());
		// If the FirstPart lookup yields text ending in _not_found, the title is looked up again
		// by SecondPart.
		if (title.text.EndsWith("_not_found"))
		{
			title.text = AssetQueries.GetString(item.SecondPart, "lititle",
					LanguageManager.SharedInstance.GetSelectedLanguage());
		}
		thumb.sprite = AssetsManager.Instance.profileDataAsset.
				FindCharSpriteByIndexChecked(item.SecondPart);

		// These markers are only ever switched on here, never off.
		if (item.ErrorCount == 0)
		{
			locked.SetActive(true);
		}
		if (item.ErrorCount == 1)
		{
			unlocked.SetActive(true);
		}
		if (item.TotalCount < 0)
		{
			downArrow.SetActive(true);
		}
		if (item.TotalCount > 0)
		{
			upArrow.SetActive(true);
		}
		
		// A lobby that is only avatar-complete gets no listener.
		if (!lobbyData.IsLoaded && !lobbyData.IsAvatarComplete)
		{
			toggleButton.onClick.AddListener(ToggleHideButton);
			toggleButton.onClick.AddListener(onToggle);
		}
		if (lobbyData.IsLoaded)
		{
			toggleButton.onClick.AddListener(onLoadedClick);
		}

		CalculateItemHeight();
	}

	void Update()
	{
		if (startFrame == 0)
		{
			startFrame = Time.frameCount;
		}

		// The check starts on the fourth frame after the first Update.
		if (Time.frameCount - startFrame < 4)
		{
			return;
		}

		bool showBackground = SpansVisibleRange();
		background.SetActive(showBackground);
	}

	public void UpdateHideState()
	{
		isHideVisible = false;
		hide.gameObject.SetActive(false);
	}

	public void ResetIndexOrder(int index)
	{
		orderNumber.text = (index + 1).ToString();
	}

	bool SpansVisibleRange()
	{
		float min = visibleRange.x, max = visibleRange.y;
		// Example: y=100, itemHeight=30, range (80,120): 70<80 and 130>120, so it returns true.
		bool belowMin = this.transform.position.y - itemHeight < min;
		bool aboveMax = this.transform.position.y + itemHeight > max;
		return belowMin && aboveMax;
	}

	void OnDestroy()
	{
		toggleButton.onClick.RemoveAllListeners();
		hide.onClick.RemoveAllListeners();
	}

	void CalculateItemHeight()
	{
		if (itemHeight != 0f)
		{
			return;
		}
		Vector3[] corners = new Vector3[4];
		((RectTransform)transform).GetWorldCorners(corners);
		var bottomLeft = corners[0];
		itemHeight = corners[1].y - bottomLeft.y;
		itemHeight++;
	}

	void ToggleHideButton()
	{
		isHideVisible = !isHideVisible;
		hide.gameObject.SetActive(isHideVisible);
	}
}
