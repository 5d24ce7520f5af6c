/*
 * Builds a two-level SimpleJSON tree for one product and fills it with text taken from nested
 * response objects. The first Build…Json call on an instance creates a payload object holding
 * Placeholder, the selected language code and Footer under keys chosen by that method. It places
 * the payload in a new root next to one fixed string entry, and caches both objects. Any later
 * Build call returns that cached root as it is. Apply… methods walk three nested objects in a
 * response, copy two leaf values into PrimaryText and SecondaryText, and write them into root and
 * payload. A Build call has to come before any Apply call, because Apply writes through root and
 * payload without checking them.
 */
using UnityEngine;

/// <summary>
/// root, payload and the two text fields carry state from one call to the next. The result
/// therefore depends on which Build method ran first and which Apply method last wrote each key.
/// </summary>
public class LocalizationPayloadBuilder
{
    /// <summary>
    /// Holds the second leaf value from the most recent Apply walk that reached its third level; it
    /// starts as an empty string. Every Apply call writes it into payload, even when that call's
    /// own walk stops early.
    /// </summary>
    public string SecondaryText = "";
    /// <summary>
    /// Set by the constructor and copied into payload by whichever Build method runs first;
    /// reassigning it after that does not change the cached tree.
    /// </summary>
    public string Placeholder = "";
    /// <summary>
    /// Holds footerText after AppUtilities.EncodeBase64Text, so payload receives the encoded form
    /// rather than the text the caller passed.
    /// </summary>
    public string Footer = "";
    /// <summary>
    /// The first-leaf counterpart of SecondaryText, written into root instead of payload. The field
    /// is never reset, so a failed walk writes the value left by an earlier Apply. For example, "a"
    /// from a successful ApplyLayerCache ends up under root["p"] if a later
    /// ApplyProfileItemAnimation finds nothing.
    /// </summary>
    public string PrimaryText = "";

    public LocalizationPayloadBuilder (ProductRecord product, string placeholder, string footerText)
    {
        Host = product;
        Placeholder = placeholder;
        // Encoding happens once here, so every Build method that runs later stores the same Footer
        // string.
        Footer = AppUtilities.EncodeBase64Text(footerText);
    }

    public ProductRecord Host;
    /// <summary>
    /// Inner object holding Placeholder, the language code and Footer. It is created only inside a
    /// Build method and stays null until one runs, yet each Apply call writes SecondaryText into
    /// it.
    /// </summary>
    private SimpleJSON.JSONObject payload;
    /// <summary>
    /// Outer object returned by every Build method. Its null check is the only guard those methods
    /// use, so once it is set no Build method rebuilds it, and the shape from the first call is
    /// what all later calls return.
    /// </summary>
    private SimpleJSON.JSONObject root;


    /// <summary>
    /// On the first call, payload gets Placeholder under "id", the language code under "retry" and
    /// Footer, and root gets payload plus the fixed pair "spr" = "x". If another Build method ran
    /// first, the earlier root comes back untouched. For example, after BuildAccountJson this
    /// returns the root holding "account.json" and "_not_found", with no "spr".
    /// </summary>
    public SimpleJSON.JSONObject BuildSceneAvatarErrorJson()
    {
        if (null == root)
        {
            payload = new SimpleJSON.JSONObject();
            payload["id"] = Placeholder;
            // The selected language is read and passed through LanguageManager.FixLanguageCode
            // only now; a language change after the first Build call never reaches the cached
            // payload.
            payload["retry"] = LanguageManager.FixLanguageCode(LanguageManager.SharedInstance.GetSelectedLanguage().ToString());
            payload["sfxtimeoutwarning"] = Footer;
            // root is assigned after payload is complete, and the null test at the top looks only
            // at root, so once root is set the whole tree counts as built.
            root = new SimpleJSON.JSONObject();
            root["SceneStoryManager.UpdateAvatarConfiguration(), avatar component asset missing:"] = payload;
            root["spr"] = "x";
        };
        return root;
    }

    /// <summary>
    /// Walks response → OnNeedToRestartProfileItemAnimation → Bundles → a third object, and reads
    /// two leaf values from it. root and payload are dereferenced without a check, so on an
    /// instance where no Build method has run, the writes at the end throw NullReferenceException.
    /// </summary>
    public void ApplyProfileItemAnimation(SimpleJSON.JSONObject response)
    {
        // Each level is taken with AsObject and tested for null. A null at any level skips the
        // leaf reads and leaves both text fields as they were.
        SimpleJSON.JSONObject level1 = response["OnNeedToRestartProfileItemAnimation"].AsObject;
        if (null != level1)
        {
            SimpleJSON.JSONObject level2 = level1["Bundles"].AsObject;
            if (null != level2)
            {
                SimpleJSON.JSONObject level3 = level2[""].AsObject;
                if (null != level3)
                {
                    // Leaf nodes go through SimpleJSON's implicit string conversion into the
                    // public fields, replacing whatever an earlier Apply stored there.
                    PrimaryText = level3["assetbundleanthology"];
                    SecondaryText = level3["OnPurchasingViewLeave"];
                }
            }
        }

        // These two writes run whether or not the walk succeeded. If root came from
        // BuildChatMetaJson, root["p"] held payload. This write replaces it, so the payload write
        // on the next step goes into an object root no longer contains.
        root["p"] = PrimaryText;
        payload["CLIENT.AVATAR.TRINKET"] = SecondaryText;
    }


    /// <summary>
    /// Same three-level walk along ok → layer → OnReturnRewardPopupHide, taking cleancache into
    /// PrimaryText and abpd into SecondaryText.
    /// </summary>
    public void ApplyLayerCache(SimpleJSON.JSONObject response)
    {
        SimpleJSON.JSONObject level1 = response["ok"].AsObject;
        if (null != level1)
        {
            SimpleJSON.JSONObject level2 = level1["layer"].AsObject;
            if (null != level2)
            {
                SimpleJSON.JSONObject level3 = level2["OnReturnRewardPopupHide"].AsObject;
                if (null != level3)
                {
                    PrimaryText = level3["cleancache"];
                    SecondaryText = level3["abpd"];
                }
            }
        }

        // Worked case: on a builder whose tree came from BuildErrorTitleJson and that has had no
        // Apply yet, a response without "ok" leaves both texts empty. root["-"] and
        // payload["blur"] are then set to empty text rather than left out.
        root["-"] = PrimaryText;
        payload["blur"] = SecondaryText;
    }


    /// <summary>
    /// Follows OnPopupStoryRestartManagerRestartStory0 and two further levels, then stores the pair
    /// under root["envs"] and payload[" "].
    /// </summary>
    public void ApplyStoryRestartEnvs(SimpleJSON.JSONObject response)
    {
        SimpleJSON.JSONObject level1 = response["OnPopupStoryRestartManagerRestartStory0"].AsObject;
        if (null != level1)
        {
            SimpleJSON.JSONObject level2 = level1[""].AsObject;
            if (null != level2)
            {
                SimpleJSON.JSONObject level3 = level2["v"].AsObject;
                if (null != level3)
                {
                    // Both leaf reads use the same key on the same object, so after a successful
                    // walk PrimaryText and SecondaryText hold the same text.
                    PrimaryText = level3[""];
                    SecondaryText = level3[""];
                }
            }
        }

        root["envs"] = PrimaryText;
        payload[" "] = SecondaryText;
    }


    /// <summary>
    /// Lazy construction with payload under root["account.json"] and the fixed pair "_not_found" =
    /// "ops". The shape appears only if this is the first Build method called on the instance.
    /// </summary>
    public SimpleJSON.JSONObject BuildAccountJson()
    {
        if (null == root)
        {
            payload = new SimpleJSON.JSONObject();
            payload["fhva"] = Placeholder;
            payload["+"] = LanguageManager.FixLanguageCode(LanguageManager.SharedInstance.GetSelectedLanguage().ToString());
            payload["Loading "] = Footer;
            root = new SimpleJSON.JSONObject();
            root["account.json"] = payload;
            root["_not_found"] = "ops";
        };
        return root;
    }


    /// <summary>
    /// First-call shape: payload under $CACHEASSETPACK and a constant string of two newlines under
    /// a message-like root key. ApplyVideoPlaybackEnds later writes PrimaryText over that same root
    /// key.
    /// </summary>
    public SimpleJSON.JSONObject BuildNpcDestroyedJson()
    {
        if (null == root)
        {
            payload = new SimpleJSON.JSONObject();
            payload["p"] = Placeholder;
            payload["Npc id has been destroyed according to on demand data:"] = LanguageManager.FixLanguageCode(LanguageManager.SharedInstance.GetSelectedLanguage().ToString());
            payload["OnProfileMessageClosed"] = Footer;
            root = new SimpleJSON.JSONObject();
            root["$CACHEASSETPACK"] = payload;
            root["Critical error, could not load asset bundle:"] = "\n\n";
        };
        return root;
    }


