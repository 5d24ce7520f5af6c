/*
 * Holds one player's social inbox in memory: incoming friend requests, friends, received and sent
 * gifts, messages, and favorite friend ids. LoadFromJson rebuilds these lists from a server JSON
 * object and records the owner, and each loaded entry receives that owner. Until the owner is set,
 * the favorite methods change only FavoriteIds. Lookups and removals match entries by AcceptTitle,
 * and an empty AcceptTitle never matches. The queue methods take entries from the front of
 * Messages and GiftsReceived, and the count methods report either a list size or the sum of
 * requests, received gifts and messages.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using TMPro;
using SimpleJSON;

public class SocialInbox {

	public List<LobbyData> Requests = new List<LobbyData>(); //main list
	public List<LobbyData> Friends = new List<LobbyData>();
    public List<LobbyData> Pending = new List<LobbyData>(); 
    public List<LobbyData> GiftsReceived = new List<LobbyData>(); 
    public List<LobbyData> GiftsSent = new List<LobbyData>(); 
    public List<LobbyData> Messages = new List<LobbyData>();
    public List<string> FavoriteIds = new List<string>();
    /// <summary>
    /// Raw friend entries staged for LoadPendingFriends, which turns them into Friends and then
    /// resets this array.
    /// </summary>
    public JSONArray PendingFriendsJson = new JSONArray();
    /// <summary>
    /// Set by LoadFromJson from the "fdiood" key. HasActiveFriends, HasMultipleActiveFriends and
    /// CanShowFriends all return false while this is false.
    /// </summary>
    public bool IsActive = false;
    /// <summary>
    /// Player this inbox belongs to, assigned in LoadFromJson. The favorite methods set flags on
    /// it, and HasContent asks it for its active ids.
    /// </summary>
    private LobbyData owner = null;

    
    /// <summary>
    /// Returns true when any of these is non-empty: requests, friends, received gifts, sent gifts,
    /// or the owner's active ids. Messages are not checked. It calls owner.CollectActiveIds, so
    /// LoadFromJson must have set the owner first.
    /// </summary>
    public bool HasContent() {
        if (Requests.Count == 0 && Friends.Count == 0 && CountGiftsInbox() == 0 && CountGiftsSentTotal() == 0 && owner.CollectActiveIds().Count == 0) { //if there are no notifications
            return false;
        }
		return true;
    }
    public bool HasRequest(LobbyData user) {
    	for (int i = 0; i < Requests.Count; i ++) {
			// A match needs equal AcceptTitle values that are both non-empty, so an entry with an
			// empty id is never found.
			if (Requests[i].AcceptTitle.Equals(user.AcceptTitle) && user.AcceptTitle.Length > 0 && Requests[i].AcceptTitle.Length > 0) {
				return true;
			}
		}
    	return false;
    }
    /// <summary>
    /// Does not store newOwner. It only reruns ComputeMatchPercent against newOwner for every entry
    /// in Requests, Friends, GiftsReceived, Messages and GiftsSent. Pending entries are not
    /// updated.
    /// </summary>
    public void AssignOwner(LobbyData newOwner) {
    	for (int i = 0; i < Requests.Count; i ++) {
	    	Requests[i].ComputeMatchPercent(newOwner);
	    }
    	for (int i = 0; i < Friends.Count; i ++) {
	    	Friends[i].ComputeMatchPercent(newOwner);
	    }
	    for (int i = 0; i < GiftsReceived.Count; i ++) {
	    	GiftsReceived[i].ComputeMatchPercent(newOwner);
	    }
	    for (int i = 0; i < Messages.Count; i ++) {
	    	Messages[i].ComputeMatchPercent(newOwner);
	    }
	    for (int i = 0; i < GiftsSent.Count; i ++) {
	    	GiftsSent[i].ComputeMatchPercent(newOwner);
	    }
    }
    /// <summary>
    /// Sum of requests, received gifts and messages. For example, 2 requests, 1 gift and 3 messages
    /// give 6. CountTotalPending, CountTotalActivity and CountAllPending return the same sum.
    /// </summary>
    public int CountInboxTotal() {
    	return Requests.Count + GetReceivedGiftCount() + GetMessageTotal();
    }
    public int GetReceivedGiftCount() {
    	return GiftsReceived.Count;
    }
    public int CountTotalPending() {
    	return Requests.Count + CountReceivedGifts() + CountMessages();
    }
    public int CountReceivedGifts() {
    	return GiftsReceived.Count;
    }
    /// <summary>
    /// Removes and returns the entry at the front of Messages, so messages come out in list order.
    /// Returns null when the list is empty.
    /// </summary>
    public LobbyData PopMessage() {
    	if (Messages.Count > 0) {
    		LobbyData notificationData = Messages[0];
    		Messages.RemoveAt(0);
    		return notificationData;
    	}
    	else {
    		return null;
    	}
    }
    public int CountSentGifts() {
    	return GiftsSent.Count;
    }
    public int CountOutgoingGifts() {
        return GiftsSent.Count;
    }
    public int CountMessages() {
    	return Messages.Count;
    }
    public bool HasFriend(string id) {
    	for (int i = 0; i < Friends.Count; i ++) {
			if (Friends[i].AcceptTitle.Equals(id) && id.Length > 0 && Friends[i].AcceptTitle.Length > 0) {
				return true;
			}
		}
    	return false;
    }
    public bool HasFriend(LobbyData user) {
        for (int i = 0; i < Friends.Count; i ++) {
            if (Friends[i].AcceptTitle.Equals(user.AcceptTitle) && user.AcceptTitle.Length > 0 && Friends[i].AcceptTitle.Length > 0) {
                return true;
            }
        }
        return false;
    }
    public bool HasActiveFriends() {
    	if (Friends.Count > 0 && IsActive) {
    		return true;
    	}
    	return false;
    }
    /// <summary>
    /// Needs at least two friends, while HasActiveFriends and CanShowFriends need one. All three
    /// require IsActive.
    /// </summary>
    public bool HasMultipleActiveFriends() {
        if (Friends.Count > 1 && IsActive) {
            return true;
        }
        return false;
    }
    public bool CanShowFriends() {
    	if (Friends.Count > 0 && IsActive) {
    		return true;
    	}
    	return false;
    }
    public int GetFriendTotal() { return Friends.Count; }
    public int CountFriends() {
        return Friends.Count;
    }
    public int CountGiftsReceived() {
        return GiftsReceived.Count;
    }
    public int CountGiftsPending() {
        return GiftsReceived.Count;
    }
    public int GetReceivedGiftTotal() {
        return GiftsReceived.Count;
    }
    public int CountTotalActivity() {
        return Requests.Count + CountGiftsReceived() + GetMessageTotal();
    }
    public int GetMessageTotal() {
        return Messages.Count;
    }
    public int CountGiftsSent() {
        return GiftsSent.Count;
    }
    public int CountFriendsTotal() {
        return Friends.Count;
    }
    public int CountAllPending() {
        return Requests.Count + CountGiftsInbox() + CountMessages();
    }
    public int CountReceivedGiftsTotal() {
        return GiftsReceived.Count;
    }
    public int CountGiftsInbox() {
        return GiftsReceived.Count;
    }
    /// <summary>
    /// First drops the user's favorite id, which marks the owner dirty and turns favorite mode on.
    /// Then it removes only the first friend with a matching non-empty id. The favorite is dropped
    /// even when no friend matches.
    /// </summary>
    public void UnfriendUser(LobbyData user) {
        RemoveFavoriteAndSync(user);
        for (int i = 0; i < Friends.Count; i++) {
            if (Friends[i].AcceptTitle.Equals(user.AcceptTitle) && user.AcceptTitle.Length > 0 && Friends[i].AcceptTitle.Length > 0) {
                Friends.RemoveAt(i);
                return;
            }
        }
    }
    /// <summary>
    /// Follows the same steps as UnfriendUser but on Requests. The favorite id is cleared even when
    /// no request matches.
    /// </summary>
    public void RemoveRequestById(LobbyData user) {
        RemoveFavoriteAndSync(user);
        for (int i = 0; i < Requests.Count; i ++) {
			if (Requests[i].AcceptTitle.Equals(user.AcceptTitle) && user.AcceptTitle.Length > 0 && Requests[i].AcceptTitle.Length > 0) {
				Requests.RemoveAt(i);
				return;
			}
		}
    }
    /// <summary>
    /// Each favorite add or remove method changes FavoriteIds only when the id's presence actually
    /// changes, then flags the owner dirty. The methods differ in the FavoriteModeEnabled value
    /// they set. With no owner, only the list changes.
    /// </summary>
    public void ClearFavorite(LobbyData user) {
    	if (FavoriteIds.Contains(user.AcceptTitle)) {
    		FavoriteIds.Remove(user.AcceptTitle);
    		if (owner != null) {
    			owner.IsDirty = true;
    			owner.FavoriteModeEnabled = true;
    		}
    	}
    }
    /// <summary>
    /// Adds the id without checking Friends. The load path, by contrast, keeps only ids of loaded
    /// friends.
    /// </summary>
    public void AddFavorite(LobbyData user) {
    	if (!FavoriteIds.Contains(user.AcceptTitle)) {
    		FavoriteIds.Add(user.AcceptTitle);
    		if (owner != null) {
    			owner.IsDirty = true;
    			owner.FavoriteModeEnabled = true;
    		}
    	}
    }
    /// <summary>
    /// Turns FavoriteModeEnabled off rather than on. RemoveFavoriteNoSync and AddFavoriteSilently
    /// do the same.
    /// </summary>
    public void RemoveFavoriteSilently(LobbyData user) {
    	if (FavoriteIds.Contains(user.AcceptTitle)) {
    		FavoriteIds.Remove(user.AcceptTitle);
    		if (owner != null) {
    			owner.IsDirty = true;
    			owner.FavoriteModeEnabled = false;
    		}
    	}
    }
    public void RemoveFavoriteNoSync(LobbyData user) {
    	if (FavoriteIds.Contains(user.AcceptTitle)) {
    		FavoriteIds.Remove(user.AcceptTitle);
    		if (owner != null) {
    			owner.IsDirty = true;
    			owner.FavoriteModeEnabled = false;
    		}
    	}
    }
    public void RemoveFavoriteAndSync(LobbyData user) {
    	if (FavoriteIds.Contains(user.AcceptTitle)) {
    		FavoriteIds.Remove(user.AcceptTitle);
    		if (owner != null) {
    			owner.IsDirty = true;
    			owner.FavoriteModeEnabled = true;
    		}
    	}
    }
    public void RemoveFavoriteMarkDirty(LobbyData user) {
    	if (FavoriteIds.Contains(user.AcceptTitle)) {
    		FavoriteIds.Remove(user.AcceptTitle);
    		if (owner != null) {
    			owner.IsDirty = true;
    			owner.FavoriteModeEnabled = true;
    		}
    	}
    }
    public void RemoveFavorite(LobbyData user) {
    	if (FavoriteIds.Contains(user.AcceptTitle)) {
    		FavoriteIds.Remove(user.AcceptTitle);
    		if (owner != null) {
    			owner.IsDirty = true;
    			owner.FavoriteModeEnabled = true;
    		}
    	}
    }
    /// <summary>
    /// This check and the four after it perform the same lookup of AcceptTitle in FavoriteIds.
    /// </summary>
    public bool IsFavoriteStored(LobbyData user) {
    	if (FavoriteIds.Contains(user.AcceptTitle)) {
    		return true;
    	}
    	return false;
    }
    public bool IsFavorite(LobbyData user) {
        if (FavoriteIds.Contains(user.AcceptTitle)) {
            return true;
        }
        return false;
    }
    public bool IsFavoriteId(LobbyData user) {
        if (FavoriteIds.Contains(user.AcceptTitle)) {
            return true;
        }
        return false;
    }
    public bool IsFavoriteUser(LobbyData user) {
        if (FavoriteIds.Contains(user.AcceptTitle)) {
            return true;
        }
        return false;
    }
    public bool IsFavoriteSaved(LobbyData user) {
        if (FavoriteIds.Contains(user.AcceptTitle)) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Moves the first matching request into Friends unless a friend with that id already exists,
    /// and removes the request in either case. The argument is added, not the stored request entry.
    /// Returns false only if the user was already a friend. If no request matches, nothing changes
    /// and it returns true. Example: request "x" with no friend "x" adds the user and returns true.
    /// </summary>
    public bool AcceptRequest(LobbyData user) {
    	bool alreadyFriend = false;
    	for (int i = 0; i < Requests.Count; i ++) {
			if (Requests[i].AcceptTitle.Equals(user.AcceptTitle) && user.AcceptTitle.Length > 0 && Requests[i].AcceptTitle.Length > 0) {
				for (int j = 0; j < Friends.Count; j ++) {
					if (Friends[j].AcceptTitle.Equals(user.AcceptTitle)) {
						alreadyFriend = true;
						break;
					}
				}
				if (!alreadyFriend) {
					Friends.Add(user);
				}
				Requests.RemoveAt(i);
				break;
			}
		}
		return !alreadyFriend;
    }
    /// <summary>
    /// Removes the id but sets both IsDirty and FavoriteModeEnabled to false, unlike the other
    /// removal methods.
    /// </summary>
    public void RemoveFavoriteClean(LobbyData user) {
    	if (FavoriteIds.Contains(user.AcceptTitle)) {
    		FavoriteIds.Remove(user.AcceptTitle);
    		if (owner != null) {
    			owner.IsDirty = false;
    			owner.FavoriteModeEnabled = false;
    		}
    	}
    }
    /// <summary>
    /// Replaces the inbox contents from server JSON. The owner is set first because each entry's
    /// LoadFromJson receives it. Badge notifications under "_notif" go to NotificationQueue; an
    /// empty array is passed when the key is absent.
    /// </summary>
    public void LoadFromJson(LobbyData newOwner, JSONObject json) {
        owner = newOwner;
        JSONArray notifications = new JSONArray();
        if (null != json["_notif"]) notifications = json["_notif"].AsArray;
        NotificationQueue.Instance.LoadBadgeMessages(notifications);
        JSONObject inbox = null;
        // These three lists are reset even when "bdid" is absent, which leaves them empty. Inside
        // "bdid", "freq" and "gfts" are read without a presence check, while "msgs" is optional.
        Requests = new List<LobbyData>();
        GiftsReceived = new List<LobbyData>();
        Messages = new List<LobbyData>();
        if (null != json["bdid"]) inbox = json["bdid"].AsObject;
        if (null != inbox) {
            JSONArray bdFreq = inbox["freq"].AsArray;
            for (int i = 0; i < bdFreq.Count; i ++) {
                LobbyData item = new LobbyData();
                item.LoadFromJson(bdFreq[i].AsObject, owner);
                Requests.Add(item);
            }
            JSONArray gifts = inbox["gfts"].AsArray;
            for (int i = 0; i < gifts.Count; i ++) {
                LobbyData item = new LobbyData();
                item.LoadFromJson(gifts[i].AsObject, owner);
                GiftsReceived.Add(item);
            }
            JSONArray msgs = new JSONArray();
            if (inbox["msgs"] != null) {
                msgs = inbox["msgs"].AsArray;
                for (int i = 0; i < msgs.Count; i ++) {
                    LobbyData item = new LobbyData();
                    item.LoadFromJson(msgs[i].AsObject, owner);
                    Messages.Add(item);
                }
            }
        }
        JSONObject friendsJson = null;
        // Friends, favorites and sent gifts are always reset. Pending and PendingFriendsJson keep
        // their contents across this load.
        Friends = new List<LobbyData>();
        FavoriteIds = new List<string>();
        GiftsSent = new List<LobbyData>();
        // IsActive becomes true only when "fdiood" is present and equals 1.
        if (null != json["fdiood"]) IsActive = (json["fdiood"].AsInt == 1) ? true : false;
        else IsActive = false;
        if (null != json["fdid"]) friendsJson = json["fdid"].AsObject;
        if (null != friendsJson) {
            JSONArray fdiItems = friendsJson["frds"].AsArray;
            for (int i = 0; i < fdiItems.Count; i ++) {
                LobbyData item = new LobbyData();
                item.LoadFromJson(fdiItems[i].AsObject, owner);
                Friends.Add(item);
            }
            // Favorites are read after the friends loop because HasFriend filters them against the
            // new Friends list. Null ids, duplicates and ids of non-friends are dropped. Example:
            // ffav ["a","b","a"] with only friend "a" yields FavoriteIds ["a"].
            JSONArray fdiSeen = friendsJson["ffav"].AsArray;
            for (int i = 0; i < fdiSeen.Count; i ++) {
                string id = (string)fdiSeen[i];
				if (id != null && !FavoriteIds.Contains(id) && HasFriend(id)) {
                    FavoriteIds.Add(id);
                }
            }
            JSONArray fdiFreqgif = friendsJson["gfts"].AsArray;
            for (int i = 0; i < fdiFreqgif.Count; i ++) {
                LobbyData item = new LobbyData();
                item.LoadFromJson(fdiFreqgif[i].AsObject, owner);
                GiftsSent.Add(item);
            }
        }
    }
    /// <summary>
    /// Removes and returns the entry at the front of GiftsReceived, the same way PopMessage handles
    /// Messages. Returns null when no gifts remain.
    /// </summary>
    public LobbyData DequeueReceivedGift() {
        if (GiftsReceived.Count > 0) {
            LobbyData notificationData = GiftsReceived[0];
            GiftsReceived.RemoveAt(0);
            return notificationData;
        } else {
            return null;
        }
    }
    public void OnGiftSent(LobbyData data) {

    }
    public void OnUserBlocked(LobbyData data) {

    }
    public void OnUserAccepted(LobbyData data) {

    }
    public void OnUserRejected(LobbyData data) {

    }
    public void RemoveFavoriteNotify(LobbyData user) {
        if (FavoriteIds.Contains(user.AcceptTitle)) {
            FavoriteIds.Remove(user.AcceptTitle);
            if (owner != null) {
                owner.IsDirty = true;
                owner.FavoriteModeEnabled = true;
            }
        }
    }
    public void AddFavoriteSilently(LobbyData user) {
        if (!FavoriteIds.Contains(user.AcceptTitle)) {
            FavoriteIds.Add(user.AcceptTitle);
            if (owner != null) {
                owner.IsDirty = true;
                owner.FavoriteModeEnabled = false;
            }
        }
    }
    /// <summary>
    /// Replaces the whole Friends list from the staged JSON, but only when that JSON has entries.
    /// The array is reset either way, so a second call changes nothing. FavoriteIds is not filtered
    /// against the new friends.
    /// </summary>
    public void LoadPendingFriends() {
        if (null != PendingFriendsJson && PendingFriendsJson.Count > 0) {
            Friends = new List<LobbyData>();
            for (int i = 0; i < PendingFriendsJson.Count; i ++) {
                LobbyData item = new LobbyData();
                item.LoadFromJson(PendingFriendsJson[i].AsObject, owner);
                Friends.Add(item);
            }
        }
        PendingFriendsJson = new JSONArray();
    }
    /// <summary>
    /// HasContent counts this total of sent gifts, and CountGiftsInbox for received gifts.
    /// </summary>
    public int CountGiftsSentTotal() {
        return GiftsSent.Count;
    }
    public int CountGiftsTotal() {
        return GiftsReceived.Count;
    }
    public int CountReceived() {
        return GiftsReceived.Count;
    }
    /// <summary>
    /// Friends matched by the friends search; filled by the search and emptied when its filter is
    /// cleared.
    /// </summary>
    public List<LobbyData> searchList = new List<LobbyData>();
    /// <summary>
    /// Set when the friends' public data is out of date; cleared once a refresh has run.
    /// </summary>
    public bool shouldForceFriendsUpdate = false;
    public bool NeedsToRefreshProfileFriends() {
        return shouldForceFriendsUpdate;
    }
    /// <summary>
    /// Pending holds the requests this player has sent and that are not answered yet.
    /// </summary>
    public bool HasSentFriendRequestTo(LobbyData user) {
        // Uses the same non-empty AcceptTitle match as the other lookups, applied to Pending.
        for (int i = 0; i < Pending.Count; i ++) {
            if (Pending[i].AcceptTitle.Equals(user.AcceptTitle) && user.AcceptTitle.Length > 0 && Pending[i].AcceptTitle.Length > 0) {
                return true;
            }
        }
        return false;
    }
}
