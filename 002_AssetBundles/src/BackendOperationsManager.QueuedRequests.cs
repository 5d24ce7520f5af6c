/*
 * Builds and sends the account's backend requests: save sync, update checks, card breaking, ad
 * rewards, avatar stats and the batch queued before a chapter starts. Some requests put the
 * account email as uid, plus their own fields, in a small JSON object. That object is
 * RSA-encrypted, Base64-encoded and sent as spld. Every call goes to App42Manager under the name
 * of a BackendRequestType value. The Queue methods only add to its queue, while the Request
 * methods chain queued calls and pass the success and exception event names on.
 * ExecuteCachedRequestResponse replays a stored response once and then drops it.
 */
using System;
using UnityEngine;
using SimpleJSON;
using System.Text;
using System.Security.Cryptography;
using UnityEngine.SceneManagement;


/// <summary>
/// Attached to persistent game object, all communication to backend is queued through this class.
/// </summary>
public partial class BackendOperationsManager : MonoBehaviour
{
	/// <summary>
	/// Queues a saveSync call carrying the whole account as sd and the encrypted email as spld; it
	/// runs nothing itself and takes no event names.
	/// </summary>
	public void QueueRequestSaveSync()
	{
		JSONObject jRequest = new JSONObject();			
		jRequest["sd"] = Account.Current.ToJsonArray();

		JSONObject jClear = new JSONObject();
		// Only the email goes into the encrypted part; the account data in sd stays plain.
		jClear["uid"] = Account.Current.Email;

		RSACryptoServiceProvider csp = new RSACryptoServiceProvider();
		try
		{
			// The key XML is built by joining fragments from several classes in this exact order;
			// any change to the order or to a fragment gives text that FromXmlString cannot parse,
			// and the catch below logs it.
			csp.FromXmlString(AppUtilities.RsaKeyPart69 + LanguageManager.SharedInstance.ConfigValue69 + App42Manager.Instance.ConfigFragment077 + AppUtilities.RsaKeyPart70 + PopupSettingsManager.ConfigFragment54 + App42Manager.Instance.ConfigFragment078 + GameConfig2.KeyFragment74 + App42Manager.Instance.ConfigFragment079 + PopupSettingsManager.ConfigFragment55 + PopupSettingsManager.ConfigFragment56 + App42Manager.Instance.ConfigFragment080 + LanguageManager.SharedInstance.ConfigValue70 + PopupSettingsManager.ConfigFragment57 + GameConfig2.KeyFragment75 + GameConfig2.KeyFragment76 + LanguageManager.SharedInstance.ConfigValue71 + App42Manager.Instance.ConfigFragment081 + LanguageManager.SharedInstance.ConfigValue72 + AppUtilities.RsaKeyPart71 + App42Manager.Instance.ConfigFragment082 + App42Manager.Instance.ConfigFragment083 + LanguageManager.SharedInstance.ConfigValue73 + AppUtilities.RsaKeyPart72 + GameConfig2.KeyFragment77 + GameConfig2.KeyFragment78 + AppUtilities.RsaKeyPart73 + LanguageManager.SharedInstance.ConfigValue74 + App42Manager.Instance.ConfigFragment084 + App42Manager.Instance.ConfigFragment085 + PopupSettingsManager.ConfigFragment58 + PopupSettingsManager.ConfigFragment59 + App42Manager.Instance.ConfigFragment086 + LanguageManager.SharedInstance.ConfigValue75 + GameConfig2.KeyFragment79 + AppUtilities.RsaKeyPart74 + PopupSettingsManager.ConfigFragment60 + GameConfig2.KeyFragment80 + PopupSettingsManager.ConfigFragment61 + LanguageManager.SharedInstance.ConfigValue76 + GameConfig2.KeyFragment81 + PopupSettingsManager.ConfigFragment62 + App42Manager.Instance.ConfigFragment087 + LanguageManager.SharedInstance.ConfigValue77 + AppUtilities.RsaKeyPart75 + PopupSettingsManager.ConfigFragment63 + GameConfig2.KeyFragment82 + LanguageManager.SharedInstance.ConfigValue78 + AppUtilities.RsaKeyPart76 + PopupSettingsManager.ConfigFragment64 + App42Manager.Instance.ConfigFragment088 + GameConfig2.KeyFragment83 + LanguageManager.SharedInstance.ConfigValue79 + App42Manager.Instance.ConfigFragment089 + PopupSettingsManager.ConfigFragment65 + PopupSettingsManager.ConfigFragment66 + AppUtilities.RsaKeyPart77 + PopupSettingsManager.ConfigFragment67 + LanguageManager.SharedInstance.ConfigValue80 + App42Manager.Instance.ConfigFragment090 + PopupSettingsManager.ConfigFragment68 + LanguageManager.SharedInstance.ConfigValue81 + App42Manager.Instance.ConfigFragment091 + LanguageManager.SharedInstance.ConfigValue82 + GameConfig2.KeyFragment84 + PopupSettingsManager.ConfigFragment69 + GameConfig2.KeyFragment85 + GameConfig2.KeyFragment86 + LanguageManager.SharedInstance.ConfigValue83 + App42Manager.Instance.ConfigFragment092 + GameConfig2.KeyFragment87 + App42Manager.Instance.ConfigFragment093 + AppUtilities.RsaKeyPart78 + LanguageManager.SharedInstance.ConfigValue84 + LanguageManager.SharedInstance.ConfigValue85 + App42Manager.Instance.ConfigFragment094 + GameConfig2.KeyFragment88 + LanguageManager.SharedInstance.ConfigValue86 + AppUtilities.RsaKeyPart79 + PopupSettingsManager.ConfigFragment70 + GameConfig2.KeyFragment89 + AppUtilities.RsaKeyPart80 + AppUtilities.RsaKeyPart81 + GameConfig2.KeyFragment90 + PopupSettingsManager.ConfigFragment71 + AppUtilities.RsaKeyPart82 + App42Manager.Instance.ConfigFragment095 + AppUtilities.RsaKeyPart83 + LanguageManager.SharedInstance.ConfigValue87 + GameConfig2.KeyFragment91 + GameConfig2.KeyFragment92 + GameConfig2.KeyFragment93 + App42Manager.Instance.ConfigFragment096 + PopupSettingsManager.ConfigFragment72 + LanguageManager.SharedInstance.ConfigValue88 + App42Manager.Instance.ConfigFragment097 + LanguageManager.SharedInstance.ConfigValue89 + App42Manager.Instance.ConfigFragment098 + AppUtilities.RsaKeyPart84 + LanguageManager.SharedInstance.ConfigValue90 + GameConfig2.KeyFragment94 + AppUtilities.RsaKeyPart85 + GameConfig2.KeyFragment95 + App42Manager.Instance.ConfigFragment099 + AppUtilities.RsaKeyPart86 + GameConfig2.KeyFragment96 + LanguageManager.SharedInstance.ConfigValue91 + PopupSettingsManager.ConfigFragment73 + PopupSettingsManager.ConfigFragment74 + GameConfig2.KeyFragment97 + AppUtilities.RsaKeyPart87 + PopupSettingsManager.ConfigFragment75 + LanguageManager.SharedInstance.ConfigValue92 + App42Manager.Instance.ConfigFragment100 + PopupSettingsManager.ConfigFragment76 + App42Manager.Instance.ConfigFragment101 + AppUtilities.RsaKeyPart88 + GameConfig2.KeyFragment98 + GameConfig2.KeyFragment99 + AppUtilities.RsaKeyPart89 + PopupSettingsManager.ConfigFragment77 + GameConfig2.KeyFragment100 + LanguageManager.SharedInstance.ConfigValue93 + LanguageManager.SharedInstance.ConfigValue94 + AppUtilities.RsaKeyPart90 + App42Manager.Instance.ConfigFragment102 + GameConfig2.KeyFragment101 + LanguageManager.SharedInstance.ConfigValue95 + PopupSettingsManager.ConfigFragment78);
		}
		catch (Exception exc) 
		{
			// The failure is only logged, so the method goes on and still tries to encrypt.
			AppUtilities.DiscardNoticeJ("BackendOperationsManager.RequestSaveSync, exception while initializing RSACryptoServiceProvider:" + exc);
		}
		if (csp != null)
		{
			try
			{
				// Encrypt with false uses PKCS#1 v1.5 padding, so the JSON text must be at most
				// the modulus size in bytes minus 11, or Encrypt throws. ASCII encoding turns any
				// non-ASCII character in the email into '?'.
				byte [] encoded = csp.Encrypt(Encoding.ASCII.GetBytes(jClear.ToString()), false);			
				csp.Dispose();
				// The Base64 text sits next to sd in the same request object.
				jRequest["spld"] = System.Convert.ToBase64String(encoded);
			}
			catch (Exception exc) 
			{
				// On any encryption error the whole request is swapped for an empty object, so sd
				// is dropped as well as spld, and the call below is still queued.
				jRequest = new JSONObject();			
				AppUtilities.LogExceptionWithPrefix(exc);
			}
		}

		App42Manager.Instance.QueueCustomCode(BackendRequestType.saveSync.ToString(), jRequest);
	}



