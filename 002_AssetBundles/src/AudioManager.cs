/*
 * Keeps one persistent audio manager that plays sfx, music and ambient clips by spawning a player
 * object from a prefab for each sound and tracking it in audioSources until Update removes it once
 * it reports the wasted state. Clips are looked up by exact name, first in the asset manager's
 * keep-alive packs and then in the registered containers. Each new player is given the first mixer
 * group of its channel that no tracked player already uses. Volume is driven through exposed mixer
 * parameters named after each group plus "Vol": OnEnable clears them, SetSoundVol sets the master
 * one, and DOTween tweens move the music and ambient ones. Starting music tweens the ambient group
 * toward MinPositionOffset, and KillMusic or the music-ended event tweens it back to BaseOffset.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using System.Collections.Generic;
using DG.Tweening;

public class AudioManager : MonoBehaviour
{
	public AudioMixerGroup sfxMixerParent;
	public AudioMixerGroup musicMixerParent;
	/// <summary>
	/// Holds the running FadeMusic tween so a later fade can kill it before starting another, and
	/// so OnDestroy can stop it.
	/// </summary>
	public Tweener musicMixerParentTween;
	public AudioMixerGroup ambientMixerParent;
	public AudioMixerGroup masterMixerParent;
	/// <summary>
	/// Pools of mixer groups handed out by GetNextFreeMixer; each list needs at least one entry,
	/// because index 0 is the fallback when every group is taken.
	/// </summary>
	public List<AudioMixerGroup> sfxMixers;
	public List<AudioMixerGroup> musicMixers;
	public List<AudioMixerGroup> ambientMixers;
	/// <summary>
	/// Spawned once per played sound; the prefab must carry an AudioSourcePlayer component, which
	/// every Play method fetches and initializes.
	/// </summary>
	public GameObject audioSourcePlayerPrefab;


	/// <summary>
	/// Music players receive this name, and OnEnable subscribes OnMusicEnded to it so that the
	/// ambient volume can be restored.
	/// </summary>
	private const string MUSIC_ENDED_EVENT_NAME = "OnMusicEnded";


	/// <summary>
	/// Unlike Instance, this looks the manager up again without logging anything when none is
	/// found.
	/// </summary>
	public static bool IsInitialized()
	{
		if (null == _instance)
		{
			_instance = FindObjectOfType(typeof(AudioManager)) as AudioManager;
		}
		return _instance != null;
	}


	/// <summary>
	/// ClearFloat drops any value set by script or tween on each exposed "&lt;group name&gt;Vol"
	/// parameter, so every group starts from the mixer's own setting each time the component is
	/// enabled.
	/// </summary>
	void OnEnable()
	{
		masterMixerParent.audioMixer.ClearFloat(masterMixerParent.name + "Vol");
		ambientMixerParent.audioMixer.ClearFloat(ambientMixerParent.name + "Vol");
		sfxMixerParent.audioMixer.ClearFloat(sfxMixerParent.name + "Vol");
		musicMixerParent.audioMixer.ClearFloat(musicMixerParent.name + "Vol");

		for (int i = 0; i < ambientMixers.Count; i++)
		{
			ambientMixers[i].audioMixer.ClearFloat(ambientMixers[i].name + "Vol");
		}
		for (int i = 0; i < musicMixers.Count; i++)
		{
			musicMixers[i].audioMixer.ClearFloat(musicMixers[i].name + "Vol");
		}
		for (int i = 0; i < sfxMixers.Count; i++)
		{
			sfxMixers[i].audioMixer.ClearFloat(sfxMixers[i].name + "Vol");
		}
		EventDispatcher.Instance.RegisterListener(MUSIC_ENDED_EVENT_NAME, OnMusicEnded);
	}


	/// <summary>
	/// Once OnApplicationQuit has set AppManager.isQuitting, the listener is left registered and
	/// the dispatcher is not touched.
	/// </summary>
	void OnDisable()
	{
		if (AppManager.isQuitting)
		{
			return;
		}
		EventDispatcher.Instance.UnregisterHandler(MUSIC_ENDED_EVENT_NAME, OnMusicEnded);
	}



	/// <summary>
	/// Returns false, without logging, when any of the three account or display checks blocks sound
	/// or when the name is empty. It logs and returns false when no clip with that name is found,
	/// and returns true once a looping sfx player has been spawned.
	/// </summary>
	public bool PlaySfxLooped(string name, bool PlaySFXForceLoop = false, float fadeTime = -1f, float pitch = -1f)
	{
		if (Account.Current.IsNearZeroFraction() || Account.Current.IsFogCleared() || !DisplayQualityManager.IsEnabledByDefaultA())
		{
			return false;
		}

		if (fadeTime < 0)
		{
			// Set default value
			fadeTime = GameConfig2.ZeroOffset;
		}
		if (name.Length == 0)
		{
			return false;
		}
		// With the flag set, the first playing sfx of the same name is faded out first, so the new
		// loop replaces it instead of stacking on top of it.
		if (PlaySFXForceLoop)
		{
			KillSfx(name);
		}
		AudioClip clip = GetAudioClip(AudioChannel.sfx, name);
		if (null != clip)
		{
			// The player and its GameObject stay in audioSources until Update sees the wasted
			// state, destroys the player and drops it from the list.
			GameObject obj = Instantiate(audioSourcePlayerPrefab);
			obj.GetComponent<AudioSourcePlayer>().Initialize(AudioChannel.sfx, GetNextFreeMixer(AudioChannel.sfx), clip, true, fadeTime, pitch, null);
			audioSources.Add(obj.GetComponent<AudioSourcePlayer>());
			// Reapplies the stored master volume on every new sound; see SetSoundVol.
			PlaySoundEffectLevelData();
			return true;
		}
		else
		{
			AppUtilities.DiscardNoticeB("PlaySfx() file not found:" + name);
		}
		return false;
	}



	/// <summary>
	/// Checks only players that are currently playing; paused or fading-out players in other states
	/// do not count.
	/// </summary>
	public bool AudioSourceTypePlaying(AudioChannel type)
	{
		for (int i = 0; i < audioSources.Count; i++)
		{
			if (null != audioSources[i] && audioSources[i].GetSourceType() == type && audioSources[i].GetSourceState() == PlayerState.playing)
			{
				return true;
			}
		}
		return false;
	}



	/// <summary>
	/// Reads the volume stored in Account and passes it back through SetSoundVol, which writes the
	/// same value back, so the master mixer tracks the stored setting.
	/// </summary>
	void PlaySoundEffectLevelData()
	{
		SetSoundVol(Account.Current.GetPlaybackSpeed());
	}



	/// <summary>
	/// Duplicates are matched by reference and ignored, so registering a container twice adds it
	/// only once.
	/// </summary>
	public void RegisterAudioContainer(AudioContainer container)
	{
		for (int i = 0; i < containers.Count; i++)
		{
			if (containers[i] == container)
			{
				// already registered
				return;
			}
		}
		containers.Add(container);
	}


	/// <summary>
	/// Each removal shifts the list, so the scan breaks and restarts from index 0 until a full pass
	/// removes nothing. Destroyed entries, which compare equal to null, are only dropped, while
	/// wasted players are destroyed first.
	/// </summary>
	void Update()
	{
		bool clean;
		do
		{
			clean = true;
			for (int i = 0; i < audioSources.Count; i++)
			{
				if (null == audioSources[i])
				{
					audioSources.RemoveAt(i);
					clean = false;
					break;
				}
				else if (audioSources[i].GetSourceState() == PlayerState.wasted)
				{
					audioSources[i].Destroy();
					audioSources.RemoveAt(i);
					clean = false;
					break;
				}
			}

		} while (false == clean);
	}


	/// <summary>
	/// A group counts as in use while any tracked player references it, whatever its state, until
	/// Update removes that player.
	/// </summary>
	bool IsMixer_InUse(AudioMixerGroup mixer)
	{
		for (int i = 0; i < audioSources.Count; i++)
		{
			if (null != audioSources[i] && audioSources[i].GetMixerGroup() == mixer)
			{
				return true;
			}
		}
		return false;
	}


	/// <summary>
	/// Same flow as PlaySfxLooped, except that the player is initialized with looping off and stops
	/// after one play.
	/// </summary>
	public bool PlaySfxNoLoop(string name, bool PlaySFXForceLoop = false, float fadeTime = -1f, float pitch = -1f)
	{
		if (Account.Current.IsNearZeroFraction() || Account.Current.IsFogCleared() || !DisplayQualityManager.IsEnabledByDefaultA())
		{
			return false;
		}
		if (fadeTime < 0f)
		{
			// Set default value
			fadeTime = GameConfig2.ZeroOffset;
		}
		if (name.Length == 0)
		{
			return false;
		}

		if (PlaySFXForceLoop)
		{
			KillSfx(name);
		}

		AudioClip clip = GetAudioClip(AudioChannel.sfx, name);
		if (null != clip)
		{
			GameObject obj = Instantiate(audioSourcePlayerPrefab);
			obj.GetComponent<AudioSourcePlayer>().Initialize(AudioChannel.sfx, GetNextFreeMixer(AudioChannel.sfx), clip, false, fadeTime, pitch, null);
			audioSources.Add(obj.GetComponent<AudioSourcePlayer>());
			PlaySoundEffectLevelData();
			return true;
		}
		else
		{
			AppUtilities.DiscardNoticeB("PlaySfx() file not found:" + name);
		}
		return false;
	}



	public void ResetAudioSettings()
	{
	}


	public bool SfxPlaying(string name)
	{
		for (int i = 0; i < audioSources.Count; i++)
		{
			if (null != audioSources[i] && audioSources[i].GetSourceName().Equals(name) && audioSources[i].GetSourceState() == PlayerState.playing)
			{
				return true;
			}
		}
		return false;
	}


	/// <summary>
	/// Plays at most one copy per name: if any tracked player with this name is playing, on any
	/// channel, nothing starts and false is returned. Pitch is always passed as -1, the same value
	/// the other sfx methods use as their default.
	/// </summary>
	public bool PlaySfxOneInstance(string name, float fadeTime = -1f)
	{
		if (Account.Current.IsNearZeroFraction() || Account.Current.IsFogCleared() || !DisplayQualityManager.IsEnabledByDefaultA())
		{
			return false;
		}
		if (fadeTime < 0f)
		{
			// Set default value
			fadeTime = GameConfig2.ZeroOffset;
		}
		if (name.Length == 0)
		{
			return false;
		}

		if (SfxPlaying(name))
		{
			return false;
		}

		AudioClip clip = GetAudioClip(AudioChannel.sfx, name);
		if (null != clip)
		{
			GameObject obj = Instantiate(audioSourcePlayerPrefab);
			obj.GetComponent<AudioSourcePlayer>().Initialize(AudioChannel.sfx, GetNextFreeMixer(AudioChannel.sfx), clip, false, fadeTime, -1f, null);
			audioSources.Add(obj.GetComponent<AudioSourcePlayer>());
			PlaySoundEffectLevelData();
			return true;
		}
		else
		{
			AppUtilities.DiscardNoticeB("PlaySfx() file not found:" + name);
		}
		return false;
	}


	/// <summary>
	/// The input is eased with an exponent of 0.3 before the lerp, which lifts low settings. For
	/// example, 0.5 gives 0.5^0.3 ≈ 0.81, so the result lies 81% of the way from MinPositionOffset
	/// to BaseOffset, and 0.1 gives about 0.50. Mathf.Lerp clamps t, so values above 1 give
	/// BaseOffset.
	/// </summary>
	public void SetSoundVol(float tempVolReal)
	{
		float finalVolu = Mathf.Lerp(GameConfig2.MinPositionOffset, GameConfig2.BaseOffset, Mathf.Pow(tempVolReal, 0.3f));
		masterMixerParent.audioMixer.SetFloat(masterMixerParent.name + "Vol", finalVolu);
		// The raw, unconverted value is what Account stores, and PlaySoundEffectLevelData reads it
		// back from there.
		Account.Current.SetPlaybackSpeed(tempVolReal);
	}



	/// <summary>
	/// Returns true both when a new music player starts and when a player with the same name is
	/// already playing. A name ending in "forcenoloop" forces looping off, and if no clip has that
	/// name, the suffix is stripped and the call is retried once.
	/// </summary>
	public bool PlayMusic(string name, bool looping, float fadeTime = -1f, bool dontDestroyOnLoad = false)
	{
		if (!DisplayQualityManager.IsEnabledByDefaultA())
		{
			return false;
		}

		if (name.EndsWith("forcenoloop"))
		{
			looping = false;
		}

		if (fadeTime < 0)
		{
			// Set default value
			fadeTime = GameConfig2.DefaultAlpha;
		}

		AudioClip clip;

		// Dont play if same sound still is playing
		for (int i = 0; i < audioSources.Count; i++)
		{
			// The name is compared across all channels, so an sfx or ambient player with the same
			// name also blocks the call.
			if (null != audioSources[i] && audioSources[i].GetSourceName().Equals(name) && audioSources[i].GetSourceState() == PlayerState.playing)
			{
				return true;
			}
		}

		// Fade out the music playing
		for (int i = 0; i < audioSources.Count; i++)
		{
			// Fade music if is playing
			if (null != audioSources[i] && audioSources[i].GetSourceType() == AudioChannel.music && audioSources[i].GetSourceState() == PlayerState.playing)
			{
				if (fadeTime < 0)
				{
					audioSources[i].Kill(GameConfig2.DefaultWeight, true);
				}
				else
				{
					audioSources[i].Kill(fadeTime, true);
				}
				// Only the first playing music player is faded out; any others keep playing.
				break;
			}
		}

		clip = GetAudioClip(AudioChannel.music, name);
		if (null != clip)
		{
			// Tweens the ambient group's exposed volume toward MinPositionOffset while the music
			// plays; ResumeAmbient tweens it back.
			ambientMixerParent.audioMixer.DOSetFloat(ambientMixerParent.name + "Vol", GameConfig2.MinPositionOffset, GameConfig2.DefaultScale).SetEase(Ease.InCubic);
			GameObject obj = Instantiate(audioSourcePlayerPrefab);
			// The event name passed here is the one OnEnable listens for, which routes the end of
			// this track to OnMusicEnded.
			obj.GetComponent<AudioSourcePlayer>().Initialize(AudioChannel.music, GetNextFreeMixer(AudioChannel.music), clip, looping, fadeTime, -1f, MUSIC_ENDED_EVENT_NAME);
			audioSources.Add(obj.GetComponent<AudioSourcePlayer>());
			// The manager itself already survives scene loads from Awake; this flag lets the
			// spawned music object survive them too.
			if (dontDestroyOnLoad)
			{
				DontDestroyOnLoad(obj);
			}
			PlaySoundEffectLevelData();
			return true;
		}
		else
		{
			if (name.EndsWith("forcenoloop"))
			{
				looping = false;
				AppUtilities.DiscardNoticeB("PlayMusic() file not found, but will try to remove forcenoloop at end for " + name);
				// Replace removes every occurrence of the suffix. The stripped name no longer ends
				// with it, so the retry cannot recurse again, and the looping flag stays false.
				return PlayMusic(name.Replace("forcenoloop", ""), looping, fadeTime, dontDestroyOnLoad);
			}
			AppUtilities.DiscardNoticeB("PlayMusic() file not found:" + name);
		}
		return false;
	}


	/// <summary>
	/// Returns the first group in the channel's list that no tracked player uses. When all are
	/// taken it logs and shares index 0, so two players can then drive the same group. Any channel
	/// other than ambient or music falls through to the sfx list.
	/// </summary>
	private AudioMixerGroup GetNextFreeMixer(AudioChannel type)
	{
		if (AudioChannel.ambient == type)
		{
			for (int i = 0; i < ambientMixers.Count; i++)
			{
				if (false == IsMixer_InUse(ambientMixers[i]))
				{
					return ambientMixers[i];
				}
			}
			AppUtilities.DiscardNoticeJ("No free mixer found for ambient! Critical!");
			return ambientMixers[0];
		}
		else if (AudioChannel.music == type)
		{
			for (int i = 0; i < musicMixers.Count; i++)
			{
				if (false == IsMixer_InUse(musicMixers[i]))
				{
					return musicMixers[i];
				}
			}
			AppUtilities.DiscardNoticeJ("No free mixer found for music! Critical!");
			return musicMixers[0];
		}
		for (int i = 0; i < sfxMixers.Count; i++)
		{
			if (false == IsMixer_InUse(sfxMixers[i]))
			{
				return sfxMixers[i];
			}
		}
		AppUtilities.DiscardNoticeJ("No free mixer found for sfx! Critical!");
		return sfxMixers[0];
	}



	/// <summary>
	/// An empty name fades out every playing music player, while a non-empty name fades out only
	/// the first playing match. Ambient volume is restored in both cases, even when nothing
	/// matched.
	/// </summary>
	public void KillMusic(string name, float fadeTime = -1f)
	{
		if (fadeTime < 0)
		{
			// Set default value
			fadeTime = GameConfig2.DefaultWeight;
		}

		if (name.Length == 0)
		{
			// Dont check for name only
			for (int i = 0; i < audioSources.Count; i++)
			{
				if (null != audioSources[i] && audioSources[i].GetSourceType() == AudioChannel.music && audioSources[i].GetSourceState() == PlayerState.playing)
				{
					audioSources[i].Kill(fadeTime, false);
				}
			}
		}
		else
		{
			// Check name
			for (int i = 0; i < audioSources.Count; i++)
			{
				if (null != audioSources[i] && audioSources[i].GetSourceName().Equals(name) && audioSources[i].GetSourceType() == AudioChannel.music && audioSources[i].GetSourceState() == PlayerState.playing)
				{
					audioSources[i].Kill(fadeTime, false);
					break;
				}
			}
		}
		ResumeAmbient();
	}



	/// <summary>
	/// Uses the same 0.3-power curve as SetSoundVol, so a volume of 0.5 targets about 81% of the
	/// way from MinPositionOffset to BaseOffset over the given time.
	/// </summary>
	public void FadeMusic(float volume, float time)
	{
		float tempVolReal = Mathf.Lerp(GameConfig2.MinPositionOffset, GameConfig2.BaseOffset, Mathf.Pow(volume, 0.3f));

		// Killing the previous tween first keeps two tweens from fighting over the same mixer
		// parameter.
		if (null != musicMixerParentTween)
		{
			musicMixerParentTween.Kill(false);
			musicMixerParentTween = null;
		}
		musicMixerParentTween = musicMixerParent.audioMixer.DOSetFloat(musicMixerParent.name + "Vol", tempVolReal, time).SetEase(Ease.InCubic);
	}


	/// <summary>
	/// Counterpart to the cut applied when music starts; it tweens the ambient group back to
	/// BaseOffset over DefaultSpeed.
	/// </summary>
	public void ResumeAmbient()
	{
		ambientMixerParent.audioMixer.DOSetFloat(ambientMixerParent.name + "Vol", GameConfig2.BaseOffset, GameConfig2.DefaultSpeed).SetEase(Ease.OutQuad);
	}


	/// <summary>
	/// Stops tweens still targeting the mixers before the manager goes away, and clears the static
	/// reference only if it points at this manager, so a different manager's reference is kept.
	/// </summary>
	void OnDestroy()
	{
		if (null != musicMixerParentTween)
		{
			musicMixerParentTween.Kill(false);
			musicMixerParentTween = null;
		}
		musicMixerParent.audioMixer.DOKill(false);
		sfxMixerParent.audioMixer.DOKill(false);
		ambientMixerParent.audioMixer.DOKill(false);

		if (_instance == this)
		{
			_instance = null;
		}
	}


	/// <summary>
	/// Sets the flag that makes OnDisable skip unregistering from the event dispatcher during
	/// shutdown.
	/// </summary>
	void OnApplicationQuit()
	{
		AppManager.isQuitting = true;
	}


	/// <summary>
	/// Goes through Instance, so unlike IsInitialized it logs when no manager exists.
	/// </summary>
	public static bool IsAvailable()
	{
		if (null == Instance)
		{
			return false;
		}
		return true;
	}



	/// <summary>
	/// Mirrors KillMusic for the sfx channel: an empty name fades out every playing sfx and a named
	/// call stops the first match. Ambient volume is left untouched.
	/// </summary>
	public void KillSfx(string name, float fadeTime = -1f)
	{
		if (fadeTime < 0)
		{
			// Set default value
			fadeTime = GameConfig2.ZeroThreshold;
		}

		if (name.Length == 0)
		{
			// Dont check for name only
			for (int i = 0; i < audioSources.Count; i++)
			{
				if (null != audioSources[i] && audioSources[i].GetSourceType() == AudioChannel.sfx && audioSources[i].GetSourceState() == PlayerState.playing)
				{
					audioSources[i].Kill(fadeTime, false);
				}
			}
		}
		else
		{
			// Check name
			for (int i = 0; i < audioSources.Count; i++)
			{
				if (null != audioSources[i] && audioSources[i].GetSourceName().Equals(name) && audioSources[i].GetSourceType() == AudioChannel.sfx && audioSources[i].GetSourceState() == PlayerState.playing)
				{
					audioSources[i].Kill(fadeTime, false);
					break;
				}
			}
		}
	}


	/// <summary>
	/// Removes only the first entry that matches by reference; RegisterAudioContainer keeps
	/// duplicates out.
	/// </summary>
	public void UnregisterAudioContainer(AudioContainer container)
	{
		for (int i = 0; i < containers.Count; i++)
		{
			if (containers[i] == container)
			{
				containers.RemoveAt(i);
				return;
			}
		}
	}


	/// <summary>
	/// Search order matters: keep-alive pack assets win over registered containers, and within each
	/// the first clip whose name is an exact, case-sensitive match is returned. Null packs,
	/// containers and list entries are skipped. Null is returned when nothing matches.
	/// </summary>
	AudioClip GetAudioClip(AudioChannel type, string name)
	{
		// First check if there is an audio bundle containing this music and it's loaded
		// pack containing the ambient or sfx clip
		for (int packassetindex = 0; packassetindex < AssetsManager.Instance.keepAlivePackAssets.Count; packassetindex++)
		{
			if (null != AssetsManager.Instance.keepAlivePackAssets[packassetindex])
			{
				if (AudioChannel.ambient == type)
				{
					for (int clipindex = 0; clipindex < AssetsManager.Instance.keepAlivePackAssets[packassetindex].ambientList.Count; clipindex++)
					{
						if (null != AssetsManager.Instance.keepAlivePackAssets[packassetindex].ambientList[clipindex])
						{
							if (AssetsManager.Instance.keepAlivePackAssets[packassetindex].ambientList[clipindex].name.Equals(name))
							{
								return AssetsManager.Instance.keepAlivePackAssets[packassetindex].ambientList[clipindex];
							}
						}
					}
				}
				else if (AudioChannel.music == type)
				{
					for (int clipindex = 0; clipindex < AssetsManager.Instance.keepAlivePackAssets[packassetindex].musicList.Count; clipindex++)
					{
						if (null != AssetsManager.Instance.keepAlivePackAssets[packassetindex].musicList[clipindex])
						{
							if (AssetsManager.Instance.keepAlivePackAssets[packassetindex].musicList[clipindex].name.Equals(name))
							{
								return AssetsManager.Instance.keepAlivePackAssets[packassetindex].musicList[clipindex];
							}
						}
					}
				}
				else if (AudioChannel.sfx == type)
				{
					for (int clipindex = 0; clipindex < AssetsManager.Instance.keepAlivePackAssets[packassetindex].sfxList.Count; clipindex++)
					{
						if (null != AssetsManager.Instance.keepAlivePackAssets[packassetindex].sfxList[clipindex])
						{
							if (AssetsManager.Instance.keepAlivePackAssets[packassetindex].sfxList[clipindex].name.Equals(name))
							{
								return AssetsManager.Instance.keepAlivePackAssets[packassetindex].sfxList[clipindex];
							}
						}
					}
				}
			}
		}

		// Then check in containers if some preloaded asset contains the clip
		for (int containersindex = 0; containersindex < containers.Count; containersindex++)
		{
			// Containers are reached only when no keep-alive pack holds the name.
			if (null != containers[containersindex])
			{
				if (AudioChannel.ambient == type)
				{
					for (int clipindex = 0; clipindex < containers[containersindex].ambientList.Count; clipindex++)
					{
						if (null != containers[containersindex].ambientList[clipindex])
						{
							if (containers[containersindex].ambientList[clipindex].name.Equals(name))
							{
								return containers[containersindex].ambientList[clipindex];
							}
						}
					}
				}
				else if (AudioChannel.music == type)
				{
					for (int clipindex = 0; clipindex < containers[containersindex].musicList.Count; clipindex++)
					{
						if (null != containers[containersindex].musicList[clipindex])
						{
							if (containers[containersindex].musicList[clipindex].name.Equals(name))
							{
								return containers[containersindex].musicList[clipindex];
							}
						}
					}
				}
				else if (AudioChannel.sfx == type)
				{
					for (int clipindex = 0; clipindex < containers[containersindex].sfxList.Count; clipindex++)
					{
						if (null != containers[containersindex].sfxList[clipindex])
						{
							if (containers[containersindex].sfxList[clipindex].name.Equals(name))
							{
								return containers[containersindex].sfxList[clipindex];
							}
						}
					}
				}
			}
		}
		return null;
	}


	/// <summary>
	/// Runs the same two-stage search as playback, so true means a Play call with this name would
	/// find a clip.
	/// </summary>
	public bool AudioClipAvailable(AudioChannel type, string name)
	{
		return GetAudioClip(type, name) != null;
	}



	/// <summary>
	/// Searches only the registered containers, not the keep-alive packs, so it can return null for
	/// a clip that GetAudioClip still finds.
	/// </summary>
	public AudioContainer GetContainerForAudioClip(AudioChannel type, string name)
	{
		// Check in containers if some preloaded asset contains the clip
		for (int containersindex = 0; containersindex < containers.Count; containersindex++)
		{
			if (null != containers[containersindex])
			{
				if (AudioChannel.ambient == type)
				{
					for (int clipindex = 0; clipindex < containers[containersindex].ambientList.Count; clipindex++)
					{
						if (null != containers[containersindex].ambientList[clipindex])
						{
							if (containers[containersindex].ambientList[clipindex].name.Equals(name))
							{
								return containers[containersindex];
							}
						}
					}
				}
				else if (AudioChannel.music == type)
				{
					for (int clipindex = 0; clipindex < containers[containersindex].musicList.Count; clipindex++)
					{
						if (null != containers[containersindex].musicList[clipindex])
						{
							if (containers[containersindex].musicList[clipindex].name.Equals(name))
							{
								return containers[containersindex];
							}
						}
					}
				}
				else if (AudioChannel.sfx == type)
				{
					for (int clipindex = 0; clipindex < containers[containersindex].sfxList.Count; clipindex++)
					{
						if (null != containers[containersindex].sfxList[clipindex])
						{
							if (containers[containersindex].sfxList[clipindex].name.Equals(name))
							{
								return containers[containersindex];
							}
						}
					}
				}
			}
		}
		return null;
	}



	/// <summary>
	/// Ambient always loops. A player with the same name already playing, on any channel, makes the
	/// call do nothing, and otherwise the first playing ambient player is faded out with the same
	/// fade time before the new one starts.
	/// </summary>
	public void PlayAmbient(string name, float fadeTime = -1f)
	{
		if (!DisplayQualityManager.IsEnabledByDefaultA())
		{
			return;
		}

		if (fadeTime < 0)
		{
			// Set default value
			fadeTime = GameConfig2.DefaultSpeed;
		}

		AudioClip clip;

		// Dont play if same sound still is playing
		for (int i = 0; i < audioSources.Count; i++)
		{
			if (null != audioSources[i] && audioSources[i].GetSourceName().Equals(name) && audioSources[i].GetSourceState() == PlayerState.playing)
			{
				return;
			}
		}

		// Fade out the ambient playing
		for (int i = 0; i < audioSources.Count; i++)
		{
			if (null != audioSources[i] && audioSources[i].GetSourceType() == AudioChannel.ambient && audioSources[i].GetSourceState() == PlayerState.playing)
			{
				if (fadeTime < 0)
				{
					audioSources[i].Kill(GameConfig2.DefaultScale, false);
				}
				else
				{
					audioSources[i].Kill(fadeTime, false);
				}
				// Only one existing ambient player is faded out, matching the single cross-fade in
				// PlayMusic.
				break;
			}
		}

		clip = GetAudioClip(AudioChannel.ambient, name);
		if (null != clip)
		{
			GameObject obj = Instantiate(audioSourcePlayerPrefab);
			obj.GetComponent<AudioSourcePlayer>().Initialize(AudioChannel.ambient, GetNextFreeMixer(AudioChannel.ambient), clip, true, fadeTime, -1f, null);
			audioSources.Add(obj.GetComponent<AudioSourcePlayer>());
			PlaySoundEffectLevelData();
			return;
		}
		AppUtilities.DiscardNoticeB("PlayAmbient() file not found:" + name);
	}



	/// <summary>
	/// Same empty-name versus named rule as KillSfx, applied to the ambient channel with
	/// DefaultScale as the default fade.
	/// </summary>
	public void KillAmbient(string name, float fadeTime = -1f)
	{
		if (fadeTime < 0)
		{
			// Set default value
			fadeTime = GameConfig2.DefaultScale;
		}

		if (name.Length == 0)
		{
			// Dont check for name only
			for (int i = 0; i < audioSources.Count; i++)
			{
				if (null != audioSources[i] && audioSources[i].GetSourceType() == AudioChannel.ambient && audioSources[i].GetSourceState() == PlayerState.playing)
				{
					audioSources[i].Kill(fadeTime, false);
				}
			}
		}
		else
		{
			// Check name
			for (int i = 0; i < audioSources.Count; i++)
			{
				if (null != audioSources[i] && audioSources[i].GetSourceName().Equals(name) && audioSources[i].GetSourceType() == AudioChannel.ambient && audioSources[i].GetSourceState() == PlayerState.playing)
				{
					audioSources[i].Kill(fadeTime, false);
					break;
				}
			}
		}
	}



	// Pauses all audios
	public void PauseAll()
	{
		// Only players in the playing state are paused; players already fading or stopped are left
		// as they are.
		for (int i = 0; i < audioSources.Count; i++)
		{
			if (null != audioSources[i] && audioSources[i].GetSourceState() == PlayerState.playing)
			{
				audioSources[i].Pause();
			}
		}
	}



	// Resumes all audios
	public void ResumeAll()
	{
		for (int i = 0; i < audioSources.Count; i++)
		{
			if (null != audioSources[i] && audioSources[i].GetSourceState() == PlayerState.playing)
			{
				audioSources[i].Resume();
			}
		}
	}



	/// <summary>
	/// Keeps the manager alive across scene loads, so tracked players and registered containers
	/// outlive the scene that created them.
	/// </summary>
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}


	/// <summary>
	/// Shared backing field for Instance and IsInitialized; OnDestroy clears it.
	/// </summary>
	protected static AudioManager _instance;

	public static AudioManager Instance
	{
		get
		{
			// Unity's bool conversion treats a destroyed manager as missing, so a stale reference
			// triggers a fresh scene search.
			if (!_instance)
			{
				_instance = FindObjectOfType(typeof(AudioManager)) as AudioManager;

				if (!_instance)
				{
					AppUtilities.DiscardNoticeJ("There needs to be one active AudioManager script on a GameObject in your scene.");
				}
			}

			return _instance;
		}
	}


	/// <summary>
	/// Sources searched after the keep-alive packs in GetAudioClip, filled through Register and
	/// UnregisterAudioContainer.
	/// </summary>
	private List<AudioContainer> containers = new List<AudioContainer>();
	/// <summary>
	/// Every player spawned by the Play methods; entries may go null or wasted until the next
	/// Update removes them.
	/// </summary>
	private List<AudioSourcePlayer> audioSources = new List<AudioSourcePlayer>();


	/// <summary>
	/// Called through the dispatcher when the music-ended event named above fires.
	/// </summary>
	public void OnMusicEnded()
	{
		ResumeAmbient();
	}


	/// <summary>
	/// Both branches pass true as the second argument, so a playing sfx of the same name is always
	/// faded out before the new one starts.
	/// </summary>
	public bool PlaySfx(string sfxName, bool looping = false)
	{
		if (!DisplayQualityManager.IsEnabledByDefaultA())
		{
			return false;
		}
		if (looping)
		{
			return PlaySfxLooped(sfxName, true); // Kill previous on loop
		}
		else
		{
			return PlaySfxNoLoop(sfxName, true); // Kill previous on loop
		}
	}
}
