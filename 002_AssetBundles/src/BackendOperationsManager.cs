/*
 * Builds the payloads for the game's backend custom-code requests and hands them to App42Manager.
 * Each payload is either run right away with success and exception event names, or queued so that
 * it goes out ahead of a later run. Most request methods start with PrepareSyncState so that
 * progress is saved and the Coupons and Scrolls balances are refreshed before any account field is
 * read. Identity and other account fields are put in a small descriptor object, encrypted with an
 * RSA public key loaded from XML, and sent as Base64 under "spld". Some requests also queue
 * basicSync or the two balance fetches ahead of themselves. A private list of cached requests can
 * be searched by device token.
 */
using UnityEngine;
using SimpleJSON;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

public partial class BackendOperationsManager : MonoBehaviour {

	/// <summary>
	/// Unity serializes public string fields, so these values can be set on the component in the
	/// Inspector; they start empty.
	/// </summary>
	public string onBackendValidateTransactionSuccess = "";
	public string onBackendValidateTransactionFailed = "";

	// Singleton instance of this class
	private static BackendOperationsManager instance;

	/* Cached requests list */
	private List<RequestData2> cachedRequests = new List<RequestData2>();

	/// <summary>
	/// The instance is found once with FindObjectOfType and then kept, and it is looked up again if
	/// the kept object has been destroyed, because Unity's bool conversion treats a destroyed
	/// object as false. If no component exists, a notice is logged and null is returned, so callers
	/// must have one active in the scene.
	/// </summary>
	public static BackendOperationsManager Instance {
		get {
			if (!instance) {
				instance = FindObjectOfType(typeof(BackendOperationsManager)) as BackendOperationsManager;
				if (!instance) {
					AppUtilities.DiscardNoticeJ("There needs to be one active BackendOperationsManager script on a GameObject in your scene.");
				}
			}
			return instance;
		}
	}


	// Method responsible for  check if account sign validity string is valid 
	public bool IsAccountSignInDataValid(string platformUniqueID, LoginProvider currentDevicePlatform) {
		// Nothing is sent here; the check only confirms that a JSON object holding both values can
		// be serialized without an exception. If serialization throws, the exception is logged and
		// false is returned.
		JSONObject jsonObject = new JSONObject();
		jsonObject["sgk"] = platformUniqueID;
		jsonObject["sgm"] = currentDevicePlatform.ToString();
		try {
			jsonObject.ToString();
		} catch (System.Exception e_) {
			AppUtilities.LogExceptionWithPrefix(e_);
			return false;
		}
		return true;
	}


	// Method responsible for requesting start chapter to cloud
	public void RequestStartPlayChapter(string _onSuccessEvent, string _onExceptionEvent, int currencyConverted, int dropCurrencyOption, int second_dropCurrencyOption, bool autoStartChapter) {
		// The coroutine takes its arguments in a different order than this method, with the event
		// names after autoStartChapter and the second drop option last, so keep them in this order
		// when editing.
		StartCoroutine(StartPlayChapterEnumerator(currencyConverted, dropCurrencyOption, autoStartChapter, _onSuccessEvent, _onExceptionEvent, second_dropCurrencyOption));
	}

	// Method responsible for restart chapter or story postpone.
	public void PostponeRequestRestartChapterOrStory(int chapterIndex) {
		// The chapter index goes as a string under "sind" and is passed to PostponeCustomCode;
		// unlike most requests here, PrepareSyncState is not called first.
		JSONObject parameters = new JSONObject();
		parameters["sind"] = chapterIndex.ToString();
		App42Manager.Instance.PostponeCustomCode(BackendRequestType.restartChapterOrStory.ToString(), parameters);
	}

