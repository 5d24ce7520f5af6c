/// <summary>
/// Holds two unrelated types. GameConfig2 is a set of public static values: timings, counts, sizes,
/// string pieces and sprite tags. AvatarStep2 is a story step that parses a text definition into an
/// id tag and four look tags. With the default step count, the step finishes on its first Advance,
/// and it never waits for input. When the inherited NoneIndex is zero or more, the constructor
/// rewrites the four look tags with a "+N" suffix or an empty suffix, but leaves the id tag as
/// parsed.
/// </summary>
public class GameConfig2
{
	/// <summary>
	/// PaddingBlock strings contain only spaces, each of a different length. Like every field here
	/// they are static and not readonly, so any code can reassign them at runtime and the values
	/// shown are only initial ones.
	/// </summary>
	public static string PaddingBlockA = "                                              ";

	public static string PaddingBlockB = "                                                         ";

	public static string PaddingBlockC = "                                           ";

	public static string PaddingBlockD = "                                                                   ";

	public static string PaddingBlockE = "                                 ";

	public static string PaddingBlockF = "                                             ";

	/// <summary>
	/// Timings are in seconds, stored as floats. HourInSeconds (3600f) holds the same amount as the
	/// int OneHourSeconds below.
	/// </summary>
	public static float MaxTimeoutSeconds = 120f;

	public static float RetryDelaySeconds = 5f;

	public static float ShortDelaySeconds = 3f;

	public static float HourInSeconds = 3600f;

	/// <summary>
	/// Counts are stored as plain ints. MaxTierCount (5) is larger than PrimaryTierCount plus
	/// SecondaryTierCount (2 + 2).
	/// </summary>
	public static int PrimaryTierCount = 2;

	public static int SecondaryTierCount = 2;

	public static int MaxTierCount = 5;

	/// <summary>
	/// This is the only negative offset here; BaseOffset and ZeroOffset both start at zero.
	/// </summary>
	public static float MinPositionOffset = -80f;

	public static float BaseOffset = 0f;

	public static float DefaultScale = 1f;

	public static float DefaultSpeed = 1f;

	public static float DefaultWeight = 1f;

	public static float DefaultAlpha = 1f;

	public static float ZeroThreshold = 0f;

	public static float ZeroOffset = 0f;

	/// <summary>
	/// These are computed during static initialization: 60*60 = 3600 and 60*60*24 = 86400.
	/// </summary>
	public static int OneHourSeconds = 60 * 60;

	public static int OneDaySeconds = 60 * 60 * 24;

	/// <summary>
	/// 72*100 = 7200, which is two hours in seconds, the same as 2 * OneHourSeconds.
	/// </summary>
	public static int TwoHoursSeconds = 72 * 100;

	/// <summary>
	/// These two values are counted in days, not seconds as the neighbouring fields are.
	/// </summary>
	public static int TwoWeeksDays = 14;

	public static int OneWeekDays = 7;

	public static string SceneKey = "sc2";

	public static string TokenSeedA = "TOKEN_SEED_A_PLACEHOLDER";

	public static string TokenSeedB = "TOKEN_SEED_B_PLACEHOLDER";

	public static string PaddingBlockG = "                                ";

	public static string AppIdPrimary = "YOUR_PRIMARY_APP_ID";

	public static string AppIdSecondary = "YOUR_SECONDARY_APP_ID";

	/// <summary>
	/// IsDebugMode starts false and, being a mutable static, stays as set for the rest of the
	/// process once any code assigns it.
	/// </summary>
	public static bool IsDebugMode = false;

	public static uint BuildNumber = 2433470;

	/// <summary>
	/// Evaluated once at startup: 10*6 = 60, and the three fields below come to 10, 20 and 10.
	/// </summary>
	public static int SecondsPerMinute = 10 * 6;

	public static int ShortCooldown = 1 * 10;

	public static int MediumCooldown = 1 * 20;

	public static int ItemCapacity = 1 * 10;

	/// <summary>
	/// 256*15 = 3840, so together with ScreenHeight the pair is 3840 by 2160.
	/// </summary>
	public static int ScreenWidth = 256 * 15;

	public static int ScreenHeight = 2160;

	/// <summary>
	/// 10*5 = 50 and 50*10 = 500.
	/// </summary>
	public static int MaxFriends = 10 * 5;

	public static int MaxQueueSize = 50 * 10;

	/// <summary>
	/// KeyFragment01 to KeyFragment101 are short string pieces of varying length. This class never
	/// combines them, so any meaning comes from the order in which a caller joins them, and editing
	/// or renumbering one changes that result.
	/// </summary>
	public static string KeyFragment01 = "z2OWCmZkvjXN";

	public static string KeyFragment02 = "eJ3V4AT0Qy41";

	public static string KeyFragment03 = "iD9u36Fyhh/R";

	public static string KeyFragment04 = "dHz1ttQ==</";

	public static string KeyFragment05 = "<RSAKeyValue";

	public static string KeyFragment06 = "><Exponent>A";

