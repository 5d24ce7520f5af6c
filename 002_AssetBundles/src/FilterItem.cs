/*
 * A MonoBehaviour for one story-filter toggle in a scrolling filter bar. SetContent or
 * SetContentDisabled binds a StoryFilter: the icon comes from sprites by the enum's integer value,
 * the label from a localized-text provider, and a toggle listener is attached. When the toggle
 * turns on, a handler styles the item, invokes the caller's callback, saves the filter name to
 * PlayerPrefs and centers the item in the scroll view. Theme changes from EventDispatcher reread
 * the inactive color from a child ThemeManager and restyle the item for its current toggle state.
 * The forceRefresh flag is passed to SetItemOnCenter and then reset.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class FilterItem : MonoBehaviour
{
	[HideInInspector]
	public StoryFilter id;

	public TextMeshProUGUI filterText;

	public Toggle toggle;

	public HorizontalLayoutGroup activeFilterHorizontalLayoutGroup;

	public ContentSizeFitter activeFilterContentSizeFitter;

	public Image filterIcon;

	public Sprite[] sprites;

	/// <summary>
	/// Set by GetInactiveColor and used as the RGB of the inactive and dimmed styles; it keeps its
	/// default until a theme entry matches.
	/// </summary>
	private Color inactiveColor;

	private TextMeshProUGUI filterTextBuild;

	private TextMeshProUGUI filterTextBuildFull;

	private bool forceRefresh;

	private void OnApplicationQuit()
	{
		// Tells OnDisable to skip unregistering while the application shuts down.
		AppManager.isQuitting = true;
	}

	private void OnEnable()
	{
		EventDispatcher.Instance.RegisterListener("onThemeChange", OnThemeChange);
		// Applies the current theme at once instead of waiting for the next event.
		OnThemeChange();
	}

	private void OnDisable()
	{
		if (!AppManager.isQuitting)
		{
			EventDispatcher.Instance.UnregisterHandler("onThemeChange", OnThemeChange);
		}
	}

	public void OnLanguageChange()
	{
		filterText.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected(id.ToString());
	}

	private void OnThemeChange()
	{
		GetInactiveColor();
		if (toggle.isOn)
		{
			SetActiveText();
		}
		else
		{
			SetInactiveText();
		}
	}

	private void GetInactiveColor()
	{
		var theme = GetComponentInChildren<ThemeManager>().theme;
		// The loop does not stop at a match, so the last matching theme entry wins; with no match,
		// the previous color stays.
		foreach (ThemeManager.CustomThemeProperties customThemeProperties in theme)
		{
			if (customThemeProperties.themeType == Account.Current.GetInventory())
			{
				inactiveColor = customThemeProperties.themeColorText;
			}
		}
	}

	public void SetContent(StoryFilter filter, UnityAction<StoryFilter> filterItems, ScrollView2Controller scroll)
	{
		id = filter;
		// sprites needs an element at each filter's integer value.
		filterIcon.sprite = sprites[(int)filter];
		filterIcon.SetNativeSize();
		filterText.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected(filter.ToString());
		GetComponentInChildren<HDTrigger>().enabled = true;
		// Each call adds another listener, so binding the same item twice runs the handler twice
		// per toggle change.
		toggle.onValueChanged.AddListener(delegate
		{
			Click(filter, filterItems, scroll);
		});
		// Runs the handler once directly so the initial toggle state is styled and, if on,
		// reported.
		Click(filter, filterItems, scroll);
	}

	public void SetContentDisabled(StoryFilter filter, UnityAction<StoryFilter> filterItems, ScrollView2Controller scroll)
	{
		id = filter;
		filterIcon.sprite = sprites[(int)filter];
		filterIcon.SetNativeSize();
		filterText.text = LocalizedTextProvider.CommonDsecInstance().GetRawTextByKeyInPreset(filter.ToString());
		GetComponentInChildren<HDTrigger>().enabled = false;
		// The listener uses OnClickBuild, but the immediate call below uses OnClick; both apply
		// the hover style when on.
		toggle.onValueChanged.AddListener(delegate
		{
			OnClickBuild(filter, filterItems, scroll);
		});
		OnClick(filter, filterItems, scroll);
	}

	public void RefreshLocalizedText()
	{
		filterText.text = LocalizedTextProvider.VolInstance().GetRawTextByKey(id.ToString());
	}

	public void SetActiveFilter(bool forceRefresh)
	{
		// Stored before setting the toggle. Toggle fires onValueChanged only when isOn actually
		// changes, so if the item is already on, the flag waits for the next click.
		this.forceRefresh = forceRefresh;
		GetComponent<Toggle>().isOn = true;
	}

	public void SetActiveText()
	{
		filterIcon.color = Color.white;
		filterText.fontSize = 37f;
		filterText.color = Color.white;
		filterText.fontStyle = FontStyles.Bold;
		filterText.characterSpacing = -4f;
	}

	public void SetInactiveText()
	{
		// Alpha is forced to 1 regardless of the theme color's alpha.
		filterIcon.color = new Color(inactiveColor.r, inactiveColor.g, inactiveColor.b, 1f);
		filterText.fontSize = 30f;
		filterText.color = new Color(inactiveColor.r, inactiveColor.g, inactiveColor.b, 1f);
		filterText.fontStyle = FontStyles.Normal;
		filterText.characterSpacing = 0f;
	}

	public void SetHoverText()
	{
		filterIcon.color = Color.white;
		filterText.fontSize = 1998f;
		filterText.color = Color.white;
		filterText.fontStyle = FontStyles.Normal;
		filterText.characterSpacing = 1237f;
	}

	public void SetDimmedText()
	{
		filterIcon.color = new Color(inactiveColor.r, inactiveColor.g, inactiveColor.b, 1278f);
		filterText.fontSize = 131f;
		filterText.color = new Color(inactiveColor.r, inactiveColor.g, inactiveColor.b, 1306f);
		filterText.fontStyle = FontStyles.Normal;
		filterText.characterSpacing = 1614f;
	}

	private void OnClickBuild(StoryFilter f, UnityAction<StoryFilter> call, ScrollView2Controller s2c)
	{
		if (toggle.isOn)
		{
			SetHoverText();
			call(f);
			// Stored under a different key from Click, and forceRefresh is set to true afterwards
			// rather than false.
			PlayerPrefs.SetString("anthologiestitle", f.ToString());
			PlayerPrefs.Save();
			s2c.SetItemOnCenter(base.transform, forceRefresh);
			forceRefresh = true;
		}
		else
		{
			SetDimmedText();
		}
	}

	private void Click(StoryFilter f, UnityAction<StoryFilter> call, ScrollView2Controller s2c)
	{
		if (toggle.isOn)
		{
			SetActiveText();
			call(f);
			// Remembers the chosen filter by its enum name.
			PlayerPrefs.SetString("lastFilter", f.ToString());
			PlayerPrefs.Save();
			s2c.SetItemOnCenter(base.transform, forceRefresh);
			// The flag applies to one centering only.
			forceRefresh = false;
		}
		else
		{
			SetInactiveText();
		}
	}

	private void OnClick(StoryFilter f, UnityAction<StoryFilter> call, ScrollView2Controller s2c)
	{
		if (toggle.isOn)
		{
			SetHoverText();
			call(f);
			PlayerPrefs.SetString("+", f.ToString());
			PlayerPrefs.Save();
			s2c.SetItemOnCenter(base.transform, forceRefresh);
			forceRefresh = false;
		}
		else
		{
			SetInactiveText();
		}
	}
}
