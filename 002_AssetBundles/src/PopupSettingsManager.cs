/*
 * Drives a settings popup. Show chooses which blocks are visible and then activates the object,
 * and OnEnable resets the per-opening flags and redraws every section from Account.Current,
 * PlayerPrefs and device or feature checks. Each toggle handler writes the new value, clears a
 * guard flag so that repeated clicks are ignored, and schedules a refresh by name 0.1 seconds
 * later; the refresh redraws the on and off objects and in most cases sets the guard again.
 * Handlers also record what kind of change happened, and Hide turns the first recorded kind into a
 * follow-up event sent after the close event. The tools popup, sign-in and sign-out buttons, links
 * and profile actions hand off to other managers.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using App42;
using App42.Common;
using App42.Net;
using App42.Util;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PopupSettingsManager : MonoBehaviour
{
	/// <summary>
	/// Event names sent through EventDispatcher. Hide always sends onSettingsPopupClose and then at
	/// most one of the four follow-up names. The post-effect and social handlers send the two
	/// change names at the moment of the click.
	/// </summary>
	public const string onSettingsPopupClose                        = "OnSettingsPopupClose";
	public const string onSettingsPopupCloseAndNeedToRestartGame    = "OnSettingsPopupCloseAndNeedToRestartGame";   // restarts the game
	public const string onSettingsPopupCloseAndNeedToRestartGame2   = "OnSettingsPopupCloseAndNeedToRestartGame2";
	public const string onSettingsPopupCloseAndNeedToShowPostEnableNotif   = "OnSettingsPopupCloseAndNeedToShowPostEnableNotif";
	public const string onSettingsPopupCloseAndNeedToShowGameModeNotif     = "OnSettingsPopupCloseAndNeedToShowGameModeNotif";
    public const string onPostEffectSettingsChanged         = "OnPostEffectSettingsChanged";
    public const string oSocialModeChanged                  = "OnSocialModeChanged";

    /// <summary>
    /// Read only by OnToolsClick. When it is greater than zero, an INK line with this value is
    /// added to the tools text; at zero or below the line is left out.
    /// </summary>
    public static int           inkRevision                 = 0;
    /// <summary>
    /// Put into the DEP line of the tools text, ahead of the scene load state and joined to it with
    /// a dash.
    /// </summary>
    public static string        cdnDepot                    = "0";

    /// <summary>
    /// When true, OnNextLanguageClick steps with NextLanguageForCurrentChapter instead of
    /// NextLanguage.
    /// </summary>
    public static bool          excludeCurrentChapterMissingLanguages = false;

    public                  TextMeshProUGUI     languageName;
    public                  TextMeshProUGUI     themeName;
    public                  TextMeshProUGUI     themeWelcomeName;
    public                  TextMeshProUGUI     versionAndCopyright;
    public                  VerticalLayoutGroup verticalLayoutGroup;
    public                  GameObject          fandomBlock;
    public                  GameObject          themeBlock;
    public                  GameObject          themeWelcomeBlock;
    public                  GameObject          legalBlock;
    public                  GameObject          signBlock;
    public                  GameObject          facebookSignInBlock;
    public                  GameObject          facebookSignOutBlock;
    public                  GameObject          googleSignInBlock;
    public                  GameObject          googleSignOutBlock;
    public                  GameObject          appleSignInBlock;
    public                  GameObject          appleSignOutBlock;
    public                  GameObject          steamSignInBlock;
    public                  GameObject          steamSignOutBlock;
    public                  GameObject          userpassSignInBlock;
    public                  GameObject          userpassSignOutBlock;
    public                  GameObject          notificationsBlock;
    public                  GameObject          notificationsOn;
    public                  GameObject          notificationsOff;
    public                  GameObject          socialBlock;
    public                  GameObject          socialOn;
    public                  GameObject          socialOff;
    public                  GameObject          gameModeBlock;
    public                  GameObject          gameModeOn;
    public                  GameObject          gameModeOff;
    public                  GameObject          languageBlock;
    public                  GameObject          soundBlock;
    public                  GameObject          soundBlockNotAvailable;
    public                  GameObject          soundOn;
    public                  GameObject          soundOff;
    public                  GameObject          sfxBlock;
    public                  GameObject          sfxOn;
    public                  GameObject          sfxOff;
    public                  GameObject          fpsBlock;
    public                  GameObject          fpsOn;
    public                  GameObject          fpsOff;
    public                  GameObject          postBlock;
    public                  GameObject          postOn;
    public                  GameObject          postOff;
    public                  GameObject          fandomVkontakte;

    /// <summary>
    /// Records which changes were made while the popup was open. Hide checks them in the order
    /// language, game mode, sound, fps, post and sends the event for the first one that is true.
    /// OnEnable clears them all, so they only cover one opening.
    /// </summary>
    private             bool                        isLanguageUpdate            = false;
    private             bool                        isNeedToRestartGame         = false;
    private             bool                        isGameModeUpdate            = false;
    private             bool                        isNeedToRestartGameUnity    = false;
    private             bool                        isPostUpdate                = false;

    /// <summary>
    /// Click guards. A handler returns at once while its guard is false, then sets it false itself,
    /// and the matching refresh sets it true again. So a second click within the 0.1 second delay
    /// does nothing. Some refreshes return early before that reset, and the guard then stays false
    /// until the next OnEnable.
    /// </summary>
    private             bool                            _canUpdateNotif             = true;
    private             bool                            _canUpdateSocial            = true;
    private             bool                            _canUpdateGameMode          = true;
    private             bool                            _canUpdateFPS               = true;
    private             bool                            _canUpdateSFXVol            = true;
    private             bool                            _canUpdateSoundVol          = true;
    /// <summary>
    /// Copied from Show's arguments before the object is activated, so the OnEnable refresh of the
    /// post and social blocks already sees them.
    /// </summary>
    private             bool                            _showPostOption             = true;
    private             bool                            _hideSocialOption           = true;
    /// <summary>
    /// Read by OnEnable to decide whether languageBlock is shown. OnToolsClick sets it true.
    /// </summary>
    private             bool                            _forceShowToolsButton       = true;
    private             bool                            _canUpdatePost              = true;
    
    /// <summary>
    /// Active states of the sound, sound-unavailable, post and sfx blocks, captured when game mode
    /// is switched on so that switching it off can reactivate only the blocks that were visible
    /// before.
    /// </summary>
    private             bool                            savedSoundBlockState;
    private             bool                            savedSoundBlockNotAvailableState;
    private             bool                            savedPostState;
    private             bool                            savedSFXState;
    
    /// <summary>
    /// When true, the sound and sfx refreshes hide their blocks whatever DisplayQualityManager
    /// reports.
    /// </summary>
    public              static bool                     forceHideSoundOption        = false;

    public              static string                   ConfigFragment01            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment02            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment03            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment04            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment05            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment06            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment07            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment08            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment09            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment10            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment11            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment12            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment13            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment14            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment15            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment16            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment17            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment18            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment19            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment20            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment21            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment22            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment23            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment24            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment25            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment26            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment27            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment28            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment29            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment30            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment31            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment32            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment33            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment34            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment35            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment36            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment37            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment38            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment39            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment40            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment41            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment42            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment43            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment44            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment45            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment46            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment47            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment48            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment49            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment50            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment51            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment52            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment53            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment54            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment55            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment56            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment57            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment58            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment59            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment60            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment61            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment62            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment63            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment64            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment65            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment66            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment67            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment68            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment69            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment70            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment71            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment72            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment73            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment74            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment75            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment76            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment77            = "KEY_FRAGMENT_PLACEHOLDER";
    public              static string                   ConfigFragment78            = "KEY_FRAGMENT_PLACEHOLDER";

    /// <summary>
    /// Takes effect only when gameObject.SetActive(true) at the end actually triggers OnEnable.
    /// Both layouts hide soundBlockNotAvailable here. The sound refresh in OnEnable turns it back
    /// on only if soundBlock is still active and the device is not in legacy mode.
    /// </summary>
    public              void                Show(bool showAccountBlocks, bool showPostOption, bool hideSocialOption)
    {
        // With account blocks, the theme, legal, sign-in and fandom blocks are shown and both
        // sound blocks are hidden. Without them, it is the other way round, with soundBlock shown.
        if(showAccountBlocks)
        {
            themeBlock.SetActive(true);
            themeWelcomeBlock.SetActive(true);
            legalBlock.SetActive(true);
            signBlock.SetActive(true);
            fandomBlock.SetActive(true);
            soundBlock.SetActive(false);
            soundBlockNotAvailable.SetActive(false);
            // The account layout gets 50 units of bottom padding and the short layout 15.
            verticalLayoutGroup.padding.bottom = 50;
        }
        else
        {
            themeBlock.SetActive(false);
            themeWelcomeBlock.SetActive(false);
            legalBlock.SetActive(false);
            signBlock.SetActive(false);
            fandomBlock.SetActive(false);
            soundBlock.SetActive(true);
            soundBlockNotAvailable.SetActive(false);
            verticalLayoutGroup.padding.bottom = 15;
        }

        fandomVkontakte.SetActive(true);

        // Stored before activation because OnEnable calls _PostUpdateLogic and
        // _OnSocialOnClickLogic, and both read these fields.
        _showPostOption     = showPostOption;
        _hideSocialOption   = hideSocialOption;

        // Activation runs OnEnable, which resets the flags and redraws every section using the
        // blocks and fields set above. Calling this before those assignments would redraw with the
        // old values.
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Sends the close event first and then at most one follow-up event, so a listener can tell a
    /// plain close from one that needs further action. The object is deactivated last.
    /// </summary>
    public              void                Hide()
    {
        EventDispatcher.Instance.Dispatch(onSettingsPopupClose, 0f);
        
        // The else-if chain sets a priority. For example, if the language and fps were both
        // changed, only the restart event for the language is sent.
        if(isLanguageUpdate)
        {
            // After a language change, the queues, pending list and story counters are cleared,
            // the share slot is set to -1 and balance entries are cleared, all before the restart
            // event is sent.
            Account.Current.ClearAnthologyQueues();
            Account.Current.ClearPendingList();
            Account.Current.ResetStoryCounters();
            Account.Current.ActiveShareSlot = -1;

            JsonRecordLoader.ClearBalanceEntries();
            
            EventDispatcher.Instance.Dispatch(onSettingsPopupCloseAndNeedToRestartGame, 0f);
        }

        else if(isGameModeUpdate)
        {
            EventDispatcher.Instance.Dispatch(onSettingsPopupCloseAndNeedToShowGameModeNotif, 0f);
        }

        else if(isNeedToRestartGameUnity)
        {
            EventDispatcher.Instance.Dispatch(onSettingsPopupCloseAndNeedToRestartGame2, 0f);
        }

        else if(isNeedToRestartGame)
        {
            EventDispatcher.Instance.Dispatch(onSettingsPopupCloseAndNeedToRestartGame2, 0f);
        }
        
        else if(isPostUpdate)
        {
            // isPostUpdate is true only after the last post click set the value to 1, because
            // OnPostOnClick sets it back to false.
            EventDispatcher.Instance.Dispatch(onSettingsPopupCloseAndNeedToShowPostEnableNotif, 0f);
        }

        gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Closes the settings popup through Hide, so any pending follow-up event is sent, and then
    /// opens a tools popup that shows a diagnostic text and a set of action buttons.
    /// </summary>
    public              void                OnToolsClick()
    {
        _forceShowToolsButton = true;
        
        Hide();
        
        // errString gains a FIREBASE error marker only when the analytics manager reports that it
        // is not initialized. It is added at the end of the ENV line.
        string toolString = "";
        string errString = "";

        if(!FirebaseAnalyticsManager.Instance.IsInitialized())
        {
            errString += "\nERR:";
            errString += "FIREBASE";
        }

        versionAndCopyright.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("copyright") + " (v." + AppManager.Instance.environmentSettings.appVersion + ")");        
        
        // Stays ERR when safe area is not supported. Otherwise it becomes HD if the height check
        // passes and SD if it does not.
        string grString = "ERR";
        if(DeviceTierUtility.IsSafeAreaSupported())
        {
            if(DisplayQualityManager.IsHeightAbove1200())
            {
                grString = "HD";
            }
            else
            {
                grString = "SD";
            }
        }

        // The two branches build the same lines, except that the INK line is added only when
        // inkRevision is positive. Each field is written as a tag and a value on its own line, and
        // the account email is masked by MaskIdentifier.
        if(inkRevision > 0)
        {
            toolString  = "VER:" + AppManager.Instance.environmentSettings.appVersion + 
                        "\nUID:" + Account.Current.MaskIdentifier( Account.Current.Email ) + 
                        "\nINK:" + inkRevision.ToString() + 
                        "\nDEF:" + DisplayQualityManager.GetHdOrSdLabel() + "-" + DisplayQualityManager.GetEtcKey() + "-" + DeviceTierUtility.GetPrimaryDeviceTier().ToString() + "-" + Account.Current.CurrentUser.ToString() + 
                        "\nVID:" + grString + 
                        "\nDEP:" + cdnDepot + "-" + AssetBundles.SceneLoadOperation.State.ToString() + 
                        "\nENV:" + AppManager.Instance.environmentSettings.appEnvironment.ToString() + ", " + App42Manager.GetOsName().ToString() + errString;
        }
        else
        {
            toolString  = "VER:" + AppManager.Instance.environmentSettings.appVersion + 
                        "\nUID:" + Account.Current.MaskIdentifier( Account.Current.Email ) +                        
                        "\nDEF:" + DisplayQualityManager.GetHdOrSdLabel() + "-" + DisplayQualityManager.GetEtcKey() + "-" + DeviceTierUtility.GetPrimaryDeviceTier().ToString() + "-" + Account.Current.CurrentUser.ToString() + 
                        "\nVID:" + grString + 
                        "\nDEP:" + cdnDepot + "-" + AssetBundles.SceneLoadOperation.State.ToString() +
                        "\nENV:" + AppManager.Instance.environmentSettings.appEnvironment.ToString() + ", " + App42Manager.GetOsName().ToString() + errString;
        }

        // Two conditions choose one of four popups. The promo code button is added when IsEpcbSet
        // is true or the selected language is ru. The delete profile button is added when
        // CurrentLocale is not empty. The copy and clean cache buttons are always present.
        if(GameBalanceConfig.Instance.IsEpcbSet() || LanguageManager.SharedInstance.GetSelectedLanguage() == Language.ru)
        {
            // Both conditions true gives four buttons: copy, promo code, clean cache and delete
            // profile. The trailing empty delegate does nothing.
            if(Account.Current.CurrentLocale.Length > 0) {
                CommonUserInterface.Instance.ShowGenericPopupWithFourButtonsInsideBlack(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("abouttitle"),
                                                                toolString,
                                                                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("copyuidbtn"),
                                                                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("promocodebtn"),
                                                                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("cleancache"),
                                                                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("deleteprofilebtn"),
                                                                delegate () {
                                                                    OnCopyProfileUidClick();
                                                                },
                                                                delegate () {
                                                                    OnPromoCodeClick();
                                                                },
                                                                delegate () {
                                                                    OnCleanCacheClick();
                                                                },
                                                                delegate () {
                                                                    OnDeleteProfileClick();
                                                                },
                                                                delegate () {
                                                                    
                                                                },
                                                                ViewId.popupTools,
                                                                0.5f);
            }
            else
            {
                // No locale, but the promo condition holds: three buttons, which are copy, promo
                // code and clean cache.
                CommonUserInterface.Instance.ShowGenericPopupWithThreeButtonsInside(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("abouttitle"),
                                                                toolString,
                                                                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("copyuidbtn"),
                                                                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("promocodebtn"),
                                                                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("cleancache"),
                                                                delegate () {
                                                                    OnCopyProfileUidClick();
                                                                },
                                                                delegate () {
                                                                    OnPromoCodeClick();
                                                                },
                                                                delegate () {
                                                                    OnCleanCacheClick();
                                                                },
                                                                delegate () {
                                                                    
                                                                },
                                                                ViewId.popupTools,
                                                                0.5f);
            }
        }
        else
        {
            // The promo condition fails but a locale is set: three buttons, which are copy, clean
            // cache and delete profile.
            if(Account.Current.CurrentLocale.Length > 0)
            {
                CommonUserInterface.Instance.ShowGenericPopupWithThreeButtonsInsideBlack(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("abouttitle"),
                                                                toolString,
                                                                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("copyuidbtn"),
                                                                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("cleancache"),
                                                                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("deleteprofilebtn"),
                                                                delegate () {
                                                                    OnCopyProfileUidClick();
                                                                },
                                                                delegate () {
                                                                    OnCleanCacheClick();
                                                                },
                                                                delegate () {
                                                                    OnDeleteProfileClick();
                                                                },
                                                                delegate () {
                                                                    
                                                                },
                                                                ViewId.popupTools,
                                                                0.5f);
            }
            else
            {
                // Neither condition holds: only copy and clean cache, shown through the two-button
                // popup with the extra trailing argument 28.
                CommonUserInterface.Instance.ShowGenericPopupWithTwoButtonsAndCloseOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("abouttitle"),
                                                                toolString,
                                                                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("copyuidbtn"),
                                                                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("cleancache"),
                                                                delegate () {
                                                                    OnCopyProfileUidClick();
                                                                },
                                                                delegate () {
                                                                    OnCleanCacheClick();
                                                                },
                                                                delegate () {
                                                                    
                                                                },
                                                                ViewId.popupTools,
                                                                0.5f,
                                                                28);
            }
        }
    }

    /// <summary>
    /// Passes the unmasked account email to StorageFacade.SetValue. The tools text shows only the
    /// masked form.
    /// </summary>
    private             void                OnCopyProfileUidClick()
    {
        StorageFacade.SetValue(Account.Current.Email);
    }

    /// <summary>
    /// Opens the URL stored in GameConfig2.PaddingBlockA.
    /// </summary>
    public              void                OnTermsClick()
    {        
        Application.OpenURL( GameConfig2.PaddingBlockA );
    }

    /// <summary>
    /// Opens the privacy link stored on the lobby data asset.
    /// </summary>
    public              void                OnPrivacyClick()
    {
        Application.OpenURL( AssetsManager.Instance.lobbyDataAsset.privacyLink );
    }

    /// <summary>
    /// Only deactivates the object instead of calling Hide, so no close or follow-up events are
    /// sent. The settings view id is passed to the sign-in logic as a byte.
    /// </summary>
    public              void                OnFacebookSignInClick()
    {
        gameObject.SetActive(false);
        AccountSignInManager.Instance.StartSignInLogic(LoginProvider.facebook, SyncMode.user, LoginProvider.none, (byte)ViewId.popupSettings);
    }

    /// <summary>
    /// Logs out right away, and the coroutine then updates the buttons and the stored account
    /// index.
    /// </summary>
    public              void                OnFacebookSignOutClick()
    {
        FacebookManager.Instance.LogOut();
        StartCoroutine(OnFacebookSignOutClickLogic());
    }

    /// <summary>
    /// Swaps the buttons at once for immediate feedback, then waits 0.5 seconds of scaled time
    /// before resetting ChapterIndex and redrawing the header. Unity stops coroutines when their
    /// GameObject is deactivated, so closing the popup during the wait skips the reset.
    /// </summary>
    private             IEnumerator         OnFacebookSignOutClickLogic()
    {
        facebookSignInBlock.SetActive(true);
        facebookSignOutBlock.SetActive(false);

        yield return new WaitForSeconds(0.5f);

        // ChapterIndex 0 matches none of the provider values in UpdateHeader, so every sign-in
        // button that is available is shown again.
        Account.Current.ChapterIndex = 0;
        
        UpdateHeader();
    }
    
    public              void                OnGoogleSignInClick()
    {
        gameObject.SetActive(false);
        // Same flow as the other providers: the popup is deactivated without events and the
        // sign-in logic is started for google.
        AccountSignInManager.Instance.StartSignInLogic(LoginProvider.google, SyncMode.user, LoginProvider.none, (byte)ViewId.popupSettings);
    }

    public              void                OnGoogleSignOutClick()
    {
        // Same sequence as the Facebook sign-out, using the Google Play Services manager.
        GooglePlayServicesManager.Instance.LogOut();
        StartCoroutine(OnGoogleSignOutClickLogic());
    }

    private             IEnumerator         OnGoogleSignOutClickLogic()
    {
        googleSignInBlock.SetActive(true);
        googleSignOutBlock.SetActive(false);

        yield return new WaitForSeconds(0.5f);

        Account.Current.ChapterIndex = 0;
        
        UpdateHeader();
    }

    public              void                OnAppleSignInClick()
    {
        gameObject.SetActive(false);
        // Same flow as the other providers, with LoginProvider.apple.
        AccountSignInManager.Instance.StartSignInLogic(LoginProvider.apple, SyncMode.user, LoginProvider.none, (byte)ViewId.popupSettings);
    }

    public              void                OnAppleSignOutClick()
    {
        // Same sequence as the Facebook sign-out, using the Apple sign-in manager.
        AppleSignInManager.Instance.LogOut();
        StartCoroutine(OnAppleSignOutClickLogic());
    }
    
    private             IEnumerator         OnAppleSignOutClickLogic()
    {
        appleSignInBlock.SetActive(true);
        appleSignOutBlock.SetActive(false);

        yield return new WaitForSeconds(0.5f);

        Account.Current.ChapterIndex = 0;
        
        UpdateHeader();
    }
    
    public              void                OnSteamSignInClick()
    {
        gameObject.SetActive(false);
        // Same flow as the other providers, with LoginProvider.steam.
        AccountSignInManager.Instance.StartSignInLogic(LoginProvider.steam, SyncMode.user, LoginProvider.none, (byte)ViewId.popupSettings);
    }

    public              void                OnSteamSignOutClick()
    {
        // Same sequence as the Facebook sign-out, using the Steam sign-in manager.
        SteamSignInManager.Instance.LogOut();
        StartCoroutine(OnSteamSignOutClickLogic());
    }
    
    private             IEnumerator         OnSteamSignOutClickLogic()
    {
        steamSignInBlock.SetActive(true);
        steamSignOutBlock.SetActive(false);

        yield return new WaitForSeconds(0.5f);

        Account.Current.ChapterIndex = 0;
        
        UpdateHeader();
    }

    public              void                OnUserpassSignInClick()
    {
        gameObject.SetActive(false);
        // The user and password path starts sign-in with LoginProvider.token.
        AccountSignInManager.Instance.StartSignInLogic(LoginProvider.token, SyncMode.user, LoginProvider.none, (byte)ViewId.popupSettings);
    }
    
    public              void                OnUserpassSignOutClick()
    {
        // Same sequence as the Facebook sign-out, using the user and password manager.
        UserpassSignInManager.Instance.LogOut();
        StartCoroutine(OnUserpassSignOutClickLogic());
    }

    private             IEnumerator         OnUserpassSignOutClickLogic()
    {
        userpassSignInBlock.SetActive(true);
        userpassSignOutBlock.SetActive(false);

        yield return new WaitForSeconds(0.5f);

        Account.Current.ChapterIndex = 0;
        
        UpdateHeader();
    }
    
    /// <summary>
    /// Asks for confirmation first. Only the continue button acts, by restarting the app through
    /// AppManager with both flags true. Cancel and the third callback do nothing.
    /// </summary>
    private             void                OnCleanCacheClick()
    {
        CommonUserInterface.Instance.ShowGenericPopupWithTwoButtonsAndCloseOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("areyousure"),
                                                                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("cleancachedesc"),
                                                                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("continue"),
                                                                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("cancel"),
                                                                delegate () {                                                                  
                                                                    AppManager.Instance.RestartApp(true, true);
                                                                },
                                                                delegate () {
                                                                    
                                                                },
                                                                delegate () {
                                                                    
                                                                },
                                                                ViewId.popupTools,
                                                                0.5f,
                                                                28);
    }
    
    /// <summary>
    /// Opens the promo code popup from the shared interface.
    /// </summary>
    private             void                OnPromoCodeClick()
    {
        CommonUserInterface.Instance.ShowPopupPromoCodes();
    }
    
    /// <summary>
    /// Asks for confirmation first. Only the yes button goes on to the request, and no does
    /// nothing.
    /// </summary>
    private             void                OnDeleteProfileClick()
    {
        CommonUserInterface.Instance.ShowGenericPopupWithTwoButtons(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"),
                                                                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("deleteprofilebody"),
                                                                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("yes"),
                                                                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("no"),
                                                                delegate () {
                                                                    OnDeleteProfileClickLogic();
                                                                },
                                                                delegate () {
                                                                    
                                                                },
                                                                ViewId.popupTools,
                                                                0.5f,
                                                                28);
    }
    
    /// <summary>
    /// Shows the connecting animation for the settings view before sending the request, then asks
    /// the backend operations manager to forget the account. The outcome comes back under the two
    /// callback names given as strings.
    /// </summary>
    private             void                OnDeleteProfileClickLogic()
    {
        CommonUserInterface.Instance.ShowConnectingAnimation((byte)ViewId.popupSettings);
        
        BackendOperationsManager.Instance.RequestForgetAccount("OnAccountForgetSuccess", "OnAccountForgetException");
    }
    
    /// <summary>
    /// Switches the account to the lite variant once per opening: the guard is never reset by a
    /// refresh, only by OnEnable. It hides the sound, sound-unavailable, post and sfx blocks after
    /// saving their active states.
    /// </summary>
    public              void                OnGameModeOnClick()
    {
        if(!_canUpdateGameMode) {
            return;
        }

        isGameModeUpdate = true;
        _canUpdateGameMode = false;
        // The variant is changed right away. The game mode follow-up event is sent only when the
        // popup is closed through Hide.
        Account.Current.SetCurrentUser(BuildVariant.lite);

        // The analytics event is logged only when IsEgssSet is true or completion flag 16 is set
        // on the account.
        if(GameBalanceConfig.Instance.IsEgssSet() || Account.Current.IsCompletedFlagSet(16))
        {
            FirebaseAnalyticsManager.Instance.LogEvent(true, FeatureEvent.gmSelect.ToString(), DiagnosticEvent.gmLite.ToString(), AnalyticsEvent.gmLocSett.ToString(), false, false);
        }

        // Each active state is captured before its block is hidden. Reading it afterwards would
        // always give false, and OnGameModeOffClick would then have nothing to restore.
        savedSoundBlockState = soundBlock.activeSelf;
        soundBlock.SetActive(false);

        savedSoundBlockNotAvailableState = soundBlockNotAvailable.activeSelf;
        soundBlockNotAvailable.SetActive(false);

        savedPostState = postBlock.activeSelf;
        postBlock.SetActive(false);

        savedSFXState = sfxBlock.activeSelf;
        sfxBlock.SetActive(false);

        // Invoke finds the method by its name string, so renaming _OnGameModeOnClickLogic breaks
        // this call without any compile error.
        Invoke("_OnGameModeOnClickLogic", 0.1f);
    }
    
    /// <summary>
    /// Switches to the full variant and reactivates only the blocks whose saved state is true. If
    /// game mode was not switched on during this opening, the saved flags are still false from
    /// OnEnable and nothing is reactivated.
    /// </summary>
    public              void                OnGameModeOffClick()
    {
        if(!_canUpdateGameMode) {
            return;
        }

        isGameModeUpdate = true;
        _canUpdateGameMode = false;
        Account.Current.SetCurrentUser(BuildVariant.full);

        if(GameBalanceConfig.Instance.IsEgssSet() || Account.Current.IsCompletedFlagSet(16))
        {
            FirebaseAnalyticsManager.Instance.LogEvent(true, FeatureEvent.gmSelect.ToString(), DiagnosticEvent.gmFull.ToString(), AnalyticsEvent.gmLocSett.ToString(), false, false);
        }

        if(savedSoundBlockState)
        {
            soundBlock.SetActive(true);
        }

        if(savedSoundBlockNotAvailableState)
        {
            soundBlockNotAvailable.SetActive(true);
        }

        if(savedPostState)
        {
            postBlock.SetActive(true);
        }

        if(savedSFXState)
        {
            sfxBlock.SetActive(true);
        }

        // The saved states are cleared after the restore, so a later restore cannot bring back a
        // stale state.
        savedSoundBlockState = false;
        savedSoundBlockNotAvailableState = false;
        savedSFXState = false;
        savedPostState = false;

        Invoke("_OnGameModeOnClickLogic", 0.1f);
    }

    /// <summary>
    /// Shared by both game mode handlers and by OnEnable, and it only hides gameModeBlock. As a
    /// result the block is hidden every time the popup is opened.
    /// </summary>
    private             void                _OnGameModeOnClickLogic()
    {
        gameModeBlock.SetActive(false);  
    }
    
    /// <summary>
    /// The on handler writes 0 and the off handler writes 1. The refresh shows notificationsOn only
    /// when the value is 1, so a click on either one flips what is shown.
    /// </summary>
    public              void                OnNotificationsOnClick()
    {
        if(!_canUpdateNotif) {
            return;
        }
        
        _canUpdateNotif = false;

        Account.Current.Notifications = 0;        

        // Both notification handlers schedule this same refresh method by name.
        Invoke("_OnNotificationsOnClickLogic", 0.1f);
    }
    
    /// <summary>
    /// Sets the guard before any branch, so notification clicks are never locked out, even when the
    /// block ends up hidden.
    /// </summary>
    private             void                _OnNotificationsOnClickLogic()
    {
        _canUpdateNotif = true;

        // The whole notifications block is hidden unless NotificationScheduler reports maintenance
        // mode.
        if(!NotificationScheduler.IsMaintenanceMode())
        {
            notificationsBlock.SetActive(false);
            
            return;
        }

        notificationsBlock.SetActive(true);
        if(Account.Current.Notifications == 1)
        {            
            notificationsOn.SetActive(true);
            notificationsOff.SetActive(false);
        }
        else
        {            
            notificationsOn.SetActive(false);
            notificationsOff.SetActive(true);
        }
    }
    
    public              void                OnNotificationsOffClick()
    {
        if(!_canUpdateNotif) {
            return;
        }
        
        _canUpdateNotif = false;

        Account.Current.Notifications = 1;
        
        Invoke("_OnNotificationsOnClickLogic", 0.1f);
    }

    /// <summary>
    /// On the first use, completion flag 19 is set and a tutorial popup is shown. Its continue
    /// button calls this method again, and that second call skips the tutorial because the flag is
    /// now set.
    /// </summary>
    public              void                OnSocialOnClick()
    {
        if(!Account.Current.IsCompletedFlagSet(19))
        {
            Account.Current.SetFlagBit(19);
            
            CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("energyhinttitle"),
                                                                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialmodetutmsg"),
                                                                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("continue"),
                                                                delegate () {
                                                                    OnSocialOnClick();
                                                                },
                                                                ViewId.popupTools,
                                                                0f,
                                                                28);

            return;
        }

        // The guard is checked after the tutorial branch, so the tutorial can appear even while a
        // refresh is pending.
        if(!_canUpdateSocial) {
            return;
        }

        _canUpdateSocial = false;

        // The on handler writes LoadVersion 0 and sends -1 to the social events counter. The off
        // handler writes 1 and sends -2.
        Account.Current.LoadVersion = 0;

        EventDispatcher.Instance.DispatchIntValue("OnUpdateSocialEventsCounter", -1);
        
        Invoke("_OnSocialOnClickLogic", 0.1f);
        
        // The mode-changed event is sent at once, before the 0.1 second refresh has redrawn the
        // toggle.
        EventDispatcher.Instance.Dispatch(oSocialModeChanged, 0f);
    }

    public              void                OnSocialOffClick()
    {
        if(!_canUpdateSocial) {
            return;
        }

        _canUpdateSocial = false;

        // The mirror of the on handler, with LoadVersion 1 and counter value -2.
        Account.Current.LoadVersion = 1;

        EventDispatcher.Instance.DispatchIntValue("OnUpdateSocialEventsCounter", -2);
        
        Invoke("_OnSocialOnClickLogic", 0.1f);
        
        EventDispatcher.Instance.Dispatch(oSocialModeChanged, 0f);
    }
    
    /// <summary>
    /// The block is hidden when IsFdsmSet is true or Show asked to hide social. In that case the
    /// method returns before setting the guard, so after a click the social guard stays false until
    /// the next OnEnable.
    /// </summary>
    private             void                _OnSocialOnClickLogic()
    {
        if(GameBalanceConfig.Instance.IsFdsmSet() || _hideSocialOption)
        {
            socialBlock.SetActive(false);
            return;
        }

        _canUpdateSocial = true;

        socialBlock.SetActive(true);
        // socialOn is shown when LoadVersion is 1 and socialOff for any other value, including 0.
        if(Account.Current.LoadVersion == 1)
        {
            socialOn.SetActive(true);
            socialOff.SetActive(false);
        }
        else
        {
            socialOn.SetActive(false);
            socialOff.SetActive(true);
        }
    }
    
    /// <summary>
    /// The on handler sets the sound volume to 0.0 and clears isNeedToRestartGameUnity. The off
    /// handler sets it to 1.0 and sets that flag, so only the second one makes Hide send the
    /// restart event.
    /// </summary>
    public              void                OnSoundOnClick()
    {
        if(!_canUpdateSoundVol) {
            return;
        }
        
        _canUpdateSoundVol = false;
        
        isNeedToRestartGameUnity = false;

        AudioManager.Instance.SetSoundVol(0.0f);
        
        // Both sound handlers share this refresh, and it also redraws the sfx section.
        Invoke("_OnSoundVolUpdateLogic", 0.1f);
    }
    
    public              void                OnSoundOffClick()
    {
        if(!_canUpdateSoundVol) {
            return;
        }
        
        isNeedToRestartGameUnity = true;
        _canUpdateSoundVol = false;
        
        AudioManager.Instance.SetSoundVol(1.0f);
        
        Invoke("_OnSoundVolUpdateLogic", 0.1f);
    }
    
    /// <summary>
    /// If the sound option is unavailable or forced hidden, soundBlock is swapped for the
    /// not-available block, except in legacy mode where both end up hidden. The guard is not reset
    /// on that path.
    /// </summary>
    private             void                _OnSoundVolUpdateLogic()
    {
        if(!DisplayQualityManager.IsEnabledByDefaultA() || forceHideSoundOption)
        {            
            // Checked before soundBlock is hidden below, so the not-available block appears only
            // when the sound block was visible. In the layout with account blocks, both stay
            // hidden.
            if(soundBlock.activeSelf)
            {
                soundBlockNotAvailable.SetActive(true);
            }

            if(DeviceTierUtility.IsLegacyMode())
            {
                soundBlockNotAvailable.SetActive(false);
            }

            soundBlock.SetActive(false);
            // The sfx refresh runs on both paths because it reads soundBlock and soundOn, which
            // may have changed just above.
            _OnSfxVolUpdateLogic();

            return;
        }

        _canUpdateSoundVol = true;

        // The display follows Account.Current.PlaybackSpeed, not the value just passed to
        // AudioManager. For example, 1.0 is above 0.1 and shows soundOn, while 0.0 shows soundOff.
        if(Account.Current.PlaybackSpeed > 0.1f)
        {
            soundOn.SetActive(true);
            soundOff.SetActive(false);
        }
        else
        {
            soundOn.SetActive(false);
            soundOff.SetActive(true);
        }

        _OnSfxVolUpdateLogic();
    }
    
    /// <summary>
    /// The on handler writes 0.0 through SetScrollOffset and the off handler writes 1.0. The
    /// refresh reads ScrollOffset back to choose which toggle to show.
    /// </summary>
    public              void                OnSfxOnClick()
    {
        if(!_canUpdateSFXVol) {
            return;
        }
        
        _canUpdateSFXVol = false;
        
        Account.Current.SetScrollOffset(0.0f);

        Invoke("_OnSfxVolUpdateLogic", 0.1f);
    }
    
    public              void                OnSfxOffClick()
    {
        if(!_canUpdateSFXVol) {
            return;
        }
        
        _canUpdateSFXVol = false;
        
        Account.Current.SetScrollOffset(1.0f);

        Invoke("_OnSfxVolUpdateLogic", 0.1f);
    }
    
    /// <summary>
    /// Starts by activating sfxBlock, then hides it again if the sound option is unavailable or
    /// forced hidden, and in that case returns without resetting the guard.
    /// </summary>
    private             void                _OnSfxVolUpdateLogic()
    {        
        sfxBlock.SetActive(true);

        if((null != sfxBlock))
        {
            if(!DisplayQualityManager.IsEnabledByDefaultA() || forceHideSoundOption)
            {
                sfxBlock.SetActive(false);

                return;
            }
        }

        // sfxBlock is also hidden when soundBlock is inactive or soundOn is inactive. Execution
        // continues, so the guard is reset and the sfx toggle objects are still updated while the
        // block is hidden.
        if(!soundBlock.activeSelf || !soundOn.activeSelf)
        {
            sfxBlock.SetActive(false);
        }

        _canUpdateSFXVol = true;

        // A value above 0.1 shows sfxOn. For example, 1.0 shows sfxOn and 0.0 shows sfxOff.
        if(Account.Current.ScrollOffset > 0.1f)
        {
            sfxOn.SetActive(true);
            sfxOff.SetActive(false);
        }
        else
        {
            sfxOn.SetActive(false);
            sfxOff.SetActive(true);
        }
    }
    
    /// <summary>
    /// Both fps handlers set isNeedToRestartGame, so Hide sends the restart event even when the
    /// value did not change. The on handler stores 0 under fps60.
    /// </summary>
    public              void                OnFpsOnClick()
    {
        if(!_canUpdateFPS) {
            return;
        }
        
        isNeedToRestartGame = true;

        _canUpdateFPS = false;

        // Save is called right after SetInt so the value is written to disk without waiting for a
        // normal app exit.
        PlayerPrefs.SetInt("fps60", 0);
        PlayerPrefs.Save();

        Invoke("_FpsUpdateLogic", 0.1f);
    }

    /// <summary>
    /// The mirror of the on handler: it stores 1 under fps60.
    /// </summary>
    public              void                OnFpsOffClick()
    {
        if(!_canUpdateFPS) {
            return;
        }
        
        isNeedToRestartGame = true;

        _canUpdateFPS = false;

        PlayerPrefs.SetInt("fps60", 1);
        PlayerPrefs.Save();

        Invoke("_FpsUpdateLogic", 0.1f);
    }
    
    /// <summary>
    /// Resets the guard and always leaves fpsBlock visible. A missing fps60 key counts as 1, which
    /// shows fpsOn.
    /// </summary>
    private             void                _FpsUpdateLogic()
    {        
        _canUpdateFPS = true;

        int f = 1;
        if(PlayerPrefs.HasKey("fps60")) {
            f = PlayerPrefs.GetInt("fps60");
        }

        // Only the value 1 shows fpsOn. Any other stored value, including 0, shows fpsOff.
        if(f == 1) {
            fpsOn.SetActive(true);
            fpsOff.SetActive(false);
            fpsBlock.SetActive(true);
        
            return;
        }
        
        fpsOn.SetActive(false);
        fpsOff.SetActive(true);
        fpsBlock.SetActive(true);
    }

    /// <summary>
    /// Stores 0 under post and clears isPostUpdate, which cancels the post follow-up from an
    /// earlier off click in this opening.
    /// </summary>
    public              void                OnPostOnClick()
    {
        if(!_canUpdatePost) {
            return;
        }
        
        isPostUpdate = false;
        _canUpdatePost = false;

        PlayerPrefs.SetInt("post", 0);
        PlayerPrefs.Save();

        Invoke("_PostUpdateLogic", 0.1f);

        // The settings-change event is sent at once, before the refresh redraws the toggle.
        EventDispatcher.Instance.Dispatch(onPostEffectSettingsChanged, 0f);
    }

    /// <summary>
    /// Stores 1 under post and sets isPostUpdate, so Hide can send the post notification event.
    /// </summary>
    public              void                OnPostOffClick()
    {
        if(!_canUpdatePost) {
            return;
        }
        
        isPostUpdate = true;
        _canUpdatePost = false;

        PlayerPrefs.SetInt("post", 1);
        PlayerPrefs.Save();

        Invoke("_PostUpdateLogic", 0.1f);

        EventDispatcher.Instance.Dispatch(onPostEffectSettingsChanged, 0f);
    }
    
    /// <summary>
    /// The block is hidden in legacy mode, or when Show turned the option off, or when
    /// IsEnabledByDefaultF is false. The guard is reset only when the block is shown.
    /// </summary>
    private             void                _PostUpdateLogic()
    {        
        if(DeviceTierUtility.IsLegacyMode()) {
            postBlock.SetActive(false);
            return;
        }

        if(_showPostOption && DisplayQualityManager.IsEnabledByDefaultF())
        {
            postBlock.SetActive(true);
        }
        else
        {
            postBlock.SetActive(false);
            return;
        }

        _canUpdatePost = true;

        // A missing post key counts as 1, so postOn is shown. A stored 0 shows postOff.
        int p = 0;
        if(PlayerPrefs.HasKey("post")) {
            p = PlayerPrefs.GetInt("post");
        }
        else {
            p = 1;
        }

        if(p == 1) {
            postOn.SetActive(true);
            postOff.SetActive(false);
        }
        else {
            postOn.SetActive(false);
            postOff.SetActive(true);
        }
    }

    /// <summary>
    /// Marks a language change, which has top priority in Hide, and clears the response cache
    /// before moving to the next language. The three labels are then refreshed and the user profile
    /// is swapped out.
    /// </summary>
    public              void                OnNextLanguageClick()
    {
        isLanguageUpdate = true;

        BackendResponseCache.ClearCache();

        // The static flag decides whether cycling is limited to languages available for the
        // current chapter.
        if(excludeCurrentChapterMissingLanguages)
        {
            LanguageManager.SharedInstance.NextLanguageForCurrentChapter();
        }
        else
        {
            LanguageManager.SharedInstance.NextLanguage();
        }

        // The theme labels are refreshed as well, since all three labels are localized text.
        OnLanguageChange();

        OnThemeChange();

        OnThemeWelcomeChange();
        
        Account.Current.SwapOutUserProfile();
    }

    /// <summary>
    /// Cycles the display mode, updates the label, then sends the event named onThemeChange, which
    /// is a literal string and not one of the class constants.
    /// </summary>
    public              void                OnNextThemeClick()
    {
        Account.Current.CycleDisplayMode();

        OnThemeChange();
        
        EventDispatcher.Instance.Dispatch("onThemeChange", 0f);
    }

    /// <summary>
    /// Cycles the account mode and updates the welcome theme label. No event is sent.
    /// </summary>
    public              void                OnNextThemeWelcomeClick()
    {
        Account.Current.CycleMode();

        OnThemeWelcomeChange();
    }

    /// <summary>
    /// The key is built from the language enum's integer value. For example, a value of 3 gives the
    /// key language3.
    /// </summary>
    private             void                OnLanguageChange()
    {
        languageName.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("language" + ((int)LanguageManager.SharedInstance.GetSelectedLanguage()).ToString()));        
    }

    /// <summary>
    /// The key is theme followed by the ToString of GetInventory.
    /// </summary>
    private             void                OnThemeChange()
    {
        themeName.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("theme" + (Account.Current.GetInventory()).ToString()));
    }

    /// <summary>
    /// The key is themewelcome followed by the integer value of the profile state.
    /// </summary>
    private             void                OnThemeWelcomeChange()
    {
        themeWelcomeName.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("themewelcome" + ((int)Account.Current.GetCurrentProfileState()).ToString()));
    }

    /// <summary>
    /// Runs on each activation. It clears the saved block states, change flags and guards so that
    /// every opening starts fresh, then refreshes every section.
    /// </summary>
    private             void                OnEnable()
    {
        savedSoundBlockState = false;
        savedSoundBlockNotAvailableState = false;
        savedSFXState = false;
        savedPostState = false;

        isNeedToRestartGame         = false;
        isNeedToRestartGameUnity    = false;
        isPostUpdate                = false;
        isGameModeUpdate            = false;
        isLanguageUpdate            = false;

        _canUpdateFPS               = true;
        _canUpdateNotif             = true;
        _canUpdateSocial            = true;
        _canUpdateGameMode          = true;
        _canUpdateSoundVol          = true;
        _canUpdateSFXVol            = true;
        _canUpdatePost              = true;

        versionAndCopyright.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("copyright") + " (v." + AppManager.Instance.environmentSettings.appVersion + ")");
        
        OnLanguageChange();
        OnThemeChange();
        OnThemeWelcomeChange();
        // The refreshes are called directly so the popup shows current values before any click.
        // The guard resets inside them have no effect here, because the guards were just set true.
        _OnNotificationsOnClickLogic();
        _OnSocialOnClickLogic();
        // Always hides gameModeBlock when the popup opens.
        _OnGameModeOnClickLogic();
        // Sound must be refreshed before sfx, because the sfx refresh reads soundBlock and
        // soundOn. The sound refresh also calls the sfx refresh, so it runs twice here.
        _OnSoundVolUpdateLogic();
        _OnSfxVolUpdateLogic();
        _FpsUpdateLogic();
        _PostUpdateLogic();
        // Sets the sign-in and sign-out buttons from ChapterIndex and then applies the provider
        // availability checks.
        UpdateHeader();

        if(_forceShowToolsButton)
        {
            languageBlock.SetActive(true);
        }
        else
        {
            languageBlock.SetActive(false);
        }        
    }

    private             void                OnDisable()
    {
        if(AppManager.isQuitting)
        {
            return;
        }
    }

    /// <summary>
    /// Sets the shared quitting flag that OnDisable checks.
    /// </summary>
    private             void                OnApplicationQuit()
    {
        AppManager.isQuitting = true;
    }

    /// <summary>
    /// Resets every provider to the sign-in button, then swaps in the sign-out button for the
    /// provider matching ChapterIndex: 1 facebook, 2 google, 4 apple, 5 user and password, 6 steam.
    /// Any other value, such as 0 after a sign-out, leaves all providers on sign-in.
    /// </summary>
    private             void                UpdateHeader()
    {
        googleSignInBlock.SetActive(true);
        googleSignOutBlock.SetActive(false);

        facebookSignInBlock.SetActive(true);
        facebookSignOutBlock.SetActive(false);

        appleSignInBlock.SetActive(true);
        appleSignOutBlock.SetActive(false);

        steamSignInBlock.SetActive(true);
        steamSignOutBlock.SetActive(false);

        userpassSignInBlock.SetActive(true);
        userpassSignOutBlock.SetActive(false);

        if(Account.Current.ChapterIndex == 1)
        {
            facebookSignInBlock.SetActive(false);
            facebookSignOutBlock.SetActive(true);
        }
        else if(Account.Current.ChapterIndex == 2)
        {
            googleSignInBlock.SetActive(false);
            googleSignOutBlock.SetActive(true);
        }
        else if(Account.Current.ChapterIndex == 4)
        {
            appleSignInBlock.SetActive(false);
            appleSignOutBlock.SetActive(true);
        }
        else if(Account.Current.ChapterIndex == 6)
        {
            steamSignInBlock.SetActive(false);
            steamSignOutBlock.SetActive(true);
        }
        else if(Account.Current.ChapterIndex == 5)
        {
            userpassSignInBlock.SetActive(false);
            userpassSignOutBlock.SetActive(true);
        }

        // The availability checks run last, so they hide unavailable providers even when
        // ChapterIndex selected them.
        UpdateSignInAvailability();
    }

    /// <summary>
    /// Hides both buttons of each provider whose feature check fails. The whole sign-in block is
    /// hidden only when all five checks fail, and it is not reactivated here.
    /// </summary>
    private             void                UpdateSignInAvailability()
    {
        if(!DeviceTierUtility.IsFacebookFeatureAvailable())
        {
            facebookSignInBlock.SetActive(false);
            facebookSignOutBlock.SetActive(false);
        }

        if(!DeviceTierUtility.IsGooglePlayFeatureAvailable())
        {
            googleSignInBlock.SetActive(false);
            googleSignOutBlock.SetActive(false);
        }

        if(!DeviceTierUtility.IsAppleSignInFeatureAvailable())
        {
            appleSignInBlock.SetActive(false);
            appleSignOutBlock.SetActive(false);
        }

        if(!DeviceTierUtility.IsSteamFeatureEnabled())
        {
            steamSignInBlock.SetActive(false);
            steamSignOutBlock.SetActive(false);
        }

        if(!DeviceTierUtility.IsUserpassFeatureAvailable())
        {
            userpassSignInBlock.SetActive(false);
            userpassSignOutBlock.SetActive(false);
        }

        if(!DeviceTierUtility.IsFacebookFeatureAvailable() &&
            !DeviceTierUtility.IsGooglePlayFeatureAvailable() &&
            !DeviceTierUtility.IsAppleSignInFeatureAvailable() &&
            !DeviceTierUtility.IsSteamFeatureEnabled() &&
            !DeviceTierUtility.IsUserpassFeatureAvailable())
        {
            signBlock.SetActive(false);
        }
    }
    
    /// <summary>
    /// All seven community handlers open the same social selection view, whichever network's button
    /// was pressed.
    /// </summary>
    public              void                OnCommunityVkontakteClick()
    {
        CommonUserInterface.Instance.ShowSocialSelect();
    }

    public              void                OnCommunityInstagramClick()
    {
        CommonUserInterface.Instance.ShowSocialSelect();
    }

    public              void                OnCommunityFacebookClick()
    {
        CommonUserInterface.Instance.ShowSocialSelect();
    }

    public              void                OnCommunityRedditClick()
    {
        CommonUserInterface.Instance.ShowSocialSelect();
    }

    public              void                OnCommunityTwitterClick()
    {
        CommonUserInterface.Instance.ShowSocialSelect();
    }

    public              void                OnCommunityTiktkoClick()
    {
        CommonUserInterface.Instance.ShowSocialSelect();
    }

    public              void                OnCommunityTelegramClick()
    {
        CommonUserInterface.Instance.ShowSocialSelect();
    }
    
    /// <summary>
    /// Opens a mail link to the address in GameConfig2.PaddingBlockG with an empty body. The
    /// subject carries the app version, environment, unmasked account email, quality labels, device
    /// tier and current user variant.
    /// </summary>
    public              void                OnSupportClick()
    {
        UrlLauncher.OpenMailtoUrl(GameConfig2.PaddingBlockG, "Romance Club (Windows " + AppManager.Instance.environmentSettings.appVersion + " " +AppManager.Instance.environmentSettings.appEnvironment.ToString() + ") - Support Inquiry (" +
                            Account.Current.Email + ", " +
                                DisplayQualityManager.GetHdOrSdLabel() + "-" + DisplayQualityManager.GetEtcKey() + "-" + DeviceTierUtility.GetPrimaryDeviceTier().ToString() + "-" + Account.Current.CurrentUser.ToString() + 
                            ")", "");
        
    }
}
