/*
 * Builds the story-related backend requests of BackendOperationsManager and hands them to
 * App42Manager.Instance. Every Request method first calls PrepareSyncState, fills a SimpleJSON
 * object with short keys, and passes it to RunCustomCode along with the caller's success and
 * failure event names; all but RequestAchievementsSync chain it after QueueCustomCode with the
 * basicSync request name. Three methods put sensitive fields in an inner object, RSA-encrypt it
 * with a public key and send it Base64-encoded under "spld". RequestPremiumChoice also writes
 * shared static fields on SceneStoryManager, and BroadcastEvent either dispatches an event at once
 * or records it against a cached request.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public partial class BackendOperationsManager : MonoBehaviour
{
	/// <summary>
	/// Reports whatever App42Manager.Instance.IsBusy returns, so callers can check before issuing
	/// another request.
	/// </summary>
	public bool IsBusy()
	{
		return App42Manager.Instance.IsBusy();
	}

	public void RequestEmailUnsubscribe(string onSuccessEvent, string onFailEvent)
	{
		PrepareSyncState();
		SimpleJSON.JSONObject jSONObject = new SimpleJSON.JSONObject();
		// The payload is empty; the request name alone carries the intent, and a basicSync call is
		// queued ahead of it.
		App42Manager.Instance.QueueCustomCode(BackendRequestType.basicSync.ToString(), null).RunCustomCode(BackendRequestType.emailUnsubscribe.ToString(), jSONObject, 0, null, onSuccessEvent, onFailEvent, false, "");
	}

	public void RequestAchievementsSync(string onSuccessEvent, string onFailEvent)
	{
		PrepareSyncState();
		SimpleJSON.JSONObject jSONObject = new SimpleJSON.JSONObject();
		jSONObject["ach"] = Account.Current.Nickname;
		jSONObject["tk"] = Account.Current.Region;
		// Unlike the other Request methods, nothing is queued first; the current account's
		// nickname and region go as plain fields "ach" and "tk".
		App42Manager.Instance.RunCustomCode(BackendRequestType.achievementsSync.ToString(), jSONObject, 0, null, onSuccessEvent, onFailEvent, false, "");
	}

	public void RequestPremiumChoice(MessageNode node, int storyIndex, int chapterIndex, string answerName, bool adBased, string onSuccessEvent, string onFailEvent)
	{
		PrepareSyncState();
		// Resets the shared SceneStoryManager state for this choice before new ids and keys are
		// set.
		SceneStoryManager.premiumChoiceManInTheMiddleAttack = 0;
		SceneStoryManager.choiceSecurityIdList = node.GetTags();
		// One random token is generated per tag, so the key list matches the id list in length; a
		// node with 3 tags yields 3 tokens.
		SceneStoryManager.choiceSecurityKeyList = AppUtilities.GenerateRandomTokensB(SceneStoryManager.choiceSecurityIdList.Count);
		SimpleJSON.JSONObject jSONObject = new SimpleJSON.JSONObject();
		// Ad-based choices send "adb" = "1" plus the extra "iain" = "2"; paid choices send only
		// "adb" = "0".
		if (adBased)
		{
			jSONObject["adb"] = "1";
			jSONObject["iain"] = "2";
		}
		else
		{
			jSONObject["adb"] = "0";
		}
		jSONObject["sind"] = storyIndex.ToString();
		jSONObject["cind"] = chapterIndex.ToString();
		jSONObject["anm"] = answerName;
		if (node.IsFlagged)
		{
			// Stored as a number rather than a string, unlike the index fields below.
			jSONObject["ibd"] = 1;
		}
		else
		{
			jSONObject["ibd"] = 0;
		}
		jSONObject["igne"] = node.position;
		// Inner object holding the tag ids and account email; it is sent only in encrypted form,
		// never as plain fields of the outer payload.
		SimpleJSON.JSONObject jSONObject2 = new SimpleJSON.JSONObject();
		SimpleJSON.JSONArray jSONArray = new SimpleJSON.JSONArray();
		for (int i = 0; i < SceneStoryManager.choiceSecurityIdList.Count; i++)
		{
			jSONArray.Add(SceneStoryManager.choiceSecurityIdList[i]);
		}
		jSONObject2["cid"] = jSONArray;
		jSONObject2["uid"] = Account.Current.Email;
		RSACryptoServiceProvider rSACryptoServiceProvider = new RSACryptoServiceProvider();
		try
		{
			// The XML key is assembled by concatenating fragments held on several classes in a
			// fixed order; changing the order or any fragment changes the key text, and a string
			// that does not parse makes FromXmlString throw, which is only logged here.
			rSACryptoServiceProvider.FromXmlString(AppUtilities.RsaKeyPart36 + GameConfig2.KeyFragment29 + LanguageManager.SharedInstance.ConfigValue34 + LanguageManager.SharedInstance.ConfigValue35 + App42Manager.Instance.ConfigFragment052 + PopupSettingsManager.ConfigFragment29 + AppUtilities.RsaKeyPart37 + GameConfig2.KeyFragment30 + AppUtilities.RsaKeyPart38 + LanguageManager.SharedInstance.ConfigValue36 + AppUtilities.RsaKeyPart39 + LanguageManager.SharedInstance.ConfigValue37 + GameConfig2.KeyFragment31 + AppUtilities.RsaKeyPart40 + PopupSettingsManager.ConfigFragment30 + GameConfig2.KeyFragment32 + LanguageManager.SharedInstance.ConfigValue38 + App42Manager.Instance.ConfigFragment053 + PopupSettingsManager.ConfigFragment31 + App42Manager.Instance.ConfigFragment054 + App42Manager.Instance.ConfigFragment055 + GameConfig2.KeyFragment33 + App42Manager.Instance.ConfigFragment056 + App42Manager.Instance.ConfigFragment057 + GameConfig2.KeyFragment34 + LanguageManager.SharedInstance.ConfigValue39 + LanguageManager.SharedInstance.ConfigValue40 + LanguageManager.SharedInstance.ConfigValue41 + AppUtilities.RsaKeyPart41 + App42Manager.Instance.ConfigFragment058 + PopupSettingsManager.ConfigFragment32 + GameConfig2.KeyFragment35 + GameConfig2.KeyFragment36 + AppUtilities.RsaKeyPart42 + PopupSettingsManager.ConfigFragment33);
		}
		catch (Exception proto)
		{
			AppUtilities.DiscardNoticeJ("BackendOperationsManager.RequestPremiumChoice, exception while initializing RSACryptoServiceProvider:" + proto.ToString());
		}
		if (rSACryptoServiceProvider != null)
		{
			try
			{
				// Passing false selects PKCS#1 v1.5 padding, and ASCII encoding turns any
				// non-ASCII character, such as one in an email, into '?'. Encrypt throws if the
				// JSON is longer than the key allows, which sends control to the catch block.
				byte[] inArray = rSACryptoServiceProvider.Encrypt(Encoding.ASCII.GetBytes(jSONObject2.ToString()), false);
				rSACryptoServiceProvider.Dispose();
				jSONObject["spld"] = Convert.ToBase64String(inArray);
			}
			catch (Exception ex)
			{
				// On failure the whole outer payload is replaced with an empty object, so the
				// request below still goes out with no "spld" and none of the plain fields.
				jSONObject = new SimpleJSON.JSONObject();
				AppUtilities.LogExceptionWithPrefix(ex);
			}
		}
		// The encrypted requests pass 2 as the third argument where the unencrypted ones pass 0.
		App42Manager.Instance.QueueCustomCode(BackendRequestType.basicSync.ToString(), null).RunCustomCode(BackendRequestType.premiumChoice.ToString(), jSONObject, 2, null, onSuccessEvent, onFailEvent, false, "");
	}

	public void BroadcastEvent(string eventName, bool attachToRequest, string requestId)
	{
		// Thanks to short-circuiting, requestId is only read when attachToRequest is true, and it
		// must not be null then.
		if (!attachToRequest || requestId.Length == 0)
		{
			EventDispatcher.Instance.Dispatch(eventName, 0f);
			return;
		}
		// Only the first cached request whose FirstText matches gets the event name in SecondText;
		// if none matches, the event is silently dropped and nothing is dispatched.
		for (int i = 0; i < cachedRequests.Count; i++)
		{
			if (cachedRequests[i].FirstText.Equals(requestId))
			{
				cachedRequests[i].SecondText = eventName;
				break;
			}
		}
	}

	public void RequestConsumePromoCode(string promoCode, string onSuccessEvent, string onFailEvent)
	{
		PrepareSyncState();
		SimpleJSON.JSONObject jSONObject = new SimpleJSON.JSONObject();
		// Upper-casing with the invariant culture makes entry case-insensitive without
		// culture-specific rules, so "abc12" is sent as "ABC12".
		jSONObject["cid"] = promoCode.ToUpperInvariant();
		App42Manager.Instance.QueueCustomCode(BackendRequestType.basicSync.ToString(), null).RunCustomCode(BackendRequestType.consumePromoCode.ToString(), jSONObject, 0, null, onSuccessEvent, onFailEvent, false, "");
	}

	public void RequestUnlockCardsVolume(string onSuccessEvent, string onFailEvent, int volumeId)
	{
		PrepareSyncState();
		SimpleJSON.JSONObject jSONObject = new SimpleJSON.JSONObject();
		SimpleJSON.JSONObject jSONObject2 = new SimpleJSON.JSONObject();
		jSONObject2["uid"] = Account.Current.Email;
		jSONObject2["vid"] = volumeId.ToString();
		// Same encrypt-then-send pattern as RequestPremiumChoice, but with an inline key and only
		// the account email and volume id inside.
		RSACryptoServiceProvider rSACryptoServiceProvider = new RSACryptoServiceProvider();
		try
		{
			rSACryptoServiceProvider.FromXmlString("<RSAKeyValue><Exponent>AQAB</Exponent><Modulus>rAc7IeHaZsKZxXxIW4gBwFQhsleH1TwtuL+Gm3f6CIOHSGfE5f7GXLdkFnqRrLfxCcliAy/tZnBdfdF9gQCDNZX0UwYPpeQgFjxPiu1EJY+cRaSZdfivlzsMAq5UqdKzT9Y/uKrkpLS99BD6NWmXX7mnhWldabFaclPn641jfL2Vpb0zBoQ5TWrlQCRSWlOui8GZ+anj0/jpTgqz9raWy5Lm7hQhSnyOLernHl4Jqhb62nkSh0V5znCST/WxrOfCpnuKtMuAog4w1l1bJHbOWAxFWAs5x1OfLGDHMtybXv01ULWv0EV51JKbg4uR9rw2Qco4yX9ERnj/n1FhD4fOcQ==</Modulus></RSAKeyValue>");
		}
		catch (Exception proto)
		{
			AppUtilities.DiscardNoticeJ("BackendOperationsManager.RequestUnlockCardsVolume, exception while initializing RSACryptoServiceProvider:" + proto.ToString());
		}
		if (rSACryptoServiceProvider != null)
		{
			try
			{
				byte[] inArray = rSACryptoServiceProvider.Encrypt(Encoding.ASCII.GetBytes(jSONObject2.ToString()), false);
				rSACryptoServiceProvider.Dispose();
				jSONObject["spld"] = Convert.ToBase64String(inArray);
			}
			catch (Exception ex)
			{
				jSONObject = new SimpleJSON.JSONObject();
				AppUtilities.LogExceptionWithPrefix(ex);
			}
		}
		App42Manager.Instance.QueueCustomCode(BackendRequestType.basicSync.ToString(), null).RunCustomCode(BackendRequestType.unlockCardsVolume.ToString(), jSONObject, 2, null, onSuccessEvent, onFailEvent, false, "");
	}

	public void PostponeRequestRateChapter(int storyIndex, int chapterIndex, int rating)
	{
		// Calls neither PrepareSyncState nor RunCustomCode and takes no callback events; the
		// rating is handed to PostponeCustomCode for later sending.
		SimpleJSON.JSONObject jSONObject = new SimpleJSON.JSONObject();
		jSONObject["rtng"] = rating.ToString();
		jSONObject["sind"] = storyIndex.ToString();
		jSONObject["cind"] = chapterIndex.ToString();
		App42Manager.Instance.PostponeCustomCode(BackendRequestType.rateChapter.ToString(), jSONObject);
	}

	public void RequestConsumeEnergy(string onSuccessEvent, string onFailEvent, int storyIndex, int chapterIndex, int stepIndex)
	{
		PrepareSyncState();
		SimpleJSON.JSONObject jSONObject = new SimpleJSON.JSONObject();
		SimpleJSON.JSONObject jSONObject2 = new SimpleJSON.JSONObject();
		// The story and chapter indexes travel only inside the encrypted payload here, not as
		// plain fields as in RequestPremiumChoice. stepIndex is accepted but not sent.
		jSONObject2["sind"] = storyIndex.ToString();
		jSONObject2["cind"] = chapterIndex.ToString();
		jSONObject2["uid"] = Account.Current.Email;
		RSACryptoServiceProvider rSACryptoServiceProvider = new RSACryptoServiceProvider();
		try
		{
			rSACryptoServiceProvider.FromXmlString("<RSAKeyValue><Exponent>AQAB</Exponent><Modulus>jNgy13oBWu1gQ7Uyi8kREztrQec9U6rLrefHLn2GP0rD1XRD9hfCgJfoUnMY0raBsi9P4m1w0eJEuOLePkgzxmSVhSwqBrJzko3wZuAds4OwvHVwvCP8y0rQd/560JkZDs0I6pwojS/acmYH71/+HPDMMNM4ctRFb6ZP/LvQlo+AIIro2VCSlB8TW50rFwRviV2d39bUDbatvv+DAJ4yfEJDbxtOKUY1AsS1/Ujzw8t3WgmiySd5racntI4R1QmI7XtX/olIw4oiLIAYqGeBeO8H0VWBpvHhJhc3BDmlJG682bhtYwp3HJxFe0cbdz0Z1Fp7MHVIqGBwKp7rwq9LgQ==</Modulus></RSAKeyValue>");
		}
		catch (Exception proto)
		{
			AppUtilities.DiscardNoticeJ("BackendOperationsManager.RequestConsumeEnergy, exception while initializing RSACryptoServiceProvider:" + proto.ToString());
		}
		if (rSACryptoServiceProvider != null)
		{
			try
			{
				byte[] inArray = rSACryptoServiceProvider.Encrypt(Encoding.ASCII.GetBytes(jSONObject2.ToString()), false);
				rSACryptoServiceProvider.Dispose();
				jSONObject["spld"] = Convert.ToBase64String(inArray);
			}
			catch (Exception ex)
			{
				jSONObject = new SimpleJSON.JSONObject();
				AppUtilities.LogExceptionWithPrefix(ex);
			}
		}
		// If encryption failed, this still sends consumeEnergy with an empty payload after
		// queueing basicSync.
		App42Manager.Instance.QueueCustomCode(BackendRequestType.basicSync.ToString(), null).RunCustomCode(BackendRequestType.consumeEnergy.ToString(), jSONObject, 2, null, onSuccessEvent, onFailEvent, false, "");
	}
}