	// Method responsible for updating user public profile
	public void RequestGetUserPublicProfile(
		bool isReconciliation, 
		JSONObject onlineProfileToUpdate,
		JSONObject clearOutstandingProfileOperations, 
		string _onSuccessEvent, 
		string _onExceptionEvent, 
		bool _cacheRequest = false) {

		// Runs first so that the saved progress and balances are current before any account value
		// is copied into the payload.
		PrepareSyncState();
		
		JSONObject jsonObject = new JSONObject();

		//Public profile includes the whole profile
		if (null != onlineProfileToUpdate) {
			jsonObject["prof"] = onlineProfileToUpdate;
		} else {
			AppUtilities.DiscardNoticeB("RequestGetUserPublicProfile(): No profile to update is sent to cloud!");

			// With no profile, a normal call sends the completed-chapter count and the anthology
			// count; a reconciliation call with no profile sends neither, so the payload can end
			// up holding only "ops" and "spld".
			if (!isReconciliation) {
				jsonObject["comcc2"] = Account.Current.CountCompletedChapters();
				jsonObject["comsc2"] = Account.Current.GetCompletedAnthologyIds().Count;
			}
		}

		// Outstanding operations are attached only when given, next to either "prof" or the two
		// counters.
		if (null != clearOutstandingProfileOperations) {
			jsonObject["ops"] = clearOutstandingProfileOperations;
		}

		// Now, let's encrypt some variables in the JSON: rand, last known session ID, replacement session ID, uid

		JSONObject v_rsaObjDescriptor = new JSONObject();

		//Let's prepare that object

		//random field - for repeated requests
		if (isReconciliation) {
			// The descriptor's rand is 1 for a reconciliation call and 0 otherwise.
			v_rsaObjDescriptor["rand"] = 1;
		} else {
			v_rsaObjDescriptor["rand"] = 0;
		} //if it is first offline to online reconcialiation - rand is True

		//VERY IMPORTANT - last known session ID
		v_rsaObjDescriptor["lksuid"] = Account.Current.Country;
		// lksuid is filled from Account.Current.Country and repsuid from ReplacementUserId; both
		// fields are emptied later in this method, so only this call carries their current values.
		v_rsaObjDescriptor["repsuid"] = Account.Current.ReplacementUserId;
		v_rsaObjDescriptor["uid"] = Account.Current.Email;

		//Asymmetric Encryption
		RSACryptoServiceProvider rsaCryptProvider = null;
		// The key XML is assembled by joining fragments from several classes, and the order of the
		// parts fixes the resulting string. An exception during setup is only logged, and the
		// request still goes on.
		try {
			rsaCryptProvider = new RSACryptoServiceProvider();
			rsaCryptProvider.FromXmlString (
				LanguageManager.SharedInstance.ConfigValue25 +
				AppUtilities.RsaKeyPart20 +
				App42Manager.Instance.ConfigFragment032 +
				App42Manager.Instance.ConfigFragment033 +
				GameConfig2.KeyFragment19 +
				PopupSettingsManager.ConfigFragment14 +
				AppUtilities.RsaKeyPart21 +
				AppUtilities.RsaKeyPart22 +
				AppUtilities.RsaKeyPart23 +
				PopupSettingsManager.ConfigFragment15 +
				PopupSettingsManager.ConfigFragment16 +
				AppUtilities.RsaKeyPart24 +
				PopupSettingsManager.ConfigFragment17 +
				AppUtilities.RsaKeyPart25 +
				GameConfig2.KeyFragment20 +
				AppUtilities.RsaKeyPart26 +
				PopupSettingsManager.ConfigFragment18 +
				LanguageManager.SharedInstance.ConfigValue26 +
				PopupSettingsManager.ConfigFragment19 +
				GameConfig2.KeyFragment21 +
				App42Manager.Instance.ConfigFragment034 +
				App42Manager.Instance.ConfigFragment035 +
				GameConfig2.KeyFragment22 +
				LanguageManager.SharedInstance.ConfigValue27 +
				App42Manager.Instance.ConfigFragment036 +
				GameConfig2.KeyFragment23 +
				PopupSettingsManager.ConfigFragment20 +
				App42Manager.Instance.ConfigFragment037 +
				GameConfig2.KeyFragment24 +
				LanguageManager.SharedInstance.ConfigValue28 +
				App42Manager.Instance.ConfigFragment038 +
				PopupSettingsManager.ConfigFragment21 +
				PopupSettingsManager.ConfigFragment22 +
				LanguageManager.SharedInstance.ConfigValue29 +
				PopupSettingsManager.ConfigFragment23
				);
		} catch (System.Exception e_) {
			AppUtilities.DiscardNoticeJ("BackendOperationsManager.RequestGetUserPublicProfile, exception while initializing RSACryptoServiceProvider:" + e_.ToString());
		}

		if (null != rsaCryptProvider) {
			try {
				//the object which should be encrypted is a string; to encryt it, we need to turn into ASCII characters (byte array)
				var encrytedBytes = rsaCryptProvider.Encrypt(Encoding.ASCII.GetBytes(v_rsaObjDescriptor.ToString()), false);
				rsaCryptProvider.Dispose();
				jsonObject["spld"] = System.Convert.ToBase64String(encrytedBytes);
			} catch (System.Exception e_) {
				// On failure the whole payload is replaced with an empty object, which drops
				// "prof", "ops" and the counters too, but the request below is still queued or
				// run.
				jsonObject = new JSONObject();
				AppUtilities.LogExceptionWithPrefix(e_);
			}
		}

		// Cleared after their values were copied into the descriptor, whether or not encryption
		// succeeded.
		Account.Current.Country = "";

		Account.Current.ReplacementUserId = "";

		// An empty Nickname skips the achievements sync; otherwise it is queued before this
		// method's own queue or run call.
		if (Account.Current.Nickname.Length > 0) {
			QueueAchievementsSync();
		}

		// When caching, the profile request is only queued and neither event name is used here.
		if (_cacheRequest) {
			App42Manager.Instance.QueueCustomCode(
				BackendRequestType.getUserPublicProfile.ToString(),
				jsonObject);
		} else {
			// When ConfigTable has no active rows or RecordCatalog has no section, both balance
			// requests are queued ahead of the profile request; otherwise the profile request runs
			// alone.
			if (!ConfigTable.Shared.HasRowsActive() || !RecordCatalog.Instance.HasSection()) {
				App42Manager.Instance.QueueCustomCode (
					BackendRequestType.getCardsBalance.ToString (),
					null).QueueCustomCode (
						BackendRequestType.getCardVolumesBalance.ToString (),
						null)
				.RunCustomCode (
					BackendRequestType.getUserPublicProfile.ToString (),
					jsonObject,
					0,
					null,
					_onSuccessEvent,
					_onExceptionEvent,
					_cacheRequest);
			} else {
				App42Manager.Instance.RunCustomCode (
					BackendRequestType.getUserPublicProfile.ToString (),
					jsonObject,
					0,
					null,
					_onSuccessEvent,
					_onExceptionEvent,
					_cacheRequest);
			}
		}
	}

