/*
 * Plays one clip through a mixer group, fading the group's exposed volume parameter with DOTween
 * tweens and optionally starting after a delay. Initialize must run first: it finds the child
 * AudioSource and sets a countdown. Update lowers that countdown while unpaused, then marks the
 * player wasted once and dispatches the finished event. Kill fades out or stops at once, and also
 * cancels a pending delayed start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Audio;
public class AudioSourcePlayer : MonoBehaviour
{
	private AudioChannel channel;
	private PlayerState state;
	private AudioSource audioSource;
	private List<Tween> tweens = new List<Tween>();
	private float remainingTime;
	private string finishedEventName;
	private bool isWaitingForDelay;
	private bool isKilled;
	private Coroutine delayCoroutine;
	private bool isPaused;

	public void Kill(float fadeDuration, bool silent = false)
	{
		if (silent)
		{
			// Clearing the name means Update dispatches nothing when this player ends.
			finishedEventName = null;
		}
		if (fadeDuration > 0.001f)
		{
			state = PlayerState.killing;
			// Holding the countdown at the fade length keeps Update from marking the player wasted
			// before the fade-out tween stops the source.
			remainingTime = fadeDuration;
			tweens.Add(audioSource.outputAudioMixerGroup.audioMixer.DOSetFloat(audioSource.outputAudioMixerGroup.name + "Vol", GameConfig2.MinPositionOffset, fadeDuration).SetEase(Ease.InCubic).OnComplete(StopSource));
		}
		else
		{
			remainingTime = 0f;
			audioSource.Stop();
		}
		isKilled = true;
	}

	public void Update()
	{
		// With no source, the player counts as finished and no event is sent.
		if (null == audioSource)
		{
			state = PlayerState.wasted;
			return;
		}
		// The wasted check makes the dispatch happen only once, and the delay flag keeps a
		// not-yet-started clip from counting as finished.
		if (remainingTime <= 0f && !audioSource.isPlaying && state != PlayerState.wasted && !isWaitingForDelay)
		{
			state = PlayerState.wasted;
			if (finishedEventName != null)
			{
				EventDispatcher.Instance.Dispatch(finishedEventName, 0f);
			}
		}
		else if (!isPaused)
		{
			remainingTime -= Time.deltaTime;
		}
	}

	private void OnDestroy()
	{
		audioSource.Stop();
		if (delayCoroutine != null)
		{
			StopCoroutine(delayCoroutine);
			delayCoroutine = null;
		}
		// Killing the tweens stops them from writing to the mixer after this object is gone.
		KillTweens();
	}

	public string GetSourceName()
	{
		return audioSource.clip.name;
	}

	public void Initialize(AudioChannel audioChannel, AudioMixerGroup mixerGroup, AudioClip clip, bool loop, float fadeInDuration, float delay, string onFinishedEvent = null)
	{
		state = PlayerState.playing;
		finishedEventName = onFinishedEvent;
		audioSource = gameObject.GetComponentInChildren<AudioSource>();
		channel = audioChannel;
		audioSource.clip = clip;
		audioSource.loop = loop;
		audioSource.outputAudioMixerGroup = mixerGroup;
		if (fadeInDuration < 0.001f)
		{
			// The mixer parameter name is the group name plus "Vol", so the mixer must expose a
			// parameter with that name.
			audioSource.outputAudioMixerGroup.audioMixer.SetFloat(mixerGroup.name + "Vol", GameConfig2.BaseOffset);
		}
		else
		{
			audioSource.outputAudioMixerGroup.audioMixer.SetFloat(mixerGroup.name + "Vol", GameConfig2.MinPositionOffset);
			tweens.Add(audioSource.outputAudioMixerGroup.audioMixer.DOSetFloat(mixerGroup.name + "Vol", GameConfig2.BaseOffset, fadeInDuration).SetEase(Ease.OutQuad));
		}
		if (!loop)
		{
			remainingTime = audioSource.clip.length;
		}
		else
		{
			// A looping clip gets a countdown of 1e6 seconds, about 11.5 days, so it does not run
			// out.
			remainingTime = 1e+06f;
		}
		if (delay > 0.0001f)
		{
			isWaitingForDelay = true;
			delayCoroutine = StartCoroutine(PlayAfterDelay(delay));
		}
		else
		{
			audioSource.Play();
		}
	}

	public PlayerState GetSourceState()
	{
		return state;
	}

	public void Destroy()
	{
		UnityEngine.Object.Destroy(gameObject);
	}

	public AudioMixerGroup GetMixerGroup()
	{
		return audioSource.outputAudioMixerGroup;
	}

	private IEnumerator PlayAfterDelay(float delay)
	{
		yield return new WaitForSeconds(delay);
		// If Kill ran during the wait, the clip never starts, and clearing the flag lets Update
		// finish the player.
		if (!isKilled)
		{
			audioSource.Play();
		}
		isWaitingForDelay = false;
	}

	private void StopSource()
	{
		audioSource.Stop();
	}

	public void Pause()
	{
		isPaused = true;
		audioSource.Pause();
	}

	private void KillTweens()
	{
		for (int i = 0; i < tweens.Count; i++)
		{
			tweens[i].Kill();
		}
		tweens.Clear();
	}

	public AudioChannel GetSourceType()
	{
		return channel;
	}

	public void Resume()
	{
		isPaused = false;
		audioSource.UnPause();
	}
}