    /// <summary>
    /// Reads energyhinttitle and pers from spns and two inner levels, and writes them under
    /// root["$"] and a long payload key. Apply methods return nothing, so callers see the result
    /// through a root reference they already hold or by calling any Build method again, which
    /// returns the same, now updated, root.
    /// </summary>
    public void ApplySpawnBundleTitles(SimpleJSON.JSONObject response)
    {
        SimpleJSON.JSONObject level1 = response["spns"].AsObject;
        if (null != level1)
        {
            SimpleJSON.JSONObject level2 = level1[""].AsObject;
            if (null != level2)
            {
                SimpleJSON.JSONObject level3 = level2["$"].AsObject;
                if (null != level3)
                {
                    PrimaryText = level3["energyhinttitle"];
                    SecondaryText = level3["pers"];
                }
            }
        }

        root["$"] = PrimaryText;
        payload["Asset bundle load operation failed during parallel mode."] = SecondaryText;
    }


    /// <summary>
    /// Starts from the same first key, XXX, as ApplyChoiceRestart but branches at actant.
    /// importanttitle and OnPopupCardOptionsNextClick become the texts, written to root["yes"] and
    /// payload["&gt;"].
    /// </summary>
    public void ApplyActantImportant(SimpleJSON.JSONObject response)
    {
        SimpleJSON.JSONObject level1 = response["XXX"].AsObject;
        if (null != level1)
        {
            SimpleJSON.JSONObject level2 = level1["actant"].AsObject;
            if (null != level2)
            {
                SimpleJSON.JSONObject level3 = level2[" "].AsObject;
                if (null != level3)
                {
                    PrimaryText = level3["importanttitle"];
                    SecondaryText = level3["OnPopupCardOptionsNextClick"];
                }
            }
        }

        root["yes"] = PrimaryText;
        payload[">"] = SecondaryText;
    }


    /// <summary>
    /// Starts from the same importanttitle object as ApplyTradeCardAnthology and continues through
    /// pid and npcpi. The pair goes to root["_AlphaTex"] and to a payload key made of markup
    /// characters.
    /// </summary>
    public void ApplyPidAlphaTexture(SimpleJSON.JSONObject response)
    {
        SimpleJSON.JSONObject level1 = response["importanttitle"].AsObject;
        if (null != level1)
        {
            SimpleJSON.JSONObject level2 = level1["pid"].AsObject;
            if (null != level2)
            {
                SimpleJSON.JSONObject level3 = level2["npcpi"].AsObject;
                if (null != level3)
                {
                    PrimaryText = level3["asv"];
                    SecondaryText = level3["OnNeedToDeactivateFocusItemCloseButton"];
                }
            }
        }

        root["_AlphaTex"] = PrimaryText;
        payload["</i><align=\"left\"><alpha=#FF>\n\n"] = SecondaryText;
    }


    /// <summary>
    /// First-call shape: payload under promocodebtn, with the language code under "trialmode",
    /// Footer under "1", and a constant sibling entry under OnPostEffectSettingsChanged.
    /// </summary>
    public SimpleJSON.JSONObject BuildPromoCodeJson()
    {
        if (null == root)
        {
            payload = new SimpleJSON.JSONObject();
            payload["Opened from Gley Notification"] = Placeholder;
            payload["trialmode"] = LanguageManager.FixLanguageCode(LanguageManager.SharedInstance.GetSelectedLanguage().ToString());
            payload["1"] = Footer;
            root = new SimpleJSON.JSONObject();
            root["promocodebtn"] = payload;
            root["OnPostEffectSettingsChanged"] = "";
        };
        return root;
    }


    /// <summary>
    /// Walks importanttitle → socialwouldyouliketountradecard → OnOnDemandResourcesDownloadSuccess
    /// and reads eval and anthology. Its root[" "] key is also written by ApplyColcdsAssetBundle,
    /// so the later of the two decides that entry.
    /// </summary>
    public void ApplyTradeCardAnthology(SimpleJSON.JSONObject response)
    {
        SimpleJSON.JSONObject level1 = response["importanttitle"].AsObject;
        if (null != level1)
        {
            SimpleJSON.JSONObject level2 = level1["socialwouldyouliketountradecard"].AsObject;
            if (null != level2)
            {
                SimpleJSON.JSONObject level3 = level2["OnOnDemandResourcesDownloadSuccess"].AsObject;
                if (null != level3)
                {
                    PrimaryText = level3["eval"];
                    SecondaryText = level3["anthology"];
                }
            }
        }

        root[" "] = PrimaryText;
        // If the tree came from BuildSceneAvatarErrorJson, payload["id"] already held Placeholder,
        // and this assignment replaces it with SecondaryText.
        payload["id"] = SecondaryText;
    }


    /// <summary>
    /// First-call shape: payload under energyhinttitle and a fixed errortitle entry in root. The
    /// language code sits under ":", a payload key that ApplyTutorialTreasures also writes,
    /// replacing the code.
    /// </summary>
    public SimpleJSON.JSONObject BuildEnergyHintJson()
    {
        if (null == root)
        {
            payload = new SimpleJSON.JSONObject();
            payload["upgcds"] = Placeholder;
            payload[":"] = LanguageManager.FixLanguageCode(LanguageManager.SharedInstance.GetSelectedLanguage().ToString());
            payload["WaitForCheckingDrag"] = Footer;
            root = new SimpleJSON.JSONObject();
            root["energyhinttitle"] = payload;
            root["errortitle"] = "socialcardvolinfonotev2";
        };
        return root;
    }


    /// <summary>
    /// Walks three levels starting at " " and writes PrimaryText to root["XXX"]. That key is shared
    /// with ApplyEnergyPopupLiveEvents and with the constant set by BuildChatTitleJson, so
    /// whichever write happens last is what root keeps.
    /// </summary>
    public void ApplyPRestartGame(SimpleJSON.JSONObject response)
    {
        SimpleJSON.JSONObject level1 = response[" "].AsObject;
        if (null != level1)
        {
            SimpleJSON.JSONObject level2 = level1["p"].AsObject;
            if (null != level2)
            {
                SimpleJSON.JSONObject level3 = level2[" "].AsObject;
                if (null != level3)
                {
                    PrimaryText = level3["OnSettingsPopupCloseAndNeedToRestartGame2"];
                    SecondaryText = level3["ZZZ"];
                }
            }
        }

        root["XXX"] = PrimaryText;
        payload["rsl"] = SecondaryText;
    }


    /// <summary>
    /// Walks getGeneralBalance → socialtradegiftcardmissingtitle → $EMLOOPEND. The "spr" written
    /// here is a payload key, distinct from the root-level "spr" that BuildSceneAvatarErrorJson
    /// sets.
    /// </summary>
    public void ApplyGeneralBalance(SimpleJSON.JSONObject response)
    {
        SimpleJSON.JSONObject level1 = response["getGeneralBalance"].AsObject;
        if (null != level1)
        {
            SimpleJSON.JSONObject level2 = level1["socialtradegiftcardmissingtitle"].AsObject;
            if (null != level2)
            {
                SimpleJSON.JSONObject level3 = level2["$EMLOOPEND"].AsObject;
                if (null != level3)
                {
                    PrimaryText = level3[""];
                    SecondaryText = level3["Vol"];
                }
            }
        }

        root["liveeventcontent"] = PrimaryText;
        payload["spr"] = SecondaryText;
    }


    /// <summary>
    /// Reads transid and orderid from response.p.response.params. Example:
    /// {"p":{"response":{"params":{"transid":"T1","orderid":"O9"}}}} gives root TransactionID =
    /// "T1" and payload orderid = "O9". If "params" is missing, the previous texts are written
    /// instead.
    /// </summary>
    public void ApplyTransactionParams(SimpleJSON.JSONObject response)
    {
        SimpleJSON.JSONObject level1 = response["p"].AsObject;
        if (null != level1)
        {
            SimpleJSON.JSONObject level2 = level1["response"].AsObject;
            if (null != level2)
            {
                SimpleJSON.JSONObject level3 = level2["params"].AsObject;
                if (null != level3)
                {
                    PrimaryText = level3["transid"];
                    SecondaryText = level3["orderid"];
                }
            }
        }

        root["TransactionID"] = PrimaryText;
        payload["orderid"] = SecondaryText;
    }


