/*
 * Abstract base for a scene-loading operation that a Unity coroutine can yield on: MoveNext keeps
 * the coroutine waiting until the subclass's IsFinished returns true, and Current is always null.
 * Static fields hold state shared by all operations, including a list of AsyncOperations whose
 * scene activation ActivatePendingScenes releases together.
 */
using UnityEngine;
using System;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;

namespace AssetBundles
{
	public abstract class SceneLoadOperation : IEnumerator	{
	
		public static List<AsyncOperation> PendingOperations = new List<AsyncOperation>();
		protected static float MinimumDelay=0f;
		protected static float ThreeSecondDelay=3f;
		protected static float SixSecondDelay=6f;
		protected static float FiveSecondDelay=5f;
		protected static float FourSecondDelay=4f;
		protected static float TwoSecondDelay=2f;
		protected static float MaxWaitTime=1800f;
		protected static float ShortTimeout=120f;
		protected static float LongTimeout=120f;
		protected static float HalfMinuteDelay=30f;
		protected static float OneMinuteDelay=60f;

		public static bool IsPaused = false;
		public static bool IsLoading = false;
		public static int ActiveCount = 0;
		public static bool IsSceneLoaded = false;
		public static bool AllowActivation = false;
		public static DeviceTier State = DeviceTier.unknown;

		public static void EnableActivation()
		{
			AllowActivation=true;
		}
		/// <summary>
		/// Sets allowSceneActivation on each queued operation, then empties the list, so a later
		/// call acts only on operations added since.
		/// </summary>
		public static void ActivatePendingScenes()
		{
			for (int i=0; i<PendingOperations.Count; i++)
			{
				PendingOperations[i].allowSceneActivation=true;
			}
			PendingOperations.Clear();
		}

		public static void DisableActivation()
		{
			AllowActivation=false;
		}

		public bool MoveNext()
		{
			return !IsFinished();
		}
		public void Reset()
		{
			
		}

		protected SceneLoadOperation()
		{

		}
		public object Current
		{ 
			get
			{
				return null;
			}
		}
		/// <summary>
		/// Post-increment returns the old index: with CurrentIndex at 0 it returns 0 and leaves 1.
		/// </summary>
		public int NextIndex()
		{
			return CurrentIndex++;
		}

		protected float StartTime;
		protected float Timeout;
		protected float LastUpdateTime;
		protected float Progress;
		protected int CurrentIndex;

		public abstract bool IsReady ();
		public abstract string GetStatusText ();
		public abstract bool HasError ();
		public abstract bool IsFinished ();

		/// <summary>
		/// Empties the list without setting allowSceneActivation on its operations.
		/// </summary>
		public static void ClearPendingOperations ()
		{
			PendingOperations.Clear ();
		}


	}




}