	/// <summary>
	/// Syncs state first, then sends basicSync with no body and getLiveEvents ahead of
	/// checkForUpdates. Only the last call gets the event names, so they fire once for the whole
	/// chain.
	/// </summary>
	public void RequestCheckForUpdates(string onSuccessEvent, string onExceptionEvent)
	{
		PrepareSyncState();

		// QueueCustomCode returns an object that can be chained, so the three calls go in the
		// order written.
		App42Manager.Instance.QueueCustomCode(BackendRequestType.basicSync.ToString(), null)
			.QueueCustomCode(BackendRequestType.getLiveEvents.ToString(), OptimizeForCachedResponse(BackendRequestType.getLiveEvents))
			.RunCustomCode(BackendRequestType.checkForUpdates.ToString(), OptimizeForCachedResponse(BackendRequestType.checkForUpdates), 2, null, onSuccessEvent, onExceptionEvent, false, "");
	}



	/// <summary>
	/// Sends the card id and email encrypted together, so cid never travels in plain text.
	/// </summary>
	public void RequestBreakCard(string onSuccessEvent, string onExceptionEvent, int cardId)
	{
		PrepareSyncState();

		JSONObject jRequest = new JSONObject();

		JSONObject jClear = new JSONObject();
		jClear["cid"] = cardId.ToString();
		jClear["uid"] = Account.Current.Email;

		RSACryptoServiceProvider csp = new RSACryptoServiceProvider();
		try
		{
			// The XML holds only an exponent and a modulus, a public key, so this provider can
			// encrypt but cannot decrypt.
			csp.FromXmlString("<RSAKeyValue><Exponent>AQAB</Exponent><Modulus>hFFYzdGwOyVhM43SxioXoYjJCV2IRnquoEQvH0isFZCaxndAEGoJp8cPh+ZIztQRWIfYsErF3e/UsnMwi7ohGNSs0Ia9IPhYcqM0ks4eND2u/Q5MI9WlWWI1JZe1dn9bNRnMURU5pndxHjviVXU8yuVHnk5VsGiaH/9HQcKvPzZA/jiNKYBAaPkz4Z35Om2loCWYlBfuzwfjTD3nYaQnlYqmJ2Yr8jcS6pUhdiE9Jy/viIVIh+PmU96hzLIhBeZGnczbtBkxOALYbAzu7yI6ZA1vS4HEkQFuJNOaeSZD5vg2XOQABJBtDLvHXFKpag1bS0TYHGYSIcv7m86jfBUnOQ==</Modulus></RSAKeyValue>");
		}
		catch (Exception exc)
		{
			AppUtilities.DiscardNoticeJ("BackendOperationsManager.RequestBreakCard, exception while initializing RSACryptoServiceProvider:" + exc);
		}
		if (csp != null)
		{
			try
			{
				// Same size limit as in the save sync: the JSON must fit in the modulus length
				// minus 11 bytes.
				byte [] encoded = csp.Encrypt(Encoding.ASCII.GetBytes(jClear.ToString()), false);
				csp.Dispose();
				jRequest["spld"] = System.Convert.ToBase64String(encoded);
			}
			catch (Exception exc)
			{
				// If encryption fails, breakCard is still run, but with an empty body.
				jRequest = new JSONObject();
				AppUtilities.LogExceptionWithPrefix(exc);
			}
		}

		// basicSync is queued in front so it goes out before breakCard, which carries the event
		// names.
		App42Manager.Instance.QueueCustomCode(BackendRequestType.basicSync.ToString(), null).RunCustomCode(BackendRequestType.breakCard.ToString(), jRequest, 2, null, onSuccessEvent, onExceptionEvent, false, "");
	}