    /// <summary>
    /// First-call shape: payload under socialsimplegiftcollecttitle, keyed by long message-like
    /// strings, with the constant "sfxtimeoutwarning" under OnBackendStartPlayChapterSuccess.
    /// </summary>
    public SimpleJSON.JSONObject BuildGiftCollectJson()
    {
        if (null == root)
        {
            payload = new SimpleJSON.JSONObject();
            payload["ERROR: StoryStep.StoryStepType.avatarConfig - finalAvatarComponentAsset is null."] = Placeholder;
            payload["app42error"] = LanguageManager.FixLanguageCode(LanguageManager.SharedInstance.GetSelectedLanguage().ToString());
            payload["CleanseHiddenTopMatchLists(): removed "] = Footer;
            root = new SimpleJSON.JSONObject();
            root["socialsimplegiftcollecttitle"] = payload;
            root["OnBackendStartPlayChapterSuccess"] = "sfxtimeoutwarning";
        };
        return root;
    }


    /// <summary>
    /// Walks nick2 → a long message-like key → energyhinttitle. The two texts go under a long root
    /// key and payload["OnPopupCardOptionsReopen"].
    /// </summary>
    public void ApplyProductBalance(SimpleJSON.JSONObject response)
    {
        SimpleJSON.JSONObject level1 = response["nick2"].AsObject;
        if (null != level1)
        {
            SimpleJSON.JSONObject level2 = level1["RewardOption.ResolveStringVars() - productBalanceData or productData is null."].AsObject;
            if (null != level2)
            {
                SimpleJSON.JSONObject level3 = level2["energyhinttitle"].AsObject;
                if (null != level3)
                {
                    PrimaryText = level3[""];
                    SecondaryText = level3["OnApplicationFocusNeedToUpdateCurrency"];
                }
            }
        }

        root["DialogNonPlayerCharacterManager.InputDataIsValid() - step is null."] = PrimaryText;
        payload["OnPopupCardOptionsReopen"] = SecondaryText;
    }


    /// <summary>
    /// First-call shape: payload under "psk" with Placeholder under "areyousure" and the language
    /// code under "body". root also gets the constant "pmtusercancelled".
    /// </summary>
    public SimpleJSON.JSONObject BuildPaymentCancelledJson()
    {
        if (null == root)
        {
            payload = new SimpleJSON.JSONObject();
            payload["areyousure"] = Placeholder;
            payload["body"] = LanguageManager.FixLanguageCode(LanguageManager.SharedInstance.GetSelectedLanguage().ToString());
            payload["BackendCacheManager: "] = Footer;
            root = new SimpleJSON.JSONObject();
            root["psk"] = payload;
            root[""] = "pmtusercancelled";
        };
        return root;
    }


    /// <summary>
    /// First-call shape: payload under "sto" with Footer under "/". ApplyFdsmCutscenes writes
    /// SecondaryText to the same payload key, replacing the encoded footer.
    /// </summary>
    public SimpleJSON.JSONObject BuildStoryStatsJson()
    {
        if (null == root)
        {
            payload = new SimpleJSON.JSONObject();
            payload["aspkss"] = Placeholder;
            payload["high3"] = LanguageManager.FixLanguageCode(LanguageManager.SharedInstance.GetSelectedLanguage().ToString());
            payload["/"] = Footer;
            root = new SimpleJSON.JSONObject();
            root["sto"] = payload;
            root["OnPopupStoryRestartManagerRestartStory2"] = ", ";
        };
        return root;
    }


    /// <summary>
    /// Walks errortitle → a long message-like key → lck. The first leaf key is a two-newline
    /// string; the results go to root["holdontitle"] and payload["CLIENT.AVATAR.BODY"].
    /// </summary>
    public void ApplyHoldOnTitle(SimpleJSON.JSONObject response)
    {
        SimpleJSON.JSONObject level1 = response["errortitle"].AsObject;
        if (null != level1)
        {
            SimpleJSON.JSONObject level2 = level1["There needs to be one active LobbyUserInterface script on a GameObject in your scene."].AsObject;
            if (null != level2)
            {
                SimpleJSON.JSONObject level3 = level2["lck"].AsObject;
                if (null != level3)
                {
                    PrimaryText = level3["\n\n"];
                    SecondaryText = level3["energyhinttitle"];
                }
            }
        }

        root["holdontitle"] = PrimaryText;
        payload["CLIENT.AVATAR.BODY"] = SecondaryText;
    }


    /// <summary>
    /// Walks "&lt;i&gt;" → inu → ok. root["importanttitle"] is also written by ApplyFacebookEnvLoad
    /// and ApplyLgbtqSp2, so whichever of the three runs last leaves its PrimaryText there.
    /// </summary>
    public void ApplyImportantTitleFromInu(SimpleJSON.JSONObject response)
    {
        SimpleJSON.JSONObject level1 = response["<i>"].AsObject;
        if (null != level1)
        {
            SimpleJSON.JSONObject level2 = level1["inu"].AsObject;
            if (null != level2)
            {
                SimpleJSON.JSONObject level3 = level2["ok"].AsObject;
                if (null != level3)
                {
                    PrimaryText = level3["sfxtimeoutwarning"];
                    SecondaryText = level3["$READINPUT"];
                }
            }
        }

        root["importanttitle"] = PrimaryText;
        payload["onwishcardclickbodyplayer"] = SecondaryText;
    }


    /// <summary>
    /// Walks from a long message-like key through USD and $SHOWITEM. Its payload key is the same
    /// one ApplyTimeoutWarningBody writes, so the later call's SecondaryText wins.
    /// </summary>
    public void ApplyRsaPremiumChoice(SimpleJSON.JSONObject response)
    {
        SimpleJSON.JSONObject level1 = response["BackendOperationsManager.RequestUpgradeToGiftCard, exception while initializing RSACryptoServiceProvider:"].AsObject;
        if (null != level1)
        {
            SimpleJSON.JSONObject level2 = level1["USD"].AsObject;
            if (null != level2)
            {
                SimpleJSON.JSONObject level3 = level2["$SHOWITEM"].AsObject;
                if (null != level3)
                {
                    PrimaryText = level3["("];
                    SecondaryText = level3["PurchaseManagerUnity.SetState(). Not initialized."];
                }
            }
        }

        root["hqb"] = PrimaryText;
        payload["BackendRequestType.premiumChoice, rsa is null."] = SecondaryText;
    }


    /// <summary>
    /// First-call shape: payload under "left" with Placeholder under "1", and the constant
    /// "OnFacebookLoginSuccess" beside it in root.
    /// </summary>
    public SimpleJSON.JSONObject BuildLeftPanelJson()
    {
        if (null == root)
        {
            payload = new SimpleJSON.JSONObject();
            payload["1"] = Placeholder;
            payload["profilenametitleshort"] = LanguageManager.FixLanguageCode(LanguageManager.SharedInstance.GetSelectedLanguage().ToString());
            payload["amfc"] = Footer;
            root = new SimpleJSON.JSONObject();
            root["left"] = payload;
            root["OnSceneStoryManagerPremiumChoiceAdsProviderAdSuccess"] = "OnFacebookLoginSuccess";
        };
        return root;
    }


    /// <summary>
    /// Starts at a control-character key and two further levels. It writes PrimaryText into a root
    /// key that BuildPaymentCancelledJson and other Build methods also fill with a constant, so it
    /// replaces that constant.
    /// </summary>
    public void ApplyChoiceMeta(SimpleJSON.JSONObject response)
    {
        SimpleJSON.JSONObject level1 = response["\u000C"].AsObject;
        if (null != level1)
        {
            SimpleJSON.JSONObject level2 = level1[""].AsObject;
            if (null != level2)
            {
                SimpleJSON.JSONObject level3 = level2[""].AsObject;
                if (null != level3)
                {
                    PrimaryText = level3["ChoiceExtendedOneToManyManager.InputDataIsValid() - step.choiceMetaOneToMany is null."];
                    SecondaryText = level3["OnPopupProfileCredoInputEndEdit"];
                }
            }
        }

        root[""] = PrimaryText;
        payload["*"] = SecondaryText;
    }


