/*
 * Creates a single NotificationManager on first access to Instance and keeps it across scene
 * loads, so every caller gets the same component. The Set methods take a flag and do not store it.
 * The Schedule methods take a title, text, delay, icon names, custom data and an optional repeat
 * interval without using them. The Get methods always return null. Instance is the only member
 * with behavior, so no call order is required and Initialize need not run first.
 */
using UnityEngine;
using System;

namespace GleyPushNotifications
{
    public class NotificationManager : MonoBehaviour
    {
        const string channelId = "channel_id";

        /// <summary>
        /// Only the Instance getter assigns this field. A NotificationManager component added to a
        /// scene any other way is never stored here.
        /// </summary>
        static NotificationManager instance;

        /// <summary>
        /// Instance of NotificationManager
        /// </summary>
        static public NotificationManager Instance
        {
            get
            {
                // Unity overloads == so that a destroyed component compares equal to null. A
                // destroyed instance therefore causes a fresh GameObject and component to be
                // created on the next access.
                if (instance == null)
                {
                    GameObject go = new GameObject("NotificationManager");
                    // The new object is marked persistent before the component is added, so the
                    // same instance survives later scene loads and repeated Instance calls return
                    // it.
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<NotificationManager>();
                }
                return instance;
            }
        }

        public void SetNotificationsEnabled(bool activated)
        {
        }

        /// <summary>
        /// Callers must handle a null result here and from every other Get method. No message id,
        /// payload, title, body, channel, icon, sound or vibration value is ever produced.
        /// </summary>
        public String GetPendingMessageId()
        {
            return null;
        }

        /// <summary>
        /// The Schedule methods all share this parameter list, including the nullable
        /// repeatInterval. None of them reads its arguments, so nothing is queued and no later Get
        /// call reflects a scheduled notification.
        /// </summary>
        internal void ScheduleNotification(String title, String text, TimeSpan timeDelay, String smallIcon, String largeIcon, String customData, TimeSpan? repeatInterval)
        {
        }

        public void SetSoundEnabled(bool activated)
        {
        }

        public void SetLedEnabled(bool activated)
        {
        }

        public String GetLaunchPayload()
        {
            return null;
        }

        internal void ScheduleRepeatingNotification(String title, String text, TimeSpan timeDelay, String smallIcon, String largeIcon, String customData, TimeSpan? repeatInterval)
        {
        }

        internal void ScheduleDailyNotification(String title, String text, TimeSpan timeDelay, String smallIcon, String largeIcon, String customData, TimeSpan? repeatInterval)
        {
        }

        internal void ScheduleWeeklyNotification(String title, String text, TimeSpan timeDelay, String smallIcon, String largeIcon, String customData, TimeSpan? repeatInterval)
        {
        }

        public String AppWasOpenFromNotification()
        {
            return null;
        }

        public String GetNotificationTitle()
        {
            return null;
        }

        public void SetVibrationEnabled(bool activated)
        {
        }

        public String GetNotificationBody()
        {
            return null;
        }

        public void SetBadgesEnabled(bool activated)
        {
        }

        internal void ScheduleOneShotNotification(String title, String text, TimeSpan timeDelay, String smallIcon, String largeIcon, String customData, TimeSpan? repeatInterval)
        {
        }

        internal void ScheduleLocalNotification(String title, String text, TimeSpan timeDelay, String smallIcon, String largeIcon, String customData, TimeSpan? repeatInterval)
        {
        }

        public String GetChannelName()
        {
            return null;
        }

        public String GetChannelDescription()
        {
            return null;
        }

        public String GetSmallIconName()
        {
            return null;
        }

        public String GetLargeIconName()
        {
            return null;
        }

        /// <summary>
        /// The debug flag is not stored, and no other method checks whether Initialize has run.
        /// </summary>
        public void Initialize(bool debug)
        {
        }

        public String GetSoundName()
        {
            return null;
        }

        public String GetVibrationPattern()
        {
            return null;
        }

        internal void ScheduleCustomNotification(String title, String text, TimeSpan timeDelay, String smallIcon, String largeIcon, String customData, TimeSpan? repeatInterval)
        {
        }

        /// <summary>
        /// Like the other Set methods, the flag is discarded, so nothing in this class changes
        /// after the call.
        /// </summary>
        public void SetForegroundAlerts(bool activated)
        {
        }
    }
}