	void Start()
	{
	}



	/// <summary>
	/// Unlike the other Request methods this one does not call PrepareSyncState. It queues seven
	/// balance, depot, update, event, ranking and bundle calls, then lets RequestStartPlayChapter
	/// add the final call with the event names.
	/// </summary>
	public void RequestLoadDefaultBundlesAndStartPlayChapter(int storyIndex, int chapterIndex, int anthologyIndex, string onSuccessEvent, string onExceptionEvent)
	{
		JSONObject jDepotRequest = new JSONObject();
		// getDepot is the only call in the batch with a body built here; the others take whatever
		// OptimizeForCachedResponse returns for their type.
		jDepotRequest["amfc"] = AssetsManager.Instance.LastOperationFailStateCounterHit();

		App42Manager.Instance.QueueCustomCode(BackendRequestType.getPurchasingBalance.ToString(), OptimizeForCachedResponse(BackendRequestType.getPurchasingBalance))
			.QueueCustomCode(BackendRequestType.getDepot.ToString(), jDepotRequest)
			.QueueCustomCode(BackendRequestType.checkForUpdates.ToString(), OptimizeForCachedResponse(BackendRequestType.checkForUpdates))
			.QueueCustomCode(BackendRequestType.getGeneralBalance.ToString(), OptimizeForCachedResponse(BackendRequestType.getGeneralBalance))
			.QueueCustomCode(BackendRequestType.getLiveEvents.ToString(), OptimizeForCachedResponse(BackendRequestType.getLiveEvents))
			.QueueCustomCode(BackendRequestType.getStoryRankings.ToString(), OptimizeForCachedResponse(BackendRequestType.getStoryRankings))
			.QueueCustomCode(BackendRequestType.getDefaultBundles.ToString(), OptimizeForCachedResponse(BackendRequestType.getDefaultBundles));

		// The false argument goes unchanged to RequestStartPlayChapter; the calls queued above
		// stay in the queue ahead of its own.
		RequestStartPlayChapter(onSuccessEvent, onExceptionEvent, storyIndex, chapterIndex, anthologyIndex, false);
	}