    /// <summary>
    /// First-call shape: payload under root["errortitle"] plus "asp" = "p". ApplyLobbyWheelBody
    /// later writes text to root["errortitle"], and after that payload is no longer reachable from
    /// root.
    /// </summary>
    public SimpleJSON.JSONObject BuildErrorTitleJson()
    {
        if (null == root)
        {
            payload = new SimpleJSON.JSONObject();
            payload["hintsaving"] = Placeholder;
            payload["cid"] = LanguageManager.FixLanguageCode(LanguageManager.SharedInstance.GetSelectedLanguage().ToString());
            payload["yes"] = Footer;
            root = new SimpleJSON.JSONObject();
            root["errortitle"] = payload;
            root["asp"] = "p";
        };
        return root;
    }


    /// <summary>
    /// Walks "-" → OnAllCollectableCardsDownloadFailed → body and stores the first text as
    /// root["timeoutwarning"]. The payload key is shared with ApplyRsaPremiumChoice.
    /// </summary>
    public void ApplyTimeoutWarningBody(SimpleJSON.JSONObject response)
    {
        SimpleJSON.JSONObject level1 = response["-"].AsObject;
        if (null != level1)
        {
            SimpleJSON.JSONObject level2 = level1["OnAllCollectableCardsDownloadFailed"].AsObject;
            if (null != level2)
            {
                SimpleJSON.JSONObject level3 = level2["body"].AsObject;
                if (null != level3)
                {
                    PrimaryText = level3[" "];
                    SecondaryText = level3["liveeventstitles"];
                }
            }
        }

        root["timeoutwarning"] = PrimaryText;
        payload["BackendRequestType.premiumChoice, rsa is null."] = SecondaryText;
    }


    /// <summary>
    /// Shares its first key, XXX, with ApplyActantImportant but continues through chc. It reads
    /// OnStoryInterfaceHeaderSettingsClick and uid into root["pmterror007"] and
    /// payload["hintpurchase"].
    /// </summary>
    public void ApplyChoiceRestart(SimpleJSON.JSONObject response)
    {
        SimpleJSON.JSONObject level1 = response["XXX"].AsObject;
        if (null != level1)
        {
            SimpleJSON.JSONObject level2 = level1["chc"].AsObject;
            if (null != level2)
            {
                SimpleJSON.JSONObject level3 = level2["OnPopupStoryRestartManagerRestartStory2"].AsObject;
                if (null != level3)
                {
                    PrimaryText = level3["OnStoryInterfaceHeaderSettingsClick"];
                    SecondaryText = level3["uid"];
                }
            }
        }

        root["pmterror007"] = PrimaryText;
        payload["hintpurchase"] = SecondaryText;
    }


    /// <summary>
    /// Uses the same root key, errortitle, for payload as BuildErrorTitleJson, so
    /// ApplyLobbyWheelBody detaches this payload from root in the same way.
    /// </summary>
    public SimpleJSON.JSONObject BuildVolumeErrorJson()
    {
        if (null == root)
        {
            payload = new SimpleJSON.JSONObject();
            payload["svol"] = Placeholder;
            payload["OnStoryChoiceClick"] = LanguageManager.FixLanguageCode(LanguageManager.SharedInstance.GetSelectedLanguage().ToString());
            payload[""] = Footer;
            root = new SimpleJSON.JSONObject();
            root["errortitle"] = payload;
            root["OnStoryAdsProviderAdSuccess"] = "fps60";
        };
        return root;
    }


    /// <summary>
    /// Walks to a third object named header and reads endsInSeconds plus a long key. The texts go
    /// under a sentence-like root key and payload["sfxsparklesbundles"].
    /// </summary>
    public void ApplySplashHeader(SimpleJSON.JSONObject response)
    {
        SimpleJSON.JSONObject level1 = response[""].AsObject;
        if (null != level1)
        {
            SimpleJSON.JSONObject level2 = level1["sfxtimeoutwarning"].AsObject;
            if (null != level2)
            {
                SimpleJSON.JSONObject level3 = level2["header"].AsObject;
                if (null != level3)
                {
                    PrimaryText = level3["endsInSeconds"];
                    SecondaryText = level3["Account.SRAGetFullyReleasedAnthologies(), exception:"];
                }
            }
        }

        root["There are no story splash managers!"] = PrimaryText;
        payload["sfxsparklesbundles"] = SecondaryText;
    }


    /// <summary>
    /// First-call shape: Placeholder under "CLIENT.SCREEN.AVATAR." and the language code under a
    /// heart-prefixed key. ApplyFacebookEnvLoad writes to the Placeholder key and replaces it.
    /// </summary>
    public SimpleJSON.JSONObject BuildAvatarHeartJson()
    {
        if (null == root)
        {
            payload = new SimpleJSON.JSONObject();
            payload["CLIENT.SCREEN.AVATAR."] = Placeholder;
            payload["❤️ "] = LanguageManager.FixLanguageCode(LanguageManager.SharedInstance.GetSelectedLanguage().ToString());
            payload[""] = Footer;
            root = new SimpleJSON.JSONObject();
            root["OnBackendRequestShareHardSuccess"] = payload;
            root["OnBackendRequestFriendDeleteSuccess"] = "errortitle";
        };
        return root;
    }


    /// <summary>
    /// Walks OnFacebookLoginFailed → a quote-comma key → envlsav. The results go to
    /// root["importanttitle"], shared with two other Apply methods, and to
    /// payload["CLIENT.SCREEN.AVATAR."].
    /// </summary>
    public void ApplyFacebookEnvLoad(SimpleJSON.JSONObject response)
    {
        SimpleJSON.JSONObject level1 = response["OnFacebookLoginFailed"].AsObject;
        if (null != level1)
        {
            SimpleJSON.JSONObject level2 = level1["\","].AsObject;
            if (null != level2)
            {
                SimpleJSON.JSONObject level3 = level2["envlsav"].AsObject;
                if (null != level3)
                {
                    PrimaryText = level3["PlayerCharacterManager.UpdateComponentLink() - skipping updating custom hierarchy for "];
                    SecondaryText = level3["SocialStatsUserPublicProfile.modified = true, SetAvatarIcon()"];
                }
            }
        }

        root["importanttitle"] = PrimaryText;
        payload["CLIENT.SCREEN.AVATAR."] = SecondaryText;
    }


    /// <summary>
    /// Placeholder and the language code are assigned to the same payload key, so the second
    /// assignment replaces the first: payload ends with two entries, the language code and Footer,
    /// and Placeholder is absent.
    /// </summary>
    public SimpleJSON.JSONObject BuildRewardTitleJson()
    {
        if (null == root)
        {
            payload = new SimpleJSON.JSONObject();
            payload[""] = Placeholder;
            payload[""] = LanguageManager.FixLanguageCode(LanguageManager.SharedInstance.GetSelectedLanguage().ToString());
            payload[" has been unloaded successfully"] = Footer;
            root = new SimpleJSON.JSONObject();
            root["rewardtitle"] = payload;
            root["plht"] = "OnBackendGetIncentRewardAdException";
        };
        return root;
    }


    /// <summary>
    /// Walks CLIENT.LGBTQ → sp2 → yes and reads achievdesc and sslind. Like the other
    /// importanttitle writers, it replaces whatever text an earlier one stored.
    /// </summary>
    public void ApplyLgbtqSp2(SimpleJSON.JSONObject response)
    {
        SimpleJSON.JSONObject level1 = response["CLIENT.LGBTQ"].AsObject;
        if (null != level1)
        {
            SimpleJSON.JSONObject level2 = level1["sp2"].AsObject;
            if (null != level2)
            {
                SimpleJSON.JSONObject level3 = level2["yes"].AsObject;
                if (null != level3)
                {
                    PrimaryText = level3["achievdesc"];
                    SecondaryText = level3["sslind"];
                }
            }
        }

        root["importanttitle"] = PrimaryText;
        payload["StringToProductType() unknown value."] = SecondaryText;
    }


    public SimpleJSON.JSONObject BuildOverlayJson()
    {
        if (null == root)
        {
            payload = new SimpleJSON.JSONObject();
            payload["overlay"] = Placeholder;
            payload["OnBackendPremiumChoiceException"] = LanguageManager.FixLanguageCode(LanguageManager.SharedInstance.GetSelectedLanguage().ToString());
            payload["//*"] = Footer;
            root = new SimpleJSON.JSONObject();
            root["Npc id has been destroyed according to on demand data:"] = payload;
            root["<i>"] = "errortitle";
        };
        return root;
    }


