/*
 * Schedules local notifications when the app is paused or quits, and calls
 * NotificationScheduler.StopTimers when it resumes. DontDestroyOnLoad keeps the object alive
 * across scene loads. Each scheduling pass calls StopTimers first, then queues notifications: a
 * conditional tea one, a gem one and four comeback ones. Night-time fire times are moved into
 * daytime.
 */
using UnityEngine;
using TMPro;
using System;

public class NotificationsManager : MonoBehaviour
{
	private void Awake()
	{
		NotificationScheduler.FlushAnalytics();
		ConstantStubs.Stub67();
		DontDestroyOnLoad(this.gameObject);
	}

	private void Start()
	{
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		if(pauseStatus)
		{
			ScheduleNotifications();
		}
		else
		{
			NotificationScheduler.StopTimers();
		}
	}

	private void OnApplicationQuit()
	{
		ScheduleNotifications();
	}

	private void ScheduleNotifications()
	{
		try
		{
			NotificationScheduler.StopTimers();

			// Nothing is scheduled when Notifications is 0 or LastTrophyId is above 28.
			if(Account.Current.Notifications == 0 || Account.Current.LastTrophyId > 28)
			{
				return;
			}

			LocalizedTextProvider texts = LocalizedTextProvider.Default;
			string tea = NotificationIcon.notiftea.ToString();
			string gem = NotificationIcon.notifgem.ToString();
			string heart = NotificationIcon.notifheart.ToString();

			if(Account.Current.FirstTypeSpent.GetValue() == 0)
			{
				NotificationScheduler.LogTrackedScreen(AdjustToDaytime(SceneLobbyManager2.energyFireTime + 2000),
					texts.GetDecodedTextByKeySelected(tea + "title"),
					"🍵 " + texts.GetDecodedTextByKeySelected(tea + "body"),
					tea + "small", tea + "large");
			}

			// This delay is not passed through AdjustToDaytime.
			NotificationScheduler.LogTrackedScreen((AppUtilities.HoursUntilTomorrow() + 12) * 3600,
				texts.GetDecodedTextByKeySelected(gem + "title"),
				"💎 " + texts.GetDecodedTextByKeySelected(gem + "body"),
				gem + "small", gem + "large");

			// These delays are 5, 7, 14 and 28 days in seconds.
			int[] comebackDelays = { 432000, 604800, 1209600, 2419200 };
			foreach(int delay in comebackDelays)
			{
				NotificationScheduler.LogTrackedScreen(AdjustToDaytime(delay),
					texts.GetDecodedTextByKeySelected(heart + "title"),
					"❤\uFE0F " + texts.GetDecodedTextByKeySelected(heart + "body"),
					heart + "small", heart + "large");
			}
		}
		catch(Exception e)
		{
			AppUtilities.LogExceptionWithPrefix(e);
		}
	}

	private int AdjustToDaytime(int seconds)
	{
		DateTime fireTime = DateTime.Now.AddSeconds(seconds);
		// For example, a 22:00 fire time gets 15 hours added and lands at 13:00 the next day. A
		// 03:00 fire time gets 9 hours and lands at 12:00. Hour 20 is left unchanged.
		if(fireTime.Hour > 20)
		{
			seconds += 54000;
		}
		else if(fireTime.Hour < 9)
		{
			seconds += 32400;
		}
		return seconds;
	}
}