	// Method responsible for requesting basic cloud sync
	public void RequestBasicSync(string _onSuccessEvent, string _onExceptionEvent, bool isItAutomaticStart) {
		PrepareSyncState();
		// The options object carries only the optional "rsec" flag decided by BuildSyncOptions
		// from isItAutomaticStart.
		App42Manager.Instance.RunCustomCode(
			BackendRequestType.basicSync.ToString(), 
			BuildSyncOptions(isItAutomaticStart),
			2, 
			null,
			_onSuccessEvent, 
			_onExceptionEvent, 
			false);
	}

	// Method responsible for queueing achievements sync
	public void QueueAchievementsSync() {
		// Unlike the public request methods, this one only queues. The data goes out with whatever
		// run call follows, as RequestGetUserPublicProfile does right after queueing it.
		PrepareSyncState();

		JSONObject jsonObject = new JSONObject();
		// ach is taken from Nickname and tk from Region, sent in plain JSON without encryption.
		jsonObject["ach"] = Account.Current.Nickname;
		jsonObject["tk"] = Account.Current.Region;

		App42Manager.Instance.QueueCustomCode(
			BackendRequestType.achievementsSync.ToString(),
			jsonObject
		);
	}

	// Method responsible for requesting drop chances balance
	public void RequestGetDropChancesBalance(string _onSuccessEvent, string _onExceptionEvent) {
		PrepareSyncState();

		// The same catalog check as the profile request decides whether the two balance fetches
		// are queued in front of basicSync.
		if (!ConfigTable.Shared.HasRowsActive() || !RecordCatalog.Instance.HasSection()) {
			App42Manager.Instance.QueueCustomCode(
				BackendRequestType.getCardsBalance.ToString(),
				null
			).QueueCustomCode(
				BackendRequestType.getCardVolumesBalance.ToString(),
				null
			).QueueCustomCode(
				BackendRequestType.basicSync.ToString(),
				null
			).RunCustomCode(
				BackendRequestType.getDropChancesBalance.ToString(),
				null,
				2,
				null,
				_onSuccessEvent,
				_onExceptionEvent,
				false);
			// Returning here keeps the second chain from queueing basicSync a second time.
			return;
		}

		App42Manager.Instance.QueueCustomCode(
			BackendRequestType.basicSync.ToString(),
			null
		).RunCustomCode(
			BackendRequestType.getDropChancesBalance.ToString(),
			null,
			2,
			null,
			_onSuccessEvent,
			_onExceptionEvent,
			false);
	}