	/// <summary>
	/// Reward id and ad index travel as plain strings; nothing in this request is encrypted.
	/// </summary>
	public void RequestGetIncentAdReward(int rewardId, int incentAdIndex, string onSuccessEvent, string onExceptionEvent)
	{
		PrepareSyncState();

		JSONObject jRequest = new JSONObject();
		jRequest["rwt"]= rewardId.ToString();
		jRequest["iain"] = incentAdIndex.ToString();

		App42Manager.Instance.QueueCustomCode(BackendRequestType.basicSync.ToString(), null).RunCustomCode(BackendRequestType.getIncentAdReward.ToString(), jRequest, 2, null, onSuccessEvent, onExceptionEvent, false, "");
	}



	/// <summary>
	/// Queues getSocialStatsAvatar and changes local account state; it needs no event names because
	/// it only adds to the queue.
	/// </summary>
	public void QueueRequestGetSocialStatsAvatar(int anthologyIndex, int avatarIndex)
	{
		JSONObject jRequest = new JSONObject();

		JSONObject jClear = new JSONObject();
		jClear["aind"]= anthologyIndex.ToString();
		jClear["aec"] = avatarIndex.ToString();
		jClear["uid"] = Account.Current.Email;

		RSACryptoServiceProvider csp = new RSACryptoServiceProvider();
		try
		{
			// A different set of fragments from the save sync, joined in a fixed order; the same
			// parse-failure rule applies.
			csp.FromXmlString(PopupSettingsManager.ConfigFragment09 + App42Manager.Instance.ConfigFragment022 + App42Manager.Instance.ConfigFragment023 + App42Manager.Instance.ConfigFragment024 + AppUtilities.RsaKeyPart16 + LanguageManager.SharedInstance.ConfigValue16 + GameConfig2.KeyFragment12 + LanguageManager.SharedInstance.ConfigValue17 + GameConfig2.KeyFragment13 + App42Manager.Instance.ConfigFragment025 + App42Manager.Instance.ConfigFragment026 + PopupSettingsManager.ConfigFragment10 + LanguageManager.SharedInstance.ConfigValue18 + GameConfig2.KeyFragment14 + LanguageManager.SharedInstance.ConfigValue19 + LanguageManager.SharedInstance.ConfigValue20 + App42Manager.Instance.ConfigFragment027 + PopupSettingsManager.ConfigFragment11 + App42Manager.Instance.ConfigFragment028 + GameConfig2.KeyFragment15 + LanguageManager.SharedInstance.ConfigValue21 + GameConfig2.KeyFragment16 + LanguageManager.SharedInstance.ConfigValue22 + App42Manager.Instance.ConfigFragment029 + AppUtilities.RsaKeyPart17 + App42Manager.Instance.ConfigFragment030 + LanguageManager.SharedInstance.ConfigValue23 + PopupSettingsManager.ConfigFragment12 + AppUtilities.RsaKeyPart18 + PopupSettingsManager.ConfigFragment13 + GameConfig2.KeyFragment17 + App42Manager.Instance.ConfigFragment031 + GameConfig2.KeyFragment18 + AppUtilities.RsaKeyPart19 + LanguageManager.SharedInstance.ConfigValue24);
		}
		catch (Exception exc)
		{
			AppUtilities.DiscardNoticeJ("BackendOperationsManager.RequestGetSocialStatsAvatar, exception while initializing RSACryptoServiceProvider:" + exc);
		}
		if (csp != null)
		{
			try
			{
				byte [] encoded = csp.Encrypt(Encoding.ASCII.GetBytes(jClear.ToString()), false);			
				csp.Dispose();
				jRequest["spld"] = System.Convert.ToBase64String(encoded);
			}
			catch (Exception exc) 
			{
				jRequest = new JSONObject();
				AppUtilities.LogExceptionWithPrefix(exc);
			}
		}
		// The local avatar index is set whether or not encryption worked, so it can change even
		// when the request body is empty.
		Account.Current.GetOrAddStory(anthologyIndex).AvatarIndex = avatarIndex;
		App42Manager.Instance.QueueCustomCode(BackendRequestType.getSocialStatsAvatar.ToString(), jRequest);
	}

