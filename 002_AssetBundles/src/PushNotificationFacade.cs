/*
 * Forwards notification setup and scheduling to the shared NotificationManager instance.
 * ScheduleNotification and ScheduleNotificationAt both call the manager's repeating-schedule
 * method with a null repeat interval, while ScheduleRepeatingNotification passes its own interval
 * through.
 */
using System;

public static class PushNotificationFacade
{
    /// <summary>
    /// The manager's repeating method is reused here, with null passed as the repeat interval.
    /// </summary>
    public static void ScheduleNotification(
        string title,
        string text,
        TimeSpan timeDelay,
        string smallIcon = null,
        string largeIcon = null,
        string customData = "")
    {
        GleyPushNotifications.NotificationManager.Instance.ScheduleRepeatingNotification(
            title,
            text,
            timeDelay,
            smallIcon,
            largeIcon,
            customData,
            null);
    }

    /// <summary>
    /// Returns the manager's string for a launch from a notification; what it holds on a normal
    /// launch is decided by the manager.
    /// </summary>
    public static string GetLaunchNotificationData()
    {
        return GleyPushNotifications.NotificationManager.Instance.AppWasOpenFromNotification();
    }

    public static void ScheduleRepeatingNotification(
        string title,
        string text,
        TimeSpan timeDelay,
        TimeSpan? repeatInterval,
        string smallIcon = null,
        string largeIcon = null,
        string customData = "")
    {
        // The interval goes last here, after customData, unlike its place in this method's
        // parameters.
        GleyPushNotifications.NotificationManager.Instance.ScheduleRepeatingNotification(
            title,
            text,
            timeDelay,
            smallIcon,
            largeIcon,
            customData,
            repeatInterval);
    }

    public static void Initialize(bool enabled = true)
    {
        GleyPushNotifications.NotificationManager.Instance.Initialize(enabled);
    }

    public static void InitializeDefault()
    {
        // Same as calling Initialize with its default of true.
        Initialize(true);
    }

    // Overload taking the delay as hours, minutes and seconds.
    public static void ScheduleNotificationAt(
        string title,
        string text,
        int hours,
        int minutes,
        int seconds,
        string smallIcon = null,
        string largeIcon = null,
        string customData = "")
    {
        // For example, 1, 30, 0 gives 90 minutes; minutes and seconds past 59 roll over, so 0, 90,
        // 0 also gives 90 minutes.
        GleyPushNotifications.NotificationManager.Instance.ScheduleRepeatingNotification(
            title,
            text,
            new TimeSpan(hours, minutes, seconds),
            smallIcon,
            largeIcon,
            customData,
            null);
    }
}