	// Method responsible for email subscription request
	public void RequestEmailSubscribe(string playerMail, string _onSuccessEvent, string _onExceptionEvent) {
		PrepareSyncState();

		JSONObject jsonObject = new JSONObject();
		// The address is sent unencrypted and unchanged, after a queued basicSync.
		jsonObject["eml"] = playerMail;

		App42Manager.Instance.QueueCustomCode(
			BackendRequestType.basicSync.ToString(),
			null
		).RunCustomCode(
			BackendRequestType.emailSubscribe.ToString(),
			jsonObject,
			0,
			null,
			_onSuccessEvent,
			_onExceptionEvent,
			false);
	}

	// Method responsible for starting free pass
	public void RequestStartFreePass(string _fpif, string _onSuccessEvent, string _onExceptionEvent) {

		PrepareSyncState();

		JSONObject jsonObject = new JSONObject();
		// The free-pass identifier is passed through unchanged under "fpi".
		jsonObject["fpi"] = _fpif;

		App42Manager.Instance.QueueCustomCode(
			BackendRequestType.basicSync.ToString(),
			null
		).RunCustomCode(
			BackendRequestType.startFreePass.ToString(),
			jsonObject,
			0,
			null,
			_onSuccessEvent,
			_onExceptionEvent,
			false);
	}

	// Method responsible for updating the friends list of the user public profile
	public void RequestUpdateUserPublicProfileFriends(JSONArray friendsList, bool isLeaderboard, string _onSuccessEvent, string _onExceptionEvent) {
		PrepareSyncState();

		JSONObject jsonObject = new JSONObject();

		JSONObject v_rsaObjDescriptor = new JSONObject();
		// The whole friends list goes inside the encrypted descriptor, so its serialized size is
		// bounded by the RSA padding limit noted above.
		v_rsaObjDescriptor["frds"] = friendsList;
		v_rsaObjDescriptor["uid"] = Account.Current.Email;

		if (isLeaderboard) {
			v_rsaObjDescriptor["ilb"] = 1;
		} else {
			v_rsaObjDescriptor["ilb"] = 0;
		}

		//Asymmetric Encryption
		RSACryptoServiceProvider rsaCryptProvider = null;
		try {
			rsaCryptProvider = new RSACryptoServiceProvider();
			rsaCryptProvider.FromXmlString (
				"<RSAKeyValue><Exponent>AQAB</Exponent><Modulus>pKHj9WERT7QOAbmzvXvIahG45r7fgyvq6fEylInbLB4fWwJI2e21Xy45FzF43+i2gPH0mIWVnxCi+UYgz/mrrjHh7WfgKEOXXBUmOhgNcegDBU1BpHJAjoO9PbCUOVR2r461/g8/aPJOd3IR3Z8xocVXiudwfhXjJDaKin82hDCZUIAOZwocMqm9zw8TP7a5VB/4A2dYbv59u58csW4dVRDARgdWogAZAuhg+6PoGAxfN/w/ZOep3BVaxxEnR/fJVAbYX9EYv6rjeOreJ+higdbPv4ojWi5AErKett9+61TUwjZgT9iQfuAmltzNeCu3TLvdBUltKouahLlW3OGZlQ==</Modulus></RSAKeyValue>"
			);
		} catch (System.Exception e_) {
			AppUtilities.DiscardNoticeJ("BackendOperationsManager.RequestUpdateUserPublicProfileFriends, exception while initializing RSACryptoServiceProvider:" + e_.ToString());
		}

		if (null != rsaCryptProvider) {
			try {
				//the object which should be encrypted is a string; to encryt it, we need to turn into ASCII characters (byte array)
				var encrytedBytes = rsaCryptProvider.Encrypt(Encoding.ASCII.GetBytes(v_rsaObjDescriptor.ToString()), false);
				rsaCryptProvider.Dispose();
				jsonObject["spld"] = System.Convert.ToBase64String(encrytedBytes);
			} catch (System.Exception e_) {
				// Unlike the other encrypted requests, a failure here dispatches the exception
				// event with a 0.0f delay and returns without sending anything.
				AppUtilities.LogExceptionWithPrefix(e_);
				EventDispatcher.Instance.Dispatch(_onExceptionEvent, 0.0f);
				return;
			}
		}

		App42Manager.Instance.RunCustomCode(
			BackendRequestType.updateUserPublicProfileFriends.ToString(),
			jsonObject,
			0,
			null,
			_onSuccessEvent,
			_onExceptionEvent,
			false);
	}