    /// <summary>
    /// First-call shape: payload under a long save-slot message key and the constant "stat4long"
    /// under OnApplicationFocusBasicSyncSuccess.
    /// </summary>
    public SimpleJSON.JSONObject BuildSaveSlotErrorJson()
    {
        if (null == root)
        {
            payload = new SimpleJSON.JSONObject();
            payload[""] = Placeholder;
            payload["OnRewardSubsequentEpisodeClick"] = LanguageManager.FixLanguageCode(LanguageManager.SharedInstance.GetSelectedLanguage().ToString());
            payload["PlaySfx() file not found:"] = Footer;
            root = new SimpleJSON.JSONObject();
            root["Account.ResolveSaveSlots(): saveSlotIndex is bigger than max slots count."] = payload;
            root["OnApplicationFocusBasicSyncSuccess"] = "stat4long";
        };
        return root;
    }


    /// <summary>
    /// Walks a long message-like key → a single-quote key → ok and reads id and body. The first
    /// text goes to root["storyXitemY"].
    /// </summary>
    public void ApplyChatMetaOk(SimpleJSON.JSONObject response)
    {
        SimpleJSON.JSONObject level1 = response["StoryChatManager.Initialize(), _chatMeta is null"].AsObject;
        if (null != level1)
        {
            SimpleJSON.JSONObject level2 = level1["\""].AsObject;
            if (null != level2)
            {
                SimpleJSON.JSONObject level3 = level2["ok"].AsObject;
                if (null != level3)
                {
                    PrimaryText = level3["id"];
                    SecondaryText = level3["body"];
                }
            }
        }

        root["storyXitemY"] = PrimaryText;
        payload[""] = SecondaryText;
    }


    /// <summary>
    /// First-call shape: payload under $ADDMAPPINGINFO with Placeholder under "splash" and Footer
    /// under "congratstitle", plus a constant sibling under OnEmailUnsubscribeSuccess.
    /// </summary>
    public SimpleJSON.JSONObject BuildSplashJson()
    {
        if (null == root)
        {
            payload = new SimpleJSON.JSONObject();
            payload["splash"] = Placeholder;
            payload["There needs to be one active BackendOperationsManager script on a GameObject in your scene."] = LanguageManager.FixLanguageCode(LanguageManager.SharedInstance.GetSelectedLanguage().ToString());
            payload["congratstitle"] = Footer;
            root = new SimpleJSON.JSONObject();
            root["$ADDMAPPINGINFO"] = payload;
            root["OnEmailUnsubscribeSuccess"] = "";
        };
        return root;
    }


    /// <summary>
    /// First-call shape: payload under "sfx" with Footer under "no", and the constant "-" stored in
    /// root.
    /// </summary>
    public SimpleJSON.JSONObject BuildAppleSignInErrorJson()
    {
        if (null == root)
        {
            payload = new SimpleJSON.JSONObject();
            payload[""] = Placeholder;
            payload["There needs to be one active AppleSignInManager script on a GameObject in your scene."] = LanguageManager.FixLanguageCode(LanguageManager.SharedInstance.GetSelectedLanguage().ToString());
            payload["no"] = Footer;
            root = new SimpleJSON.JSONObject();
            root["sfx"] = payload;
            root[""] = "-";
        };
        return root;
    }


    /// <summary>
    /// First-call shape: payload under OnSaveSyncAnyResultFocusItem and "XXX" = "chtmet".
    /// ApplyProfileNameTitle replaces the payload link, and ApplyPRestartGame or
    /// ApplyEnergyPopupLiveEvents replace the constant.
    /// </summary>
    public SimpleJSON.JSONObject BuildChatTitleJson()
    {
        if (null == root)
        {
            payload = new SimpleJSON.JSONObject();
            payload["hacomp"] = Placeholder;
            payload["chtssp"] = LanguageManager.FixLanguageCode(LanguageManager.SharedInstance.GetSelectedLanguage().ToString());
            payload["mini"] = Footer;
            root = new SimpleJSON.JSONObject();
            root["OnSaveSyncAnyResultFocusItem"] = payload;
            root["XXX"] = "chtmet";
        };
        return root;
    }


    /// <summary>
    /// Walks " playing!" → tbits → newtutorialtreasures. root["per"] is shared with
    /// ApplyRepeatStepPer, and payload[":"] overlaps the language key from BuildEnergyHintJson.
    /// </summary>
    public void ApplyTutorialTreasures(SimpleJSON.JSONObject response)
    {
        SimpleJSON.JSONObject level1 = response[" playing!"].AsObject;
        if (null != level1)
        {
            SimpleJSON.JSONObject level2 = level1["tbits"].AsObject;
            if (null != level2)
            {
                SimpleJSON.JSONObject level3 = level2["newtutorialtreasures"].AsObject;
                if (null != level3)
                {
                    PrimaryText = level3[")"];
                    SecondaryText = level3["continue"];
                }
            }
        }

        root["per"] = PrimaryText;
        payload[":"] = SecondaryText;
    }


    /// <summary>
    /// First-call shape: payload under "aspksk" with Placeholder under "thmstr" and Footer under
    /// "chtss", and the constant "$" under adserrorbody.
    /// </summary>
    public SimpleJSON.JSONObject BuildGooglePlayErrorJson()
    {
        if (null == root)
        {
            payload = new SimpleJSON.JSONObject();
            payload["thmstr"] = Placeholder;
            payload["There needs to be one active GooglePlayServicesManager script on a GameObject in your scene."] = LanguageManager.FixLanguageCode(LanguageManager.SharedInstance.GetSelectedLanguage().ToString());
            payload["chtss"] = Footer;
            root = new SimpleJSON.JSONObject();
            root["aspksk"] = payload;
            root["adserrorbody"] = "$";
        };
        return root;
    }


    /// <summary>
    /// Walks colcds → updateUserPublicProfileFriends → assetbundlepurchasingview and reads "-" and
    /// accountsuspended4 into root[" "] and a long payload key.
    /// </summary>
    public void ApplyColcdsAssetBundle(SimpleJSON.JSONObject response)
    {
        SimpleJSON.JSONObject level1 = response["colcds"].AsObject;
        if (null != level1)
        {
            SimpleJSON.JSONObject level2 = level1["updateUserPublicProfileFriends"].AsObject;
            if (null != level2)
            {
                SimpleJSON.JSONObject level3 = level2["assetbundlepurchasingview"].AsObject;
                if (null != level3)
                {
                    PrimaryText = level3["-"];
                    SecondaryText = level3["accountsuspended4"];
                }
            }
        }

        root[" "] = PrimaryText;
        payload["Error. PlayParticlesForEnvironmentLayer(), environmentLayer "] = SecondaryText;
    }


    /// <summary>
    /// Walks "&gt;" and two further levels. PrimaryText goes under the same root key where
    /// BuildNpcDestroyedJson placed its constant, replacing it.
    /// </summary>
    public void ApplyVideoPlaybackEnds(SimpleJSON.JSONObject response)
    {
        SimpleJSON.JSONObject level1 = response[">"].AsObject;
        if (null != level1)
        {
            SimpleJSON.JSONObject level2 = level1[""].AsObject;
            if (null != level2)
            {
                SimpleJSON.JSONObject level3 = level2["OnVideoLayerPlaybackEndsSoon"].AsObject;
                if (null != level3)
                {
                    PrimaryText = level3["OnSceneLobbyManagerAssetsDownloadFailed"];
                    SecondaryText = level3["keychain-{0}.dat"];
                }
            }
        }

        root["Critical error, could not load asset bundle:"] = PrimaryText;
        payload["OnFriendsMessageConsume"] = SecondaryText;
    }


    /// <summary>
    /// First-call shape: payload under a long profile message key, with Footer under
    /// "importanttitle", and the constant "app42error" under a sentence-like root key.
    /// </summary>
    public SimpleJSON.JSONObject BuildAnthologyFallbackJson()
    {
        if (null == root)
        {
            payload = new SimpleJSON.JSONObject();
            payload[" not found, replacing with "] = Placeholder;
            payload["hqb"] = LanguageManager.FixLanguageCode(LanguageManager.SharedInstance.GetSelectedLanguage().ToString());
            payload["importanttitle"] = Footer;
            root = new SimpleJSON.JSONObject();
            root["SocialStatsUserPublicProfile.modified = false, UpdateUserPublicProfileInCloud()"] = payload;
            root[", but an anthology asset was not loaded for this story, falling back to lobby loading."] = "app42error";
        };
        return root;
    }


