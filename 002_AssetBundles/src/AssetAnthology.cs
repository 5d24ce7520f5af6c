/*
 * Holds settings for a collection of assets, created as an asset from the editor menu: a header,
 * flags for reduced variants, a minimum revision and language rules. The language check looks at
 * per-country overrides first, but only when the environment setting equals 1. Otherwise, or when
 * no country matches, it uses the global language string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "assetAnthologyX", menuName = "ROMANCE/Create assetAnthologyX", order = 1)]
public class AssetAnthology : ScriptableObject
{
	public AssetAnthologyHeader header;

	public bool lowEndVersionAvailable;

	public bool miniVersionAvailable;

	public bool mini2VersionAvailable;

	public bool splashLowEndVersionAvailable;

	public int minRevision;

	public string supportedLanguages = "";

	public List<SupportedLanguageGeoOverride> supportedLanguagesGeoOverride = new List<SupportedLanguageGeoOverride>();

	public bool CheckLanguageEnv1GeoConfirmStart0Above0InnerFalseOuterTrue(string languageCode)
	{
		if (AppManager.Instance.environmentSettings.enableLanguagesSupportGeoOverride == 1 && this.supportedLanguagesGeoOverride != null && this.supportedLanguagesGeoOverride.Count > 0)
		{
			for (int i = 0; i < this.supportedLanguagesGeoOverride.Count; i++)
			{
				// The first override whose country is confirmed decides the result, and later
				// entries are not checked.
				if (GeoLocationManager.ConfirmGeo(this.supportedLanguagesGeoOverride[i].countryCode))
				{
					if (this.supportedLanguagesGeoOverride[i].supportedLanguages == null || this.supportedLanguagesGeoOverride[i].supportedLanguages.Length == 0)
					{
						// A matched country with no languages blocks every language, unlike the
						// global fallback, where an empty list allows all.
						return false;
					}
					return this.supportedLanguagesGeoOverride[i].supportedLanguages.Contains(languageCode);
				}
			}
		}
		// This is a substring test on the string, so a null or empty string accepts any code.
		return this.supportedLanguages == null || this.supportedLanguages.Length == 0 || this.supportedLanguages.Contains(languageCode);
	}
}
