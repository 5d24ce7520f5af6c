/*
 * Builds two ranked lists of story-progress entries from the profile asset rows and the account's
 * save slots, and keeps the profile's stored id lists, badge sprite names and rule suffixes in
 * step. InitTopMatchData scores each row per save slot and splits the scores into two candidate
 * pools. It then sorts each pool into Entries or topMatches, caps each anthology's share, marks
 * the profile dirty when the result differs from HeaderData, and pushes both lists to the account.
 * The other methods read or update the profile's stored values and set IsDirty when they change.
 */
using System.Collections.Generic;
using UnityEngine.Android;
using System;
using UnityEngine;
using SimpleJSON;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public partial class LobbyData
{
	public void InitTopMatchData()
	{
		try
		{
			// The flag is set before the rows are loaded, so the method runs at most once, even
			// when no rows come back. A return inside this try also skips UpdateTopMatchPrefs and
			// SetPendingCardLists at the end.
			if(avatarBodyLoaded)
			{
			   return;
			}

			AppUtilities.DiscardNoticeB("InitTopMatchDataLocal()");

			avatarBodyLoaded = true;

			JSONArray topMatchContentParameterThatArray = AssetsManager.Instance.profileDataAsset.LoadLoveInterestsArray();
			if(null == topMatchContentParameterThatArray)
			{
			   return;
			}

			List<TextPair> temporaryTopMatchOngoing = new List<TextPair>();
			List<TextPair> temporaryTopMatchVisited = new List<TextPair>();
			topMatches = new List<TextPair>();
			Entries = new List<TextPair>();

			// Rows are visited from last to first, so with equal scores the later rows reach the
			// pools first.
			for (int h = topMatchContentParameterThatArray.Count - 1; h >= 0; h--)
			{
				bool visited = false;

				JSONObject item = topMatchContentParameterThatArray[h].AsObject;
				string varString = (string)item["var"];
				varString = varString.Replace(" ","");
				string antString = (string)item["ant"];
				antString = antString.Replace(" ","");
				string spriteString = (string)item["sprite"];
				spriteString = spriteString.Replace(" ","");
				string maxString = (string)item["max"];
				maxString = maxString.Replace(" ","");
				// The sprite field may be empty. A row is skipped only when var, ant or max is
				// empty after spaces are stripped.
				if(varString.Length == 0 || antString.Length == 0 ||maxString.Length == 0)
				{
				   continue;
				}
				int antValue = item["ant"].AsInt;
				int maxValue = item["max"].AsInt;
				string varConditionString = (string)item["varCondition"];
				varConditionString = varConditionString.Replace(" ","");
				int varConditionValue = item["varConditionValue"].AsInt;
				string varConditionLockedString = (string)item["varConditionLocked"];
				varConditionLockedString = varConditionLockedString.Replace(" ","");
				int varConditionLockedValue = item["varConditionLockedValue"].AsInt;

				AssetAnthology anthology = AssetQueries.GetAnthologyByIndex(antValue);
				if(null == anthology)
				{
				   continue;
				}
				// visited starts false and is set when the anthology lacks stories, when its last
				// story lacks chapters, or by the language check below. It decides which pool a
				// score goes to.
				if(anthology.header.maxStories != anthology.header.availableStories.Count)
				{
				   visited = true;
				}
				AssetStoryHeader storyHeader = AssetQueries.GetStoryHeader(anthology.header.availableStories[anthology.header.availableStories.Count-1]);

				if(null == storyHeader)
				{
				   continue;
				}
				if(storyHeader.totalChaptersCount != storyHeader.availableChaptersCount)
				{
				   visited = true;
				}
				SaveSlotData libraryEntry = Account.Current.FindAnthologyState(antValue);
				if(libraryEntry == null)
				{
				   continue;
				}
				// Slots scanned are the free count plus the paid count, added only when the
				// account holds the matching entry.
				int storyCount = GameBalanceConfig.Instance.GetSsfreeValue();

				if(Account.Current.HasMatchingEntry(GameBalanceConfig.Instance.GetSsskuString(),true))
				{
				  storyCount += GameBalanceConfig.Instance.GetSspaidValue();
				}

				for(int s = 0; s < storyCount; s++)
				{
					int si = libraryEntry.ReadProgress(s);
					// Negative progress means the slot holds no state for this anthology.
					if(si < 0 || false == Account.Current.HasStoriesInSlot(s) )
					{
						continue;
					}

					if(s > 0)
					{
						AppUtilities.DiscardNoticeB("AssetProfileData.InitTopMatchDataLocal(): processing stories for non-default slot:" + s.ToString());
					}

					// Progress past the last story is clamped. For example, with 3 stories and
					// progress 5, index 2 is read.
					if(si > anthology.header.availableStories.Count-1)
					{		
						si = anthology.header.availableStories.Count-1;
					}
					SaveStateSync story = Account.Current.GetStorySave(anthology.header.availableStories[si],s);
					if(null == story && si > 0)
					{
						si--;
						story = Account.Current.GetStorySave(anthology.header.availableStories[si],s);
					}

					if(null != story)
					{
						// Its own try means bad chapter asset data is only logged, and the slot is
						// still scored.
						try
						{
								if (!visited
							&& LanguageManager.SharedInstance.GetSelectedLanguage() != Language.en
							&& LanguageManager.SharedInstance.GetSelectedLanguage() != Language.ru
							&& storyHeader.totalChaptersCount < storyHeader.chapterAssetPacks.Count 
							&& storyHeader.chapterAssetPacks[storyHeader.totalChaptersCount-1].inkRevisions.Count > 0
							&& !storyHeader.chapterAssetPacks[storyHeader.totalChaptersCount-1].inkRevisions[storyHeader.chapterAssetPacks[storyHeader.totalChaptersCount-1].inkRevisions.Count-1].supportedLanguages.Contains(LanguageManager.SharedInstance.GetSelectedLanguage()) 
							)
								{
								    visited = true;
								}
						}
						catch(Exception e)
						{
								AppUtilities.LogExceptionWithPrefix(e);
						}

						// A save with no event variables counts as missing and falls back one more
						// story when one exists.
						if(story.Data.EventVariables.Count == 0)
						{
							
							story = null;
							
							if(si > 0)
							{
								si--;
								story = Account.Current.GetStorySave(anthology.header.availableStories[si],s);
							}
						}
						if(null != story)
						{
							string condition = "";
							string value = "";
							bool isAvailable = true;
							// With a condition variable, the row is available only if the saved
							// value parses to varConditionValue. An empty, missing or non-numeric
							// value makes it unavailable.
							if(varConditionString.Length > 0)
							{
								condition = varConditionString;
								value = story.Data.FindEventValue(ref condition);
							
								if(null != value && value.Length > 0)
								{
									try
									{
										if(int.Parse(value) == varConditionValue)
										{
											isAvailable = true;
										}
										else{
											isAvailable = false;
										}
									}
									catch(Exception e)
									{
										isAvailable = false;
										AppUtilities.LogExceptionWithPrefix(e);
									}
								}
								else
								{
									isAvailable = false;
								}
							}
							
							int cLocked = 0;
							
							// The locked flag becomes 1 only on an exact numeric match. Any other
							// outcome leaves it 0.
							if(varConditionLockedString.Length > 0)
							{
								condition = varConditionLockedString;
								value = story.Data.FindEventValue(ref condition);

								if(null != value && value.Length > 0)
								{
									try
									{
										if(int.Parse(value) == varConditionLockedValue)
										{
											cLocked = 1;
										}
										else{
											cLocked = 0;
										}
									}
									catch(Exception e)
									{
										cLocked = 0;
										AppUtilities.LogExceptionWithPrefix(e);
									}
								}
								else
								{
									cLocked = 0;
								}
							}

							condition = varString;
							value = "";
							// When unavailable, value stays empty, so no entry is built and no
							// notice is logged.
							if(isAvailable)
							{
								value = story.Data.FindEventValue(ref condition);
							}
							
							if(null != value && value.Length > 0)
							{
								try{
								TextPair entry = new TextPair();
								// The score is a percentage of maxValue. For example, a value of 3
								// with max 12 gives 25, and values above max clamp to 100.
								float v = int.Parse(value);
								float vMax = ((float)maxValue);
								entry.RetryCount = (int)(100.0f*v/vMax);
								entry.RetryCount = System.Math.Clamp(entry.RetryCount,0,100);
								// The name joins the variable and the anthology id. For example,
								// variable "x" with anthology 7 gives "x7".
								entry.FirstPart = varString+antValue.ToString();
								entry.SecondPart = spriteString;
								entry.ErrorCount = cLocked;
								entry.TotalCount = Account.Current.CompareEntryPriority(entry);
								entry.PendingCount = antValue;
								entry.ItemCount = s;

								// Zero scores are dropped. Visited entries feed Entries, and the
								// others feed topMatches.
								if (entry.RetryCount > 0)
								{
								   if(visited)
								   {
									MergeTopMatch(temporaryTopMatchVisited, entry);
								   }
								   else{
									MergeTopMatch(temporaryTopMatchOngoing, entry);
								   }
								}
								}
								catch(Exception e)
								{
									AppUtilities.LogExceptionWithPrefix(e);
								}
							}
							else if(isAvailable){
									AppUtilities.DiscardNoticeB("AssetProfileData.InitializeTopMatchData, varValue is null for " + varString);
							}
						}
					}
				}
			}

			//Final trim.

			int w = 0;

			// Selection sort by descending score. Strict greater-than picks the earliest of equal
			// scores. Once a pick scores 4 or less and the list holds at least 10, the rest of the
			// pool is dropped. For example, 12 scores above 4 followed by three 2s keeps the 12
			// and one 2.
			while(temporaryTopMatchVisited.Count > 0)
			{
				int iqe = -1;
				int iqi = -1;

				for(int i = 0; i < temporaryTopMatchVisited.Count; i++){

					if(temporaryTopMatchVisited[i].RetryCount > iqe)
					{
						iqe = temporaryTopMatchVisited[i].RetryCount;
						iqi = i;
					}
				}
				if(iqi >= 0)
				{
					Entries.Add(temporaryTopMatchVisited[iqi]);
					temporaryTopMatchVisited.RemoveAt(iqi);
				}
				
				if(iqe <= 4 && iqe >= 0 && Entries.Count >= 10)
				{
					break;
				}
				w++;
				if(w>100000)
				{
					
					break;
				}
			}
			AppUtilities.DiscardNoticeB("total while iterations:" + w.ToString());
			try
			{
				w = 0;
				bool found = true;
				while(found)
				{
					found = false;
					// Ids 0 to 60 are limited to 10 entries each, and higher ids are not limited.
					// Because the list is already sorted, the first 10 seen are the best-scored.
					// After RemoveAt the indices shift, so the scan breaks and restarts from the
					// start.
					for(int u = 0; u <= 60; u++)
					{
						int uc = 0;
						for(int i = 0; i < Entries.Count; i++)
						{
							if(Entries[i].PendingCount == u)
							{
								if (uc < 10)
								{
									uc++;
								}
								else
								{
									found = true;
									AppUtilities.DiscardNoticeB("Trimming topMatchOngoing.Count by removing " + Entries[i].FirstPart + " having a percent of " + Entries[i].RetryCount.ToString());
									Entries.RemoveAt(i);
									break;
								}
							}
						}
					}
					w++;
					if(w>1000000)
					{
						break;
					}
				}
				AppUtilities.DiscardNoticeB("total while iterations:" + w.ToString());
			}
			catch (Exception e)
			{
				AppUtilities.LogExceptionWithPrefix(e);
			}

			try
			{
				// A list over 1000 entries ends with exactly 1000 after the removal.
				if(Entries.Count > 1000)
				{
					Entries.RemoveRange(999,Entries.Count-1000);
				}
			}
			catch (Exception e)
			{
				AppUtilities.LogExceptionWithPrefix(e);
			}
			
			w = 0;

			// Same selection and stopping rule as above, applied to the ongoing pool and
			// topMatches.
			while(temporaryTopMatchOngoing.Count > 0)
			{
					int iqe = -1;
					int iqi = -1;

				for(int i = 0; i < temporaryTopMatchOngoing.Count; i++){
					if(temporaryTopMatchOngoing[i].RetryCount > iqe)
					{
						iqe = temporaryTopMatchOngoing[i].RetryCount;
						iqi = i;
					}
				}
				if(iqi >= 0)
				{
						topMatches.Add(temporaryTopMatchOngoing[iqi]);
						temporaryTopMatchOngoing.RemoveAt(iqi);
				}
				
				if(iqe <= 4 && iqe >= 0 && topMatches.Count >= 10)
				{		
						break;
				}
				w++;
				if(w>100000)
				{
					
						break;
				}
			}
			AppUtilities.DiscardNoticeB("total while iterations:" + w.ToString());
			
			try
			{
				w = 0;
				bool found = true;
				while(found)
				{
					found = false;
					// Same per-anthology cap of 10 for ids 0 to 60, applied to topMatches.
					for(int u = 0; u <= 60; u++)
					{
						int uc = 0;
						for(int i = 0; i < topMatches.Count; i++)
						{
							if(topMatches[i].PendingCount == u)
							{
								if (uc < 10)
								{
									uc++;
								}
								else
								{
									found = true;
									AppUtilities.DiscardNoticeB("Trimming topMatch.Count by removing " + topMatches[i].FirstPart + " having a percent of " + topMatches[i].RetryCount.ToString());
									topMatches.RemoveAt(i);
									break;
								}
							}
						}
					}
					w++;
					if(w>1000000)
					{
						break;
					}
				}
				AppUtilities.DiscardNoticeB("total while iterations:" + w.ToString());
			}
			catch (Exception e)
			{
				AppUtilities.LogExceptionWithPrefix(e);
			}

			try
			{
				if(topMatches.Count > 1000)
				{
					topMatches.RemoveRange(999,topMatches.Count-1000);
				}
			}
			catch (Exception e)
			{
				AppUtilities.LogExceptionWithPrefix(e);
			}

			// HeaderData is compared with the freshly built JSON as serialized text. Only a
			// difference marks the profile for sync.
			if(HeaderData.ToString().Equals(BuildTopMatchJson().ToString()) == false )
			{
				IsDirty = true;
			}
		}
		catch (Exception e)
		{
			AppUtilities.LogExceptionWithPrefix(e);
		}

		// Runs even when the rebuild threw, because the outer catch only logs.
		UpdateTopMatchPrefs();
		
		try
		{
			// A separate try keeps a failure in the account update from escaping this method.
			Account.Current.SetPendingCardLists(GetTopMatches(),GetOngoingTopMatches());
		}
		catch (Exception e)
		{
			AppUtilities.LogExceptionWithPrefix(e);
		}
	}

	/// <summary>
	/// Before IsLoaded is set, the ids come from the account's purchase log. After that they come
	/// from the profile's own field.
	/// </summary>
	public List<int> GetPinnedIds()
	{
		if(IsLoaded)
		{
			return AppUtilities.ParseIntsAll(AbouttitleIds);
		}
		return AppUtilities.ParseIntsAll(Account.Current.PurchaseLog);
	}

	/// <summary>
	/// Same source switch as GetPinnedIds, using the notification ids or the account's gift codes.
	/// </summary>
	public List<int> GetPrimaryIds()
	{
		if(IsLoaded)
		{
			return AppUtilities.ParseIntsAll(NotificationIds);
		}
		return AppUtilities.ParseIntsAll(Account.Current.TradeGiftCodes);
	}

	public void UpdateLastSavedIds(List<string> ids)
	{
		// Same pattern as RefreshSyncCache. The new list is compared as serialized text against
		// the decoded FavoriteCharacters, and the field is replaced only when the text differs.
		JSONArray dropsList = AppUtilities.TakeStringsBefore(ids,58);
		string a = dropsList.ToString();
		string b = AppUtilities.DecodeBase64Array(FavoriteCharacters).ToString();
		
		if(a.Equals(b) == false)
		{
			AppUtilities.DiscardNoticeF("");
			IsDirty = true;
			FavoriteCharacters = AppUtilities.DecodeBase64ArrayB(dropsList);
		}
	}

	public void RemoveExcludedId(int id)
	{
		JSONArray filtered = new JSONArray();

		// Every occurrence of id is dropped, and IsDirty is set even when nothing was removed.
		for(int i = 0; i < FavoriteIds.Count; i++)
		{
			int value = FavoriteIds[i].AsInt;
			if(value != id)
			{
				filtered.Add(value);
			}
		}
		FavoriteIds = filtered;
		IsDirty = true;
	}
	public void AddExcludedId(int id)
	{
		// Negative ids return without touching IsDirty. An id already present is not added again,
		// but IsDirty is still set.
		if(id < 0)
		{
		   return;
		}
		if(ContainsFoldedCutscene(id) == false )
		{
			FavoriteIds.Add(id);
		}
		IsDirty = true;
	}

	public bool MatchesRuleSuffix(string name)
	{

		// Relies on CardIds having been filled by BuildRuleSuffixes. The first suffix that matches
		// ends the scan.
		for(int a = 0; a < CardIds.Count; a++)
		{
			if(name.EndsWith(CardIds[a]))
			{
				return true;
			}
		}
		return false;
	}
	public List<Sprite> BuildBadgeSprites(bool refresh)
	{
		List<Sprite> sprites = new List<Sprite>();

		// Before load, the badge list is built from the asset and its sprite names are stored in
		// BadgeSprites. After load, the sprites are looked up from those stored names.
		if(IsLoaded == false)
		{
			int b = RecordCatalog.Instance.CountBundleOrZero();

			for(int i = 0; i < AssetsManager.Instance.lobbyDataAsset.socialStatsBadges.Count; i++)
			{
				bool showIt = true;
				int cos = 0;
				// Badge 1 gets the offset from GetYearOffset(1). For example, BirthYear 2020 gives
				// 2.
				if(i == 1)
				{
				   cos = GetYearOffset(1);
				}
				// Badges 100 to 199 map to catalog index i - 100. They are shown only when that
				// index is within the catalog count, passes the revision check and is flagged.
				if(i >= 100 && i < 200)
				{
				   int ib = i - 100;
				   if(ib < b)
				   {
					   if(RecordCatalog.Instance.IsRevisionWithinAt(ib,AppManager.Instance.GetRevision()) == false
							||  RecordCatalog.Instance.IsFlaggedAt(ib) == false)
					   {
							showIt = false;
					   }
				   }
				   else{
					   showIt = false;
				   }
				}
				if(showIt)
				{
					// Granted badges request the granted variant of the sprite. Others request the
					// plain one, and null sprites are skipped.
					if(BadgeProgressTracker.Instance.grantedBadges.Contains(i))
					{
						Sprite hey = AssetsManager.Instance.lobbyDataAsset.GetBadgeSprite20(i,cos,true);
						if(null != hey)
						{
							sprites.Add(hey);	
						}	
					}
					else
					{
						Sprite hey = AssetsManager.Instance.lobbyDataAsset.GetBadgeSprite20(i,cos,false);
						if(null != hey)
						{
							sprites.Add(hey);	
						}	
					}
				}
			}
			BadgeSprites = new JSONArray();

			for(int i = 0; i < sprites.Count; i++)
			{
				BadgeSprites.Add(sprites[i].name);
			}
		}
		else
		{
			for(int i = 0; i < BadgeSprites.Count; i++)
			{
				string hj = BadgeSprites[i];
				// Names that no longer resolve to a sprite are skipped, so the result can be
				// shorter than BadgeSprites.
				Sprite hey = AssetsManager.Instance.lobbyDataAsset.FindBadgeSpriteByName21(hj);
				if(null != hey)
				{
					sprites.Add(hey);	
				}
			}
		}
		return sprites;
	}

	private void BuildRuleSuffixes()
	{
		CardIds = new List<string>();
		// A fresh codec per entry, so one entry's Number and bits never carry into the next. For
		// example, Number 3 with set bits 1 and 4 adds "a3id1" and "a3id4".
		for(int i = 0; i < AlphaTextures.Count; i++)
		{
			FlagPairCodec exori = new FlagPairCodec();
			exori.ParseThreeThree(AlphaTextures[i]);

			List<int> lightdesert  = exori.CollectSetBitsD();
			for(int j = 0; j < lightdesert.Count; j++)
			{
				CardIds.Add("a" + exori.Number + "id" + lightdesert[j].ToString());
			}
			
		}
	}
}
