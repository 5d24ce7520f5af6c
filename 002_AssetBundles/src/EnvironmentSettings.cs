/*
 * Unity asset holding build configuration: the target environment, version strings, store and
 * architecture choices, asset bundle compression, supported languages and geo-based language and
 * content switches. Integer switches follow a -1 off, 0 on convention, so their default of 0
 * leaves them on. Every Is... predicate compares the single appEnvironment field with Development
 * or Production, so all of them change together when that one value is set.
 */
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class EnvironmentSettings : ScriptableObject
{
	/// <summary>
	/// Sole input of every Is... method below; nothing else in the class affects them.
	/// </summary>
	public BuildEnvironment appEnvironment;
	/// <summary>
	/// Held as free text, so no version format is checked here.
	/// </summary>
	public string appVersion = "0.0.1";
	public string developerSecret = "";
	public string app42CustomCodeRevision = "-1";

	public AndroidStore androidStoreTarget;

	/// <summary>
	/// Plain int rather than an enum, so the field accepts values outside the two listed below.
	/// </summary>
	public int assetBundlesCompressionType;
	// 0 - lzma
	// 1 - lz4

	public List<Language> supportedLanguages;

	/// <summary>
	/// An int field defaults to 0, which under this convention means enabled.
	/// </summary>
	public int enableLanguagesSupportGeoOverride;		// disabled -1, 0 - enabled
	/// <summary>
	/// Comma-separated codes; the default ends with a comma, so splitting it yields an empty
	/// trailing entry that readers should skip.
	/// </summary>
	public string forceDisableLgbtqGeos = "ru,";		// e.g. "ru" or "ru,awd,sik"
	public int forceDisableLgbtqForSpecificGeos;		// disabled -1, 0 - enabled

	public int devCdnEditorPullOrigin;					// disabled -1, 0 - enabled
	public int devBackendOpsToolCloseMode;				// disabled -1, 0 - enabled

	/// <summary>
	/// The default of 0 selects ARMv7 under the listed mapping; other values are not rejected here.
	/// </summary>
	public int androidArchitecture;						// ARMv7 0, x86 1, ARMv7+x86 2

	/// <summary>
	/// Predicates from here to the end differ only in name; each returns appEnvironment ==
	/// Development or == Production, so callers choosing by subsystem name all read the same
	/// switch.
	/// </summary>
	public bool IsDevelopmentBuild()  { return appEnvironment == BuildEnvironment.Development; }
	public bool IsProductionBuild()  { return appEnvironment == BuildEnvironment.Production; }

	public bool IsProductionTarget()  { return appEnvironment == BuildEnvironment.Production; }
	public bool IsProductionRelease()  { return appEnvironment == BuildEnvironment.Production; }
	public bool IsDevelopmentTarget()  { return appEnvironment == BuildEnvironment.Development; }
	public bool IsDevelopmentLogging()  { return appEnvironment == BuildEnvironment.Development; }
	public bool IsDevelopmentTesting()  { return appEnvironment == BuildEnvironment.Development; }
	public bool IsDevelopmentSandbox()  { return appEnvironment == BuildEnvironment.Development; }
	public bool IsProductionStore()  { return appEnvironment == BuildEnvironment.Production; }
	public bool IsDevelopmentCdn()  { return appEnvironment == BuildEnvironment.Development; }
	public bool IsDevelopmentBackend()  { return appEnvironment == BuildEnvironment.Development; }
	public bool IsProductionCdn()  { return appEnvironment == BuildEnvironment.Production; }
	public bool IsProductionBackend()  { return appEnvironment == BuildEnvironment.Production; }
	public bool IsDevelopmentLanguages()  { return appEnvironment == BuildEnvironment.Development; }
	public bool IsProductionLanguages()  { return appEnvironment == BuildEnvironment.Production; }
	public bool IsProductionGeoOverride()  { return appEnvironment == BuildEnvironment.Production; }
	public bool IsDevelopmentGeoOverride()  { return appEnvironment == BuildEnvironment.Development; }
	public bool IsProductionLgbtq()  { return appEnvironment == BuildEnvironment.Production; }
	public bool IsProductionAnalytics()  { return appEnvironment == BuildEnvironment.Production; }
	public bool IsProductionAds()  { return appEnvironment == BuildEnvironment.Production; }
	public bool IsProductionPayments()  { return appEnvironment == BuildEnvironment.Production; }
	public bool IsProductionSocial()  { return appEnvironment == BuildEnvironment.Production; }
	public bool IsDevelopmentAnalytics()  { return appEnvironment == BuildEnvironment.Development; }
	public bool IsDevelopmentAds()  { return appEnvironment == BuildEnvironment.Development; }
	public bool IsProductionNotifications()  { return appEnvironment == BuildEnvironment.Production; }
	public bool IsProductionStorage()  { return appEnvironment == BuildEnvironment.Production; }
	public bool IsDevelopmentPayments()  { return appEnvironment == BuildEnvironment.Development; }
	public bool IsDevelopmentSocial()  { return appEnvironment == BuildEnvironment.Development; }
	public bool IsProductionLogging()  { return appEnvironment == BuildEnvironment.Production; }
	public bool IsProductionTesting()  { return appEnvironment == BuildEnvironment.Production; }
	public bool IsDevelopmentNotifications()  { return appEnvironment == BuildEnvironment.Development; }
	public bool IsDevelopmentStorage()  { return appEnvironment == BuildEnvironment.Development; }
	public bool IsProductionSandbox()  { return appEnvironment == BuildEnvironment.Production; }
	/// <summary>
	/// Despite the Release name, this is true only for the Development environment.
	/// </summary>
	public bool IsDevelopmentRelease()  { return appEnvironment == BuildEnvironment.Development; }
}
