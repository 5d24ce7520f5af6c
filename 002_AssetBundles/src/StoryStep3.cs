/// <summary>
/// Abstract base for story steps. Each instance gets a random token Id at construction, a Kind set
/// by the subclass, a StepIndex that stays -1 until SetStepIndex is called, and a Paused flag that
/// Pause and Resume toggle. Subclasses supply their own state machine through the five abstract
/// members. The ones shown keep an enum State, add to it in Advance, and report a checkpoint when
/// its integer value equals StepIndex.
/// </summary>
public abstract class StoryStep3
{
	public enum StepKind
	{
		chapterStart = 0,
		chapterEnd = 1,
		environmentSet = 2,
		environmentFlip = 3,
		environmentMove = 4,
		environmentMoveVertical = 5,
		environmentFade = 6,
		environmentFadeSrc = 7,
		environmentFadeDst = 8,
		dialogNarrator = 9,
		dialogNonPlayerCharacter = 10,
		dialogPlayerCharacter = 11,
		playAmbient = 12,
		stopAmbient = 13,
		playMusic = 14,
		stopMusic = 15,
		playSfx = 16,
		choiceMeta = 17,
		choiceMetaOneToMany = 18,
		choiceExtended = 19,
		choiceExtendedOneToMany = 20,
		noteShow = 21,
		layerShow = 22,
		layerHide = 23,
		delay = 24,
		shakeScreen = 25,
		ignoreChoice = 26,
		emptyStep = 27,
		dummy = 28,
		cacheAssetPack = 29,
		uncacheAssetPack = 30,
		enableAvatarExtension = 31,
		disableAvatarExtension = 32,
		invokeAvatarExtension = 33,
		showAds = 34,
		hideAds = 35,
		defaultLang = 36,
		readInput = 37,
		avatarConfig = 38,
		tryAvatarConfig = 39,
		npcFromAvatar = 40,
		removeAvatarComponent = 41,
		addAvatarComponent = 42,
		exportVars = 43,
		importVars = 44,
		getVar = 45,
		hasAvatarComponent = 46,
		choiceExecuted = 47,
		addMappingInfo = 48,
		removeMappingInfo = 49,
		strContains = 50,
		getRandomInt = 51,
		importSettings = 52,
		setPov = 53,
		setAvatar = 54,
		incStat = 55,
		giveItem = 56,
		useItem = 57,
		showItem = 58,
		avatarLock = 59,
		avatarUnlock = 60,
		avatarSetup = 61,
		npcPropEnable = 62,
		npcPropDisable = 63,
		npcPropIgnore = 64,
		npcPropIgnoreClear = 65,
		npcHideDialog = 66,
		npcFadeOut = 67,
		npcFadeIn = 68,
		takeAvatarSnapshot = 69,
		restoreAvatarSnapshot = 70,
		takeAndRestoreAvatarSnapshot = 71,
		takeEnvSnapshot = 72,
		restoreEnvSnapshot = 73,
		onDemandResoucesCheckpointHit = 74,
		useLayersV2 = 75,
		useLayersV3 = 76,
		useDelayV2 = 77,
		useMappingV2 = 78,
		syncAvatar = 79,
		setVar = 80,
		useEnvmoveV2 = 81,
		useFadersV2 = 82,
		useEmotionsV2 = 83,
		useAvatarConfigV2 = 84,
		useDynamicMeta = 85,
		preloadAsset = 86,
		dialogTitle = 87,
		layerUtil = 88,
		stopSfx = 89,
		fadeMusic = 90,
		subtitleShow = 91,
		storyLogo = 92,
		useVideoV2 = 93,
		useAnimV2 = 94,
		useTranslationV2 = 95,
		prepareVideo = 96,
		emotionLoopStart = 97,
		emotionLoopEnd = 98,
		hideAvatarComponent = 99,
		unhideAvatarComponent = 100,
		showHints = 101,
		hideHints = 102,
		saveCutscene = 103,
		achievementUnlock = 104,
		achievementIsUnlocked = 105,
		setBit = 106,
		isBitSet = 107,
		chatOpen = 108,
		chatMeta = 109,
		chatMessage = 110,
		chatDelay = 111,
		chatClose = 112,
		sendNotif = 113,
		hintShow = 114
	}

	protected bool Paused;

	public string Id;

	/// <summary>
	/// -1 means not yet assigned; the shown subclasses' states are all zero or more, so their
	/// IsAtCheckpoint stays false until SetStepIndex gives a non-negative value.
	/// </summary>
	protected int StepIndex = -1;

	public StepKind Kind;

	/// <summary>
	/// This counter and the three below are static, so one value is shared by all steps rather than
	/// kept per instance.
	/// </summary>
	public static int LaunchCount = 0;

	public static int FinishCount = 0;

	public static int NoneIndex = -1;

	public static int ResetCount = 0;

	public StoryStep3()
	{
		// Runs before any subclass constructor body, so every step has an Id even if the subclass
		// never sets one.
		Id = AppUtilities.RandomTokenFourBytes();
	}

	public abstract bool IsDone();

	public abstract void Advance(int steps = 1);

	public abstract bool IsAtCheckpoint();

	public abstract string GetStateName();

	public abstract bool WaitsForInput();

	public void Pause()
	{
		Paused = true;
	}

	/// <summary>
	/// Does nothing unless a subclass overrides it.
	/// </summary>
	public virtual void OnUpdate(int index)
	{
	}

	public void SetStepIndex(int stepIndex)
	{
		StepIndex = stepIndex;
	}

	public bool IsPaused()
	{
		return Paused;
	}

	/// <summary>
	/// Returns -1 here regardless of StepIndex; only an override reports the stored index.
	/// </summary>
	public virtual int GetStepIndex()
	{
		return -1;
	}

	public void Resume()
	{
		Paused = false;
	}
}
