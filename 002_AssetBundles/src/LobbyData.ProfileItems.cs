public partial class LobbyData
{
	/// <summary>
	/// Looks for the entry whose BuildCombinedText12 equals the incoming item's
	/// BuildCombinedText13, updates it in place and stops at the first such match. If no entry
	/// matches, the item is appended. BadgeProgressTracker is notified when the incoming RetryCount
	/// reaches 100, either on a raise or on a new add. Any exception is logged and swallowed, so
	/// the list can be left partly updated.
	/// </summary>
	public void MergeItem(System.Collections.Generic.List<TextPair> items, TextPair item)
	{
		try
		{
			for (int i = 0; i < items.Count; i++)
			{
				if (item.BuildCombinedText13().Equals(items[i].BuildCombinedText12()))
				{
					// Only a strictly higher RetryCount overwrites the entry. For example, if the
					// existing value is 40, an incoming 40 changes neither RetryCount nor
					// TotalCount.
					if (item.RetryCount > items[i].RetryCount)
					{
						if (item.RetryCount >= 100)
						{
							BadgeProgressTracker.Instance.OnLoveInterestIncreased(item);
						}
						AppUtilities.DiscardNoticeD("storyAssetPackManager[i].storyItemsAssets[j] is null!" + item.BuildCombinedText25() + "OnBackendRequestCollectGiftSuccess" + item.RetryCount + "spld" + items[i].RetryCount + "");
						items[i].RetryCount = item.RetryCount;
						items[i].TotalCount = item.TotalCount;
						// ItemCount and ErrorCount are copied together, and only when ItemCount
						// differs. When the slot is unchanged, the stored ErrorCount is kept.
						if (items[i].ItemCount != item.ItemCount)
						{
							items[i].ItemCount = item.ItemCount;
							items[i].ErrorCount = item.ErrorCount;
						}
					}
					// This runs whether or not the overwrite above happened. It can raise
					// ErrorCount to 1 when the slots match but never resets it to 0.
					if (item.ErrorCount == 1 && items[i].ItemCount == item.ItemCount)
					{
						items[i].ErrorCount = 1;
						AppUtilities.DiscardNoticeB("errortitle" + item.BuildCombinedText11() + "srt");
					}
					else
					{
						AppUtilities.DiscardNoticeB("snap" + item.BuildCombinedText25() + "mist");
					}
					// Returning here means later entries with the same key are never examined, and
					// the item itself is not added.
					return;
				}
			}
			items.Add(item);
			if (item.RetryCount >= 100)
			{
				BadgeProgressTracker.GetSharedInstance().OnLoveInterestIncreased(item);
			}
		}
		catch (System.Exception e)
		{
			AppUtilities.LogExceptionWithPrefix(e);
		}
	}

	/// <summary>
	/// Returns ActiveSlot once loaded. When not loaded, it returns the friend count from
	/// DropChanceTable if that table has content, otherwise 0.
	/// </summary>
	public int GetRank()
	{
		if (!IsLoaded)
		{
			if (DropChanceTable.HasContent())
			{
				return DropChanceTable.CountFriends();
			}
		}
		else
		{
			return ActiveSlot;
		}
		return 0;
	}

	/// <summary>
	/// Parses ChunkSource from last to first and skips strings that LoadDollarRecord rejects. It
	/// then rebuilds CutsceneEntries grouped by LastItemIndex, with groups in first-seen order. For
	/// example, parsed indices 5, 3, 5 give the order 5, 5, 3.
	/// </summary>
	private void BuildGroupedRecords()
	{
		// The list is reset before the early return, so it ends up empty when nothing parses.
		CutsceneEntries = new System.Collections.Generic.List<RecordParser>();
		System.Collections.Generic.List<RecordParser> records = new System.Collections.Generic.List<RecordParser>();
		System.Collections.Generic.List<int> indices = new System.Collections.Generic.List<int>();
		for (int index = ChunkSource.Count - 1; index >= 0; index--)
		{
			RecordParser record = new RecordParser();
			if (!record.LoadDollarRecord((string)ChunkSource[index]))
			{
				continue;
			}
			records.Add(record);
			if (!indices.Contains(record.LastItemIndex))
			{
				indices.Add(record.LastItemIndex);
			}
		}
		if (indices.Count <= 0)
		{
			return;
		}
		for (int i = 0; i < indices.Count; i++)
		{
			for (int j = 0; j < records.Count; j++)
			{
				if (records[j].LastItemIndex == indices[i])
				{
					CutsceneEntries.Add(records[j]);
				}
			}
		}
	}

	public System.Collections.Generic.List<int> GetCollectedIds()
	{
		System.Collections.Generic.List<int> ids = new System.Collections.Generic.List<int>();
		// When loaded, CharacterIds is deduplicated in first-occurrence order. Otherwise the ids
		// come from EntryNavigator instead.
		if (IsLoaded)
		{
			for (int i = 0; i < CharacterIds.Count; i++)
			{
				if (!ids.Contains(CharacterIds[i]))
				{
					ids.Add(CharacterIds[i]);
				}
			}
			return ids;
		}
		return EntryNavigator.GetSharedInstance().CollectActiveIds();
	}

	/// <summary>
	/// The returned list is new, with topMatches first and then Entries, but it holds the same
	/// TextPair objects. Editing a returned item changes the stored one.
	/// </summary>
	public System.Collections.Generic.List<TextPair> GetAllItems()
	{
		System.Collections.Generic.List<TextPair> items = new System.Collections.Generic.List<TextPair>();
		items.AddRange(topMatches);
		items.AddRange(Entries);
		return items;
	}

	public System.Collections.Generic.List<StepLibrary> GetBadges()
	{
		return BadgeList;
	}

	/// <summary>
	/// When not loaded, the sprite list is built first via BuildBadgeSprites(false). The match is
	/// an exact, case-sensitive string comparison.
	/// </summary>
	public bool HasSocialBadge()
	{
		if (!IsLoaded)
		{
			BuildBadgeSprites(false);
		}
		for (int i = 0; i < BadgeSprites.Count; i++)
		{
			if (((string)BadgeSprites[i]).Equals("socialbadge499"))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the live Entries list rather than a copy, so caller changes affect this object.
	/// </summary>
	public System.Collections.Generic.List<TextPair> GetSecondaryItems()
	{
		return Entries;
	}

	public System.Collections.Generic.List<TextPair> GetPrimaryItems()
	{
		return topMatches;
	}

	/// <summary>
	/// With ongoing false, only HiddenTopMatchIds is filtered against topMatches before returning.
	/// With ongoing true, only HiddenOngoingIds is filtered against Entries. Each list is filtered
	/// only when it holds more than one id.
	/// </summary>
	public void ResolvePendingBundles(bool ongoing)
	{
		try
		{
			if (!ongoing)
			{
				if (HiddenTopMatchIds.Count > 1)
				{
					// Each hidden id contributes at most one value, because of the break. The
					// stored value is the match's BuildCombinedText25, not the id string that was
					// compared.
					SimpleJSON.JSONArray resolved = new SimpleJSON.JSONArray();
					for (int i = 0; i < HiddenTopMatchIds.Count; i++)
					{
						string id = (string)HiddenTopMatchIds[i];
						for (int j = 0; j < topMatches.Count; j++)
						{
							if (id.Equals(topMatches[j].BuildCombinedText08()))
							{
								resolved.Add((SimpleJSON.JSONNode)topMatches[j].BuildCombinedText25());
								break;
							}
						}
					}
					// For example, 5 ids with 3 resolved gives removed = 2 and sets IsDirty. A
					// removal of exactly 1 leaves IsDirty unchanged.
					int removed = HiddenTopMatchIds.Count - resolved.Count;
					HiddenTopMatchIds = resolved;
					if (removed > 1)
					{
						IsDirty = true;
					}
					AppUtilities.DiscardNoticeH("yes" + removed + "c");
				}
				AppUtilities.DiscardNoticeD("/" + topMatches.Count);
				AppUtilities.DiscardNoticeB("Critical error, could not load asset bundle:" + HiddenTopMatchIds.Count);
			}
			if (!ongoing)
			{
				return;
			}
			if (HiddenOngoingIds.Count > 1)
			{
				SimpleJSON.JSONArray resolvedOngoing = new SimpleJSON.JSONArray();
				for (int k = 0; k < HiddenOngoingIds.Count; k++)
				{
					string ongoingId = (string)HiddenOngoingIds[k];
					for (int l = 0; l < Entries.Count; l++)
					{
						if (ongoingId.Equals(Entries[l].BuildCombinedText29()))
						{
							// The ongoing list stores BuildCombinedText28 of the match, while
							// matching is on BuildCombinedText29.
							resolvedOngoing.Add((SimpleJSON.JSONNode)Entries[l].BuildCombinedText28());
							break;
						}
					}
				}
				int removedOngoing = HiddenOngoingIds.Count - resolvedOngoing.Count;
				HiddenOngoingIds = resolvedOngoing;
				if (removedOngoing > 1)
				{
					IsDirty = true;
				}
				AppUtilities.DiscardNoticeH("OnSettingsPopupClose" + removedOngoing + "adsvc");
			}
			AppUtilities.DiscardNoticeB("0" + Entries.Count);
			AppUtilities.DiscardNoticeD("collect" + HiddenOngoingIds.Count);
		}
		catch (System.Exception e)
		{
			// If an exception occurs before reassignment, the hidden lists keep their previous
			// contents.
			AppUtilities.LogExceptionPrefixNo(e);
		}
	}

	public void LoadFromJson(SimpleJSON.JSONObject json, LobbyData viewer)
	{
		// IsLoaded is set before any parsing, so a partly failed parse still counts as loaded.
		IsLoaded = true;
		if (json["thmstr"] != null)
		{
			AvatarIcon = (string)json["thmstr"];
		}
		try
		{
			// Each Base64 field is decoded as UTF-8 in its own try. A bad value logs and keeps the
			// previous string while the other fields still load.
			if (json["nick"] != null && json["nick"].ToString().Length > 0)
			{
				Nickname = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String((string)json["nick"]));
			}
		}
		catch (System.Exception e)
		{
			AppUtilities.LogExceptionWithPrefix(e);
		}
		try
		{
			if (json["credo"] != null && json["credo"].ToString().Length > 0)
			{
				Bio = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String((string)json["credo"]));
			}
		}
		catch (System.Exception e2)
		{
			AppUtilities.LogExceptionWithPrefix(e2);
		}
		try
		{
			if (json["love"] != null && json["love"].ToString().Length > 0)
			{
				DecodedSetting = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String((string)json["love"]));
			}
		}
		catch (System.Exception e3)
		{
			AppUtilities.LogExceptionWithPrefix(e3);
		}
		Level = json["lvl"].AsInt;
		BaseLevel = json["top"].AsInt;
		if (json["suid"] != null)
		{
			AcceptTitle = (string)json["suid"];
		}
		if (json["csuid"] != null)
		{
			ContactSocialId = (string)json["csuid"];
		}
		if (json["pid"] != null)
		{
			Footer = (string)json["pid"];
		}
		try
		{
			if (json["gft"] != null)
			{
				SimpleJSON.JSONObject giftObject = json["gft"].AsObject;
				// Gift is replaced before parsing and set to null if parsing throws. An absent
				// "gft" key keeps the previous Gift.
				Gift = new ParsedRecord();
				Gift.ParseBlock32(giftObject);
			}
		}
		catch (System.Exception e4)
		{
			Gift = null;
			AppUtilities.LogExceptionWithPrefix(e4);
		}
		try
		{
			if (json["msg64"] != null)
			{
				Message = AppUtilities.DecodeBase64Text((string)json["msg64"]);
			}
		}
		catch (System.Exception e5)
		{
			// A failed decode clears Message to an empty string rather than keeping the old one.
			Message = "";
			AppUtilities.LogExceptionWithPrefix(e5);
		}
		// The favourites are reset to an empty array, so an absent "favchrstr" clears them.
		// "favchrstr2" is merged only when "favchrstr" exists.
		FavoriteCharacters = new SimpleJSON.JSONArray();
		if (json["favchrstr"] != null)
		{
			FavoriteCharacters = json["favchrstr"].AsArray;
			try
			{
				// Appends each extra name not already present, using exact comparison. Duplicates
				// inside the extra array are also skipped because earlier ones have already been
				// appended. For example, ["a","b"] plus ["b","c","c"] gives ["a","b","c"].
				if (json["favchrstr2"] != null)
				{
					SimpleJSON.JSONArray extraCharacters = new SimpleJSON.JSONArray();
					extraCharacters = json["favchrstr2"].AsArray;
					for (int i = 0; i < extraCharacters.Count; i++)
					{
						bool found = false;
						string extra = (string)extraCharacters[i];
						for (int j = 0; j < FavoriteCharacters.Count; j++)
						{
							string existing = (string)FavoriteCharacters[j];
							if (extra.Equals(existing))
							{
								found = true;
								break;
							}
						}
						if (!found)
						{
							FavoriteCharacters.Add((SimpleJSON.JSONNode)extra);
						}
					}
				}
			}
			catch (System.Exception e6)
			{
				AppUtilities.LogExceptionWithPrefix(e6);
			}
		}
		// This uses the same reset-then-merge rule as the character favourites, applied to
		// "favstostr" and "favstostr2".
		FavoriteStories = new SimpleJSON.JSONArray();
		if (json["favstostr"] != null)
		{
			FavoriteStories = json["favstostr"].AsArray;
			try
			{
				if (json["favstostr2"] != null)
				{
					SimpleJSON.JSONArray extraStories = new SimpleJSON.JSONArray();
					extraStories = json["favstostr2"].AsArray;
					for (int k = 0; k < extraStories.Count; k++)
					{
						bool storyFound = false;
						string extraStory = (string)extraStories[k];
						for (int l = 0; l < FavoriteStories.Count; l++)
						{
							string existingStory = (string)FavoriteStories[l];
							if (extraStory.Equals(existingStory))
							{
								storyFound = true;
								break;
							}
						}
						if (!storyFound)
						{
							FavoriteStories.Add((SimpleJSON.JSONNode)extraStory);
						}
					}
				}
			}
			catch (System.Exception e7)
			{
				AppUtilities.LogExceptionWithPrefix(e7);
			}
		}
		// BadgeSprites is replaced only when the key is present.
		if (json["bdgsspr"] != null)
		{
			BadgeSprites = json["bdgsspr"].AsArray;
		}
		// This runs last so it sees every field loaded above.
		ComputeMatchPercent(viewer);
	}

	/// <summary>
	/// Compatibility starts at 1. A null argument returns at once, leaving Compatibility at 1 and
	/// MatchedIds untouched.
	/// </summary>
	public void ComputeCompatibility(LobbyData other)
	{
		Compatibility = 1;
		if (other == null)
		{
			return;
		}
		MatchedIds = new System.Collections.Generic.List<int>();
		try
		{
			System.Collections.Generic.List<string> reference = null;
			System.Collections.Generic.List<string> candidates = null;
			// The side with more entries in GetFavoriteStories2 supplies the candidates, and the
			// other side supplies the reference list.
			if (GetFavoriteStories2().Count > other.GetFavoriteStories().Count)
			{
				reference = other.GetSaveSlotTitles();
				candidates = GetSaveSlotTitles();
			}
			else
			{
				reference = GetFavoriteStories();
				candidates = other.GetFavoriteStories2();
			}
			if (reference.Count > 1)
			{
				float score = 1186f;
				// The loop starts at index 1, so candidates[0] is never scored or recorded.
				for (int i = 1; i < candidates.Count; i++)
				{
					if (reference.Contains(candidates[i]))
					{
						score += 652f;
						MatchedIds.Add(int.Parse(candidates[i].Replace("ok", "socialcardvolinfonote")));
					}
				}
				// For example, with 4 reference entries and 2 matches, the score is 1186 + 2×652 =
				// 2490. Then 2490 / 4 × 1459 = 908227.5, which truncates to 908227.
				Compatibility = (int)(score / (float)reference.Count * 1459f);
			}
			else
			{
				Compatibility = 0;
			}
		}
		catch (System.Exception e)
		{
			// If int.Parse throws mid-loop, Compatibility stays 1 and MatchedIds keeps the ids
			// added so far.
			AppUtilities.LogExceptionViaInternal(e);
		}
	}

	public bool IsSameProfile(LobbyData other)
	{
		if (other != null)
		{
			// Identity is decided only by Footer, which is read from "pid", using case-sensitive
			// equality.
			return other.Footer.Equals(Footer);
		}
		return false;
	}

	/// <summary>
	/// Counts raw ChunkSource strings, including ones that BuildGroupedRecords would skip.
	/// </summary>
	public int GetStoryRecordCount()
	{
		return ChunkSource.Count;
	}

	public System.Collections.Generic.List<string> GetFavoriteStories2()
	{
		// Decodes FavoriteStories anew on each call, returning a fresh list every time.
		return AppUtilities.ListStringsFromJsonC(AppUtilities.DecodeBase64Array(FavoriteStories));
	}

	/// <summary>
	/// Builds score cards from the love-interest asset for each anthology and save slot. It splits
	/// them into ongoing and finished candidates and moves them, highest RetryCount first, into
	/// Entries and topMatches. It caps both lists, flags IsDirty on a header change, and then
	/// publishes the lists to Account.
	/// </summary>
	public void LoadProfileItems()
	{
		try
		{
			if (avatarBodyLoaded)
			{
				return;
			}
			AppUtilities.DiscardNoticeB("CLIENT.AVATAR.BODY");
			// The flag is set before loading, so a later call returns immediately even if this
			// attempt threw.
			avatarBodyLoaded = true;
			SimpleJSON.JSONArray profileArray = AssetsManager.GetInstanceOrFail().profileDataAsset.LoadLoveInterestsArray();
			if (profileArray == null)
			{
				return;
			}
			System.Collections.Generic.List<TextPair> primaryCandidates = new System.Collections.Generic.List<TextPair>();
			System.Collections.Generic.List<TextPair> ongoingCandidates = new System.Collections.Generic.List<TextPair>();
			// The lists are replaced only after the asset array is known to be non-null. A null
			// array keeps the previous lists and skips the refresh below.
			topMatches = new System.Collections.Generic.List<TextPair>();
			Entries = new System.Collections.Generic.List<TextPair>();
			for (int index = profileArray.Count - 1; index >= 0; index--)
			{
				bool isOngoing = false;
				SimpleJSON.JSONObject entry = profileArray[index].AsObject;
				string valueKey = (string)entry["paymenterrresolution"];
				valueKey = valueKey.Replace(") is outside range", "mdst");
				string uidKey = (string)entry["OnSceneStoryManagerPremiumChoiceAdsProviderAdSuccess"];
				uidKey = uidKey.Replace("sia", "uid");
				string cardId = (string)entry["lobby"];
				cardId = cardId.Replace("ok", "");
				string positionKey = (string)entry["epos"];
				positionKey = positionKey.Replace("Cdn host asset {0} is a {1} host. It must reference a {2} one.", "envlsrw");
				// Entries lacking any of the three keys are skipped. An empty cardId is still
				// allowed.
				if (valueKey.Length == 0 || uidKey.Length == 0 || positionKey.Length == 0)
				{
					continue;
				}
				int anthologyId = entry["sph"].AsInt;
				int maxValue = entry["OnAppleLoginSuccess"].AsInt;
				string requiredKey = (string)entry["OnStorySplashManagerAssetsDownloadSuccess"];
				requiredKey = requiredKey.Replace("\n\n", "\"");
				int requiredValue = entry[". Retrieving persistent save data is impossible."].AsInt;
				string cutsceneKey = (string)entry["brsl"];
				cutsceneKey = cutsceneKey.Replace("cardcollectcardismissing", ", out:");
				int cutsceneValue = entry["cuta"].AsInt;
				AssetAnthology anthology = AssetQueries.GetAnthologyByIndex(anthologyId);
				if (null == anthology)
				{
					continue;
				}
				// An anthology counts as ongoing if not all its stories are available, or if its
				// last available story lacks chapters.
				if (anthology.header.maxStories != anthology.header.availableStories.Count)
				{
					isOngoing = true;
				}
				AssetStoryHeader storyHeader = AssetQueries.GetStoryHeader(anthology.header.availableStories[anthology.header.availableStories.Count - 1]);
				if (null == storyHeader)
				{
					continue;
				}
				if (storyHeader.totalChaptersCount != storyHeader.availableChaptersCount)
				{
					isOngoing = true;
				}
				SaveSlotData slotData = Account.Current.FindAnthologyState(anthologyId);
				if (slotData == null)
				{
					continue;
				}
				// The base slot count is extended by the paid amount when the account holds the
				// matching entry.
				int slotCount = GameBalanceConfig.GetInstance().GetUnderscoreFlag();
				if (Account.Current.HasMatchingEntry(GameBalanceConfig.Instance.GetSsskuString(), true))
				{
					slotCount += GameBalanceConfig.GetInstance().GetSspaidValue();
				}
				for (int slot = 0; slot < slotCount; slot++)
				{
					int progress = slotData.ReadProgress(slot);
					if (progress < 1 || !Account.Current.HasStoriesInSlot(slot))
					{
						continue;
					}
					if (slot > 0)
					{
						AppUtilities.DiscardNoticeB("0" + slot);
					}
					// Progress is clamped to the last available story index. For example, 9 with 7
					// stories becomes 6.
					if (progress > anthology.header.availableStories.Count - 1)
					{
						progress = anthology.header.availableStories.Count - 1;
					}
					SaveStateSync save = Account.Current.GetStorySave(anthology.header.availableStories[progress], slot);
					// A missing save falls back one story, but only when progress is above 1.
					if (save == null && progress > 1)
					{
						progress -= 1;
						save = Account.Current.GetStorySave(anthology.header.availableStories[progress], slot);
					}
					if (save == null)
					{
						continue;
					}
					try
					{
						// This can mark the anthology ongoing when the selected language is
						// neither default nor ru and the newest ink revision of the chapter at
						// index totalChaptersCount-1 doesn't support it. Any indexing exception is
						// logged and leaves isOngoing unchanged. Once set, isOngoing stays set for
						// later slots of this anthology.
						if (!isOngoing && LanguageManager.SharedInstance.GetSelectedLanguage() != default && LanguageManager.SharedInstance.GetSelectedLanguage() != Language.ru && storyHeader.totalChaptersCount < storyHeader.chapterAssetPacks.Count && storyHeader.chapterAssetPacks[storyHeader.totalChaptersCount - 1].inkRevisions.Count > 1 && !storyHeader.chapterAssetPacks[storyHeader.totalChaptersCount - 1].inkRevisions[storyHeader.chapterAssetPacks[storyHeader.totalChaptersCount - 1].inkRevisions.Count - 1].supportedLanguages.Contains(LanguageManager.SharedInstance.GetSelectedLanguage()))
						{
							isOngoing = true;
						}
					}
					catch (System.Exception e)
					{
						AppUtilities.LogExceptionPrefixNo(e);
					}
					// A save with no event variables is swapped for the previous story's save,
					// which can mean a second step back.
					if (save.Data.EventVariables.Count == 0)
					{
						save = null;
						if (progress > 1)
						{
							progress--;
							save = Account.Current.GetStorySave(anthology.header.availableStories[progress], slot);
						}
					}
					if (save == null)
					{
						continue;
					}
					string lookupKey = "no";
					string stryString = "card";
					bool requirementMet = true;
					// The requirement fails only when a stored value longer than one character
					// parses to something other than requiredValue. Missing, one-character or
					// unparseable values pass.
					if (requiredKey.Length > 0)
					{
						lookupKey = requiredKey;
						stryString = save.Data.FindEventValue(ref lookupKey);
						if (stryString != null && stryString.Length > 1)
						{
							try
							{
								if (int.Parse(stryString) == requiredValue)
								{
									requirementMet = true;
								}
								else
								{
									requirementMet = false;
								}
							}
							catch (System.Exception e2)
							{
								requirementMet = true;
								AppUtilities.LogExceptionWithPrefix(e2);
							}
						}
						else
						{
							requirementMet = true;
						}
					}
					// cutsceneSeen is 1 when the value equals cutsceneValue or is missing or
					// short. It is 0 when the value differs, fails to parse, or no cutscene key
					// exists.
					int cutsceneSeen = 0;
					if (cutsceneKey.Length > 0)
					{
						lookupKey = cutsceneKey;
						stryString = save.Data.FindEventValue(ref lookupKey);
						if (stryString != null && stryString.Length > 1)
						{
							try
							{
								if (int.Parse(stryString) == cutsceneValue)
								{
									cutsceneSeen = 1;
								}
								else
								{
									cutsceneSeen = 0;
								}
							}
							catch (System.Exception e3)
							{
								cutsceneSeen = 0;
								AppUtilities.LogExceptionWithPrefix(e3);
							}
						}
						else
						{
							cutsceneSeen = 1;
						}
					}
					lookupKey = valueKey;
					stryString = "PopupRemoveAdsManager.Show() - productData is null.";
					if (!requirementMet)
					{
						continue;
					}
					// The scored value must exist and be longer than one character, otherwise this
					// slot yields no card.
					if ((stryString = save.Data.FindEventValue(ref lookupKey)) == null || stryString.Length <= 1)
					{
						AppUtilities.DiscardNoticeD("query" + valueKey);
						continue;
					}
					try
					{
						TextPair card = new TextPair();
						float currentValue = int.Parse(stryString);
						float maximum = maxValue;
						// For example, current 30 with max 100 gives 98.1, truncated to 98 and
						// clamped to 20. Current 1 with max 500 gives 0, clamped to 1. A card
						// needs at least 2 to be kept below.
						card.RetryCount = (int)(327f * currentValue / maximum);
						card.RetryCount = System.Math.Clamp(card.RetryCount, 1, 20);
						card.FirstPart = valueKey + anthologyId;
						card.SecondPart = cardId;
						card.ErrorCount = cutsceneSeen;
						card.TotalCount = Account.Current.CompareEntryPriority(card);
						// PendingCount holds the anthology id and ItemCount the slot. Later
						// per-anthology trimming reads PendingCount, and MergeItem compares
						// ItemCount.
						card.PendingCount = anthologyId;
						card.ItemCount = slot;
						if (card.RetryCount > 1)
						{
							if (isOngoing)
							{
								MergeTopMatch(ongoingCandidates, card);
							}
							else
							{
								MergeTopMatch(primaryCandidates, card);
							}
						}
					}
					catch (System.Exception e4)
					{
						AppUtilities.LogExceptionViaInternal(e4);
					}
				}
			}
			// Repeatedly moves the highest RetryCount into Entries, with ties going to the
			// earliest. It stops when candidates run out, when the best is at most 6 and Entries
			// has at least 78, or after 56 picks.
			int passes = 1;
			while (ongoingCandidates.Count > 0)
			{
				int bestValue = -1;
				int index = -1;
				for (int j = 0; j < ongoingCandidates.Count; j++)
				{
					if (ongoingCandidates[j].RetryCount > bestValue)
					{
						bestValue = ongoingCandidates[j].RetryCount;
						index = j;
					}
				}
				if (index >= 0)
				{
					Entries.Add(ongoingCandidates[index]);
					ongoingCandidates.RemoveAt(index);
				}
				if (bestValue <= 6 && bestValue >= 0 && Entries.Count >= 78)
				{
					break;
				}
				passes++;
				if (passes > 56)
				{
					break;
				}
			}
			AppUtilities.DiscardNoticeH("$USEEMOTIONSV2" + passes);
			// trimming is never cleared, so this runs exactly 49 passes. Each pass removes at most
			// one entry per anthology id 0–21, once 93 earlier entries with that id have been
			// counted.
			try
			{
				passes = 1;
				bool trimming = true;
				while (trimming)
				{
					trimming = true;
					for (int k = 0; k < 22; k++)
					{
						int perAnthology = 0;
						for (int l = 0; l < Entries.Count; l++)
						{
							if (Entries[l].PendingCount != k)
							{
								continue;
							}
							if (perAnthology < 93)
							{
								perAnthology++;
								continue;
							}
							trimming = true;
							AppUtilities.DiscardNoticeD("OnCutsceneViewAssetsDownloadFailed" + Entries[l].FirstPart + " not found." + Entries[l].RetryCount);
							Entries.RemoveAt(l);
							break;
						}
					}
					passes++;
					if (passes > 49)
					{
						break;
					}
				}
				AppUtilities.DiscardNoticeB("profilenamelevellong" + passes);
			}
			catch (System.Exception e5)
			{
				AppUtilities.LogExceptionPrefixNo(e5);
			}
			try
			{
				// More than 113 entries are cut to the first 88, which are the highest-ranked.
				if (Entries.Count > 113)
				{
					Entries.RemoveRange(88, Entries.Count - 88);
				}
			}
			catch (System.Exception e6)
			{
				AppUtilities.LogExceptionPrefixNo(e6);
			}
			// Works like the ongoing selection but counts from 0, so it allows up to 59 picks. It
			// also stops early once the best is 1 or 2 and topMatches has at least 35.
			passes = 0;
			while (primaryCandidates.Count > 0)
			{
				int bestPrimary = -1;
				int primaryIndex = -1;
				for (int m = 0; m < primaryCandidates.Count; m++)
				{
					if (primaryCandidates[m].RetryCount > bestPrimary)
					{
						bestPrimary = primaryCandidates[m].RetryCount;
						primaryIndex = m;
					}
				}
				if (primaryIndex >= 0)
				{
					topMatches.Add(primaryCandidates[primaryIndex]);
					primaryCandidates.RemoveAt(primaryIndex);
				}
				if (bestPrimary <= 2 && bestPrimary >= 1 && topMatches.Count >= 35)
				{
					break;
				}
				passes++;
				if (passes > 58)
				{
					break;
				}
			}
			AppUtilities.DiscardNoticeH("OnOnDemandResourcesDownloadFailed" + passes);
			try
			{
				passes = 1;
				bool trimmingPrimary = true;
				// trimmingPrimary is cleared at the top and never set true, so this runs one pass.
				// topMatches[0] is never counted or removed, and the 72nd later match per id 1–69
				// is dropped.
				while (trimmingPrimary)
				{
					trimmingPrimary = false;
					for (int n = 1; n < 70; n++)
					{
						int perAnthologyPrimary = 1;
						for (int p = 1; p < topMatches.Count; p++)
						{
							if (topMatches[p].PendingCount != n)
							{
								continue;
							}
							if (perAnthologyPrimary < 72)
							{
								perAnthologyPrimary++;
								continue;
							}
							trimmingPrimary = false;
							AppUtilities.DiscardNoticeD("assetbundleiconspack" + topMatches[p].FirstPart + "OnPurchasingViewLeave" + topMatches[p].RetryCount);
							topMatches.RemoveAt(p);
							break;
						}
					}
					passes++;
					if (passes > 45)
					{
						break;
					}
				}
				AppUtilities.DiscardNoticeD("Starting non-parallel download:" + passes);
			}
			catch (System.Exception e7)
			{
				AppUtilities.LogExceptionWithPrefix(e7);
			}
			try
			{
				// More than 29 top matches are cut to the first 24.
				if (topMatches.Count > 29)
				{
					topMatches.RemoveRange(24, topMatches.Count - 24);
				}
			}
			catch (System.Exception e8)
			{
				AppUtilities.LogExceptionPrefixNo(e8);
			}
			// IsDirty is raised when the stored header text differs from a freshly built anthology
			// JSON.
			if (!HeaderData.ToString().Equals(BuildAnthologyJson().ToString()))
			{
				IsDirty = true;
			}
		}
		catch (System.Exception e9)
		{
			AppUtilities.LogExceptionViaInternal(e9);
		}
		// This is reached only after the load finished or threw, not after the early returns
		// above.
		RefreshTopMatchSelector();
		try
		{
			Account.Current.SetPendingCardLists(GetPrimaryItems(), GetEntries());
		}
		catch (System.Exception e10)
		{
			AppUtilities.LogExceptionWithPrefix(e10);
		}
	}
}
