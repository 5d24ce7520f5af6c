/*
 * Defines four story steps that each parse their settings from a logic string once, in the
 * constructor, and then track a two-value progress enum. A step begins at its first enum value,
 * and Advance adds step to it until IsDone sees the done value, after which further calls change
 * nothing. IsAtCheckpoint compares the progress value, as an integer, with the inherited
 * StepIndex, and no step waits for input. Parsing goes through TextParsingUtils, reading tokens of
 * the form name(...) that end at ')'.
 */
using UnityEngine;
using System.Collections.Generic;

// ------------------ LayerLoadTask
public class LayerLoadTask : StoryStep3
{
	public LayerLoadTask(string logic)
	{
		// Read configuration if any
		Kind = StoryStep3.StepKind.useLayersV3;
	}

	/// <summary>
	/// Done once CurrentState reaches LayerLoadProgress.done; with the default step of 1, a single
	/// Advance from start gets there.
	/// </summary>
	public override bool IsDone() => CurrentState == LayerLoadProgress.done;

    public override bool WaitsForInput() => false;

    public enum LayerLoadProgress : int
	{
		start,
		done,
	}

	public LayerLoadProgress CurrentState;

	/// <summary>
	/// The IsDone guard keeps a finished step at done: start (0) plus 1 gives done (1), and later
	/// calls leave it there.
	/// </summary>
	public override void Advance(int step = 1)
	{
		if (!IsDone())
		{
			CurrentState += step;
		}
	}

    /// <summary>
    /// Compares the numeric progress (0 for start, 1 for done) with StepIndex inherited from
    /// StoryStep3.
    /// </summary>
    public override bool IsAtCheckpoint() => (int)CurrentState == StepIndex;

    public override string GetStateName() => CurrentState.ToString();
}
// ------------------ AvatarConfigTask
public class AvatarConfigTask : StoryStep3
{
	/// <summary>
	/// Reads six comma-separated lists from the clothes(, hair(, face(, trinket(, body( and
	/// overlay( tokens, each ending at ')', then may add one shared suffix to all of them.
	/// </summary>
	public AvatarConfigTask(string logic)
	{
		// Read configuration if any
		Kind = StoryStep3.StepKind.tryAvatarConfig;
		Clothes = TextParsingUtils.SplitCommaValues(logic, "clothes(", ')', true);
		Hair = TextParsingUtils.SplitCommaValues(logic, "hair(", ')', true);
		Face = TextParsingUtils.SplitCommaValues(logic, "face(", ')', true);
        Trinkets = TextParsingUtils.SplitCommaValues(logic, "trinket(", ')', true);
        Body = TextParsingUtils.SplitCommaValues(logic, "body(", ')', true);
        Overlays = TextParsingUtils.SplitCommaValues(logic, "overlay(", ')', true);
        // The suffix pass runs only when StoryStep3.NoneIndex is zero or more; a negative value
        // keeps the lists exactly as parsed.
        if (StoryStep3.NoneIndex >= 0)
        {
            // Append index suffix
            string browseTail = "";
            // NoneIndex 0 leaves the suffix empty, while NoneIndex 3, for example, gives "+3".
            if (StoryStep3.NoneIndex > 0)
            {
                browseTail = "+" + StoryStep3.NoneIndex;
            }
	        // Each list is passed with the same suffix to CutAndAppendSuffix and replaced by the
	        // list it returns; Face comes last but is treated the same way.
	        Clothes = TextParsingUtils.CutAndAppendSuffix(Clothes, browseTail);
	        Hair = TextParsingUtils.CutAndAppendSuffix(Hair, browseTail);
            Trinkets = TextParsingUtils.CutAndAppendSuffix(Trinkets, browseTail);
            Body = TextParsingUtils.CutAndAppendSuffix(Body, browseTail);
            Overlays = TextParsingUtils.CutAndAppendSuffix(Overlays, browseTail);
            Face = TextParsingUtils.CutAndAppendSuffix(Face, browseTail);
        }
	}

    public override bool IsAtCheckpoint() => (int)CurrentState == StepIndex;

    public override bool IsDone() => CurrentState == AvatarConfigProgress.done;
    public override string GetStateName() => CurrentState.ToString();

    public override bool WaitsForInput() => false;



    public enum AvatarConfigProgress : int
	{
		start,
		done,
	}

	public AvatarConfigProgress CurrentState;

