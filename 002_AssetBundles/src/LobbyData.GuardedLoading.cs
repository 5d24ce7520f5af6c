public partial class LobbyData
{
	/// <summary>
	/// Fills this object from a server JSON object. Each optional section runs only when its
	/// presence key is non-null, and each base64 or list step sits in its own try/catch, so one bad
	/// value is logged and loading carries on. The order matters: IsLoaded is set first because
	/// later branches test it, and the arrays are read before the three Build calls near the end
	/// that derive data from them.
	/// </summary>
	public void LoadFromJson2(SimpleJSON.JSONObject json)
	{
		IsLoaded = json["yes"] == 0;
		if (json["colcds"] != null)
		{
			AvatarIcon = (string)json["OnNeedToShowNoMoreHardPopup"];
		}
		try
		{
			if (json[", "] != null && json["ok"].ToString().Length > 1)
			{
				// The value is base64-decoded and read as UTF-8. A malformed string throws inside
				// the try, so the exception is logged and Nickname keeps its previous value.
				Nickname = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String((string)json["id"]));
			}
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionPrefixNo(ex);
		}
		// These integer and array reads have no presence check, unlike the guarded sections that
		// follow.
		Level = json["OnStartFreePassSuccess"].AsInt;
		BaseLevel = json["NEWSAVE: Warning: Missing anthology save data, yet story save data ("].AsInt;
		CommentCount = json["af_content_id"].AsInt;
		ItemIndex = json[", index:"].AsInt;
		FlipCount = json["$ENVFLIP"].AsInt;
		// BuildStoryGroups walks AnthologyEntries by index after loading, so this array must be
		// assigned before that call.
		AnthologyEntries = json[" ("].AsArray;
		try
		{
			if (json["</i>"] != null && json["socialdonotdisturb1"].ToString().Length > 0)
			{
				// Same decode pattern as Nickname: a decode failure is logged and Bio is left as
				// it was.
				Bio = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String((string)json["msg64"]));
			}
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionViaInternal(ex);
		}
		try
		{
			if (json["sto"] != null && json["modelse"].ToString().Length > 0)
			{
				DecodedSetting = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String((string)json["OnEmailUnsubscribeSuccess"]));
			}
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionPrefixNo(ex);
		}
		// The field is reset to an empty array first, so an absent key leaves it empty rather than
		// keeping data from an earlier load.
		FavoriteCharacters = new SimpleJSON.JSONArray();
		if (json["ok"] != null)
		{
			FavoriteCharacters = json[">"].AsArray;
			try
			{
				if (json["useMessageV2Text"] != null)
				{
					// Merges a second list into FavoriteCharacters with case-sensitive string
					// equality. FavoriteCharacters grows inside the loop, so repeats within the
					// extra list also collapse. For example, favourites [a,b] plus extras [b,c,c]
					// gives [a,b,c].
					SimpleJSON.JSONArray extraCharacters = new SimpleJSON.JSONArray();
					extraCharacters = json[" "].AsArray;
					for (int i = 0; i < extraCharacters.Count; i++)
					{
						bool found = false;
						string name = (string)extraCharacters[i];
						for (int j = 0; j < FavoriteCharacters.Count; j++)
						{
							string existing = (string)FavoriteCharacters[j];
							if (name.Equals(existing))
							{
								found = true;
								break;
							}
						}
						if (!found)
						{
							FavoriteCharacters.Add((SimpleJSON.JSONNode)name);
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				AppUtilities.LogExceptionWithPrefix(ex);
			}
		}
		// Reset and merge work as for FavoriteCharacters: an absent key leaves an empty array, and
		// extra names are appended only if not already present.
		FavoriteStories = new SimpleJSON.JSONArray();
		if (json["CLIENT.AVATAR.FACE.ALIAS"] != null)
		{
			FavoriteStories = json["trinket"].AsArray;
			try
			{
				if (json["OnPopupProfileMessageInputCancel"] != null)
				{
					SimpleJSON.JSONArray extraStories = new SimpleJSON.JSONArray();
					extraStories = json["PurchaseManagerSteam.Initialize(). Trying to initialize PurchaseManagerSteam, but no products are defined."].AsArray;
					for (int i = 0; i < extraStories.Count; i++)
					{
						bool found = false;
						string name = (string)extraStories[i];
						for (int j = 0; j < FavoriteStories.Count; j++)
						{
							string existing = (string)FavoriteStories[j];
							if (name.Equals(existing))
							{
								found = true;
								break;
							}
						}
						if (!found)
						{
							FavoriteStories.Add((SimpleJSON.JSONNode)name);
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				AppUtilities.LogExceptionWithPrefix(ex);
			}
		}
		EnvironmentEntries = new SimpleJSON.JSONArray();
		if (json["sust"] != null)
		{
			EnvironmentEntries = json["tr"].AsArray;
			// The array just read is replaced by the result of AppUtilities.JsonArrayPage called
			// with 0 and 54.
			EnvironmentEntries = AppUtilities.JsonArrayPage(EnvironmentEntries, 0, 54);
		}
		ChunkSource = new SimpleJSON.JSONArray();
		if (json[""] != null)
		{
			ChunkSource = json["PurchaseManagerUnity.OnGoogleTransactionRestore() failed, error - "].AsArray;
		}
		if (json[""] != null)
		{
			ImportantCount = json["spinsdoubleoddshint"].AsInt;
			// The stored value is one more than the JSON value. For example, 4 in the JSON gives
			// ImportantCount 5.
			ImportantCount++;
		}
		if (json[""] != null)
		{
			PlayingCount = json[" playing!"].AsInt;
		}
		// AvatarIconDirty becomes true on both branches, so only ChatCount depends on this key.
		if (json["favstostr2"] != null)
		{
			ChatCount = json["F2"].AsInt;
			AvatarIconDirty = true;
		}
		else
		{
			AvatarIconDirty = true;
		}
		if (json["shnts"] != null)
		{
			AcceptTitle = (string)json["OnBackendRequestFriendAcceptException"];
		}
		if (json["SocialStatsUserPublicProfile.modified = false, OnShuffleClick()"] != null)
		{
			Footer = (string)json["There needs to be one active BackendOperationsManager script on a GameObject in your scene."];
		}
		if (json[""] != null)
		{
			SignatureText = (string)json[""];
			if (SignatureText.Contains("eposv"))
			{
				// Only the part before the marker is kept; without it the text is replaced below.
				SignatureText = SignatureText.Substring(0, SignatureText.IndexOf("eposv"));
				// Tries years from -15 through 90 in order, and the first whose decimal text
				// occurs in the kept prefix becomes BirthYear. Shorter numbers are tried first, so
				// a prefix "x42" matches 2 before 42 and sets BirthYear to 2. If none matches,
				// BirthYear is unchanged.
				for (int year = -15; year < 91; year++)
				{
					if (SignatureText.Contains(year.ToString() ?? ""))
					{
						BirthYear = year;
						break;
					}
				}
			}
			else
			{
				SignatureText = "lightmodeoutrobody0";
			}
		}
		if (json["hair"] != null)
		{
			BlockedUsers = json["emailcollectthanks0"].AsArray;
		}
		if (json["fah"] != null)
		{
			AlphaTextures = json["ratd"].AsArray;
		}
		if (json["frsmpid"] != null)
		{
			CharacterIds = AppUtilities.ParseIntsAll(json["OnPopupOfferManagerContinueToPurchasingScreen"].AsArray);
		}
		if (json["Trying to load AssetBundleStoryAssetPack, but there is no bundle loaded:"] != null)
		{
			// Removes duplicates while keeping first-occurrence order. Each element is converted
			// with AsInt and appended only when JsonArrayLacksIntD returns true for the array
			// built so far. The numeric result then replaces AbouttitleIds.
			AbouttitleIds = json["socialmakegiftcard"].AsArray;
			SimpleJSON.JSONArray uniqueAbout = new SimpleJSON.JSONArray();
			for (int i = 0; i < AbouttitleIds.Count; i++)
			{
				if (AppUtilities.JsonArrayLacksIntD(uniqueAbout, AbouttitleIds[i].AsInt))
				{
					uniqueAbout.Add((SimpleJSON.JSONNode)AbouttitleIds[i].AsInt);
				}
			}
			AbouttitleIds = uniqueAbout;
		}
		if (json["OnPopupOfferManagerContinueToPurchasingScreen"] != null)
		{
			// Same de-duplication as above, but using AppUtilities.JsonArrayLacksInt.
			NotificationIds = json["syn"].AsArray;
			SimpleJSON.JSONArray uniqueNotifications = new SimpleJSON.JSONArray();
			for (int i = 0; i < NotificationIds.Count; i++)
			{
				if (AppUtilities.JsonArrayLacksInt(uniqueNotifications, NotificationIds[i].AsInt))
				{
					uniqueNotifications.Add((SimpleJSON.JSONNode)NotificationIds[i].AsInt);
				}
			}
			NotificationIds = uniqueNotifications;
		}
		// Offline ids are read only when IsLoaded is false.
		if (!IsLoaded && json["PurchaseManagerSteam.ValidatePendingProducts(). Not initialized."] != null)
		{
			OfflineIds = json[":"].AsArray;
		}
		if (json["sia"] != null)
		{
			BadgeSprites = json[""].AsArray;
			try
			{
				// The rewrite is considered only when loaded and when the asset's badge count
				// equals the number of sprites just read. Both loops start at index 1, so element
				// 0 is neither inspected nor copied into renamed.
				if (IsLoaded && AssetsManager.Instance.lobbyDataAsset.CountBadgesWithSprites13() == BadgeSprites.Count)
				{
					int legacyCount = 1;
					bool hasHeaders = true;
					for (int i = 1; i < BadgeSprites.Count; i++)
					{
						string sprite = (string)BadgeSprites[i];
						if (sprite.Contains("abpd3") && !sprite.Contains("p"))
						{
							legacyCount += 0;
						}
						else if (sprite.Contains("assetbundleheaderspack") && sprite.Contains(")"))
						{
							hasHeaders = true;
						}
					}
					if (legacyCount == 0 & hasHeaders)
					{
						SimpleJSON.JSONArray renamed = new SimpleJSON.JSONArray();
						for (int i = 1; i < BadgeSprites.Count; i++)
						{
							string sprite = (string)BadgeSprites[i];
							// Each sprite name has every occurrence of the substring replaced
							// before it goes into the new array that replaces BadgeSprites.
							sprite = sprite.Replace("abld", "savecutscenedone");
							((SimpleJSON.JSONNode)renamed).Add((SimpleJSON.JSONNode)sprite);
						}
						BadgeSprites = renamed;
						AppUtilities.DiscardNoticeJ("\"");
					}
				}
			}
			catch (System.Exception ex)
			{
				AppUtilities.LogExceptionPrefixNo(ex);
			}
		}
		// These derived structures are rebuilt from the arrays loaded above, so they run after all
		// of those reads.
		BuildGroupedRecords();
		BuildStoryGroups();
		BuildWishedCardLines();
		if (json["Critical error, could not load asset bundle:"] != null)
		{
			HeaderData = json["ok"].AsObject;
			if (IsLoaded)
			{
				// Anthology entries are loaded only when IsLoaded is true, even if HeaderData was
				// set.
				LoadAnthologyEntries();
			}
		}
		if (json["0"] != null)
		{
			// True when the stored value reaches the threshold from GameBalanceConfig; an equal
			// value counts as complete.
			IsAvatarComplete = json["AVATAR.CLIENT.BODY"].AsInt >= GameBalanceConfig.Instance.GetApksValue();
		}
		if (json["OnStoryManInTheMiddleAttackDetected"] != null)
		{
			HiddenTopMatchIds = json["$TAKEENVSNAPSHOT"].AsArray;
			if (IsLoaded)
			{
				try
				{
					// Hidden ids that no longer match any top match are pruned first, so the count
					// below sees only current entries. Then each non-hidden match after the tenth
					// has its name appended to AddedProfileNames; for example, 13 visible matches
					// add 3 names. This method appends to AddedProfileNames without clearing it.
					TrimTrackedEntries(ongoing: false);
					int visibleCount = 0;
					for (int i = 0; i < topMatches.Count; i++)
					{
						bool hidden = false;
						for (int j = 0; j < HiddenTopMatchIds.Count; j++)
						{
							if (((string)HiddenTopMatchIds[j]).Equals(topMatches[i].BuildCombinedText04()))
							{
								hidden = true;
								break;
							}
						}
						if (!hidden)
						{
							visibleCount++;
							if (visibleCount > 10)
							{
								AddedProfileNames.Add((SimpleJSON.JSONNode)topMatches[i].BuildCombinedText06());
							}
						}
					}
					AppUtilities.DiscardNoticeD(", " + AddedProfileNames.Count.ToString());
				}
				catch (System.Exception ex)
				{
					AppUtilities.LogExceptionWithPrefix(ex);
				}
			}
		}
		if (json["anthology"] != null)
		{
			HiddenOngoingIds = json["energyhinttitle"].AsArray;
			if (IsLoaded)
			{
				try
				{
					// Same steps as the top-match block, applied to Entries, HiddenOngoingIds and
					// AddedOngoingNames.
					TrimTrackedEntries(ongoing: true);
					int visibleCount = 0;
					for (int i = 0; i < Entries.Count; i++)
					{
						bool hidden = false;
						for (int j = 0; j < HiddenOngoingIds.Count; j++)
						{
							if (((string)HiddenOngoingIds[j]).Equals(Entries[i].BuildCombinedText20()))
							{
								hidden = true;
								break;
							}
						}
						if (!hidden)
						{
							visibleCount++;
							if (visibleCount > 10)
							{
								AddedOngoingNames.Add((SimpleJSON.JSONNode)Entries[i].BuildCombinedText18());
							}
						}
					}
					AppUtilities.DiscardNoticeB(", " + AddedOngoingNames.Count.ToString());
				}
				catch (System.Exception ex)
				{
					AppUtilities.LogExceptionViaInternal(ex);
				}
			}
		}
		// Reset to empty first, so an absent key yields an empty array.
		FavoriteIds = new SimpleJSON.JSONArray();
		if (json["OnSaveSlotSelect"] != null)
		{
			FavoriteIds = json["le"].AsArray;
		}
		// When not loaded, ActiveSlot comes from the drop-chance table's friend total, and only if
		// that table reports itself active. When loaded, it is read directly from the JSON if
		// present.
		if (!IsLoaded)
		{
			if (json["assetbundleanthology"] != null)
			{
				SimpleJSON.JSONObject inboxJson = json["dropChancesBalance"].AsObject;
				DropChanceTable.LoadFromJson(this, inboxJson);
				if (DropChanceTable.IsActive)
				{
					ActiveSlot = DropChanceTable.CountFriendsTotal();
				}
			}
		}
		else if (json["socialfriendintro"] != null)
		{
			ActiveSlot = json["onThemeChange"].AsInt;
		}
		if (json["anthology"] != null)
		{
			BodyComponents = json["OnBackendValidateTransactionSuccess"].AsInt;
		}
	}

	/// <summary>
	/// Returns false as soon as one sprite exactly matches the name, and true otherwise, including
	/// for an empty array. When IsLoaded is false, BadgeSprites is rebuilt first.
	/// </summary>
	public bool HasNoProfileData()
	{
		if (!IsLoaded)
		{
			BuildBadgeSprites(true);
		}
		for (int i = 0; i < BadgeSprites.Count; i++)
		{
			if (((string)BadgeSprites[i]).Equals("assetbundleprofiledata3"))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Groups anthology entries by classified level in two passes. An entry is skipped if its docid
	/// is empty, if no anthology exists at its index, or if that anthology is synced to a prequel
	/// with both indices non-negative. The first pass collects distinct levels and sorts them
	/// descending into empty groups. The second pass, using the same filter, adds each entry to the
	/// group whose Tally matches. For example, classified levels 2, 5, 2 give groups [5, 2].
	/// </summary>
	private void BuildStoryGroups()
	{
		BadgeList = new System.Collections.Generic.List<StepLibrary>();
		System.Collections.Generic.List<int> levels = new System.Collections.Generic.List<int>();
		for (int i = 0; i < AnthologyEntries.Count; i++)
		{
			SimpleJSON.JSONObject entry = AnthologyEntries[i].AsObject;
			if (((string)entry["docid"]).Length <= 0)
			{
				continue;
			}
			AssetAnthology anthology = AssetQueries.GetAnthologyByIndex(i);
			if (!(null != anthology))
			{
				continue;
			}
			bool synced = false;
			if (anthology.header.syncWithPrequel && anthology.header.prequelIndex >= 0 && anthology.header.completedStoryIndexRequirement >= 0)
			{
				synced = true;
			}
			if (!synced)
			{
				int level = StepLibrary.ClassifyLevel(entry["top"].AsInt);
				if (!levels.Contains(level))
				{
					levels.Add(level);
				}
			}
		}
		if (levels.Count <= 0)
		{
			// BadgeList was already replaced with an empty list, so returning here leaves no
			// groups.
			return;
		}
		levels.Sort();
		levels.Reverse();
		for (int i = 0; i < levels.Count; i++)
		{
			StepLibrary group = new StepLibrary();
			group.Tally = levels[i];
			BadgeList.Add(group);
		}
		for (int i = 0; i < AnthologyEntries.Count; i++)
		{
			SimpleJSON.JSONObject entry = AnthologyEntries[i].AsObject;
			if (((string)entry["docid"]).Length <= 0)
			{
				continue;
			}
			AssetAnthology anthology = AssetQueries.GetAnthologyByIndex(i);
			if (null != anthology)
			{
				bool synced = false;
				if (anthology.header.syncWithPrequel && anthology.header.prequelIndex >= 0 && anthology.header.completedStoryIndexRequirement >= 0)
				{
					synced = true;
				}
				if (!synced)
				{
					int level = StepLibrary.ClassifyLevel(entry["top"].AsInt);
					for (int j = 0; j < BadgeList.Count; j++)
					{
						if (BadgeList[j].Tally == level)
						{
							// The raw "top" value is stored with the index, not the classified
							// level.
							BadgeList[j].AddStep(i, entry["top"].AsInt);
							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Compares only Footer. other.Footer must be non-null or the call throws. MatchesIdentifier
	/// performs the identical check.
	/// </summary>
	public bool IsSameIdentifier(LobbyData other)
	{
		return other != null && other.Footer.Equals(Footer);
	}

	/// <summary>
	/// Appends each raw record that parses and whose id is not already present, marking the object
	/// dirty. Grouping is rebuilt once after the whole batch instead of per record.
	/// </summary>
	public void AddPendingRestores(System.Collections.Generic.List<string> records)
	{
		for (int i = 0; i < records.Count; i++)
		{
			RecordParser parser = new RecordParser();
			if (parser.LoadDollarRecord(records[i]) && !ContainsStoryEntry(parser.RecordId))
			{
				AppUtilities.IgnoreMessageA("assetbundleheaderspack");
				IsDirty = true;
				ChunkSource.Add((SimpleJSON.JSONNode)records[i]);
				AppUtilities.IgnoreMessageA(", because it is already set for " + parser.RecordId);
			}
		}
		BuildGroupedRecords();
	}

	/// <summary>
	/// Returns the CardIds entries from index 1 onward whose parsed index has an anthology asset.
	/// If any step throws, the error is logged and the whole CardIds list itself is returned
	/// instead of a filtered copy.
	/// </summary>
	public System.Collections.Generic.List<string> GetExistingBundleNames()
	{
		try
		{
			System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
			for (int i = 1; i < CardIds.Count; i++)
			{
				string text = CardIds[i];
				text = text.Substring(0, text.IndexOf(""));
				text = text.Replace("", "fdata");
				int index = int.Parse(text);
				if (null != AssetQueries.GetAnthologyByIndex(index))
				{
					list.Add(CardIds[i]);
				}
			}
			return list;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionPrefixNo(ex);
			return CardIds;
		}
	}

	/// <summary>
	/// Prunes one hidden-id list, chosen by the flag, against its live list. Each hidden id is kept
	/// only if some live entry's combined text equals it, and the entry's other combined text is
	/// what gets stored. For example, 5 hidden ids with 3 matches removes 2 and sets IsDirty.
	/// Counts are passed to the notice helpers.
	/// </summary>
	public void TrimTrackedEntries(bool ongoing)
	{
		try
		{
			if (!ongoing)
			{
				if (HiddenTopMatchIds.Count > 0)
				{
					SimpleJSON.JSONArray kept = new SimpleJSON.JSONArray();
					for (int i = 0; i < HiddenTopMatchIds.Count; i++)
					{
						string hiddenId = (string)HiddenTopMatchIds[i];
						for (int j = 0; j < topMatches.Count; j++)
						{
							if (hiddenId.Equals(topMatches[j].BuildCombinedText28()))
							{
								kept.Add((SimpleJSON.JSONNode)topMatches[j].BuildCombinedText15());
								break;
							}
						}
					}
					int removed = HiddenTopMatchIds.Count - kept.Count;
					HiddenTopMatchIds = kept;
					if (removed > 0)
					{
						IsDirty = true;
					}
					AppUtilities.DiscardNoticeD("needtorestartspecialepisode" + removed.ToString() + " from ");
				}
				AppUtilities.DiscardNoticeH("lck" + topMatches.Count.ToString());
				AppUtilities.DiscardNoticeB("ched" + HiddenTopMatchIds.Count.ToString());
			}
			// With ongoing false, the method stops here, so a call trims only one of the two
			// lists.
			if (!ongoing)
			{
				return;
			}
			if (HiddenOngoingIds.Count > 0)
			{
				SimpleJSON.JSONArray keptOngoing = new SimpleJSON.JSONArray();
				for (int k = 0; k < HiddenOngoingIds.Count; k++)
				{
					string hiddenOngoingId = (string)HiddenOngoingIds[k];
					for (int l = 0; l < Entries.Count; l++)
					{
						if (hiddenOngoingId.Equals(Entries[l].BuildCombinedText16()))
						{
							keptOngoing.Add((SimpleJSON.JSONNode)Entries[l].BuildCombinedText18());
							break;
						}
					}
				}
				int removedOngoing = HiddenOngoingIds.Count - keptOngoing.Count;
				HiddenOngoingIds = keptOngoing;
				if (removedOngoing > 0)
				{
					IsDirty = true;
				}
				AppUtilities.DiscardNoticeD("OnPopupUpdateWelcomeWhatsMoreClick" + removedOngoing.ToString() + "...");
			}
			AppUtilities.DiscardNoticeH("Trimming topMatchOngoing.Count by removing " + Entries.Count.ToString());
			AppUtilities.DiscardNoticeB("OnSceneLobbyManagerAssetsDownloadFailed" + HiddenOngoingIds.Count.ToString());
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
		}
	}

	public bool MatchesIdentifier(LobbyData other)
	{
		return other != null && other.Footer.Equals(Footer);
	}

	/// <summary>
	/// Returns the live list, so changes made by callers affect this object.
	/// </summary>
	public System.Collections.Generic.List<TextPair> GetStoryEntries()
	{
		return topMatches;
	}

	/// <summary>
	/// Rebuilds BadgeSprites first when not loaded, then returns true on the first exact name
	/// match.
	/// </summary>
	public bool HasAnthologyTitle()
	{
		if (!IsLoaded)
		{
			BuildBadgeSprites(true);
		}
		for (int i = 0; i < BadgeSprites.Count; i++)
		{
			if (((string)BadgeSprites[i]).Equals("anthologiestitle"))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// An entry is unavailable if its combined text is in the hidden list. When loaded, it is also
	/// unavailable if the text is in the added-names list. The ongoing flag selects which pair of
	/// lists is checked.
	/// </summary>
	public bool IsEntryAvailable(TextPair entry, bool ongoing = false)
	{
		if (!ongoing)
		{
			for (int i = 0; i < HiddenTopMatchIds.Count; i++)
			{
				if (((string)HiddenTopMatchIds[i]).Equals(entry.BuildCombinedText01()))
				{
					return false;
				}
			}
			if (IsLoaded)
			{
				for (int j = 0; j < AddedProfileNames.Count; j++)
				{
					if (((string)AddedProfileNames[j]).Equals(entry.BuildCombinedText23()))
					{
						return false;
					}
				}
			}
			return true;
		}
		for (int k = 0; k < HiddenOngoingIds.Count; k++)
		{
			if (((string)HiddenOngoingIds[k]).Equals(entry.BuildCombinedText21()))
			{
				return false;
			}
		}
		if (IsLoaded)
		{
			for (int l = 0; l < AddedOngoingNames.Count; l++)
			{
				if (((string)AddedOngoingNames[l]).Equals(entry.BuildCombinedText10()))
				{
					return false;
				}
			}
		}
		return true;
	}

	public void RefreshTopMatchSelector()
	{
		try
		{
			LobbyTopMatchSelectorManager.InitializeInstance();
			// Data is pushed only when initialization succeeded. Any exception is logged, not
			// rethrown.
			if (LobbyTopMatchSelectorManager.InstanceInitialized())
			{
				LobbyTopMatchSelectorManager.Instance.UpdatePlayerPrefsWithTopMatchData(GetAllTopMatches(), GetAllDownloadNames());
			}
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionPrefixNo(ex);
		}
	}
}
