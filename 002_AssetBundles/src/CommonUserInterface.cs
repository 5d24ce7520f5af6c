/*
 * Owns the shared, scene-persistent UI layer: generic popup dialogs, two loading ("connecting")
 * overlays, two input blockers, a restart fade and a screen fader, all assigned through inspector
 * fields. Each generic popup request goes through a public Show method that logs a screen view,
 * raises delayedFullScreenBlock, and starts a coroutine. That coroutine waits, sets listeners and
 * font size on one of nine GenericPopupManager instances, shows it, and then lowers the block.
 * Specialized popups are passed straight to their own Show methods. Reset runs from Awake and
 * reads every field, so the inspector references must be assigned before the object awakes.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CommonUserInterface : MonoBehaviour {
	#region SINGLETON
	/// <summary>
	/// Cached reference, filled only by the Instance getter and cleared in OnDestroy. Awake does
	/// not assign it.
	/// </summary>
	private static CommonUserInterface _instance;
	/// <summary>
	/// Searches with FindObjectOfType when the cache is empty or holds a destroyed object, since
	/// Unity's overloaded bool conversion treats destroyed objects as false. If no instance is
	/// found, it calls AppUtilities.DiscardNoticeJ and still returns null.
	/// </summary>
	public static CommonUserInterface Instance {
		get {
			if (!_instance) {
				_instance = FindObjectOfType (typeof(CommonUserInterface)) as CommonUserInterface;
				if (!_instance) {
					AppUtilities.DiscardNoticeJ ("There needs to be one active CommonUserInterface script on a GameObject in your scene.");
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// Reports only whether a reference is cached, not whether a CommonUserInterface exists in the
	/// scene. Awake never sets _instance, so this stays false until Instance has been read at least
	/// once, even when the component is present and awake.
	/// </summary>
	public static bool IsInitialized() {
		if (!_instance) {
			return false;
		} else {
			return true;
		}
	}

	/// <summary>
	/// DontDestroyOnLoad keeps this object, and every popup and overlay under it, alive across
	/// scene loads. Reset then hides all of them, so nothing starts visible or blocking input.
	/// </summary>
	private void Awake() {
		DontDestroyOnLoad (gameObject);
		Reset ();
	}

	private void Start() {

	}

	/// <summary>
	/// Clears the cache only when it points at this object, so destroying a second copy does not
	/// drop the live reference.
	/// </summary>
	private void OnDestroy() {
		if (_instance == this) {
			_instance = null;
		}
	}
	#endregion

	#region PUBLIC FIELDS
	/// <summary>
	/// Root of the layer. Disable turns it off and Reset turns it back on.
	/// </summary>
	public GameObject mainGroup;

	/// <summary>
	/// Main loading overlay: an animated canvas group, optional percentage and hint labels, a black
	/// fade image whose alpha comes from the Show calls, and a shadow image that every Show variant
	/// turns off.
	/// </summary>
	public AnimationCanvasGroupAlpha connectingAnimation;
	public TextMeshProUGUI connectingAnimationTextProgress;
	public TextMeshProUGUI connectingAnimationTextHint;
	public Image connectingAnimationFade;
	public Image connectingAnimationShadow;

	/// <summary>
	/// Second overlay with its own labels and fade but no shadow. HideConnectingAnimation also
	/// hides this one, while HideConnectingAnimationTop hides only this one.
	/// </summary>
	public AnimationCanvasGroupAlpha connectingAnimationTop;
	public TextMeshProUGUI connectingAnimationTopTextProgress;
	public TextMeshProUGUI connectingAnimationTopTextHint;
	public Image connectingAnimationTopFade;

	/// <summary>
	/// Nine generic popups, one per layout. Several Show methods share an instance: genericPopup
	/// serves ShowGenericPopup, ShowGenericPopupOneOverride and ShowGenericPopupTwoOverride, and
	/// genericPopupTwoButtons serves both its plain and its close-override methods.
	/// </summary>
	public GenericPopupManager genericPopup;
	public GenericPopupManager genericPopupNoButtons;
	public GenericPopupManager genericPopupTwoButtons;
	public GenericPopupManager genericPopupTwoButtonsBlack;
	public GenericPopupManager genericPopupTwoButtonsGreen;
	public GenericPopupManager genericPopupThreeButtonsInside;
	public GenericPopupManager genericPopupThreeButtonsInsideBlack;
	public GenericPopupManager genericPopupFourButtonsInside;
	public GenericPopupManager genericPopupFourButtonsInsideBlack;

	/// <summary>
	/// Specialized popups reached through thin forwarding methods. Only some of them are
	/// deactivated by Reset.
	/// </summary>
	public PopupSettingsManager settingsPopup;
	public PopupSocialSelect socialPopup;
	public PopupRemoveAdsManager popupRemoveAds;
	public PopupOnlineResources popupOnlineResources;
	public PopupGenericNotification popupGenericNotification;
	public PopupPromoCodes popupPromoCodes;
	public PopupUsernameInput popupUsernameInput;
	public PopupPasswordInput popupPasswordInput;
	public PopupProfileNicknameInput popupProfileNicknameInput;
	public PopupProfileUIDInput popupProfileUIDInput;
	public PopupSaveSlotInput popupSaveSlotInput;
	public PopupProfileCredoInput popupProfileCredoInput;
	public PopupProfileLoveInput popupProfileLoveInput;
	public PopupProfileMessageInput popupProfileMessageInput;
	public PopupProfileSaveCutsceneInput popupProfileSaveCutsceneInput;
	public PopupOfferManager popupOfferManager;

	/// <summary>
	/// fullScreenBlock is raised by FreezeUX and lowered by ResumeUX. delayedFullScreenBlock is
	/// raised by every generic Show method and lowered by its coroutine. They are separate objects,
	/// so neither pair of calls cancels the other.
	/// </summary>
	public GameObject fullScreenBlock;
	public GameObject delayedFullScreenBlock;
	/// <summary>
	/// restartFade is switched only by EnableRestartFade and DisableRestartFade. Reset does not
	/// touch it. The fader gets its standard durations from SetStandardFaderParams.
	/// </summary>
	public GameObject restartFade;
	public FaderManager fader;

	public PopupStoryRestartManager storyRestartPopup;

	#endregion

	#region POPUP SHOW FUNCTIONS
	/// <summary>
	/// All generic Show methods follow this pattern. They log _popupType by its enum name, raise
	/// delayedFullScreenBlock so input stays blocked while the popup is pending, start the
	/// coroutine, and return the popup at once. When this returns, the popup is neither visible nor
	/// configured. The coroutine applies font size and text later, so settings the caller makes on
	/// the returned object first can be replaced.
	/// </summary>
	public GenericPopupManager ShowGenericPopup(string _textTitle, string _textBody, string _textButton, ViewId _popupType, float _delay = 0f, int _fontSizeOverride = 28) {
		FirebaseAnalyticsManager.Instance.LogScreen (_popupType.ToString());
		delayedFullScreenBlock.SetActive (true);
		// Unity stops a coroutine when the GameObject running it is deactivated or destroyed. If
		// that happens before the coroutine ends, delayedFullScreenBlock stays raised until Reset
		// or a later popup lowers it.
		StartCoroutine (DelayedShowOneButton (_textTitle, _textBody, _textButton, _delay, _fontSizeOverride));
		return genericPopup;
	}

	/// <summary>
	/// The positive listener goes to the positive button. The negative listener is set through
	/// SetOnClickListenerButtonNegativeAndClose. A null listener is skipped, not passed on.
	/// </summary>
	public GenericPopupManager ShowGenericPopupWithTwoButtons(string _textTitle, string _textBody, string _positiveTextButton, string _negativeTextButton, UnityAction _positiveButtonListener, UnityAction _negativeButtonListener, ViewId _popupType, float _delay = 0f, int _fontSizeOverride = 28) {
		FirebaseAnalyticsManager.Instance.LogScreen (_popupType.ToString());
		delayedFullScreenBlock.SetActive (true);
		StartCoroutine (DelayedShowTwoButtons (_textTitle, _textBody, _positiveTextButton, _negativeTextButton, _positiveButtonListener, _negativeButtonListener, _delay, _fontSizeOverride));
		return genericPopupTwoButtons;
	}
	/// <summary>
	/// Same flow as ShowGenericPopupWithTwoButtons, but drives the black two-button popup.
	/// </summary>
	public GenericPopupManager ShowGenericPopupWithTwoButtonsBlack(string _textTitle, string _textBody, string _positiveTextButton, string _negativeTextButton, UnityAction _positiveButtonListener, UnityAction _negativeButtonListener, ViewId _popupType, float _delay = 0f, int _fontSizeOverride = 28) {
		FirebaseAnalyticsManager.Instance.LogScreen (_popupType.ToString());
		delayedFullScreenBlock.SetActive (true);
		StartCoroutine (DelayedShowTwoButtonsBlack (_textTitle, _textBody, _positiveTextButton, _negativeTextButton, _positiveButtonListener, _negativeButtonListener, _delay, _fontSizeOverride));
		return genericPopupTwoButtonsBlack;
	}
	/// <summary>
	/// Same flow as ShowGenericPopupWithTwoButtons, but drives the green two-button popup.
	/// </summary>
	public GenericPopupManager ShowGenericPopupWithTwoButtonsGreen(string _textTitle, string _textBody, string _positiveTextButton, string _negativeTextButton, UnityAction _positiveButtonListener, UnityAction _negativeButtonListener, ViewId _popupType, float _delay = 0f, int _fontSizeOverride = 28) {
		FirebaseAnalyticsManager.Instance.LogScreen (_popupType.ToString());
		delayedFullScreenBlock.SetActive (true);
		StartCoroutine (DelayedShowTwoButtonsGreen (_textTitle, _textBody, _positiveTextButton, _negativeTextButton, _positiveButtonListener, _negativeButtonListener, _delay, _fontSizeOverride));
		return genericPopupTwoButtonsGreen;
	}
	/// <summary>
	/// Shares genericPopupTwoButtons with ShowGenericPopupWithTwoButtons. Its coroutine sets the
	/// negative listener with SetOnClickListenerButtonNegative instead of the AndClose setter, and
	/// installs a separate close-button listener.
	/// </summary>
	public GenericPopupManager ShowGenericPopupWithTwoButtonsAndCloseOverride(string _textTitle, string _textBody, string _positiveTextButton, string _negativeTextButton, UnityAction _positiveButtonListener, UnityAction _negativeButtonListener, UnityAction _closeButtonListener, ViewId _popupType, float _delay = 0f, int _fontSizeOverride = 28) {
		FirebaseAnalyticsManager.Instance.LogScreen (_popupType.ToString());
		delayedFullScreenBlock.SetActive (true);
		StartCoroutine (DelayedShowTwoButtonsWithClose(_textTitle, _textBody, _positiveTextButton, _negativeTextButton, _positiveButtonListener, _negativeButtonListener, _closeButtonListener, _delay, _fontSizeOverride));
		return genericPopupTwoButtons;
	}
	/// <summary>
	/// Close-override flow on the green popup. It sets negative and close listeners separately,
	/// like the plain close-override method.
	/// </summary>
	public GenericPopupManager ShowGenericPopupWithTwoButtonsAndCloseOverrideGreen(string _textTitle, string _textBody, string _positiveTextButton, string _negativeTextButton, UnityAction _positiveButtonListener, UnityAction _negativeButtonListener, UnityAction _closeButtonListener, ViewId _popupType, float _delay = 0f, int _fontSizeOverride = 28) {
		FirebaseAnalyticsManager.Instance.LogScreen (_popupType.ToString());
		delayedFullScreenBlock.SetActive (true);
		StartCoroutine (DelayedShowTwoButtonsGreenWithClose(_textTitle, _textBody, _positiveTextButton, _negativeTextButton, _positiveButtonListener, _negativeButtonListener, _closeButtonListener, _delay, _fontSizeOverride));
		return genericPopupTwoButtonsGreen;
	}
	/// <summary>
	/// Close-override flow on the black popup. It sets negative and close listeners separately.
	/// </summary>
	public GenericPopupManager ShowGenericPopupWithTwoButtonsAndCloseOverrideBlack(string _textTitle, string _textBody, string _positiveTextButton, string _negativeTextButton, UnityAction _positiveButtonListener, UnityAction _negativeButtonListener, UnityAction _closeButtonListener, ViewId _popupType, float _delay = 0f, int _fontSizeOverride = 28) {
		FirebaseAnalyticsManager.Instance.LogScreen (_popupType.ToString());
		delayedFullScreenBlock.SetActive (true);
		StartCoroutine (DelayedShowTwoButtonsBlackWithClose(_textTitle, _textBody, _positiveTextButton, _negativeTextButton, _positiveButtonListener, _negativeButtonListener, _closeButtonListener, _delay, _fontSizeOverride));
		return genericPopupTwoButtonsBlack;
	}

	/// <summary>
	/// Shows text only, with no listeners. HideGenericPopupNoButtons is the hide call this class
	/// offers for it.
	/// </summary>
	public GenericPopupManager ShowGenericPopupNoButtons(string _textTitle, string _textBody, ViewId _popupType, float _delay = 0f, int _fontSizeOverride = 28) {
		FirebaseAnalyticsManager.Instance.LogScreen (_popupType.ToString());
		delayedFullScreenBlock.SetActive (true);
		StartCoroutine (DelayedShowNoButtons(_textTitle, _textBody, _delay, _fontSizeOverride));
		return genericPopupNoButtons;
	}

	/// <summary>
	/// One-button popup with a caller-supplied positive listener. It shares genericPopup with
	/// ShowGenericPopup and ShowGenericPopupTwoOverride.
	/// </summary>
	public GenericPopupManager ShowGenericPopupOneOverride(string _textTitle, string _textBody, string _textButton, UnityAction _positiveButtonListener, ViewId _popupType, float _delay = 0f, int _fontSizeOverride = 28) {
		FirebaseAnalyticsManager.Instance.LogScreen (_popupType.ToString());
		delayedFullScreenBlock.SetActive (true);
		StartCoroutine (DelayedShowOneButtonWithListener(_textTitle, _textBody, _textButton, _positiveButtonListener, _delay, _fontSizeOverride));
		return genericPopup;
	}

	/// <summary>
	/// Has no font size parameter, and its coroutine never calls SetFontSize. genericPopup
	/// therefore keeps whatever size the previous ShowGenericPopup or ShowGenericPopupOneOverride
	/// call set on it.
	/// </summary>
	public GenericPopupManager ShowGenericPopupTwoOverride(string _textTitle, string _textBody, string _textButton, UnityAction _positiveButtonListener, UnityAction _negativeButtonListener, ViewId _popupType, float _delay = 0f) {
		FirebaseAnalyticsManager.Instance.LogScreen (_popupType.ToString());
		delayedFullScreenBlock.SetActive (true);
		StartCoroutine (DelayedShowOneButtonWithTwoListeners(_textTitle, _textBody, _textButton, _positiveButtonListener, _negativeButtonListener, _delay));
		return genericPopup;
	}

	/// <summary>
	/// Button 1 maps to the positive button, buttons 2 and 3 to Optional1 and Optional2, and the
	/// negative listener uses the AndClose setter. Font size is not set.
	/// </summary>
	public GenericPopupManager ShowGenericPopupWithThreeButtonsInside(string _textTitle, string _textBody, string _button1Text, string _button2Text, string _button3Text, UnityAction _button1Listener, UnityAction _button2Listener, UnityAction _button3Listener, UnityAction _negativeButtonListener, ViewId _popupType, float _delay = 0f) {
		FirebaseAnalyticsManager.Instance.LogScreen (_popupType.ToString());
		delayedFullScreenBlock.SetActive (true);
		StartCoroutine (DelayedShowThreeButtons (_textTitle, _textBody, _button1Text, _button2Text, _button3Text, _button1Listener, _button2Listener, _button3Listener, _negativeButtonListener, _delay));
		return genericPopupThreeButtonsInside;
	}

	/// <summary>
	/// Three-button flow on the black variant, with the same button mapping and no font size.
	/// </summary>
	public GenericPopupManager ShowGenericPopupWithThreeButtonsInsideBlack(string _textTitle, string _textBody, string _button1Text, string _button2Text, string _button3Text, UnityAction _button1Listener, UnityAction _button2Listener, UnityAction _button3Listener, UnityAction _negativeButtonListener, ViewId _popupType, float _delay = 0f) {
		FirebaseAnalyticsManager.Instance.LogScreen (_popupType.ToString());
		delayedFullScreenBlock.SetActive (true);
		StartCoroutine (DelayedShowThreeButtonsBlack (_textTitle, _textBody, _button1Text, _button2Text, _button3Text, _button1Listener, _button2Listener, _button3Listener, _negativeButtonListener, _delay));
		return genericPopupThreeButtonsInsideBlack;
	}

	/// <summary>
	/// Like the three-button method, with button 4 mapped to Optional3. Font size is not set.
	/// </summary>
	public GenericPopupManager ShowGenericPopupWithFourButtonsInside(string _textTitle, string _textBody, string _button1Text, string _button2Text, string _button3Text, string _button4Text, UnityAction _button1Listener, UnityAction _button2Listener, UnityAction _button3Listener, UnityAction _button4Listener, UnityAction _negativeButtonListener, ViewId _popupType, float _delay = 0f) {
		FirebaseAnalyticsManager.Instance.LogScreen (_popupType.ToString());
		delayedFullScreenBlock.SetActive (true);
		StartCoroutine (DelayedShowFourButtons (_textTitle, _textBody, _button1Text, _button2Text, _button3Text, _button4Text, _button1Listener, _button2Listener, _button3Listener, _button4Listener, _negativeButtonListener, _delay));
		return genericPopupFourButtonsInside;
	}

	/// <summary>
	/// Four-button flow on the black variant, with the same mapping.
	/// </summary>
	public GenericPopupManager ShowGenericPopupWithFourButtonsInsideBlack(string _textTitle, string _textBody, string _button1Text, string _button2Text, string _button3Text, string _button4Text, UnityAction _button1Listener, UnityAction _button2Listener, UnityAction _button3Listener, UnityAction _button4Listener, UnityAction _negativeButtonListener, ViewId _popupType, float _delay = 0f) {
		FirebaseAnalyticsManager.Instance.LogScreen (_popupType.ToString());
		delayedFullScreenBlock.SetActive (true);
		StartCoroutine (DelayedShowFourButtonsBlack (_textTitle, _textBody, _button1Text, _button2Text, _button3Text, _button4Text, _button1Listener, _button2Listener, _button3Listener, _button4Listener, _negativeButtonListener, _delay));
		return genericPopupFourButtonsInsideBlack;
	}

	/// <summary>
	/// Passes the three flags straight to the settings popup, in the same order.
	/// </summary>
	public void ShowSettings(bool _isModeOnBackground, bool _isNotificationPeriodicModeOn, bool _isAnalyticsOn) {
		settingsPopup.Show (_isModeOnBackground, _isNotificationPeriodicModeOn, _isAnalyticsOn);
	}

	public void ShowSocialSelect() {
		socialPopup.Show ();
	}
		
	public void ShowPopupPromoCodes() {
		popupPromoCodes.Show ();
	}

	/// <summary>
	/// Passes the lobby data asset, the localized text for key "seewhatsnew", and the plain string
	/// "OnPopupUpdateWelcomeWhatsMoreClick". Nothing here checks that string at compile time. This
	/// depends on AssetsManager.Instance and LocalizedTextProvider.Default being available.
	/// </summary>
	public void ShowPopupUpdateWelcome() {
		popupGenericNotification.ShowUpdateWelcomeNotification (AssetsManager.Instance.lobbyDataAsset, LocalizedTextProvider.Default.GetDecodedTextByKeySelected ("seewhatsnew"), "OnPopupUpdateWelcomeWhatsMoreClick");
	}

	public void ShowPopupUsernameInput() {
		popupUsernameInput.Show ();
	}

	public void ShowPopupPasswordInput() {
		popupPasswordInput.Show ();
	}

	public void ShowPopupProfileNickNameInput() {
		popupProfileNicknameInput.Show ();
	}

	/// <summary>
	/// The index is forwarded unchanged. GetPopupProfileUIDInput returns the same popup for callers
	/// that need it directly.
	/// </summary>
	public void ShowPopupProfileUIDInput(int _index) {
		popupProfileUIDInput.Show (_index);
	}

	public void ShowPopupSaveSlotInput() {
		popupSaveSlotInput.Show ();
	}

	public void ShowPopupProfileCredoInput() {
		popupProfileCredoInput.Show ();
	}

	public void ShowPopupProfileLoveInput() {
		popupProfileLoveInput.Show ();
	}

	/// <summary>
	/// The index is forwarded unchanged. GetPopupProfileMessageInput exposes the same popup.
	/// </summary>
	public void ShowPopupProfileMessageInput(int _index) {
		popupProfileMessageInput.Show (_index);
	}

	public void ShowPopupProfileSaveCutsceneInput() {
		popupProfileSaveCutsceneInput.Show ();
	}

	public void ShowPopupOffer(string _productName, ProducThumbnailGraphics _producThumbnailGraphics) {
		popupOfferManager.Show (_productName, _producThumbnailGraphics);
	}

	/// <summary>
	/// When no index is given, -1 is passed through as is.
	/// </summary>
	public void ShowPopupOnlineResources(string _authorTitle, int _authorIndex = -1) {
		popupOnlineResources.Show (_authorTitle, _authorIndex);
	}

	public void ShowPopupRemoveAds() {
		popupRemoveAds.Show ();
	}

	/// <summary>
	/// Unpacks Icon and the primary, secondary and tertiary texts from the entry, and adds the
	/// caller's insertion string.
	/// </summary>
	public void ShowPopupGenericNotification(SpriteEntry _notificationType, string _insertionString) {
		popupGenericNotification.ShowGenericNotification (_notificationType.Icon, _notificationType.PrimaryText, _notificationType.SecondaryText, _notificationType.TertiaryText, _insertionString);
	}

	#endregion

	#region CONNECTING ANIMATION
	/// <summary>
	/// Hides both labels and the shadow, and sets the fade to black with the given alpha byte (0 is
	/// transparent, 255 opaque, 128 about half). The active state is read before SetActive(true),
	/// so the show animation starts only if the overlay was inactive. If it is still active,
	/// including mid-hide, only labels and fade are refreshed.
	/// </summary>
	public void ShowConnectingAnimation(byte _alpha = 0) {
		connectingAnimationTextProgress.gameObject.SetActive (false);
		connectingAnimationTextHint.gameObject.SetActive (false);
		connectingAnimationFade.color = new Color32 (0, 0, 0, _alpha);
		connectingAnimationShadow.gameObject.SetActive (false);

		bool localConnectingAnimationWasActive = connectingAnimation.gameObject.activeSelf;
		connectingAnimation.gameObject.SetActive (true);
		if (!localConnectingAnimationWasActive) {
			connectingAnimation.SetDirection (false);
			connectingAnimation.PlayAnimation (false);
		}
	}
	/// <summary>
	/// Clears the progress label to an empty string, so a percentage left from an earlier load does
	/// not appear before the first UpdateConnectionAnimationProgress call.
	/// </summary>
	public void ShowConnectingAnimationWithProgress(byte _alpha = 0) {
		connectingAnimationTextProgress.gameObject.SetActive (true);
		connectingAnimationTextProgress.SetText ("");
		connectingAnimationTextHint.gameObject.SetActive (false);
		connectingAnimationFade.color = new Color32 (0, 0, 0, _alpha);
		connectingAnimationShadow.gameObject.SetActive (false);

		bool localConnectingAnimationWasActive = connectingAnimation.gameObject.activeSelf;
		connectingAnimation.gameObject.SetActive (true);
		if (!localConnectingAnimationWasActive) {
			connectingAnimation.SetDirection (false);
			connectingAnimation.PlayAnimation (false);
		}
	}
	/// <summary>
	/// Hint label on and progress label off. The same was-active check keeps the show animation
	/// from restarting when the overlay is already up.
	/// </summary>
	public void ShowConnectingAnimationWithHint(string _hintString, byte _alpha = 0) {
		connectingAnimationTextProgress.gameObject.SetActive (false);
		connectingAnimationTextHint.gameObject.SetActive (true);
		connectingAnimationTextHint.SetText (_hintString);
		connectingAnimationFade.color = new Color32 (0, 0, 0, _alpha);
		connectingAnimationShadow.gameObject.SetActive (false);

		bool localConnectingAnimationWasActive = connectingAnimation.gameObject.activeSelf;
		connectingAnimation.gameObject.SetActive (true);
		if (!localConnectingAnimationWasActive) {
			connectingAnimation.SetDirection (false);
			connectingAnimation.PlayAnimation (false);
		}
	}
	/// <summary>
	/// Works only on the top overlay and its own fade image. The main overlay and its shadow are
	/// left as they are.
	/// </summary>
	public void ShowConnectingAnimationTopWithHint(string _hintString, byte _alpha = 0) {
		connectingAnimationTopTextProgress.gameObject.SetActive (false);
		connectingAnimationTopTextHint.gameObject.SetActive (true);
		connectingAnimationTopTextHint.SetText (_hintString);
		connectingAnimationTopFade.color = new Color32 (0, 0, 0, _alpha);

		bool localConnectingAnimationTopWasActive = connectingAnimationTop.gameObject.activeSelf;
		connectingAnimationTop.gameObject.SetActive (true);
		if (!localConnectingAnimationTopWasActive) {
			connectingAnimationTop.SetDirection (false);
			connectingAnimationTop.PlayAnimation (false);
		}
	}
	/// <summary>
	/// Every Show variant of the main overlay turns the shadow off, so call this after the Show
	/// call.
	/// </summary>
	public void ShowConnectingAnimationShadow() {
		connectingAnimationShadow.gameObject.SetActive (true);
	}
	/// <summary>
	/// Starts the reverse animation on both overlays but does not deactivate their GameObjects
	/// here. SetDirection(true) and PlayAnimation(true) are the counterpart of the (false, false)
	/// pair used when showing. The shadow is switched off immediately.
	/// </summary>
	public void HideConnectingAnimation() {
		connectingAnimation.SetDirection (true);
		connectingAnimation.PlayAnimation (true);

		connectingAnimationShadow.gameObject.SetActive (false);

		connectingAnimationTop.SetDirection (true);
		connectingAnimationTop.PlayAnimation (true);
	}
	/// <summary>
	/// Starts the reverse animation on the top overlay only. The main overlay keeps running.
	/// </summary>
	public void HideConnectingAnimationTop() {
		connectingAnimationTop.SetDirection (true);
		connectingAnimationTop.PlayAnimation (true);
	}
	/// <summary>
	/// Writes only while both the overlay and its progress label are active, so calls after a plain
	/// or hint Show are ignored. _progress is a fraction: 0.423 becomes 42.3, which the "0" format
	/// turns into "42%". The value is not clamped, so 1.5 gives "150%".
	/// </summary>
	public void UpdateConnectionAnimationProgress(float _progress) {
		if (connectingAnimation.gameObject.activeSelf && connectingAnimationTextProgress.gameObject.activeSelf) {
			connectingAnimationTextProgress.SetText ((_progress * 100f).ToString ("0") + "%");
		}
	}
	/// <summary>
	/// Writes the caller's string verbatim. It checks the overlay but not the label, so text
	/// written while the label is hidden is wiped by the next ShowConnectingAnimationWithProgress.
	/// </summary>
	public void UpdateConnectionAnimationProgress(string _percentage) {
		if (connectingAnimation.gameObject.activeSelf) {
			connectingAnimationTextProgress.SetText (_percentage);
		}
	}
	/// <summary>
	/// True while either overlay's GameObject is active. The Hide methods only start animations, so
	/// after a hide this stays true until those objects become inactive.
	/// </summary>
	public bool ConnectionAnimationEnabled() {
		return connectingAnimation.gameObject.activeSelf || connectingAnimationTop.gameObject.activeSelf;
	}
	#endregion

	#region POPUP FUNCTIONS
	public bool PopupGenericNotificationActive() {
		return popupGenericNotification.gameObject.activeSelf;
	}
	/// <summary>
	/// Checks only the nine generic popups, not the specialized ones. A popup still waiting in its
	/// coroutine is not yet active, so this returns false during the delay even though
	/// delayedFullScreenBlock is up.
	/// </summary>
	public bool AnyGenericPopupIsActive() {
		return genericPopupNoButtons.gameObject.activeSelf ||
		genericPopup.gameObject.activeSelf ||
		genericPopupTwoButtons.gameObject.activeSelf ||
		genericPopupTwoButtonsBlack.gameObject.activeSelf ||
		genericPopupTwoButtonsGreen.gameObject.activeSelf ||
		genericPopupThreeButtonsInside.gameObject.activeSelf ||
		genericPopupThreeButtonsInsideBlack.gameObject.activeSelf ||
		genericPopupFourButtonsInside.gameObject.activeSelf ||
		genericPopupFourButtonsInsideBlack.gameObject.activeSelf;
	}
	#endregion

	#region HELPER FUNCTIONS
	/// <summary>
	/// Not counted: a single ResumeUX undoes any number of FreezeUX calls.
	/// </summary>
	public void FreezeUX() {
		fullScreenBlock.SetActive (true);
	}
	public void ResumeUX() {
		fullScreenBlock.SetActive (false);
	}

	/// <summary>
	/// Hides the whole layer through mainGroup. Reset is the method here that turns it back on.
	/// </summary>
	public void Disable() {
		mainGroup.SetActive (false);
	}
	#endregion

	#region ASYNC
	/// <summary>
	/// Every Delayed method uses this coroutine shape. Delays of 0.01 s or less skip the timed
	/// wait, so 0.005 shows without it while 0.5 waits half a second. WaitForEndOfFrame always
	/// follows, so even a zero delay shows the popup at the end of the frame, never inside the Show
	/// call.
	/// </summary>
	private IEnumerator DelayedShowOneButton(string _textTitle, string _textBody, string _textButton, float _delay, int _fontSizeOverride) {
		if (_delay > 0.01f) {
			yield return new WaitForSeconds (_delay);
		}
		yield return new WaitForEndOfFrame ();
		genericPopup.SetFontSize (_fontSizeOverride);
		genericPopup.ShowOneButton (_textTitle, _textBody, _textButton);
		// All pending popups share one delayedFullScreenBlock, so the first coroutine to finish
		// lowers it. With delays of 1 s and 2 s, input is unblocked from 1 s onward while the
		// second popup is still waiting.
		delayedFullScreenBlock.SetActive (false);
	}

	/// <summary>
	/// Listeners are set before ShowTwoButtons. When a listener is null its setter is skipped, and
	/// this method does not clear any listener the popup already holds from an earlier call.
	/// </summary>
	private IEnumerator DelayedShowTwoButtons(string _textTitle, string _textBody, string _positiveTextButton, string _negativeTextButton, UnityAction _positiveButtonListener, UnityAction _negativeButtonListener, float _delay, int _fontSizeOverride) {
		if (_delay > 0.01f) {
			yield return new WaitForSeconds (_delay);
		}
		yield return new WaitForEndOfFrame ();
		if (_positiveButtonListener != null) {
			genericPopupTwoButtons.SetOnClickListenerButtonPositive (_positiveButtonListener);
		}
		if (_negativeButtonListener != null) {
			genericPopupTwoButtons.SetOnClickListenerButtonNegativeAndClose (_negativeButtonListener);
		}
		genericPopupTwoButtons.SetFontSize (_fontSizeOverride);
		genericPopupTwoButtons.ShowTwoButtons (_textTitle, _textBody, _positiveTextButton, _negativeTextButton);
		delayedFullScreenBlock.SetActive (false);
	}

	/// <summary>
	/// Sets the negative listener without the AndClose setter and adds a separate close listener.
	/// This is what distinguishes it from DelayedShowTwoButtons on the same popup.
	/// </summary>
	private IEnumerator DelayedShowTwoButtonsWithClose(string _textTitle, string _textBody, string _positiveTextButton, string _negativeTextButton, UnityAction _positiveButtonListener, UnityAction _negativeButtonListener, UnityAction _closeButtonListener, float _delay, int _fontSizeOverride) {
		if (_delay > 0.01f) {
			yield return new WaitForSeconds (_delay);
		}
		yield return new WaitForEndOfFrame ();
		if (_positiveButtonListener != null) {
			genericPopupTwoButtons.SetOnClickListenerButtonPositive (_positiveButtonListener);
		}
		if (_negativeButtonListener != null) {
			genericPopupTwoButtons.SetOnClickListenerButtonNegative (_negativeButtonListener);
		}
		if (_closeButtonListener != null) {
			genericPopupTwoButtons.SetOnClickListenerButtonClose (_closeButtonListener);
		}
		genericPopupTwoButtons.SetFontSize (_fontSizeOverride);
		genericPopupTwoButtons.ShowTwoButtons (_textTitle, _textBody, _positiveTextButton, _negativeTextButton);
		delayedFullScreenBlock.SetActive (false);
	}

	/// <summary>
	/// Green counterpart of DelayedShowTwoButtonsWithClose, with separate negative and close
	/// listeners.
	/// </summary>
	private IEnumerator DelayedShowTwoButtonsGreenWithClose(string _textTitle, string _textBody, string _positiveTextButton, string _negativeTextButton, UnityAction _positiveButtonListener, UnityAction _negativeButtonListener, UnityAction _closeButtonListener, float _delay, int _fontSizeOverride) {
		if (_delay > 0.01f) {
			yield return new WaitForSeconds (_delay);
		}
		yield return new WaitForEndOfFrame ();
		if (_positiveButtonListener != null) {
			genericPopupTwoButtonsGreen.SetOnClickListenerButtonPositive (_positiveButtonListener);
		}
		if (_negativeButtonListener != null) {
			genericPopupTwoButtonsGreen.SetOnClickListenerButtonNegative (_negativeButtonListener);
		}
		if (_closeButtonListener != null) {
			genericPopupTwoButtonsGreen.SetOnClickListenerButtonClose (_closeButtonListener);
		}
		genericPopupTwoButtonsGreen.SetFontSize (_fontSizeOverride);
		genericPopupTwoButtonsGreen.ShowTwoButtons (_textTitle, _textBody, _positiveTextButton, _negativeTextButton);
		delayedFullScreenBlock.SetActive (false);
	}

	/// <summary>
	/// Black counterpart of DelayedShowTwoButtonsWithClose, with separate negative and close
	/// listeners.
	/// </summary>
	private IEnumerator DelayedShowTwoButtonsBlackWithClose(string _textTitle, string _textBody, string _positiveTextButton, string _negativeTextButton, UnityAction _positiveButtonListener, UnityAction _negativeButtonListener, UnityAction _closeButtonListener, float _delay, int _fontSizeOverride) {
		if (_delay > 0.01f) {
			yield return new WaitForSeconds (_delay);
		}
		yield return new WaitForEndOfFrame ();
		if (_positiveButtonListener != null) {
			genericPopupTwoButtonsBlack.SetOnClickListenerButtonPositive (_positiveButtonListener);
		}
		if (_negativeButtonListener != null) {
			genericPopupTwoButtonsBlack.SetOnClickListenerButtonNegative (_negativeButtonListener);
		}
		if (_closeButtonListener != null) {
			genericPopupTwoButtonsBlack.SetOnClickListenerButtonClose (_closeButtonListener);
		}
		genericPopupTwoButtonsBlack.SetFontSize (_fontSizeOverride);
		genericPopupTwoButtonsBlack.ShowTwoButtons (_textTitle, _textBody, _positiveTextButton, _negativeTextButton);
		delayedFullScreenBlock.SetActive (false);
	}

	/// <summary>
	/// Black counterpart of DelayedShowTwoButtons. The negative listener uses the AndClose setter.
	/// </summary>
	private IEnumerator DelayedShowTwoButtonsBlack(string _textTitle, string _textBody, string _positiveTextButton, string _negativeTextButton, UnityAction _positiveButtonListener, UnityAction _negativeButtonListener, float _delay, int _fontSizeOverride) {
		if (_delay > 0.01f) {
			yield return new WaitForSeconds (_delay);
		}
		yield return new WaitForEndOfFrame ();
		if (_positiveButtonListener != null) {
			genericPopupTwoButtonsBlack.SetOnClickListenerButtonPositive (_positiveButtonListener);
		}
		if (_negativeButtonListener != null) {
			genericPopupTwoButtonsBlack.SetOnClickListenerButtonNegativeAndClose (_negativeButtonListener);
		}
		genericPopupTwoButtonsBlack.SetFontSize (_fontSizeOverride);
		genericPopupTwoButtonsBlack.ShowTwoButtons (_textTitle, _textBody, _positiveTextButton, _negativeTextButton);
		delayedFullScreenBlock.SetActive (false);
	}

	/// <summary>
	/// Green counterpart of DelayedShowTwoButtons. The negative listener uses the AndClose setter.
	/// </summary>
	private IEnumerator DelayedShowTwoButtonsGreen(string _textTitle, string _textBody, string _positiveTextButton, string _negativeTextButton, UnityAction _positiveButtonListener, UnityAction _negativeButtonListener, float _delay, int _fontSizeOverride) {
		if (_delay > 0.01f) {
			yield return new WaitForSeconds (_delay);
		}
		yield return new WaitForEndOfFrame ();
		if (_positiveButtonListener != null) {
			genericPopupTwoButtonsGreen.SetOnClickListenerButtonPositive (_positiveButtonListener);
		}
		if (_negativeButtonListener != null) {
			genericPopupTwoButtonsGreen.SetOnClickListenerButtonNegativeAndClose (_negativeButtonListener);
		}
		genericPopupTwoButtonsGreen.SetFontSize (_fontSizeOverride);
		genericPopupTwoButtonsGreen.ShowTwoButtons (_textTitle, _textBody, _positiveTextButton, _negativeTextButton);
		delayedFullScreenBlock.SetActive (false);
	}

	/// <summary>
	/// Font size is applied before ShowNoButtons so the text is laid out at the requested size.
	/// </summary>
	private IEnumerator DelayedShowNoButtons(string _textTitle, string _textBody, float _delay, int _fontSizeOverride) {
		if (_delay > 0.01f) {
			yield return new WaitForSeconds (_delay);
		}
		yield return new WaitForEndOfFrame ();
		genericPopupNoButtons.SetFontSize (_fontSizeOverride);
		genericPopupNoButtons.ShowNoButtons (_textTitle, _textBody);
		delayedFullScreenBlock.SetActive (false);
	}

	/// <summary>
	/// Only the positive listener can be replaced here. The popup's other buttons keep whatever
	/// they had.
	/// </summary>
	private IEnumerator DelayedShowOneButtonWithListener(string _textTitle, string _textBody, string _textButton, UnityAction _positiveButtonListener, float _delay, int _fontSizeOverride) {
		if (_delay > 0.01f) {
			yield return new WaitForSeconds (_delay);
		}
		yield return new WaitForEndOfFrame ();
		if (_positiveButtonListener != null) {
			genericPopup.SetOnClickListenerButtonPositive (_positiveButtonListener);
		}
		genericPopup.SetFontSize (_fontSizeOverride);
		genericPopup.ShowOneButton (_textTitle, _textBody, _textButton);
		delayedFullScreenBlock.SetActive (false);
	}

	/// <summary>
	/// Sets both listeners on the one-button popup but never calls SetFontSize, matching its Show
	/// method, which has no font size parameter.
	/// </summary>
	private IEnumerator DelayedShowOneButtonWithTwoListeners(string _textTitle, string _textBody, string _textButton, UnityAction _positiveButtonListener, UnityAction _negativeButtonListener, float _delay) {
		if (_delay > 0.01f) {
			yield return new WaitForSeconds (_delay);
		}
		yield return new WaitForEndOfFrame ();
		if (_positiveButtonListener != null) {
			genericPopup.SetOnClickListenerButtonPositive (_positiveButtonListener);
		}
		if (_negativeButtonListener != null) {
			genericPopup.SetOnClickListenerButtonNegativeAndClose (_negativeButtonListener);
		}
		genericPopup.ShowOneButton (_textTitle, _textBody, _textButton);
		delayedFullScreenBlock.SetActive (false);
	}

	/// <summary>
	/// Mapping: button 1 to positive, buttons 2 and 3 to Optional1 and Optional2, and the negative
	/// listener through the AndClose setter. Each is skipped when null.
	/// </summary>
	private IEnumerator DelayedShowThreeButtons(string _textTitle, string _textBody, string _button1Text, string _button2Text, string _button3Text, UnityAction _button1Listener, UnityAction _button2Listener, UnityAction _button3Listener, UnityAction _negativeButtonListener, float _delay) {
		if (_delay > 0.01f) {
			yield return new WaitForSeconds (_delay);
		}
		yield return new WaitForEndOfFrame ();
		if (_button1Listener != null) {
			genericPopupThreeButtonsInside.SetOnClickListenerButtonPositive (_button1Listener);
		}
		if (_button2Listener != null) {
			genericPopupThreeButtonsInside.SetOnClickListenerButtonOptional1 (_button2Listener);
		}
		if (_button3Listener != null) {
			genericPopupThreeButtonsInside.SetOnClickListenerButtonOptional2 (_button3Listener);
		}
		if (_negativeButtonListener != null) {
			genericPopupThreeButtonsInside.SetOnClickListenerButtonNegativeAndClose (_negativeButtonListener);
		}
		genericPopupThreeButtonsInside.ShowThreeButtons (_textTitle, _textBody, _button1Text, _button2Text, _button3Text);
		delayedFullScreenBlock.SetActive (false);
	}

	/// <summary>
	/// Same mapping on the black three-button popup.
	/// </summary>
	private IEnumerator DelayedShowThreeButtonsBlack(string _textTitle, string _textBody, string _button1Text, string _button2Text, string _button3Text, UnityAction _button1Listener, UnityAction _button2Listener, UnityAction _button3Listener, UnityAction _negativeButtonListener, float _delay) {
		if (_delay > 0.01f) {
			yield return new WaitForSeconds (_delay);
		}
		yield return new WaitForEndOfFrame ();
		if (_button1Listener != null) {
			genericPopupThreeButtonsInsideBlack.SetOnClickListenerButtonPositive (_button1Listener);
		}
		if (_button2Listener != null) {
			genericPopupThreeButtonsInsideBlack.SetOnClickListenerButtonOptional1 (_button2Listener);
		}
		if (_button3Listener != null) {
			genericPopupThreeButtonsInsideBlack.SetOnClickListenerButtonOptional2 (_button3Listener);
		}
		if (_negativeButtonListener != null) {
			genericPopupThreeButtonsInsideBlack.SetOnClickListenerButtonNegativeAndClose (_negativeButtonListener);
		}
		genericPopupThreeButtonsInsideBlack.ShowThreeButtons (_textTitle, _textBody, _button1Text, _button2Text, _button3Text);
		delayedFullScreenBlock.SetActive (false);
	}

	/// <summary>
	/// Adds button 4 on Optional3 to the three-button mapping. Each listener is skipped when null.
	/// </summary>
	private IEnumerator DelayedShowFourButtons(string _textTitle, string _textBody, string _button1Text, string _button2Text, string _button3Text, string _button4Text, UnityAction _button1Listener, UnityAction _button2Listener, UnityAction _button3Listener, UnityAction _button4Listener, UnityAction _negativeButtonListener, float _delay) {
		if (_delay > 0.01f) {
			yield return new WaitForSeconds (_delay);
		}
		yield return new WaitForEndOfFrame ();
		if (_button1Listener != null) {
			genericPopupFourButtonsInside.SetOnClickListenerButtonPositive (_button1Listener);
		}
		if (_button2Listener != null) {
			genericPopupFourButtonsInside.SetOnClickListenerButtonOptional1 (_button2Listener);
		}
		if (_button3Listener != null) {
			genericPopupFourButtonsInside.SetOnClickListenerButtonOptional2 (_button3Listener);
		}
		if (_button4Listener != null) {
			genericPopupFourButtonsInside.SetOnClickListenerButtonOptional3 (_button4Listener);
		}
		if (_negativeButtonListener != null) {
			genericPopupFourButtonsInside.SetOnClickListenerButtonNegativeAndClose (_negativeButtonListener);
		}
		genericPopupFourButtonsInside.ShowFourButtons (_textTitle, _textBody, _button1Text, _button2Text, _button3Text, _button4Text);
		delayedFullScreenBlock.SetActive (false);
	}

	/// <summary>
	/// Same mapping on the black four-button popup.
	/// </summary>
	private IEnumerator DelayedShowFourButtonsBlack(string _textTitle, string _textBody, string _button1Text, string _button2Text, string _button3Text, string _button4Text, UnityAction _button1Listener, UnityAction _button2Listener, UnityAction _button3Listener, UnityAction _button4Listener, UnityAction _negativeButtonListener, float _delay) {
		if (_delay > 0.01f) {
			yield return new WaitForSeconds (_delay);
		}
		yield return new WaitForEndOfFrame ();
		if (_button1Listener != null) {
			genericPopupFourButtonsInsideBlack.SetOnClickListenerButtonPositive (_button1Listener);
		}
		if (_button2Listener != null) {
			genericPopupFourButtonsInsideBlack.SetOnClickListenerButtonOptional1 (_button2Listener);
		}
		if (_button3Listener != null) {
			genericPopupFourButtonsInsideBlack.SetOnClickListenerButtonOptional2 (_button3Listener);
		}
		if (_button4Listener != null) {
			genericPopupFourButtonsInsideBlack.SetOnClickListenerButtonOptional3 (_button4Listener);
		}
		if (_negativeButtonListener != null) {
			genericPopupFourButtonsInsideBlack.SetOnClickListenerButtonNegativeAndClose (_negativeButtonListener);
		}
		genericPopupFourButtonsInsideBlack.ShowFourButtons (_textTitle, _textBody, _button1Text, _button2Text, _button3Text, _button4Text);
		delayedFullScreenBlock.SetActive (false);
	}
	#endregion

	#region HELPER FUNCTIONS
	/// <summary>
	/// Calls HideSilent on the no-button popup, which has no button of its own to close it.
	/// </summary>
	public void HideGenericPopupNoButtons() {
		genericPopupNoButtons.HideSilent ();
	}

	/// <summary>
	/// Reaches through AssetsManager.Instance rather than a field of this class, so it needs that
	/// singleton to exist.
	/// </summary>
	public void HidePurchasingView() {
		AssetsManager.Instance.purchasingViewManager.Hide();
	}
	#endregion

	#region REFERENCES
	/// <summary>
	/// Also read through AssetsManager.Instance, not stored here.
	/// </summary>
	public PurchasingViewManager GetPurchasingViewManager() {
		return AssetsManager.Instance.purchasingViewManager;
	}

	public FaderManager GetFader() {
		return fader;
	}

	public PopupStoryRestartManager GetStoryRestartPopup() {
		return storyRestartPopup;
	}

	public PopupProfileUIDInput GetPopupProfileUIDInput() {
		return popupProfileUIDInput;
	}

	public PopupProfileMessageInput GetPopupProfileMessageInput() {
		return popupProfileMessageInput;
	}

	/// <summary>
	/// Also read through AssetsManager.Instance, like the purchasing view.
	/// </summary>
	public CutsceneViewManager GetCutsceneViewManager() {
		return AssetsManager.Instance.cutsceneViewManager;
	}
	#endregion

	#region FADER
	/// <summary>
	/// Sets both fade durations to 0.5 s. Reset calls this right after fader.Reset, so these are
	/// the durations in effect when Reset returns.
	/// </summary>
	public void SetStandardFaderParams() {
		fader.SetFadeInDuration (0.5f);
		fader.SetFadeOutDuration (0.5f);
	}
	public void EnableRestartFade() {
		restartFade.SetActive (true);
	}
	public void DisableRestartFade() {
		restartFade.SetActive(false);
	}

	/// <summary>
	/// Goes through AssetsManager.Instance and passes false to the cutscene view's Hide.
	/// </summary>
	public void HideCutsceneViewManager() {
		AssetsManager.Instance.cutsceneViewManager.Hide(false);
	}
	#endregion

	#region RESET
	/// <summary>
	/// Returns the layer to its hidden default. It runs from Awake and can be called at any time.
	/// It deactivates the nine generic popups, both overlays and their labels, and seven
	/// specialized popups. The username, password, profile, save-slot and story-restart popups and
	/// restartFade are left as they are. Running Delayed coroutines are not stopped, so a popup
	/// requested before Reset can still appear after it.
	/// </summary>
	public void Reset() {
		mainGroup.SetActive (true);

		fader.Reset ();
		SetStandardFaderParams ();
		// Lowers the FreezeUX blocker. delayedFullScreenBlock is lowered at the end of this
		// method.
		fullScreenBlock.SetActive (false);

		// Deactivates the popups directly instead of through their managers' hide calls.
		genericPopup.gameObject.SetActive (false);
		genericPopupNoButtons.gameObject.SetActive (false);
		genericPopupTwoButtons.gameObject.SetActive (false);
		genericPopupTwoButtonsBlack.gameObject.SetActive (false);
		genericPopupTwoButtonsGreen.gameObject.SetActive (false);
		genericPopupThreeButtonsInside.gameObject.SetActive (false);
		genericPopupThreeButtonsInsideBlack.gameObject.SetActive (false);
		genericPopupFourButtonsInside.gameObject.SetActive (false);
		genericPopupFourButtonsInsideBlack.gameObject.SetActive (false);

		// Deactivates the overlays directly, so no hide animation plays. A later Show sees them
		// inactive and starts the show animation again.
		connectingAnimation.gameObject.SetActive (false);
		connectingAnimationShadow.gameObject.SetActive (false);
		connectingAnimationTextProgress.gameObject.SetActive (false);
		connectingAnimationTextHint.gameObject.SetActive (false);
		connectingAnimationTop.gameObject.SetActive (false);
		connectingAnimationTopTextProgress.gameObject.SetActive (false);
		connectingAnimationTopTextHint.gameObject.SetActive (false);

		// Specialized popups reset here. Popups not listed keep their current state.
		settingsPopup.gameObject.SetActive (false);
		socialPopup.gameObject.SetActive (false);
		popupRemoveAds.gameObject.SetActive (false);
		popupOnlineResources.gameObject.SetActive (false);
		popupPromoCodes.gameObject.SetActive (false);
		popupGenericNotification.gameObject.SetActive (false);
		popupOfferManager.gameObject.SetActive (false);

		popupOfferManager.gameObject.SetActive (false);

		// Lowered last, so any input blocked by a popup request is released once Reset has
		// finished.
		delayedFullScreenBlock.SetActive (false);
	}
#endregion
}
