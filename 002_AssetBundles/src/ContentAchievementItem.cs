/*
 * Fills an achievement entry: its thumbnail sprite is looked up from the library's Tally, and the
 * number text shows how many entries the library holds.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ContentAchievementItem : MonoBehaviour
{
	public Image imageThumb;
	public Image imageActiveNumber;
	public TextMeshProUGUI activeNumber;
	public Image imageInactiveNumber;

	public void SetContent(StepLibrary library)
	{
		this.imageThumb.sprite = AssetsManager.Instance.lobbyDataAsset.GetSocialStatsLevelSprite2(library.Tally);
		this.activeNumber.text = library.Entries.Count.ToString();
	}
}
