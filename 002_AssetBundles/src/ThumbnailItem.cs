/*
 * Drives one anthology card in a scrolling list. SetContent fills the card from a preview record,
 * keeps the preview, hint key and tag sprites, then calls OnLanguageChange to load the localized
 * title, description and genre line. Large cards show an animated frame sequence and wire the
 * focus button directly; small cards show a static thumbnail and keep the focus action for
 * OpenFocusPanelOnPointerUp. Snap and pointer methods tween the alpha of the stroke and flash
 * images. While enabled, the card hides its tag icon when a dispatched index matches its preview,
 * and Update toggles the free-play marker from live-event state every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using DG.Tweening;

public class ThumbnailItem : MonoBehaviour {
    /// <summary>
    /// Event name used both to register in OnEnable and to unregister in OnDisable, so both sides
    /// must keep using this one constant.
    /// </summary>
    public const string onNeedToHideThumbnailTagObject = "OnNeedToHideThumbnailTagObject";
    /// <summary>
    /// Overwritten by SetContent from the preview; OnLanguageChange and Update build their lookup
    /// keys from it.
    /// </summary>
    public int index;
    public Image thumbnail;
    public Image logo;
    public Image stroke;
    public Image flash;
    public Image playingIconTag;
    public Image itemTagIcon;
    public GameObject ratingGameObject;
    public Image itemRatingIcon;
    public Image itemRatingIconImage;
    public Image itemVotesIconImage;
    public TextMeshProUGUI itemTagText;
    public TextMeshProUGUI title;
    public TextMeshProUGUI description;
    public TextMeshProUGUI rating;
    public AnimationCanvasGroupAlpha genresObjectAnimation;
    public TextMeshProUGUI genresText;
    public Image autographImage;
    /// <summary>
    /// Chooses the layout: large cards get the frame animation, full-size logo fields, a genre line
    /// and an empty title; small cards get the small sprites, a localized title and a truncated
    /// description.
    /// </summary>
    public bool isLarge;
    public Button openFocusButton;
    public Image filterIcon;
    public Sprite[] filterSprites;
    public GameObject innerShadow;
    public GameObject freePlayModeObj;
    public GameObject miniLoadingAnimation;
    /// <summary>
    /// Set only for small cards and invoked by OpenFocusPanelOnPointerUp; large cards route clicks
    /// through openFocusButton instead.
    /// </summary>
    private UnityEngine.Events.UnityAction openFocusAction;
    /// <summary>
    /// Enum name of the current hint, kept so OnLanguageChange can resolve the tag text again after
    /// a language switch.
    /// </summary>
    private string hintKey;
    private Sprite defaultTagSprite;
    private Sprite inDevelopmentTagSprite;
    private Sprite completedTagSprite;
    private StoryFilter filter = StoryFilter.filterNone;
    /// <summary>
    /// Last preview applied; UpdateGraphics compares new previews against it and HideTagIfCurrent
    /// matches its index.
    /// </summary>
    private AssetAnthologyPreview2 preview;
    public void FlashOnPointerUp (float duration) {
        // Fades the flash back out, the reverse of FlashOnPointerDown.
        ImageTweenExtensions.TweenImageAlpha (flash, 255f, 0f, duration, Ease.Flash, null);
    }
    /// <summary>
    /// Returns with the loader hidden when the balance flag is set, when no preview is stored, or
    /// when the stored preview has more than one display frame. A large card given a different
    /// preview swaps in its frames only if the stored preview has playback and the new one does
    /// not; otherwise it shows the loader. Small cards, or the same preview, change nothing.
    /// </summary>
    public void UpdateGraphics (AssetAnthologyPreview2 anthologyPreview) {
        if (GameBalanceConfig.Instance.IsFdmvaSet ()) {
            HideMiniLoadingAnimation ();
            return;
        }
        if (null == preview || (null != preview && preview.GetDisplayFramesVariant07 ().Count > 1)) {
            HideMiniLoadingAnimation ();
            return;
        }
        if (isLarge && null != anthologyPreview && null != preview && anthologyPreview != preview) {
            if (AssetQueries.IsPlaybackAvailableForAnthology (preview) == true && AssetQueries.IsPlaybackAvailableForAnthology (anthologyPreview) == false) {
                thumbnail.sprite = anthologyPreview.GetDisplayFramesVariant07 () [0];
                if (thumbnail.gameObject.GetComponent<ImageFrameAnimation> () != null) {
                    // DestroyImmediate is used because Destroy is deferred to the end of the
                    // frame, and the GetComponent calls below could then still return the old
                    // component instead of the one added next.
                    DestroyImmediate (thumbnail.gameObject.GetComponent<ImageFrameAnimation> ());
                }
                thumbnail.gameObject.AddComponent<ImageFrameAnimation> ();
                thumbnail.GetComponent<ImageFrameAnimation> ().frameChangeInterval = anthologyPreview.frameChangeInterval;
                thumbnail.GetComponent<ImageFrameAnimation> ().framesSD = anthologyPreview.GetDisplayFramesVariant07 ().ToArray ();
                // A negative pauseFrame means no pause, stored as -1 with a zero pause time.
                if (anthologyPreview.pauseFrame >= 0) {
                    thumbnail.GetComponent<ImageFrameAnimation> ().pauseFrame = anthologyPreview.pauseFrame;
                    thumbnail.GetComponent<ImageFrameAnimation> ().pauseTime = anthologyPreview.pauseTime;
                } else {
                    thumbnail.GetComponent<ImageFrameAnimation> ().pauseFrame = -1;
                    thumbnail.GetComponent<ImageFrameAnimation> ().pauseTime = 0f;
                }
                logo.sprite = anthologyPreview.logo;
                logo.SetNativeSize ();
                logo.rectTransform.anchoredPosition = new Vector2 (anthologyPreview.logoOffsetX, anthologyPreview.logoOffsetY);
                // Scale is reset to one before the factor is applied, so swapping previews
                // repeatedly does not compound the scale.
                logo.rectTransform.localScale = new Vector3 (1f, 1f, 1f);
                logo.rectTransform.localScale = (logo.rectTransform.localScale * anthologyPreview.logoScaleFactor);
                // Stored so the next call compares against this preview and the tag event matches
                // its index.
                preview = anthologyPreview;
                HideMiniLoadingAnimation ();
                return;
            } else {
                ShowMiniLoadingAnimation ();
            }
        }
    }
    /// <summary>
    /// Keeps the hint key so a later language change shows the same tag in the new language.
    /// </summary>
    public void UpdateAnthologieHint (StoryHint hint) {
        this.hintKey = hint.ToString ();
        itemTagText.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected (hint.ToString ());
        UpdateTagIcon (hint);
    }
    public void OnLanguageChange () {
        // The key is "anthology" plus the index, so index 3 looks up "anthology3"; results ending
        // in "_not_found" count as missing and leave the current text in place.
        string description = AssetQueries.GetString ("anthology" + index.ToString (), "anthologiesdesc", LanguageManager.SharedInstance.GetSelectedLanguage ());
        if (description != null && !description.EndsWith ("_not_found")) {
            this.description.text = description;
            this.description.SetText (description, true);
        }
        itemTagText.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected (hintKey);
        if (!isLarge) {
            string title = AssetQueries.GetString ("anthology" + index.ToString (), "anthologiestitle", LanguageManager.SharedInstance.GetSelectedLanguage ());
            if (title != null && !title.EndsWith ("_not_found")) {
                this.title.text = title;
                this.title.SetText (title, true);
                // Truncation runs only on small cards and only after a title was found.
                TruncateDescription ();
            }
        } else {
            this.title.text = "";
            this.title.SetText ("", true);
            AssetAnthology anthology = AssetQueries.GetAnthologyByIndex (index);
            if (null != anthology && null != genresText) {
                AnthologyDescriptor header = JsonRecordLoader.FindEntryByIdF (anthology.header.index);
                if (header != null) {
                    string ageRating = "";
                    if (header.AgeRating.Length > 0) {
                        ageRating = header.AgeRating.ToString ();
                    }
                    System.Collections.Generic.List<string> tokensList = new System.Collections.Generic.List<string> ();
                    tokensList.Add (header.PrimaryFilter.ToString ());
                    tokensList.Add (header.SecondaryFilter.ToString ());
                    tokensList.Add (header.TertiaryFilter.ToString ());
                    // Each Remove drops one occurrence, so three calls strip every filterNone
                    // among the three slots; for example primary X with the other two set to
                    // filterNone leaves just [X].
                    tokensList.Remove (StoryFilter.filterNone.ToString ());
                    tokensList.Remove (StoryFilter.filterNone.ToString ());
                    tokensList.Remove (StoryFilter.filterNone.ToString ());
                    // At most two genres are shown; a third real filter is dropped.
                    if (tokensList.Count == 3) {
                        tokensList.RemoveAt (2);
                    }
                    string genres = "";
                    // Genres are joined with bullets, so [A, B] gives "A • B", and a non-empty age
                    // rating is appended after one more bullet.
                    for (int i = 0; i < tokensList.Count; i++) {
                        genres += LocalizedTextProvider.Default.GetDecodedTextByKeySelected (tokensList [i]);
                        if (i != tokensList.Count - 1) {
                            genres += " • ";
                        }
                    }
                    if (ageRating.Length > 0) {
                        genres += " • " + ageRating;
                    }
                    genresText.text = genres;
                    genresText.SetText (genres, true);
                }
            }
        }
    }
    public void OpenFocusPanelOnPointerUp () {
        // Only valid on a small card after SetContent has stored the action.
        openFocusAction.Invoke ();
    }
    public void SetEffectsOnEndSnap () {
        // On any device tier other than 0 the stroke's CanvasGroup is made visible before the
        // stroke image fades out.
        if ((int) DeviceTierUtility.GetPrimaryDeviceTier () != 0) {
            if (stroke.GetComponent<CanvasGroup> () != null) {
                stroke.GetComponent<CanvasGroup> ().alpha = 1f;
            }
            ImageTweenExtensions.TweenImageAlpha (stroke, 255f, 0f, 0.1f, Ease.Linear, null);
        }
        if (null != genresObjectAnimation) {
            // End of snap plays the genre animation with direction true; SetEffectsOnSnap plays it
            // with false.
            genresObjectAnimation.SetDirection (true);
            genresObjectAnimation.PlayAnimation (false);
        }
    }
    void Update () {
        // Polled every frame: the free-play marker follows whether the free-story live event
        // covers this anthology's first story, and SetActive is called only when the state
        // actually differs.
        if (LiveEventsManager.Instance.LiveEventActive (LiveEventReward.liveEventFreeStory, AssetQueries.GetFirstAnthologyStoryIndex (index), -1) == true) {
            if (null != freePlayModeObj && freePlayModeObj.gameObject.activeSelf == false) {
                freePlayModeObj.gameObject.SetActive (true);
            }
        } else {
            if (null != freePlayModeObj && freePlayModeObj.gameObject.activeSelf == true) {
                freePlayModeObj.gameObject.SetActive (false);
            }
        }
    }
    void OnDisable () {
        // Pairs with the registration in OnEnable so inactive cards ignore the tag event.
        EventDispatcher.Instance.UnregisterHandler (onNeedToHideThumbnailTagObject, HideTagIfCurrent);
    }
    public void ShowMiniLoadingAnimation () {
        if (null != miniLoadingAnimation && miniLoadingAnimation.activeSelf == false) {
            miniLoadingAnimation.SetActive (true);
        }
    }
    private void HideTagIfCurrent () {
        // The index is read from the dispatcher's current payload while the event is being
        // handled.
        int payloadIndex = EventDispatcher.Instance.GetIntPayload ();
        if (null != preview && payloadIndex == preview.index) {
            itemTagIcon.gameObject.SetActive (false);
        }
    }
    private void UpdateTagIcon (StoryHint hint) {
        // The sprite is picked per hint, but hintNone hides the icon whatever sprite was assigned.
        if (hint == StoryHint.hintInDevelopment) {
            itemTagIcon.sprite = inDevelopmentTagSprite;
        } else if (hint == StoryHint.hintCompleted) {
            itemTagIcon.sprite = completedTagSprite;
        } else {
            itemTagIcon.sprite = defaultTagSprite;
        }
        if (hint == StoryHint.hintNone) {
            itemTagIcon.gameObject.SetActive (false);
        } else {
            itemTagIcon.gameObject.SetActive (true);
        }
    }
    void Awake () {
        // On tiers other than 0 the stroke's CanvasGroup starts transparent until a snap raises
        // it.
        if ((int) DeviceTierUtility.GetPrimaryDeviceTier () != 0) {
            if (stroke.GetComponent<CanvasGroup> () != null) {
                stroke.GetComponent<CanvasGroup> ().alpha = 0f;
            }
        }
    }
    private void TruncateDescription () {
        // Forces a layout pass so textInfo reflects the description just set before its character
        // count is read.
        Canvas.ForceUpdateCanvases ();
        try {
            if (description.text.Length > 0 && description.textInfo != null) {
                // Starts from the rendered character count and takes more off on wider screens; at
                // aspect 2.35 with 100 characters only the 2.3 branch matches, giving 76.
                int maxCharacters = description.textInfo.characterCount;
                if (DisplayQualityManager.GetAspectRatio () > 2.5f && maxCharacters > 40) {
                    maxCharacters -= 40;
                }
                else if (DisplayQualityManager.GetAspectRatio () > 2.4f && maxCharacters > 32) {
                    maxCharacters -= 32;
                }
                else if (DisplayQualityManager.GetAspectRatio () > 2.3f && maxCharacters > 24) {
                    maxCharacters -= 24;
                }
                else if (DisplayQualityManager.GetAspectRatio () > 2.2f && maxCharacters > 16) {
                    maxCharacters -= 16;
                }
                else if (DisplayQualityManager.GetAspectRatio () > 2.1f && maxCharacters > 8) {
                    maxCharacters -= 8;
                }
                string truncated = this.description.text;
                int textLength = this.description.text.Length;
                string ellipsis = "...";
                // With a limit of 76 and 90 characters, the text is cut to 73 so that "..." fits,
                // the loop then strips trailing punctuation or whitespace, and the ellipsis is
                // appended.
                if (textLength > maxCharacters) {
                    truncated = truncated.Remove (maxCharacters - ellipsis.Length);
                    // Index maxCharacters minus i is always the current last character, because
                    // each Remove shortens the string by one as i grows by one.
                    for (int i = ellipsis.Length + 1; char.IsPunctuation (truncated [maxCharacters - i]) || char.IsWhiteSpace (truncated [maxCharacters - i]); i++) {
                        truncated = truncated.Remove (maxCharacters - i);
                    }
                    truncated += ellipsis;
                    this.description.text = truncated;
                    this.description.SetText (truncated, true);
                }
            }
        } catch (System.Exception exception) {
            // Any exception during measuring or trimming replaces the description with this
            // literal and logs the exception.
            description.text = "string_not_found";
            description.SetText ("string_not_found", true);
            AppUtilities.LogExceptionWithPrefix (exception);
        }
    }
    public void SetEffectsOnSnap (Transform target, float flashDuration) {
        if ((int) DeviceTierUtility.GetPrimaryDeviceTier () != 0) {
            if (stroke.GetComponent<CanvasGroup> () != null) {
                stroke.GetComponent<CanvasGroup> ().alpha = 1f;
            }
        }
        // The stroke fades in and the flash fades out on every tier; only the CanvasGroup step
        // above depends on the tier.
        ImageTweenExtensions.TweenImageAlpha (stroke, 0f, 255f, 0.1f, Ease.Linear, null);
        ImageTweenExtensions.TweenImageAlpha (flash, 255f, 0f, flashDuration, Ease.Flash, null);
        if (null != genresObjectAnimation) {
            genresObjectAnimation.SetDirection (false);
            genresObjectAnimation.PlayAnimation (false);
        }
    }
    public void HideMiniLoadingAnimation () {
        if (null != miniLoadingAnimation && miniLoadingAnimation.activeSelf == true) {
            miniLoadingAnimation.SetActive (false);
        }
    }
    public void FlashOnPointerDown (float duration) {
        ImageTweenExtensions.TweenImageAlpha (flash, 0f, 255f, duration, Ease.Flash, null);
    }
    /// <summary>
    /// Order matters: the preview, index, hint key and tag sprites are stored before UpdateTagIcon
    /// and OnLanguageChange read them. A positive score level swaps the rating icon for the votes
    /// icon, and a null scoreData hides the whole rating object.
    /// </summary>
    public void SetContent (AssetAnthologyPreview2 anthologyPreview, UnityEngine.Events.UnityAction openFocusAction, StoryHint hint, Sprite defaultTagSprite, Sprite inDevelopmentTagSprite, Sprite completedTagSprite, ScoreData scoreData, StoryFilter storyFilter) {
        preview = anthologyPreview;
        if (null != innerShadow) {
            innerShadow.GetComponent<Image> ().color = new Color (1f, 1f, 1f, anthologyPreview.innerShadowFrontAlpha);
        }
        filter = storyFilter;
        index = anthologyPreview.index;
        this.hintKey = hint.ToString ();
        this.defaultTagSprite = defaultTagSprite;
        this.inDevelopmentTagSprite = inDevelopmentTagSprite;
        this.completedTagSprite = completedTagSprite;
        UpdateTagIcon (hint);
        // Indexed by the numeric filter value, so filterSprites needs an element for every
        // StoryFilter value; a value of 2 uses element 2.
        filterIcon.sprite = filterSprites [(int) storyFilter];
        filterIcon.SetNativeSize ();
        if (null != itemRatingIconImage) {
            itemRatingIconImage.gameObject.SetActive (true);
        }
        if (null != itemVotesIconImage) {
            itemVotesIconImage.gameObject.SetActive (false);
        }
        if (scoreData != null) {
            int level = scoreData.Level;
            if (level > 0) {
                if (null != itemRatingIconImage) {
                    itemRatingIconImage.gameObject.SetActive (false);
                }
                if (null != itemVotesIconImage) {
                    itemVotesIconImage.gameObject.SetActive (true);
                }
                rating.text = level.ToString () + " " + LocalizedTextProvider.Default.GetDecodedTextByKeySelected ("");
            }
        } else {
            ratingGameObject.SetActive (false);
        }
        if (isLarge) {
            thumbnail.sprite = anthologyPreview.GetDisplayFramesVariant07 () [0];
            // An existing animation component is reused and only its interval and frames are
            // replaced.
            if (thumbnail.gameObject.GetComponent<ImageFrameAnimation> () == null) {
                thumbnail.gameObject.AddComponent<ImageFrameAnimation> ();
                thumbnail.GetComponent<ImageFrameAnimation> ().frameChangeInterval = anthologyPreview.frameChangeInterval;
                thumbnail.GetComponent<ImageFrameAnimation> ().framesSD = anthologyPreview.GetDisplayFramesVariant07 ().ToArray ();
            } else {
                thumbnail.GetComponent<ImageFrameAnimation> ().frameChangeInterval = anthologyPreview.frameChangeInterval;
                thumbnail.GetComponent<ImageFrameAnimation> ().framesSD = anthologyPreview.GetDisplayFramesVariant07 ().ToArray ();
            }
            if (anthologyPreview.pauseFrame >= 0) {
                thumbnail.GetComponent<ImageFrameAnimation> ().pauseFrame = anthologyPreview.pauseFrame;
                thumbnail.GetComponent<ImageFrameAnimation> ().pauseTime = anthologyPreview.pauseTime;
            } else {
                thumbnail.GetComponent<ImageFrameAnimation> ().pauseFrame = -1;
                thumbnail.GetComponent<ImageFrameAnimation> ().pauseTime = 0f;
            }
            logo.sprite = anthologyPreview.logo;
            logo.SetNativeSize ();
            logo.rectTransform.anchoredPosition = new Vector2 (anthologyPreview.logoOffsetX, anthologyPreview.logoOffsetY);
            logo.rectTransform.localScale = (logo.rectTransform.localScale * anthologyPreview.logoScaleFactor);
            // Large cards route clicks through the button rather than through openFocusAction.
            openFocusButton.onClick.AddListener (openFocusAction);
        } else {
            thumbnail.sprite = anthologyPreview.thumbnailSmall;
            logo.sprite = anthologyPreview.logoSmall;
            logo.SetNativeSize ();
            // The small x offset is added to the current x position, while y is replaced outright.
            logo.rectTransform.anchoredPosition = new Vector2 (logo.rectTransform.anchoredPosition.x + anthologyPreview.logoOffsetXSmall, anthologyPreview.logoOffsetYSmall);
            logo.rectTransform.localScale = (logo.rectTransform.localScale * anthologyPreview.logoScaleFactorSmall);
            this.openFocusAction = openFocusAction;
        }
        if (null != freePlayModeObj) {
            // The free-play marker starts hidden; Update turns it on when the live event applies.
            freePlayModeObj.gameObject.SetActive (false);
        }
        if (null != autographImage) {
            autographImage.gameObject.SetActive (false);
        }
        OnLanguageChange ();
        // Previews with playback start with the loader showing; UpdateGraphics hides it once it
        // has settled on frames.
        if (null != anthologyPreview && AssetQueries.IsPlaybackAvailableForAnthology (anthologyPreview) == true) {
            ShowMiniLoadingAnimation ();
        }
    }
    void OnEnable () {
        if (null != innerShadow) {
            // The inner shadow is fully opaque on enable until SetContent applies the preview's
            // alpha.
            innerShadow.GetComponent<Image> ().color = new Color (1f, 1f, 1f, 1f);
        }
        EventDispatcher.Instance.RegisterListener (onNeedToHideThumbnailTagObject, HideTagIfCurrent);
    }
}
