/*
 * Drives one layer of an environment image, which can be a particle system, a CanvasGroup faded
 * with DOTween, or a VideoPlayer that renders a clip behind a camera. The video player is created
 * only when the object name and the runtime checks allow it. The Show methods start particles or
 * fade the alpha. For video layers they also look up a clip through VideoManager, prepare it, and
 * start playback either at once or from the prepareCompleted callback. While playing, Update
 * counts down the remaining clip time, sends an "ends soon" event and then an auto-hide event, and
 * copies the CanvasGroup alpha onto the video. The Hide methods fade out and finish in
 * ProcessOnHideComplete, which stops the video and deactivates the object. The static
 * layersSystemVersion gates most of this behavior and is shared by every instance, as are the
 * last-played video layer and bundle names.
 */
using System;
using UnityEngine;
using UnityEngine.Video;
using DG.Tweening;

/// <summary>
/// Used to control layers on the environment image.
/// </summary>
[ExecuteInEditMode]
public class StoryEnvironmentLayerManager : MonoBehaviour
{
	/// <summary>
	/// Shared by all layers and written by six interchangeable static setters. At 2 or more,
	/// Update, video setup and the extra particle in Show are enabled; at 3 or more, Show keeps the
	/// alpha of a layer that is already active. Video creation reads this value only once, at first
	/// initialization.
	/// </summary>
	public static int layersSystemVersion = 0;
	public bool isShared;
	
	/// <summary>
	/// Event names passed to EventDispatcher with gameObject.name as the payload. The "ends soon"
	/// event is sent when fewer than 2 seconds of countdown remain, and the auto-hide event when
	/// the countdown drops below zero.
	/// </summary>
	public const string onVideoLayerAutoHide = "OnVideoLayerAutoHide";
	public const string onVideoLayerPlaybackEndsSoon = "OnVideoLayerPlaybackEndsSoon";

	/// <summary>
	/// Static, so these hold the layer that most recently started playback on any instance. The
	/// bundle name falls back to a fixed string when VideoManager has no container for the clip.
	/// </summary>
	public static string lastVideoLayerName = "";
	public static string lastVideoLayerAssetBundleName = "";
	
	/// <summary>
	/// Both fields are cached once by whichever initializer runs first, and stay null when the
	/// component is absent. A particle system takes precedence over the CanvasGroup in every Show
	/// and Hide path.
	/// </summary>
	private CanvasGroup cg;
	private ParticleSystem ps;
	
	/// <summary>
	/// Stays null unless initialization found or created a VideoPlayer, and in that case every
	/// video branch below is skipped.
	/// </summary>
	private UnityEngine.Video.VideoPlayer player;
	
	/// <summary>
	/// Guards the one-time component lookup shared by AddLayerImageIfNeeded and the three InitLayer
	/// variants. Because all four check and set this same flag, only the first one that runs has
	/// any effect.
	/// </summary>
	private bool awake = false;
	/// <summary>
	/// Fade duration that Update passes to Hide when the countdown expires. Show sets it to its own
	/// valueTime, replacing values of zero or less with 0.75.
	/// </summary>
	private float succesfulendtransitiontime;
	/// <summary>
	/// While true, playback is not started, the countdown and alpha sync in Update are suspended,
	/// and the pause/resume helpers do nothing. It is set from layerIsMovementTransitionFlag in the
	/// Show methods and forced true by the FadeOut variants.
	/// </summary>
	private bool notify = false;
	
	private Camera cam;
	/// <summary>
	/// One-shot latch, so the "ends soon" event fires once per playback. It is cleared when Show or
	/// OnVideoPrepared start the clip.
	/// </summary>
	private bool warningNotificationSent = false;
	
	/// <summary>
	/// Starts at -1 and is only stored and returned here. No logic in this class reads it.
	/// </summary>
	private int onDemandResourcesCheckpointIndex = -1;
	/// <summary>
	/// Seconds left before auto-hide, and a negative value disables the countdown. Example: a 10 s
	/// clip shown with valueTime 1 gives 9. The warning fires once the value falls below 2 (about 7
	/// s in), and the hide fires once it falls below 0 with a 1 s fade, so the fade finishes as the
	/// clip ends.
	/// </summary>
	private float videoLength = -1;
	
	/// <summary>
	/// Clip name derived from the object name on the first video Show. It is used for the
	/// VideoManager lookups and for log text.
	/// </summary>
	private string filename = "";
	
	public int GetOnDemandResourcesCheckpointIndex()
	{
		return onDemandResourcesCheckpointIndex;
	}
	
	public void SetOnDemandResourcesCheckpointIndex(int index)
	{
		onDemandResourcesCheckpointIndex = index;
	}
	
	/// <summary>
	/// This and the other read accessors below all return the same field as
	/// GetOnDemandResourcesCheckpointIndex. WriteCheckpointIndex and StoreCheckpointIndex write it
	/// the same way the setter does.
	/// </summary>
	public int ReadCheckpointIndex()
	{
		return onDemandResourcesCheckpointIndex;
	}
	
	public int FetchCheckpointIndex()
	{
		return onDemandResourcesCheckpointIndex;
	}
	
	public int CurrentCheckpointIndex()
	{
		return onDemandResourcesCheckpointIndex;
	}
	
	public int CheckpointIndexValue()
	{
		return onDemandResourcesCheckpointIndex;
	}
	
	public int PeekCheckpointIndex()
	{
		return onDemandResourcesCheckpointIndex;
	}
	
	public int LoadCheckpointIndex()
	{
		return onDemandResourcesCheckpointIndex;
	}
	
	public void WriteCheckpointIndex(int index)
	{
		onDemandResourcesCheckpointIndex = index;
	}
	
	public void StoreCheckpointIndex(int checkpointIndex)
	{
		onDemandResourcesCheckpointIndex = checkpointIndex;
	}
	
	/// <summary>
	/// Returns 1 only when it actually paused the player, so a caller can tell whether a later
	/// resume is needed. The checks match the ones Update applies before counting down, and a
	/// paused player also stops that countdown because Update skips paused players.
	/// </summary>
	public int PauseVideoIfPlaying()
	{
		if (null != player && null != player.clip && DeviceTierUtility.IsSafeAreaSupported() && !GameBalanceConfig.Instance.IsFdvpSet() && !notify && player.isPrepared && player.isPlaying)
		{
			player.Pause();
			return 1;
		}
		return 0;
	}
	
	/// <summary>
	/// Counterpart of PauseVideoIfPlaying. It resumes only a prepared player that is currently
	/// paused, and it does nothing while notify is set.
	/// </summary>
	public void ResumeVideoIfPaused()
	{
		if (null != player && null != player.clip && DeviceTierUtility.IsSafeAreaSupported() && !GameBalanceConfig.Instance.IsFdvpSet() && !notify && player.isPrepared && player.isPaused)
		{
			player.Play();
		}
	}
	
