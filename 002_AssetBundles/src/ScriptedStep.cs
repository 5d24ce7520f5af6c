 /// <summary>
 /// Holds a story step whose text comes from a localized value list parsed out of its source
 /// string, along with the raw get and set bodies taken from that same source. The constructor
 /// fills GetBody, SetBody and Values once. Each text getter then picks the entry for the currently
 /// selected language and runs it through one resolve call and two normalize calls from
 /// TextParsingUtils. When Values is null, each getter returns its own fixed fallback string
 /// instead. Progress is a two-value StepState that Advance moves forward and that IsDone,
 /// GetStateName and IsAtCheckpoint read.
 /// </summary>
 public   class ScriptedStep : StoryStep3
	{
        /// <summary>
        /// Localized entries from the value(...) section, indexed by the integer value of the
        /// selected language; when it is null, every getter returns its fallback.
        /// </summary>
        public string[] Values;
        /// <summary>
        /// Defaults to start because that is the enum's zero value; in this class only Advance
        /// changes it.
        /// </summary>
        public StepState State;

        /// <summary>
        /// Adds amount to the numeric state, so from start (0) a call with the default 1 gives 1,
        /// which is done; once done, later calls leave State unchanged.
        /// </summary>
        public override void Advance(int amount = 1)
        //increment if not done
        {
            if (IsDone() == false)
            {
                // The enum is cast to int and back so that any step size can be added to it.
                this.State = (StepState)((int)this.State + amount);
            }
        }

        public string GetErrorTitle()
        {
            // The null check is the only guard, so when Values exists the selected language's
            // integer must be a valid index into it, or the array access throws
            // IndexOutOfRangeException.
            if (this.Values == null)
                return "errortitle";
            // The calls run innermost first: the language entry goes through ResolveMarkerBlock,
            // then NormalizePostText, then NormalizeStoryLoadError. The other getters follow the
            // same shape with different functions.
            return (TextParsingUtils.NormalizeStoryLoadError(TextParsingUtils.NormalizePostText(TextParsingUtils.ResolveMarkerBlock(this.Values[(int)LanguageManager.SharedInstance.GetSelectedLanguage()]))));
        }

        public string GetStory()
        {
            if (this.Values == null)
                return "story";
            return (TextParsingUtils.NormalizeBitsText(TextParsingUtils.NormalizeArabicPunctuation(TextParsingUtils.ResolveMarkerBlock(this.Values[(int)LanguageManager.SharedInstance.GetSelectedLanguage()]))));
        }

        public string GetTitle()
        {
            if (this.Values == null)
                return "title";
            // Unlike GetErrorTitle, this uses ResolveSlotBlock and NormalizeCardText before the
            // same outer NormalizeStoryLoadError, so the two can return different text from the
            // same entry.
            return (TextParsingUtils.NormalizeStoryLoadError(TextParsingUtils.NormalizeCardText(TextParsingUtils.ResolveSlotBlock(this.Values[(int)LanguageManager.SharedInstance.GetSelectedLanguage()]))));
        }

        public string GetEmptyValue()
        {
            if (this.Values == null)
                return "";
            // Shares ResolvePilcrowBlock and the outer NormalizeLegacyKey with GetOk and differs
            // only in the middle step: NormalizePostText here, NormalizeQuoteTokens there.
            return (TextParsingUtils.NormalizeLegacyKey(TextParsingUtils.NormalizePostText(TextParsingUtils.ResolvePilcrowBlock(this.Values[(int)LanguageManager.SharedInstance.GetSelectedLanguage()]))));
        }

        /// <summary>
        /// True only for the named done value.
        /// </summary>
        public override bool IsDone()
        {
            return this.State == (StepState.done);
        }

        public string GetOk()
        {
            if (this.Values == null)
                return "ok";
            return (TextParsingUtils.NormalizeLegacyKey(TextParsingUtils.NormalizeQuoteTokens(TextParsingUtils.ResolvePilcrowBlock(this.Values[(int)LanguageManager.SharedInstance.GetSelectedLanguage()]))));
        }

        public string GetAccountInitMessage()
        {
            if (this.Values == null)
                return "Account.InitStartedChapters():";
            return (TextParsingUtils.NormalizeBitsText(TextParsingUtils.NormalizeQuoteTokens(TextParsingUtils.ResolveSlotBlock(this.Values[(int)LanguageManager.SharedInstance.GetSelectedLanguage()]))));
        }

        public string GetIsBitSet()
        {
            if (this.Values == null)
                return "ISBITSET";
            return (TextParsingUtils.NormalizeBitsText(TextParsingUtils.NormalizeErrorTitle(TextParsingUtils.ResolveSlotBlock(this.Values[(int)LanguageManager.SharedInstance.GetSelectedLanguage()]))));
        }

        public string GetDownloadStartMessage()
        {
            if (this.Values == null)
                return "Starting parallel download:";
            return (TextParsingUtils.NormalizeLegacyKey(TextParsingUtils.NormalizeUidText(TextParsingUtils.ResolveMarkerBlock(this.Values[(int)LanguageManager.SharedInstance.GetSelectedLanguage()]))));
        }

        public string GetSignInErrorText()
        {
            if (this.Values == null)
                return "OnAccountSignInRequestException";
            return (TextParsingUtils.NormalizeColorTags(TextParsingUtils.NormalizePostText(TextParsingUtils.ResolvePilcrowBlock(this.Values[(int)LanguageManager.SharedInstance.GetSelectedLanguage()]))));
        }

        public string GetGiftCardsEmpty()
        {
            if (this.Values == null)
                return "giftcardsstockempty";
            return (TextParsingUtils.NormalizeColorTags(TextParsingUtils.NormalizeQuoteTokens(TextParsingUtils.ResolvePilcrowBlock(this.Values[(int)LanguageManager.SharedInstance.GetSelectedLanguage()]))));
        }

        public string GetSaveSlotSelect()
        {
            if (this.Values == null)
                return "OnSaveSlotSelect";
            return (TextParsingUtils.NormalizeColorTags(TextParsingUtils.NormalizeUidText(TextParsingUtils.ResolveSlotBlock(this.Values[(int)LanguageManager.SharedInstance.GetSelectedLanguage()]))));
        }

        public string GetTop()
        {
            if (this.Values == null)
                return "top";
            return (TextParsingUtils.NormalizeLegacyKey(TextParsingUtils.NormalizeQuoteTokens(TextParsingUtils.ResolveSlotBlock(this.Values[(int)LanguageManager.SharedInstance.GetSelectedLanguage()]))));
        }

        public string GetAreYouSure()
        {
            if (this.Values == null)
                return "areyousure";
            return (TextParsingUtils.NormalizeStoryLoadError(TextParsingUtils.NormalizeQuoteTokens(TextParsingUtils.ResolveMarkerBlock(this.Values[(int)LanguageManager.SharedInstance.GetSelectedLanguage()]))));
        }

        public string GetPurchaseError()
        {
            if (this.Values == null)
                return "PurchaseManagerUnity.CompletePurchase(). Not initialized.";
            return (TextParsingUtils.NormalizeStoryLoadError(TextParsingUtils.NormalizeArabicPunctuation(TextParsingUtils.ResolvePilcrowBlock(this.Values[(int)LanguageManager.SharedInstance.GetSelectedLanguage()]))));
        }

        public string GetEnergyHintTitle()
        {
            if (this.Values == null)
                return "energyhinttitle";
            return (TextParsingUtils.NormalizeStoryLoadError(TextParsingUtils.NormalizeErrorTitle(TextParsingUtils.ResolvePilcrowBlock(this.Values[(int)LanguageManager.SharedInstance.GetSelectedLanguage()]))));
        }

        public string GetMist()
        {
            if (this.Values == null)
                return "mist";
            return (TextParsingUtils.NormalizeColorTags(TextParsingUtils.NormalizeErrorTitle(TextParsingUtils.ResolveSlotBlock(this.Values[(int)LanguageManager.SharedInstance.GetSelectedLanguage()]))));
        }

        public string GetDoubleNewline()
        {
            // The fallback is two newline characters joined together.
            if (this.Values == null)
                return "\n" + "\n";
            return (TextParsingUtils.NormalizeLegacyKey(TextParsingUtils.NormalizeErrorTitle(TextParsingUtils.ResolveMarkerBlock(this.Values[(int)LanguageManager.SharedInstance.GetSelectedLanguage()]))));
        }

        public string GetAvatarBody()
        {
            if (this.Values == null)
                return "CLIENT.AVATAR.BODY";
            return (TextParsingUtils.NormalizeStoryLoadError(TextParsingUtils.NormalizeQuoteTokens(TextParsingUtils.ResolvePilcrowBlock(this.Values[(int)LanguageManager.SharedInstance.GetSelectedLanguage()]))));
        }

        /// <summary>
        /// The numeric values matter, because Advance adds to them and IsAtCheckpoint compares them
        /// with StepIndex.
        /// </summary>
        public enum StepState
        {
            start = 0,
            done = 1
        }

        /// <summary>
        /// Both start empty and are replaced in the constructor by what ExtractTokenText returns
        /// for the get( and set( markers.
        /// </summary>
        public string GetBody = "";
        public string SetBody = "";

        /// <summary>
        /// The source is read three times, once per marker. The get and set extractions pass true
        /// and the value extraction passes false, and only the value text is parsed further into
        /// Values.
        /// </summary>
        public ScriptedStep(string source)
        {
            base.Kind = StoryStep3.StepKind.strContains;

            GetBody = TextParsingUtils.ExtractTokenText(source, "get(", ')', true);
            SetBody = TextParsingUtils.ExtractTokenText(source, "set(", ')', true);

            // Values becomes whatever ParseLocalizedEntries returns, so a null result leaves every
            // getter on its fallback.
            Values = TextParsingUtils.ParseLocalizedEntries(TextParsingUtils.ExtractTokenText(source, "value(", ')', false), false);
        }

        /// <summary>
        /// Returns false for every instance, and nothing in this class changes that.
        /// </summary>
        public override bool WaitsForInput()
        {
            return false;
        }

        public string GetAssetBundleHeaders()
        {
            if (this.Values == null)
                return "assetbundleheaderspack";
            // The only getter that applies NormalizeNewlineTokens; its outer NormalizeBitsText
            // step is shared with GetStory, GetAccountInitMessage and GetIsBitSet.
            return (TextParsingUtils.NormalizeBitsText(TextParsingUtils.NormalizeNewlineTokens(TextParsingUtils.ResolveMarkerBlock(this.Values[(int)LanguageManager.SharedInstance.GetSelectedLanguage()]))));
        }

        public override string GetStateName()
        {
            // Gives the enum name, start or done, for the two named values; any other number
            // prints as its digits.
            return this.State.ToString();
        }

        public string GetEmptyText()
        {
            if (this.Values == null)
                return "";
            // Same empty fallback as GetEmptyValue, but with NormalizeArabicPunctuation and
            // NormalizeColorTags after ResolvePilcrowBlock, so the two can differ once Values is
            // set.
            return (TextParsingUtils.NormalizeColorTags(TextParsingUtils.NormalizeArabicPunctuation(TextParsingUtils.ResolvePilcrowBlock(this.Values[(int)LanguageManager.SharedInstance.GetSelectedLanguage()]))));
        }

        public string GetPublicProfileSuccess()
        {
            if (this.Values == null)
                return "OnBackendGetPublicProfileProfileItemSuccess";
            return (TextParsingUtils.NormalizeLegacyKey(TextParsingUtils.NormalizeUidText(TextParsingUtils.ResolveMarkerBlock(this.Values[(int)LanguageManager.SharedInstance.GetSelectedLanguage()]))));
        }

        public string GetNewline()
        {
            if (this.Values == null)
                return "\n";
            // The single-newline fallback is half of GetDoubleNewline's, though the two use
            // different resolve and normalize chains when Values is set.
            return (TextParsingUtils.NormalizeStoryLoadError(TextParsingUtils.NormalizeQuoteTokens(TextParsingUtils.ResolveSlotBlock(this.Values[(int)LanguageManager.SharedInstance.GetSelectedLanguage()]))));
        }

        public override bool IsAtCheckpoint()
        {
            // Compares the numeric state with StepIndex from the base class. A step with StepIndex
            // 0 is at its checkpoint while at start, and one with StepIndex 1 is at its checkpoint
            // once done.
            return (int)State == StepIndex;
        }
    }
