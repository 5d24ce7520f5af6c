/*
 * Plays a flipbook animation by swapping the sprite on this object's Image and on a list of extra
 * Images, with an optional start delay, pause frame, fade in and out, looping, reversal and
 * ping-pong. Awake gathers the target Images and records the original color; when
 * DisplayQualityManager.IsHeightAbove1200() is true, it also swaps SD frames for HD ones. OnEnable
 * resets playback state and calls Update at once, so the first frame is applied without waiting a
 * frame. Update steps currentFrame each time the tracked CooldownTimer finishes, then derives
 * alpha and the sprite index from it. OnDestroy releases the timer, after which Update does
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

[ExecuteInEditMode]
public class ImageFrameAnimation : MonoBehaviour
{
	public List<Image> additionalAffectedImages = new List<Image>();

	public Sprite[] framesSD;

	public float frameChangeInterval = 0.0416f;
	/// <summary>
	/// The default of -1 never matches a frame index, so no pause happens.
	/// </summary>
	public int pauseFrame = -1;
	public int fadeInFrames;
	public int fadeOutFrames;
	public bool isLooped = true;
	public bool randomFrameOnEnable;
	public float pauseTime;
	public bool disableTimeCorrection;
	public int forcedVersion = -1;
	public bool reverseDirection;
	public float delayAtStart;
	public bool disableOnComplete;
	public bool invisibleAtStart;
	public bool yoyo;
	public bool forceUpdateOnEnable;

	/// <summary>
	/// A negative value means playback is not paused.
	/// </summary>
	private float pauseTimeLeft = -1f;

	/// <summary>
	/// Counts ping-pong turns when yoyo is set; an odd count makes Update show frames mirrored from
	/// the end.
	/// </summary>
	private int direction;
	private Image affectedImage;
	private CooldownTimer stopwatch;
	private int currentFrame;

	private List<Image> affectedAdditionalImages = new List<Image>();

	private Color originalAffectedImageColor;

	private float delayLeft = 0f;
	private bool hasLooped = false;
	/// <summary>
	/// Stays true until an Update gets past its early returns, so the first frame shown after
	/// enable or a delay is currentFrame itself, not the one after it.
	/// </summary>
	private bool needsInit = true;
	

	private static int forceVersion = -1;
	/// <summary>
	/// All five setters write the same static field; a value above 0 overrides every instance's
	/// forcedVersion in Update.
	/// </summary>
	public static void SetAnimationSystemVersionOverride(int v) { forceVersion = v; }

	public static void SetPlaybackVersion(int v) { forceVersion = v; }

	public static void SetRuntimeVersion(int v) { forceVersion = v; }

	public static void SetEditorVersion(int v) { forceVersion = v; }

	public static void SetLegacyVersion(int v) { forceVersion = v; }

	void Awake() {
		delayLeft = delayAtStart;
		ElapseStartStopwatch();
		affectedImage = this.GetComponent<Image>();
		if (null != affectedImage) {
			originalAffectedImageColor = affectedImage.color;
			
			affectedAdditionalImages.Clear();
			for (int i = 0; i < additionalAffectedImages.Count; i ++) { affectedAdditionalImages.Add(additionalAffectedImages[i]); }
			// The own Image is appended last, so the sprite loop in Update also drives this
			// object's Image.
			affectedAdditionalImages.Add(this.GetComponent<Image>());

			if(DisplayQualityManager.IsHeightAbove1200())
			{
				if(null != framesSD && framesSD.Length != 0)
				{
					Sprite[] tempFramesHD = new Sprite[framesSD.Length];
					for(int i = 0; i < framesSD.Length; i ++){
						if(null != framesSD[i] && framesSD[i].name.Contains("@SD")){
							// Replace swaps every "SD" in the name, not only the one in the "@SD"
							// tag; a failed load falls back to the SD sprite.
							string frameName = framesSD[i].name.Replace("SD", "HD");
							tempFramesHD[i] = Resources.Load<Sprite>(frameName);
							if (null == tempFramesHD[i])
							{
								AppUtilities.DiscardNoticeB("ImageFrameAnimation - could not load HD sprite:" + frameName);
								tempFramesHD[i] = framesSD[i];
							}
						}
						else
						{
							tempFramesHD[i] = framesSD[i];
						}
					}
					framesSD = tempFramesHD;
				}
			}

			// The isPlaying guard keeps edit mode from blanking sprites, since the class also runs
			// there.
			if (invisibleAtStart && Application.isPlaying) {
				for (int i = 0; i < affectedAdditionalImages.Count; i ++) { 
					affectedAdditionalImages[i].sprite = null; 
					affectedAdditionalImages[i].color = new Color(originalAffectedImageColor.r, originalAffectedImageColor.g, originalAffectedImageColor.b, 0);
				}
			}
		}
	}

	void OnEnable() {
		direction = 0;
		needsInit = true;
		if(!randomFrameOnEnable || null == framesSD || framesSD.Length == 0 || isLooped == false)
		{		
			currentFrame = 0;
		}
		else
		{
			// Random start is used only for looping animations with frames.
			currentFrame = AppUtilities.RandomIntBounded(0, framesSD.Length);
		}

		delayLeft = delayAtStart;

		if (invisibleAtStart && Application.isPlaying) {
			for (int i = 0; i < affectedAdditionalImages.Count; i ++) { 
				affectedAdditionalImages[i].sprite = null; 
				affectedAdditionalImages[i].color = new Color(originalAffectedImageColor.r, originalAffectedImageColor.g, originalAffectedImageColor.b, 0);
			}
		}

		hasLooped = false;

		ElapseStartStopwatch();

		stopwatch.ResetTimerTo(frameChangeInterval);
		if (forcedVersion >= 2 || forceVersion >= 2) { pauseTimeLeft = -1; }

		// Hidden targets stay hidden until this first Update assigns a sprite and alpha.
		Update();	
	}

	void ElapseStartStopwatch() {
		if (null == stopwatch) {
			stopwatch = CooldownTimer.CreateTracked(true);
		}
	}

	void Update() {
		if (delayLeft > 0) {
			delayLeft -= Time.deltaTime;
			// During the delay, only the Update called from OnEnable may run on, and only when
			// forceUpdateOnEnable is set.
			if (!needsInit || !forceUpdateOnEnable) { return; }
		}
		if (hasLooped && !isLooped && !yoyo) {
			return;
		}
		if (null == stopwatch) {
			return;
		}
		if (null == affectedImage) {
			return;
		}
		if (null == framesSD || framesSD.Length == 0) {
			return;
		}
		if (pauseTimeLeft > 0) {
			pauseTimeLeft -= Time.deltaTime;
			// When the pause runs out, the timer restarts and the frame advances in this same
			// call.
			if (pauseTimeLeft < 0) {
				stopwatch.ResetTimerTo(frameChangeInterval);
			}
			else {
				return;
			}
		}
		int previousframe = currentFrame;

		int animationSystemToUse = forcedVersion;
		if (forceVersion > 0) { animationSystemToUse = forceVersion; }
		// The instance setting applies unless the static override is positive, and the result is
		// at least 2.
		if (animationSystemToUse < 2) { animationSystemToUse = 2; } //v2 is default

		if (stopwatch.IsFinished() || needsInit)
		{
			int addFramesFromTimedifference;

			if (!needsInit)
			{
				// The whole part of the timer's ratio is added as extra frames to skip, unless
				// disableTimeCorrection zeroes it.
				addFramesFromTimedifference = (int)stopwatch.GetRatio();

				if (animationSystemToUse < 2 && currentFrame > 0) { addFramesFromTimedifference = 0; }
					
				if (disableTimeCorrection) { addFramesFromTimedifference = 0; }
				
				int nextPotentialFrame = currentFrame + 1 + addFramesFromTimedifference;

				// Reaching the last index counts as completion. With 10 frames, stepping from 8
				// gives 9 >= 9, so hasLooped is set; a non-looping clip then holds frame 9.
				if (currentFrame + 1 + addFramesFromTimedifference >= framesSD.Length - 1) { 
					if (disableOnComplete && Application.isPlaying) { gameObject.SetActive(false); }
					hasLooped = true;
				}

				currentFrame = (currentFrame + 1 + addFramesFromTimedifference) % framesSD.Length;
				if (hasLooped && !isLooped && !yoyo) { currentFrame = framesSD.Length - 1; }

				// Yoyo turn example with 10 frames: from 9, next is 10, so the modulo gives 0,
				// then 1, and direction becomes 1. Display index 10-1-1=8 then follows 9, which
				// avoids repeating the end frame.
				if (nextPotentialFrame > framesSD.Length - 1 && yoyo) {
					currentFrame ++;
					direction ++;
				}
			}
			else {
				if (currentFrame >= framesSD.Length - 1) {
					if (disableOnComplete && Application.isPlaying) { 
						gameObject.SetActive(false); 
					}
					hasLooped = true;
				}

				currentFrame = (currentFrame) % framesSD.Length;
			}

			stopwatch.ResetTimerTo(frameChangeInterval);

			if (animationSystemToUse < 2) {
				if (currentFrame == pauseFrame) {
					pauseTimeLeft = pauseTime;
				}
			}
			else if (currentFrame == pauseFrame || (previousframe < pauseFrame && currentFrame > pauseFrame)) {
				pauseTimeLeft = pauseTime;
			}

			float targetAlpha = 1;
			// Fade-in wins when the ranges overlap. With fadeInFrames 4, frame 2 gives alpha 0.5.
			if (fadeInFrames > 0 && currentFrame <= fadeInFrames) {
				if (currentFrame == 0) {
					targetAlpha = 0;
				}
				else {
					targetAlpha = (float)currentFrame / (float)fadeInFrames;
				}
			}
			else if (fadeOutFrames > 0 && currentFrame >= framesSD.Length - fadeOutFrames) {
				if (currentFrame == framesSD.Length - 1) {
					targetAlpha = 0;
				}
				else {
					// With 10 frames and fadeOutFrames 4, frame 8 gives 2/4 = 0.5, and frame 9
					// gives 0 from the branch above.
					targetAlpha = (float)(framesSD.Length - currentFrame) / (float)fadeOutFrames;
				}			
			}

			targetAlpha *= originalAffectedImageColor.a;

			bool affectAlpha = true;
			if (affectAlpha) { affectedImage.color = new Color(originalAffectedImageColor.r, originalAffectedImageColor.g, originalAffectedImageColor.b, targetAlpha); }

			if (framesSD.Length != 0) {
				for (int i = 0; i < affectedAdditionalImages.Count; i ++) {

					int reversedDirection = framesSD.Length - 1 - currentFrame;

					if (reverseDirection || direction % 2 == 1) {

						if (reversedDirection >= 0) {
							affectedAdditionalImages[i].sprite = framesSD[reversedDirection % framesSD.Length];
						}
						else {
							affectedAdditionalImages[i].sprite = framesSD[currentFrame % framesSD.Length];
						}

					}
					else {
						affectedAdditionalImages[i].sprite = framesSD[currentFrame % framesSD.Length];
					}

					if (affectAlpha) {
						// A null frame gets alpha 0 rather than showing an empty Image.
						if (null == affectedAdditionalImages[i].sprite) {
							affectedAdditionalImages[i].color = new Color(originalAffectedImageColor.r, originalAffectedImageColor.g, originalAffectedImageColor.b, 0);
						}
						else {
							affectedAdditionalImages[i].color = new Color(originalAffectedImageColor.r, originalAffectedImageColor.g, originalAffectedImageColor.b, targetAlpha); 
						}
					}
				}
			}
		}

		needsInit = false;
	}

	void OnDestroy() {
		// The field is nulled so that any later Update returns early.
		CooldownTimer.ReleaseTimer(stopwatch);
		stopwatch = null;
	}

}