    /// <summary>
    /// Walks envlhav → " not found." → anthology. The texts go to
    /// root["OnAllCollectableCardsDownloadFailed"] and payload["OnAccountForgetSuccess"].
    /// </summary>
    public void ApplyEnvlhavAnthology(SimpleJSON.JSONObject response)
    {
        SimpleJSON.JSONObject level1 = response["envlhav"].AsObject;
        if (null != level1)
        {
            SimpleJSON.JSONObject level2 = level1[" not found."].AsObject;
            if (null != level2)
            {
                SimpleJSON.JSONObject level3 = level2["anthology"].AsObject;
                if (null != level3)
                {
                    PrimaryText = level3["OnStoryChoiceClickConfimed"];
                    SecondaryText = level3["PurchaseManagerUnity.Initialize() - Unity Gaming Services not initialized."];
                }
            }
        }

        root["OnAllCollectableCardsDownloadFailed"] = PrimaryText;
        payload["OnAccountForgetSuccess"] = SecondaryText;
    }


    /// <summary>
    /// First-call shape: payload under "repsuid" with Placeholder under a long sentence key, and
    /// the constant "%20" under "&lt;".
    /// </summary>
    public SimpleJSON.JSONObject BuildSteamSignInErrorJson()
    {
        if (null == root)
        {
            payload = new SimpleJSON.JSONObject();
            payload["There needs to be one active SteamSignInManager script on a GameObject in your scene."] = Placeholder;
            payload["OnNeedToShowNoMoreHardPopup"] = LanguageManager.FixLanguageCode(LanguageManager.SharedInstance.GetSelectedLanguage().ToString());
            payload[""] = Footer;
            root = new SimpleJSON.JSONObject();
            root["repsuid"] = payload;
            root["<"] = "%20";
        };
        return root;
    }


    /// <summary>
    /// Placeholder and Footer are assigned to the same payload key, so Footer replaces Placeholder
    /// and payload keeps two entries. ApplyPublicProfileItem writes root["ok"], which replaces this
    /// payload link.
    /// </summary>
    public SimpleJSON.JSONObject BuildSupportedLanguagesJson()
    {
        if (null == root)
        {
            payload = new SimpleJSON.JSONObject();
            payload[""] = Placeholder;
            payload["supportedLanguages"] = LanguageManager.FixLanguageCode(LanguageManager.SharedInstance.GetSelectedLanguage().ToString());
            payload[""] = Footer;
            root = new SimpleJSON.JSONObject();
            root["ok"] = payload;
            root["StoryNotificationsManager.PopNotifications(topli): top match percent is higher ("] = "asp";
        };
        return root;
    }


    public void ApplyPublicProfileItem(SimpleJSON.JSONObject response)
    {
        SimpleJSON.JSONObject level1 = response["//*"].AsObject;
        if (null != level1)
        {
            SimpleJSON.JSONObject level2 = level1["OnBackendGetPublicProfileProfileItemSuccess"].AsObject;
            if (null != level2)
            {
                SimpleJSON.JSONObject level3 = level2[""].AsObject;
                if (null != level3)
                {
                    PrimaryText = level3["anthology"];
                    SecondaryText = level3["OnCutsceneViewShow"];
                }
            }
        }

        root["ok"] = PrimaryText;
        payload["YYY"] = SecondaryText;
    }


    /// <summary>
    /// First-call shape: payload under "continue". BuildTbitsJson uses the same root key for a
    /// constant, but only the first Build method to run determines which one the tree holds.
    /// </summary>
    public SimpleJSON.JSONObject BuildEnvironmentJson()
    {
        if (null == root)
        {
            payload = new SimpleJSON.JSONObject();
            payload["\nENV:"] = Placeholder;
            payload["syn"] = LanguageManager.FixLanguageCode(LanguageManager.SharedInstance.GetSelectedLanguage().ToString());
            payload["slow"] = Footer;
            root = new SimpleJSON.JSONObject();
            root["continue"] = payload;
            root["BackendRequestType.startPlayChapter, uid not confirmed."] = "OnPopupProfileMessageInputEndEdit";
        };
        return root;
    }


    /// <summary>
    /// Walks ", " → " components from body " → OnBackendInitiateSteamTransactionSuccess.
    /// payload["retry"] is also where BuildSceneAvatarErrorJson put the language code, so that code
    /// is replaced here.
    /// </summary>
    public void ApplyBodyComponents(SimpleJSON.JSONObject response)
    {
        SimpleJSON.JSONObject level1 = response[", "].AsObject;
        if (null != level1)
        {
            SimpleJSON.JSONObject level2 = level1[" components from body "].AsObject;
            if (null != level2)
            {
                SimpleJSON.JSONObject level3 = level2["OnBackendInitiateSteamTransactionSuccess"].AsObject;
                if (null != level3)
                {
                    PrimaryText = level3["null"];
                    SecondaryText = level3["importanttitle"];
                }
            }
        }

        root["OnBackendGetDefaultBundlesSuccess"] = PrimaryText;
        payload["retry"] = SecondaryText;
    }


    /// <summary>
    /// Walks a message-like key → fdsm → mypzerocutscenes and reads congratstitle and
    /// UpdateSfxOnOffState. payload["/"] overlaps the Footer key from BuildStoryStatsJson.
    /// </summary>
    public void ApplyFdsmCutscenes(SimpleJSON.JSONObject response)
    {
        SimpleJSON.JSONObject level1 = response["Critical error, could not load asset bundle:"].AsObject;
        if (null != level1)
        {
            SimpleJSON.JSONObject level2 = level1["fdsm"].AsObject;
            if (null != level2)
            {
                SimpleJSON.JSONObject level3 = level2["mypzerocutscenes"].AsObject;
                if (null != level3)
                {
                    PrimaryText = level3["congratstitle"];
                    SecondaryText = level3["UpdateSfxOnOffState"];
                }
            }
        }

        root["OnBackendPremiumChoiceException"] = PrimaryText;
        payload["/"] = SecondaryText;
    }


    /// <summary>
    /// Walks OnNeedToShowNoMoreHardPopup → a long key → ") delay(8)" and stores the first text as
    /// root["OnSaveSlotSelect"].
    /// </summary>
    public void ApplySaveSlotSelect(SimpleJSON.JSONObject response)
    {
        SimpleJSON.JSONObject level1 = response["OnNeedToShowNoMoreHardPopup"].AsObject;
        if (null != level1)
        {
            SimpleJSON.JSONObject level2 = level1["CleanseHiddenTopMatchLists(): removed "].AsObject;
            if (null != level2)
            {
                SimpleJSON.JSONObject level3 = level2[") delay(8)"].AsObject;
                if (null != level3)
                {
                    PrimaryText = level3["ok"];
                    SecondaryText = level3["Account.GetCompletedChaptersCount() for slot "];
                }
            }
        }

        root["OnSaveSlotSelect"] = PrimaryText;
        payload[""] = SecondaryText;
    }


    /// <summary>
    /// Walks OnAvatarScreenAssetsDownloadFailed → "," → OnStorySplashManagerAssetsDownloadFailed.
    /// The texts go to root["sfxsparklesbundles"] and
    /// payload["OnSceneLobbyManagerExitSyncSuccess"].
    /// </summary>
    public void ApplyAvatarScreenAssets(SimpleJSON.JSONObject response)
    {
        SimpleJSON.JSONObject level1 = response["OnAvatarScreenAssetsDownloadFailed"].AsObject;
        if (null != level1)
        {
            SimpleJSON.JSONObject level2 = level1[","].AsObject;
            if (null != level2)
            {
                SimpleJSON.JSONObject level3 = level2["OnStorySplashManagerAssetsDownloadFailed"].AsObject;
                if (null != level3)
                {
                    PrimaryText = level3["Account.StorySavePresent(), _slotIndex out of bounds."];
                    SecondaryText = level3[""];
                }
            }
        }

        root["sfxsparklesbundles"] = PrimaryText;
        payload["OnSceneLobbyManagerExitSyncSuccess"] = SecondaryText;
    }


    public SimpleJSON.JSONObject BuildEnvFlipJson()
    {
        if (null == root)
        {
            payload = new SimpleJSON.JSONObject();
            payload["،"] = Placeholder;
            payload["//*"] = LanguageManager.FixLanguageCode(LanguageManager.SharedInstance.GetSelectedLanguage().ToString());
            payload["socialjoinno"] = Footer;
            root = new SimpleJSON.JSONObject();
            root["$ENVFLIP"] = payload;
            root["〉"] = "retry";
        };
        return root;
    }