	// Method responsible for forget account request
	public void RequestForgetAccount(string _onSuccessEvent, string _onExceptionEvent) {

		// The response cache is cleared before any other step, so nothing cached earlier is left
		// once the request is made.
		BackendResponseCache.ClearCache();

		PrepareSyncState();

		JSONObject jsonObject = new JSONObject();

		JSONObject v_rsaObjDescriptor = new JSONObject();
		// Only the account email is encrypted; the request carries no plain fields.
		v_rsaObjDescriptor["uid"] = Account.Current.Email;

		//Asymmetric Encryption
		RSACryptoServiceProvider rsaCryptProvider = null;
		try {
			rsaCryptProvider = new RSACryptoServiceProvider();
			rsaCryptProvider.FromXmlString (
				"<RSAKeyValue><Exponent>AQAB</Exponent><Modulus>hMw6QPkbSKDLkhiugzB9O0T5KvjWruWRF2ntZIL78gGCvJGiieU08JzNsUMnCiB7qeHv+UX3ajMAJ9zg92FR5g3aJiRPwE462yR99SdIGfln1gYBCodLBcdevs9BtnL7SytNjMNcjkxIRPTk88Q3O3I3NBXud0CGvLqPELMoAdgELJc20yo5tw/Hof/fN860slh8zuSb009uSzJSE8TUnp54qMaHcFwGRb3pt93jvHhyLZvtShF9qRmy2O2npZESGm7JqnocPA0LhWJ0oEihTVw07gC50xJkBU8FEP2LcR/qjP/zntW2LKz0J/hNfpq/udcoYUmtotqHUTXZIKSvdQ==</Modulus></RSAKeyValue>"
			);
		} catch (System.Exception e_) {
			AppUtilities.DiscardNoticeJ("BackendOperationsManager.RequestForgetAccount, exception while initializing RSACryptoServiceProvider:" + e_.ToString());
		}

		if (null != rsaCryptProvider) {
			try {
				//the object which should be encrypted is a string; to encryt it, we need to turn into ASCII characters (byte array)
				var encrytedBytes = rsaCryptProvider.Encrypt(Encoding.ASCII.GetBytes(v_rsaObjDescriptor.ToString()), false);
				rsaCryptProvider.Dispose();
				jsonObject["spld"] = System.Convert.ToBase64String(encrytedBytes);
			} catch (System.Exception e_) {
				jsonObject = new JSONObject();
				AppUtilities.LogExceptionWithPrefix(e_);
			}
		}
			

		App42Manager.Instance.RunCustomCode(
			BackendRequestType.forgetAccount.ToString(),
			jsonObject,
			0,
			null,
			_onSuccessEvent,
			_onExceptionEvent,
			false);
	}

