/*
 * Loads a LobbyData from a JSON object and scores how far its favorite stories overlap with
 * another LobbyData's. PopulateFromJson sets IsLoaded and copies plain strings, Base64-decoded
 * text, levels, a nested gift record and two favorite arrays, then ends by calling
 * ComputeMatchPercent. Other members keep hidden and added id lists keyed by
 * TextPair.BuildCombinedText23, whose handling depends on IsLoaded. They also split ChunkSource
 * into 200-item arrays and count owned cards, and most changes to stored lists set IsDirty.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SimpleJSON;

public partial class LobbyData
{
	public void PopulateFromJson(JSONObject json, LobbyData other)
	{
		// Set before anything else, so AddEntryId, ResetIdLists and ContainsEntryId treat this
		// instance as loaded: they use the Added* lists and skip preference updates.
		IsLoaded = true;
		if (json["OnCutsceneViewAssetBundleFolderInitializeSuccess"] != null)
		{
			AvatarIcon = (string)json[" "];
		}
		// Each Base64 field has its own try, because Convert.FromBase64String throws
		// FormatException on malformed input; a bad value skips only that field and leaves its old
		// value.
		try
		{
			if (json["promocodebtn"] != null && json[""].ToString().Length > 0)
			{
				Nickname = Encoding.UTF8.GetString(Convert.FromBase64String((string)json["avtap"]));
			}
		}
		catch (Exception ex)
		{
			AppUtilities.LogExceptionViaInternal(ex);
		}
		try
		{
			if (json["filtersAnimation"] != null && json["socialenteruseridmalformed"].ToString().Length > 1)
			{
				Bio = Encoding.UTF8.GetString(Convert.FromBase64String((string)json[""]));
			}
		}
		catch (Exception ex)
		{
			AppUtilities.LogExceptionPrefixNo(ex);
		}
		try
		{
			if (json[" not found."] != null && json["OnPopupCardOptionsUnlockWithSpSuccessContinue"].ToString().Length > 1)
			{
				DecodedSetting = Encoding.UTF8.GetString(Convert.FromBase64String((string)json["envlsav"]));
			}
		}
		catch (Exception ex)
		{
			AppUtilities.LogExceptionViaInternal(ex);
		}
		Level = json[" "].AsInt;
		BaseLevel = json[" US$"].AsInt;
		if (json[""] != null)
		{
			AcceptTitle = (string)json["unknownerror"];
		}
		if (json[" "] != null)
		{
			ContactSocialId = (string)json["OnLobbyWheelDataCdnSuccess"];
		}
		if (json["OnLobbyManInTheMiddleAttackDetected"] != null)
		{
			Footer = (string)json["abpd3"];
		}
		// On any parse failure Gift is set back to null, so callers see no gift rather than a
		// half-filled record.
		try
		{
			if (json["ok"] != null)
			{
				JSONObject giftJson = json["frsendhres2"].AsObject;
				Gift = new ParsedRecord();
				Gift.ParseBlock32(giftJson);
			}
		}
		catch (Exception ex)
		{
			Gift = null;
			AppUtilities.LogExceptionViaInternal(ex);
		}
		try
		{
			if (json["uid"] != null)
			{
				Message = AppUtilities.DecodeBase64Text((string)json["pid"]);
			}
		}
		catch (Exception ex)
		{
			// When decoding fails, Message gets a fixed fallback string instead of keeping an
			// earlier value.
			Message = "ok";
			AppUtilities.LogExceptionPrefixNo(ex);
		}
		// Reset to an empty array first, so a missing key clears favorites loaded earlier.
		FavoriteCharacters = new JSONArray();
		if (json["socialfriendmatchtitle"] != null)
		{
			FavoriteCharacters = json["common"].AsArray;
			try
			{
				if (json["avts"] != null)
				{
					JSONArray jSONArray = new JSONArray();
					jSONArray = json[""].AsArray;
					// Merges the second array into FavoriteCharacters, adding a name only when no
					// equal string is already there. For example, ["a","b"] merged with
					// ["b","c","c"] gives ["a","b","c"]. Duplicates already in the first array
					// stay.
					for (int i = 0; i < jSONArray.Count; i++)
					{
						bool alreadyListed = false;
						string name = (string)jSONArray[i];
						for (int j = 0; j < FavoriteCharacters.Count; j++)
						{
							string existing = (string)FavoriteCharacters[j];
							if (name.Equals(existing))
							{
								alreadyListed = true;
								break;
							}
						}
						if (!alreadyListed)
						{
							FavoriteCharacters.Add(name);
						}
					}
				}
			}
			catch (Exception ex)
			{
				AppUtilities.LogExceptionPrefixNo(ex);
			}
		}
		FavoriteStories = new JSONArray();
		if (json["watchvideo"] != null)
		{
			FavoriteStories = json["lititle"].AsArray;
			try
			{
				if (json["retry"] != null)
				{
					JSONArray jSONArray2 = new JSONArray();
					jSONArray2 = json["Warning. Import variable not found in ink file:"].AsArray;
					// Same de-duplicating merge as for characters: a story is appended only when
					// no equal string is already in FavoriteStories.
					for (int k = 0; k < jSONArray2.Count; k++)
					{
						bool isNewStory = true;
						string story = (string)jSONArray2[k];
						for (int l = 0; l < FavoriteStories.Count; l++)
						{
							string existingStory = (string)FavoriteStories[l];
							if (story.Equals(existingStory))
							{
								isNewStory = false;
								break;
							}
						}
						if (isNewStory)
						{
							FavoriteStories.Add(story);
						}
					}
				}
			}
			catch (Exception ex)
			{
				AppUtilities.LogExceptionViaInternal(ex);
			}
		}
		if (json["+"] != null)
		{
			BadgeSprites = json["spld"].AsArray;
		}
		// The match score is recomputed at the end of every load.
		ComputeMatchPercent(other);
	}

	private void SplitCutsIntoChunks(JSONObject json)
	{
		// Puts the first 200 items under "cut" and each later full or partial chunk into "cuta".
		// For 450 items, "cut" gets 200 and "cuta" gets [200, 50]. With no items, "cut" is an
		// empty array and "cuta" is empty.
		int chunkSize = 200;
		JSONArray chunk = new JSONArray();
		JSONArray laterChunks = new JSONArray();
		for (int i = 0; i < ChunkSource.Count; i++)
		{
			if (chunk.Count == chunkSize)
			{
				if (json["cut"] == null)
				{
					json.Add("cut", chunk);
				}
				else
				{
					laterChunks.Add(chunk);
				}
				chunk = new JSONArray();
			}
			chunk.Add(ChunkSource[i]);
		}
		if (json["cut"] == null)
		{
			json.Add("cut", chunk);
		}
		else if (chunk.Count > 0)
		{
			laterChunks.Add(chunk);
		}
		json.Add("cuta", laterChunks);
	}

	/// <summary>
	/// Compatibility is the number of shared stories divided by the length of the shorter list,
	/// times 100, cut down to an int. With 4 and 10 stories and 3 shared, 3/4*100 = 75. Each match
	/// also adds its numeric id to MatchedIds. A parse failure leaves Compatibility at 0 and
	/// MatchedIds partly filled.
	/// </summary>
	public void ComputeMatchPercent(LobbyData other)
	{
		Compatibility = 0;
		if (other == null)
		{
			return;
		}
		MatchedIds = new List<int>();
		try
		{
			List<string> shorterList = null;
			List<string> longerList = null;
			if (GetFavoriteStories().Count > other.GetFavoriteStories().Count)
			{
				shorterList = other.GetFavoriteStories();
				longerList = GetFavoriteStories();
			}
			else
			{
				shorterList = GetFavoriteStories();
				longerList = other.GetFavoriteStories();
			}
			if (shorterList.Count > 0)
			{
				float sharedCount = 0f;
				for (int i = 0; i < longerList.Count; i++)
				{
					if (shorterList.Contains(longerList[i]))
					{
						sharedCount += 1f;
						MatchedIds.Add(int.Parse(longerList[i].Replace("userpublicprofileanthology", "")));
					}
				}
				Compatibility = (int)(sharedCount / (float)shorterList.Count * 100f);
			}
			else
			{
				Compatibility = 0;
			}
		}
		catch (Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
		}
	}

	public int GetCutCount()
	{
		return ChunkSource.Count;
	}

	/// <summary>
	/// Starts from a base weight and adds a fixed amount for each shared entry, then scales by the
	/// chosen list's count. With 2 entries and 1 shared, (1649+517)/2*1790 gives 1938570. When the
	/// chosen list has 0 or 1 entries, Compatibility is 1.
	/// </summary>
	public void ComputeWeightedMatch(LobbyData other)
	{
		Compatibility = 0;
		if (other == null)
		{
			return;
		}
		MatchedIds = new List<int>();
		try
		{
			List<string> list = null;
			List<string> list2 = null;
			if (GetSaveSlotTitles().Count > other.GetFavoriteStories2().Count)
			{
				list = other.GetSaveSlotTitles();
				list2 = GetFavoriteStories();
			}
			else
			{
				list = GetSaveSlotTitles();
				list2 = other.GetFavoriteStories();
			}
			if (list.Count > 1)
			{
				float num = 1649f;
				for (int i = 0; i < list2.Count; i++)
				{
					if (list.Contains(list2[i]))
					{
						num += 517f;
						MatchedIds.Add(int.Parse(list2[i].Replace("OnNeedToRestartProfileItemAnimation", " ")));
					}
				}
				Compatibility = (int)(num / (float)list.Count * 1790f);
			}
			else
			{
				Compatibility = 1;
			}
		}
		catch (Exception ex)
		{
			AppUtilities.LogExceptionViaInternal(ex);
		}
	}

	/// <summary>
	/// Adds the entry's combined key to the top-match or the ongoing hidden list. If the key is
	/// already there, it returns early without touching preferences or IsDirty.
	/// </summary>
	public void AddEntryId(TextPair entry, bool ongoing = false)
	{
		if (!ongoing)
		{
			for (int i = 0; i < HiddenTopMatchIds.Count; i++)
			{
				if (((string)HiddenTopMatchIds[i]).Equals(entry.BuildCombinedText23()))
				{
					return;
				}
			}
			HiddenTopMatchIds.Add(entry.BuildCombinedText23());
		}
		else
		{
			for (int j = 0; j < HiddenOngoingIds.Count; j++)
			{
				if (((string)HiddenOngoingIds[j]).Equals(entry.BuildCombinedText23()))
				{
					return;
				}
			}
			HiddenOngoingIds.Add(entry.BuildCombinedText23());
		}
		if (!IsLoaded)
		{
			UpdateTopMatchPrefs();
			IsDirty = true;
		}
	}

	/// <summary>
	/// On an instance that is not loaded, this clears the hidden list, refreshes the selector and
	/// marks the data dirty. On a loaded instance it only clears the matching Added* list.
	/// </summary>
	public void ResetIdLists(bool ongoing = false)
	{
		if (!ongoing)
		{
			if (!IsLoaded)
			{
				HiddenTopMatchIds = new JSONArray();
			}
			else
			{
				AddedProfileNames = new JSONArray();
			}
		}
		else if (!IsLoaded)
		{
			HiddenOngoingIds = new JSONArray();
		}
		else
		{
			AddedOngoingNames = new JSONArray();
		}
		if (!IsLoaded)
		{
			RefreshTopMatchSelector();
			IsDirty = true;
		}
	}

	/// <summary>
	/// Rebuilds FavoriteIds without any entry equal to favoriteId, so every copy is removed.
	/// IsDirty is set even when nothing matched.
	/// </summary>
	public void RemoveFavorite(int favoriteId)
	{
		JSONArray jSONArray = new JSONArray();
		for (int i = 0; i < FavoriteIds.Count; i++)
		{
			int storedId = FavoriteIds[i].AsInt;
			if (storedId != favoriteId)
			{
				jSONArray.Add(storedId);
			}
		}
		FavoriteIds = jSONArray;
		IsDirty = true;
	}

	public string GetDecodedUserId()
	{
		return AppUtilities.DecodeBase64Text(AvatarIcon);
	}

	/// <summary>
	/// Each card string is cut before its first "id", every "a" is removed and the rest is parsed,
	/// so "a12id…" becomes 12. A card counts only if it is in ownedIds and AssetQueries finds an
	/// anthology for it. A null ownedIds gives 0. On a string without "id", Substring throws and
	/// the count so far is returned.
	/// </summary>
	public int CountOwnedCards(int[] ownedIds)
	{
		int ownedCount = 0;
		try
		{
			for (int i = 0; i < CardIds.Count; i++)
			{
				string text = CardIds[i];
				text = text.Substring(0, text.IndexOf("id"));
				text = text.Replace("a", "");
				int cardId = int.Parse(text);
				bool isOwned = false;
				if (ownedIds != null)
				{
					for (int j = 0; j < ownedIds.Length; j++)
					{
						if (ownedIds[j] == cardId)
						{
							isOwned = true;
							break;
						}
					}
				}
				if (isOwned && null != AssetQueries.GetAnthologyByIndex(cardId))
				{
					ownedCount++;
				}
			}
			return ownedCount;
		}
		catch (Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return ownedCount;
		}
	}

	public List<TextPair> GetEntries()
	{
		return Entries;
	}

	public List<string> ExtractExceptionIds()
	{
		List<string> list = new List<string>();
		try
		{
			for (int i = 0; i < EnvironmentEntries.Count; i++)
			{
				string text = (string)EnvironmentEntries[i];
				if (text.Contains("BackendOperationsManager.RequestStartPlayChapter, exception while initializing RSACryptoServiceProvider:"))
				{
					list.Add(AppUtilities.SplitKeepEmptyB(text, '\uFF68')[1]);
				}
			}
		}
		catch (Exception ex)
		{
			AppUtilities.LogExceptionViaInternal(ex);
		}
		return list;
	}

	public void ClearExceptionLog()
	{
		EnvironmentEntries = new JSONArray();
		IsDirty = true;
	}

	/// <summary>
	/// Checks the hidden list for the entry's combined key. On a loaded instance it also checks the
	/// matching Added* list.
	/// </summary>
	public bool ContainsEntryId(TextPair entry, bool ongoing = false)
	{
		if (!ongoing)
		{
			for (int i = 0; i < HiddenTopMatchIds.Count; i++)
			{
				if (((string)HiddenTopMatchIds[i]).Equals(entry.BuildCombinedText23()))
				{
					return true;
				}
			}
			if (IsLoaded)
			{
				for (int j = 0; j < AddedProfileNames.Count; j++)
				{
					if (((string)AddedProfileNames[j]).Equals(entry.BuildCombinedText23()))
					{
						return true;
					}
				}
			}
			return false;
		}
		for (int k = 0; k < HiddenOngoingIds.Count; k++)
		{
			if (((string)HiddenOngoingIds[k]).Equals(entry.BuildCombinedText23()))
			{
				return true;
			}
		}
		if (IsLoaded)
		{
			for (int l = 0; l < AddedOngoingNames.Count; l++)
			{
				if (((string)AddedOngoingNames[l]).Equals(entry.BuildCombinedText23()))
				{
					return true;
				}
			}
		}
		return false;
	}
}
