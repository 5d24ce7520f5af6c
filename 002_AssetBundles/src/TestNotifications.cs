/*
 * Schedules local notifications through PushNotificationFacade for testing. Losing focus schedules
 * one a minute later, regaining focus re-initializes, and the buttons schedule one-shot or
 * repeating notifications after the typed number of minutes. Start shows the launch notification's
 * data.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TestNotifications : MonoBehaviour
{
	public Text openText;

	//send notification
	public InputField input;

	void OnApplicationFocus(bool focus)
	{
		if (focus == false)
		{
			PushNotificationFacade.ScheduleNotification("Game Title", "App was minimized", TimeSpan.FromMinutes(1), null, null, "Opened from Gley Minimized Notification");
		}
		else
		{
			PushNotificationFacade.InitializeDefault();
		}
	}

	void Start()
	{
		PushNotificationFacade.InitializeDefault();
		openText.text = PushNotificationFacade.GetLaunchNotificationData();
	}

	public void SendRepeatNotification()
	{
		int minutes;

		// A failed parse leaves minutes at 0, so empty or non-numeric input schedules nothing. For
		// example, "5" gives a 5-minute delay.
		int.TryParse(input.text, out minutes);

		if (minutes > 0)
		{
			PushNotificationFacade.ScheduleRepeatingNotification("Game Title", "Repeat Notification", TimeSpan.FromMinutes(minutes), TimeSpan.FromSeconds(30), null, null, "Opened from Gley Notification");
		}
	}

	public void SendNotification()
	{
		int minutes;

		// Same parse rule as the repeating variant: only positive whole minutes lead to a
		// schedule.
		int.TryParse(input.text, out minutes);

		if (minutes > 0)
		{
			PushNotificationFacade.ScheduleNotification("Game Title", "Notification body", TimeSpan.FromMinutes(minutes), null, null, "Opened from Gley Notification");
		}
	}
}