	// Method responsible for spin wheel request
	public void RequestSpinWheel(string _onSuccessEvent, string _onExceptionEvent) {
		PrepareSyncState();
		JSONObject jsonObject = new JSONObject();

		JSONObject v_rsaObjDescriptor = new JSONObject();
		v_rsaObjDescriptor["uid"] = Account.Current.Email;

		// The double-odds flag is read from WheelItem's static field and reset to false further
		// down whether or not encryption succeeded, so one request uses it up.
		if (WheelItem.doubleOddsRequested) {
			v_rsaObjDescriptor["dor"] = 1;
		} else {
			v_rsaObjDescriptor["dor"] = 0;
		}


		// Wished cards are pruned before PurchaseLog is copied into "wshcds", so the pruned state
		// is what gets encrypted.
		Account.Current.PruneWishedCards ();
		v_rsaObjDescriptor["wshcds"] = Account.Current.PurchaseLog;

		//Asymmetric Encryption
		RSACryptoServiceProvider rsaCryptProvider = null;
		try {
			rsaCryptProvider = new RSACryptoServiceProvider();
			rsaCryptProvider.FromXmlString (
				"<RSAKeyValue><Exponent>AQAB</Exponent><Modulus>odvQPeq4vb5+mVBLosA1tSgGbaIvF1Ab86kk8KowGHe1iUMTMigCyQVYkG2/gYTmsmLe+Yb4yYmZvYdhtPxCzjJyt83srRwXc4rsCU+OLpq41Wrxk2Iy4DfnUUSGpypMCtw4IhhGxIWHMkHp26C/WnNQgz/OjNajgvSwYCTQtARVD9sy45LsdcTWBWj067QByWO2Z3Qm0wfrzr+MfntHGt/Xn5QpwOj64XwOv8Xk/E3YbZaeQKQ+hAf5Sxe1f7AKc/w9xHK88OKvyeYfTmOQW0S/vVyxPh/l/n47DQAv5I/0nqZlgSP/LmbT1jPriULnEAAgfmVYOy4sP6+KDoH/Iw==</Modulus></RSAKeyValue>"
			);
		} catch (System.Exception e_) {
			AppUtilities.DiscardNoticeJ("BackendOperationsManager.RequestSpinWheel, exception while initializing RSACryptoServiceProvider:" + e_.ToString());
		}

		if (null != rsaCryptProvider) {
			try {
				//the object which should be encrypted is a string; to encryt it, we need to turn into ASCII characters (byte array)
				var encrytedBytes = rsaCryptProvider.Encrypt(Encoding.ASCII.GetBytes(v_rsaObjDescriptor.ToString()), false);
				rsaCryptProvider.Dispose();
				jsonObject["spld"] = System.Convert.ToBase64String(encrytedBytes);
			} catch (System.Exception e_) {
				jsonObject = new JSONObject();
				AppUtilities.LogExceptionWithPrefix(e_);
			}
		}			

		WheelItem.doubleOddsRequested = false;		

		// basicSync is queued ahead so that it goes out before the spin request.
		App42Manager.Instance.QueueCustomCode(
			BackendRequestType.basicSync.ToString(),
			null
		).RunCustomCode(BackendRequestType.spinWheel.ToString (),
			jsonObject,
			2,
			null,
			_onSuccessEvent,
			_onExceptionEvent,
			false);
	}