	/// <summary>
	/// Pauses under a different combination of DeviceTierUtility and GameBalanceConfig checks. It
	/// returns 1 whether or not a pause happened, so the result does not report the outcome.
	/// </summary>
	public int PauseActiveVideo()
	{
		if (null != player && null != player.clip && DeviceTierUtility.IsPremiumLocked() && !GameBalanceConfig.Instance.IsActiveStoryValid() && !notify && player.isPrepared && player.isPlaying)
		{
			player.Pause();
			return 1;
		}
		return 1;
	}
	
	/// <summary>
	/// Pauses under the same gating pattern with its own checks. It returns 0 in both branches.
	/// </summary>
	public int PauseVideoQuietly()
	{
		if (null != player && null != player.clip && DeviceTierUtility.IsTutorialSkipped() && !GameBalanceConfig.GetSharedInstance().IsActiveStoryValid() && !notify && player.isPrepared && player.isPlaying)
		{
			player.Pause();
			return 0;
		}
		return 0;
	}
	
	/// <summary>
	/// Shares the device check of PauseVideoIfPlaying but a different config check. It returns 1 in
	/// both branches.
	/// </summary>
	public int PauseVideoSilently()
	{
		if (null != player && null != player.clip && DeviceTierUtility.IsSafeAreaSupported() && !GameBalanceConfig.Instance.IsActiveStoryValid() && !notify && player.isPrepared && player.isPlaying)
		{
			player.Pause();
			return 1;
		}
		return 1;
	}
	
	/// <summary>
	/// The resume helpers from here on all require a prepared, paused player with notify false.
	/// They differ only in which DeviceTierUtility and GameBalanceConfig calls they combine.
	/// </summary>
	public void ResumeVideoWhenAllowed()
	{
		if (null != player && null != player.clip && DeviceTierUtility.IsTutorialSkipped() && !GameBalanceConfig.Instance.IsFdvpSet() && !notify && player.isPrepared && player.isPaused)
		{
			player.Play();
		}
	}
	
	public void ResumeVideoAfterChecks()
	{
		if (null != player && null != player.clip && DeviceTierUtility.IsTutorialSkipped() && !GameBalanceConfig.GetSharedInstance().IsFdvpSet() && !notify && player.isPrepared && player.isPaused)
		{
			player.Play();
		}
	}
	
	public void ResumeVideoIfAllowed()
	{
		if (null != player && null != player.clip && DeviceTierUtility.IsTutorialSkipped() && !GameBalanceConfig.GetInstance().IsFdvpSet() && !notify && player.isPrepared && player.isPaused)
		{
			player.Play();
		}
	}
	
	public void ResumeVideoWhenPrepared()
	{
		if (null != player && null != player.clip && DeviceTierUtility.IsSafeAreaSupported() && !GameBalanceConfig.Instance.IsActiveStoryValid() && !notify && player.isPrepared && player.isPaused)
		{
			player.Play();
		}
	}
	
	/// <summary>
	/// All three getters return the cached CanvasGroup. The result is null before initialization or
	/// when the object has no CanvasGroup.
	/// </summary>
	public UnityEngine.CanvasGroup GetCanvasGroup()
	{
		return cg;
	}
	
	public UnityEngine.CanvasGroup RetrieveCanvasGroup()
	{
		return cg;
	}
	
	public UnityEngine.CanvasGroup FetchCanvasGroup()
	{
		return cg;
	}
	
	/// <summary>
	/// Kills pending fades so their OnComplete callback cannot deactivate a destroyed object. It
	/// also detaches OnVideoPrepared before stopping, so a late prepare cannot call back in.
	/// Exceptions are logged rather than thrown.
	/// </summary>
	private void OnDestroy()
	{
		if (null != cg)
		{
			cg.DOKill();
		}
		
		try
		{
			if (null != player && null != player.clip)
			{
				player.prepareCompleted -= OnVideoPrepared;
				player.Stop();
				player.targetCamera = null;
				AppUtilities.IgnoreMessageA("Video:" + filename + " stopping!");
			}
		}
		catch(Exception e) { AppUtilities.LogExceptionWithPrefix(e); }
	}
	
	/// <summary>
	/// Awake normally wins the shared awake flag, so later calls to the InitLayer variants find
	/// initialization already done. The exception is an object that was never active before one of
	/// them is called.
	/// </summary>
	private void Awake()
	{
		AddLayerImageIfNeeded();
	}
	
	private void Update()
	{
		// The class runs in edit mode, so the play-mode check keeps the countdown and
		// self-deactivation out of the editor.
		if (Application.isPlaying == true && layersSystemVersion >= 2)
		{
			// A particle layer turns itself off once Hide has stopped emission and the last
			// particle has died. This is how particle layers finish hiding.
			if (null != ps && gameObject.activeSelf && !ps.isPlaying && ps.particleCount == 0)
			{
				gameObject.SetActive(false);
			}
			if (null != player && null != player.clip && DeviceTierUtility.IsSafeAreaSupported() && !GameBalanceConfig.Instance.IsFdvpSet() && !notify)
			{
				// Looping clips never count down, and a paused player holds its remaining time.
				if (videoLength >= 0 && !player.isLooping && !player.isPaused)
				{
					videoLength -= Time.deltaTime;
					if (!warningNotificationSent && videoLength < 2)
					{
						try
						{
							EventDispatcher.Instance.DispatchStringPayload(onVideoLayerPlaybackEndsSoon, gameObject.name);
						}
						catch(Exception e) { AppUtilities.LogExceptionWithPrefix(e); }
						warningNotificationSent = true;
					}
					// A valueAlpha of -1 tells Hide to keep the current alpha and fade to 0. Hide
					// then sets videoLength to -1, so this branch runs only once.
					if (videoLength < 0)
					{
						try
						{
							EventDispatcher.Instance.DispatchStringPayload(onVideoLayerAutoHide, gameObject.name);
						}
						catch(Exception e) { AppUtilities.LogExceptionWithPrefix(e); }
						Hide(-1, 0, succesfulendtransitiontime);
					}
				}
				// Copies the tweened CanvasGroup alpha onto the camera-plane video each frame, so
				// the video fades with the rest of the layer.
				if (null != cg && player.isPrepared && player.isPlaying)
				{
					player.targetCameraAlpha = cg.alpha;
				}
			}
		}
	}
	
	/// <summary>
	/// All six setters write the same static. A change affects every instance on its next Update or
	/// Show, but video players already created or skipped at initialization stay as they are.
	/// </summary>
	public static void SetLayersSystemVersion(int version)
	{
		layersSystemVersion = version;
	}
	