    /// <summary>
    /// These initializers run before the constructor body, which then replaces every list with its
    /// parsed result.
    /// </summary>
    public List<string> Clothes = new List<string>();
    public List<string> Hair = new List<string>();
    public List<string> Face = new List<string>();
    public List<string> Trinkets = new List<string>();
    public List<string> Body = new List<string>();
    public List<string> Overlays = new List<string>();

    /// <summary>
    /// Same guard as in LayerLoadTask: one default Advance moves start to done, and done stays put.
    /// </summary>
    public override void Advance(int step = 1)
	{
		if (!IsDone())
		{
			CurrentState += step;
		}
	}
}
// ------------------ NotificationTask
public class NotificationTask : StoryStep3
{
	/// <summary>
	/// logic must not be null, since Contains is called on it below.
	/// </summary>
	public NotificationTask(string logic)
	{
		// Read configuration if any
		Kind = StoryStep3.StepKind.sendNotif;
		// Handle notification
		bodies = TextParsingUtils.ParseLocalizedEntries(TextParsingUtils.ExtractTokenText(logic, "body(", ')', false), false);
		// Titles, like bodies above, are the text inside title(...) split into per-language
		// entries; the getters index these arrays by the selected language, so each array needs an
		// entry at that index.
		titles = TextParsingUtils.ParseLocalizedEntries(TextParsingUtils.ExtractTokenText(logic, "title(", ')', false), false);
		Delay = TextParsingUtils.ParseFirstIntToken(logic, "delay(", ')', true);
		// The check looks for the bare word lisprite; when it is absent, LiSprite stays the empty
		// string.
		if (logic.Contains("lisprite"))
		{
			LiSprite = TextParsingUtils.ExtractTokenText(logic, "lisprite(", ')', true);
		}
    }

