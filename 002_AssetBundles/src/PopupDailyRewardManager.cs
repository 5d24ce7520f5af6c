/*
 * Fills a daily reward popup with a one-based day title and the tea and diamond amounts, hiding an
 * amount's text and icon when it is zero. Closing sends a hide event, then hides the popup.
 */
using TMPro;
using UnityEngine;


public class PopupDailyRewardManager : MonoBehaviour
{
	public const string onDailyRewardPopupHide = "OnDailyRewardPopupHide";

	public AnimatedPopupManager animatedPopupManager;

	public TextMeshProUGUI diamondsText;

	public GameObject diamondsImage;

	public TextMeshProUGUI teaText;

	public GameObject teaImage;

	public TextMeshProUGUI titleText;

	public void Show(int day, int tea, int diamonds)
	{
		base.gameObject.SetActive(true);
		// The day arrives zero-based, so day 0 shows as "1" in the title's XXX slot.
		int dayNumber = ++day;
		titleText.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("dayxreward").Replace("XXX", dayNumber.ToString()));
		// Only zero hides the row.
		if (tea == 0)
		{
			teaText.gameObject.SetActive(false);
			teaImage.SetActive(false);
		}
		else
		{
			teaText.gameObject.SetActive(true);
			teaImage.SetActive(true);
			teaText.SetText("+" + tea);
		}
		if (diamonds == 0)
		{
			diamondsText.gameObject.SetActive(false);
			diamondsImage.SetActive(false);
		}
		else
		{
			diamondsText.gameObject.SetActive(true);
			diamondsImage.SetActive(true);
			diamondsText.SetText("+" + diamonds);
		}
	}

	public void OnCloseClick()
	{
		// The event is sent before the popup starts hiding.
		EventDispatcher.Instance.Dispatch(onDailyRewardPopupHide, 0f);
		animatedPopupManager.Hide();
	}
}
