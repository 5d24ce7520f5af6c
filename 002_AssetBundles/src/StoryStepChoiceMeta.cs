/*
 * Parses one raw story-step string made of tokens such as type(...), asset(...), id(...),
 * cost(...) and stat(...) into parallel per-choice lists, where entry i of assets, choices, costs,
 * stats and the other lists describes the same choice. All parsing happens once, in the
 * constructor; length mismatches between lists are reported through AppUtilities.DiscardNoticeJ
 * while parsing carries on. RemovePlusEntries and the two trim methods later drop the same index
 * or range from eleven of these lists to keep them aligned. The state field drives the StoryStep3
 * overrides: Advance moves it from start towards done.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoryStepChoiceMeta : StoryStep3
{
	/// <summary>
	/// Advance adds to the int value of this enum, so start (0) plus one step reaches done (1).
	/// </summary>
	public enum ChoiceState
	{
		start = 0,
		done = 1
	}

	/// <summary>
	/// ParseAssetCategory maps type(...) text onto these values. The enum name is also the leading
	/// text of chmtPrefix.
	/// </summary>
	public enum AssetCategory
	{
		text = 0,
		clothes = 1,
		hair = 2,
		trinket = 3,
		emotion = 4,
		item = 5,
		npc = 6,
		cue = 7,
		overlay = 8,
		environment = 9,
		face = 10,
		layer = 11,
		body = 12
	}

	/// <summary>
	/// Starts as start, the enum's zero value.
	/// </summary>
	public ChoiceState state;

	public string rawData = string.Empty;

	public AssetCategory category;

	/// <summary>
	/// One entry per asset name. CurrentLocale and DefaultText both hold the raw name, and titles
	/// and descriptions are matched to it by index.
	/// </summary>
	public List<LocalizedTextSource> assets = new List<LocalizedTextSource>();

	public string mapTo = string.Empty;

	/// <summary>
	/// Computed prices, one per costStrings entry and at the same index.
	/// </summary>
	public List<int> costs = new List<int>();

	public List<string> costStrings = new List<string>();

	public List<StatKind> statTypes = new List<StatKind>();

	public List<int> stats = new List<int>();

	public List<MessageNode> choices = new List<MessageNode>();

	public List<string> emotions = new List<string>();

	public List<string> clothing2 = new List<string>();

	public List<int> cachedAssetPackStoryIndices = new List<int>();

	public List<int> cachedAssetPackAvatarPackIndices = new List<int>();

	public List<int> cachedAssetPackKeepAlive = new List<int>();

	public List<string> layersToShow = new List<string>();

	public List<string> layersToHide = new List<string>();

	public List<string> flags3 = new List<string>();

	public List<string> hints2 = new List<string>();

	/// <summary>
	/// Indexed by the int value of the selected language in GetLocalizedTextDdaom.
	/// </summary>
	public string[] localizedTexts;

	public List<string> npcProps = new List<string>();

	public List<string> ambientSounds = new List<string>();

	public List<string> assetAliases = new List<string>();

	public int timerSeconds;

	public string fadeColor = "black";

	/// <summary>
	/// Set when any asset name contains one of the substrings tested in the constructor, and never
	/// reset. The cost pass passes it to PremiumChoicePurchased.
	/// </summary>
	public bool hasAvatarAsset;

	/// <summary>
	/// Built as the category name followed by the chmtln(...) text. RemovePlusEntries looks for
	/// this prefix plus "+".
	/// </summary>
	public string chmtPrefix = string.Empty;

	/// <summary>
	/// Stays -1 unless an ignoredevent(...) token is present. It is copied into every choice's
	/// position.
	/// </summary>
	public int ignoredEventId = -1;

	public float flipScale = 1f;

	public bool chmtAhead;

	/// <summary>
	/// Order matters here: choices and hasAvatarAsset must be filled before the cost loop, because
	/// "$$$" costs read both.
	/// </summary>
	public StoryStepChoiceMeta(string rawStep)
	{
		Kind = StoryStep3.StepKind.choiceMeta;
		rawData = rawStep;
		// An unrecognised or missing type yields AssetCategory.text.
		category = ParseAssetCategory(TextParsingUtils.ExtractTokenText(rawStep, "type(", ')', true));
		localizedTexts = TextParsingUtils.ParseLocalizedEntries(TextParsingUtils.ExtractTokenText(rawStep, "title(", ')', false), false);
		if (rawStep.Contains("ignoredevent"))
		{
			ignoredEventId = TextParsingUtils.ParseFirstIntToken(rawStep, "ignoredevent(", ')', true);
		}
		assetAliases = TextParsingUtils.SplitCommaValues(rawStep, "assetalias(", ')', true);
		List<string> assetNames = TextParsingUtils.SplitCommaValues(rawStep, "asset(", ')', true);
		// Applies only to the six body-related categories, and only when NoneIndex is not
		// negative. With NoneIndex 2 the suffix is "+2". With NoneIndex 0 the names still go
		// through CutAndAppendSuffix, but with an empty suffix.
		if (StoryStep3.NoneIndex >= 0 && (category == AssetCategory.face || category == AssetCategory.body || category == AssetCategory.clothes || category == AssetCategory.trinket || category == AssetCategory.hair || category == AssetCategory.overlay))
		{
			int variantIndex = StoryStep3.NoneIndex;
			string suffix = string.Empty;
			if (variantIndex > 0)
			{
				suffix = "+" + variantIndex;
			}
			assetNames = TextParsingUtils.CutAndAppendSuffix(assetNames, suffix);
			if (assetAliases.Count > 0)
			{
				assetAliases = TextParsingUtils.CutAndAppendSuffix(assetAliases, suffix);
			}
		}
		List<string> assetTitles = TextParsingUtils.SplitCommaValues(rawStep, "assettitle(", ')', false);
		List<string> assetDescs = TextParsingUtils.SplitCommaValues(rawStep, "assetdesc(", ')', false);
		// When there is no asset(...) list, the aliases serve as the names, already suffixed in
		// the step above.
		if (assetNames.Count == 0 && assetAliases.Count > 0)
		{
			assetNames = assetAliases;
		}
		for (int i = 0; i < assetNames.Count; i++)
		{
			LocalizedTextSource asset = new LocalizedTextSource();
			asset.CurrentLocale = assetNames[i];
			asset.DefaultText = assetNames[i];
			// A plain substring test, so any name that merely contains "make" or "item" counts.
			if (asset.CurrentLocale.Contains("cloth") || asset.CurrentLocale.Contains("hair") || asset.CurrentLocale.Contains("trinket") || asset.CurrentLocale.Contains("make") || asset.CurrentLocale.Contains("face") || asset.CurrentLocale.Contains("overlay") || asset.CurrentLocale.Contains("body") || asset.CurrentLocale.Contains("item") || asset.CurrentLocale.Contains("avatar"))
			{
				hasAvatarAsset = true;
			}
			// Titles and descriptions are optional per index. A missing one leaves that text
			// property unset.
			if (i < assetTitles.Count)
			{
				asset.PrimaryTexts = TextParsingUtils.ParseLocalizedEntries(assetTitles[i], false);
			}
			if (i < assetDescs.Count)
			{
				asset.FallbackTexts = TextParsingUtils.ParseLocalizedEntries(assetDescs[i], false);
			}
			assets.Add(asset);
		}
		// Only the title count is compared. A differing description count is not reported.
		if (assetNames.Count != assetTitles.Count)
		{
			AppUtilities.DiscardNoticeJ("StoryStepChoiceMeta - assets count is different title/desc count.");
		}
		emotions = TextParsingUtils.SplitCommaValues(rawStep, "emotion(", ')', true);
		clothing2 = TextParsingUtils.SplitCommaValues(rawStep, "clothing(", ')', true);
		if (StoryStep3.NoneIndex >= 0)
		{
			int clothingVariantIndex = StoryStep3.NoneIndex;
			string clothingSuffix = string.Empty;
			if (clothingVariantIndex > 0)
			{
				clothingSuffix = "+" + clothingVariantIndex;
			}
			clothing2 = TextParsingUtils.CutAndAppendSuffix(clothing2, clothingSuffix);
		}
		// Each id token becomes one MessageNode. If several are bulk, the last one found is kept.
		List<string> idList = TextParsingUtils.SplitCommaValues(rawStep, "id(", ')', true);
		MessageNode bulkNode = null;
		for (int j = 0; j < idList.Count; j++)
		{
			MessageNode node = new MessageNode();
			node.ParseIdMessage(idList[j]);
			choices.Add(node);
			if (node.ClassifyAccess() == ProductTier.bulk)
			{
				bulkNode = node;
			}
		}
		// Every premium choice, wherever it sits in the list, becomes a child of that single bulk
		// node.
		if (bulkNode != null)
		{
			for (int k = 0; k < choices.Count; k++)
			{
				if (choices[k].ClassifyAccess() == ProductTier.premium)
				{
					bulkNode.Children.Add(choices[k]);
				}
			}
		}
		mapTo = TextParsingUtils.ExtractTokenText(rawStep, "mapto(", ')', true);
		costStrings = TextParsingUtils.SplitCommaValues(rawStep, "cost(", ')', true);
		// Three cases per cost token: "$$$" marks a bulk price built from the other choices, a
		// zero-valued cost stays 0, and any other cost is its configured value plus the quality
		// cap. Cost index i also reads choices[i], so choices needs at least as many entries as
		// costStrings.
		for (int costIndex = 0; costIndex < costStrings.Count; costIndex++)
		{
			if (costStrings[costIndex].Equals("$$$"))
			{
				// Counts unpurchased, non-zero, non-bulk choices, each distinct raw body once, so
				// duplicate ids add nothing.
				int unpaidCount = 0;
				List<string> countedIds = new List<string>();
				for (int other = 0; other < costStrings.Count; other++)
				{
					if (!costStrings[other].Equals("$$$") && GameBalanceConfig.Instance.GetCValue(costStrings[other]) != 0 && !SceneStoryManager.PremiumChoicePurchased(choices[other].GetRawBody(), hasAvatarAsset, ignoredEventId) && !countedIds.Contains(choices[other].GetRawBody()))
					{
						unpaidCount++;
						countedIds.Add(choices[other].GetRawBody());
					}
				}
				// With at most one such choice left, the bulk choice is flagged, which also
				// switches off the discount below.
				if (unpaidCount <= 1)
				{
					choices[costIndex].IsFlagged = true;
				}
				// Sums the same set of choices. With bulk divisor 5, a price of 100 becomes 100 -
				// 20 = 80, and a price of 7 becomes 7 - 1 = 6 through integer division, before the
				// quality cap is added.
				int bulkTotal = 0;
				countedIds = new List<string>();
				for (int other = 0; other < costStrings.Count; other++)
				{
					if (!costStrings[other].Equals("$$$") && GameBalanceConfig.Instance.GetCValue(costStrings[other]) != 0 && !SceneStoryManager.PremiumChoicePurchased(choices[other].GetRawBody(), hasAvatarAsset, ignoredEventId) && !countedIds.Contains(choices[other].GetRawBody()))
					{
						int price = GameBalanceConfig.Instance.GetCValue(costStrings[other]);
						if (GameBalanceConfig.Instance.GetBulkdValue() > 0 && !choices[costIndex].IsFlagged)
						{
							price -= price / GameBalanceConfig.Instance.GetBulkdValue();
						}
						bulkTotal += price + TextParsingUtils.GetQualityCap(costStrings[other]);
						countedIds.Add(choices[other].GetRawBody());
					}
				}
				// A total of 0 becomes 1, so a bulk choice never shows as free and HasPositiveCost
				// counts it.
				if (bulkTotal == 0)
				{
					bulkTotal = 1;
				}
				costs.Add(bulkTotal);
			}
			else if (GameBalanceConfig.Instance.GetCValue(costStrings[costIndex]) == 0)
			{
				costs.Add(0);
			}
			else
			{
				costs.Add(GameBalanceConfig.Instance.GetCValue(costStrings[costIndex]) + TextParsingUtils.GetQualityCap(costStrings[costIndex]));
			}
		}
		// Reported only when costs exist; an empty cost list is allowed.
		if (costs.Count > 0 && costs.Count != choices.Count)
		{
			AppUtilities.DiscardNoticeJ("StoryStepChoiceMeta - premium choice is defined without a proper id.");
		}
		List<string> statValues = TextParsingUtils.SplitCommaValues(rawStep, "stat(", ')', true);
		bool hasVariableStats = false;
		// This first pass only detects whether any stat entry has the form %name%.
		try
		{
			for (int i = 0; i < statValues.Count; i++)
			{
				if (statValues[i].StartsWith("%") && statValues[i].EndsWith("%"))
				{
					hasVariableStats = true;
					break;
				}
			}
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
		}
		// With variables, each %name% has its % signs and spaces removed, then reads that integer
		// variable, or 0 when it is not defined. Plain entries go through int.Parse. If a parse
		// throws, a single 0 is appended and the remaining entries are skipped, so stats can end
		// up shorter than stat(...).
		if (hasVariableStats)
		{
			try
			{
				for (int i = 0; i < statValues.Count; i++)
				{
					if (statValues[i].StartsWith("%") && statValues[i].EndsWith("%"))
					{
						string variableName = statValues[i].Replace("%", string.Empty).Replace(" ", string.Empty);
						if (StoryVariables.HasIntVariableStrict(variableName))
						{
							stats.Add(StoryVariables.ReadIntOrZeroQuiet(variableName));
						}
						else
						{
							stats.Add(0);
						}
					}
					else
					{
						stats.Add(int.Parse(statValues[i]));
					}
				}
			}
			catch (System.Exception ex)
			{
				AppUtilities.LogExceptionWithPrefix(ex);
				stats.Add(0);
			}
		}
		else
		{
			// Without variables, the whole list is parsed in one call.
			stats = TextParsingUtils.ParseIntsFromCommas(rawStep, "stat(", ')', true);
		}
		List<string> statTypeNames = TextParsingUtils.SplitCommaValues(rawStep, "statType(", ')', true);
		for (int i = 0; i < statTypeNames.Count; i++)
		{
			statTypes.Add(TextParsingUtils.ParseStatName(statTypeNames[i]));
		}
		timerSeconds = TextParsingUtils.ParseFirstIntToken(rawStep, "timer(", ')', true);
		cachedAssetPackStoryIndices = TextParsingUtils.ParseIntsFromCommas(rawStep, "capsi(", ')', true);
		cachedAssetPackAvatarPackIndices = TextParsingUtils.ParseIntsFromCommas(rawStep, "capapi(", ')', true);
		cachedAssetPackKeepAlive = TextParsingUtils.ParseIntsFromCommas(rawStep, "capka(", ')', true);
		layersToShow = TextParsingUtils.SplitCommaValues(rawStep, "layershow(", ')', true);
		layersToHide = TextParsingUtils.SplitCommaValues(rawStep, "layerhide(", ')', true);
		flags3 = TextParsingUtils.SplitCommaValues(rawStep, "flags(", ')', true);
		hints2 = TextParsingUtils.SplitCommaValues(rawStep, "hints(", ')', true);
		npcProps = TextParsingUtils.SplitCommaValues(rawStep, "npcprops(", ')', true);
		ambientSounds = TextParsingUtils.SplitCommaValues(rawStep, "amb(", ')', true);
		// These checks run only when assets exist. Each one skips an empty list and only logs, so
		// the data is kept either way.
		if (assets.Count > 0)
		{
			if (layersToShow.Count > 0 && assets.Count != layersToShow.Count)
			{
				AppUtilities.DiscardNoticeJ("StoryStepChoiceMeta - data is not consistent, assetList != layersToShow.");
			}
			if (layersToHide.Count > 0 && assets.Count != layersToHide.Count)
			{
				AppUtilities.DiscardNoticeJ("StoryStepChoiceMeta - data is not consistent, assetList != layersToHide.");
			}
			if (cachedAssetPackStoryIndices.Count > 0 && assets.Count != cachedAssetPackStoryIndices.Count)
			{
				AppUtilities.DiscardNoticeJ("StoryStepChoiceMeta - data is not consistent, assetList != cachedAssetPackStoryIndices.");
			}
			if (cachedAssetPackAvatarPackIndices.Count > 0 && assets.Count != cachedAssetPackAvatarPackIndices.Count)
			{
				AppUtilities.DiscardNoticeJ("StoryStepChoiceMeta - data is not consistent, assetList != cachedAssetPackAvatarPackIndices.");
			}
			if (cachedAssetPackKeepAlive.Count > 0 && assets.Count != cachedAssetPackKeepAlive.Count)
			{
				AppUtilities.DiscardNoticeJ("StoryStepChoiceMeta - data is not consistent, assetList != cachedAssetPackKeepAlive.");
			}
			if (statTypes.Count > 0 && assets.Count != statTypes.Count)
			{
				AppUtilities.DiscardNoticeJ("StoryStepChoiceMeta - data is not consistent, assetList != statTypeList.");
			}
			if (statTypes.Count > 0 && stats.Count != statTypes.Count)
			{
				AppUtilities.DiscardNoticeJ("StoryStepChoiceMeta - data is not consistent, statList != statTypeList.");
			}
			if (costs.Count > 0 && assets.Count != costs.Count)
			{
				AppUtilities.DiscardNoticeJ("StoryStepChoiceMeta - data is not consistent, assetList != costList.");
			}
			if (stats.Count > 0 && assets.Count != stats.Count)
			{
				AppUtilities.DiscardNoticeJ("StoryStepChoiceMeta - data is not consistent, assetList != statList.");
			}
			if (stats.Count > 0 && statTypes.Count != stats.Count)
			{
				AppUtilities.DiscardNoticeJ("StoryStepChoiceMeta - data is not consistent, statTypeList != statList.");
			}
			if (choices.Count > 0 && assets.Count != choices.Count)
			{
				AppUtilities.DiscardNoticeJ("StoryStepChoiceMeta - data is not consistent, assetList != idList.");
			}
		}
		// fade is tested before color, and the test is a plain substring. A step that contains
		// "fade" without a fade(...) value keeps the default black, even if it has color(...).
		if (rawStep.Contains("fade"))
		{
			List<string> fadeValues = TextParsingUtils.SplitCommaValues(rawStep, "fade(", ')', true);
			if (fadeValues.Count > 0)
			{
				fadeColor = fadeValues[0];
			}
		}
		else if (rawStep.Contains("color"))
		{
			List<string> colorValues = TextParsingUtils.SplitCommaValues(rawStep, "color(", ')', true);
			if (colorValues.Count > 0)
			{
				fadeColor = colorValues[0];
			}
		}
		else
		{
			fadeColor = "black";
		}
		if (rawStep.Contains("chmtahead"))
		{
			// Any value other than 1 leaves chmtAhead false.
			chmtAhead = (TextParsingUtils.ParseFirstIntToken(rawStep, "chmtahead(", ')', true) == 1);
		}
		if (rawStep.Contains("chmtln"))
		{
			chmtPrefix = category + TextParsingUtils.ExtractTokenText(rawStep, "chmtln(", ')', true);
		}
		// Every choice gets this value, including -1 when no ignoredevent(...) was given.
		for (int i = 0; i < choices.Count; i++)
		{
			choices[i].position = ignoredEventId;
		}
		if (rawStep.Contains("flip("))
		{
			flipScale = TextParsingUtils.ParseFirstFloatField(rawStep, "flip(", ')', true);
		}
	}

	/// <summary>
	/// The match is exact and case-sensitive. "text", an empty string and any unlisted name all
	/// return text.
	/// </summary>
	public static AssetCategory ParseAssetCategory(string value)
	{
		if (value.Equals("clothes"))
		{
			return AssetCategory.clothes;
		}
		if (value.Equals("hair"))
		{
			return AssetCategory.hair;
		}
		if (value.Equals("trinket"))
		{
			return AssetCategory.trinket;
		}
		if (value.Equals("overlay"))
		{
			return AssetCategory.overlay;
		}
		if (value.Equals("emotion"))
		{
			return AssetCategory.emotion;
		}
		if (value.Equals("item"))
		{
			return AssetCategory.item;
		}
		if (value.Equals("npc"))
		{
			return AssetCategory.npc;
		}
		if (value.Equals("cue"))
		{
			return AssetCategory.cue;
		}
		if (value.Equals("environment"))
		{
			return AssetCategory.environment;
		}
		if (value.Equals("face"))
		{
			return AssetCategory.face;
		}
		if (value.Equals("layer"))
		{
			return AssetCategory.layer;
		}
		if (value.Equals("body"))
		{
			return AssetCategory.body;
		}
		return AssetCategory.text;
	}

	/// <summary>
	/// Returns the raw name stored at parse time, or an empty string when the index is past the
	/// end.
	/// </summary>
	public string GetAssetNameOrEmpty(int index)
	{
		if (assets != null && index < assets.Count)
		{
			return assets[index].CurrentLocale;
		}
		return string.Empty;
	}

	/// <summary>
	/// The step's title in the selected language, passed through pilcrow, Arabic punctuation and
	/// color-tag handling in that order.
	/// </summary>
	public string GetLocalizedTextDdaom()
	{
		return TextParsingUtils.NormalizeColorTags(TextParsingUtils.NormalizeArabicPunctuation(TextParsingUtils.ResolvePilcrowBlock(localizedTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
	}

	/// <summary>
	/// With chmtPrefix "hair3", the entry "hair3+2" yields index 2. Entries without the prefix are
	/// ignored. All indices are parsed before any removal, so a parse failure is logged and nothing
	/// is removed. Removals run in the order found and each one shifts later entries down: indices
	/// 1 then 2 remove original entries 1 and 3. layersToShow, layersToHide and the cached pack
	/// lists are not touched.
	/// </summary>
	public void RemovePlusEntries(List<string> entries)
	{
		try
		{
			// Nothing happens without a prefix or without entries.
			if (chmtPrefix == null || chmtPrefix.Length <= 0 || entries.Count <= 0)
			{
				return;
			}
			List<int> removalIndices = new List<int>();
			for (int i = 0; i < entries.Count; i++)
			{
				if (!entries[i].Contains(chmtPrefix + "+"))
				{
					continue;
				}
				string indexText = entries[i];
				indexText = indexText.Replace(chmtPrefix + "+", string.Empty);
				removalIndices.Add(int.Parse(indexText));
			}
			while (removalIndices.Count > 0)
			{
				int index = removalIndices[0];
				if (index >= 0)
				{
					if (index < assets.Count)
					{
						assets.RemoveAt(index);
					}
					if (index < assetAliases.Count)
					{
						assetAliases.RemoveAt(index);
					}
					if (index < costs.Count)
					{
						costs.RemoveAt(index);
					}
					if (index < costStrings.Count)
					{
						costStrings.RemoveAt(index);
					}
					if (index < statTypes.Count)
					{
						statTypes.RemoveAt(index);
					}
					if (index < stats.Count)
					{
						stats.RemoveAt(index);
					}
					if (index < choices.Count)
					{
						choices.RemoveAt(index);
					}
					if (index < emotions.Count)
					{
						emotions.RemoveAt(index);
					}
					if (index < clothing2.Count)
					{
						clothing2.RemoveAt(index);
					}
					if (index < npcProps.Count)
					{
						npcProps.RemoveAt(index);
					}
					if (index < ambientSounds.Count)
					{
						ambientSounds.RemoveAt(index);
					}
				}
				removalIndices.RemoveAt(0);
			}
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
		}
	}

	/// <summary>
	/// A list is trimmed when it has at least count entries. With count 2, a list of
	/// exactly 2 is emptied; a shorter list stays whole.
	/// </summary>
	public void TrimChoicesFromStartByCount(int count)
	{
		// Each list is checked on its own, so lists of different lengths can end up out of step. A
		// count of zero or less only logs.
		if (count > 0)
		{
			if (assets.Count >= count)
			{
				assets.RemoveRange(0, count);
			}
			if (assetAliases.Count >= count)
			{
				assetAliases.RemoveRange(0, count);
			}
			if (costs.Count >= count)
			{
				costs.RemoveRange(0, count);
			}
			if (costStrings.Count >= count)
			{
				costStrings.RemoveRange(0, count);
			}
			if (statTypes.Count >= count)
			{
				statTypes.RemoveRange(0, count);
			}
			if (stats.Count >= count)
			{
				stats.RemoveRange(0, count);
			}
			if (choices.Count >= count)
			{
				choices.RemoveRange(0, count);
			}
			if (emotions.Count >= count)
			{
				emotions.RemoveRange(0, count);
			}
			if (clothing2.Count >= count)
			{
				clothing2.RemoveRange(0, count);
			}
			if (npcProps.Count >= count)
			{
				npcProps.RemoveRange(0, count);
			}
			if (ambientSounds.Count >= count)
			{
				ambientSounds.RemoveRange(0, count);
			}
		}
		else
		{
			AppUtilities.DiscardNoticeJ("StoryStepChoiceMeta.RemoveChoiceDataFromStart - _choicesToRemove is <= 0.");
		}
	}

	/// <summary>
	/// A list is left whole unless it has more than count entries.
	/// </summary>
	public void TrimChoicesFromEndLogged(int count)
	{
		// With count 2, a list of 5 keeps its first 3, while a list of exactly 2 stays whole,
		// unlike in TrimChoicesFromStartByCount. A count of zero or less only logs.
		if (count > 0)
		{
			if (assets.Count > count)
			{
				assets.RemoveRange(assets.Count - count, count);
			}
			if (assetAliases.Count > count)
			{
				assetAliases.RemoveRange(assetAliases.Count - count, count);
			}
			if (costs.Count > count)
			{
				costs.RemoveRange(costs.Count - count, count);
			}
			if (costStrings.Count > count)
			{
				costStrings.RemoveRange(costStrings.Count - count, count);
			}
			if (statTypes.Count > count)
			{
				statTypes.RemoveRange(statTypes.Count - count, count);
			}
			if (stats.Count > count)
			{
				stats.RemoveRange(stats.Count - count, count);
			}
			if (choices.Count > count)
			{
				choices.RemoveRange(choices.Count - count, count);
			}
			if (emotions.Count > count)
			{
				emotions.RemoveRange(emotions.Count - count, count);
			}
			if (clothing2.Count > count)
			{
				clothing2.RemoveRange(clothing2.Count - count, count);
			}
			if (npcProps.Count > count)
			{
				npcProps.RemoveRange(npcProps.Count - count, count);
			}
			if (ambientSounds.Count > count)
			{
				ambientSounds.RemoveRange(ambientSounds.Count - count, count);
			}
		}
		else
		{
			AppUtilities.DiscardNoticeJ("StoryStepChoiceMeta.RemoveChoiceDataAtEnd - _choicesToRemove is <= 0.");
		}
	}

	/// <summary>
	/// Only assets, costs, stats and choices are checked, and an empty list never counts as a
	/// mismatch.
	/// </summary>
	public bool HasCountMismatch(int expectedCount)
	{
		if ((assets.Count > 0 && assets.Count != expectedCount) || (costs.Count > 0 && costs.Count != expectedCount) || (stats.Count > 0 && stats.Count != expectedCount) || (choices.Count > 0 && choices.Count != expectedCount))
		{
			return true;
		}
		return false;
	}

	public override string GetStateName()
	{
		return state.ToString();
	}

	public override bool IsDone()
	{
		return state == ChoiceState.done;
	}

	/// <summary>
	/// Adds steps to the state's int value while the step is not done. With the default of 1, start
	/// becomes done.
	/// </summary>
	public override void Advance(int steps = 1)
	{
		if (!IsDone())
		{
			state += steps;
		}
	}

	/// <summary>
	/// Compares the state's int value with StepIndex from StoryStep3.
	/// </summary>
	public override bool IsAtCheckpoint()
	{
		return (int)state == StepIndex;
	}

	/// <summary>
	/// This step never waits for player input.
	/// </summary>
	public override bool WaitsForInput()
	{
		return false;
	}

	/// <summary>
	/// Ignores the first cost, so a list of zero or one cost returns false.
	/// </summary>
	public bool HasPositiveCostFromSecond()
	{
		if (costs.Count > 1)
		{
			for (int i = 1; i < costs.Count; i++)
			{
				if (costs[i] > 0)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// True when any cost, including a bulk total, is above zero.
	/// </summary>
	public bool HasPositiveCost()
	{
		if (costs.Count > 0)
		{
			for (int i = 0; i < costs.Count; i++)
			{
				if (costs[i] > 0)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// True for an empty or single-entry list. For every cost list it returns the opposite of
	/// HasPositiveCostFromSecond.
	/// </summary>
	public bool HasNoPositiveCostBeyondFirst()
	{
		if (costs.Count > 0)
		{
			for (int i = 1; i < costs.Count; i++)
			{
				if (costs[i] > 0)
				{
					return false;
				}
			}
		}
		return true;
	}
}
