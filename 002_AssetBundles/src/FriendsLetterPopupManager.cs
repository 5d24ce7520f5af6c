/*
 * Drives a letter popup from another player. Each Show/Hide entry point stores an event name, sets
 * the animated popup's properties, switches the closed and open letter objects, and most of them
 * start a coroutine. That coroutine fills in the friend's avatar, name, favorite heart,
 * compatibility and message, then reveals the action button later. The stored event is dispatched
 * when the player proceeds, so an entry point has to run before the button is pressed. OnEnable
 * and OnDisable register and unregister the back-button handler and reset the message and button.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;

public class FriendsLetterPopupManager : MonoBehaviour
{
    public AnimatedPopupManager animatedPopupManager; // Script reference
    /// <summary>
    /// The same name is used in OnEnable to register the back-button handler and in OnDisable to
    /// remove it.
    /// </summary>
    public const string onSystemBackButton = "OnSystemBackButton";
    public Image friendImage;
    public TextMeshProUGUI friendTitleText;
    public GameObject heartImage;
    public TextMeshProUGUI matchNumberText;
    public TextMeshProUGUI buttonText;
    public GameObject messageContainer;
    public TextMeshProUGUI messageText;
    public GameObject buttonObject;
    public GameObject closedLetter;
    public GameObject openLetter;

    /// <summary>
    /// This is set by every entry point. OnProceedClick dispatches it and resets it to empty, while
    /// the report, confirm and reward methods overwrite it with a fixed string after dispatching.
    /// </summary>
    private string pendingEventName = "";

    public void ShowLetterDisappearAnimation()
    {
        OnProceedClick();
    }

	/// <summary>
	/// Starts no coroutine, so the message and button stay as OnEnable left them: hidden whenever
	/// this call is what enables the object.
	/// </summary>
	public void ShowLetterAppearAnimation (bool isClosed, string eventName)
    {
		pendingEventName = eventName;
        animatedPopupManager.SetAnimationProperties (1, 1, false);
        gameObject.SetActive(true);
		if (isClosed)
        {
            closedLetter.gameObject.SetActive(true);
            openLetter.gameObject.SetActive(false);
        }
        else
        {
            closedLetter.gameObject.SetActive(false);
            openLetter.gameObject.SetActive(true);
        }
    }

	/// <summary>
	/// Shows the closed letter or the open one, then runs the 1 s + 2 s message timeline of
	/// ShowMessageRoutine.
	/// </summary>
	public void ShowLetterReceivedAnimation (bool isClosed, string message, string button, LobbyData oursProfile, LobbyData theirsProfile, string eventName)
    {
		pendingEventName = eventName;
        animatedPopupManager.SetAnimationProperties (1, -1, false);
        gameObject.SetActive(true);
		if (isClosed)
        {
            closedLetter.gameObject.SetActive(true);
            openLetter.gameObject.SetActive(false);
        }
        else
        {
            closedLetter.gameObject.SetActive(false);
            openLetter.gameObject.SetActive(true);
        }
        StartCoroutine(ShowMessageRoutine(message, button, oursProfile, theirsProfile));
    }

    /// <summary>
    /// OnDisable checks this flag, so component cleanup is skipped while the application shuts
    /// down.
    /// </summary>
    void OnApplicationQuit ()
    {
        AppManager.isQuitting = true;
    }
    /// <summary>
    /// Undoes OnEnable: hides the message and button, drops the avatar sprite and removes the
    /// back-button handler.
    /// </summary>
    void OnDisable ()
    {
        if (AppManager.isQuitting)
            return;
        messageContainer.SetActive(false);
        buttonObject.SetActive(false);
        friendImage.sprite = null;
		EventDispatcher.Instance.UnregisterHandler(onSystemBackButton, OnSystemBackButton);
    }
    public void OnDestroy ()
    {
        friendImage.sprite = null;
    }

	/// <summary>
	/// Both letter objects end up active whichever way isClosed is set.
	/// </summary>
	public void ShowLetterBothOpenAnimation (bool isClosed, string message, string button, LobbyData oursProfile, LobbyData theirsProfile, string eventName)
    {
		pendingEventName = eventName;
		animatedPopupManager.SetAnimationProperties(1, -1, false);
        gameObject.SetActive(true);
		if (isClosed)
        {
            closedLetter.gameObject.SetActive(true);
            openLetter.gameObject.SetActive(true);
        }
        else
        {
            closedLetter.gameObject.SetActive(true);
            openLetter.gameObject.SetActive(true);
        }
        StartCoroutine(DelayedMessageRoutine(message, button, oursProfile, theirsProfile));
    }

	/// <summary>
	/// The popup object is deactivated here. Both branches show the closed letter and hide the open
	/// one.
	/// </summary>
	public void HideLetterWithDelay (bool isClosed, string message, string button, LobbyData oursProfile, LobbyData theirsProfile, string eventName)
    {
		pendingEventName = eventName;
		animatedPopupManager.SetAnimationProperties(1, -1, false);
        gameObject.SetActive(false);
		if (isClosed)
        {
            closedLetter.gameObject.SetActive(true);
            openLetter.gameObject.SetActive(false);
        }
        else
        {
            closedLetter.gameObject.SetActive(true);
            openLetter.gameObject.SetActive(false);
        }
        StartCoroutine(DelayedMessageRoutine(message, button, oursProfile, theirsProfile));
    }

	/// <summary>
	/// With isClosed true both letter objects are hidden, and with false both are shown, the
	/// opposite of what the name suggests.
	/// </summary>
	public void HideLetterDelayed (bool isClosed, string message, string button, LobbyData oursProfile, LobbyData theirsProfile, string eventName)
    {
		pendingEventName = eventName;
		animatedPopupManager.SetAnimationProperties (0, -1, false);
        gameObject.SetActive(false);
		if (isClosed)
        {
            closedLetter.gameObject.SetActive(false);
            openLetter.gameObject.SetActive(false);
        }
        else
        {
            closedLetter.gameObject.SetActive(true);
            openLetter.gameObject.SetActive(true);
        }
        StartCoroutine(DelayedMessageRoutine(message, button, oursProfile, theirsProfile));
    }

	public void HideLetterImmediately (bool isClosed, string message, string button, LobbyData oursProfile, LobbyData theirsProfile, string eventName)
    {
		pendingEventName = eventName;
		animatedPopupManager.SetAnimationProperties (1, -1, true);
        gameObject.SetActive(false);
		if (isClosed)
        {
            closedLetter.gameObject.SetActive(false);
            openLetter.gameObject.SetActive(false);
        }
        else
        {
            closedLetter.gameObject.SetActive(true);
            openLetter.gameObject.SetActive(true);
        }
        StartCoroutine(ShowMessageRoutine(message, button, oursProfile, theirsProfile));
    }

	public void ShowLetterOpenState (bool isClosed, string eventName)
    {
		pendingEventName = eventName;
        animatedPopupManager.SetAnimationProperties (0, 0, true);
        gameObject.SetActive(true);
		if (isClosed)
        {
            closedLetter.gameObject.SetActive(false);
            openLetter.gameObject.SetActive(false);
        }
        else
        {
            closedLetter.gameObject.SetActive(false);
            openLetter.gameObject.SetActive(true);
        }
    }

	/// <summary>
	/// Timeline: after 1 s the container appears with the profile and message filled in, and 2 s
	/// later the button appears with its label, 3 s after the start in all. The text is set both
	/// through the property and through SetText.
	/// </summary>
	IEnumerator ShowMessageRoutine (string message, string button, LobbyData oursProfile, LobbyData theirsProfile)
    {
        yield return new WaitForSeconds(1);
        messageContainer.SetActive(true);
		ShowMessage(message, button, oursProfile, theirsProfile);
        yield return new WaitForSeconds(2);
        buttonObject.gameObject.SetActive(true);
        buttonText.text = button;
        buttonText.SetText(button);
    }

	/// <summary>
	/// Hands back ShowMessageRoutine's enumerator, so callers get exactly the same 1 s + 2 s
	/// timeline.
	/// </summary>
	IEnumerator DelayedMessageRoutine (string message, string button, LobbyData oursProfile, LobbyData theirsProfile)
    {
		return ShowMessageRoutine(message, button, oursProfile, theirsProfile);
    }

    public void Hide ()
    {
        animatedPopupManager.Hide ();
    }

    /// <summary>
    /// Dispatches the stored event with 0 and then clears it, so pressing again before another
    /// entry point dispatches an empty name.
    /// </summary>
    public void OnProceedClick ()
    {
		EventDispatcher.Instance.Dispatch(pendingEventName, 0);
		pendingEventName = "";
        Hide();
    }

    public void OnSystemBackButton ()
    {
        Hide();
    }

    void Awake ()
    {
    }
    
    /// <summary>
    /// Runs each time the object becomes active, which includes the SetActive(true) calls in the
    /// entry points. Those calls start with the message and button hidden.
    /// </summary>
    void OnEnable ()
    {
		EventDispatcher.Instance.RegisterListener(onSystemBackButton, OnSystemBackButton);
		messageContainer.SetActive(false);
		buttonObject.SetActive(false);
	}
	
    
	/// <summary>
	/// Shows both letter objects when isClosed is false and neither when it is true. The message
	/// then appears at once.
	/// </summary>
	public void ShowLetterAnimatedRoutine (bool isClosed, string message, string button, LobbyData oursProfile, LobbyData theirsProfile, string eventName)
    {
		pendingEventName = eventName;
		animatedPopupManager.SetAnimationProperties (1, -1, true);
        gameObject.SetActive(true);
		if (isClosed)
        {
            closedLetter.gameObject.SetActive(false);
            openLetter.gameObject.SetActive(false);
        }
        else
        {
            closedLetter.gameObject.SetActive(true);
            openLetter.gameObject.SetActive(true);
        }
        StartCoroutine(ImmediateMessageRoutine(message, button, oursProfile, theirsProfile));
    }

	/// <summary>
	/// There is no first wait: the message shows straight away and the button 2 s later.
	/// </summary>
	IEnumerator ImmediateMessageRoutine (string message, string button, LobbyData oursProfile, LobbyData theirsProfile)
    {
        messageContainer.SetActive(true);
		ShowMessage(message, button, oursProfile, theirsProfile);
        yield return new WaitForSeconds(2);
        buttonObject.gameObject.SetActive(true);
        buttonText.text = button;
        buttonText.SetText(button);
    }

	/// <summary>
	/// Same as DelayedMessageRoutine: the standard 1 s + 2 s timeline.
	/// </summary>
	IEnumerator RevealMessageRoutine (string message, string button, LobbyData oursProfile, LobbyData theirsProfile)
    {
		return ShowMessageRoutine(message, button, oursProfile, theirsProfile);
    }
    
    /// <summary>
    /// Hide and HideAnimatedPopup end in the same animatedPopupManager.Hide call. Most close paths
    /// route through here.
    /// </summary>
    public void PlayCloseAnimation()
    {
        animatedPopupManager.Hide();
    }

    /// <summary>
    /// Sends the pending event through the delayed dispatcher with a numeric argument, then stores
    /// a fixed string in its place. A later proceed dispatches that string rather than an empty
    /// name.
    /// </summary>
    public void ReportAndCloseLetter ()
    {
		EventDispatcher.Instance.DispatchAfterMediumDelay(pendingEventName, 1457f);
		pendingEventName = "rsl";
        PlayCloseAnimation();
    }
    
    public void CloseLetter ()
    {
        PlayCloseAnimation();
    }
    
    public void HideAnimatedPopup()
    {
        animatedPopupManager.Hide ();
    }

    public void CloseLetterPopup ()
    {
        PlayCloseAnimation();
    }

    /// <summary>
    /// Follows the same dispatch-then-replace pattern as ReportAndCloseLetter, with a different
    /// number and string.
    /// </summary>
    public void ConfirmStoryChoice ()
    {
		EventDispatcher.Instance.DispatchAfterMediumDelay(pendingEventName, 1661f);
		pendingEventName = "OnStoryChoiceClickConfimed";
        PlayCloseAnimation();
    }

    /// <summary>
    /// Thin wrapper; it exists only to expose ConfirmStoryChoice under another name.
    /// </summary>
    public void RequestConfirmStory ()
    {
        ConfirmStoryChoice();
    }

    /// <summary>
    /// Unlike ReportAndCloseLetter, this dispatches straight away instead of after a delay, then
    /// closes through Hide.
    /// </summary>
    public void ReportErrorAndHide ()
    {
		EventDispatcher.Instance.Dispatch(pendingEventName, 1679f);
		pendingEventName = "PlayerCharacterManager.UpdateComponentLink() - invalid custom hierarchy for ";
        Hide();
    }

    public void RequestErrorReport ()
    {
        ReportErrorAndHide();
    }

    /// <summary>
    /// Dispatches straight away with its own number, replaces the pending name, then plays the
    /// close animation.
    /// </summary>
    public void ReportRewardAndClose ()
    {
		EventDispatcher.Instance.Dispatch(pendingEventName, 1317f);
		pendingEventName = "%";
        PlayCloseAnimation();
    }

    /// <summary>
    /// This method and the ones below are one-line aliases for report, proceed or hide.
    /// </summary>
    public void OnReportClick ()
    {
        ReportAndCloseLetter();
    }

    public void OnProceedButtonPressed ()
    {
        OnProceedClick();
    }

    public void ProceedFromLetter ()
    {
        OnProceedClick();
    }

    public void HideFromCallback ()
    {
        Hide();
    }

    public void HidePopup ()
    {
        Hide();
    }

    /// <summary>
    /// Only drops the sprite reference; the image object stays active.
    /// </summary>
    public void ClearFriendImage ()
    {
        friendImage.sprite = null;
    }
	
    /// <summary>
    /// With isClosed true both letters show, and with false neither does. Then the 1 s + 2 s
    /// message timeline runs.
    /// </summary>
    public void ShowLetterWithRevealAnimation(bool isClosed, string message, string button, LobbyData oursProfile, LobbyData theirsProfile, string eventName)
    {
		pendingEventName = eventName;
		animatedPopupManager.SetAnimationProperties(1, -1, true);
        gameObject.SetActive(true);
		if (isClosed)
        {
            closedLetter.gameObject.SetActive(true);
            openLetter.gameObject.SetActive(true);
        }
        else
        {
            closedLetter.gameObject.SetActive(false);
            openLetter.gameObject.SetActive(false);
        }
        StartCoroutine(RevealMessageRoutine(message, button, oursProfile, theirsProfile));
    }
    
	/// <summary>
	/// Deactivates the popup. The closed letter is shown in both branches, and the open one only
	/// when isClosed is false.
	/// </summary>
	public void HideLetterAnimated (bool isClosed, string message, string button, LobbyData oursProfile, LobbyData theirsProfile, string eventName)
    {
		pendingEventName = eventName;
		animatedPopupManager.SetAnimationProperties(0, -1, true);
        gameObject.SetActive(false);
		if (isClosed)
        {
            closedLetter.gameObject.SetActive(true);
            openLetter.gameObject.SetActive(false);
        }
        else
        {
            closedLetter.gameObject.SetActive(true);
            openLetter.gameObject.SetActive(true);
        }
        StartCoroutine(RevealMessageRoutine(message, button, oursProfile, theirsProfile));
    }
    
	/// <summary>
	/// The open letter is always shown, and the closed one is added only when isClosed is true.
	/// </summary>
	public void ShowLetterClosingAnimation (bool isClosed, string message, string button, LobbyData oursProfile, LobbyData theirsProfile, string eventName)
    {
		pendingEventName = eventName;
		animatedPopupManager.SetAnimationProperties(1, -1, false);
        gameObject.SetActive(true);
		if (isClosed)
        {
            closedLetter.gameObject.SetActive(true);
            openLetter.gameObject.SetActive(true);
        }
        else
        {
            closedLetter.gameObject.SetActive(false);
            openLetter.gameObject.SetActive(true);
        }
        StartCoroutine(RevealMessageRoutine(message, button, oursProfile, theirsProfile));
    }
    
	/// <summary>
	/// Both branches give the same result: the closed letter hidden and the open letter shown.
	/// </summary>
	public void ShowLetterOpenedAnimation (bool isClosed, string message, string button, LobbyData oursProfile, LobbyData theirsProfile, string eventName)
    {
		pendingEventName = eventName;
		animatedPopupManager.SetAnimationProperties(1, -1, false);
        gameObject.SetActive(true);
		if (isClosed)
        {
            closedLetter.gameObject.SetActive(false);
            openLetter.gameObject.SetActive(true);
        }
        else
        {
            closedLetter.gameObject.SetActive(false);
            openLetter.gameObject.SetActive(true);
        }
        StartCoroutine(ShowMessageRoutine(message, button, oursProfile, theirsProfile));
    }

	/// <summary>
	/// The profile is filled in before the message text, and both run in the same frame.
	/// </summary>
	private void ShowMessage (string message, string button, LobbyData oursProfile, LobbyData theirsProfile)
    {
		ShowFriendProfile(oursProfile, theirsProfile);
		messageText.text = message;
		messageText.SetText(message);
	}

	/// <summary>
	/// When theirsProfile is null, nothing here changes. The avatar, name, heart and number keep
	/// their last values; the avatar may already have been cleared by OnDisable.
	/// </summary>
	private void ShowFriendProfile (LobbyData oursProfile, LobbyData theirsProfile)
    {
		if (theirsProfile != null)
        {
			friendImage.sprite = AssetsManager.Instance.profileDataAsset.FindThemeSpriteByAnthologyIndex(theirsProfile.GetDecodedAvatarIcon());
            string title = "";
			// An empty nickname is replaced by the localized text wrapped in angle brackets, as
			// "<" + text + ">".
			if (theirsProfile.Nickname.Length == 0)
            {
				title = "<" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("profilenametitleshort") + ">";
            }
            else
            {
				title = theirsProfile.Nickname;
            }
            friendTitleText.SetText (title);
            friendTitleText.text = title;
			// The heart shows only when our profile exists and its table marks theirs as a
			// favorite. Every other case hides it, so a heart left over from an earlier letter
			// does not carry over.
			if (oursProfile != null)
            {
				if (oursProfile.DropChanceTable.IsFavorite (theirsProfile))
                    heartImage.SetActive(true);
                else
                    heartImage.SetActive(false);
            }
            else
            {
                heartImage.SetActive(false);
            }
			// Compatibility is shown with plain ToString, with no formatting or clamping.
			matchNumberText.SetText(theirsProfile.Compatibility.ToString());
			matchNumberText.text = theirsProfile.Compatibility.ToString();
        }
    }
}