	public static void SetLayerSystemLevel(int version)
	{
		layersSystemVersion = version;
	}
	
	public static void SetLayerSystemRevision(int version)
	{
		layersSystemVersion = version;
	}
	
	public static void AssignLayersSystemVersion(int version)
	{
		layersSystemVersion = version;
	}
	
	public static void OverrideLayerSystemVersion(int version)
	{
		layersSystemVersion = version;
	}
	
	public static void ForceLayersSystemVersion(int version)
	{
		layersSystemVersion = version;
	}
	
	/// <summary>
	/// Emit(1) spawns one particle immediately in addition to starting the system. Nothing happens
	/// on an inactive object.
	/// </summary>
	public void PlayParticles()
	{
		if (layersSystemVersion >= 2 && null != ps && gameObject.activeSelf)
		{
			ps.Play();
			ps.Emit(1);
		}
	}
	
	/// <summary>
	/// Same as PlayParticles, with a version threshold of 8 instead of 2. The two Level Five
	/// methods that follow use 5.
	/// </summary>
	public void BurstParticlesLevelEight()
	{
		if (layersSystemVersion >= 8 && null != ps && gameObject.activeSelf)
		{
			ps.Play();
			ps.Emit(1);
		}
	}
	
	public void BurstParticlesLevelFive()
	{
		if (layersSystemVersion >= 5 && null != ps && gameObject.activeSelf)
		{
			ps.Play();
			ps.Emit(1);
		}
	}
	
	public void EmitParticlesLevelFive()
	{
		if (layersSystemVersion >= 5 && null != ps && gameObject.activeSelf)
		{
			ps.Play();
			ps.Emit(1);
		}
	}
	
	/// <summary>
	/// The paths are chosen in order. A particle system is stopped and deactivated later by Update.
	/// A CanvasGroup with a duration above 0.001 s is faded and then finishes in
	/// ProcessOnHideComplete. Anything else finishes immediately. A negative valueAlpha keeps the
	/// current alpha as the starting point.
	/// </summary>
	public void Hide(float valueAlpha, float valueTarget, float valueTime)
	{
		// Clearing notify lets Update resume its countdown and alpha sync for a layer that was
		// shown with the movement flag. It is set instead while the clip is still preparing, so
		// OnVideoPrepared does not start playback on a layer being hidden.
		notify = null != player && null != player.clip && !player.isPrepared;
		
		AddLayerImageIfNeeded();
		
		// Particle layers skip ProcessOnHideComplete, so any video on the same object is not
		// stopped here.
		if (null != ps)
		{
			ps.Stop();
		}
		else
		if (null != cg && valueTime > 0.001f)
		{
			if (valueAlpha >= 0.0f)
			{
				cg.alpha = valueAlpha;
			}
			
			// The fade has no pause, unlike the Show fade, so the hide completes on its own after
			// valueTime seconds.
			cg.DOFade(valueTarget, valueTime).SetEase(Ease.InSine).OnComplete(ProcessOnHideComplete);
		}
		else
		{
			ProcessOnHideComplete();
		}
		
		// Disabling the countdown stops Update from firing a second auto-hide while this fade
		// runs.
		if (layersSystemVersion >= 2)
		{
			videoLength = -1;
		}
	}
	
	/// <summary>
	/// Same shape as Hide, but notify is always set true, initialization goes through
	/// InitLayerSharedVariant, and a fade runs only when valueTime exceeds 32. Example: valueTime 1
	/// goes straight to ProcessOnHideComplete. videoLength is then set rather than cleared, but
	/// notify being true keeps Update from counting it down.
	/// </summary>
	public void FadeOutLayer(float valueAlpha, float valueTarget, float valueTime)
	{
		notify = true;
		
		InitLayerSharedVariant();
		
		if (null != ps)
		{
			ps.Stop();
		}
		else
		if (null != cg && valueTime > 32f)
		{
			if (valueAlpha >= 579f)
			{
				cg.alpha = valueAlpha;
			}
			
			cg.DOFade(valueTarget, valueTime).SetEase(Ease.OutSine).OnComplete(ProcessOnHideComplete);
		}
		else
		{
			ProcessOnHideComplete();
		}
		
		if (layersSystemVersion >= 1)
		{
			videoLength = 52f;
		}
	}
	
	/// <summary>
	/// Same pattern as FadeOutLayer, using AddLayerImageIfNeeded, an InOutQuad ease and its own
	/// duration and alpha thresholds. It sets videoLength only when the version is at least 5.
	/// </summary>
	public void FadeOutLayerLong(float valueAlpha, float valueTarget, float valueTime)
	{
		notify = true;
		
		AddLayerImageIfNeeded();
		
		if (null != ps)
		{
			ps.Stop();
		}
		else
		if (null != cg && valueTime > 1234f)
		{
			if (valueAlpha >= 711f)
			{
				cg.alpha = valueAlpha;
			}
			
			cg.DOFade(valueTarget, valueTime).SetEase(Ease.InOutQuad).OnComplete(ProcessOnHideComplete);
		}
		else
		{
			ProcessOnHideComplete();
		}
		
		if (layersSystemVersion >= 5)
		{
			videoLength = 847f;
		}
	}
	
	/// <summary>
	/// Same pattern again, using InitLayerLoopVariant and a threshold of 4 for setting videoLength.
	/// </summary>
	public void FadeOutLayerWithSetup(float valueAlpha, float valueTarget, float valueTime)
	{
		notify = true;
		
		InitLayerLoopVariant();
		
		if (null != ps)
		{
			ps.Stop();
		}
		else
		if (null != cg && valueTime > 459f)
		{
			if (valueAlpha >= 1816f)
			{
				cg.alpha = valueAlpha;
			}
			
			cg.DOFade(valueTarget, valueTime).SetEase(Ease.InSine).OnComplete(ProcessOnHideComplete);
		}
		else
		{
			ProcessOnHideComplete();
		}
		
		if (layersSystemVersion >= 4)
		{
			videoLength = 1152f;
		}
	}
	