	public static string KeyFragment07 = "QAB</Exponen";

	public static string KeyFragment08 = "EQxS7em6O+5D";

	public static string KeyFragment09 = "dgjQZKAH2DKX";

	public static string KeyFragment10 = "o72uArKwb/zp";

	public static string KeyFragment11 = "TG7P+ct/kDM0";

	public static string KeyFragment12 = "OHSWjgLlp2wP";

	public static string KeyFragment13 = "sw7f8R+0No4E";

	public static string KeyFragment14 = "x1vRMnR47MA4";

	public static string KeyFragment15 = "JubmzKFMfL0B";

	public static string KeyFragment16 = "auqW+QgrX2IL";

	public static string KeyFragment17 = "ynArhv6piHf";

	public static string KeyFragment18 = "ilM8dkw==</";

	public static string KeyFragment19 = "GZaXFKPPKLRH";

	public static string KeyFragment20 = "XLJyGpILPYNk";

	public static string KeyFragment21 = "ZO5tUm+uwARd";

	public static string KeyFragment22 = "8lREaTCbb5+H";

	public static string KeyFragment23 = "wYOqF9Zqaw4e";

	public static string KeyFragment24 = "GHq2Zg+MVqSc";

	public static string KeyFragment25 = "u5aPx8Z3HiG5";

	public static string KeyFragment26 = "mAYQItGDrFfG";

	public static string KeyFragment27 = "i56Ld6wH0rl4";

	public static string KeyFragment28 = "kTN/nC+ltuxx";

	public static string KeyFragment29 = "><Exponent>A";

	public static string KeyFragment30 = "XAS5otGsNrOz";

	public static string KeyFragment31 = "ys4LjJmPFxuX";

	public static string KeyFragment32 = "yu2J5a9RBv3X";

	public static string KeyFragment33 = "5klIphHbxPOl";

	public static string KeyFragment34 = "n7bcAeR/0mhq";

	public static string KeyFragment35 = "JhhpIg7rj/8";

	public static string KeyFragment36 = "Ew7XRcw==</";

	public static string KeyFragment37 = "<RSA";

	public static string KeyFragment38 = "KeyV";

	public static string KeyFragment39 = "pone";

	public static string KeyFragment40 = "QAB<";

	public static string KeyFragment41 = "/Exp";

	public static string KeyFragment42 = "t><M";

	public static string KeyFragment43 = "a5LD";

	public static string KeyFragment44 = "7DAh";

	public static string KeyFragment45 = "SnkX";

	public static string KeyFragment46 = "yFav";

	public static string KeyFragment47 = "xqi2";

	public static string KeyFragment48 = "jm0";

	public static string KeyFragment49 = "f4a";

	public static string KeyFragment50 = "s9b";

	public static string KeyFragment51 = "V1R";

	public static string KeyFragment52 = "IT2";

	public static string KeyFragment53 = "Vei";

	public static string KeyFragment54 = "R7Y";

	public static string KeyFragment55 = "XxS";

	public static string KeyFragment56 = "SzY";

	public static string KeyFragment57 = "N+7";

	public static string KeyFragment58 = "nnR";

	public static string KeyFragment59 = "b11";

	public static string KeyFragment60 = "BxS";

	public static string KeyFragment61 = "xsn";

	public static string KeyFragment62 = "Db+";

	public static string KeyFragment63 = "7m1";

	public static string KeyFragment64 = "qY/";

	public static string KeyFragment65 = "/Mv";

	public static string KeyFragment66 = "NzA";

	public static string KeyFragment67 = "E++";

	public static string KeyFragment68 = "oGR";

	public static string KeyFragment69 = "wt+";

	public static string KeyFragment70 = "odu";

	public static string KeyFragment71 = "lus";

	public static string KeyFragment72 = "></";

	public static string KeyFragment73 = "ue>";

	public static string KeyFragment74 = "QAB<";

	public static string KeyFragment75 = "bVYo";

	public static string KeyFragment76 = "9qvB";

	public static string KeyFragment77 = "ahB1";

	public static string KeyFragment78 = "mdx8";

	public static string KeyFragment79 = "1B1";

	public static string KeyFragment80 = "oIl";

	public static string KeyFragment81 = "UwF";

	public static string KeyFragment82 = "Dmz";

	public static string KeyFragment83 = "DzS";

	public static string KeyFragment84 = "hiP";

	public static string KeyFragment85 = "e7D";

	public static string KeyFragment86 = "W1a";

	public static string KeyFragment87 = "QY8";

	public static string KeyFragment88 = "SwM";

	public static string KeyFragment89 = "O4Q";

	public static string KeyFragment90 = "df3";

	public static string KeyFragment91 = "00i";

	public static string KeyFragment92 = "mIV";

	public static string KeyFragment93 = "NZJ";

	public static string KeyFragment94 = "NEj";

	public static string KeyFragment95 = "Kfd";

	public static string KeyFragment96 = "dq6";

	public static string KeyFragment97 = "t5Y";

