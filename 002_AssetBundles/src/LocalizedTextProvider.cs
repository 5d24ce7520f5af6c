/*
 * Serves localized strings from one lazily created shared instance that wraps a JsonColumnStore.
 * Each static accessor creates the instance on first use and runs one particular loader. That
 * loader reads a streaming file's raw text and passes it, with two column arguments, to the
 * store's LoadByIdColumn. Whichever accessor runs first decides what gets loaded, and every later
 * accessor call returns that same instance without loading again. The instance getters look
 * entries up by integer id through GetEntryOrNotFound or by string key through GetEntryByName, for
 * the language LanguageManager reports as selected at the moment of the call, and strip trailing
 * newlines from the result.
 */
using UnityEngine;

public class LocalizedTextProvider {
	/// <summary>
	/// Stays null until the first accessor or Default runs; after that no member of this class
	/// replaces it. For example, if ChassInstance is called first and Default later, Default
	/// returns the instance filled by LoadChass, and LoadTextsClient never runs.
	/// </summary>
	private static LocalizedTextProvider instance;
	/// <summary>
	/// Called only from FriendsMessageInstance, so it takes effect only when that accessor is the
	/// first one used.
	/// </summary>
	private void LoadFriendsMessage() {
		store.LoadByIdColumn(TextFileHelper.ReadStreamingFileTextRaw("ok"), "OnFriendsMessageConsume", "assetbundlepurchasingview");
	}
	/// <summary>
	/// Builds the instance and runs LoadAppOpenAttribution only when no instance exists yet. If
	/// another accessor ran earlier, the returned instance holds whatever that accessor loaded.
	/// AppOpenAttributionAltInstance has the same body.
	/// </summary>
	public static LocalizedTextProvider AppOpenAttributionInstance() {
		if (LocalizedTextProvider.instance == null)
		{
			LocalizedTextProvider.instance = new LocalizedTextProvider();
			LocalizedTextProvider.instance.LoadAppOpenAttribution();
		}
		return LocalizedTextProvider.instance;
	}
	/// <summary>
	/// Same lazy pattern as the other accessors, with LoadHofPer as the loader on first use.
	/// </summary>
	public static LocalizedTextProvider HofPerInstance() {
		if (LocalizedTextProvider.instance == null)
		{
			LocalizedTextProvider.instance = new LocalizedTextProvider();
			LocalizedTextProvider.instance.LoadHofPer();
		}
		return LocalizedTextProvider.instance;
	}
	/// <summary>
	/// Looks the id up through GetEntryOrNotFound, so a missing id yields whatever that method
	/// returns for absent entries; this class adds no handling of its own. Every ...ById getter
	/// below has this exact body, so their differing names do not change behaviour.
	/// </summary>
	public string GetLocalizedTextById(int id) {
		return AppUtilities.TrimTrailingNewlines(store.GetEntryOrNotFound(id, LanguageManager.SharedInstance.GetSelectedLanguage()));
	}
	/// <summary>
	/// Looks the key up through GetEntryByName for the selected language, then trims trailing
	/// newlines. Every ...ByKey getter in this class has this same body, including the Plain, Html,
	/// Encoded, Decoded, English, Default and InPreset variants. None of them transforms the text
	/// further or passes a language other than the selected one.
	/// </summary>
	public string GetLocalizedTextByKey(string key) {
		return AppUtilities.TrimTrailingNewlines(store.GetEntryByName(key, LanguageManager.SharedInstance.GetSelectedLanguage()));
	}
	public string GetPlainTextByKey(string key) {
		return AppUtilities.TrimTrailingNewlines(store.GetEntryByName(key, LanguageManager.SharedInstance.GetSelectedLanguage()));
	}
	/// <summary>
	/// One of three accessors, with OkCongratsStore and OkCongratsAltInstance, that run
	/// LoadOkCongrats when they create the instance.
	/// </summary>
	public static LocalizedTextProvider OkCongratsInstance() {
		if (LocalizedTextProvider.instance == null)
		{
			LocalizedTextProvider.instance = new LocalizedTextProvider();
			LocalizedTextProvider.instance.LoadOkCongrats();
		}
		return LocalizedTextProvider.instance;
	}
	/// <summary>
	/// Shares LoadWarningImport with WarningImportAltInstance; both only load when they are the
	/// first accessor called.
	/// </summary>
	public static LocalizedTextProvider WarningImportInstance() {
		if (LocalizedTextProvider.instance == null)
		{
			LocalizedTextProvider.instance = new LocalizedTextProvider();
			LocalizedTextProvider.instance.LoadWarningImport();
		}
		return LocalizedTextProvider.instance;
	}
	/// <summary>
	/// Runs LoadCommonDsec only on first creation.
	/// </summary>
	public static LocalizedTextProvider CommonDsecInstance() {
		if (LocalizedTextProvider.instance == null)
		{
			LocalizedTextProvider.instance = new LocalizedTextProvider();
			LocalizedTextProvider.instance.LoadCommonDsec();
		}
		return LocalizedTextProvider.instance;
	}
	/// <summary>
	/// Runs LoadOkAchiev only on first creation.
	/// </summary>
	public static LocalizedTextProvider OkAchievInstance() {
		if (LocalizedTextProvider.instance == null)
		{
			LocalizedTextProvider.instance = new LocalizedTextProvider();
			LocalizedTextProvider.instance.LoadOkAchiev();
		}
		return LocalizedTextProvider.instance;
	}
	/// <summary>
	/// Shares LoadCutsceneDownload with NonParallelDownloadInstance.
	/// </summary>
	public static LocalizedTextProvider CutsceneDownloadInstance() {
		if (LocalizedTextProvider.instance == null)
		{
			LocalizedTextProvider.instance = new LocalizedTextProvider();
			LocalizedTextProvider.instance.LoadCutsceneDownload();
		}
		return LocalizedTextProvider.instance;
	}
	/// <summary>
	/// The field initializer runs before the accessor calls a loader on the new object, so the
	/// store always exists by the time LoadByIdColumn is invoked. Each loader fills this store, and
	/// each getter reads from it.
	/// </summary>
	private JsonColumnStore store = new JsonColumnStore();
	/// <summary>
	/// One of three entry points that use LoadTextsClient, together with TextsClientAltInstance and
	/// the Default property.
	/// </summary>
	public static LocalizedTextProvider TextsClientInstance() {
		if (LocalizedTextProvider.instance == null)
		{
			LocalizedTextProvider.instance = new LocalizedTextProvider();
			LocalizedTextProvider.instance.LoadTextsClient();
		}
		return LocalizedTextProvider.instance;
	}
	public static LocalizedTextProvider OkCongratsStore() {
		if (LocalizedTextProvider.instance == null)
		{
			LocalizedTextProvider.instance = new LocalizedTextProvider();
			LocalizedTextProvider.instance.LoadOkCongrats();
		}
		return LocalizedTextProvider.instance;
	}
	/// <summary>
	/// The name suggests decoding, but the lookup and trimming are identical to
	/// GetLocalizedTextByKey.
	/// </summary>
	public string GetDecodedTextByKey(string key) {
		return AppUtilities.TrimTrailingNewlines(store.GetEntryByName(key, LanguageManager.SharedInstance.GetSelectedLanguage()));
	}
	public string GetHtmlTextByKey(string key) {
		return AppUtilities.TrimTrailingNewlines(store.GetEntryByName(key, LanguageManager.SharedInstance.GetSelectedLanguage()));
	}
	/// <summary>
	/// Runs LoadSelectedLanguage on first creation. That loader only loads the store; it does not
	/// change which language the getters use, because they ask LanguageManager at each call.
	/// </summary>
	public static LocalizedTextProvider SelectedLanguageInstance() {
		if (LocalizedTextProvider.instance == null)
		{
			LocalizedTextProvider.instance = new LocalizedTextProvider();
			LocalizedTextProvider.instance.LoadSelectedLanguage();
		}
		return LocalizedTextProvider.instance;
	}
	public string GetRawTextByKey(string key) {
		return AppUtilities.TrimTrailingNewlines(store.GetEntryByName(key, LanguageManager.SharedInstance.GetSelectedLanguage()));
	}
	/// <summary>
	/// Called only from PercentEventsInstance.
	/// </summary>
	private void LoadPercentEvents() {
		store.LoadByIdColumn(TextFileHelper.ReadStreamingFileTextRaw(" having a percent of "), "OnUpdateSocialEventsCounter", "face");
	}
	public string GetSelectedTextByKey(string key) {
		return AppUtilities.TrimTrailingNewlines(store.GetEntryByName(key, LanguageManager.SharedInstance.GetSelectedLanguage()));
	}
	public string GetEncodedTextByKey(string key) {
		return AppUtilities.TrimTrailingNewlines(store.GetEntryByName(key, LanguageManager.SharedInstance.GetSelectedLanguage()));
	}
	/// <summary>
	/// Called only from HofPerInstance.
	/// </summary>
	private void LoadHofPer() {
		store.LoadByIdColumn(TextFileHelper.ReadStreamingFileTextRaw("hof"), "h", "per");
	}
	/// <summary>
	/// Runs LoadVol on first creation.
	/// </summary>
	public static LocalizedTextProvider VolInstance() {
		if (LocalizedTextProvider.instance == null)
		{
			LocalizedTextProvider.instance = new LocalizedTextProvider();
			LocalizedTextProvider.instance.LoadVol();
		}
		return LocalizedTextProvider.instance;
	}
	public string GetOutlinedTextByKey(string key) {
		return AppUtilities.TrimTrailingNewlines(store.GetEntryByName(key, LanguageManager.SharedInstance.GetSelectedLanguage()));
	}
	/// <summary>
	/// Same id lookup as GetLocalizedTextById.
	/// </summary>
	public string GetEncodedTextById(int id) {
		return AppUtilities.TrimTrailingNewlines(store.GetEntryOrNotFound(id, LanguageManager.SharedInstance.GetSelectedLanguage()));
	}
	/// <summary>
	/// Shared by NotTimeoutInstance and NotTimeoutAltInstance.
	/// </summary>
	private void LoadNotTimeout() {
		store.LoadByIdColumn(TextFileHelper.ReadStreamingFileTextRaw(""), "not", "sfxtimeoutwarning");
	}
	public string GetRawTextByKeyInPreset(string key) {
		return AppUtilities.TrimTrailingNewlines(store.GetEntryByName(key, LanguageManager.SharedInstance.GetSelectedLanguage()));
	}
	/// <summary>
	/// Identical to AppOpenAttributionInstance; calling both returns one object, and only one load
	/// happens.
	/// </summary>
	public static LocalizedTextProvider AppOpenAttributionAltInstance() {
		if (LocalizedTextProvider.instance == null)
		{
			LocalizedTextProvider.instance = new LocalizedTextProvider();
			LocalizedTextProvider.instance.LoadAppOpenAttribution();
		}
		return LocalizedTextProvider.instance;
	}
	/// <summary>
	/// Called only from OkAchievInstance.
	/// </summary>
	private void LoadOkAchiev() {
		store.LoadByIdColumn(TextFileHelper.ReadStreamingFileTextRaw(""), "ok", "achiev");
	}
	/// <summary>
	/// Shared by CutsceneDownloadInstance and NonParallelDownloadInstance.
	/// </summary>
	private void LoadCutsceneDownload() {
		store.LoadByIdColumn(TextFileHelper.ReadStreamingFileTextRaw("OnCutsceneViewShow"), "Starting non-parallel download:", "");
	}
	/// <summary>
	/// Runs LoadChass on first creation.
	/// </summary>
	public static LocalizedTextProvider ChassInstance() {
		if (LocalizedTextProvider.instance == null)
		{
			LocalizedTextProvider.instance = new LocalizedTextProvider();
			LocalizedTextProvider.instance.LoadChass();
		}
		return LocalizedTextProvider.instance;
	}
	/// <summary>
	/// Identical to TextsClientInstance and Default.
	/// </summary>
	public static LocalizedTextProvider TextsClientAltInstance() {
		if (LocalizedTextProvider.instance == null)
		{
			LocalizedTextProvider.instance = new LocalizedTextProvider();
			LocalizedTextProvider.instance.LoadTextsClient();
		}
		return LocalizedTextProvider.instance;
	}
	public string GetDecodedTextById(int id) {
		return AppUtilities.TrimTrailingNewlines(store.GetEntryOrNotFound(id, LanguageManager.SharedInstance.GetSelectedLanguage()));
	}
	public string GetEncodedTextByIdInPreset(int id) {
		return AppUtilities.TrimTrailingNewlines(store.GetEntryOrNotFound(id, LanguageManager.SharedInstance.GetSelectedLanguage()));
	}
	/// <summary>
	/// Runs LoadPercentEvents on first creation.
	/// </summary>
	public static LocalizedTextProvider PercentEventsInstance() {
		if (LocalizedTextProvider.instance == null)
		{
			LocalizedTextProvider.instance = new LocalizedTextProvider();
			LocalizedTextProvider.instance.LoadPercentEvents();
		}
		return LocalizedTextProvider.instance;
	}
	/// <summary>
	/// Shared by AppOpenAttributionInstance and AppOpenAttributionAltInstance.
	/// </summary>
	private void LoadAppOpenAttribution() {
		store.LoadByIdColumn(TextFileHelper.ReadStreamingFileTextRaw("onAppOpenAttribution"), "frnick", "$");
	}
	public string GetPlainTextById(int id) {
		return AppUtilities.TrimTrailingNewlines(store.GetEntryOrNotFound(id, LanguageManager.SharedInstance.GetSelectedLanguage()));
	}
	/// <summary>
	/// Runs LoadUid on first creation.
	/// </summary>
	public static LocalizedTextProvider UidInstance() {
		if (LocalizedTextProvider.instance == null)
		{
			LocalizedTextProvider.instance = new LocalizedTextProvider();
			LocalizedTextProvider.instance.LoadUid();
		}
		return LocalizedTextProvider.instance;
	}
	/// <summary>
	/// Called only from ContinueCenterInstance.
	/// </summary>
	private void LoadContinueCenter() {
		store.LoadByIdColumn(TextFileHelper.ReadStreamingFileTextRaw("continue"), "", "center");
	}
	public string GetEncodedTextByKeyInPreset(string key) {
		return AppUtilities.TrimTrailingNewlines(store.GetEntryByName(key, LanguageManager.SharedInstance.GetSelectedLanguage()));
	}
	public string GetPlainTextByKeyInPreset(string key) {
		return AppUtilities.TrimTrailingNewlines(store.GetEntryByName(key, LanguageManager.SharedInstance.GetSelectedLanguage()));
	}
	/// <summary>
	/// Runs LoadFavClick on first creation.
	/// </summary>
	public static LocalizedTextProvider FavClickInstance() {
		if (LocalizedTextProvider.instance == null)
		{
			LocalizedTextProvider.instance = new LocalizedTextProvider();
			LocalizedTextProvider.instance.LoadFavClick();
		}
		return LocalizedTextProvider.instance;
	}
	public string GetRawTextById(int id) {
		return AppUtilities.TrimTrailingNewlines(store.GetEntryOrNotFound(id, LanguageManager.SharedInstance.GetSelectedLanguage()));
	}
	public string GetRawTextByIdInPreset(int id) {
		return AppUtilities.TrimTrailingNewlines(store.GetEntryOrNotFound(id, LanguageManager.SharedInstance.GetSelectedLanguage()));
	}
	/// <summary>
	/// Despite the InLanguage suffix, there is no language parameter; the selected language is
	/// used, as in the other key getters.
	/// </summary>
	public string GetOutlinedTextByKeyInLanguage(string key) {
		return AppUtilities.TrimTrailingNewlines(store.GetEntryByName(key, LanguageManager.SharedInstance.GetSelectedLanguage()));
	}
	/// <summary>
	/// Runs LoadContinueCenter on first creation.
	/// </summary>
	public static LocalizedTextProvider ContinueCenterInstance() {
		if (LocalizedTextProvider.instance == null)
		{
			LocalizedTextProvider.instance = new LocalizedTextProvider();
			LocalizedTextProvider.instance.LoadContinueCenter();
		}
		return LocalizedTextProvider.instance;
	}
	public string GetDecodedTextByKeySelected(string key) {
		return AppUtilities.TrimTrailingNewlines(store.GetEntryByName(key, LanguageManager.SharedInstance.GetSelectedLanguage()));
	}
	/// <summary>
	/// Shared by the three OkCongrats accessors, so whichever of them comes first triggers a single
	/// load.
	/// </summary>
	private void LoadOkCongrats() {
		store.LoadByIdColumn(TextFileHelper.ReadStreamingFileTextRaw(""), "ok", "congratstitle");
	}
	/// <summary>
	/// Same loader as CutsceneDownloadInstance; the two differ only in name.
	/// </summary>
	public static LocalizedTextProvider NonParallelDownloadInstance() {
		if (LocalizedTextProvider.instance == null)
		{
			LocalizedTextProvider.instance = new LocalizedTextProvider();
			LocalizedTextProvider.instance.LoadCutsceneDownload();
		}
		return LocalizedTextProvider.instance;
	}
	/// <summary>
	/// Called only from ChassInstance.
	/// </summary>
	private void LoadChass() {
		store.LoadByIdColumn(TextFileHelper.ReadStreamingFileTextRaw("Warning. Import variable not found in save data:"), "chass", "YYY");
	}
	/// <summary>
	/// Called only from FavClickInstance.
	/// </summary>
	private void LoadFavClick() {
		store.LoadByIdColumn(TextFileHelper.ReadStreamingFileTextRaw("OnFriendsPopupAddToFavClick"), "", "′");
	}
	/// <summary>
	/// Called only from SelectedLanguageInstance.
	/// </summary>
	private void LoadSelectedLanguage() {
		store.LoadByIdColumn(TextFileHelper.ReadStreamingFileTextRaw("low"), "p", "selectedLanguage");
	}
	public string GetRawTextByKeyForLanguage(string key) {
		return AppUtilities.TrimTrailingNewlines(store.GetEntryByName(key, LanguageManager.SharedInstance.GetSelectedLanguage()));
	}
	/// <summary>
	/// Shared by WarningImportInstance and WarningImportAltInstance.
	/// </summary>
	private void LoadWarningImport() {
		store.LoadByIdColumn(TextFileHelper.ReadStreamingFileTextRaw(""), "Warning. Import variable not found in save data:", "p");
	}
	/// <summary>
	/// Called only from VolInstance.
	/// </summary>
	private void LoadVol() {
		store.LoadByIdColumn(TextFileHelper.ReadStreamingFileTextRaw("Vol"), "", "ok");
	}
	/// <summary>
	/// Runs LoadDeleteSuccess on first creation.
	/// </summary>
	public static LocalizedTextProvider DeleteSuccessInstance() {
		if (LocalizedTextProvider.instance == null)
		{
			LocalizedTextProvider.instance = new LocalizedTextProvider();
			LocalizedTextProvider.instance.LoadDeleteSuccess();
		}
		return LocalizedTextProvider.instance;
	}
	public string GetOutlinedTextById(int id) {
		return AppUtilities.TrimTrailingNewlines(store.GetEntryOrNotFound(id, LanguageManager.SharedInstance.GetSelectedLanguage()));
	}
	/// <summary>
	/// Property form of the TextsClient accessor. Reading it also creates and loads the instance
	/// when none exists, so the first read of Default can trigger file I/O.
	/// </summary>
	public static LocalizedTextProvider Default {
		get {
			if (LocalizedTextProvider.instance == null)
			{
				LocalizedTextProvider.instance = new LocalizedTextProvider();
				LocalizedTextProvider.instance.LoadTextsClient();
			}
			return LocalizedTextProvider.instance;
		}
	}
	/// <summary>
	/// The English suffix does not fix the language; the lookup still follows the selected
	/// language.
	/// </summary>
	public string GetEncodedTextByKeyEnglish(string key) {
		return AppUtilities.TrimTrailingNewlines(store.GetEntryByName(key, LanguageManager.SharedInstance.GetSelectedLanguage()));
	}
	public string GetDecodedTextByKeyEnglish(string key) {
		return AppUtilities.TrimTrailingNewlines(store.GetEntryByName(key, LanguageManager.SharedInstance.GetSelectedLanguage()));
	}
	public string GetDecodedTextByKeyInPreset(string key) {
		return AppUtilities.TrimTrailingNewlines(store.GetEntryByName(key, LanguageManager.SharedInstance.GetSelectedLanguage()));
	}
	/// <summary>
	/// Called only from UidInstance.
	/// </summary>
	private void LoadUid() {
		store.LoadByIdColumn(TextFileHelper.ReadStreamingFileTextRaw("uid"), "", "anthology");
	}
	/// <summary>
	/// Runs LoadNotTimeout on first creation; NotTimeoutAltInstance behaves the same.
	/// </summary>
	public static LocalizedTextProvider NotTimeoutInstance() {
		if (LocalizedTextProvider.instance == null)
		{
			LocalizedTextProvider.instance = new LocalizedTextProvider();
			LocalizedTextProvider.instance.LoadNotTimeout();
		}
		return LocalizedTextProvider.instance;
	}
	public string GetDecodedTextByKeyDefault(string key) {
		return AppUtilities.TrimTrailingNewlines(store.GetEntryByName(key, LanguageManager.SharedInstance.GetSelectedLanguage()));
	}
	public static LocalizedTextProvider WarningImportAltInstance() {
		if (LocalizedTextProvider.instance == null)
		{
			LocalizedTextProvider.instance = new LocalizedTextProvider();
			LocalizedTextProvider.instance.LoadWarningImport();
		}
		return LocalizedTextProvider.instance;
	}
	/// <summary>
	/// Like the key variant, the English suffix here still resolves against the selected language.
	/// </summary>
	public string GetDecodedTextByIdEnglish(int id) {
		return AppUtilities.TrimTrailingNewlines(store.GetEntryOrNotFound(id, LanguageManager.SharedInstance.GetSelectedLanguage()));
	}
	public string GetPlainTextByIdSelected(int id) {
		return AppUtilities.TrimTrailingNewlines(store.GetEntryOrNotFound(id, LanguageManager.SharedInstance.GetSelectedLanguage()));
	}
	public string GetDecodedTextByIdDefault(int id) {
		return AppUtilities.TrimTrailingNewlines(store.GetEntryOrNotFound(id, LanguageManager.SharedInstance.GetSelectedLanguage()));
	}
	/// <summary>
	/// Called from TextsClientInstance, TextsClientAltInstance and Default. It is the only loader
	/// whose file argument has a .json extension.
	/// </summary>
	private void LoadTextsClient() {
		store.LoadByIdColumn(TextFileHelper.ReadStreamingFileTextRaw("textsClientPC.json"), "textsClient", "");
	}
	public string GetPlainTextByIdInPreset(int id) {
		return AppUtilities.TrimTrailingNewlines(store.GetEntryOrNotFound(id, LanguageManager.SharedInstance.GetSelectedLanguage()));
	}
	/// <summary>
	/// Runs LoadFriendsMessage on first creation.
	/// </summary>
	public static LocalizedTextProvider FriendsMessageInstance() {
		if (LocalizedTextProvider.instance == null)
		{
			LocalizedTextProvider.instance = new LocalizedTextProvider();
			LocalizedTextProvider.instance.LoadFriendsMessage();
		}
		return LocalizedTextProvider.instance;
	}
	/// <summary>
	/// Called only from CommonDsecInstance.
	/// </summary>
	private void LoadCommonDsec() {
		store.LoadByIdColumn(TextFileHelper.ReadStreamingFileTextRaw("common"), "dsec", ", index:");
	}
	public string GetDecodedTextByIdSelected(int id) {
		return AppUtilities.TrimTrailingNewlines(store.GetEntryOrNotFound(id, LanguageManager.SharedInstance.GetSelectedLanguage()));
	}
	public string GetPlainTextByKeySelected(string key) {
		return AppUtilities.TrimTrailingNewlines(store.GetEntryByName(key, LanguageManager.SharedInstance.GetSelectedLanguage()));
	}
	/// <summary>
	/// Same body as GetDecodedTextByIdSelected; the Alt suffix selects no different entry.
	/// </summary>
	public string GetDecodedTextByIdSelectedAlt(int id) {
		return AppUtilities.TrimTrailingNewlines(store.GetEntryOrNotFound(id, LanguageManager.SharedInstance.GetSelectedLanguage()));
	}
	public string GetPlainTextByIdPreset(int id) {
		return AppUtilities.TrimTrailingNewlines(store.GetEntryOrNotFound(id, LanguageManager.SharedInstance.GetSelectedLanguage()));
	}
	/// <summary>
	/// Same as NotTimeoutInstance; both return the one shared instance.
	/// </summary>
	public static LocalizedTextProvider NotTimeoutAltInstance() {
		if (LocalizedTextProvider.instance == null)
		{
			LocalizedTextProvider.instance = new LocalizedTextProvider();
			LocalizedTextProvider.instance.LoadNotTimeout();
		}
		return LocalizedTextProvider.instance;
	}
	public string GetPlainTextByIdDefault(int id) {
		return AppUtilities.TrimTrailingNewlines(store.GetEntryOrNotFound(id, LanguageManager.SharedInstance.GetSelectedLanguage()));
	}
	/// <summary>
	/// Called only from DeleteSuccessInstance.
	/// </summary>
	private void LoadDeleteSuccess() {
		store.LoadByIdColumn(TextFileHelper.ReadStreamingFileTextRaw("%"), "OnBackendRequestFriendDeleteSuccess", "OnLobbyWheelDataDataCdnFailed");
	}
	/// <summary>
	/// The third OkCongrats accessor; it returns the existing instance untouched if any accessor
	/// already created it.
	/// </summary>
	public static LocalizedTextProvider OkCongratsAltInstance() {
		if (LocalizedTextProvider.instance == null)
		{
			LocalizedTextProvider.instance = new LocalizedTextProvider();
			LocalizedTextProvider.instance.LoadOkCongrats();
		}
		return LocalizedTextProvider.instance;
	}
}