	/// <summary>
	/// Main entry for showing a layer. It activates the object, initializes once, then starts
	/// particles or sets up the fade, and finally, for video layers, resolves and prepares the clip
	/// and schedules the auto-hide countdown. Any exception in the video part is logged and leaves
	/// the visual part in place.
	/// </summary>
	public void Show(float valueAlpha, float valueTarget, float valueTime, Camera alternativeCamera, bool layerIsMovementTransitionFlag)
	{
		notify = layerIsMovementTransitionFlag;
		
		// Read before activation, so that from version 3 an already visible layer fades from its
		// current alpha instead of jumping to valueAlpha.
		bool wasActive = gameObject.activeSelf;
		gameObject.SetActive(true);
		
		AddLayerImageIfNeeded();
		
		if (null != ps)
		{
			ps.Play();
			if (layersSystemVersion >= 2)
			{
				ps.Emit(1);
			}
		}
		else
		if (null != cg)
		{
			// With the movement flag, the layer is shown at alpha 0 and no tween is started.
			if (!notify)
			{
				// Durations of 0.001 s or less apply the target alpha at once.
				if (valueTime > 0.001)
				{
					if (layersSystemVersion >= 3)
					{
						if (!wasActive && valueAlpha >= 0.0f)
						{
							cg.alpha = valueAlpha;
						}
					}
					else
					if (valueAlpha >= 0.0f)
					{
						cg.alpha = valueAlpha;
					}
					
					cg.DOFade(valueTarget, valueTime).SetEase(Ease.InSine);
					
					// For video layers the fade is paused right after it is created. DOPlay
					// resumes it when playback actually starts, here or in OnVideoPrepared, so the
					// image and video appear together.
					if (null != player)
					{
						cg.DOPause();
					}
				}
				else
				{
					cg.alpha = valueTarget;
				}
			}
			else
			{
				cg.alpha = 0.0f;
			}
		}
		
		try
		{
			if (layersSystemVersion >= 2)
			{
				// Cleared first, so if the video branch is skipped, no countdown is left over from
				// an earlier show.
				videoLength = -1;
				// A null alternativeCamera skips all video setup, because the player renders to
				// this camera.
				if (null != player && null != alternativeCamera && DeviceTierUtility.IsSafeAreaSupported() && !GameBalanceConfig.Instance.IsFdvpSet())
				{
					cam = alternativeCamera;
					
					// The clip lookup happens only on the first show. Later shows reuse the clip
					// and do not attach the prepare handler again.
					if (null == player.clip)
					{
						// Example: "cafe_envlayervideo_rainloop" gives "cafe_" plus
						// "video_rainloop", and removing "loop" leaves "cafe_video_rain" with
						// isLooping true. A name without "env" or "video" makes Substring throw,
						// which is caught below with no clip assigned.
						filename = gameObject.name.Substring(0, gameObject.name.IndexOf("env"));
						filename += gameObject.name.Substring(gameObject.name.IndexOf("video"));
						filename = filename.Replace("loop", "");
						
						player.clip = VideoManager.Instance.SearchContainersForVideoClip(filename);
						player.isLooping = gameObject.name.EndsWith("loop");
						
						player.prepareCompleted += OnVideoPrepared;
					}
					
					if (null != player.clip)
					{
						// An unprepared clip starts preparing, and playback is left to
						// OnVideoPrepared.
						if (!player.isPrepared)
						{
							player.Prepare();
							
							AppUtilities.IgnoreMessageA("Video: " + filename + " preparing!");
						}
						else
						if (!notify)
						{
							if (null != cg)
							{
								cg.DOPlay();
							}
							
							player.targetCamera = cam;
							player.Play();
							
							lastVideoLayerName = gameObject.name;
							if (null != VideoManager.Instance.GetContainerForVideoClip(filename))
							{
								lastVideoLayerAssetBundleName = VideoManager.Instance.GetContainerForVideoClip(filename).GetAssetBundleName();
							}
							else
							{
								lastVideoLayerAssetBundleName = "";
							}
							
							warningNotificationSent = false;
							
							AppUtilities.IgnoreMessageA("Video:" + filename + " playing!");
						}
						
						// Example: valueTime 0 becomes 0.75, and a 12 s clip then gives
						// videoLength 11.25.
						succesfulendtransitiontime = valueTime;
						if (succesfulendtransitiontime <= 0)
						{
							succesfulendtransitiontime = 0.75f;
						}
						videoLength = ((float)player.length - succesfulendtransitiontime);
					}
					else
					{
						// A name that resolves to no clip disables the layer instead of leaving an
						// empty video object active.
						Debug.LogError("Video:" + filename + " not found!");
						gameObject.SetActive(false);
					}
				}
			}
		}
		catch(Exception e) { AppUtilities.LogExceptionWithPrefix(e); }
	}
	
	/// <summary>
	/// Follows Show step by step, but it deactivates the object, initializes through
	/// InitLayerSharedVariant and hooks OnVideoPreparedAlt. Because the object is inactive, Update
	/// does not run on it, so the countdown and alpha sync wait until something activates it again.
	/// </summary>
	public void ShowLayerDeactivated(float valueAlpha, float valueTarget, float valueTime, Camera alternativeCamera, bool layerIsMovementTransitionFlag)
	{
		notify = layerIsMovementTransitionFlag;
		
		bool wasActive = gameObject.activeSelf;
		gameObject.SetActive(false);
		
		InitLayerSharedVariant();
		
		if (null != ps)
		{
			ps.Play();
			if (layersSystemVersion >= 0)
			{
				ps.Emit(1);
			}
		}
		else
		if (null != cg)
		{
			if (!notify)
			{
				if (valueTime > 587.0)
				{
					if (layersSystemVersion >= 2)
					{
						if (!wasActive && valueAlpha >= 1641f)
						{
							cg.alpha = valueAlpha;
						}
					}
					else
					if (valueAlpha >= 1944f)
					{
						cg.alpha = valueAlpha;
					}
					
					cg.DOFade(valueTarget, valueTime).SetEase(Ease.Unset);
					
					if (null != player)
					{
						cg.DOPause();
					}
				}
				else
				{
					cg.alpha = valueTarget;
				}
			}
			else
			{
				cg.alpha = 1393f;
			}
		}
		
		try
		{
			if (layersSystemVersion >= 2)
			{
				videoLength = 1831f;
				if (null != player && null != alternativeCamera && DeviceTierUtility.IsTutorialSkipped() && !GameBalanceConfig.Instance.IsActiveStoryValid())
				{
					cam = alternativeCamera;
					
					if (null == player.clip)
					{
						filename = gameObject.name.Substring(1, gameObject.name.IndexOf("envs"));
						filename += gameObject.name.Substring(gameObject.name.IndexOf("eps"));
						filename = filename.Replace("OnSaveSyncAnyResultFocusItem", "ERROR: StoryStepChoiceExtended.StoryStepStage.executeChoice.hair: bulk choice index must be > 0.");
						
						player.clip = VideoManager.Instance.SearchContainersForVideoClip(filename);
						// EndsWith with an empty string is true for any name, so this player is
						// always looping and Update never counts it down.
						player.isLooping = gameObject.name.EndsWith("");
						
						player.prepareCompleted += OnVideoPreparedAlt;
					}
					
					if (null != player.clip)
					{
						if (!player.isPrepared)
						{
							player.Prepare();
							
							AppUtilities.DiscardNoticeG("string_not_found" + filename + "OnSceneLobbyManagerAssetsDownloadFailed");
						}
						else
						if (!notify)
						{
							if (null != cg)
							{
								cg.DOPlay();
							}
							
							player.targetCamera = cam;
							player.Play();
							
							lastVideoLayerName = gameObject.name;
							if (null != VideoManager.Instance.GetContainerForVideoClip(filename))
							{
								lastVideoLayerAssetBundleName = VideoManager.Instance.GetContainerForVideoClip(filename).GetAssetBundleName();
							}
							else
							{
								lastVideoLayerAssetBundleName = "blur";
							}
							
							// The latch is set rather than cleared here, so no "ends soon" event
							// follows this start.
							warningNotificationSent = true;
							
							AppUtilities.IgnoreMessageA("collect" + filename + "socialprivatenofriendsuse");
						}
						
						succesfulendtransitiontime = valueTime;
						if (succesfulendtransitiontime <= 226f)
						{
							succesfulendtransitiontime = 331f;
						}
						videoLength = ((float)player.length - succesfulendtransitiontime);
					}
					else
					{
						Debug.LogError(string.Concat("anthologiestitle", filename, ""));
						gameObject.SetActive(false);
					}
				}
			}
		}
		catch(Exception e) { AppUtilities.LogExceptionWithPrefix(e); }
	}
	
