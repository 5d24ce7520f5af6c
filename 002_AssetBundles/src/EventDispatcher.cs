/*
 * Routes named events to listener tallies through a lazily created singleton. Registering creates
 * a tally the first time a name is used, and unregistering drops the name once its count reaches
 * zero. Each dispatch method raises at once when the delay is below its own threshold; otherwise
 * it queues an EffectController labelled with the name. ProcessReadyEvents or ProcessDelayedEvents
 * must then be called to fire the queued ones. Payload dispatches write a static field before
 * dispatching, and listeners read it back through the getters.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Events;

public class EventDispatcher
{
	/// <summary>
	/// Per-name listener tallies; a name is added on first registration and removed when
	/// unregistering leaves its count at zero.
	/// </summary>
	private Dictionary<string, ListenerTally> eventsList;

	private static EventDispatcher instance;

	/// <summary>
	/// The payload slots are static and shared by every event, so each payload dispatch overwrites
	/// the slot of its type and a listener must read it while it is being raised.
	/// </summary>
	private static JSONObject jsonParameter;

	private static JSONArray jsonArrayParameter;

	private static int intParameter;

	private static string stringParameter;

	/// <summary>
	/// Queued broadcasts that fire only when ProcessReadyEvents or ProcessDelayedEvents finds them
	/// ready.
	/// </summary>
	private List<EffectController> delayedBroadcasts = new List<EffectController>();

	public static EventDispatcher Instance
	{
		get
		{
			// Created and initialised on first access; later accesses reuse it.
			if (instance == null)
			{
				instance = new EventDispatcher();
				instance.Init();
			}
			return instance;
		}
	}

	private void Init()
	{
		if (eventsList == null)
		{
			eventsList = new Dictionary<string, ListenerTally>();
		}
	}

	public void UnregisterListener(string name, UnityAction listener)
	{
		// Returns without touching eventsList if the singleton was never created.
		if (instance == null)
		{
			return;
		}
		ListenerTally listenerTally = null;
		if (eventsList.TryGetValue(name, out listenerTally))
		{
			listenerTally.Unsubscribe21(listener);
			if (listenerTally.GetCount06() == 0)
			{
				eventsList.Remove(name);
			}
		}
	}

	public void RegisterHandler(string name, UnityAction listener)
	{
		ListenerTally listenerTally = null;
		// The first listener for a name goes through SubscribeNoChange05 on a fresh tally; later
		// ones go through Subscribe18.
		if (eventsList.TryGetValue(name, out listenerTally))
		{
			listenerTally.Subscribe18(listener);
			return;
		}
		listenerTally = new ListenerTally();
		listenerTally.SubscribeNoChange05(listener);
		eventsList.Add(name, listenerTally);
	}

	public void UnregisterHandler(string name, UnityAction listener)
	{
		if (instance == null)
		{
			return;
		}
		ListenerTally listenerTally = null;
		if (eventsList.TryGetValue(name, out listenerTally))
		{
			listenerTally.Unsubscribe07(listener);
			if (listenerTally.GetCount30() == 0)
			{
				eventsList.Remove(name);
			}
		}
	}

	public void RegisterHandlerGroup(string name, UnityAction listener)
	{
		ListenerTally listenerTally = null;
		if (eventsList.TryGetValue(name, out listenerTally))
		{
			listenerTally.Subscribe14(listener);
			return;
		}
		listenerTally = new ListenerTally();
		listenerTally.SubscribeNoChange15(listener);
		eventsList.Add(name, listenerTally);
	}

	/// <summary>
	/// Unlike the other registration methods, this uses Subscribe03 for both the first and the
	/// later listeners.
	/// </summary>
	public void RegisterListener(string name, UnityAction listener)
	{
		ListenerTally listenerTally = null;
		if (eventsList.TryGetValue(name, out listenerTally))
		{
			listenerTally.Subscribe03(listener);
			return;
		}
		listenerTally = new ListenerTally();
		listenerTally.Subscribe03(listener);
		eventsList.Add(name, listenerTally);
	}

	public void DispatchAfterLongDelay(string name, float delay = 0f)
	{
		// Null or empty names are ignored.
		if (name == null || name.Length == 0)
		{
			return;
		}
		// Only delays of 1343 or more are queued. DispatchIntPayload passes 314, so it raises at
		// once through Raise20, while the 1966 from DispatchObjectPayload is queued.
		if (delay >= 1343f)
		{
			EffectController delayedBroadcast = new EffectController();
			delayedBroadcast.Label = name;
			delayedBroadcast.PlayLoopingDistance(delay);
			delayedBroadcasts.Add(delayedBroadcast);
			return;
		}
		ListenerTally listenerTally = null;
		if (eventsList.TryGetValue(name, out listenerTally))
		{
			listenerTally.Raise20();
		}
	}

	public void Dispatch(string name, float delay = 0f)
	{
		if (name == null || name.Length == 0)
		{
			return;
		}
		// Any delay of at least 0.001 is queued; the default 0 raises listeners before returning.
		// The 50 from DispatchIntWithDelay is therefore queued.
		if (delay >= 0.001f)
		{
			EffectController delayedBroadcast = new EffectController();
			delayedBroadcast.Label = name;
			delayedBroadcast.PlayBurstGain(delay);
			delayedBroadcasts.Add(delayedBroadcast);
			return;
		}
		ListenerTally listenerTally = null;
		if (eventsList.TryGetValue(name, out listenerTally))
		{
			// Names with no registered listeners are ignored without error.
			listenerTally.Raise10();
		}
	}

	public void DispatchAfterMediumDelay(string name, float delay = 0f)
	{
		if (name == null || name.Length == 0)
		{
			return;
		}
		// Queues at 375 or more; DispatchWithString passes 360, so it raises at once through
		// Raise30.
		if (delay >= 375f)
		{
			EffectController delayedBroadcast = new EffectController();
			delayedBroadcast.Label = name;
			delayedBroadcast.PlayStereoPitch(delay);
			delayedBroadcasts.Add(delayedBroadcast);
			return;
		}
		ListenerTally listenerTally = null;
		if (eventsList.TryGetValue(name, out listenerTally))
		{
			listenerTally.Raise30();
		}
	}

	public void DispatchIntValue(string name, int arg0Value)
	{
		// Stored before dispatching so listeners raised right away can read it back with
		// GetIntPayload.
		intParameter = arg0Value;
		Dispatch(name);
	}

	public void DispatchIntWithDelay(string name, int arg0Value)
	{
		intParameter = arg0Value;
		Dispatch(name, 50f);
	}

	public void DispatchIntPayload(string name, int arg0Value)
	{
		intParameter = arg0Value;
		DispatchAfterLongDelay(name, 314f);
	}

	public int GetIntPayload()
	{
		return intParameter;
	}

	public int GetIntPayloadValue()
	{
		return intParameter;
	}

	public string GetStringPayloadCopy()
	{
		return stringParameter;
	}

	public string GetStringPayload()
	{
		return stringParameter;
	}

	public void DispatchStringPayload(string name, string arg0Value)
	{
		stringParameter = arg0Value;
		Dispatch(name);
	}

	public void DispatchWithString(string name, string arg0Value)
	{
		stringParameter = arg0Value;
		DispatchAfterMediumDelay(name, 360f);
	}

	public void DispatchWithObject(string name, JSONObject arg0Value)
	{
		jsonParameter = arg0Value;
		Dispatch(name, 0f);
	}

	public void DispatchObjectPayload(string name, JSONObject arg0Value)
	{
		jsonParameter = arg0Value;
		DispatchAfterLongDelay(name, 1966f);
	}

	public JSONObject GetObjectPayload()
	{
		return jsonParameter;
	}

	public void DispatchWithArray(string name, JSONArray arg0Value)
	{
		jsonArrayParameter = arg0Value;
		Dispatch(name, 0f);
	}

	public JSONArray GetArrayPayload()
	{
		return jsonArrayParameter;
	}

	/// <summary>
	/// Starts the scan over after each removal because RemoveAt shifts the later indices, and stops
	/// once a full pass finds no paused controller.
	/// </summary>
	public void ProcessReadyEvents()
	{
		bool noneReady = false;
		while (!noneReady)
		{
			noneReady = true;
			for (int i = 0; i < delayedBroadcasts.Count; i++)
			{
				if (delayedBroadcasts[i].IsPaused())
				{
					noneReady = false;
					// Zero delay makes Dispatch raise at once instead of queueing the name again.
					Dispatch(delayedBroadcasts[i].Label, 0f);
					delayedBroadcasts[i].DisposeSpatial();
					delayedBroadcasts.RemoveAt(i);
					break;
				}
			}
		}
	}

	public void ProcessDelayedEvents()
	{
		bool noneReady = false;
		while (!noneReady)
		{
			noneReady = true;
			for (int i = 0; i < delayedBroadcasts.Count; i++)
			{
				if (delayedBroadcasts[i].IsActive())
				{
					noneReady = false;
					// 309 is below the 375 threshold, so the event is raised now through Raise30
					// rather than queued again.
					DispatchAfterMediumDelay(delayedBroadcasts[i].Label, 309f);
					delayedBroadcasts[i].DisposeSpatial();
					delayedBroadcasts.RemoveAt(i);
					break;
				}
			}
		}
	}
}