	// Method responsible for getting hall of fame request
	public void RequestGetHallOfFame(string _onSuccessEvent, string _onExceptionEvent) {
		PrepareSyncState();

		JSONObject jsonObject = new JSONObject();

		JSONObject v_rsaObjDescriptor = new JSONObject();
		v_rsaObjDescriptor["uid"] = Account.Current.Email;

		//Asymmetric Encryption
		RSACryptoServiceProvider rsaCryptProvider = null;
		try {
			rsaCryptProvider = new RSACryptoServiceProvider();
			rsaCryptProvider.FromXmlString (
				"<RSAKeyValue><Exponent>AQAB</Exponent><Modulus>lBm4T/VlhFPrzh3Z2CwXU6uytImdSJ16F8iyQLRzNAm+s7Wz4JuGSKtV7GkJS4KqQHMuQ4cyJFn/SfeRJfqLnKaJDWb/v3sOJs+umCN0hQbvMaDTh9b/XsK37CUKxjy0RMF1K8dyg/gY3ML5IQKLkEpjB9gWMCfg5xNEeuE9yIArzO2Nc0V1vQg3ZIGUnl6JXFd2DxmSAurSE8WOXmdkoqVJeq4s4BoPflLDWoPFmJB5jR7JhBEQKaY1A3zrmvGeP3OIRgeq12NSg/aZ9DHM6qmyFhE3bHDlHdf3+YuvPv70DdPxcmj9iww9EX8tWsTasNjrCtS4mGaIam95Q/h20Q==</Modulus></RSAKeyValue>"
			);
		} catch (System.Exception e_) {
			AppUtilities.DiscardNoticeJ("BackendOperationsManager.RequestGetHallOfFame, exception while initializing RSACryptoServiceProvider:" + e_.ToString());
		}

		if (null != rsaCryptProvider) {
			try {
				//the object which should be encrypted is a string; to encryt it, we need to turn into ASCII characters (byte array)
				var encrytedBytes = rsaCryptProvider.Encrypt(Encoding.ASCII.GetBytes(v_rsaObjDescriptor.ToString()), false);
				rsaCryptProvider.Dispose();
				jsonObject["spld"] = System.Convert.ToBase64String(encrytedBytes);
			} catch (System.Exception e_) {
				jsonObject = new JSONObject();
				AppUtilities.LogExceptionWithPrefix(e_);
			}
		}	

		//set board update details
		if (Account.Current.CurrentSession != null) {
			// Badge sprites are added in plain JSON outside "spld" and only when a session exists.
			// They are still sent after an encryption failure has reset the payload.
			jsonObject ["bdgsspr"] = Account.Current.CurrentSession.BadgeSprites;
		}

		App42Manager.Instance.RunCustomCode(
			BackendRequestType.getHallOfFame.ToString(),
			jsonObject,
			0,
			null,
			_onSuccessEvent,
			_onExceptionEvent,
			false);
	}


// #### CACHED REQUESTS METHODS ####

	//Check if cached request for given device token exists 
	public bool RequestIsCached(string deviceToken) {
		// A linear scan that returns true at the first entry whose FirstText equals the token.
		for (int i = 0; i < cachedRequests.Count; i++) {
			if (cachedRequests[i].FirstText.Equals(deviceToken)) {
				return true;
			}
		}
		return false;
	}

	//Checks that there is no cached request for given device token
	public bool IsNotCached(string deviceToken) {
		// The same scan with the result inverted, so it always returns the opposite of
		// RequestIsCached.
		for (int i = 0; i < cachedRequests.Count; i++) {
			if (cachedRequests[i].FirstText.Equals(deviceToken)) {
				return false;
			}
		}
		return true;
	}

	//Saves progress and applies the pending balances to the account
	private void ApplySyncState() {
		// Progress is saved first, then Coupons takes FirstTypeSpent's value and Scrolls takes
		// FirstTypeGained's, the same steps as PrepareSyncState.
		Account.Current.SaveProgress ();
		Account.Current.Coupons.SetValue(Account.Current.FirstTypeSpent.GetValue());
		Account.Current.Scrolls.SetValue(Account.Current.FirstTypeGained.GetValue());
	}

	//Clean method used to cleared all cached requests
	public void CleanCachedRequestsData() {
		cachedRequests.Clear();
	}
    
	//Saves progress and refreshes the cached balances before a request is sent
	private void PrepareSyncState () {
		// The save happens before the two balance copies.
		Account.Current.SaveProgress ();

		Account.Current.Coupons.SetValue(Account.Current.FirstTypeSpent.GetValue());
		Account.Current.Scrolls.SetValue(Account.Current.FirstTypeGained.GetValue());
	}

	// Method that builds the sync options object
	private JSONObject BuildSyncOptions(bool _clearOutstanding) {
		JSONObject v_result = new JSONObject ();

		// Example: a true flag while IsSyncIdle returns false gives {"rsec":1}; any other
		// combination gives an empty object.
		if (_clearOutstanding && !Account.Current.IsSyncIdle ())
			v_result ["rsec"] = 1;

		return v_result;
	}

}