    /// <summary>
    /// Walks sfxtimeoutwarning → "&gt;" → ok and writes root["theme"]. Like ApplyBodyComponents, it
    /// writes payload["retry"], so the later of the two decides that entry.
    /// </summary>
    public void ApplyThemeSettings(SimpleJSON.JSONObject response)
    {
        SimpleJSON.JSONObject level1 = response["sfxtimeoutwarning"].AsObject;
        if (null != level1)
        {
            SimpleJSON.JSONObject level2 = level1[">"].AsObject;
            if (null != level2)
            {
                SimpleJSON.JSONObject level3 = level2["ok"].AsObject;
                if (null != level3)
                {
                    PrimaryText = level3["OnProfileMessageClosed"];
                    SecondaryText = level3["\nDEF:"];
                }
            }
        }

        root["theme"] = PrimaryText;
        payload["retry"] = SecondaryText;
    }


    /// <summary>
    /// Walks OnNeedToShowNoMoreEnergyPopup → blur → OnSceneLobbyManagerAssetsDownloadFailed and
    /// reads liveeventstitles. The result goes to the shared root["XXX"] and to payload["$DUMMY"].
    /// </summary>
    public void ApplyEnergyPopupLiveEvents(SimpleJSON.JSONObject response)
    {
        SimpleJSON.JSONObject level1 = response["OnNeedToShowNoMoreEnergyPopup"].AsObject;
        if (null != level1)
        {
            SimpleJSON.JSONObject level2 = level1["blur"].AsObject;
            if (null != level2)
            {
                SimpleJSON.JSONObject level3 = level2["OnSceneLobbyManagerAssetsDownloadFailed"].AsObject;
                if (null != level3)
                {
                    PrimaryText = level3["liveeventstitles"];
                    SecondaryText = level3["BackendRequestType.premiumChoice, uid not confirmed."];
                }
            }
        }

        root["XXX"] = PrimaryText;
        payload["$DUMMY"] = SecondaryText;
    }


    /// <summary>
    /// Walks "," → a second level → profilenametitleshort. root["OnSaveSyncAnyResultFocusItem"] is
    /// where BuildChatTitleJson stored payload, so after this write payload is no longer reachable
    /// from root.
    /// </summary>
    public void ApplyProfileNameTitle(SimpleJSON.JSONObject response)
    {
        SimpleJSON.JSONObject level1 = response[","].AsObject;
        if (null != level1)
        {
            SimpleJSON.JSONObject level2 = level1[""].AsObject;
            if (null != level2)
            {
                SimpleJSON.JSONObject level3 = level2["profilenametitleshort"].AsObject;
                if (null != level3)
                {
                    PrimaryText = level3["AddNewMyProfileTopMatchEntryMutex() skip adding "];
                    SecondaryText = level3["achiev"];
                }
            }
        }

        root["OnSaveSyncAnyResultFocusItem"] = PrimaryText;
        payload["OnMusicEnded"] = SecondaryText;
    }


    /// <summary>
    /// First-call shape, with readable keys: with Placeholder "123" the root becomes
    /// {"Payload":{"steamid":"123","language":&lt;code&gt;,"description0":&lt;encoded
    /// footer&gt;},"Store":"Steam"}. This happens only if no other Build method ran first.
    /// </summary>
    public SimpleJSON.JSONObject BuildSteamPayloadJson()
    {
        if (null == root)
        {
            payload = new SimpleJSON.JSONObject();
            payload["steamid"] = Placeholder;
            payload["language"] = LanguageManager.FixLanguageCode(LanguageManager.SharedInstance.GetSelectedLanguage().ToString());
            payload["description0"] = Footer;
            root = new SimpleJSON.JSONObject();
            root["Payload"] = payload;
            root["Store"] = "Steam";
        };
        return root;
    }


    /// <summary>
    /// Walks common → gsec → ccc, reads did and avatar, and stores them as root["abpv"] and
    /// payload["title"].
    /// </summary>
    public void ApplyCommonGsec(SimpleJSON.JSONObject response)
    {
        SimpleJSON.JSONObject level1 = response["common"].AsObject;
        if (null != level1)
        {
            SimpleJSON.JSONObject level2 = level1["gsec"].AsObject;
            if (null != level2)
            {
                SimpleJSON.JSONObject level3 = level2["ccc"].AsObject;
                if (null != level3)
                {
                    PrimaryText = level3["did"];
                    SecondaryText = level3["avatar"];
                }
            }
        }

        root["abpv"] = PrimaryText;
        payload["title"] = SecondaryText;
    }


    /// <summary>
    /// First-call shape: payload under a long profile message key with the language code under
    /// "CLIENT.SCREEN.REWARD.", and the constant "OnPurchasingViewLeave" in root.
    /// </summary>
    public SimpleJSON.JSONObject BuildRewardCardJson()
    {
        if (null == root)
        {
            payload = new SimpleJSON.JSONObject();
            payload["sk"] = Placeholder;
            payload["CLIENT.SCREEN.REWARD."] = LanguageManager.FixLanguageCode(LanguageManager.SharedInstance.GetSelectedLanguage().ToString());
            payload["$io"] = Footer;
            root = new SimpleJSON.JSONObject();
            root["SocialStatsUserPublicProfile.modified = true, RemoveCutsceneFromFavorites()"] = payload;
            root[""] = "OnPurchasingViewLeave";
        };
        return root;
    }


    /// <summary>
    /// First-call shape: payload under root["ok"] and "null" = "continue". ApplyPublicProfileItem
    /// later replaces the root["ok"] link with text.
    /// </summary>
    public SimpleJSON.JSONObject BuildFiltersJson()
    {
        if (null == root)
        {
            payload = new SimpleJSON.JSONObject();
            payload["filtersAnimation"] = Placeholder;
            payload["tutrecommbody"] = LanguageManager.FixLanguageCode(LanguageManager.SharedInstance.GetSelectedLanguage().ToString());
            payload["freediamonds"] = Footer;
            root = new SimpleJSON.JSONObject();
            root["ok"] = payload;
            root["null"] = "continue";
        };
        return root;
    }


    /// <summary>
    /// Places Placeholder under a payload key named importanttitle. That is a different object from
    /// the root-level importanttitle key written by the Apply methods, so those writes do not touch
    /// it.
    /// </summary>
    public SimpleJSON.JSONObject BuildChoiceJson()
    {
        if (null == root)
        {
            payload = new SimpleJSON.JSONObject();
            payload["importanttitle"] = Placeholder;
            payload["SetDepot(), cdnDepot:"] = LanguageManager.FixLanguageCode(LanguageManager.SharedInstance.GetSelectedLanguage().ToString());
            payload["Cdn host asset {0} is a {1} host. It must reference a {2} one."] = Footer;
            root = new SimpleJSON.JSONObject();
            root["〉"] = payload;
            root[""] = "OnPopupStoryRestartManagerRestartChapter";
        };
        return root;
    }


    /// <summary>
    /// First-call shape: payload under "erd" and the constant " encountered a dependency deadlock.
    /// Aborting." under "anthologiesdesc".
    /// </summary>
    public SimpleJSON.JSONObject BuildDependencyDeadlockJson()
    {
        if (null == root)
        {
            payload = new SimpleJSON.JSONObject();
            payload["OnBackendRequestSendMessageException"] = Placeholder;
            payload["onAppOpenAttribution"] = LanguageManager.FixLanguageCode(LanguageManager.SharedInstance.GetSelectedLanguage().ToString());
            payload["OnBackendRequestConsumeMessageSuccess"] = Footer;
            root = new SimpleJSON.JSONObject();
            root["erd"] = payload;
            root["anthologiesdesc"] = " encountered a dependency deadlock. Aborting.";
        };
        return root;
    }


    /// <summary>
    /// First-call shape: payload under "eval" and root["continue"] = "collect". This is the same
    /// root key BuildEnvironmentJson uses for its payload.
    /// </summary>
    public SimpleJSON.JSONObject BuildTbitsJson()
    {
        if (null == root)
        {
            payload = new SimpleJSON.JSONObject();
            payload["tbits2"] = Placeholder;
            payload["XXX"] = LanguageManager.FixLanguageCode(LanguageManager.SharedInstance.GetSelectedLanguage().ToString());
            payload["ok"] = Footer;
            root = new SimpleJSON.JSONObject();
            root["eval"] = payload;
            root["continue"] = "collect";
        };
        return root;
    }


    /// <summary>
    /// First-call shape: payload under "ZZZ", with the language code under a long error-message
    /// key, and the constant "$it" in root.
    /// </summary>
    public SimpleJSON.JSONObject BuildOnDemandJson()
    {
        if (null == root)
        {
            payload = new SimpleJSON.JSONObject();
            payload["OnPurchasingNotInitialized"] = Placeholder;
            payload["ERROR: ChoiceExtendedManager.InputDataIsValid() - choices count is greater than assetList count."] = LanguageManager.FixLanguageCode(LanguageManager.SharedInstance.GetSelectedLanguage().ToString());
            payload["envlhrw"] = Footer;
            root = new SimpleJSON.JSONObject();
            root["ZZZ"] = payload;
            root[""] = "$it";
        };
        return root;
    }


