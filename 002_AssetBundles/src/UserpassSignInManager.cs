/*
 * Collects a user id and password through two popups driven by EventDispatcher events, and keeps
 * both in static strings that every instance shares. LogIn shows the username popup. When editing
 * ends, the filtered id is checked and, if it is accepted, the password popup opens after a short
 * delay. An accepted password dispatches the success event. A rejected input clears both values
 * and dispatches the failure event, and cancelling either popup clears them and calls
 * ApplicationFocusManager.Restore.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TMPro;

public class UserpassSignInManager : MonoBehaviour
{
	/// <summary>
	/// Static, so the values outlive any single instance; IsLoggedIn reads both of them.
	/// </summary>
	private static string userId = "";
	private static string password = "";
	
	public const string onUserpassLoginSuccess = "OnUserpassLoginSuccess";
	public const string onUserpassLoginFailed = "OnUserpassLoginFailed";
	
	#region singleton
	
	private static UserpassSignInManager _instance = null;
	/// <summary>
	/// Finds the component by scene search on the first read and caches it; if none exists,
	/// DiscardNoticeJ is called and null is returned.
	/// </summary>
	public static UserpassSignInManager Instance
	{
		get
		{
			if (!_instance)
			{
				_instance = FindObjectOfType(typeof(UserpassSignInManager)) as UserpassSignInManager;
				if (!_instance) AppUtilities.DiscardNoticeJ("There needs to be one active UserpassSignInManager script on a GameObject in your scene.");
			}
			return _instance;
		}
	}
	
	#endregion
	
	public string GetUserId()
	{
		return userId;
	}
	
	public string GetPassword()
	{
		return password;
	}
	
	/**
	 * Resets user id and password.
	 */
	public void LogOut()
	{
		userId = "";
		password = "";
	}
	
	/**
	 * Opens the username input popup.
	 */
	public void LogIn()
	{
		CommonUserInterface.Instance.ShowPopupUsernameInput();
	}
	
	public bool IsLoggedIn()
	{
		// True only while both fields are non-empty; LogOut and every failure or cancel path make
		// it false.
		return userId.Length > 0 && password.Length > 0;
	}
	
	public static bool FeatureAvailable()
	{
		return true;
	}
	
	private void OnEnable()
	{
		// Listeners exist only while this component is enabled.
		EventDispatcher.Instance.RegisterListener("OnPopupUsernameInputEndEdit", new UnityEngine.Events.UnityAction(OnPopupUsernameInputEndEdit));
		EventDispatcher.Instance.RegisterListener("OnPopupPasswordInputEndEdit", new UnityEngine.Events.UnityAction(OnPopupPasswordInputEndEdit));
		EventDispatcher.Instance.RegisterListener("OnPopupUsernameInputCancel", new UnityEngine.Events.UnityAction(OnPopupUsernameInputCancel));
		EventDispatcher.Instance.RegisterListener("OnPopupPasswordInputCancel", new UnityEngine.Events.UnityAction(OnPopupPasswordInputCancel));
	}
	
	private void OnDisable()
	{
		EventDispatcher.Instance.UnregisterHandler("OnPopupUsernameInputEndEdit", new UnityEngine.Events.UnityAction(OnPopupUsernameInputEndEdit));
		EventDispatcher.Instance.UnregisterHandler("OnPopupPasswordInputEndEdit", new UnityEngine.Events.UnityAction(OnPopupPasswordInputEndEdit));
		EventDispatcher.Instance.UnregisterHandler("OnPopupUsernameInputCancel", new UnityEngine.Events.UnityAction(OnPopupUsernameInputCancel));
		EventDispatcher.Instance.UnregisterHandler("OnPopupPasswordInputCancel", new UnityEngine.Events.UnityAction(OnPopupPasswordInputCancel));
	}
	
	private void Awake()
	{
		// Keeps this object, and so its listeners, alive across scene loads.
		DontDestroyOnLoad(gameObject);
	}
	
	private void OnPopupUsernameInputEndEdit()
	{
		// The filtered id must pass both character checks, otherwise the state is cleared and the
		// failure event is dispatched.
		userId = AppUtilities.KeepAlphanumeric(EventDispatcher.Instance.GetStringPayload());
		if(userId != null && AppUtilities.IsAlphanumericAscii(userId) && AppUtilities.HasSixUniqueChars(userId))
		{
			StartCoroutine(OpenPasswordInput(0.3f));
			return;
		}
		
		LogOut();
		EventDispatcher.Instance.DispatchIntValue(onUserpassLoginFailed, 10);
	}
	
	private void OnPopupPasswordInputEndEdit()
	{
		password = AppUtilities.KeepAlphanumeric(EventDispatcher.Instance.GetStringPayload());
		// Besides the character checks, the id and password must differ and neither may contain
		// the other, so id "abc123" with password "abc1234" fails.
		if(userId != null && password != null && !userId.Equals(password) && !userId.Contains(password) && !password.Contains(userId) && AppUtilities.IsAlphanumericAscii(password) && AppUtilities.HasSixUniqueChars(password))
		{
			// Both values stay set, so IsLoggedIn now returns true.
			EventDispatcher.Instance.Dispatch(onUserpassLoginSuccess, 0f);
			return;
		}
		
		LogOut();
		EventDispatcher.Instance.DispatchIntValue(onUserpassLoginFailed, 10);
	}
	
	private void OnPopupUsernameInputCancel()
	{
		LogOut();
		ApplicationFocusManager.Restore();
	}
	
	private void OnPopupPasswordInputCancel()
	{
		LogOut();
		ApplicationFocusManager.Restore();
	}
	
	private IEnumerator OpenPasswordInput(float delay)
	{
		// WaitForSeconds uses scaled time.
		yield return new WaitForSeconds(delay);
		CommonUserInterface.Instance.ShowPopupPasswordInput();
	}
}
