using System.Collections.Generic;
using UnityEngine;

// Emotion loops of the characters on screen: the player's loop (id "") and the NPC loops by id. Each call
// advances a loop by the frame time and returns the next emotion when its timing runs out, else
// EmotionType.count.
public static class EmotionLoopManager
{
	private class Loop
	{
		public EmotionLoopStep step;
		public int index = -1;
		public float timer;
	}

	private static Loop loopHolder;
	private static readonly Dictionary<string, Loop> loopDictionary = new Dictionary<string, Loop>();

	public static void ClearLoopHolder()
	{
		loopHolder = null;
	}

	public static void ClearLoopDictionary()
	{
		loopDictionary.Clear();
	}

	// A loop starts (again) for the character that the step names, or for the player when it names none.
	public static void RegisterEmotionLoop(EmotionLoopStep step)
	{
		if (string.IsNullOrEmpty(step.StepId)) loopHolder = new Loop { step = step };
		else loopDictionary[step.StepId] = new Loop { step = step };
	}

	public static void UnregisterEmotionLoop(string id)
	{
		if (string.IsNullOrEmpty(id)) loopHolder = null;
		else loopDictionary.Remove(id);
	}

	public static EmotionType AdvanceLoopOnPlayOnce(string id)
	{
		Loop loop = null;
		if (string.IsNullOrEmpty(id)) loop = loopHolder;
		else loopDictionary.TryGetValue(id, out loop);
		if (loop == null || loop.step == null || loop.step.Emotions.Count == 0) return EmotionType.count;
		loop.timer -= Time.deltaTime;
		if (loop.timer > 0f) return EmotionType.count;
		loop.index = (loop.index + 1) % loop.step.Emotions.Count;
		loop.timer = loop.index < loop.step.Timings.Count ? loop.step.Timings[loop.index] : 0f;
		return loop.step.Emotions[loop.index];
	}
}