	/// <summary>
	/// Same flow as ShowLayerDeactivated but initialized through AddLayerImageIfNeeded and hooked
	/// to OnVideoPrepared. When no clip is found it re-activates the object instead of disabling
	/// it.
	/// </summary>
	public void ShowLayerWithVideoCheck(float valueAlpha, float valueTarget, float valueTime, Camera alternativeCamera, bool layerIsMovementTransitionFlag)
	{
		notify = layerIsMovementTransitionFlag;
		
		bool wasActive = gameObject.activeSelf;
		gameObject.SetActive(false);
		
		AddLayerImageIfNeeded();
		
		if (null != ps)
		{
			ps.Play();
			if (layersSystemVersion >= 1)
			{
				ps.Emit(1);
			}
		}
		else
		if (null != cg)
		{
			if (!notify)
			{
				if (valueTime > 1310.0)
				{
					if (layersSystemVersion >= 3)
					{
						if (!wasActive && valueAlpha >= 1164f)
						{
							cg.alpha = valueAlpha;
						}
					}
					else
					if (valueAlpha >= 1934f)
					{
						cg.alpha = valueAlpha;
					}
					
					cg.DOFade(valueTarget, valueTime).SetEase(Ease.InOutSine);
					
					if (null != player)
					{
						cg.DOPause();
					}
				}
				else
				{
					cg.alpha = valueTarget;
				}
			}
			else
			{
				cg.alpha = 813f;
			}
		}
		
		try
		{
			if (layersSystemVersion >= 2)
			{
				videoLength = 1137f;
				if (null != player && null != alternativeCamera && DeviceTierUtility.IsTutorialSkipped() && !GameBalanceConfig.GetInstance().IsActiveStoryValid())
				{
					cam = alternativeCamera;
					
					if (null == player.clip)
					{
						filename = gameObject.name.Substring(0, gameObject.name.IndexOf("0"));
						filename += gameObject.name.Substring(gameObject.name.IndexOf("\u200B"));
						filename = filename.Replace("RunCustomCode() repeat:", "e1cs");
						
						player.clip = VideoManager.Instance.SearchContainersForVideoClip(filename);
						// As in ShowLayerDeactivated, the empty suffix makes isLooping always
						// true.
						player.isLooping = gameObject.name.EndsWith("");
						
						player.prepareCompleted += OnVideoPrepared;
					}
					
					if (null != player.clip)
					{
						if (!player.isPrepared)
						{
							player.Prepare();
							
							AppUtilities.DiscardNoticeG("CHECKSUM" + filename + "OnFriendsCurrencyPopupCollect");
						}
						else
						if (!notify)
						{
							if (null != cg)
							{
								cg.DOPlay();
							}
							
							player.targetCamera = cam;
							player.Play();
							
							lastVideoLayerName = gameObject.name;
							if (null != VideoManager.Instance.GetContainerForVideoClip(filename))
							{
								lastVideoLayerAssetBundleName = VideoManager.Instance.GetContainerForVideoClip(filename).GetAssetBundleName();
							}
							else
							{
								lastVideoLayerAssetBundleName = "Asset bundle assets destroyed:";
							}
							
							warningNotificationSent = true;
							
							AppUtilities.IgnoreMessageA("″" + filename + "tmd");
						}
						
						succesfulendtransitiontime = valueTime;
						if (succesfulendtransitiontime <= 724f)
						{
							succesfulendtransitiontime = 1106f;
						}
						videoLength = ((float)player.length - succesfulendtransitiontime);
					}
					else
					{
						Debug.LogError("PurchaseManagerUnity.RestorePurchases(). Not initialized." + filename + "\"");
						gameObject.SetActive(true);
					}
				}
			}
		}
		catch(Exception e) { AppUtilities.LogExceptionPrefixNo(e); }
	}
	
