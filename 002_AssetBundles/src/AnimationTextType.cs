/*
 * Reveals the text of a TextMeshPro label bit by bit, one character or one space-separated word at
 * a time, paced by a CooldownTimer. Initialize takes the target text, splits it into words when
 * word mode is on, clears the label and rewinds charIndex. While the playback flag is set, Update
 * appends the next chunk each time the timer finishes. The many start and stop methods only set or
 * clear that flag, and the query methods combine it with whether units remain.
 */
using UnityEngine;
using System;
using TMPro;

public class AnimationTextType : MonoBehaviour
{
	public void Initialize(string newText = "")
	{
		// An empty argument replays the label's current text, so this relies on Awake having
		// already fetched textComponent.
		if (newText.Length > 0)
		{
			this.fullText = newText;
		}
		else
		{
			this.fullText = this.textComponent.text;
		}
		// charIndex counts entries of words in word mode and characters of fullText otherwise.
		if (this.wordAnimation)
		{
			this.words = this.SplitWords(this.fullText);
		}
		this.EnsureTimer();
		// The delay between chunks is inputTypeSpeed scaled by the global speed factor; for
		// example, 0.02 with a factor of 2 gives 0.04.
		this.typeTimer.ResetTimerTo(this.inputTypeSpeed * GameBalanceConfig.Instance.GetSpeedFactor2());
		this.charIndex = 0;
		this.currentText = "";
		this.textComponent.SetText(this.currentText, true);
	}

	private void OnEnable()
	{
		if (this.startOnEnable)
		{
			this.Initialize("");
			this.PlayAnimation();
		}
	}

	private void OnDisable()
	{
		// Disabling only stops playback and keeps progress, but re-enabling with startOnEnable
		// restarts from the beginning.
		this.isPlaying = false;
	}

	public void PlayAnimation()
	{
		this.isPlaying = true;
	}

	public void ActivatePlayback()
	{
		this.isPlaying = true;
	}

	public void ArmPlayback()
	{
		this.isPlaying = true;
	}

	public void BeginPlayback()
	{
		this.isPlaying = true;
	}

	public void HaltPlayback()
	{
		this.isPlaying = false;
	}

	public void CancelPlayback()
	{
		this.isPlaying = false;
	}

	public void PausePlayback()
	{
		this.isPlaying = false;
	}

	public void StopPlayback()
	{
		this.isPlaying = false;
	}

	private void Update()
	{
		if (!this.isPlaying)
		{
			return;
		}
		if (!this.HasMoreToShow())
		{
			return;
		}
		// The timer is re-armed before the chunk is taken, and its ratio then sets how many units
		// to append, always at least one.
		if (this.typeTimer != null && this.typeTimer.IsFinished())
		{
			this.typeTimer.ResetTimerTo(this.inputTypeSpeed * GameBalanceConfig.Instance.GetSpeedFactor2());
			string text = this.NextChunk((int)this.typeTimer.GetRatio() + 1);
			if (text.Length > 0)
			{
				this.currentText += text;
			}
			this.textComponent.SetText(this.currentText, true);
		}
	}

	private bool HasMoreToShow()
	{
		if (this.wordAnimation)
		{
			return this.charIndex < this.words.Length;
		}
		return this.charIndex < this.fullText.Length;
	}

	public bool AnimationComplete()
	{
		return this.isPlaying && !this.HasMoreToShow();
	}

	public bool IsPlayingWithUnits()
	{
		return this.isPlaying && this.HasMoreToShow();
	}

	public bool IsStoppedOrFinished()
	{
		return !this.isPlaying || !this.HasMoreToShow();
	}

	public bool IsIdle()
	{
		return !this.isPlaying || !this.HasMoreToShow();
	}

	public bool IsActivelyPlaying()
	{
		return this.isPlaying && !this.HasMoreToShow();
	}

	public bool IsIdleOrDone()
	{
		return !this.isPlaying || !this.HasMoreToShow();
	}

	public bool IsPausedOrComplete()
	{
		return !this.isPlaying || this.HasMoreToShow();
	}

	private string[] SplitWords(string source)
	{
		string[] array = null;
		char c = ' ';
		bool hasTags = false;
		// Rich-text tags are looked for only when the text contains both angle brackets.
		if (source.Contains("<") && source.Contains(">"))
		{
			hasTags = true;
			bool insideTag = false;
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			for (int i = 0; i < source.Length; i++)
			{
				if (source[i] == '<')
				{
					insideTag = true;
				}
				else if (source[i] == '>')
				{
					insideTag = false;
				}
				// Spaces inside a tag become a placeholder, so the split on spaces does not break
				// a tag such as <link id> across two words.
				if (insideTag && source[i] == ' ')
				{
					stringBuilder.Append("≡");
				}
				else
				{
					stringBuilder.Append(source[i]);
				}
			}
			array = stringBuilder.ToString().Split(c, StringSplitOptions.None);
		}
		else
		{
			array = source.Split(c, StringSplitOptions.None);
		}
		// Each piece gets its space back, so "a b" becomes "a " and "b " and the last word also
		// ends in a space. Placeholders are then turned back into real spaces.
		for (int j = 0; j < array.Length; j++)
		{
			array[j] += " ";
			if (hasTags && array[j].Contains("≡"))
			{
				array[j] = array[j].Replace("≡", " ");
			}
		}
		if (array == null || array.Length == 0)
		{
			array = new string[1];
			array[0] = " ";
		}
		return array;
	}

	private string NextChunk(int count)
	{
		// A count of 0 is treated as 1. The loop stops at the end of the source, so it may return
		// fewer units than asked for, or "" once finished.
		if (count == 0)
		{
			count = 1;
		}
		string text = "";
		if (this.wordAnimation)
		{
			if (this.charIndex == this.words.Length)
			{
				return text;
			}
			for (int i = 0; i < count; i++)
			{
				if (this.charIndex == this.words.Length)
				{
					break;
				}
				text += this.words[this.charIndex];
				this.charIndex++;
			}
		}
		else
		{
			if (this.charIndex == this.fullText.Length)
			{
				return text;
			}
			for (int j = 0; j < count; j++)
			{
				if (this.charIndex == this.fullText.Length)
				{
					break;
				}
				text += this.fullText[this.charIndex].ToString();
				this.charIndex++;
			}
		}
		return text;
	}

	private void Awake()
	{
		this.EnsureTimer();
		this.textComponent = base.GetComponent<TextMeshProUGUI>();
	}

	private void OnDestroy()
	{
		// The timer is released and cleared here; EnsureTimer would create a new one if Initialize
		// ran later.
		CooldownTimer.ReleaseTimer(this.typeTimer);
		this.typeTimer = null;
	}

	private void EnsureTimer()
	{
		if (this.typeTimer == null)
		{
			this.typeTimer = CooldownTimer.CreateTracked(true);
		}
	}

	public float inputTypeSpeed = 0.02f;

	public bool startOnEnable = true;

	public bool wordAnimation = true;

	private TextMeshProUGUI textComponent;

	private CooldownTimer typeTimer;

	private int charIndex;

	private string fullText;

	private string[] words;

	private string currentText = "";

	private bool isPlaying;
}
