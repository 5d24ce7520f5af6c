/*
 * Turns server profile messages into display-ready notification entries and keeps them in a
 * first-in, first-out list behind a lazily created shared instance. LoadBadgeMessages reads each
 * JSON entry's type and extra data, derives a badge number for badge messages, and passes both to
 * EnqueueCollectibleMessage. That method fills a SpriteEntry's title, body, button text and icon
 * from localized strings and lobby sprites. The QuaternaryText field doubles as a duplicate key:
 * an entry is added only when no queued entry already carries the same non-empty value. Callers
 * drain the list from the front with PopFirstItem or DequeueHead, and the many count getters all
 * report the current list size.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using UnityEngine.UI;
using TMPro;

public class NotificationQueue
{
    /// <summary>
    /// Shared by every static accessor below; it is created on the first call to any of them and
    /// never reset in this class.
    /// </summary>
    private static NotificationQueue instance;
    /// <summary>
    /// List order is queue order: new entries are appended at the end and dequeues take index 0.
    /// </summary>
    private List<SpriteEntry> messages = new List<SpriteEntry>();

    /// <summary>
    /// GetInstance, Instance, GetSharedInstance, GetCachedInstance, GetDefaultInstance and
    /// GetSingletonInstance all run the same null check on the same field, so each returns the same
    /// object once any of them has run.
    /// </summary>
    public static NotificationQueue GetInstance()
    {
        if (instance == null)
        {
            instance = new NotificationQueue();
        }

        return instance;
    }

    /// <summary>
    /// Expects each element to be an object with an integer "msgt" type and a string "extd". The
    /// whole loop sits in one try, so the first entry that throws stops processing, for example a
    /// badge name whose number does not parse. Entries enqueued before it stay queued.
    /// </summary>
    public void LoadBadgeMessages(JSONArray jsonArray)
    {
        try
        {
            for (int i = 0; i < jsonArray.Count; i++)
            {
                JSONObject child = jsonArray[i].AsObject;
                // The integer is cast straight to the enum. A value with no matching branch in
                // EnqueueCollectibleMessage gets only its Source set there.
                ProfileMessageType messageType = (ProfileMessageType)child["msgt"].AsInt;
                string extraData = child["extd"];
                // A badge's extra data is its sprite name: "socialbadge", its number and, for badge 1, a year.
                int index = messageType == ProfileMessageType.profileMessageNewBadge ? int.Parse((extraData.Length > 14 ? extraData.Substring(0, 12) : extraData).Replace("socialbadge", "")) : -1;
                // The index is -1 for every non-badge type. For a badge, "socialbadge7" has 12
                // characters, not over 14, so it is used whole and becomes 7. "socialbadge1"
                // followed by a four-digit year has 16 characters, so only its first 12 are kept
                // and it becomes 1.
                EnqueueCollectibleMessage(messageType, index, extraData);
            }
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
    }

    /// <summary>
    /// Every count getter in this class returns the same value: the number of entries currently
    /// queued.
    /// </summary>
    public int GetPendingCount()
    {
        return messages.Count;
    }

    public int GetQueueLength()
    {
        return messages.Count;
    }

    public int GetBacklogSize()
    {
        return messages.Count;
    }

    public static NotificationQueue Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new NotificationQueue();
            }

            return instance;
        }
    }

    public int GetMessageCount()
    {
        return messages.Count;
    }

    public int GetItemTotal()
    {
        return messages.Count;
    }

    public int GetRemainingCount()
    {
        return messages.Count;
    }

    /// <summary>
    /// Builds one entry with its text fields filled per message type, then appends it unless it
    /// duplicates a queued one. PrimaryText is the title, SecondaryText is the body prefixed with a
    /// TextMeshPro size tag, TertiaryText is the button label and QuaternaryText is the duplicate
    /// key.
    /// </summary>
    public void EnqueueCollectibleMessage(ProfileMessageType messageType, int index, string extraData)
    {
        SpriteEntry pushId = new SpriteEntry();
        pushId.Source = messageType;
        if (messageType == ProfileMessageType.profileMessageNewBadge)
        {
            pushId.PrimaryText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialdequeubadgetitle");
            // The body is the badge title in italics and centered, then a blank line, then the
            // left-aligned description. Both are looked up by the badge number appended to the
            // key.
            String badgeText = ("<size=28px><align=\"center\"><i>" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialbadgetitle" + index)) + "\n\n</i><align=\"left\">" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialbadgedesc" + index);
            // Only badges 0, 9 and 10 take their "XXX" value from the balance config, and badge 1
            // takes the session's birth year. Other badges keep their text as localized.
            switch (index)
            {
                case 0:
                case 9:
                case 10:
                    badgeText = badgeText.Replace("XXX", GameBalanceConfig.Instance.GetSbdgValue(index).ToString() ?? "");
                    break;
                case 1:
                    badgeText = badgeText.Replace("XXX", Account.Current.CurrentSession.BirthYear.ToString() ?? "");
                    break;
            }

            pushId.SecondaryText = badgeText;
            pushId.TertiaryText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("collect");
            // When no sprite matches the name, Icon keeps whatever value the new entry already
            // had.
            Sprite s = AssetsManager.Instance.lobbyDataAsset.FindBadgeSpriteByName21(extraData);
            if (null != s)
            {
                pushId.Icon = s;
            }

            // The sprite name is the key, so the same badge arriving twice is queued once.
            pushId.QuaternaryText = extraData;
        }
        else if (messageType == ProfileMessageType.profileMessageUserAccept)
        {
            string userName = "";
            // A null or empty name is shown as the localized short name title in angle brackets
            // instead of being decoded.
            if (extraData == null || extraData.Length == 0)
            {
                userName = "<" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("profilenametitleshort") + ">";
            }
            else
            {
                userName = AppUtilities.DecodeBase64Text(extraData);
            }

            pushId.PrimaryText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialdequeufraccepttitle");
            string acceptText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialdequeufraccept");
            acceptText = acceptText.Replace("XXX", "<i>" + userName + "</i>");
            pushId.SecondaryText = ("<size=28px>" + acceptText);
            pushId.TertiaryText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("continue");
            pushId.Icon = null;
            // The key is the user name alone, not combined with the type. An accept, reject or
            // delete for a name already queued under any of these three types is therefore
            // dropped.
            pushId.QuaternaryText = userName;
        }
        else if (messageType == ProfileMessageType.profileMessageUserReject)
        {
            string userName = "";
            if (extraData == null || extraData.Length == 0)
            {
                userName = "<" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("profilenametitleshort") + ">";
            }
            else
            {
                userName = AppUtilities.DecodeBase64Text(extraData);
            }

            pushId.PrimaryText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialdequeufrrejecttitle");
            String rejectText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialdequeufrreject");
            rejectText = rejectText.Replace("XXX", "<i>" + userName + "</i>");
            pushId.SecondaryText = ("<size=28px>" + rejectText);
            pushId.TertiaryText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("continue");
            pushId.Icon = null;
            pushId.QuaternaryText = userName;
        }
        else if (messageType == ProfileMessageType.profileMessageUserDelete)
        {
            string userName = "";
            if (extraData == null || extraData.Length == 0)
            {
                userName = "<" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("profilenametitleshort") + ">";
            }
            else
            {
                userName = AppUtilities.DecodeBase64Text(extraData);
            }

            pushId.PrimaryText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialdequeufrdeletetitle");
            string deleteText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialdequeufrdelete");
            deleteText = deleteText.Replace("XXX", "<i>" + userName + "</i>");
            pushId.SecondaryText = ("<size=28px>" + deleteText);
            pushId.TertiaryText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("continue");
            pushId.Icon = null;
            pushId.QuaternaryText = userName;
        }
        else if (messageType == ProfileMessageType.profileMessageLeveUp)
        {
            pushId.PrimaryText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialdequeuleveluptitle");
            string levelUpText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialdequeulevelup");
            // The level from extraData fills every "XXX". The key is the finished sentence, so two
            // level-ups to the same level queue once.
            levelUpText = levelUpText.Replace("XXX", extraData);
            pushId.SecondaryText = ("<size=28px>" + levelUpText);
            pushId.TertiaryText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("continue");
            pushId.Icon = null;
            pushId.QuaternaryText = levelUpText;
        }
        else if (messageType == ProfileMessageType.profileMessageSpecialCurrency0Received)
        {
            pushId.PrimaryText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialdequeusp0gettitle");
            pushId.SecondaryText = ("<size=28px>" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialdequeusp0get"));
            // The amount followed by the currency's emoji fills every "XXX" in the collect label,
            // which is both the button text and the key. The three currency branches differ only
            // in their keys, emoji and sprite index 0, 1 or 2.
            String collectText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialsimplegiftcollect").Replace("XXX", extraData + GameConfig2.EmojiIconIndex109);
            collectText = collectText.Replace("XXX", extraData);
            pushId.TertiaryText = collectText;
            pushId.Icon = AssetsManager.Instance.lobbyDataAsset.specialCurrenciesSprites[0];
            pushId.QuaternaryText = collectText;
        }
        else if (messageType == ProfileMessageType.profileMessageSpecialCurrency1Received)
        {
            pushId.PrimaryText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialdequeusp1gettitle");
            pushId.SecondaryText = ("<size=28px>" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialdequeusp1get"));
            String collectText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialsimplegiftcollect").Replace("XXX", extraData + GameConfig2.EmojiIconIndex77);
            collectText = collectText.Replace("XXX", extraData);
            pushId.TertiaryText = collectText;
            pushId.Icon = AssetsManager.Instance.lobbyDataAsset.specialCurrenciesSprites[1];
            pushId.QuaternaryText = collectText;
        }
        else if (messageType == ProfileMessageType.profileMessageSpecialCurrency2Received)
        {
            pushId.PrimaryText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialdequeusp2gettitle");
            pushId.SecondaryText = ("<size=28px>" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialdequeusp2get"));
            String collectText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialsimplegiftcollect").Replace("XXX", extraData + GameConfig2.EmojiIconIndex69);
            collectText = collectText.Replace("XXX", extraData);
            pushId.TertiaryText = collectText;
            pushId.Icon = AssetsManager.Instance.lobbyDataAsset.specialCurrenciesSprites[2];
            pushId.QuaternaryText = collectText;
        }
        else if (messageType == ProfileMessageType.profileMessageFromTheDevs)
        {
            pushId.PrimaryText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialmessagefromdevstitle");
            // The body is decoded from base64, but the key keeps the raw encoded text, so
            // identical messages match on the encoded form. The important-message branch below
            // works the same way.
            string decodedText = AppUtilities.DecodeBase64Text(extraData);
            pushId.SecondaryText = ("<size=28px>" + decodedText);
            pushId.TertiaryText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("continue");
            pushId.Icon = null;
            pushId.QuaternaryText = extraData;
        }
        else if (messageType == ProfileMessageType.profileMessageImportant)
        {
            pushId.PrimaryText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle");
            string decodedText = AppUtilities.DecodeBase64Text(extraData);
            pushId.SecondaryText = ("<size=28px>" + decodedText);
            pushId.TertiaryText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("continue");
            pushId.Icon = null;
            pushId.QuaternaryText = extraData;
        }

        // A linear scan compares each new entry against every queued entry. When the new key is
        // empty, no comparison can match, so the entry is always appended.
        bool activeDialog = false;
        for (int i = 0; i < messages.Count; i++)
        {
            if (messages[i].QuaternaryText.Length > 0 && pushId.QuaternaryText.Length > 0 && messages[i].QuaternaryText.Equals(pushId.QuaternaryText))
            {
                activeDialog = true;
                break;
            }
        }

        if (!activeDialog)
        {
            messages.Add(pushId);
        }
    }

    public int GetStoredCount()
    {
        return messages.Count;
    }

    /// <summary>
    /// Removes and returns the oldest entry, or null when the queue is empty. RemoveAt(0) shifts
    /// the remaining entries down by one. DequeueHead behaves identically.
    /// </summary>
    public SpriteEntry PopFirstItem()
    {
        if (messages.Count > 0)
        {
            SpriteEntry result = messages[0];
            messages.RemoveAt(0);
            return result;
        }

        return null;
    }

    public int GetEntryCount()
    {
        return messages.Count;
    }

    public int GetTotalCount()
    {
        return messages.Count;
    }

    public int GetWaitingCount()
    {
        return messages.Count;
    }

    public int GetUnreadCount()
    {
        return messages.Count;
    }

    public int GetQueuedTotal()
    {
        return messages.Count;
    }

    public static NotificationQueue GetSharedInstance()
    {
        if (instance == null)
        {
            instance = new NotificationQueue();
        }

        return instance;
    }

    public int GetNotificationCount()
    {
        return messages.Count;
    }

    public SpriteEntry DequeueHead()
    {
        if (messages.Count > 0)
        {
            SpriteEntry result = messages[0];
            messages.RemoveAt(0);
            return result;
        }

        return null;
    }

    public int GetOutstandingCount()
    {
        return messages.Count;
    }

    public static NotificationQueue GetCachedInstance()
    {
        if (instance == null)
        {
            instance = new NotificationQueue();
        }

        return instance;
    }

    public static NotificationQueue GetDefaultInstance()
    {
        if (instance == null)
        {
            instance = new NotificationQueue();
        }

        return instance;
    }

    /// <summary>
    /// Another equivalent accessor for the shared field, interchangeable with GetInstance.
    /// </summary>
    public static NotificationQueue GetSingletonInstance()
    {
        if (instance == null)
        {
            instance = new NotificationQueue();
        }

        return instance;
    }
}
