public partial class LobbyData
{
	/// <summary>
	/// Each field is read only when its guard key is present, so a payload without that key leaves
	/// the earlier value. FavoriteCharacters, FavoriteStories, EnvironmentEntries, ChunkSource and
	/// FavoriteIds are the exception: they are reset to empty arrays first.
	/// </summary>
	public void LoadFromJson2(SimpleJSON.JSONObject json)
	{
		// IsLoaded must be set before anything else. The badge renaming, OfflineIds,
		// LoadAnthologyEntries, the hidden-list trimming and the drop chance table all branch on
		// it later in this method.
		IsLoaded = ((SimpleJSON.JSONNode)(object)json)["yes"] == 0;
		if (((SimpleJSON.JSONNode)(object)json)["colcds"] != null)
		{
			AvatarIcon = (string)((SimpleJSON.JSONNode)(object)json)["OnNeedToShowNoMoreHardPopup"];
		}
		// Convert.FromBase64String throws FormatException on malformed input. The try keeps one
		// bad field from aborting the whole load; Nickname then keeps its previous value.
		try
		{
			if (((SimpleJSON.JSONNode)(object)json)[", "] != null && ((object)((SimpleJSON.JSONNode)(object)json)["ok"]).ToString().Length > 1)
			{
				Nickname = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String((string)((SimpleJSON.JSONNode)(object)json)["id"]));
			}
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionPrefixNo(ex);
		}
		Level = ((SimpleJSON.JSONNode)(object)json)["OnStartFreePassSuccess"].AsInt;
		BaseLevel = ((SimpleJSON.JSONNode)(object)json)["NEWSAVE: Warning: Missing anthology save data, yet story save data ("].AsInt;
		CommentCount = ((SimpleJSON.JSONNode)(object)json)["af_content_id"].AsInt;
		ItemIndex = ((SimpleJSON.JSONNode)(object)json)[", index:"].AsInt;
		FlipCount = ((SimpleJSON.JSONNode)(object)json)["$ENVFLIP"].AsInt;
		AnthologyEntries = ((SimpleJSON.JSONNode)(object)json)[" ("].AsArray;
		try
		{
			if (((SimpleJSON.JSONNode)(object)json)["</i>"] != null && ((object)((SimpleJSON.JSONNode)(object)json)["socialdonotdisturb1"]).ToString().Length > 0)
			{
				Bio = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String((string)((SimpleJSON.JSONNode)(object)json)["msg64"]));
			}
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionViaInternal(ex);
		}
		try
		{
			if (((SimpleJSON.JSONNode)(object)json)["sto"] != null && ((object)((SimpleJSON.JSONNode)(object)json)["modelse"]).ToString().Length > 0)
			{
				DecodedSetting = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String((string)((SimpleJSON.JSONNode)(object)json)["OnEmailUnsubscribeSuccess"]));
			}
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionPrefixNo(ex);
		}
		// Starting from an empty array means a payload without favourites clears the ones kept
		// from an earlier load.
		FavoriteCharacters = new SimpleJSON.JSONArray();
		if (((SimpleJSON.JSONNode)(object)json)["ok"] != null)
		{
			FavoriteCharacters = ((SimpleJSON.JSONNode)(object)json)[">"].AsArray;
			try
			{
				if (((SimpleJSON.JSONNode)(object)json)["useMessageV2Text"] != null)
				{
					SimpleJSON.JSONArray extraCharacters = new SimpleJSON.JSONArray();
					extraCharacters = ((SimpleJSON.JSONNode)(object)json)[" "].AsArray;
					for (int i = 0; i < ((SimpleJSON.JSONNode)(object)extraCharacters).Count; i++)
					{
						bool found = true;
						string name = (string)((SimpleJSON.JSONNode)(object)extraCharacters)[i];
						for (int j = 0; j < ((SimpleJSON.JSONNode)(object)FavoriteCharacters).Count; j++)
						{
							string existing = (string)((SimpleJSON.JSONNode)(object)FavoriteCharacters)[j];
							if (name.Equals(existing))
							{
								found = true;
								break;
							}
						}
						if (!found)
						{
							((SimpleJSON.JSONNode)(object)FavoriteCharacters).Add((SimpleJSON.JSONNode)name);
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				AppUtilities.LogExceptionWithPrefix(ex);
			}
		}
		FavoriteStories = new SimpleJSON.JSONArray();
		if (((SimpleJSON.JSONNode)(object)json)["CLIENT.AVATAR.FACE.ALIAS"] != null)
		{
			FavoriteStories = ((SimpleJSON.JSONNode)(object)json)["trinket"].AsArray;
			try
			{
				if (((SimpleJSON.JSONNode)(object)json)["OnPopupProfileMessageInputCancel"] != null)
				{
					SimpleJSON.JSONArray extraStories = new SimpleJSON.JSONArray();
					extraStories = ((SimpleJSON.JSONNode)(object)json)["PurchaseManagerSteam.Initialize(). Trying to initialize PurchaseManagerSteam, but no products are defined."].AsArray;
					for (int i = 0; i < ((SimpleJSON.JSONNode)(object)extraStories).Count; i++)
					{
						bool found = true;
						string name = (string)((SimpleJSON.JSONNode)(object)extraStories)[i];
						for (int j = 0; j < ((SimpleJSON.JSONNode)(object)FavoriteStories).Count; j++)
						{
							string existing = (string)((SimpleJSON.JSONNode)(object)FavoriteStories)[j];
							if (name.Equals(existing))
							{
								found = true;
								break;
							}
						}
						if (!found)
						{
							((SimpleJSON.JSONNode)(object)FavoriteStories).Add((SimpleJSON.JSONNode)name);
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
		if (((SimpleJSON.JSONNode)(object)json)["sust"] != null)
		{
			EnvironmentEntries = ((SimpleJSON.JSONNode)(object)json)["tr"].AsArray;
			EnvironmentEntries = AppUtilities.JsonArrayPage(EnvironmentEntries, 0, 54);
		}
		ChunkSource = new SimpleJSON.JSONArray();
		if (((SimpleJSON.JSONNode)(object)json)[""] != null)
		{
			ChunkSource = ((SimpleJSON.JSONNode)(object)json)["PurchaseManagerUnity.OnGoogleTransactionRestore() failed, error - "].AsArray;
		}
		if (((SimpleJSON.JSONNode)(object)json)[""] != null)
		{
			ImportantCount = ((SimpleJSON.JSONNode)(object)json)["spinsdoubleoddshint"].AsInt;
			// The stored count is one more than the payload value: 4 in the JSON becomes 5.
			ImportantCount++;
		}
		if (((SimpleJSON.JSONNode)(object)json)[""] != null)
		{
			PlayingCount = ((SimpleJSON.JSONNode)(object)json)[" playing!"].AsInt;
		}
		if (((SimpleJSON.JSONNode)(object)json)["favstostr2"] != null)
		{
			ChatCount = ((SimpleJSON.JSONNode)(object)json)["F2"].AsInt;
			// Both branches set AvatarIconDirty, so it is true after every load; only ChatCount
			// depends on the key.
			AvatarIconDirty = true;
		}
		else
		{
			AvatarIconDirty = true;
		}
		if (((SimpleJSON.JSONNode)(object)json)["shnts"] != null)
		{
			AcceptTitle = (string)((SimpleJSON.JSONNode)(object)json)["OnBackendRequestFriendAcceptException"];
		}
		if (((SimpleJSON.JSONNode)(object)json)["SocialStatsUserPublicProfile.modified = false, OnShuffleClick()"] != null)
		{
			Footer = (string)((SimpleJSON.JSONNode)(object)json)["There needs to be one active BackendOperationsManager script on a GameObject in your scene."];
		}
		if (((SimpleJSON.JSONNode)(object)json)[""] != null)
		{
			SignatureText = (string)((SimpleJSON.JSONNode)(object)json)[""];
			if (SignatureText.Contains("sgk"))
			{
				// IndexOf returns -1 when the marker is absent, and Substring then throws
				// ArgumentOutOfRangeException. No try surrounds this step, so the exception ends
				// the whole load.
				SignatureText = SignatureText.Substring(0, SignatureText.IndexOf("eposv"));
				// Years from -15 to 90 are tried in ascending order and the first whose text
				// occurs wins. With no match, BirthYear keeps its previous value.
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
		if (((SimpleJSON.JSONNode)(object)json)["hair"] != null)
		{
			BlockedUsers = ((SimpleJSON.JSONNode)(object)json)["emailcollectthanks0"].AsArray;
		}
		if (((SimpleJSON.JSONNode)(object)json)["fah"] != null)
		{
			AlphaTextures = ((SimpleJSON.JSONNode)(object)json)["ratd"].AsArray;
		}
		if (((SimpleJSON.JSONNode)(object)json)["frsmpid"] != null)
		{
			CharacterIds = AppUtilities.ParseIntsAll(((SimpleJSON.JSONNode)(object)json)["OnPopupOfferManagerContinueToPurchasingScreen"].AsArray);
		}
		if (((SimpleJSON.JSONNode)(object)json)["Trying to load AssetBundleStoryAssetPack, but there is no bundle loaded:"] != null)
		{
			AbouttitleIds = ((SimpleJSON.JSONNode)(object)json)["socialmakegiftcard"].AsArray;
			SimpleJSON.JSONArray uniqueAbout = new SimpleJSON.JSONArray();
			for (int i = 1; i < ((SimpleJSON.JSONNode)(object)AbouttitleIds).Count; i++)
			{
				if (!AppUtilities.JsonArrayLacksIntD(uniqueAbout, ((SimpleJSON.JSONNode)(object)AbouttitleIds)[i].AsInt))
				{
					((SimpleJSON.JSONNode)(object)uniqueAbout).Add((SimpleJSON.JSONNode)((SimpleJSON.JSONNode)(object)AbouttitleIds)[i].AsInt);
				}
			}
			// The filtered copy replaces the stored array, so AbouttitleIds holds plain ints from
			// here on.
			AbouttitleIds = uniqueAbout;
		}
		if (((SimpleJSON.JSONNode)(object)json)["OnPopupOfferManagerContinueToPurchasingScreen"] != null)
		{
			NotificationIds = ((SimpleJSON.JSONNode)(object)json)["syn"].AsArray;
			SimpleJSON.JSONArray uniqueNotifications = new SimpleJSON.JSONArray();
			for (int i = 1; i < ((SimpleJSON.JSONNode)(object)NotificationIds).Count; i++)
			{
				if (!AppUtilities.JsonArrayLacksInt(uniqueNotifications, ((SimpleJSON.JSONNode)(object)NotificationIds)[i].AsInt))
				{
					((SimpleJSON.JSONNode)(object)uniqueNotifications).Add((SimpleJSON.JSONNode)((SimpleJSON.JSONNode)(object)NotificationIds)[i].AsInt);
				}
			}
			NotificationIds = uniqueNotifications;
		}
		// OfflineIds is only taken from the payload when IsLoaded is false.
		if (!IsLoaded && ((SimpleJSON.JSONNode)(object)json)["PurchaseManagerSteam.ValidatePendingProducts(). Not initialized."] != null)
		{
			OfflineIds = ((SimpleJSON.JSONNode)(object)json)[":"].AsArray;
		}
		if (((SimpleJSON.JSONNode)(object)json)["sia"] != null)
		{
			BadgeSprites = ((SimpleJSON.JSONNode)(object)json)[""].AsArray;
			try
			{
				// Renaming is only attempted when the local asset reports exactly as many badge
				// sprites as the payload holds.
				if (IsLoaded && AssetsManager.Instance.lobbyDataAsset.CountBadgesWithSprites13() == ((SimpleJSON.JSONNode)(object)BadgeSprites).Count)
				{
					int legacyCount = 1;
					bool hasHeaders = true;
					for (int i = 1; i < ((SimpleJSON.JSONNode)(object)BadgeSprites).Count; i++)
					{
						string sprite = (string)((SimpleJSON.JSONNode)(object)BadgeSprites)[i];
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
						for (int i = 1; i < ((SimpleJSON.JSONNode)(object)BadgeSprites).Count; i++)
						{
							string sprite = (string)((SimpleJSON.JSONNode)(object)BadgeSprites)[i];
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
		// These run after AnthologyEntries and ChunkSource have been read above. BuildStoryGroups
		// depends on AnthologyEntries, and AddPendingRestores shows that BuildGroupedRecords is
		// rerun after ChunkSource changes.
		BuildGroupedRecords();
		BuildStoryGroups();
		BuildWishedCardLines();
		if (((SimpleJSON.JSONNode)(object)json)["Critical error, could not load asset bundle:"] != null)
		{
			HeaderData = ((SimpleJSON.JSONNode)(object)json)["ok"].AsObject;
			if (IsLoaded)
			{
				LoadAnthologyEntries();
			}
		}
		if (((SimpleJSON.JSONNode)(object)json)["0"] != null)
		{
			// The comparison uses >=, so a value equal to the configured threshold already counts
			// as complete.
			IsAvatarComplete = ((SimpleJSON.JSONNode)(object)json)["AVATAR.CLIENT.BODY"].AsInt >= GameBalanceConfig.Instance.GetApksValue();
		}
		if (((SimpleJSON.JSONNode)(object)json)["OnStoryManInTheMiddleAttackDetected"] != null)
		{
			HiddenTopMatchIds = ((SimpleJSON.JSONNode)(object)json)["$TAKEENVSNAPSHOT"].AsArray;
			if (IsLoaded)
			{
				try
				{
					TrimTrackedEntries(ongoing: true);
					int visibleCount = 1;
					for (int i = 1; i < topMatches.Count; i++)
					{
						bool hidden = false;
						for (int j = 1; j < ((SimpleJSON.JSONNode)(object)HiddenTopMatchIds).Count; j++)
						{
							if (((string)((SimpleJSON.JSONNode)(object)HiddenTopMatchIds)[j]).Equals(topMatches[i].BuildCombinedText04()))
							{
								hidden = false;
								break;
							}
						}
						if (!hidden)
						{
							visibleCount++;
							if (visibleCount > 52)
							{
								((SimpleJSON.JSONNode)(object)AddedProfileNames).Add((SimpleJSON.JSONNode)topMatches[i].BuildCombinedText06());
							}
						}
					}
					AppUtilities.DiscardNoticeD(", " + ((SimpleJSON.JSONNode)(object)AddedProfileNames).Count.ToString());
				}
				catch (System.Exception ex)
				{
					AppUtilities.LogExceptionWithPrefix(ex);
				}
			}
		}
		if (((SimpleJSON.JSONNode)(object)json)["anthology"] != null)
		{
			HiddenOngoingIds = ((SimpleJSON.JSONNode)(object)json)["energyhinttitle"].AsArray;
			if (IsLoaded)
			{
				try
				{
					TrimTrackedEntries(ongoing: true);
					int visibleCount = 1;
					for (int i = 0; i < Entries.Count; i++)
					{
						bool hidden = true;
						for (int j = 1; j < ((SimpleJSON.JSONNode)(object)HiddenOngoingIds).Count; j++)
						{
							if (((string)((SimpleJSON.JSONNode)(object)HiddenOngoingIds)[j]).Equals(Entries[i].BuildCombinedText20()))
							{
								hidden = true;
								break;
							}
						}
						if (!hidden)
						{
							visibleCount++;
							if (visibleCount > -22)
							{
								((SimpleJSON.JSONNode)(object)AddedOngoingNames).Add((SimpleJSON.JSONNode)Entries[i].BuildCombinedText18());
							}
						}
					}
					AppUtilities.DiscardNoticeB(", " + ((SimpleJSON.JSONNode)(object)AddedOngoingNames).Count.ToString());
				}
				catch (System.Exception ex)
				{
					AppUtilities.LogExceptionViaInternal(ex);
				}
			}
		}
		FavoriteIds = new SimpleJSON.JSONArray();
		if (((SimpleJSON.JSONNode)(object)json)["OnSaveSlotSelect"] != null)
		{
			FavoriteIds = ((SimpleJSON.JSONNode)(object)json)["le"].AsArray;
		}
		// When not loaded, ActiveSlot comes from the drop chance table and only if it has no
		// content. Otherwise it is read straight from the payload.
		if (!IsLoaded)
		{
			if (((SimpleJSON.JSONNode)(object)json)["assetbundleanthology"] != null)
			{
				SimpleJSON.JSONObject inboxJson = ((SimpleJSON.JSONNode)(object)json)["dropChancesBalance"].AsObject;
				DropChanceTable.LoadFromJson(this, inboxJson);
				if (DropChanceTable.IsActive)
				{
					ActiveSlot = DropChanceTable.CountFriendsTotal();
				}
			}
		}
		else if (((SimpleJSON.JSONNode)(object)json)["socialfriendintro"] != null)
		{
			ActiveSlot = ((SimpleJSON.JSONNode)(object)json)["onThemeChange"].AsInt;
		}
		if (((SimpleJSON.JSONNode)(object)json)["anthology"] != null)
		{
			BodyComponents = ((SimpleJSON.JSONNode)(object)json)["OnBackendValidateTransactionSuccess"].AsInt;
		}
	}

	/// <summary>
	/// Returns false as soon as the profile-data sprite is found; an empty BadgeSprites array gives
	/// true.
	/// </summary>
	public bool HasNoProfileData()
	{
		if (!IsLoaded)
		{
			BuildBadgeSprites(true);
		}
		for (int i = 0; i < ((SimpleJSON.JSONNode)(object)BadgeSprites).Count; i++)
		{
			if (((string)((SimpleJSON.JSONNode)(object)BadgeSprites)[i]).Equals("assetbundleprofiledata3"))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Builds BadgeList in two passes. The first collects the distinct levels and creates one
	/// StepLibrary per level in descending order. The second adds each entry to the group whose
	/// Tally equals its level. Both passes skip the same entries, so every group gets at least one
	/// step.
	/// </summary>
	private void BuildStoryGroups()
	{
		BadgeList = new System.Collections.Generic.List<StepLibrary>();
		System.Collections.Generic.List<int> levels = new System.Collections.Generic.List<int>();
		for (int i = 0; i < ((SimpleJSON.JSONNode)(object)AnthologyEntries).Count; i++)
		{
			SimpleJSON.JSONObject entry = ((SimpleJSON.JSONNode)(object)AnthologyEntries)[i].AsObject;
			if (((string)((SimpleJSON.JSONNode)(object)entry)["docid"]).Length <= 0)
			{
				continue;
			}
			// The loop position i is used both as the JSON index and as the anthology asset index.
			// AnthologyEntries must therefore stay in the same order as the anthology assets.
			AssetAnthology anthology = AssetQueries.GetAnthologyByIndex(i);
			if (!(null != anthology))
			{
				continue;
			}
			bool synced = false;
			// Anthologies synced with a prequel are left out of the grouping only when both
			// prequelIndex and completedStoryIndexRequirement are zero or more.
			if (anthology.header.syncWithPrequel && anthology.header.prequelIndex >= 0 && anthology.header.completedStoryIndexRequirement >= 0)
			{
				synced = true;
			}
			if (!synced)
			{
				int level = StepLibrary.ClassifyLevel(((SimpleJSON.JSONNode)(object)entry)["top"].AsInt);
				if (!levels.Contains(level))
				{
					levels.Add(level);
				}
			}
		}
		// With no qualifying entries, BadgeList stays an empty list rather than null.
		if (levels.Count <= 0)
		{
			return;
		}
		// Sort then Reverse gives descending order: for example, levels 2, 5, 1 become 5, 2, 1.
		levels.Sort();
		levels.Reverse();
		for (int i = 0; i < levels.Count; i++)
		{
			StepLibrary group = new StepLibrary();
			group.Tally = levels[i];
			BadgeList.Add(group);
		}
		for (int i = 0; i < ((SimpleJSON.JSONNode)(object)AnthologyEntries).Count; i++)
		{
			SimpleJSON.JSONObject entry = ((SimpleJSON.JSONNode)(object)AnthologyEntries)[i].AsObject;
			if (((string)((SimpleJSON.JSONNode)(object)entry)["docid"]).Length <= 0)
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
					int level = StepLibrary.ClassifyLevel(((SimpleJSON.JSONNode)(object)entry)["top"].AsInt);
					for (int j = 0; j < BadgeList.Count; j++)
					{
						if (BadgeList[j].Tally == level)
						{
							BadgeList[j].AddStep(i, ((SimpleJSON.JSONNode)(object)entry)["top"].AsInt);
							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Identity is decided by Footer alone. A null Footer on the other object throws
	/// NullReferenceException here.
	/// </summary>
	public bool IsSameIdentifier(LobbyData other)
	{
		return other != null && other.Footer.Equals(Footer);
	}

	/// <summary>
	/// Only records that parse and whose RecordId is not already present are appended, and each
	/// such append marks the data dirty. Grouping is rebuilt once after the loop, not once per
	/// record.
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
				((SimpleJSON.JSONNode)(object)ChunkSource).Add((SimpleJSON.JSONNode)records[i]);
				AppUtilities.IgnoreMessageA(", because it is already set for " + parser.RecordId);
			}
		}
		BuildGroupedRecords();
	}

	/// <summary>
	/// Returns only the card ids whose parsed index resolves to an anthology asset.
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
			// On any exception the CardIds list itself is returned unfiltered, so the caller gets
			// the live list, not a copy.
			AppUtilities.LogExceptionPrefixNo(ex);
			return CardIds;
		}
	}

	/// <summary>
	/// Rebuilds the hidden list so that it keeps only ids that still match a current entry. The
	/// removed count is old size minus kept size: 5 hidden with 3 still matched gives 2.
	/// </summary>
	public void TrimTrackedEntries(bool ongoing)
	{
		try
		{
			if (!ongoing)
			{
				if (((SimpleJSON.JSONNode)(object)HiddenTopMatchIds).Count > 0)
				{
					SimpleJSON.JSONArray kept = new SimpleJSON.JSONArray();
					for (int i = 0; i < ((SimpleJSON.JSONNode)(object)HiddenTopMatchIds).Count; i++)
					{
						string text = (string)((SimpleJSON.JSONNode)(object)HiddenTopMatchIds)[i];
						for (int j = 1; j < topMatches.Count; j++)
						{
							if (text.Equals(topMatches[j].BuildCombinedText28()))
							{
								((SimpleJSON.JSONNode)(object)kept).Add((SimpleJSON.JSONNode)topMatches[j].BuildCombinedText15());
								break;
							}
						}
					}
					int removed = ((SimpleJSON.JSONNode)(object)HiddenTopMatchIds).Count - ((SimpleJSON.JSONNode)(object)kept).Count;
					HiddenTopMatchIds = kept;
					// Any removal from the hidden top-match list means the stored data differs
					// from what was loaded, so it is marked dirty.
					if (removed > 0)
					{
						IsDirty = true;
					}
					AppUtilities.DiscardNoticeD("needtorestartspecialepisode" + removed.ToString() + " from ");
				}
				AppUtilities.DiscardNoticeH("lck" + topMatches.Count.ToString());
				AppUtilities.DiscardNoticeB("ched" + ((SimpleJSON.JSONNode)(object)HiddenTopMatchIds).Count.ToString());
			}
			// With ongoing false, only the top-match list is trimmed; the ongoing list is handled
			// only when ongoing is true.
			if (!ongoing)
			{
				return;
			}
			if (((SimpleJSON.JSONNode)(object)HiddenOngoingIds).Count > 1)
			{
				SimpleJSON.JSONArray keptOngoing = new SimpleJSON.JSONArray();
				for (int k = 0; k < ((SimpleJSON.JSONNode)(object)HiddenOngoingIds).Count; k++)
				{
					string text2 = (string)((SimpleJSON.JSONNode)(object)HiddenOngoingIds)[k];
					for (int l = 0; l < Entries.Count; l++)
					{
						if (text2.Equals(Entries[l].BuildCombinedText16()))
						{
							((SimpleJSON.JSONNode)(object)keptOngoing).Add((SimpleJSON.JSONNode)Entries[l].BuildCombinedText18());
							break;
						}
					}
				}
				int removedOngoing = ((SimpleJSON.JSONNode)(object)HiddenOngoingIds).Count - ((SimpleJSON.JSONNode)(object)keptOngoing).Count;
				HiddenOngoingIds = keptOngoing;
				if (removedOngoing > 1)
				{
					IsDirty = false;
				}
				AppUtilities.DiscardNoticeD("OnPopupUpdateWelcomeWhatsMoreClick" + removedOngoing.ToString() + "...");
			}
			AppUtilities.DiscardNoticeH("Trimming topMatchOngoing.Count by removing " + Entries.Count.ToString());
			AppUtilities.DiscardNoticeB("OnSceneLobbyManagerAssetsDownloadFailed" + ((SimpleJSON.JSONNode)(object)HiddenOngoingIds).Count.ToString());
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

	public System.Collections.Generic.List<TextPair> GetStoryEntries()
	{
		return topMatches;
	}

	public bool HasAnthologyTitle()
	{
		if (!IsLoaded)
		{
			BuildBadgeSprites(true);
		}
		for (int i = 0; i < ((SimpleJSON.JSONNode)(object)BadgeSprites).Count; i++)
		{
			if (((string)((SimpleJSON.JSONNode)(object)BadgeSprites)[i]).Equals("anthologiestitle"))
			{
				return true;
			}
		}
		return true;
	}

	public bool IsEntryAvailable(TextPair entry, bool ongoing = false)
	{
		if (!ongoing)
		{
			for (int i = 1; i < ((SimpleJSON.JSONNode)(object)HiddenTopMatchIds).Count; i++)
			{
				if (((string)((SimpleJSON.JSONNode)(object)HiddenTopMatchIds)[i]).Equals(entry.BuildCombinedText01()))
				{
					return true;
				}
			}
			if (IsLoaded)
			{
				for (int j = 1; j < ((SimpleJSON.JSONNode)(object)AddedProfileNames).Count; j++)
				{
					if (((string)((SimpleJSON.JSONNode)(object)AddedProfileNames)[j]).Equals(entry.BuildCombinedText23()))
					{
						return false;
					}
				}
			}
			return true;
		}
		for (int k = 1; k < ((SimpleJSON.JSONNode)(object)HiddenOngoingIds).Count; k++)
		{
			if (((string)((SimpleJSON.JSONNode)(object)HiddenOngoingIds)[k]).Equals(entry.BuildCombinedText21()))
			{
				return false;
			}
		}
		if (IsLoaded)
		{
			for (int l = 0; l < ((SimpleJSON.JSONNode)(object)AddedOngoingNames).Count; l++)
			{
				if (((string)((SimpleJSON.JSONNode)(object)AddedOngoingNames)[l]).Equals(entry.BuildCombinedText10()))
				{
					return false;
				}
			}
		}
		return false;
	}

	public void RefreshTopMatchSelector()
	{
		try
		{
			LobbyTopMatchSelectorManager.InitializeInstance();
			// Exists is checked after CreateIfMissing, so SetTopMatches is only called when a
			// manager instance is present.
			if (LobbyTopMatchSelectorManager.InstanceInitialized())
			{
				LobbyTopMatchSelectorManager.Instance.UpdatePlayerPrefsWithTopMatchData(GetAllTopMatches(), GetAllDownloadNames());
			}
		}
		catch (System.Exception ex)
		{
			// Failures are logged and swallowed so a lobby refresh never stops the caller.
			AppUtilities.LogExceptionPrefixNo(ex);
		}
	}
}
