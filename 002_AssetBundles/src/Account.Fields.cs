/*
 * Holds one user's account state: anthology and story id lists, alerts, currencies kept as
 * KeyedInt values, profile strings and timestamps. The constructor fills slotRecords with
 * BucketCount empty buckets of SaveStateSync records. FindCompletableAnthologies and
 * FindUnstartedAnthologies cross-check those buckets against the anthology assets held by
 * AssetsManager. Other helpers keep a capped id list, filter released anthologies, consume a dirty
 * flag and add wished cards while marking the current session dirty. Current hands out one lazily
 * created instance that loads itself from file on first access.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using System;

public partial class Account {
    
    /// <summary>
    /// Keeps FavoriteShareIds at three entries in insertion order: when three or more are present,
    /// the oldest at index 0 is dropped before the add, e.g. [5,6,7] plus 8 gives [6,7,8]. An id
    /// already present is ignored and not moved to the end.
    /// </summary>
    public void AddRecentItem(int itemId) {
        if (!FavoriteShareIds.Contains(itemId)) {
            if (FavoriteShareIds.Count > 2) {
                FavoriteShareIds.RemoveAt(0);
            }
            FavoriteShareIds.Add(itemId);
        }
    }
    
    public List<int> ReleasedAnthologies = new List<int>();
    
    public List<int> FinishedAnthologies = new List<int>();
    
	private List<int> pendingAnthologies = new List<int>();
    
	private List<int> pendingStories = new List<int>();
	private List<int> neverFinishedAnthologies = new List<int>();

    private List<int> bookmarkedAnthologies = new List<int>();
    
	private List<int> hiddenAnthologies = new List<int>();
	private List<int> archivedAnthologies = new List<int>();
    
    public List<int> LinkedIds = new List<int>();
    
    private List<int> UnlockedIds = new List<int>();
    
    private List<int> unlockedStories = new List<int>();
    
    private List<int> readStories = new List<int>();
    
    private List<int> seenAnthologies = new List<int>();
    
    public float PlaybackSpeed = 1.0f;
    
    public float ScrollOffset = 1.0f;
    
	public string CurrentLocale = "";
    
	private List<TextPair> PendingAlerts = new List<TextPair>();
	private List<TextPair> ReadAlerts = new List<TextPair>();
	private List<TextPair> DismissedAlerts = new List<TextPair>();
	private List<TextPair> ExpiredAlerts = new List<TextPair>();
    
    public int Notifications = 1;
    
    public int LoadVersion = 1;
    
    public ThemeVariant CurrentTheme = ThemeVariant.dark;
    
    public string AvatarUrl = "";
    
    private List<int> PendingIds = new List<int>();
    
    private List<SaveSlotData> AnthologyStates = new List<SaveSlotData>();
    
    public string DeviceId = "";
    
    public string Email = "";
    
    private string authToken = "";
	
	private List<string> BlockedKeys = new List<string>();
    
    public List<LobbyData> Profiles = new List<LobbyData>();
    
    public int ActiveSlot = -1;
    
    public int ActiveAnthologySlot = -1;
    
	public List<int> ActiveShareList = new List<int>();
	public List<int> ActiveShareListV2 = new List<int>();
    
    public List<string> FlaggedEntries = new List<string>();
    
    public List<int> FavoriteIds = new List<int>();
    
    public List<int> FavoriteShareIds = new List<int>();
    
    public int ActiveShareSlot = -1;
    
    public DateTime CreatedAt = DateTime.Now;
    
    public DateTime LastLoginAt = DateTime.Now;
    
    public DateTime LastSavedAt = DateTime.Now;
    
	public List<string> Messages = new List<string>();
    
    public string Nickname = "";
    
    public string Region = "";
    
    public string Country = "";
    
    public string ReplacementUserId = "";
    
    public JSONArray PurchaseLog = new JSONArray();
    
	public JSONArray TradeGiftCodes = new JSONArray();
    
	public List<string> Notes = new List<string>();
    
    public List<int> CompletedChapters = new List<int>();
    
    public List<int> UnlockedChapters = new List<int>();
    
    public List<int> BlockedIds = new List<int>();
    
    public string Bio = "";
    
    public List<string> Aliases = new List<string>();
    
    public KeyedInt Gold = new KeyedInt(0);
    
    public KeyedInt Gems = new KeyedInt(0);
    
    public KeyedInt Tickets = new KeyedInt(0);
    
    public KeyedInt FirstTypeGained = new KeyedInt(0);
    
    public KeyedInt FirstTypeSpent = new KeyedInt(0);
    
    public KeyedInt Tokens = new KeyedInt(0);
    
    public KeyedInt Hearts2 = new KeyedInt(0);
    
    public KeyedInt Scrolls = new KeyedInt(0);
    
    public KeyedInt Coupons = new KeyedInt(0);
    
    public string ProfileImage = "";
    
	public List<ResponseParser> CardEntries = new List<ResponseParser>();
    
	public int LastCardId = -1;
	public int LastDeckId = -1;
	public int LastEventId = -1;
	public int LastBattleId = -1;
	public int LastHeaderId = -1;
	public int ErrorCode = -1;
	public int Hearts = -1;
	public int DiscountRate = -1;
	public int LastTrophyId = -1;
    
    /// <summary>
    /// Each bucket must be a real list, because both anthology scans walk every bucket of
    /// slotRecords and would throw on a null one.
    /// </summary>
    public Account() {
		slotRecords = new List<SaveStateSync>[BucketCount];
		for(int a = 0; a < slotRecords.Length; a++) {
			slotRecords[a] = new List<SaveStateSync>();
		}
	}
    
	/// <summary>
	/// An anthology qualifies when all of its stories are available (maxStories equals the
	/// availableStories count) and its last story has more than one chapter. A save record for that
	/// last story must also have the bit for the final chapter set in Flags. The scan starts at
	/// asset index 1, so anthologyAssets[0] is never checked.
	/// </summary>
	public List<int> FindCompletableAnthologies() {
		List<int> result = new List<int>();
		try{
			for(int a = 1; a < AssetsManager.GetInstanceOrFail().anthologyAssets.Count; a++) {
				if(null != AssetsManager.Instance.anthologyAssets[a] && AssetsManager.Instance.anthologyAssets[a].header.maxStories == AssetsManager.GetInstance().anthologyAssets[a].header.availableStories.Count) {
					AssetStoryHeader lastStoryHeader = AssetQueries.GetStoryHeader(AssetsManager.GetInstance().anthologyAssets[a].header.availableStories[AssetsManager.GetInstanceOrFail().anthologyAssets[a].header.availableStories.Count-1]);
					if(null != lastStoryHeader && lastStoryHeader.totalChaptersCount > 1) {
						bool found = false;
						for(int b = 0; b < slotRecords.Length; b ++) {
							for(int c = 0; c < slotRecords[b].Count; c ++) {
								// Inside a bucket, only the first record matching the last story
								// counts; if its bit is clear the scan moves on to the next bucket
								// rather than stopping.
								if(slotRecords[b][c].State.Index == AssetsManager.Instance.anthologyAssets[a].header.availableStories[(AssetsManager.Instance.anthologyAssets[a].header.availableStories.Count-1)]) {
									// The bit index is zero-based, so a story with 5 chapters is
									// tested at bit 4.
									if(!AppUtilities.IsBitSet(slotRecords[b][c].State.Flags, lastStoryHeader.totalChaptersCount - 1)) {
										break;
									}
									else {
										if(!result.Contains(AssetsManager.GetInstanceOrFail().anthologyAssets[a].header.index)) {
											result.Add(AssetsManager.GetInstanceOrFail().anthologyAssets[a].header.index);
										}
										found = true;
										break;
									}
								}
							}
							if(found) {
								break;
							}
						}
					}
				}
			}
		}
		catch(Exception ex) {
			// Any exception ends the scan early, and the ids collected so far are still returned.
			AppUtilities.LogExceptionPrefixNo(ex);
		}
		return result;
	}
    
    /// <summary>
    /// Read-and-clear: this returns true once after isDirty is set, then false until it is set
    /// again.
    /// </summary>
    public bool TakeDirtyFlag() {
        bool a = isDirty;
        isDirty = false;
        return a;
    }
    
    /// <summary>
    /// A card already in TradeGiftCodes returns at once and leaves the session flag untouched.
    /// Otherwise the session, if any, is marked dirty before the id is appended.
    /// </summary>
    public void AddWishedCard3(int cardId) {
        if (AppUtilities.JsonArrayContainsIntLogged(TradeGiftCodes, cardId)) {
            return;
        }
        if (null != CurrentSession) {
            AppUtilities.IgnoreMessageA("Trading/Wished cards userPublicProfile.modified = true hit");
            CurrentSession.IsDirty = true;
        }
        TradeGiftCodes.Add(cardId);
    }
    
    /// <summary>
    /// Only the anthology and story id lists are emptied. Favorites, alerts, currencies,
    /// BlockedKeys and slotRecords keep their contents.
    /// </summary>
    public void ClearCaches() {
        pendingAnthologies.Clear();
        pendingStories.Clear();
        ReleasedAnthologies.Clear();
        neverFinishedAnthologies.Clear();
        LinkedIds.Clear();
        UnlockedIds.Clear();
        FinishedAnthologies.Clear();
        unlockedStories.Clear();
        readStories.Clear();
        seenAnthologies.Clear();
        bookmarkedAnthologies.Clear();
        hiddenAnthologies.Clear();
        archivedAnthologies.Clear();
    }
    
    /// <summary>
    /// ScrollOffset starts at 1.0, so this is true until a larger value is stored.
    /// </summary>
    public bool IsViewportNarrow() {
        return ScrollOffset < 1564f;
    }
    
    /// <summary>
    /// Completed anthologies are excluded first. An anthology is counted as started only when a
    /// record for its first available story returns false from AreBothSlotsUnset. A matching record that
    /// returns true stops that bucket's scan, but later buckets are still searched.
    /// </summary>
    public List<int> FindUnstartedAnthologies() {
        // Anthologies listed here are skipped before any save record is inspected.
        List<int> completedIds = GetCompletedAnthologyIds();
        List<int> result = new List<int>();
        try {
            // Unlike the completable scan, this loop includes asset index 0.
            for (int i = 0; i < AssetsManager.Instance.anthologyAssets.Count; i++) {
                if (null != AssetsManager.Instance.anthologyAssets[i] && !completedIds.Contains(AssetsManager.Instance.anthologyAssets[i].header.index)) {
                    bool started = false;
                    for (int b = 0; b < slotRecords.Length; b++) {
                        for (int c = 0; c < slotRecords[b].Count; c++) {
                            // An anthology whose availableStories list is empty throws here, and
                            // the catch below then returns the ids gathered up to that point.
                            if (slotRecords[b][c].State.Index == AssetsManager.Instance.anthologyAssets[i].header.availableStories[0]) {
                                if (slotRecords[b][c].State.AreBothSlotsUnset()) {
                                    break;
                                }
                                started = true;
                                break;
                            }
                        }
                        if (started) {
                            break;
                        }
                    }
                    // The check on header.index keeps an anthology index from being listed twice
                    // when two assets share it.
                    if (!started && !result.Contains(AssetsManager.Instance.anthologyAssets[i].header.index)) {
                        result.Add(AssetsManager.Instance.anthologyAssets[i].header.index);
                    }
                }
            }
        }
        catch (Exception e) {
            AppUtilities.LogExceptionWithPrefix(e);
        }
        return result;
    }
    
    public void RemoveClaimKey(int ownerId, int entryId) {
        // For owner 12 and entry 7 the key is "uid12</i>7".
        string key = "uid" + ownerId.ToString() + "</i>" + entryId.ToString();
        for (int i = 0; i < BlockedKeys.Count; i++) {
            // Only the first matching key is removed; any duplicates stay in BlockedKeys.
            if (BlockedKeys[i].Equals(key)) {
                BlockedKeys.RemoveAt(i);
                return;
            }
        }
    }
	
	/// <summary>
	/// Returns 0 both when the story maps to no anthology and when the anthology has no saved
	/// state. Only the first of those cases is logged.
	/// </summary>
	public int GetSaveSlotForStory(int storyId) {
		AssetAnthology anthology = AssetQueries.GetAnthologyByStoryUnsafe(storyId, true);
		if(null != anthology) {
			SaveSlotData state = FindAnthologyState(anthology.header.index);
			if(state != null) {
				return state.DefaultSlot;
			}
			else {
				return 0;
			}
		}
		else {
			AppUtilities.DiscardNoticeJ("Account.GetSaveSlotForStory(), tempAnthologyAsset is null, using default slot index.");
			return 0;
		}
	}
    
    /// <summary>
    /// Keeps the last six decimal digits, e.g. 3000042 gives 42. C# takes the remainder's sign from
    /// the dividend, so -3000042 gives -42.
    /// </summary>
    public static int GetBaseId(int storyId) {
		return storyId % 1000000;
	}
    
    /// <summary>
    /// The result keeps the order and any duplicates of ReleasedAnthologies, dropping entries
    /// absent from the fully released list.
    /// </summary>
    public List<int> GetReleasedWithProgress(List<AssetAnthology> anthologies) {
        List<int> fullyReleased = GetFullyReleasedAnthologies2(anthologies);
        List<int> result = new List<int>();
        try {
            int i;
            for (i = 0; i < ReleasedAnthologies.Count; i++) {
                if (fullyReleased.Contains(ReleasedAnthologies[i])) {
                    result.Add(ReleasedAnthologies[i]);
                }
            }
        }
        catch (Exception e) {
            AppUtilities.DiscardNoticeJ("Account.SRAGetFullyReleasedAnthologiesAndNeverFinishedAndWithProgress(), exception:" + e.ToString());
        }
        return result;
    }
    
    public bool HasPendingPurchase() {
        return false;
    }
    
    /// <summary>
    /// Instance is assigned before LoadFromFile runs, so anything that reads Current during loading
    /// gets this same partly loaded object instead of creating a second one.
    /// </summary>
    public static Account Current {
        get {
            if (null == Instance) {
                Instance = new Account();
                Instance.LoadFromFile();
            }
            return Instance;
        }
    }

    /// <summary>
    /// No connectivity or session state is read to produce this result.
    /// </summary>
    public bool IsOffline() {
        return false;
    }
}