	public static string KeyFragment98 = "Dsx";

	public static string KeyFragment99 = "2RZ";

	public static string KeyFragment100 = "</M";

	public static string KeyFragment101 = "Key";

	/// <summary>
	/// These are rich-text sprite tags that name the FallbackEmojiAsset2 sprite asset and pick a
	/// glyph by index. Each field's numeric suffix matches the index inside its tag.
	/// </summary>
	public static string EmojiIconIndex5 = "<sprite=\"FallbackEmojiAsset2\" index=5>";

	public static string EmojiIconIndex108 = "<sprite=\"FallbackEmojiAsset2\" index=108>";

	public static string EmojiIconIndex109 = "<sprite=\"FallbackEmojiAsset2\" index=109>";

	public static string EmojiIconIndex77 = "<sprite=\"FallbackEmojiAsset2\" index=77>";

	public static string EmojiIconIndex69 = "<sprite=\"FallbackEmojiAsset2\" index=69>";

	public static string EmojiIconIndex67 = "<sprite=\"FallbackEmojiAsset2\" index=67>";

	public static string EmojiIconIndex75 = "<sprite=\"FallbackEmojiAsset2\" index=75>";

	public static string EmojiIconIndex21 = "<sprite=\"FallbackEmojiAsset2\" index=21>";

	public static string EmojiIconIndex3 = "<sprite=\"FallbackEmojiAsset2\" index=3>";

	/// <summary>
	/// The table's five tags are reached by position 0 to 4. Position is not the sprite index:
	/// entry 0 holds index 35, and entry 4 holds index 59.
	/// </summary>
	public static string[] EmojiIconTable = {
		"<sprite=\"FallbackEmojiAsset2\" index=35>",
		"<sprite=\"FallbackEmojiAsset2\" index=37>",
		"<sprite=\"FallbackEmojiAsset2\" index=45>",
		"<sprite=\"FallbackEmojiAsset2\" index=61>",
		"<sprite=\"FallbackEmojiAsset2\" index=59>"
	};
}


/// <summary>
/// This step builds an avatar-based NPC description from a definition string and finishes in a
/// single advance.
/// </summary>
public class AvatarStep2 : StoryStep3
{
	/// <summary>
	/// start is 0 and done is 1. CurrentState is never assigned here, so it begins at the enum
	/// default, start.
	/// </summary>
	public enum StepState { start, done }
	public StepState CurrentState;
	public override bool IsDone() { return CurrentState == StepState.done; }
	/// <summary>
	/// Adds steps directly to the enum value and does nothing once done. From start, the default 1
	/// gives 0 + 1 = done.
	/// </summary>
	public override void Advance(int steps = 1)
	{ if (!IsDone()) { CurrentState +=  steps; } }
	public override string GetStateName() { return CurrentState.ToString(); }
	/// <summary>
	/// Returning false means this step never asks the caller to pause for player input.
	/// </summary>
	public override bool WaitsForInput() { return false; }
    /// <summary>
    /// Compares the numeric state (0 for start, 1 for done) with the inherited StepIndex.
    /// </summary>
    public override bool IsAtCheckpoint() { return (int)CurrentState == StepIndex; }

	public string ClothesTag = "";
	public string HairTag = "";
	public string TrinketTag = "";
	public string OverlayTag = "";
	public string IdTag = "";
	/// <summary>
	/// Every field is filled from the definition text alone, and the step kind is fixed to
	/// npcFromAvatar whatever the definition says.
	/// </summary>
	public AvatarStep2(string definition)
	{
		Kind = StepKind.npcFromAvatar;
		// All five tags go through the same extractor, each with its own prefix, ')' as the
		// closing character and the same true flag.
		IdTag = TextParsingUtils.ExtractTokenText(definition, "id(", ')', true);
		ClothesTag = TextParsingUtils.ExtractTokenText(definition, "clothes(", ')', true);
		HairTag = TextParsingUtils.ExtractTokenText(definition, "hair(", ')', true);
		TrinketTag = TextParsingUtils.ExtractTokenText(definition, "trinket(", ')', true);
		OverlayTag = TextParsingUtils.ExtractTokenText(definition, "overlay(", ')', true);

		// A negative NoneIndex skips this block and leaves the parsed tags unchanged.
		if(NoneIndex >= 0)
		{
			string padding = "";
			// NoneIndex 0 leaves padding empty. NoneIndex 3 gives "+3".
			if (NoneIndex > 0) { padding = "+"+NoneIndex.ToString(); }

			// Only the four look tags get the suffix. IdTag is left exactly as parsed.
			ClothesTag = TextParsingUtils.TrimAtPlusAndAppend(ClothesTag, padding);
			HairTag = TextParsingUtils.TrimAtPlusAndAppend(HairTag, padding);
			TrinketTag = TextParsingUtils.TrimAtPlusAndAppend(TrinketTag, padding);
			OverlayTag = TextParsingUtils.TrimAtPlusAndAppend(OverlayTag, padding);
		}
	}
}
