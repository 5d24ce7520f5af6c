/*
 * Keeps the text of a UI Text component, or of child TextMeshPro components, in the currently
 * selected language. The components are looked up once in Awake, and the text is refreshed then,
 * when enabled, and whenever "OnLanguageChange" is dispatched while the object is enabled. Text
 * comes from a numeric index or, failing that, a string key, resolved through the source chosen in
 * the inspector.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LocalizationManager : MonoBehaviour
{
	public ContentSource source;

	void Awake()
		{
			InitializeComponents();
		}

	private void InitializeComponents()
	{
		textComponent = GetComponent<Text>();
		textComponentTMProMulti = this.gameObject.GetComponentsInChildren<TextMeshProUGUI>();
		RefreshText();
	}

	void OnEnable()
	{
		EventDispatcher.Instance.RegisterListener("OnLanguageChange", RefreshText);
		RefreshText();
	}
	void OnDisable()
	{
		if (AppManager.isQuitting) return;

		EventDispatcher.Instance.UnregisterHandler("OnLanguageChange", RefreshText);
	}

	void OnApplicationQuit()
	{
		AppManager.isQuitting = true;
	}

	private void RefreshText()
		{
			// Nothing is rewritten unless the language differs from the last one applied; since
			// lastLanguage starts at -1, the first call applies the text, and the refresh in
			// OnEnable right after Awake changes nothing.
			if ((int)LanguageManager.SharedInstance.GetSelectedLanguage() != lastLanguage)
			{
				// A Text on this object takes precedence; the child TextMeshProUGUI components are
				// updated only when it is absent.
				if (textComponent != null)
				{
					lastLanguage = (int)LanguageManager.SharedInstance.GetSelectedLanguage();


					// The index wins over the key; with index -1 and an empty key no text is
					// written, though the language is still recorded.
					if (stringIndex >= 0)
					{
						textComponent.text = GetText(stringIndex);
					}
					else if (stringId.Length > 0)
					{
						textComponent.text = GetText(stringId);
					}
				}
				else if (textComponentTMProMulti != null)
				{
					lastLanguage = (int)LanguageManager.SharedInstance.GetSelectedLanguage();


					for (int i = 0; i < textComponentTMProMulti.Length; i++)
					{
						if (stringIndex >= 0)
						{
							textComponentTMProMulti[i].text = GetText(stringIndex);
						}
						else if (stringId.Length > 0)
						{
							textComponentTMProMulti[i].text = GetText(stringId);
						}
					}
					}
			}
		}


		public int stringIndex = -1;
		public string stringId = "";

    private int lastLanguage = -1;

	private Text textComponent;
		private TextMeshProUGUI[] textComponentTMProMulti;




	private string GetText(int textIndex)
	{
		// Only MANUAL reads from LocalizedTextProvider; every other source goes to AssetQueries
		// with the selected language.
		if (source == ContentSource.MANUAL)
		{
			return (LocalizedTextProvider.Default.GetDecodedTextByIdSelected(textIndex));
		}


		return
			(AssetQueries.GetString(textIndex, "", LanguageManager.SharedInstance.GetSelectedLanguage()));
	}


	private string GetText(string textKey)
	{
		if (source == ContentSource.MANUAL)
		{
			return (LocalizedTextProvider.Default.GetDecodedTextByKeySelected(textKey));
		}


		return
			(AssetQueries.GetString(textKey, "", LanguageManager.SharedInstance.GetSelectedLanguage()));
	}
	}