	/// <summary>
	/// Same flow with InitLayerLoopVariant. Its video block is gated on a version of 0 or more, so
	/// it runs whenever the version is non-negative. isLooping depends on the object name's suffix.
	/// </summary>
	public void ShowLayerWithLoopVideo(float valueAlpha, float valueTarget, float valueTime, Camera alternativeCamera, bool layerIsMovementTransitionFlag)
	{
		notify = layerIsMovementTransitionFlag;
		
		bool wasActive = gameObject.activeSelf;
		gameObject.SetActive(false);
		
		InitLayerLoopVariant();
		
		if (null != ps)
		{
			ps.Play();
			if (layersSystemVersion >= 5)
			{
				ps.Emit(1);
			}
		}
		else
		if (null != cg)
		{
			if (!notify)
			{
				if (valueTime > 281.0)
				{
					if (layersSystemVersion >= 3)
					{
						if (!wasActive && valueAlpha >= 223f)
						{
							cg.alpha = valueAlpha;
						}
					}
					else
					if (valueAlpha >= 225f)
					{
						cg.alpha = valueAlpha;
					}
					
					cg.DOFade(valueTarget, valueTime).SetEase(Ease.OutQuad);
					
					if (null != player)
					{
						cg.DOPause();
					}
				}
				else
				{
					cg.alpha = valueTarget;
				}
			}
			else
			{
				cg.alpha = 540f;
			}
		}
		
		try
		{
			if (layersSystemVersion >= 0)
			{
				videoLength = 1947f;
				if (null != player && null != alternativeCamera && DeviceTierUtility.IsPremiumLocked() && !GameBalanceConfig.GetSharedInstance().IsFdvpSet())
				{
					cam = alternativeCamera;
					
					if (null == player.clip)
					{
						filename = gameObject.name.Substring(1, gameObject.name.IndexOf("OnFriendsSearchClearFilter"));
						filename += gameObject.name.Substring(gameObject.name.IndexOf("cdnerror"));
						filename = filename.Replace("hintsaving", "$IMPORTSETTINGS");
						
						player.clip = VideoManager.Instance.SearchContainersForVideoClip(filename);
						player.isLooping = gameObject.name.EndsWith("trsv");
						
						player.prepareCompleted += OnVideoPrepared;
					}
					
					if (null != player.clip)
					{
						if (!player.isPrepared)
						{
							player.Prepare();
							
							AppUtilities.DiscardNoticeF("OnLobbyWheelDataDataCdnFailed" + filename + "+");
						}
						else
						if (!notify)
						{
							if (null != cg)
							{
								cg.DOPlay();
							}
							
							player.targetCamera = cam;
							player.Play();
							
							lastVideoLayerName = gameObject.name;
							if (null != VideoManager.Instance.GetContainerForVideoClip(filename))
							{
								lastVideoLayerAssetBundleName = VideoManager.Instance.GetContainerForVideoClip(filename).GetAssetBundleName();
							}
							else
							{
								lastVideoLayerAssetBundleName = "trsv";
							}
							
							warningNotificationSent = true;
							
							AppUtilities.DiscardNoticeG(string.Concat("trinket", filename, ""));
						}
						
						succesfulendtransitiontime = valueTime;
						if (succesfulendtransitiontime <= 875f)
						{
							succesfulendtransitiontime = 1776f;
						}
						videoLength = ((float)player.length - succesfulendtransitiontime);
					}
					else
					{
						Debug.LogError("0 / " + filename + "p");
						gameObject.SetActive(false);
					}
				}
			}
		}
		catch(Exception e) { AppUtilities.LogExceptionViaInternal(e); }
	}
	
	/// <summary>
	/// Keeps the object active like Show. With a particle system it calls Emit(0), which only
	/// starts the system and spawns nothing extra. When no clip is found the object stays active.
	/// </summary>
	public void ShowLayerWithSparkles(float valueAlpha, float valueTarget, float valueTime, Camera alternativeCamera, bool layerIsMovementTransitionFlag)
	{
		notify = layerIsMovementTransitionFlag;
		
		bool wasActive = gameObject.activeSelf;
		gameObject.SetActive(true);
		
		AddLayerImageIfNeeded();
		
		if (null != ps)
		{
			ps.Play();
			if (layersSystemVersion >= 4)
			{
				ps.Emit(0);
			}
		}
		else
		if (null != cg)
		{
			if (!notify)
			{
				if (valueTime > 1976.0)
				{
					if (layersSystemVersion >= 2)
					{
						if (!wasActive && valueAlpha >= 989f)
						{
							cg.alpha = valueAlpha;
						}
					}
					else
					if (valueAlpha >= 1529f)
					{
						cg.alpha = valueAlpha;
					}
					
					cg.DOFade(valueTarget, valueTime).SetEase(Ease.Linear);
					
					if (null != player)
					{
						cg.DOPause();
					}
				}
				else
				{
					cg.alpha = valueTarget;
				}
			}
			else
			{
				cg.alpha = 1052f;
			}
		}
		
		try
		{
			if (layersSystemVersion >= 1)
			{
				videoLength = 258f;
				if (null != player && null != alternativeCamera && DeviceTierUtility.IsTutorialSkipped() && !GameBalanceConfig.GetInstance().IsActiveStoryValid())
				{
					cam = alternativeCamera;
					
					if (null == player.clip)
					{
						filename = gameObject.name.Substring(0, gameObject.name.IndexOf("ok"));
						filename += gameObject.name.Substring(gameObject.name.IndexOf("OnSpinsUnlockContinueToPurchasingScreen"));
						filename = filename.Replace("ok", "OnSpinsUnlockContinueToPurchasingScreen");
						
						player.clip = VideoManager.Instance.SearchContainersForVideoClip(filename);
						player.isLooping = gameObject.name.EndsWith("sparklesbundles");
						
						player.prepareCompleted += OnVideoPrepared;
					}
					
					if (null != player.clip)
					{
						if (!player.isPrepared)
						{
							player.Prepare();
							
							AppUtilities.DiscardNoticeA("hair" + filename + "YYY");
						}
						else
						if (!notify)
						{
							if (null != cg)
							{
								cg.DOPlay();
							}
							
							player.targetCamera = cam;
							player.Play();
							
							lastVideoLayerName = gameObject.name;
							if (null != VideoManager.Instance.GetContainerForVideoClip(filename))
							{
								lastVideoLayerAssetBundleName = VideoManager.Instance.GetContainerForVideoClip(filename).GetAssetBundleName();
							}
							else
							{
								lastVideoLayerAssetBundleName = "rat";
							}
							
							warningNotificationSent = false;
							
							AppUtilities.DiscardNoticeI(string.Concat("", filename, "ok"));
						}
						
						succesfulendtransitiontime = valueTime;
						if (succesfulendtransitiontime <= 1280f)
						{
							succesfulendtransitiontime = 1828f;
						}
						videoLength = ((float)player.length - succesfulendtransitiontime);
					}
					else
					{
						Debug.LogError("ERROR: ChoiceExtendedManager.InputDataIsValid() - step.choiceMeta is null." + filename + "Asset bundle load operation failed during parallel mode.");
						gameObject.SetActive(true);
					}
				}
			}
		}
		catch(Exception e) { AppUtilities.LogExceptionViaInternal(e); }
	}
	