	/// <summary>
	/// Clears the shared instance only if it still points to this object, so destroying a second
	/// copy leaves the live one in place.
	/// </summary>
	void OnDestroy()
	{
		if (instance==this)
			instance=null;
	}


	/// <summary>
	/// Looks for the first cached entry for functionName that has a result other than none. It
	/// returns that result and removes the entry, or returns none if no entry matches.
	/// </summary>
	public CallResult ExecuteCachedRequestResponse(string functionName, bool executeRequestsOnError)
	{
		for (int nIndex = 0; nIndex < cachedRequests.Count; nIndex++)
			if (cachedRequests[nIndex].FirstText.Equals(functionName) && cachedRequests[nIndex].Processor != CallResult.none)
			{
				CallResult nRetVal = cachedRequests[nIndex].Processor;
				// A success is always replayed; an exception is replayed only when
				// executeRequestsOnError is false. Example: Processor is exception and
				// executeRequestsOnError is true, so nothing is replayed, but the entry is still
				// removed and exception is returned for the caller to act on.
				if (nRetVal == CallResult.success || (!executeRequestsOnError && nRetVal == CallResult.exception))
				{
					if (null != cachedRequests[nIndex].JsonBody)
						ProcessApp42Success(cachedRequests[nIndex].JsonBody, false, "");
					// The stored event name is dispatched only if it is not empty and dispatching
					// is not switched off globally.
					if (!App42Manager.doNotDispatchEvents && cachedRequests[nIndex].SecondText.Length > 0)
						EventDispatcher.Instance.Dispatch(cachedRequests[nIndex].SecondText, 0f);
				}
				AppUtilities.IgnoreMessageA("ExecuteCachedRequestResponse():" + functionName);
				// The entry is removed before returning, so each cached response is used at most
				// once.
				cachedRequests.RemoveAt(nIndex);
				return nRetVal;
			}
		return CallResult.none;
	}
}	
