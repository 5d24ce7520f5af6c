/*
 * Blinks a CanvasGroup by switching its alpha between 1 and 0 in a coroutine. Awake caches the
 * group and the start delay, and each enable resets alpha to 0 and starts BlinkRoutine. The
 * routine waits the start delay, blinks `signals` times, holds the light on for
 * lightTimelifeAtEnd, then restarts itself with no delay while the object stays active. OnDisable
 * stops whichever run is current.
 */
using System.Collections;
using UnityEngine;

[ExecuteInEditMode]
public class AnimationCanvasGroupAlphaSignalLight : MonoBehaviour
{
	public int signals = 3;

	public float timeOffsetAtStart = 2f;

	public float lightTimelifeAtEnd = 2f;

	public float timeUpdateInterval = 3f;

	private CanvasGroup canvasGroup;

	private float initialTimeOffset;

	private Coroutine blinkCoroutine;

	private IEnumerator BlinkRoutine()
	{
		int i = 0;
		// With the defaults, phaseSeconds = |3 - 2| / 3 ≈ 0.33 s for each on and each off, so three blinks
		// take about 2 s.
		float phaseSeconds = Mathf.Abs(timeUpdateInterval - lightTimelifeAtEnd) / (float)signals;
		yield return new WaitForSeconds(timeOffsetAtStart);
		while (i < signals)
		{
			canvasGroup.alpha = 1f;
			yield return new WaitForSeconds(phaseSeconds);
			canvasGroup.alpha = 0f;
			yield return new WaitForSeconds(phaseSeconds);
			i = i + 1;
		}
		i = 0;
		canvasGroup.alpha = 1f;
		yield return new WaitForSeconds(lightTimelifeAtEnd);
		if (gameObject.activeSelf)
		{
			// Only the first cycle after an enable waits; OnEnable restores the delay from
			// initialTimeOffset.
			timeOffsetAtStart = 0f;
			// The handle is replaced so that OnDisable stops this new run, not the finished one.
			blinkCoroutine = StartCoroutine(BlinkRoutine());
			yield break;
		}
	}

	private void Awake()
	{
		canvasGroup = gameObject.GetComponent<CanvasGroup>();
		// Kept because BlinkRoutine zeroes timeOffsetAtStart after the first cycle.
		initialTimeOffset = timeOffsetAtStart;
	}

	private void OnDisable()
	{
		if (blinkCoroutine != null)
		{
			StopCoroutine(blinkCoroutine);
		}
		blinkCoroutine = null;
	}

	private void OnEnable()
	{
		if (null != canvasGroup)
		{
			canvasGroup.alpha = 0f;
			timeOffsetAtStart = initialTimeOffset;
			blinkCoroutine = StartCoroutine(BlinkRoutine());
			return;
		}
		// With no CanvasGroup, no coroutine starts and the object never blinks.
		AppUtilities.DiscardNoticeJ("Forgot to attach a CanvasGroup script to game object before using AnimationCanvasGroupAlphaSignalLight?");
	}
}