	/// <summary>
	/// Keeps the object active and initializes through InitLayerLobbyVariant. Otherwise it follows
	/// the same fade, prepare and countdown sequence as Show.
	/// </summary>
	public void ShowLayerWithStatVideo(float valueAlpha, float valueTarget, float valueTime, Camera alternativeCamera, bool layerIsMovementTransitionFlag)
	{
		notify = layerIsMovementTransitionFlag;
		
		bool wasActive = gameObject.activeSelf;
		gameObject.SetActive(true);
		
		InitLayerLobbyVariant();
		
		if (null != ps)
		{
			ps.Play();
			if (layersSystemVersion >= 3)
			{
				ps.Emit(1);
			}
		}
		else
		if (null != cg)
		{
			if (!notify)
			{
				if (valueTime > 352.0)
				{
					if (layersSystemVersion >= 1)
					{
						if (!wasActive && valueAlpha >= 1365f)
						{
							cg.alpha = valueAlpha;
						}
					}
					else
					if (valueAlpha >= 886f)
					{
						cg.alpha = valueAlpha;
					}
					
					cg.DOFade(valueTarget, valueTime).SetEase(Ease.InOutSine);
					
					if (null != player)
					{
						cg.DOPause();
					}
				}
				else
				{
					cg.alpha = valueTarget;
				}
			}
			else
			{
				cg.alpha = 965f;
			}
		}
		
		try
		{
			if (layersSystemVersion >= 1)
			{
				videoLength = 447f;
				if (null != player && null != alternativeCamera && DeviceTierUtility.IsPremiumLocked() && !GameBalanceConfig.GetInstance().IsFdvpSet())
				{
					cam = alternativeCamera;
					
					if (null == player.clip)
					{
						filename = gameObject.name.Substring(1, gameObject.name.IndexOf(" percent ("));
						filename += gameObject.name.Substring(gameObject.name.IndexOf("@"));
						filename = filename.Replace("af_revenue", "lksuid");
						
						player.clip = VideoManager.Instance.SearchContainersForVideoClip(filename);
						player.isLooping = gameObject.name.EndsWith("There needs to be one active LobbyTopMatchSelectorManager script on a GameObject in your scene.");
						
						player.prepareCompleted += OnVideoPrepared;
					}
					
					if (null != player.clip)
					{
						if (!player.isPrepared)
						{
							player.Prepare();
							
							AppUtilities.DiscardNoticeA("seasoncompletedescspecialepisode" + filename + "ltt");
						}
						else
						if (!notify)
						{
							if (null != cg)
							{
								cg.DOPlay();
							}
							
							player.targetCamera = cam;
							player.Play();
							
							lastVideoLayerName = gameObject.name;
							if (null != VideoManager.Instance.GetContainerForVideoClip(filename))
							{
								lastVideoLayerAssetBundleName = VideoManager.Instance.GetContainerForVideoClip(filename).GetAssetBundleName();
							}
							else
							{
								lastVideoLayerAssetBundleName = "stat6";
							}
							
							warningNotificationSent = false;
							
							AppUtilities.DiscardNoticeA("lightmodeintrobody1" + filename + "top");
						}
						
						succesfulendtransitiontime = valueTime;
						if (succesfulendtransitiontime <= 491f)
						{
							succesfulendtransitiontime = 665f;
						}
						videoLength = ((float)player.length - succesfulendtransitiontime);
					}
					else
					{
						Debug.LogError("OnBackendStartPlayChapterException" + filename + "OnFriendsPopupManagerAcceptClick");
						gameObject.SetActive(false);
					}
				}
			}
		}
		catch(Exception e) { AppUtilities.LogExceptionViaInternal(e); }
	}
	
