/*
 * Drives one live-event card in a UI carousel: SetContent fills its images, logo placement,
 * localized title and button listeners from a ConfigRecord and an AssetLiveEventContent, then
 * picks a locked or unlocked state. While locked, Update counts down the record's SecondaryRange
 * and calls UnlockEvent once it drops below one second. While unlocked, Update counts down
 * PrimaryRange and swaps the timer tag for an "event ended" tag once it runs out. SetEffectsOnSnap
 * and SetEffectsOnEndSnap are called from outside to highlight the card as it snaps in and out of
 * focus. SetContent must run before the first Update, since Update reads the stored record.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CardItem : MonoBehaviour
{
    [HideInInspector] public int index;
    public Image thumbnail;
    public Image logo;
    public Image stroke;
    public Image flash;
    public GameObject tagTimerCurrentValue;
    public TextMeshProUGUI tagTimerText;
    public GameObject tagTimerEnd;
    public TextMeshProUGUI tagTimerEndText;
    public TextMeshProUGUI itemTagText;
    public TextMeshProUGUI message;
    public TextMeshProUGUI messageV2;
    public Button openFocusButton;
    public Button openPopUpButton;
    public TextMeshProUGUI openPopUpTimerText;
    public GameObject innerShadow;
    public Button liveEventLocked;
    public TextMeshProUGUI liveEventLockedTimerText;

    /// <summary>
    /// Record given to SetContent, read later by Update, OnLanguageChange, UnlockEvent and
    /// OpenEventLink; its two ranges supply the unlock and end countdowns.
    /// </summary>
    private ConfigRecord assetLiveEventInfoBridge;
    /// <summary>
    /// Set once when the PrimaryRange countdown ends, so the ended tag is shown a single time and
    /// the live timer stops updating.
    /// </summary>
    private bool b_UnlockCommonEventTimerExpired;
    /// <summary>
    /// False while the card waits for its unlock countdown; it selects which branch Update runs.
    /// </summary>
    private bool _isUnlockEventActive;
    private bool _isNews;
    /// <summary>
    /// Records that the locked button and message were moved down 70 units, so UnlockEvent moves
    /// them back exactly once.
    /// </summary>
    private bool _isEventTimeless;
    /// <summary>
    /// Keeps the caller's focus callback so a later SetContent can remove it before adding the new
    /// one.
    /// </summary>
    private UnityAction _focusCall;

    private void OnOpenPopUpClicked()
    {
        ShowEventSoonPopup();
    }

    /// <summary>
    /// Stroke fades in over 0.1 s while the flash fades out over the given duration; the
    /// CanvasGroup is reset to fully opaque first because Awake hides it on non-zero tiers.
    /// </summary>
    public void SetEffectsOnSnap(Transform t, float duration)
    {
        if (DeviceTierUtility.GetPrimaryDeviceTier() != 0 && stroke.GetComponent<CanvasGroup>() != null)
        {
            stroke.GetComponent<CanvasGroup>().alpha = 1f;
        }

        ImageTweenExtensions.TweenImageAlpha(stroke, 0f, 255f, 0.1f, Ease.Linear, null);
        ImageTweenExtensions.TweenImageAlpha(flash, 255f, 0f, duration, Ease.Flash, null);
    }

    /// <summary>
    /// Expects aec.thumbnailLargeFramesFront to hold at least one frame, because frame 0 becomes
    /// the static sprite before the animation component takes over.
    /// </summary>
    public void SetContent(ConfigRecord aelib, AssetLiveEventContent aec, UnityAction theCall)
    {
        if (null != innerShadow)
        {
            innerShadow.GetComponent<Image>().color = new Color(1f, 1f, 1f, aec.innerShadowFrontAlpha);
        }

        index = aec.index;
        assetLiveEventInfoBridge = aelib;
        thumbnail.sprite = aec.thumbnailLargeFramesFront[0];

        // The frame animation component is added only once per card; on reuse only its interval
        // and frames are replaced.
        if (thumbnail.gameObject.GetComponent<ImageFrameAnimation>() == null) {
            thumbnail.gameObject.AddComponent<ImageFrameAnimation>();
            thumbnail.GetComponent<ImageFrameAnimation>().frameChangeInterval = aec.frameChangeInterval;
            thumbnail.GetComponent<ImageFrameAnimation>().framesSD = aec.thumbnailLargeFramesFront.ToArray();
        } else {
            thumbnail.GetComponent<ImageFrameAnimation>().frameChangeInterval = aec.frameChangeInterval;
            thumbnail.GetComponent<ImageFrameAnimation>().framesSD = aec.thumbnailLargeFramesFront.ToArray();
        }
        logo.sprite = aec.logo;
        logo.SetNativeSize();

        int customX = 0;
        int customY = 0;
        // First entry whose language matches the selected one wins, and its offset is added to the
        // base, e.g. base X 10 with a custom X of 5 places the logo at X 15; with no match both
        // extras stay 0.
        if (aec.customLanguageLogoOffset != null) {
            for (int i = 0; i < aec.customLanguageLogoOffset.Count; i++) {
              if (aec.customLanguageLogoOffset[i].language.Equals(LanguageManager.SharedInstance.GetSelectedLanguage().ToString())) {
                customX = aec.customLanguageLogoOffset[i].logoOffsetX;
                customY = aec.customLanguageLogoOffset[i].logoOffsetY;
                break;
              }
            }
        }
        logo.rectTransform.anchoredPosition = new Vector2(aec.logoOffsetX + customX, aec.logoOffsetY + customY);
        logo.rectTransform.localScale = Vector3.one * aec.logoScaleFactor;

        // Both possible listeners are removed first so a recycled card never fires an old callback
        // next to the new one.
        openFocusButton.onClick.RemoveListener(OnOpenFocusButtonClicked);
        if (_focusCall != null) openFocusButton.onClick.RemoveListener(_focusCall);
        _focusCall = theCall;
        // An empty Suffix sends focus clicks to the caller's callback; otherwise the click opens
        // the link decoded from Suffix.
        if (assetLiveEventInfoBridge.Suffix.Length == 0)
        {
            openFocusButton.onClick.AddListener(theCall);
        }
        else
        {
            openFocusButton.onClick.AddListener(OnOpenFocusButtonClicked);
        }

        openPopUpButton.onClick.RemoveListener(OnOpenPopUpClicked);
        openPopUpButton.onClick.AddListener(OnOpenPopUpClicked);


        if(null != liveEventLocked){liveEventLocked.onClick.RemoveListener(OnLiveEventLockedClicked); liveEventLocked.onClick.AddListener(OnLiveEventLockedClicked);}

        // The title needs index and the stored record, so this call must come after both are
        // assigned above.
        OnLanguageChange();
        // A positive unlock time leaves the card locked: the early return keeps
        // _isUnlockEventActive false, so Update runs the countdown and unlocks it later.
        if (aelib.SecondaryRange.GetRemaining() > 0f) // events unlock timer
        {
            if(null != liveEventLocked) {
                liveEventLocked.gameObject.SetActive(true);
                if (null != liveEventLockedTimerText)
                {
                    liveEventLockedTimerText.SetText(AppUtilities.FormatClockSeconds((int)aelib.SecondaryRange.GetRemaining()));
                }
                // The -70 shift is applied only once even if SetContent runs again on a locked
                // card, because the flag blocks a repeat.
                if ( !_isEventTimeless ) {
                    LayoutHelper.SetVerticalOffset(liveEventLocked.gameObject.GetComponent<RectTransform>(), 0, -70 );
                    LayoutHelper.SetVerticalOffset(message.GetComponent<RectTransform>(), 0, -70 );
                    _isEventTimeless = true;
                }
            } else {
                openPopUpButton.gameObject.SetActive(true);
            }

            openPopUpTimerText.SetText(AppUtilities.FormatClockSeconds((int)aelib.SecondaryRange.GetRemaining()));

            return;
        }
        _isUnlockEventActive = true;
        openFocusButton.gameObject.SetActive(true);
        // Message events are marked as news and get no timer tag; the listed reward kinds show the
        // timer tag; any other kind shows neither.
        switch (aelib.Kind)
        {
            default:
                break;
            case LiveEventReward.liveEventMessage:
                _isNews = true;
                break;
            case LiveEventReward.liveEventFreeTea:
                tagTimerCurrentValue.gameObject.SetActive(true);
                break;
            case LiveEventReward.liveEventFreeDiamonds:
                tagTimerCurrentValue.gameObject.SetActive(true);
                break;
            case LiveEventReward.liveEventFreeStory:
                tagTimerCurrentValue.gameObject.SetActive(true);
                break;
            case LiveEventReward.liveEventBonusStory:
                tagTimerCurrentValue.gameObject.SetActive(true);
                break;
            case LiveEventReward.liveEventFreeAvatar:
                tagTimerCurrentValue.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Fades the stroke out on non-zero device tiers only, resetting its CanvasGroup first so the
    /// tween is visible.
    /// </summary>
    public void SetEffectsOnEndSnap()
    {
        if (DeviceTierUtility.GetPrimaryDeviceTier() != 0)
        {
            if (stroke.GetComponent<CanvasGroup>() != null)
            {
                stroke.GetComponent<CanvasGroup>().alpha = 1f;
            }

            ImageTweenExtensions.TweenImageAlpha(stroke, 255f, 0f, 0.1f, Ease.Linear, null);
        }
    }

    /// <summary>
    /// Priority 0 shows the title in message, any other value in messageV2; the unused field is
    /// hidden. The key is "liveeventcontent" plus the card index, so index 3 reads
    /// "liveeventcontent3".
    /// </summary>
    public void OnLanguageChange()
    {
      if ( assetLiveEventInfoBridge.Priority == 0 )
      {
        message.gameObject.SetActive(true);
        message.text = AssetQueries.GetString("liveeventcontent" + index, "liveeventstitles", LanguageManager.SharedInstance.GetSelectedLanguage());

        message.SetText(AssetQueries.GetString("liveeventcontent" + index, "liveeventstitles", LanguageManager.SharedInstance.GetSelectedLanguage()));
        messageV2.gameObject.SetActive(false);
      }
      else
      {
        messageV2.gameObject.SetActive(true);

        messageV2.text = AssetQueries.GetString("liveeventcontent" + index, "liveeventstitles", LanguageManager.SharedInstance.GetSelectedLanguage());
        messageV2.SetText(AssetQueries.GetString("liveeventcontent" + index, "liveeventstitles", LanguageManager.SharedInstance.GetSelectedLanguage()));
        message.gameObject.SetActive(false);
      }
      // Refreshes the ended label in the new language only if the event has already expired.
      if(b_UnlockCommonEventTimerExpired)
        tagTimerEndText.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("eventended"));
    }

    private void Update()
    {
        if(_isUnlockEventActive)
        {
            if(!_isNews)
            {
                // The end is detected when under one second remains, so the timer never shows zero
                // before switching to the ended tag.
                if(!b_UnlockCommonEventTimerExpired && assetLiveEventInfoBridge.PrimaryRange.GetRemaining() < 1f)
                {
                    b_UnlockCommonEventTimerExpired = true;
                    tagTimerCurrentValue.gameObject.SetActive(false);
                    tagTimerEnd.gameObject.SetActive(true);
                    tagTimerEndText.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("eventended"));
                }

                if(!b_UnlockCommonEventTimerExpired && assetLiveEventInfoBridge != null && assetLiveEventInfoBridge.PrimaryRange != null)
                {
                    tagTimerText.SetText(AppUtilities.FormatClockSeconds((int)assetLiveEventInfoBridge.PrimaryRange.GetRemaining()));

                    // A visible record hides the timer through alpha 0 while the timer object
                    // itself stays active.
                    if(assetLiveEventInfoBridge.IsVisible)
                    {
                        tagTimerCurrentValue.GetComponent<CanvasGroup>().alpha = 0f;
                    }
                    else
                    {
                        tagTimerCurrentValue.GetComponent<CanvasGroup>().alpha = 1f;
                    }
                }
            }
        }
        else
        {
            // Below one second left, the card unlocks on this frame; the flag is set first so
            // later frames take the unlocked branch.
            if(assetLiveEventInfoBridge.SecondaryRange.GetRemaining() >= 1f)
            {
                openPopUpTimerText.SetText(AppUtilities.FormatClockSeconds((int)assetLiveEventInfoBridge.SecondaryRange.GetRemaining()));
                if (null != liveEventLockedTimerText)
                {
                    liveEventLockedTimerText.SetText(AppUtilities.FormatClockSeconds((int)assetLiveEventInfoBridge.SecondaryRange.GetRemaining()));
                }
            }
            else
            {
                _isUnlockEventActive = true;
                UnlockEvent();
            }
        }
    }

    void OnEnable()
    {
        // Resets the shadow to opaque white each time the card is enabled, replacing the alpha
        // SetContent set from innerShadowFrontAlpha.
        if (innerShadow != null)
            innerShadow.GetComponent<Image>().color = Color.white;
    }

    private void Awake()
    {
        _isEventTimeless = false;
        // Hides the stroke at start on non-zero tiers; the snap effects raise the CanvasGroup
        // again.
        if (DeviceTierUtility.GetPrimaryDeviceTier() != 0)
        {
            if (stroke.GetComponent<CanvasGroup>() != null)
            {
                stroke.GetComponent<CanvasGroup>().alpha = 0f;
            }
        }
    }

    private void OnLiveEventLockedClicked()
    {
        ShowEventSoonPopup();
    }

    /// <summary>
    /// Undoes the locked layout: hides the lock button, moves it and the message back up 70 units
    /// if they were moved, and shows the timer tag for every kind except message events.
    /// </summary>
    private void UnlockEvent()
    {
        if (null != liveEventLocked)
        {
            liveEventLocked.gameObject.SetActive(false);
            if ( _isEventTimeless )
            {
                LayoutHelper.SetVerticalOffset(liveEventLocked.gameObject.GetComponent<RectTransform>(), 0, 70 );
                LayoutHelper.SetVerticalOffset(message.GetComponent<RectTransform>(), 0, 70 );
                _isEventTimeless = false;
            }
        }

        openPopUpButton.gameObject.SetActive(false);
        openFocusButton.gameObject.SetActive(true);
        _isNews = assetLiveEventInfoBridge.Kind == LiveEventReward.liveEventMessage;
        tagTimerCurrentValue.gameObject.SetActive(!_isNews);
    }

    private void ShowEventSoonPopup()
    {
        // Both locked buttons lead here, so a click before unlock only shows a localized "event
        // soon" popup.
        CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("eventsoon"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f, 28);
    }

    private void OnOpenFocusButtonClicked()
    {
        OpenEventLink();
    }

    /// <summary>
    /// Suffix is Base64-decoded into the URL; any exception from decoding or opening is logged and
    /// not rethrown, so a bad value leaves the card working.
    /// </summary>
    private void OpenEventLink()
    {
        try
        {
            Application.OpenURL(AppUtilities.DecodeBase64Text(assetLiveEventInfoBridge.Suffix));
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
    }
}
