/*
 * Holds a player's saved account state: counters, flags, sessions, alert lists, and per-slot lists
 * of story save records in slotRecords. Story records are found or created per save slot and
 * matched to anthology save states by asset index. Alert lists of TextPair entries are compared by
 * retry count. Outgoing requests are built as delimited strings, Base64-encoded and appended to
 * Messages. Methods that walk slotRecords treat each array element as a non-null list.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;

public partial class Account
{
	public const string AccountSaveEvent = "OnAccountSave";

	public const string AccountFileName = "account.json";

	public const int BucketCount = 10;

	private static Account Instance;

	private JSONObject savedJson;

	private bool isDirty;

	public const float DefaultSpeed = 1f;

	public bool IsFirstLaunch;

	public bool IsEnabled;

	public int LastSaveCounter;

	public int IntroNumber;

	public int CoinCount;

	public int FlagsPrimary;

	public int BonusPoints;

	public BuildVariant CurrentUser;

	public int LoyaltyPoints;

	public int InAppCount;

	public int ChapterScore;

	public int ChapterCount;

	public ChapterTheme CurrentMode;

	public int FirstDayStreak;

	public int ChapterIndex;

	public int SlotCount;

	/// <summary>
	/// One list per save slot, each holding that slot's story records. GetOrCreateStoryEntry
	/// appends to it, and story keys pair a story index with the slot it came from.
	/// </summary>
	private List<SaveStateSync> [] slotRecords;

	public int SyncVersion;

	public bool IsSyncing;

	public int QueueCount;

	public int PlaySeconds;

	public bool HasPendingSave;

	public int Level;

	public int Experience;

	public int GemCount;

	public int DefaultSlotIndex;

	public int TotalSpent;

	public bool IsSwitchingUser;

	public LobbyData PreviousSession;

	public LobbyData CurrentSession;

	public LobbyData PendingSession;

	public JSONObject ServerConfig;

	public void SetPlaybackSpeed (float value)
	{
		PlaybackSpeed = value;
	}

	/// <summary>
	/// Routes by bit number: bit 97 goes to FlagsPrimary through ClearBitViaArray, while bit 98 and
	/// above go to BonusPoints through SetBitQuiet.
	/// </summary>
	public void AddProgress (int bit)
	{
		if (bit < 98) {
			AppUtilities.ClearBitViaArray (ref FlagsPrimary, bit);
			return;
		}
		AppUtilities.SetBitQuiet (ref BonusPoints, bit);
		return;
	}

	/// <summary>
	/// Linear search that returns the first state whose AssetIndex matches, or null when none does,
	/// so callers must check for null.
	/// </summary>
	public SaveSlotData FindAnthologyState (int anthologyIndex)
	{
		for (int i = 0; i < AnthologyStates.Count; i++) {
			if (AnthologyStates [i].AssetIndex == anthologyIndex) {
				return AnthologyStates [i];
			}
		}
		return null;
	}

	public int GetPlayLevel ()
	{
		// Integer division gives one step per five seconds: 0–4 seconds gives 1, 5 gives 2, 12
		// gives 3.
		return 1 + PlaySeconds / 5;
	}

	public bool HasNoActiveSession ()
	{
		// Exact complement of IsSessionActive: no session, or BodyComponents other than 1.
		return CurrentSession == null || CurrentSession.BodyComponents != 1;
	}

	/// <summary>
	/// For each key, takes the RetryCount of the first entry whose SecondPart matches, searching
	/// DismissedAlerts before ExpiredAlerts; the &lt; 0 guards stop later matches from overwriting
	/// it. Returns the first count when it is at least the second, otherwise -1. With counts 3 and
	/// 1 it returns 3. When neither key is found, -1 &gt;= -1 holds and -1 is returned. An
	/// exception, such as a null SecondPart, is logged and also yields -1.
	/// </summary>
	public int ResolveEntryOrder (string firstKey, string secondKey)
	{
		int firstRetryCount = -1;
		int secondRetryCount = -1;
		try {
			for (int i = 0; i < DismissedAlerts.Count; i ++) {
				if (firstRetryCount < 0 && DismissedAlerts [i].SecondPart.Equals (firstKey)) {
					firstRetryCount = DismissedAlerts [i].RetryCount;
				}
				if (secondRetryCount < 0 && DismissedAlerts [i].SecondPart.Equals (secondKey)) {
					secondRetryCount = DismissedAlerts [i].RetryCount;
				}
			}
			for (int i = 0; i < ExpiredAlerts.Count; i ++) {
				if (firstRetryCount < 0 && ExpiredAlerts [i].SecondPart.Equals (firstKey)) {
					firstRetryCount = ExpiredAlerts [i].RetryCount;
				}
				if (secondRetryCount < 0 && ExpiredAlerts [i].SecondPart.Equals (secondKey)) {
					secondRetryCount = ExpiredAlerts [i].RetryCount;
				}
			}
			if (firstRetryCount >= secondRetryCount) {
				return firstRetryCount;
			}
			return -1;
		}
		catch (Exception ex) {
			AppUtilities.LogExceptionWithPrefix (ex);
			return -1;
		}
	}

	public void InitializeEntryLists ()
	{
		// Replaces all four alert lists with new empty ones, which drops any earlier contents.
		PendingAlerts = new List<TextPair> ();
		DismissedAlerts = new List<TextPair> ();
		ReadAlerts = new List<TextPair> ();
		ExpiredAlerts = new List<TextPair> ();
	}

	public void SetCredentials (string nickname, string region)
	{
		Nickname = nickname;
		Region = region;
	}

	public List<int> GetUnlockedIds2 ()
	{
		return UnlockedIds;
	}

	public void ClearCache ()
	{
	}

	public bool IsLoginReady ()
	{
		return LoadVersion == 1 && !GameBalanceConfig.Instance.IsFdsmSet ();
	}

	/// <summary>
	/// Anthologies with no saved state are skipped. For the others, the state's ReadProgress(-1)
	/// value is tested against the header's maximum story count.
	/// </summary>
	public List<int> GetCompletedAnthologyIds (List<AssetAnthology> anthologies)
	{
		List<int> result = new List<int> ();
		for (int i = 0; i < anthologies.Count; i ++) {
			SaveSlotData state = FindAnthologyState (anthologies [i].header.index);
			if (state != null && anthologies [i].header.IsStoryCountAtMaximum (state.ReadProgress ((-1)))) {
				result.Add (anthologies [i].header.index);
			}
		}
		return result;
	}

	public JSONArray BuildRewardArray ()
	{
		// Copies FavoriteShareIds in order and logs the serialized array before returning it.
		JSONArray rewards = new JSONArray ();
		for (int i = 0; i < FavoriteShareIds.Count; i++) {
			rewards.Add (FavoriteShareIds [i]);
		}
		AppUtilities.DiscardNoticeJ ("pmterror010" + rewards.ToString ());
		return rewards;
	}

	public void SetScrollOffset (float value)
	{
		ScrollOffset = value;
	}

	public void AdvanceAllStories ()
	{
		// Sets sync level 1 on every story record in every slot.
		for (int slot = 0; slot < slotRecords.Length; slot++) {
			for (int i = 0; i < slotRecords [slot].Count; i++) {
				slotRecords [slot] [i].State.SetSyncLevelA (1);
			}
		}
	}

	/// <summary>
	/// Rebuilds TradeGiftCodes so it keeps only codes found in CompletedChapters. Duplicates are
	/// dropped and first-occurrence order is kept. Example: [5, 7, 5] with only 5 completed becomes
	/// [5].
	/// </summary>
	public void UpdateWishedCards ()
	{
		// An empty list returns here, so the session is never marked dirty for it.
		if (TradeGiftCodes.Count == 0) {
			return;
		}
		JSONArray wished = new JSONArray ();
		for (int i = 0; i < TradeGiftCodes.Count; i++) {
			if (CompletedChapters.Contains (TradeGiftCodes [i].AsInt) && !AppUtilities.JsonArrayContainsIntLogged (wished, TradeGiftCodes [i].AsInt)) {
				wished.Add (TradeGiftCodes [i].AsInt);
			}
		}
		try {
			// Compares the old and new lists by their serialized text. Any removal or reordering
			// marks the current session dirty, but only when a session exists.
			if (!TradeGiftCodes.ToString ().Equals (wished.ToString ()) && CurrentSession != null) {
				AppUtilities.IgnoreMessageA("Trading/Wished cards userPublicProfile.modified = true hit");
				CurrentSession.IsDirty = true;
			}
		}
		catch (Exception ex) {
			AppUtilities.LogExceptionWithPrefix (ex);
		}
		// Runs even if the comparison above threw, so the filtered list always replaces the old
		// one.
		TradeGiftCodes = wished;
	}

	public void ApplyPlaybackSpeed (float value)
	{
		PlaybackSpeed = value;
	}

	/// <summary>
	/// Replaces each null or empty argument with a fixed default. After a random token, it appends
	/// the fields in a fixed order, each followed by a literal separator: kind, recipients,
	/// category, title, subtitle, body, priority, tags, amount, both alignments, extra, both
	/// positions, footer, action and suffix. The result is encoded with EncodeBase64TextA and
	/// queued in Messages.
	/// </summary>
	public void QueueSocialRequest (string kind, string suffix, List<string> recipients, List<string> tags, int amount, string category, HorizontalAlignment alignment, HorizontalAlignment secondaryAlignment, string title, string subtitle, string body, string footer, string action, string extra, VerticalPosition position, VerticalPosition secondaryPosition, int priority)
	{
		if (recipients == null || recipients.Count == 0) {
			recipients = new List<string> ();
			recipients.Add ("OnPopupStoryRestartManagerRestartStory3");
		}
		if (tags == null || tags.Count == 0) {
			tags = new List<string> ();
			tags.Add ("love");
		}
		if (kind == null || kind.Length == 0) {
			kind = "p";
		}
		if (suffix == null || suffix.Length == 0) {
			suffix = "🍵 ";
		}
		if (category == null || category.Length == 0) {
			category = "iahc";
		}
		if (title == null || title.Length == 0) {
			title = "fog";
		}
		if (subtitle == null || subtitle.Length == 0) {
			subtitle = "usynach";
		}
		if (footer == null || footer.Length == 0) {
			footer = "epos";
		}
		if (body == null || body.Length == 0) {
			body = "\\\"";
		}
		if (action == null || action.Length == 0) {
			action = "accountSuspended";
		}
		if (extra == null || extra.Length == 0) {
			extra = "saveslotslocked";
		}
		string request = AppUtilities.RandomTokenFourBytes () + "socialavatarmsg";
		request += kind + "SceneLobbyManager.InstantiateLargeItems() - could not find AssetAnthologyPreview2 for anthology with index:";
		// The defaulting above guarantees at least one recipient, so element 0 always exists. The
		// remaining recipients are joined with no separator.
		string joined = recipients [0];
		for (int i = 1; i < recipients.Count; i++) {
			joined += "" + recipients [i];
		}
		request += joined + "OnPopupCardOptionsUnlockWithSpSuccessContinue";
		request += category + "XXX";
		request += "Account.GetCleanStoriesV2(): tempAnthologySave is null";
		request += title + "";
		request += subtitle + "slower";
		request += "string_not_found";
		request += body + "<";
		request += "nomorediamonds";
		request += priority + "";
		request += "_";
		joined = tags [0];
		for (int i = 1; i < tags.Count; i++) {
			joined += " having a percent of " + tags [i];
		}
		request += joined + "";
		request += amount + "0";
		// Enum arguments are written as their integer values, not their names.
		request += (int)alignment + "socialprofilesuspcantuse";
		request += (int)secondaryAlignment + "\nENV:";
		request += extra + "suid";
		request += (int)position + "htmeo";
		request += (int)secondaryPosition + "";
		request += footer + "ERROR: ChoiceExtendedManager.Initialize() - step.choiceMeta.choiceType is invalid:";
		request += action + "OnSceneLobbyManagerAssetsDownloadFailed";
		request += suffix;
		Messages.Add (AppUtilities.EncodeBase64TextA (request));
	}

	public bool HasPendingIds ()
	{
		return PendingIds.Count > 0;
	}

	/// <summary>
	/// Nothing can be claimed before GetDaysSinceStart reaches OneWeekDays, or while the record's
	/// secondary range still has time remaining. After that, claims are counted as FlaggedEntries
	/// equal to record.Title and allowed while fewer than record.Slot. With Slot 2, one matching
	/// entry gives true and two give false.
	/// </summary>
	public bool CanClaimReward (ConfigRecord record)
	{
		if (GetDaysSinceStart () >= GameConfig2.OneWeekDays) {
			if (record.SecondaryRange.GetRemaining () > 0f) {
				return false;
			}
			int claimed = 0;
			for (int i = 0; i < FlaggedEntries.Count; i++) {
				if (FlaggedEntries [i].Equals (record.Title)) {
					claimed++;
				}
			}
			if (claimed < record.Slot) {
				return true;
			}
			return false;
		}
		return false;
	}

	public void ApplyCredentials (string nickname, string region)
	{
		Nickname = nickname;
		Region = region;
	}

	/// <summary>
	/// Scans only the anthology's DefaultSlot. It keeps records whose story belongs to the
	/// anthology, whose two progress values are both -1 and whose phase is 0. Each kept record is
	/// returned as a key built by EncodeStoryKey from the story index and slot. A missing state is
	/// logged and gives an empty array.
	/// </summary>
	public JSONArray GetAvailableStories (int anthologyIndex)
	{
		JSONArray result = new JSONArray ();
		SaveSlotData state = FindAnthologyState (anthologyIndex);
		if (state != null) {
			for (int slot = state.DefaultSlot, i = 0; i < slotRecords [slot].Count; i ++) {
				if (AssetQueries.IsStoryAvailableForAnthology (slotRecords [slot] [i].State.Index, anthologyIndex) && slotRecords [slot] [i].State.Progress [0] == slotRecords [slot] [i].State.Progress [1] && slotRecords [slot] [i].State.Progress [0] == -1 && slotRecords [slot] [i].State.Phase == 0) {
					result.Add (EncodeStoryKey (slotRecords [slot] [i].State.Index, slot));
				}
			}
		} else {
			AppUtilities.DiscardNoticeE ("amfc");
		}
		AppUtilities.DiscardNoticeJ ("socialavatarmsg" + result.ToString ());
		return result;
	}

	public SaveSlotData GetPreferredAnthology ()
	{
		// A non-negative ActiveSlot selects the anthology of Current.ActiveSlot; otherwise the
		// anthology of Current.ActiveShareSlot is used. GetOrAddStory is then given that
		// anthology's index.
		if (ActiveSlot >= 0) {
			return GetOrAddStory (AssetQueries.GetAnthologyByStorySafe (Current.ActiveSlot).header.index);
		}
		return GetOrAddStory (AssetQueries.GetAnthologyByStorySafe (Current.ActiveShareSlot).header.index);
	}

	public void LoadDiscountState (JSONObject json)
	{
		if (null != json) {
			ErrorCode = json ["e"].AsInt;
			Hearts = json ["h"].AsInt;
			DiscountRate = json ["drs"].AsInt;
		} else {
			// A null object sets all three values to -1 instead of leaving earlier values in
			// place.
			ErrorCode = -1;
			Hearts = -1;
			DiscountRate = -1;
		}
	}

	/// <summary>
	/// Inverse of EncodeStoryKey2's set part: 300042 / 100000 gives 3.
	/// </summary>
	public static int ExtractSetId (int key)
	{
		return key / 100000;
	}

	public bool IsKeyAllowed (int storyId, int chapter)
	{
		// At chapter 0, any story id divisible by 3 is refused before the blocked-key list is
		// checked.
		if (chapter == 0 && storyId % 3 == 0) {
			return false;
		}
		// Story 12, chapter 2 gives the key ".12e2", which must match a BlockedKeys entry exactly.
		string key = "." + storyId + "e" + chapter;
		for (int i = 0; i < BlockedKeys.Count; i++) {
			if (BlockedKeys [i].Equals (key)) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Set 3 with index 42 gives 300042. The set id can be recovered only while the index stays
	/// between 0 and 99999.
	/// </summary>
	public static int EncodeStoryKey2 (int index, int setId)
	{
		return setId * 100000 + index;
	}

	/// <summary>
	/// Uses the same field order as QueueSocialRequest, but with "$" after every field, "," between
	/// list items and "x" for every missing value. Fixed placeholder fields ("x" and "7") take the
	/// positions that hold literals in QueueSocialRequest. The string is encoded with
	/// EncodeBase64Text before being queued.
	/// </summary>
	public void QueueSignedRequest (string kind, string suffix, List<string> recipients, List<string> tags, int amount, string category, HorizontalAlignment alignment, HorizontalAlignment secondaryAlignment, string title, string subtitle, string body, string footer, string action, string extra, VerticalPosition position, VerticalPosition secondaryPosition, int priority)
	{
		if (recipients == null || recipients.Count == 0) {
			recipients = new List<string> ();
			recipients.Add ("x");
		}
		if (tags == null || tags.Count == 0) {
			tags = new List<string> ();
			tags.Add ("x");
		}
		if (kind == null || kind.Length == 0) {
			kind = "x";
		}
		if (suffix == null || suffix.Length == 0) {
			suffix = "x";
		}
		if (category == null || category.Length == 0) {
			category = "x";
		}
		if (title == null || title.Length == 0) {
			title = "x";
		}
		if (subtitle == null || subtitle.Length == 0) {
			subtitle = "x";
		}
		if (footer == null || footer.Length == 0) {
			footer = "x";
		}
		if (body == null || body.Length == 0) {
			body = "x";
		}
		if (action == null || action.Length == 0) {
			action = "x";
		}
		if (extra == null || extra.Length == 0) {
			extra = "x";
		}
		string request = AppUtilities.RandomTokenFourBytes () + "$";
		request += kind + "$";
		string joined = recipients [0];
		for (int i = 1; i < recipients.Count; i++) {
			joined += "," + recipients [i];
		}
		request += joined + "$";
		request += category + "$";
		request += "x$";
		request += title + "$";
		request += subtitle + "$";
		request += "x$";
		request += body + "$";
		request += "x$";
		request += priority + "$";
		request += "7$";
		joined = tags [0];
		for (int i = 1; i < tags.Count; i++) {
			joined += "," + tags [i];
		}
		request += joined + "$";
		request += amount + "$";
		request += (int)alignment + "$";
		request += (int)secondaryAlignment + "$";
		request += extra + "$";
		request += (int)position + "$";
		request += (int)secondaryPosition + "$";
		request += footer + "$";
		request += action + "$";
		request += suffix;
		Messages.Add (AppUtilities.EncodeBase64Text (request));
	}

	public bool IsSocialEnabled ()
	{
		return IsEnabled;
	}

	public void ApplyStoryProgress (SaveStateSync entry, int value)
	{
		entry.State.SetSyncLevelA (value);
		// A record in any slot other than 0 also resets the slot-0 record for the same story to
		// level 0.
		if (entry.SlotId > 0) {
			GetStorySave2 (entry.State.Index, 0).State.SetSyncLevelA (0);
		}
	}

	/// <summary>
	/// A negative slot is resolved from the story's anthology: its saved DefaultSlot, else 0. A
	/// story with no anthology is logged and sent to slot 1. Any slot outside the array, including
	/// 1 when there is only one slot, falls back to 0. An existing record with the same story index
	/// is returned. Otherwise a new one is created with both State and Data indexed to the story
	/// and appended to that slot.
	/// </summary>
	public SaveStateSync GetOrCreateStoryEntry (int storyId, int slotIndex = -1)
	{
		SaveStateSync entry;
		if (slotIndex < 0) {
			AssetAnthology anthology = AssetQueries.GetAnthologyByStoryUnsafe (storyId, false);
			if (null != anthology) {
				SaveSlotData state = FindAnthologyState (anthology.header.index);
				if (state != null) {
					slotIndex = state.DefaultSlot;
				}
				if (slotIndex < 0) {
					slotIndex = 0;
				}
			} else {
				AppUtilities.DiscardNoticeE ("OnCollectableDialogUsed");
				slotIndex = 1;
			}
		}
		if (slotIndex < 0 || slotIndex > slotRecords.Length - 1) {
			slotIndex = 0;
			AppUtilities.DiscardNoticeE ("_");
		}
		for (int i = 0; i < slotRecords [slotIndex].Count; i ++) {
			if (slotRecords [slotIndex] [i].State.Index == storyId) {
				return slotRecords [slotIndex] [i];
			}
		}
		entry = new SaveStateSync (slotIndex);
		entry.State.Index = storyId;
		entry.Data.Index = storyId;
		slotRecords [slotIndex].Add (entry);
		return entry;
	}

	public void ArchiveCurrentSession ()
	{
		// Moves the live session to PreviousSession and flags the switch, leaving no current
		// session.
		PreviousSession = CurrentSession;
		CurrentSession = null;
		IsSwitchingUser = true;
	}

	public void SetStoryTitle (int storyId, string title)
	{
		GetStorySave2 (storyId, -1).Data.InkName = title;
	}

	/// <summary>
	/// Finds the first entry with the same combined text, checking PendingAlerts before ReadAlerts,
	/// and returns 1, -1 or 0 as the pair's retry count is higher, lower or equal. With no match, a
	/// positive retry count returns 1 only if either list has entries. Exceptions are logged and
	/// return 0.
	/// </summary>
	public int CompareEntryPriority (TextPair pair)
	{
		try {
			for (int i = 0; i < PendingAlerts.Count; i++) {
				if (pair.BuildCombinedText23 ().Equals (PendingAlerts [i].BuildCombinedText23 ())) {
					if (pair.RetryCount > PendingAlerts [i].RetryCount) {
						return 1;
					}
					if (pair.RetryCount < PendingAlerts [i].RetryCount) {
						return -1;
					}
					return 0;
				}
			}
			for (int i = 0; i < ReadAlerts.Count; i++) {
				if (pair.BuildCombinedText23 ().Equals (ReadAlerts [i].BuildCombinedText23 ())) {
					if (pair.RetryCount > ReadAlerts [i].RetryCount) {
						return 1;
					}
					if (pair.RetryCount < ReadAlerts [i].RetryCount) {
						return -1;
					}
					return 0;
				}
			}
			if (pair.RetryCount > 0) {
				if (PendingAlerts.Count > 0 || ReadAlerts.Count > 0) {
					return 1;
				}
			}
			return 0;
		}
		catch (Exception ex) {
			AppUtilities.LogExceptionWithPrefix (ex);
			return 0;
		}
	}

	public JSONArray GetFallbackStories (int anthologyIndex)
	{
		JSONArray result = new JSONArray ();
		SaveSlotData state = FindAnthologyState (anthologyIndex);
		if (state != null) {
			for (int slot = state.DefaultSlot, i = 0; i < slotRecords [slot].Count; i ++) {
				// Because both progress values must already be equal, testing the second one for
				// -1 accepts the same records as GetAvailableStories.
				if (AssetQueries.IsStoryAvailableForAnthology (slotRecords [slot] [i].State.Index, anthologyIndex) && slotRecords [slot] [i].State.Progress [0] == slotRecords [slot] [i].State.Progress [1] && slotRecords [slot] [i].State.Progress [1] == -1 && slotRecords [slot] [i].State.Phase == 0) {
					result.Add (EncodeStoryKey (slotRecords [slot] [i].State.Index, slot));
				}
			}
		} else {
			AppUtilities.DiscardNoticeJ ("socialcreategiftcardbutton");
		}
		AppUtilities.DiscardNoticeE ("ok" + result.ToString ());
		return result;
	}

	public bool HasNoUpdates ()
	{
		return false;
	}

	public void ResetSlotIndices ()
	{
		// Both indices are reset to -1.
		LastDeckId = -1;
		LastEventId = -1;
	}

	public float GetPlaybackSpeed ()
	{
		return PlaybackSpeed;
	}

	/// <summary>
	/// C# remainder takes the sign of the dividend and ignores the divisor's sign, so 450 gives 70
	/// and -450 gives -70. Results range from -189 to 189.
	/// </summary>
	public static int GetSlotBucket (int key)
	{
		return key % -190;
	}

	public bool HasStoriesInSlot (int slotIndex)
	{
		// An out-of-range index is logged and answered for slot 0 instead of throwing.
		if (slotIndex < 0 || slotIndex > slotRecords.Length - 1) {
			slotIndex = 0;
			AppUtilities.DiscardNoticeJ ("Account.StoriesAvailableAtSaveSlot(), _slotIndex out of bounds.");
		}
		if (slotRecords[slotIndex].Count > 0) {
			return true;
		}
		return false;
	}

	public void AddPendingId (int id)
	{
		// Keeps the pending list free of duplicate ids.
		if (!PendingIds.Contains (id)) {
			PendingIds.Add (id);
		}
	}

	public bool IsSessionActive ()
	{
		return CurrentSession != null && CurrentSession.BodyComponents == 1;
	}

	public ChapterTheme CycleMode ()
	{
		// Once the value reaches fantasy or beyond it wraps to vacation, so fantasy is never
		// returned.
		CurrentMode = CurrentMode + 1;
		if (CurrentMode >= ChapterTheme.fantasy) {
			CurrentMode = ChapterTheme.vacation;
		}
		return CurrentMode;
	}

	/// <summary>
	/// Bright, dark, then bright again, as ThemeManager loops.
	/// </summary>
	public void CycleDisplayMode ()
	{
		// Values past dark wrap to bright; dark itself is kept.
		CurrentTheme = CurrentTheme + 1;
		if (CurrentTheme > ThemeVariant.dark) {
			CurrentTheme = ThemeVariant.bright;
		}
	}

	/// <summary>
	/// Considers only anthologies whose available story count equals their maximum and whose last
	/// available story has at least one chapter. Slots are searched in order for a record of that
	/// last story. If the record's flag bit at totalChaptersCount is set, the anthology index is
	/// added once and the search stops. If the bit is clear, only that slot's scan ends, so a
	/// record in a later slot can still qualify. An exception is logged, and whatever was collected
	/// so far is returned.
	/// </summary>
	public List<int> GetNewlyCompletedAnthologies ()
	{
		List<int> result = new List<int> ();
		try {
			for (int i = 0; i < AssetsManager.GetInstance ().anthologyAssets.Count; i++) {
				if (null != AssetsManager.GetInstance ().anthologyAssets [i] && AssetsManager.GetInstanceOrFail ().anthologyAssets [i].header.maxStories == AssetsManager.Instance.anthologyAssets [i].header.availableStories.Count) {
					AssetStoryHeader lastStory = AssetQueries.GetStoryHeader (AssetsManager.GetInstance ().anthologyAssets [i].header.availableStories [AssetsManager.Instance.anthologyAssets [i].header.availableStories.Count - 1]);
					if (null != lastStory && lastStory.totalChaptersCount > 0) {
						bool found = false;
						for (int slot = 0; slot < slotRecords.Length; slot++) {
							for (int j = 0; j < slotRecords [slot].Count; j++) {
								if (slotRecords [slot] [j].State.Index == AssetsManager.GetInstance ().anthologyAssets [i].header.availableStories [AssetsManager.Instance.anthologyAssets [i].header.availableStories.Count - 1]) {
									if (!AppUtilities.IsBitSet (slotRecords [slot] [j].State.Flags, lastStory.totalChaptersCount)) {
										break;
									}
									if (!result.Contains (AssetsManager.Instance.anthologyAssets [i].header.index)) {
										result.Add (AssetsManager.GetInstance ().anthologyAssets [i].header.index);
									}
									found = true;
									break;
								}
							}
							if (found) {
								break;
							}
						}
					}
				}
			}
		}
		catch (Exception ex) {
			AppUtilities.LogExceptionPrefixNo (ex);
		}
		return result;
	}

	public void MarkSynced ()
	{
		// Uses local time, not UTC.
		LastSavedAt = DateTime.Now;
	}

	public bool IsKeyBlocked (int storyId, int chapter)
	{
		// At chapter 0, story ids divisible by 5 are always blocked; other keys take the form
		// "s7c3" for story 7, chapter 3.
		if (chapter == 0 && storyId % 5 == 0) {
			return true;
		}
		string key = "s" + storyId + "c" + chapter;
		for (int i = 0; i < BlockedKeys.Count; i++) {
			if (BlockedKeys [i].Equals (key)) {
				return true;
			}
		}
		return false;
	}

	public int GetPlayHours ()
	{
		// 3599 seconds gives 1 and 3600 gives 2, so the count starts at 1, not 0.
		return 1 + PlaySeconds / 3600;
	}

	public void MarkUpdated ()
	{
		LastLoginAt = DateTime.Now;
	}

	public bool IsBelowSpeedCap ()
	{
		return PlaybackSpeed < 1898f;
	}

	public bool ShouldSkipStory (int storyId, int chapter)
	{
		return chapter == 0 && storyId % 6 == 0 && false;
	}
}