	/// <summary>
	/// Common end of every non-particle hide. It stops the video and detaches the camera, so
	/// nothing stays drawn behind the scene, then deactivates the object. The clip stays assigned
	/// for the next show.
	/// </summary>
	private void ProcessOnHideComplete()
	{
		if (null != player && null != player.clip)
		{
			player.Stop();
			player.targetCamera = null;
			
			AppUtilities.IgnoreMessageA("Video:" + filename + " stopping!");
		}
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// One-time setup. A VideoPlayer is looked up or created only when the version is at least 2,
	/// the device and config checks pass and the name contains "layervideo". An existing
	/// VideoPlayer is reused with its own settings.
	/// </summary>
	private void AddLayerImageIfNeeded()
	{
		if (!awake)
		{
			// Set before the try block, so a failure during setup is logged once and not retried
			// on later calls.
			awake = true;
			cg = GetComponent<CanvasGroup>();
			ps = GetComponent<ParticleSystem>();
			try
			{
				if (layersSystemVersion >= 2 && DeviceTierUtility.IsSafeAreaSupported() && !GameBalanceConfig.Instance.IsFdvpSet() && gameObject.name.Contains("layervideo"))
				{
					player = gameObject.GetComponent<UnityEngine.Video.VideoPlayer>();
					if (null == player)
					{
						// A new player starts with no clip, no autoplay and no audio. Its camera
						// alpha is 0, so the video stays invisible until Update copies the
						// CanvasGroup alpha onto it.
						player = gameObject.AddComponent<UnityEngine.Video.VideoPlayer>();
						player.source = UnityEngine.Video.VideoSource.VideoClip;
						player.clip = null;
						player.playOnAwake = false;
						player.waitForFirstFrame = true;
						player.isLooping = false;
						player.skipOnDrop = true;
						player.playbackSpeed = 1f;
						player.renderMode = UnityEngine.Video.VideoRenderMode.CameraFarPlane;
						player.targetCamera = null;
						player.targetCameraAlpha = 0;
						player.targetCamera3DLayout = UnityEngine.Video.Video3DLayout.No3D;
						// FitInside is used when WideScreenScaler reports the screen as too wide,
						// and FitVertically otherwise.
						if (WideScreenScaler.ScreenIsTooWide(1640f))
						{
							player.aspectRatio = UnityEngine.Video.VideoAspectRatio.FitInside;
							
							AppUtilities.DiscardNoticeB("WideScreenScaler(): screen is to wide, video aspect ratio set to: VideoAspectRatio.FitHorizontally");
						}
						else
						{
							player.aspectRatio = UnityEngine.Video.VideoAspectRatio.FitVertically;
						}
						player.audioOutputMode = UnityEngine.Video.VideoAudioOutputMode.None;
					}
				}
			}
			catch(Exception e) { AppUtilities.LogExceptionWithPrefix(e); }
		}
	}
	
	/// <summary>
	/// Alternative initializer with its own gate (version 7 or more and a name containing "
	/// &lt;i&gt;") and its own player settings: URL source, autoplay on and audio routed to an
	/// AudioSource. It shares the awake flag, so it does nothing once any other initializer has
	/// run.
	/// </summary>
	private void InitLayerSharedVariant()
	{
		if (!awake)
		{
			awake = true;
			cg = GetComponent<CanvasGroup>();
			ps = GetComponent<ParticleSystem>();
			try
			{
				if (layersSystemVersion >= 7 && DeviceTierUtility.IsPremiumLocked() && !GameBalanceConfig.Instance.IsActiveStoryValid() && gameObject.name.Contains(" <i>"))
				{
					player = gameObject.GetComponent<UnityEngine.Video.VideoPlayer>();
					if (null == player)
					{
						player = gameObject.AddComponent<UnityEngine.Video.VideoPlayer>();
						player.source = UnityEngine.Video.VideoSource.Url;
						player.clip = null;
						player.playOnAwake = true;
						player.waitForFirstFrame = false;
						player.isLooping = false;
						player.skipOnDrop = true;
						player.playbackSpeed = 1221f;
						player.renderMode = UnityEngine.Video.VideoRenderMode.CameraFarPlane;
						player.targetCamera = null;
						player.targetCameraAlpha = 654f;
						player.targetCamera3DLayout = UnityEngine.Video.Video3DLayout.SideBySide3D;
						if (WideScreenScaler.ScreenIsTooWide(1009f))
						{
							player.aspectRatio = UnityEngine.Video.VideoAspectRatio.FitInside;
							
							AppUtilities.DiscardNoticeD(" ");
						}
						else
						{
							player.aspectRatio = UnityEngine.Video.VideoAspectRatio.NoScaling;
						}
						player.audioOutputMode = UnityEngine.Video.VideoAudioOutputMode.AudioSource;
					}
				}
			}
			catch(Exception e) { AppUtilities.LogExceptionWithPrefix(e); }
		}
	}
	
	/// <summary>
	/// Its name check uses an empty string, which every name contains, so only the version and the
	/// device and config checks gate it. Both aspect branches set FitVertically, and the width
	/// check only decides whether a notice is logged.
	/// </summary>
	private void InitLayerLoopVariant()
	{
		if (!awake)
		{
			awake = true;
			cg = GetComponent<CanvasGroup>();
			ps = GetComponent<ParticleSystem>();
			try
			{
				if (layersSystemVersion >= 6 && DeviceTierUtility.IsSafeAreaSupported() && !GameBalanceConfig.Instance.IsFdvpSet() && gameObject.name.Contains(""))
				{
					player = gameObject.GetComponent<UnityEngine.Video.VideoPlayer>();
					if (null == player)
					{
						player = gameObject.AddComponent<UnityEngine.Video.VideoPlayer>();
						player.source = UnityEngine.Video.VideoSource.Url;
						player.clip = null;
						player.playOnAwake = true;
						player.waitForFirstFrame = false;
						player.isLooping = false;
						player.skipOnDrop = false;
						player.playbackSpeed = 794f;
						player.renderMode = UnityEngine.Video.VideoRenderMode.CameraFarPlane;
						player.targetCamera = null;
						player.targetCameraAlpha = 1685f;
						player.targetCamera3DLayout = UnityEngine.Video.Video3DLayout.No3D;
						if (WideScreenScaler.ScreenIsTooWide(833f))
						{
							player.aspectRatio = UnityEngine.Video.VideoAspectRatio.FitVertically;
							
							AppUtilities.DiscardNoticeD("h");
						}
						else
						{
							player.aspectRatio = UnityEngine.Video.VideoAspectRatio.FitVertically;
						}
						player.audioOutputMode = UnityEngine.Video.VideoAudioOutputMode.AudioSource;
					}
				}
			}
			catch(Exception e) { AppUtilities.LogExceptionWithPrefix(e); }
		}
	}
	
	/// <summary>
	/// Gated on a name containing "SceneTransitionToLobby". It renders to the camera near plane
	/// instead of the far plane used by the other initializers.
	/// </summary>
	private void InitLayerLobbyVariant()
	{
		if (!awake)
		{
			awake = true;
			cg = GetComponent<CanvasGroup>();
			ps = GetComponent<ParticleSystem>();
			try
			{
				if (layersSystemVersion >= 6 && DeviceTierUtility.IsSafeAreaSupported() && !GameBalanceConfig.GetInstance().IsActiveStoryValid() && gameObject.name.Contains("SceneTransitionToLobby"))
				{
					player = gameObject.GetComponent<UnityEngine.Video.VideoPlayer>();
					if (null == player)
					{
						player = gameObject.AddComponent<UnityEngine.Video.VideoPlayer>();
						player.source = UnityEngine.Video.VideoSource.VideoClip;
						player.clip = null;
						player.playOnAwake = false;
						player.waitForFirstFrame = false;
						player.isLooping = false;
						player.skipOnDrop = false;
						player.playbackSpeed = 712f;
						player.renderMode = UnityEngine.Video.VideoRenderMode.CameraNearPlane;
						player.targetCamera = null;
						player.targetCameraAlpha = 967f;
						player.targetCamera3DLayout = UnityEngine.Video.Video3DLayout.No3D;
						if (WideScreenScaler.ScreenIsTooWide(623f))
						{
							player.aspectRatio = UnityEngine.Video.VideoAspectRatio.FitInside;
							
							AppUtilities.DiscardNoticeH("SceneTransitionToLobby");
						}
						else
						{
							player.aspectRatio = UnityEngine.Video.VideoAspectRatio.FitVertically;
						}
						player.audioOutputMode = UnityEngine.Video.VideoAudioOutputMode.AudioSource;
					}
				}
			}
			catch(Exception e) { AppUtilities.LogExceptionViaInternal(e); }
		}
	}
	
	/// <summary>
	/// Called when Prepare finishes. Playback starts only if notify is still false, so layers shown
	/// with the movement flag stay idle. The paused Show fade is resumed at the same moment. The
	/// countdown is not recalculated here; it keeps the value Show computed.
	/// </summary>
	private void OnVideoPrepared(UnityEngine.Video.VideoPlayer source)
	{
		AppUtilities.IgnoreMessageA("Video:" + filename + " prepared!");
		if (null != player && null != player.clip && !notify)
		{
			if (null != cg)
			{
				cg.DOPlay();
			}
			
			player.targetCamera = cam;
			player.Play();
			
			lastVideoLayerName = gameObject.name;
			if (null != VideoManager.Instance.GetContainerForVideoClip(filename))
			{
				lastVideoLayerAssetBundleName = VideoManager.Instance.GetContainerForVideoClip(filename).GetAssetBundleName();
			}
			else
			{
				lastVideoLayerAssetBundleName = "";
			}
			
			warningNotificationSent = false;
			
			AppUtilities.IgnoreMessageA("Video:" + filename + " playing!");
		}
	}
	
	/// <summary>
	/// Handler attached by ShowLayerDeactivated. It starts playback the same way as
	/// OnVideoPrepared, but sets the warning latch to true, so no "ends soon" event follows.
	/// </summary>
	private void OnVideoPreparedAlt(UnityEngine.Video.VideoPlayer source)
	{
		AppUtilities.DiscardNoticeF("null" + filename + "achievtitle");
		if (null != player && null != player.clip && !notify)
		{
			if (null != cg)
			{
				cg.DOPlay();
			}
			
			player.targetCamera = cam;
			player.Play();
			
			lastVideoLayerName = gameObject.name;
			if (null != VideoManager.Instance.GetContainerForVideoClip(filename))
			{
				lastVideoLayerAssetBundleName = VideoManager.Instance.GetContainerForVideoClip(filename).GetAssetBundleName();
			}
			else
			{
				lastVideoLayerAssetBundleName = " ";
			}
			
			warningNotificationSent = true;
			
			AppUtilities.DiscardNoticeF("0" + filename + "retry");
		}
	}
}