    /// <summary>
    /// Every getter below takes the titles or bodies entry for the language LanguageManager reports
    /// as selected, whatever ordinal its name mentions, resolves one block type (Slot, Pilcrow or
    /// Marker), then applies two normalizers, the inner one first. A language index outside the
    /// array throws IndexOutOfRangeException.
    /// </summary>
    public string GetTitleInCurrentLanguage() => TextParsingUtils.NormalizeColorTags(TextParsingUtils.NormalizeErrorTitle(TextParsingUtils.ResolveSlotBlock(titles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    /// <summary>
    /// Same chain as GetTitleInSelectedLanguageAlt: Pilcrow block, then Arabic punctuation, then
    /// color tags.
    /// </summary>
    public string GetTitleInSelectedLanguage() => TextParsingUtils.NormalizeColorTags(TextParsingUtils.NormalizeArabicPunctuation(TextParsingUtils.ResolvePilcrowBlock(titles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    /// <summary>
    /// Chains a Slot block, post text, then bits text; GetBodyInQuaternaryLanguageAlt runs the same
    /// two normalizers on a Marker block instead.
    /// </summary>
    public string GetBodyInCurrentLanguage() => TextParsingUtils.NormalizeBitsText(TextParsingUtils.NormalizePostText(TextParsingUtils.ResolveSlotBlock(bodies[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    public string GetTitleInSecondaryLanguage() => TextParsingUtils.NormalizeStoryLoadError(TextParsingUtils.NormalizeArabicPunctuation(TextParsingUtils.ResolveMarkerBlock(titles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    public string GetTitleInCurrentLanguageAlt() => TextParsingUtils.NormalizeLegacyKey(TextParsingUtils.NormalizePostText(TextParsingUtils.ResolvePilcrowBlock(titles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    public string GetTitleInTertiaryLanguage() => TextParsingUtils.NormalizeStoryLoadError(TextParsingUtils.NormalizeQuoteTokens(TextParsingUtils.ResolvePilcrowBlock(titles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    public string GetBodyInFirstLanguage() => TextParsingUtils.NormalizeColorTags(TextParsingUtils.NormalizeQuoteTokens(TextParsingUtils.ResolveMarkerBlock(bodies[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    public string GetTitleInSecondaryLanguageAlt() => TextParsingUtils.NormalizeColorTags(TextParsingUtils.NormalizeUidText(TextParsingUtils.ResolveMarkerBlock(titles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    public string GetTitleInTertiaryLanguageShort() => TextParsingUtils.NormalizeLegacyKey(TextParsingUtils.NormalizeArabicPunctuation(TextParsingUtils.ResolvePilcrowBlock(titles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    public string GetTitleInSelectedLanguageAlt() => TextParsingUtils.NormalizeColorTags(TextParsingUtils.NormalizeArabicPunctuation(TextParsingUtils.ResolvePilcrowBlock(titles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    public string GetTitleInTertiaryLanguageAlt() => TextParsingUtils.NormalizeStoryLoadError(TextParsingUtils.NormalizeErrorTitle(TextParsingUtils.ResolveMarkerBlock(titles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    public string GetBodyInQuaternaryLanguage() => TextParsingUtils.NormalizeLegacyKey(TextParsingUtils.NormalizeQuoteTokens(TextParsingUtils.ResolvePilcrowBlock(bodies[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    /// <summary>
    /// Differs from GetTitleInTertiaryLanguageAlt only in resolving a Slot block instead of a
    /// Marker block.
    /// </summary>
    public string GetTitleInTertiaryLanguageLong() => TextParsingUtils.NormalizeStoryLoadError(TextParsingUtils.NormalizeErrorTitle(TextParsingUtils.ResolveSlotBlock(titles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    public string GetTitleInSecondaryLanguageLong() => TextParsingUtils.NormalizeLegacyKey(TextParsingUtils.NormalizeCardText(TextParsingUtils.ResolveMarkerBlock(titles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    public string GetBodyInQuinaryLanguage() => TextParsingUtils.NormalizeColorTags(TextParsingUtils.NormalizeErrorTitle(TextParsingUtils.ResolveSlotBlock(bodies[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    public string GetBodyInSelectedLanguage() => TextParsingUtils.NormalizeColorTags(TextParsingUtils.NormalizeQuoteTokens(TextParsingUtils.ResolveSlotBlock(bodies[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    public string GetBodyInQuaternaryLanguageAlt() => TextParsingUtils.NormalizeBitsText(TextParsingUtils.NormalizePostText(TextParsingUtils.ResolveMarkerBlock(bodies[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    public string GetBodyInSelectedLanguageAlt() => TextParsingUtils.NormalizeColorTags(TextParsingUtils.NormalizeArabicPunctuation(TextParsingUtils.ResolvePilcrowBlock(bodies[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    public string GetTitleInSecondaryLanguageShort() => TextParsingUtils.NormalizeBitsText(TextParsingUtils.NormalizeErrorTitle(TextParsingUtils.ResolveMarkerBlock(titles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));

    public string LiSprite = "";

    /// <summary>
    /// 1800 is only the initializer; the constructor assigns the parsed delay token over it every
    /// time.
    /// </summary>
    public int Delay = 1800;

    /// <summary>
    /// Progress here starts at show rather than start; show is 0 and done is 1, so IsAtCheckpoint
    /// compares those numbers.
    /// </summary>
    public enum NotificationProgress : int
	{
		show,
		done,
	}

	public NotificationProgress CurrentState;

    /// <summary>
    /// Per-language texts parsed in the constructor and indexed by the selected language's integer
    /// value.
    /// </summary>
    private string[] bodies;
    private string[] titles;

    public override bool IsDone() => CurrentState == NotificationProgress.done;
    public override string GetStateName() => CurrentState.ToString();

    public override bool IsAtCheckpoint() => (int)CurrentState == StepIndex;

    public override bool WaitsForInput() => false;

    public override void Advance(int step = 1)
	{
		if (!IsDone())
		{
			CurrentState += step;
		}
	}
    
}
// ------------------ AvatarSnapshotTask
public class AvatarSnapshotTask : StoryStep3
{
	/// <summary>
	/// logic must not be null; SnapshotIndex is parsed only when an index( token is present.
	/// </summary>
	public AvatarSnapshotTask(string logic)
	{
		// Read configuration if any
		Kind = StoryStep3.StepKind.restoreAvatarSnapshot;
        if (logic.Contains("index("))
        {
            SnapshotIndex = TextParsingUtils.ParseFirstIntToken(logic, "index(", ')', true);
        }
    }

    public override bool IsAtCheckpoint() => (int)CurrentState == StepIndex;

    public override bool IsDone() => CurrentState == AvatarSnapshotProgress.done;

    public override bool WaitsForInput() => false;

    public override string GetStateName() => CurrentState.ToString();

    public enum AvatarSnapshotProgress : int
	{
		start,
		done,
	}

	public AvatarSnapshotProgress CurrentState;

    /// <summary>
    /// Stays -1 when logic has no index( token.
    /// </summary>
    public int SnapshotIndex = -1;

    /// <summary>
    /// Same guard as the other steps: one default Advance moves start to done, and later calls
    /// change nothing.
    /// </summary>
    public override void Advance(int step = 1)
	{
		if (!IsDone())
		{
			CurrentState += step;
		}
	}
}
