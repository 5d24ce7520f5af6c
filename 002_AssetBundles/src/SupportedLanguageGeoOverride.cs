/// <summary>
/// A country code paired with a text of languages, both empty by default.
/// </summary>
[System.Serializable]
public class SupportedLanguageGeoOverride
{
	public string countryCode = "";
	public string supportedLanguages = "";
}