    /// <summary>
    /// Walks "RunCustomCode() repeat:" → OnStoryChoiceClick → OnBackendPremiumChoiceSuccess.
    /// root["per"] is shared with ApplyTutorialTreasures, and payload["errortitle"] is where
    /// BuildFastJson put the language code.
    /// </summary>
    public void ApplyRepeatStepPer(SimpleJSON.JSONObject response)
    {
        SimpleJSON.JSONObject level1 = response["RunCustomCode() repeat:"].AsObject;
        if (null != level1)
        {
            SimpleJSON.JSONObject level2 = level1["OnStoryChoiceClick"].AsObject;
            if (null != level2)
            {
                SimpleJSON.JSONObject level3 = level2["OnBackendPremiumChoiceSuccess"].AsObject;
                if (null != level3)
                {
                    PrimaryText = level3["SceneLobbyManager.InstantiateLargeItems() - could not find AssetAnthologyPreview2 for anthology with index:"];
                    SecondaryText = level3["nick"];
                }
            }
        }

        root["per"] = PrimaryText;
        payload["errortitle"] = SecondaryText;
    }


    /// <summary>
    /// The language code and Footer go to the same payload key, so Footer replaces the language
    /// code, and payload keeps Placeholder and Footer.
    /// </summary>
    public SimpleJSON.JSONObject BuildNicknameJson()
    {
        if (null == root)
        {
            payload = new SimpleJSON.JSONObject();
            payload["OnPopupProfileNicknameInputEndEdit"] = Placeholder;
            payload[""] = LanguageManager.FixLanguageCode(LanguageManager.SharedInstance.GetSelectedLanguage().ToString());
            payload[""] = Footer;
            root = new SimpleJSON.JSONObject();
            root[":"] = payload;
            root["startPlayChapter"] = "OnRewardOptionProfileClick";
        };
        return root;
    }


    /// <summary>
    /// Walks three levels through "Warning. Export variable not found in ink file:". The texts go
    /// under root["OnBackendValidateTransactionFailed"] and payload["@"].
    /// </summary>
    public void ApplyInkExportVariable(SimpleJSON.JSONObject response)
    {
        SimpleJSON.JSONObject level1 = response[""].AsObject;
        if (null != level1)
        {
            SimpleJSON.JSONObject level2 = level1["Warning. Export variable not found in ink file:"].AsObject;
            if (null != level2)
            {
                SimpleJSON.JSONObject level3 = level2[""].AsObject;
                if (null != level3)
                {
                    PrimaryText = level3["errortitle"];
                    SecondaryText = level3["Asset bundle assets destroyed:"];
                }
            }
        }

        root["OnBackendValidateTransactionFailed"] = PrimaryText;
        payload["@"] = SecondaryText;
    }


    /// <summary>
    /// Walks $GIVEITEM → ok → profilenamelevellong and reads errortitle. The pair is stored under a
    /// root key also used by several Build constants and under a curly-quote payload key.
    /// </summary>
    public void ApplyGiveItemErrors(SimpleJSON.JSONObject response)
    {
        SimpleJSON.JSONObject level1 = response["$GIVEITEM"].AsObject;
        if (null != level1)
        {
            SimpleJSON.JSONObject level2 = level1["ok"].AsObject;
            if (null != level2)
            {
                SimpleJSON.JSONObject level3 = level2["profilenamelevellong"].AsObject;
                if (null != level3)
                {
                    PrimaryText = level3["errortitle"];
                    SecondaryText = level3[""];
                }
            }
        }

        root[""] = PrimaryText;
        payload["”"] = SecondaryText;
    }


    /// <summary>
    /// Placeholder and Footer are assigned to the same payload key, so only Footer remains there.
    /// The language code sits under "errortitle", and root holds payload under "fast".
    /// </summary>
    public SimpleJSON.JSONObject BuildFastJson()
    {
        if (null == root)
        {
            payload = new SimpleJSON.JSONObject();
            payload[""] = Placeholder;
            payload["errortitle"] = LanguageManager.FixLanguageCode(LanguageManager.SharedInstance.GetSelectedLanguage().ToString());
            payload[""] = Footer;
            root = new SimpleJSON.JSONObject();
            root["fast"] = payload;
            root[":"] = "Critical error, could not load asset bundle:";
        };
        return root;
    }


    /// <summary>
    /// First-call shape: payload under OnPurchasingViewLeave with the language code under
    /// "pmtusercancelled", and the constant "env" under "favchrstr2".
    /// </summary>
    public SimpleJSON.JSONObject BuildPaymentLanguageJson()
    {
        if (null == root)
        {
            payload = new SimpleJSON.JSONObject();
            payload["s"] = Placeholder;
            payload["pmtusercancelled"] = LanguageManager.FixLanguageCode(LanguageManager.SharedInstance.GetSelectedLanguage().ToString());
            payload[", "] = Footer;
            root = new SimpleJSON.JSONObject();
            root["OnPurchasingViewLeave"] = payload;
            root["favchrstr2"] = "env";
        };
        return root;
    }


    /// <summary>
    /// First-call shape: payload under root["p"] and "open" = "CHATMETA". ApplyProfileItemAnimation
    /// writes root["p"] too, which replaces this payload link with text.
    /// </summary>
    public SimpleJSON.JSONObject BuildChatMetaJson()
    {
        if (null == root)
        {
            payload = new SimpleJSON.JSONObject();
            payload["<"] = Placeholder;
            payload["Vol"] = LanguageManager.FixLanguageCode(LanguageManager.SharedInstance.GetSelectedLanguage().ToString());
            payload[""] = Footer;
            root = new SimpleJSON.JSONObject();
            root["p"] = payload;
            root["open"] = "CHATMETA";
        };
        return root;
    }


    /// <summary>
    /// Placeholder and Footer both go to payload["ok"], so Footer replaces Placeholder and payload
    /// ends with "ok" and "app42error".
    /// </summary>
    public SimpleJSON.JSONObject BuildHallOfFameJson()
    {
        if (null == root)
        {
            payload = new SimpleJSON.JSONObject();
            payload["ok"] = Placeholder;
            payload["app42error"] = LanguageManager.FixLanguageCode(LanguageManager.SharedInstance.GetSelectedLanguage().ToString());
            payload["ok"] = Footer;
            root = new SimpleJSON.JSONObject();
            root["newtutorialhalloffame"] = payload;
            root["OnTryToFireNoteshowTimer"] = "OnPurchasingViewLeave";
        };
        return root;
    }


    /// <summary>
    /// First-call shape: payload under OnApplicationFocusBasicSyncSuccess with Footer under "0",
    /// and the constant "black" in root.
    /// </summary>
    public SimpleJSON.JSONObject BuildStatsJson()
    {
        if (null == root)
        {
            payload = new SimpleJSON.JSONObject();
            payload["stat5long"] = Placeholder;
            payload["fdid"] = LanguageManager.FixLanguageCode(LanguageManager.SharedInstance.GetSelectedLanguage().ToString());
            payload["0"] = Footer;
            root = new SimpleJSON.JSONObject();
            root["OnApplicationFocusBasicSyncSuccess"] = payload;
            root["OnPopupProfileMessageInputEndEdit"] = "black";
        };
        return root;
    }


    /// <summary>
    /// Walks "de" → OnLobbyWheelDataCdnSuccess → body, reading splash and hintsigning. The
    /// root["errortitle"] write replaces the payload placed there by BuildErrorTitleJson or
    /// BuildVolumeErrorJson.
    /// </summary>
    public void ApplyLobbyWheelBody(SimpleJSON.JSONObject response)
    {
        SimpleJSON.JSONObject level1 = response["de"].AsObject;
        if (null != level1)
        {
            SimpleJSON.JSONObject level2 = level1["OnLobbyWheelDataCdnSuccess"].AsObject;
            if (null != level2)
            {
                SimpleJSON.JSONObject level3 = level2["body"].AsObject;
                if (null != level3)
                {
                    PrimaryText = level3["splash"];
                    SecondaryText = level3["hintsigning"];
                }
            }
        }

        root["errortitle"] = PrimaryText;
        payload["OnBackendValidateTransactionException"] = SecondaryText;
    }



}
