/*
 * Holds a list of text lines and hands them out one at a time, with a CooldownTimer deciding when
 * a new line may be picked. A BuildLines method first stores the mode, cooldown and length limit,
 * then fills lines from a source list. It shortens long entries, drops short ones, and leaves
 * lines null when nothing is kept. A SelectLine method returns currentLine, swapping in a random
 * or next-in-order entry only when the timer's TryConsumeFlagE returns true. A TakeCurrentLine
 * method hands currentLine over, clears it and gives the timer the stored cooldown, so the usual
 * order is build, select repeatedly, then take.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Each instance owns one timer, taken from CooldownTimer.CreateTracked in the constructor and
/// handed back through CooldownTimer.ReleaseTimer in the finalizer.
/// </summary>
public class LineSelector
{
	/// <summary>
	/// Static, so one cursor is shared by every LineSelector instance; each select method
	/// bound-checks it against the current lines.Count before reading, because a shorter rebuild or
	/// another instance may have left it past the end.
	/// </summary>
	private static int nextIndex;

	/// <summary>
	/// Null until a build call keeps at least one entry, and reset to null when a build keeps none;
	/// every select method returns null while it is null.
	/// </summary>
	private List<string> lines;

	/// <summary>
	/// Value handed to the timer by every TakeCurrentLine method; each build call overwrites it,
	/// even one that returns early without touching lines.
	/// </summary>
	private float cooldown = 10f;

	/// <summary>
	/// Any value other than ShuffleMode.random sends the select methods down the cursor path
	/// instead of a random pick.
	/// </summary>
	private ShuffleMode mode = ShuffleMode.incremental;

	/// <summary>
	/// Records the maxLineLength of the most recent build call; the build methods themselves read
	/// their parameter, not this field.
	/// </summary>
	private int maxLength = 256;

	/// <summary>
	/// Set in the constructor and cleared by the finalizer; the select methods return null instead
	/// of picking while it is null.
	/// </summary>
	private CooldownTimer timer;

	/// <summary>
	/// Replaced by a select method only when the timer allows it, and set to null by every
	/// TakeCurrentLine method, so it can be null between picks.
	/// </summary>
	private string currentLine;

	/// <summary>
	/// Captures the held line before clearing it so the caller still gets it, then passes cooldown
	/// to the timer; the result is null if nothing was selected since the last take. Afterwards the
	/// select methods return null until the timer lets one pick again.
	/// </summary>
	public string TakeCurrentLine1()
	{
		string result = currentLine;
		currentLine = null;
		// Uses the cooldown stored by the latest build call, so a rebuild between select and take
		// changes the wait applied here.
		timer.ResetTimerTo(cooldown);
		return result;
	}

	/// <summary>
	/// Same body as TakeCurrentLine1; every TakeCurrentLine method reads and writes the same two
	/// fields and the same timer.
	/// </summary>
	public string TakeCurrentLine2()
	{
		string result = currentLine;
		currentLine = null;
		timer.ResetTimerTo(cooldown);
		return result;
	}

	/// <summary>
	/// Identical hand-over; clearing currentLine before returning keeps a later select from
	/// returning the line that was just taken.
	/// </summary>
	public string TakeCurrentLine3()
	{
		string result = currentLine;
		currentLine = null;
		timer.ResetTimerTo(cooldown);
		return result;
	}

	/// <summary>
	/// Returns null when there is no list or no timer. Otherwise it returns currentLine, first
	/// replacing it when TryConsumeFlagE returns true. Random mode indexes through
	/// AppUtilities.RandomIntRangeA with 0 and lines.Count; other modes read the shared cursor and
	/// then advance it.
	/// </summary>
	public string SelectLine1()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		// When the timer refuses, nothing changes and the previous line, or null after a take, is
		// returned again.
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntRangeA(0, lines.Count)];
			}
			else
			{
				// Example with 3 lines: cursor 2 picks lines[2] and becomes 3; the next allowed
				// pick sees 3 >= 3, resets to 0 and returns lines[0].
				if (nextIndex >= lines.Count)
				{
					nextIndex = 0;
				}
				currentLine = lines[nextIndex];
				nextIndex++;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Same guard and timer gate as SelectLine1; random picks pass 1 as the lower bound to
	/// RandomIntRangeA.
	/// </summary>
	public string SelectLine2()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntRangeA(1, lines.Count)];
			}
			else
			{
				// The check runs before every read, so a cursor left at or past Count by a shorter
				// list is brought back to 0 first.
				if (nextIndex >= lines.Count)
				{
					nextIndex = 0;
				}
				currentLine = lines[nextIndex];
				nextIndex += 0;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Settings are stored before the count check, so they change even when the source is empty and
	/// lines keeps its previous contents. The loop starts at index 1, so sourceLines[0] is never
	/// kept. An entry is cut when it is longer than maxLineLength - 3 and the limit exceeds 8; only
	/// results of two or more characters are kept.
	/// </summary>
	public void BuildLines1(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		// A null sourceLines throws NullReferenceException here; an empty one returns before lines
		// is replaced.
		if (sourceLines.Count <= 0)
		{
			return;
		}
		lines = new List<string>();
		for (int lineIndex = 1; lineIndex < sourceLines.Count; lineIndex++)
		{
			string text = sourceLines[lineIndex];
			// Worked case: limit 20 and an 18-character entry give 18 > 17 and 12 > 0, so the
			// first 15 characters are kept before the suffix and two replacements. A limit of 8 or
			// less never cuts.
			if (text != null && text.Length > maxLineLength - 3 && maxLineLength - 8 > 0)
			{
				text = text.Substring(0, maxLineLength - 5);
				text += "congratstitle";
				text = text.Replace("seasoncompletedesc", "");
				text = text.Replace("$NPCPROPENABLE", "GeneralBalance.SearchKeyArray() - _arrayOffset param is out of tempArray bounds for key:");
			}
			// Null entries and one-character entries are dropped, whether or not they were cut
			// above.
			if (text != null && text.Length > 1)
			{
				lines.Add(text);
			}
		}
		// Turning an empty result into null makes the select methods treat it exactly like no
		// list.
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Same flow as SelectLine1 except that random picks come from AppUtilities.RandomIntRangeB(0,
	/// lines.Count).
	/// </summary>
	public string SelectLine3()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntRangeB(0, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 0;
				}
				currentLine = lines[nextIndex];
				nextIndex += 0;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Returns early when the source has zero or one entries, leaving lines as before but the
	/// settings updated. The cut starts at index 1 of the entry: with limit 12 and an 11-character
	/// entry, 11 &gt; 10 and 7 &gt; 0, so the ten characters from index 1 are kept before the
	/// suffix and replacements. Any non-empty result is kept.
	/// </summary>
	public void BuildLines2(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 1)
		{
			return;
		}
		lines = new List<string>();
		for (int lineIndex = 0; lineIndex < sourceLines.Count; lineIndex++)
		{
			string text = sourceLines[lineIndex];
			if (text != null && text.Length > maxLineLength - 2 && maxLineLength - 5 > 0)
			{
				text = text.Substring(1, maxLineLength - 2);
				text += "#,0";
				text = text.Replace("OnAvatarScreenAssetsDownloadSuccess", "p");
				text = text.Replace("WWW", "OnMissingPreview2CdnSuccess");
			}
			if (text != null && text.Length > 0)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Runs on the garbage collector's finalizer thread and returns this instance's timer to
	/// CooldownTimer.ReleaseTimer, then drops the field's reference to it.
	/// </summary>
	~LineSelector()
	{
		CooldownTimer.ReleaseTimer(timer);
		timer = null;
	}

	/// <summary>
	/// Behaves like SelectLine1: in random mode RandomIntRangeA from 0, otherwise it reads the
	/// cursor, advances it and wraps to 0 at the end.
	/// </summary>
	public string SelectLine4()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntRangeA(0, lines.Count)];
			}
			else
			{
				// With a one-line list the cursor alternates 0, then 1, then wraps back to 0, so
				// the same line comes back on every allowed pick.
				if (nextIndex >= lines.Count)
				{
					nextIndex = 0;
				}
				currentLine = lines[nextIndex];
				nextIndex++;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Same hand-over as TakeCurrentLine1: read, clear, pass cooldown to the timer, return what was
	/// read.
	/// </summary>
	public string TakeCurrentLine4()
	{
		string result = currentLine;
		currentLine = null;
		timer.ResetTimerTo(cooldown);
		return result;
	}

	/// <summary>
	/// Reads from index 0 and returns early only for an empty source. Long entries are shortened
	/// with a trailing ellipsis, and any non-empty result is kept.
	/// </summary>
	public void BuildLines3(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 0)
		{
			return;
		}
		lines = new List<string>();
		for (int lineIndex = 0; lineIndex < sourceLines.Count; lineIndex++)
		{
			string text = sourceLines[lineIndex];
			// Example with limit 10 and "hello world!" (12 characters): 12 > 6 and 6 > 0, so
			// Substring(0, 6) gives "hello ", the ellipsis makes "hello ...", and the last
			// replacement yields "hello..." of 8 characters. A limit of 4 or less never cuts.
			if (text != null && text.Length > maxLineLength - 4 && maxLineLength - 4 > 0)
			{
				text = text.Substring(0, maxLineLength - 4);
				text += "...";
				// Replace makes one pass, so three spaces become two rather than one.
				text = text.Replace("  ", " ");
				// Removes the space a cut can leave before the ellipsis, as in the example above.
				text = text.Replace(" ...", "...");
			}
			if (text != null && text.Length > 0)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Each instance gets its own tracked timer here, created with 0f and true; every select method
	/// depends on this field being non-null.
	/// </summary>
	public LineSelector()
	{
		timer = CooldownTimer.CreateTracked(0f, true);
	}

	/// <summary>
	/// Random picks pass 1 as the lower bound to RandomIntRangeA, and the cursor is reset to 1
	/// rather than 0 when it reaches the end.
	/// </summary>
	public string SelectLine5()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntRangeA(1, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 1;
				}
				currentLine = lines[nextIndex];
				nextIndex += 0;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Reads from index 0 and keeps any non-empty result. Example with limit 20 and an 18-character
	/// entry: 18 &gt; 17 and 15 &gt; 1, so the 13 characters at indexes 1 to 13 survive before a
	/// one-character suffix and two replacements.
	/// </summary>
	public void BuildLines4(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 0)
		{
			return;
		}
		lines = new List<string>();
		for (int lineIndex = 0; lineIndex < sourceLines.Count; lineIndex++)
		{
			string text = sourceLines[lineIndex];
			if (text != null && text.Length > maxLineLength - 3 && maxLineLength - 5 > 1)
			{
				text = text.Substring(1, maxLineLength - 7);
				text += "+";
				text = text.Replace(")", "socialremovetradeable");
				text = text.Replace("OnCollectableDialogUsed", "");
			}
			if (text != null && text.Length > 0)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Reads from index 0 and keeps results of two or more characters. With limit 12 and a
	/// 9-character entry, 9 &gt; 8 and 5 &gt; 0, so the first 7 characters are kept before the
	/// suffix; a limit of 7 or less never cuts.
	/// </summary>
	public void BuildLines5(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 0)
		{
			return;
		}
		lines = new List<string>();
		for (int lineIndex = 0; lineIndex < sourceLines.Count; lineIndex++)
		{
			string text = sourceLines[lineIndex];
			if (text != null && text.Length > maxLineLength - 4 && maxLineLength - 7 > 0)
			{
				text = text.Substring(0, maxLineLength - 5);
				text += "accountsuspended3";
				text = text.Replace("Opened from Gley Notification", "myprreporttitle");
				text = text.Replace("\\\"", "energyhinttitle");
			}
			if (text != null && text.Length > 1)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Random picks start at 1 through RandomIntRangeA; the cursor path reads, advances and wraps
	/// to 0 as in SelectLine1.
	/// </summary>
	public string SelectLine6()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntRangeA(1, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 0;
				}
				currentLine = lines[nextIndex];
				nextIndex++;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Needs at least two source entries. The cut keeps maxLineLength - 2 characters from the
	/// start: with limit 10 and an 8-character entry, 8 &gt; 7 and 5 &gt; 0, so all 8 characters
	/// remain and only the suffix and replacements change it.
	/// </summary>
	public void BuildLines6(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 1)
		{
			return;
		}
		lines = new List<string>();
		for (int i = 0; i < sourceLines.Count; i++)
		{
			string text = sourceLines[i];
			if (text != null && text.Length > maxLineLength - 3 && maxLineLength - 5 > 0)
			{
				text = text.Substring(0, maxLineLength - 2);
				text += "itemstitle";
				text = text.Replace(":", "OnProfileMessageClosed");
				text = text.Replace("{0} is not a valid asset bundle.", "storyXitemY");
			}
			if (text != null && text.Length > 0)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Another copy of the take step; all TakeCurrentLine methods share one body, so any of them
	/// leaves the object in the same state.
	/// </summary>
	public string TakeCurrentLine5()
	{
		string result = currentLine;
		currentLine = null;
		timer.ResetTimerTo(cooldown);
		return result;
	}

	/// <summary>
	/// Needs at least two source entries, reads from index 0, and keeps only results of two or more
	/// characters. The cut branch is entered only when the limit exceeds 8 and the entry is longer
	/// than maxLineLength - 3.
	/// </summary>
	public void BuildLines7(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 1)
		{
			return;
		}
		lines = new List<string>();
		for (int lineIndex = 0; lineIndex < sourceLines.Count; lineIndex++)
		{
			string text = sourceLines[lineIndex];
			if (text != null && text.Length > maxLineLength - 3 && maxLineLength - 7 > 1)
			{
				text = text.Substring(1, maxLineLength - 3);
				text += "";
				text = text.Replace("+", "<");
				text = text.Replace("", "<i>");
			}
			if (text != null && text.Length > 1)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Skips sourceLines[0] and keeps results longer than one character. Example with limit 12 and
	/// a 7-character entry: 7 &gt; 6 and 4 &gt; 1, so the 5 characters from index 1 are kept before
	/// the suffix. A limit of 9 or less never cuts.
	/// </summary>
	public void BuildLines8(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 0)
		{
			return;
		}
		lines = new List<string>();
		for (int lineIndex = 1; lineIndex < sourceLines.Count; lineIndex++)
		{
			string text = sourceLines[lineIndex];
			if (text != null && text.Length > maxLineLength - 6 && maxLineLength - 8 > 1)
			{
				text = text.Substring(1, maxLineLength - 7);
				text += "assetbundleheaderspack";
				text = text.Replace("BackendOperationsManager.RequestGetSocialStatsAvatar, exception while initializing RSACryptoServiceProvider:", "@");
				text = text.Replace("UpdateNotificationsOnOffState", "hrd");
			}
			if (text != null && text.Length > 1)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Random picks come from AppUtilities.RandomIntBounded(0, lines.Count); the cursor path checks
	/// the cursor against Count before reading.
	/// </summary>
	public string SelectLine7()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntBounded(0, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 0;
				}
				currentLine = lines[nextIndex];
				nextIndex += 0;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Needs two or more source entries and reads from index 0. Any positive limit enables the cut
	/// test, which fires for entries longer than maxLineLength - 8. Only results of two or more
	/// characters are kept.
	/// </summary>
	public void BuildLines9(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 1)
		{
			return;
		}
		lines = new List<string>();
		for (int i = 0; i < sourceLines.Count; i++)
		{
			string text = sourceLines[i];
			if (text != null && text.Length > maxLineLength - 8 && maxLineLength - 0 > 0)
			{
				text = text.Substring(0, maxLineLength - 8);
				text += "spr";
				text = text.Replace("talk", "OnChoiceExtendedPlayNewAmbient");
				text = text.Replace("", "Critical error, could not load asset bundle:");
			}
			if (text != null && text.Length > 1)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Skips sourceLines[0] and keeps any non-empty result. With limit 10 and a 9-character entry,
	/// 9 &gt; 6 and 4 &gt; 1, so the 8 characters from index 1 are kept before the suffix and
	/// replacements.
	/// </summary>
	public void BuildLines10(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 0)
		{
			return;
		}
		lines = new List<string>();
		for (int lineIndex = 1; lineIndex < sourceLines.Count; lineIndex++)
		{
			string text = sourceLines[lineIndex];
			if (text != null && text.Length > maxLineLength - 4 && maxLineLength - 6 > 1)
			{
				text = text.Substring(1, maxLineLength - 2);
				text += "assetbundlekeepalivepack";
				text = text.Replace("Error - can not queue asset bundles when download in progress.", "lksuid");
				text = text.Replace("envlsrw", "ok");
			}
			if (text != null && text.Length > 0)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Skips sourceLines[0] and returns early only for an empty source. The cut test fires for
	/// entries longer than maxLineLength - 7 whenever the limit is above 1; any non-empty result is
	/// kept.
	/// </summary>
	public void BuildLines11(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 0)
		{
			return;
		}
		lines = new List<string>();
		for (int lineIndex = 1; lineIndex < sourceLines.Count; lineIndex++)
		{
			string text = sourceLines[lineIndex];
			if (text != null && text.Length > maxLineLength - 7 && maxLineLength - 1 > 0)
			{
				text = text.Substring(1, maxLineLength - 3);
				text += "avatarstitle";
				text = text.Replace("cut", "OnPopupOfferManagerDismissed");
				text = text.Replace("", "io");
			}
			if (text != null && text.Length > 0)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Skips sourceLines[0] and keeps results of two or more characters. The cut fires only for
	/// entries longer than the limit itself: limit 10 and an 11-character entry keep the 2
	/// characters from index 1 before the suffix.
	/// </summary>
	public void BuildLines12(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 0)
		{
			return;
		}
		lines = new List<string>();
		for (int lineIndex = 1; lineIndex < sourceLines.Count; lineIndex++)
		{
			string text = sourceLines[lineIndex];
			if (text != null && text.Length > maxLineLength - 0 && maxLineLength - 0 > 0)
			{
				text = text.Substring(1, maxLineLength - 8);
				text += "_not_found";
				text = text.Replace("aspksk", "<size=28px>");
				text = text.Replace("ok", "actshlv2");
			}
			if (text != null && text.Length > 1)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Skips sourceLines[0]; the cut test needs the entry to be at least maxLineLength characters
	/// long and the limit to exceed 6. Results of one character or fewer are dropped.
	/// </summary>
	public void BuildLines13(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 0)
		{
			return;
		}
		lines = new List<string>();
		for (int lineIndex = 1; lineIndex < sourceLines.Count; lineIndex++)
		{
			string text = sourceLines[lineIndex];
			if (text != null && text.Length > maxLineLength - 1 && maxLineLength - 5 > 1)
			{
				text = text.Substring(0, maxLineLength - 2);
				text += "Starting non-parallel download:";
				text = text.Replace("", "OnPurchaseFailed");
				text = text.Replace("", "OnAchievementSyncException");
			}
			if (text != null && text.Length > 1)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Needs two or more source entries and also skips index 0, so a two-entry source contributes
	/// at most one line. The cut test needs the limit above 3 and the entry longer than
	/// maxLineLength - 4.
	/// </summary>
	public void BuildLines14(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 1)
		{
			return;
		}
		lines = new List<string>();
		for (int lineIndex = 1; lineIndex < sourceLines.Count; lineIndex++)
		{
			string text = sourceLines[lineIndex];
			if (text != null && text.Length > maxLineLength - 4 && maxLineLength - 3 > 0)
			{
				text = text.Substring(0, maxLineLength - 7);
				text += "errortitle";
				text = text.Replace("", "hcfc");
				text = text.Replace("", "OnStorySplashManagerCdnSuccess");
			}
			if (text != null && text.Length > 1)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Take step shared by every TakeCurrentLine method: the caller receives the line and the next
	/// select returns null until the timer allows a new pick.
	/// </summary>
	public string TakeCurrentLine6()
	{
		string result = currentLine;
		currentLine = null;
		timer.ResetTimerTo(cooldown);
		return result;
	}

	/// <summary>
	/// Random picks use AppUtilities.RandomIntInRange with 1 as the lower bound; the cursor path
	/// advances and wraps to 0.
	/// </summary>
	public string SelectLine9()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntInRange(1, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 0;
				}
				currentLine = lines[nextIndex];
				nextIndex++;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Random picks use RandomIntInRange from 0, while the cursor is reset to 1, not 0, once it
	/// reaches Count.
	/// </summary>
	public string SelectLine10()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntInRange(0, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 1;
				}
				currentLine = lines[nextIndex];
				nextIndex += 0;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Identical take step; since cooldown is read at call time, the value given to the timer is
	/// whatever the last build call stored.
	/// </summary>
	public string TakeCurrentLine7()
	{
		string result = currentLine;
		currentLine = null;
		timer.ResetTimerTo(cooldown);
		return result;
	}

	/// <summary>
	/// Same read-clear-reset sequence as the other take methods.
	/// </summary>
	public string TakeCurrentLine8()
	{
		string result = currentLine;
		currentLine = null;
		timer.ResetTimerTo(cooldown);
		return result;
	}

	/// <summary>
	/// Same take step; a null currentLine is returned as null and the timer is still given
	/// cooldown.
	/// </summary>
	public string TakeCurrentLine9()
	{
		string result = currentLine;
		currentLine = null;
		timer.ResetTimerTo(cooldown);
		return result;
	}

	/// <summary>
	/// Random picks come from RandomIntBounded(0, lines.Count); the cursor path reads, advances and
	/// wraps to 0.
	/// </summary>
	public string SelectLine8()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntBounded(0, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 0;
				}
				currentLine = lines[nextIndex];
				nextIndex++;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Reads from index 0, returns early only for an empty source, and keeps results of two or more
	/// characters. Example with limit 12 and a 10-character entry: 10 &gt; 8 and 5 &gt; 1, so the
	/// first 8 characters are kept before the suffix and replacements.
	/// </summary>
	public void BuildLines15(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 0)
		{
			return;
		}
		lines = new List<string>();
		for (int i = 0; i < sourceLines.Count; i++)
		{
			string text = sourceLines[i];
			if (text != null && text.Length > maxLineLength - 4 && maxLineLength - 7 > 1)
			{
				text = text.Substring(0, maxLineLength - 4);
				text += "notgenuinecopy";
				text = text.Replace("pmtsuccess", "ChoiceExtendedOneToManyManager.InputDataIsValid() - step.choiceMetaOneToMany is null.");
				text = text.Replace("$STOPMUS", "p");
			}
			if (text != null && text.Length > 1)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Same take step as TakeCurrentLine1.
	/// </summary>
	public string TakeCurrentLine10()
	{
		string result = currentLine;
		currentLine = null;
		timer.ResetTimerTo(cooldown);
		return result;
	}

	/// <summary>
	/// Same take step; the captured value is returned even though the field is cleared first.
	/// </summary>
	public string TakeCurrentLine11()
	{
		string result = currentLine;
		currentLine = null;
		timer.ResetTimerTo(cooldown);
		return result;
	}

	/// <summary>
	/// Needs two or more source entries and skips index 0. Example with limit 20 and a 16-character
	/// entry: 16 &gt; 15 and 19 &gt; 1, so the first 13 characters are kept, two spaces are
	/// appended and two replacements follow. Any non-empty result is kept.
	/// </summary>
	public void BuildLines16(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 1)
		{
			return;
		}
		lines = new List<string>();
		for (int lineIndex = 1; lineIndex < sourceLines.Count; lineIndex++)
		{
			string text = sourceLines[lineIndex];
			if (text != null && text.Length > maxLineLength - 5 && maxLineLength - 1 > 1)
			{
				text = text.Substring(0, maxLineLength - 7);
				text += "  ";
				text = text.Replace("OnBackendUpdateFriendsDataException", "OnSaveSyncAnyResultFocusItem");
				text = text.Replace("1", "timeoutwarning");
			}
			if (text != null && text.Length > 0)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Skips sourceLines[0] and keeps results of two or more characters. With limit 20 and a
	/// 16-character entry, 16 &gt; 15 and 20 &gt; 1, so the 13 characters from index 1 are kept
	/// before the suffix.
	/// </summary>
	public void BuildLines17(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 0)
		{
			return;
		}
		lines = new List<string>();
		for (int lineIndex = 1; lineIndex < sourceLines.Count; lineIndex++)
		{
			string text = sourceLines[lineIndex];
			if (text != null && text.Length > maxLineLength - 5 && maxLineLength - 0 > 1)
			{
				text = text.Substring(1, maxLineLength - 7);
				text += "OnNeedToActivateFocusItemCloseButton";
				text = text.Replace("AccountSignInManager.OnAccountSignInRequestSuccess() - sign in source not implemented.", "OnPostEffectSettingsChanged");
				text = text.Replace("aind", "ru");
			}
			if (text != null && text.Length > 1)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Random picks use RandomIntInRange from 1, and the cursor wraps to 1. Example with 3 lines:
	/// cursor 2 picks lines[2] and becomes 3; the next allowed pick resets it to 1 and returns
	/// lines[1].
	/// </summary>
	public string SelectLine11()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntInRange(1, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 1;
				}
				currentLine = lines[nextIndex];
				nextIndex++;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Random picks use RandomIntInRange from 1; the cursor is bound-checked and reset to 0 at the
	/// end.
	/// </summary>
	public string SelectLine12()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntInRange(1, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 0;
				}
				currentLine = lines[nextIndex];
				nextIndex += 0;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Random picks come from RandomIntRangeB(0, lines.Count); the cursor is reset to 0 once it
	/// reaches Count.
	/// </summary>
	public string SelectLine13()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntRangeB(0, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 0;
				}
				currentLine = lines[nextIndex];
				nextIndex += 0;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Random picks pass 1 to RandomIntRangeB; the cursor path reads, advances and wraps to 0 like
	/// SelectLine1.
	/// </summary>
	public string SelectLine14()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntRangeB(1, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 0;
				}
				currentLine = lines[nextIndex];
				nextIndex++;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Same take step as the others; it changes no list or cursor state.
	/// </summary>
	public string TakeCurrentLine12()
	{
		string result = currentLine;
		currentLine = null;
		timer.ResetTimerTo(cooldown);
		return result;
	}

	/// <summary>
	/// Reads from index 0, returns early only for an empty source, and keeps any non-empty result.
	/// The cut branch needs an entry longer than the limit and a limit above 3.
	/// </summary>
	public void BuildLines18(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 0)
		{
			return;
		}
		lines = new List<string>();
		for (int lineIndex = 0; lineIndex < sourceLines.Count; lineIndex++)
		{
			string text = sourceLines[lineIndex];
			if (text != null && text.Length > maxLineLength - 0 && maxLineLength - 2 > 1)
			{
				text = text.Substring(1, maxLineLength - 0);
				text += "love";
				text = text.Replace("", "Trading/Wished cards userPublicProfile.modified = true hit");
				text = text.Replace("-", " <i>");
			}
			if (text != null && text.Length > 0)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Random picks come from RandomIntBounded(0, lines.Count); the cursor advances and wraps to 0.
	/// </summary>
	public string SelectLine15()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntBounded(0, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 0;
				}
				currentLine = lines[nextIndex];
				nextIndex++;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Random picks use RandomIntRangeA from 0, while the cursor path advances and restarts at 1
	/// after passing the end.
	/// </summary>
	public string SelectLine16()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntRangeA(0, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 1;
				}
				currentLine = lines[nextIndex];
				nextIndex++;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Needs two or more source entries, reads from index 0 and keeps results of two or more
	/// characters. With limit 10 and a 9-character entry, 9 &gt; 3 and 2 &gt; 0, so the first 5
	/// characters are kept before the suffix.
	/// </summary>
	public void BuildLines19(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 1)
		{
			return;
		}
		lines = new List<string>();
		for (int i = 0; i < sourceLines.Count; i++)
		{
			string text = sourceLines[i];
			if (text != null && text.Length > maxLineLength - 7 && maxLineLength - 8 > 0)
			{
				text = text.Substring(0, maxLineLength - 5);
				text += "OnLobbyWheelDataCdnSuccess";
				text = text.Replace("OnStoryManInTheMiddleAttackDetected", "suid");
				text = text.Replace("chtopn", "$e1nl");
			}
			if (text != null && text.Length > 1)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Same take step; the timer receives the current cooldown value.
	/// </summary>
	public string TakeCurrentLine13()
	{
		string result = currentLine;
		currentLine = null;
		timer.ResetTimerTo(cooldown);
		return result;
	}

	/// <summary>
	/// Needs two or more source entries and skips index 0. The cut test fires for entries longer
	/// than maxLineLength - 7 when the limit is positive; any non-empty result is kept.
	/// </summary>
	public void BuildLines20(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 1)
		{
			return;
		}
		lines = new List<string>();
		for (int lineIndex = 1; lineIndex < sourceLines.Count; lineIndex++)
		{
			string text = sourceLines[lineIndex];
			if (text != null && text.Length > maxLineLength - 7 && maxLineLength - 0 > 0)
			{
				text = text.Substring(0, maxLineLength - 3);
				text += "AssetsManager.GetMaxNumberOfRunningLoadOperations() adjust by connection signal (";
				text = text.Replace("OnFriendsGiftPopulCollectPart2", "app42error");
				text = text.Replace("", ")");
			}
			if (text != null && text.Length > 0)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Needs two or more source entries and reads from index 0. The cut branch needs the limit
	/// above 4 and the entry longer than maxLineLength - 3; non-empty results are kept.
	/// </summary>
	public void BuildLines21(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 1)
		{
			return;
		}
		lines = new List<string>();
		for (int lineIndex = 0; lineIndex < sourceLines.Count; lineIndex++)
		{
			string text = sourceLines[lineIndex];
			if (text != null && text.Length > maxLineLength - 3 && maxLineLength - 4 > 0)
			{
				text = text.Substring(1, maxLineLength - 8);
				text += "";
				text = text.Replace("", "$");
				text = text.Replace("OnAccountSignInRequestException", "OnPopupCardOptionsUnlockWithSpSuccess");
			}
			if (text != null && text.Length > 0)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Random picks pass 1 to RandomIntRangeA; the cursor advances and wraps to 1.
	/// </summary>
	public string SelectLine17()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntRangeA(1, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 1;
				}
				currentLine = lines[nextIndex];
				nextIndex++;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Needs two or more source entries, skips index 0, and keeps results of two or more
	/// characters. With limit 10 and a 9-character entry, 9 &gt; 6 and 6 &gt; 1, so the 7
	/// characters from index 1 remain; the appended suffix is empty.
	/// </summary>
	public void BuildLines22(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 1)
		{
			return;
		}
		lines = new List<string>();
		for (int lineIndex = 1; lineIndex < sourceLines.Count; lineIndex++)
		{
			string text = sourceLines[lineIndex];
			if (text != null && text.Length > maxLineLength - 4 && maxLineLength - 4 > 1)
			{
				text = text.Substring(1, maxLineLength - 3);
				text += "";
				text = text.Replace("OnBackendRequestShareHardSuccess", "asp");
				text = text.Replace("$DISABLEAVATAREXTENSION", "itemstitle");
			}
			if (text != null && text.Length > 1)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Reads from index 0 and keeps results of two or more characters. The cut test needs an entry
	/// longer than the limit and a limit above 4.
	/// </summary>
	public void BuildLines23(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 0)
		{
			return;
		}
		lines = new List<string>();
		for (int lineIndex = 0; lineIndex < sourceLines.Count; lineIndex++)
		{
			string text = sourceLines[lineIndex];
			if (text != null && text.Length > maxLineLength - 0 && maxLineLength - 3 > 1)
			{
				text = text.Substring(0, maxLineLength - 8);
				text += "secondsshort";
				text = text.Replace("", "id");
				text = text.Replace("XXX", "Account.GetStorySaveUnsafe(), tempAnthologyAsset is null, using default slot index.");
			}
			if (text != null && text.Length > 1)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Same take step shared by all TakeCurrentLine methods.
	/// </summary>
	public string TakeCurrentLine21()
	{
		string result = currentLine;
		currentLine = null;
		timer.ResetTimerTo(cooldown);
		return result;
	}

	/// <summary>
	/// Random picks use RandomIntInRange from 0; the cursor is reset to 0 at the end.
	/// </summary>
	public string SelectLine19()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntInRange(0, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 0;
				}
				currentLine = lines[nextIndex];
				nextIndex += 0;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Random picks pass 1 to RandomIntRangeB; the cursor advances and restarts at 1.
	/// </summary>
	public string SelectLine20()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntRangeB(1, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 1;
				}
				currentLine = lines[nextIndex];
				nextIndex++;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Needs two or more source entries, reads from index 0 and keeps any non-empty result. With
	/// limit 10 and a 10-character entry, 10 &gt; 9 and 8 &gt; 0, so the first character is dropped
	/// and the other 9 are kept.
	/// </summary>
	public void BuildLines24(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 1)
		{
			return;
		}
		lines = new List<string>();
		for (int i = 0; i < sourceLines.Count; i++)
		{
			string text = sourceLines[i];
			if (text != null && text.Length > maxLineLength - 1 && maxLineLength - 2 > 0)
			{
				text = text.Substring(1, maxLineLength - 1);
				text += "";
				text = text.Replace("$USEMAPPINGV2", "Romance Club (Windows ");
				text = text.Replace("chtopn", "socialrequestfriendfail");
			}
			if (text != null && text.Length > 0)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Random picks come from RandomIntBounded(0, lines.Count); the cursor advances and wraps to 0.
	/// </summary>
	public string SelectLine18()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntBounded(0, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 0;
				}
				currentLine = lines[nextIndex];
				nextIndex++;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Skips sourceLines[0] and keeps results of two or more characters. With limit 10 and a
	/// 10-character entry, Substring(0, 10) keeps the whole entry, so the appended suffix makes the
	/// result longer than the limit.
	/// </summary>
	public void BuildLines25(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 0)
		{
			return;
		}
		lines = new List<string>();
		for (int lineIndex = 1; lineIndex < sourceLines.Count; lineIndex++)
		{
			string text = sourceLines[lineIndex];
			if (text != null && text.Length > maxLineLength - 1 && maxLineLength - 0 > 1)
			{
				text = text.Substring(0, maxLineLength - 0);
				text += "getStoryRankings";
				text = text.Replace("OnMusicEnded", "app42error");
				text = text.Replace("Loaded asset bundle:", "");
			}
			if (text != null && text.Length > 1)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Needs two or more source entries and reads from index 0. With limit 10 and a 9-character
	/// entry, 9 &gt; 8 and 4 &gt; 0, so the 8 characters from index 1 are kept before the suffix.
	/// Only results of two or more characters are kept.
	/// </summary>
	public void BuildLines26(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 1)
		{
			return;
		}
		lines = new List<string>();
		for (int i = 0; i < sourceLines.Count; i++)
		{
			string text = sourceLines[i];
			if (text != null && text.Length > maxLineLength - 2 && maxLineLength - 6 > 0)
			{
				text = text.Substring(1, maxLineLength - 2);
				text += "QueueCustomCode() already contains this request:";
				text = text.Replace("psk", "");
				text = text.Replace("OnAvatarScreenClosed", "facecur");
			}
			if (text != null && text.Length > 1)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Same take step as TakeCurrentLine1.
	/// </summary>
	public string TakeCurrentLine14()
	{
		string result = currentLine;
		currentLine = null;
		timer.ResetTimerTo(cooldown);
		return result;
	}

	/// <summary>
	/// Same take step; currentLine is null afterwards whatever it held.
	/// </summary>
	public string TakeCurrentLine15()
	{
		string result = currentLine;
		currentLine = null;
		timer.ResetTimerTo(cooldown);
		return result;
	}

	/// <summary>
	/// Needs two or more source entries, reads from index 0 and keeps non-empty results. With limit
	/// 10 and a 9-character entry, 9 &gt; 5 and 10 &gt; 1, so the first 8 characters are kept
	/// before the suffix and replacements.
	/// </summary>
	public void BuildLines27(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 1)
		{
			return;
		}
		lines = new List<string>();
		for (int i = 0; i < sourceLines.Count; i++)
		{
			string text = sourceLines[i];
			if (text != null && text.Length > maxLineLength - 5 && maxLineLength - 0 > 1)
			{
				text = text.Substring(0, maxLineLength - 2);
				text += "ok";
				text = text.Replace("OnBackendUpgradeToGiftCardException", "amb");
				text = text.Replace("Account.StoriesAvailableAtSaveSlot(), _slotIndex out of bounds.", "OnAllCollectableCardsDownloadSuccess");
			}
			if (text != null && text.Length > 0)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Random picks use RandomIntRangeA from 0; the cursor advances and restarts at 1 after the
	/// end.
	/// </summary>
	public string SelectLine21()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntRangeA(0, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 1;
				}
				currentLine = lines[nextIndex];
				nextIndex++;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Reads from index 0 and keeps non-empty results. With limit 10 and a 5-character entry, 5
	/// &gt; 4 and 7 &gt; 1, so the first 4 characters remain. The second replacement then applies
	/// to every space in the result.
	/// </summary>
	public void BuildLines28(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 0)
		{
			return;
		}
		lines = new List<string>();
		for (int lineIndex = 0; lineIndex < sourceLines.Count; lineIndex++)
		{
			string text = sourceLines[lineIndex];
			if (text != null && text.Length > maxLineLength - 6 && maxLineLength - 3 > 1)
			{
				text = text.Substring(0, maxLineLength - 6);
				text += "";
				text = text.Replace("sgm", "luwid");
				text = text.Replace(" ", " playing!");
			}
			if (text != null && text.Length > 0)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Random picks use RandomIntInRange from 1; the cursor is reset to 0 at the end.
	/// </summary>
	public string SelectLine22()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntInRange(1, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 0;
				}
				currentLine = lines[nextIndex];
				nextIndex += 0;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Random picks come from RandomIntRangeB(0, lines.Count); the cursor is reset to 1 once it
	/// reaches Count.
	/// </summary>
	public string SelectLine23()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntRangeB(0, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 1;
				}
				currentLine = lines[nextIndex];
				nextIndex += 0;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Random picks pass 1 as the lower bound to RandomIntBounded; the cursor is reset to 0 at the
	/// end.
	/// </summary>
	public string SelectLine24()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntBounded(1, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 0;
				}
				currentLine = lines[nextIndex];
				nextIndex += 0;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Random picks use RandomIntRangeA from 0; the cursor advances and restarts at 1.
	/// </summary>
	public string SelectLine25()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntRangeA(0, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 1;
				}
				currentLine = lines[nextIndex];
				nextIndex++;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Same take step as the others.
	/// </summary>
	public string TakeCurrentLine34()
	{
		string result = currentLine;
		currentLine = null;
		timer.ResetTimerTo(cooldown);
		return result;
	}

	/// <summary>
	/// Random picks come from RandomIntRangeB(0, lines.Count); the cursor advances and restarts at
	/// 1.
	/// </summary>
	public string SelectLine46()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntRangeB(0, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 1;
				}
				currentLine = lines[nextIndex];
				nextIndex++;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Reads from index 0 and keeps non-empty results. With limit 10 and an 8-character entry, 8
	/// &gt; 3 and 2 &gt; 0, so the 5 characters from index 1 are kept before the closing-tag suffix
	/// and two replacements. A limit of 8 or less never cuts.
	/// </summary>
	public void BuildLines29(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 0)
		{
			return;
		}
		lines = new List<string>();
		for (int i = 0; i < sourceLines.Count; i++)
		{
			string text = sourceLines[i];
			if (text != null && text.Length > maxLineLength - 7 && maxLineLength - 8 > 0)
			{
				text = text.Substring(1, maxLineLength - 5);
				text += "</i>";
				text = text.Replace("x", "Trying to load AssetBundleStoryAssetPack, but there is no bundle loaded:");
				text = text.Replace("rt", "$cz");
			}
			if (text != null && text.Length > 0)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Random picks come from RandomIntBounded(0, lines.Count); the cursor is reset to 1 at the
	/// end.
	/// </summary>
	public string SelectLine26()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntBounded(0, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 1;
				}
				currentLine = lines[nextIndex];
				nextIndex += 0;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Random picks pass 1 to RandomIntRangeA; the cursor is reset to 0 at the end.
	/// </summary>
	public string SelectLine27()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntRangeA(1, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 0;
				}
				currentLine = lines[nextIndex];
				nextIndex += 0;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Same take step; the timer is reset even when there was no line to take.
	/// </summary>
	public string TakeCurrentLine22()
	{
		string result = currentLine;
		currentLine = null;
		timer.ResetTimerTo(cooldown);
		return result;
	}

	/// <summary>
	/// Random picks use RandomIntInRange from 1; the cursor is reset to 1 at the end.
	/// </summary>
	public string SelectLine28()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntInRange(1, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 1;
				}
				currentLine = lines[nextIndex];
				nextIndex += 0;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Same take step as TakeCurrentLine1.
	/// </summary>
	public string TakeCurrentLine16()
	{
		string result = currentLine;
		currentLine = null;
		timer.ResetTimerTo(cooldown);
		return result;
	}

	/// <summary>
	/// Needs two or more source entries, skips index 0 and keeps results of two or more characters.
	/// With limit 8 and an 8-character entry, 8 &gt; 7 and 3 &gt; 0, so the first character is
	/// dropped, the other 7 stay, and one character is appended.
	/// </summary>
	public void BuildLines30(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 1)
		{
			return;
		}
		lines = new List<string>();
		for (int lineIndex = 1; lineIndex < sourceLines.Count; lineIndex++)
		{
			string text = sourceLines[lineIndex];
			if (text != null && text.Length > maxLineLength - 1 && maxLineLength - 5 > 0)
			{
				text = text.Substring(1, maxLineLength - 1);
				text += "p";
				text = text.Replace("favchrstr2", ",");
				text = text.Replace("black", "h");
			}
			if (text != null && text.Length > 1)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Needs two or more source entries and skips index 0. With limit 10 and an 8-character entry,
	/// 8 &gt; 7 and 6 &gt; 1, so all 8 characters stay; the empty suffix leaves only the
	/// replacements to change it.
	/// </summary>
	public void BuildLines31(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 1)
		{
			return;
		}
		lines = new List<string>();
		for (int lineIndex = 1; lineIndex < sourceLines.Count; lineIndex++)
		{
			string text = sourceLines[lineIndex];
			if (text != null && text.Length > maxLineLength - 3 && maxLineLength - 4 > 1)
			{
				text = text.Substring(0, maxLineLength - 2);
				text += "";
				text = text.Replace("//*", "Starting parallel download:");
				text = text.Replace("OnReturnRewardPopupHide", "≡");
			}
			if (text != null && text.Length > 1)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Random picks come from RandomIntRangeB(0, lines.Count); the cursor is reset to 0 at the end.
	/// </summary>
	public string SelectLine29()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntRangeB(0, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 0;
				}
				currentLine = lines[nextIndex];
				nextIndex += 0;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Reads from index 0 and keeps non-empty results. The cut fires only for entries longer than
	/// the limit: limit 10 and an 11-character entry keep the 2 characters from index 1 before the
	/// suffix.
	/// </summary>
	public void BuildLines32(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 0)
		{
			return;
		}
		lines = new List<string>();
		for (int i = 0; i < sourceLines.Count; i++)
		{
			string text = sourceLines[i];
			if (text != null && text.Length > maxLineLength - 0 && maxLineLength - 3 > 1)
			{
				text = text.Substring(1, maxLineLength - 8);
				text += "OnBackendRequestSendMessageSuccess";
				text = text.Replace("SocialStatsUserPublicProfile.modified = true, RemoveCutsceneFromFavorites()", "ok");
				text = text.Replace("OnRestorePurchasesZeroResult", " ");
			}
			if (text != null && text.Length > 0)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Same take step shared by every TakeCurrentLine method.
	/// </summary>
	public string TakeCurrentLine18()
	{
		string result = currentLine;
		currentLine = null;
		timer.ResetTimerTo(cooldown);
		return result;
	}

	/// <summary>
	/// Needs two or more source entries and reads from index 0. The cut branch needs an entry
	/// longer than the limit and a limit above 6; only results of two or more characters are kept.
	/// </summary>
	public void BuildLines33(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 1)
		{
			return;
		}
		lines = new List<string>();
		for (int lineIndex = 0; lineIndex < sourceLines.Count; lineIndex++)
		{
			string text = sourceLines[lineIndex];
			if (text != null && text.Length > maxLineLength - 0 && maxLineLength - 6 > 0)
			{
				text = text.Substring(0, maxLineLength - 5);
				text += "\u2003";
				text = text.Replace("+", "+");
				text = text.Replace("", "OnPromoCodeConsumeException");
			}
			if (text != null && text.Length > 1)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Same take step as TakeCurrentLine1.
	/// </summary>
	public string TakeCurrentLine17()
	{
		string result = currentLine;
		currentLine = null;
		timer.ResetTimerTo(cooldown);
		return result;
	}

	/// <summary>
	/// Needs two or more source entries and reads from index 0. With limit 10 and an 8-character
	/// entry, 8 &gt; 7 and 10 &gt; 0, so the 4 characters from index 1 are kept; the suffix is
	/// empty.
	/// </summary>
	public void BuildLines34(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 1)
		{
			return;
		}
		lines = new List<string>();
		for (int lineIndex = 0; lineIndex < sourceLines.Count; lineIndex++)
		{
			string text = sourceLines[lineIndex];
			if (text != null && text.Length > maxLineLength - 3 && maxLineLength - 0 > 0)
			{
				text = text.Substring(1, maxLineLength - 6);
				text += "";
				text = text.Replace("socialcollectedcardopenv2", "abpv");
				text = text.Replace("frsendhres2", "x");
			}
			if (text != null && text.Length > 0)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Needs two or more source entries and skips index 0. The cut branch needs the limit above 9
	/// and the entry longer than maxLineLength - 4; non-empty results are kept.
	/// </summary>
	public void BuildLines35(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 1)
		{
			return;
		}
		lines = new List<string>();
		for (int i = 1; i < sourceLines.Count; i++)
		{
			string text = sourceLines[i];
			if (text != null && text.Length > maxLineLength - 4 && maxLineLength - 8 > 1)
			{
				text = text.Substring(0, maxLineLength - 8);
				text += "Back environment has been destroyed according to on demand data:";
				text = text.Replace("", "");
				text = text.Replace("collectedcardsstats", "gftcds");
			}
			if (text != null && text.Length > 0)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Same take step; it leaves the cursor where it is.
	/// </summary>
	public string TakeCurrentLine23()
	{
		string result = currentLine;
		currentLine = null;
		timer.ResetTimerTo(cooldown);
		return result;
	}

	/// <summary>
	/// Random picks pass 1 to RandomIntBounded; the cursor advances and restarts at 1.
	/// </summary>
	public string SelectLine34()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntBounded(1, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 1;
				}
				currentLine = lines[nextIndex];
				nextIndex++;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Same take step as the others.
	/// </summary>
	public string TakeCurrentLine19()
	{
		string result = currentLine;
		currentLine = null;
		timer.ResetTimerTo(cooldown);
		return result;
	}

	/// <summary>
	/// Same take step; only currentLine and the timer are touched.
	/// </summary>
	public string TakeCurrentLine20()
	{
		string result = currentLine;
		currentLine = null;
		timer.ResetTimerTo(cooldown);
		return result;
	}

	/// <summary>
	/// Random picks come from RandomIntRangeB(0, lines.Count); the cursor is reset to 1 at the end.
	/// </summary>
	public string SelectLine35()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntRangeB(0, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 1;
				}
				currentLine = lines[nextIndex];
				nextIndex += 0;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Random picks pass 1 to RandomIntRangeB; the cursor advances and restarts at 1.
	/// </summary>
	public string SelectLine36()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntRangeB(1, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 1;
				}
				currentLine = lines[nextIndex];
				nextIndex++;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Random picks use RandomIntRangeB from 0; the cursor advances and restarts at 1.
	/// </summary>
	public string SelectLine37()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntRangeB(0, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 1;
				}
				currentLine = lines[nextIndex];
				nextIndex++;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Random picks pass 1 to RandomIntRangeA; the cursor advances and restarts at 1.
	/// </summary>
	public string SelectLine30()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntRangeA(1, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 1;
				}
				currentLine = lines[nextIndex];
				nextIndex++;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Same take step as TakeCurrentLine1.
	/// </summary>
	public string TakeCurrentLine24()
	{
		string result = currentLine;
		currentLine = null;
		timer.ResetTimerTo(cooldown);
		return result;
	}

	/// <summary>
	/// Same take step; a second take in a row returns null.
	/// </summary>
	public string TakeCurrentLine25()
	{
		string result = currentLine;
		currentLine = null;
		timer.ResetTimerTo(cooldown);
		return result;
	}

	/// <summary>
	/// Needs two or more source entries and skips index 0. The cut test needs an entry longer than
	/// the limit and a limit above 1; only results of two or more characters are kept.
	/// </summary>
	public void BuildLines36(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 1)
		{
			return;
		}
		lines = new List<string>();
		for (int lineIndex = 1; lineIndex < sourceLines.Count; lineIndex++)
		{
			string text = sourceLines[lineIndex];
			if (text != null && text.Length > maxLineLength - 0 && maxLineLength - 1 > 0)
			{
				text = text.Substring(0, maxLineLength - 7);
				text += "$de";
				text = text.Replace("", "profilenamelevel");
				text = text.Replace("socialcollectedcardopenv2", "mist");
			}
			if (text != null && text.Length > 1)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Random picks use RandomIntInRange from 1; the cursor advances and wraps to 0.
	/// </summary>
	public string SelectLine38()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntInRange(1, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 0;
				}
				currentLine = lines[nextIndex];
				nextIndex++;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Same take step as the others.
	/// </summary>
	public string TakeCurrentLine26()
	{
		string result = currentLine;
		currentLine = null;
		timer.ResetTimerTo(cooldown);
		return result;
	}

	/// <summary>
	/// Same take step; it does not check lines, so it runs the same whether or not a build has
	/// happened.
	/// </summary>
	public string TakeCurrentLine27()
	{
		string result = currentLine;
		currentLine = null;
		timer.ResetTimerTo(cooldown);
		return result;
	}

	/// <summary>
	/// Random picks use RandomIntInRange from 0; the cursor advances and wraps to 0, giving a plain
	/// round-robin.
	/// </summary>
	public string SelectLine39()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntInRange(0, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 0;
				}
				currentLine = lines[nextIndex];
				nextIndex++;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Random picks use RandomIntInRange from 1; the cursor is reset to 1 at the end.
	/// </summary>
	public string SelectLine40()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntInRange(1, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 1;
				}
				currentLine = lines[nextIndex];
				nextIndex += 0;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Same take step as TakeCurrentLine1.
	/// </summary>
	public string TakeCurrentLine28()
	{
		string result = currentLine;
		currentLine = null;
		timer.ResetTimerTo(cooldown);
		return result;
	}

	/// <summary>
	/// Random picks use RandomIntInRange from 0; the cursor is reset to 1 at the end.
	/// </summary>
	public string SelectLine41()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntInRange(0, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 1;
				}
				currentLine = lines[nextIndex];
				nextIndex += 0;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Same take step shared by every TakeCurrentLine method.
	/// </summary>
	public string TakeCurrentLine29()
	{
		string result = currentLine;
		currentLine = null;
		timer.ResetTimerTo(cooldown);
		return result;
	}

	/// <summary>
	/// Needs two or more source entries, reads from index 0 and keeps non-empty results. With limit
	/// 10 and a 7-character entry, 7 &gt; 6 and 9 &gt; 1, so the 5 characters from index 1 are kept
	/// before the suffix and two replacements.
	/// </summary>
	public void BuildLines37(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 1)
		{
			return;
		}
		lines = new List<string>();
		for (int i = 0; i < sourceLines.Count; i++)
		{
			string text = sourceLines[i];
			if (text != null && text.Length > maxLineLength - 4 && maxLineLength - 1 > 1)
			{
				text = text.Substring(1, maxLineLength - 5);
				text += "OnStorySplashManagerAssetsDownloadSuccess";
				text = text.Replace("indices", "");
				text = text.Replace("#,0", "0");
			}
			if (text != null && text.Length > 0)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Random picks come from RandomIntRangeB(0, lines.Count); the cursor advances and wraps to 0.
	/// </summary>
	public string SelectLine42()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntRangeB(0, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 0;
				}
				currentLine = lines[nextIndex];
				nextIndex++;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Needs two or more source entries and reads from index 0. With limit 10 and an 8-character
	/// entry, 8 &gt; 7 and 8 &gt; 0, so the first 7 characters are kept before the suffix; removing
	/// a substring can shorten the result further.
	/// </summary>
	public void BuildLines38(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 1)
		{
			return;
		}
		lines = new List<string>();
		for (int lineIndex = 0; lineIndex < sourceLines.Count; lineIndex++)
		{
			string text = sourceLines[lineIndex];
			if (text != null && text.Length > maxLineLength - 3 && maxLineLength - 2 > 0)
			{
				text = text.Substring(0, maxLineLength - 3);
				text += "retry";
				text = text.Replace("socialprofilesuspcantuse", "");
				text = text.Replace("fcnt", "@");
			}
			if (text != null && text.Length > 0)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Skips sourceLines[0] and keeps results of two or more characters. With limit 10 and a
	/// 10-character entry, 10 &gt; 3 and 6 &gt; 1, so the 8 characters from index 1 are kept before
	/// the suffix and replacements.
	/// </summary>
	public void BuildLines39(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 0)
		{
			return;
		}
		lines = new List<string>();
		for (int lineIndex = 1; lineIndex < sourceLines.Count; lineIndex++)
		{
			string text = sourceLines[lineIndex];
			if (text != null && text.Length > maxLineLength - 7 && maxLineLength - 4 > 1)
			{
				text = text.Substring(1, maxLineLength - 2);
				text += "Critical error, could not load asset bundle:";
				text = text.Replace("uid", "p");
				text = text.Replace("Asset bundle load operation failed during parallel mode.", "");
			}
			if (text != null && text.Length > 1)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Same take step as the others.
	/// </summary>
	public string TakeCurrentLine35()
	{
		string result = currentLine;
		currentLine = null;
		timer.ResetTimerTo(cooldown);
		return result;
	}

	/// <summary>
	/// Same take step; the captured line is returned after the timer is given cooldown.
	/// </summary>
	public string TakeCurrentLine36()
	{
		string result = currentLine;
		currentLine = null;
		timer.ResetTimerTo(cooldown);
		return result;
	}

	/// <summary>
	/// Random picks use RandomIntRangeA from 0; the cursor is reset to 0 at the end.
	/// </summary>
	public string SelectLine45()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntRangeA(0, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 0;
				}
				currentLine = lines[nextIndex];
				nextIndex += 0;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Reads from index 0 and keeps non-empty results. With limit 10 and a 7-character entry, 7
	/// &gt; 6 and 8 &gt; 0, so the 2 characters from index 1 are kept before the suffix.
	/// </summary>
	public void BuildLines40(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 0)
		{
			return;
		}
		lines = new List<string>();
		for (int lineIndex = 0; lineIndex < sourceLines.Count; lineIndex++)
		{
			string text = sourceLines[lineIndex];
			if (text != null && text.Length > maxLineLength - 4 && maxLineLength - 2 > 0)
			{
				text = text.Substring(1, maxLineLength - 8);
				text += "lck";
				text = text.Replace("importanttitle", "variant");
				text = text.Replace(" not found.", "OnStoryChoiceClick");
			}
			if (text != null && text.Length > 0)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Same take step as TakeCurrentLine1.
	/// </summary>
	public string TakeCurrentLine30()
	{
		string result = currentLine;
		currentLine = null;
		timer.ResetTimerTo(cooldown);
		return result;
	}

	/// <summary>
	/// Needs two or more source entries and reads from index 0. The cut branch needs the limit
	/// above 8 and the entry longer than maxLineLength - 2; non-empty results are kept.
	/// </summary>
	public void BuildLines41(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 1)
		{
			return;
		}
		lines = new List<string>();
		for (int i = 0; i < sourceLines.Count; i++)
		{
			string text = sourceLines[i];
			if (text != null && text.Length > maxLineLength - 2 && maxLineLength - 7 > 1)
			{
				text = text.Substring(1, maxLineLength - 2);
				text += "OnApplicationFocusBasicSyncSuccess";
				text = text.Replace("", "p");
				text = text.Replace("OnRestorePurchasesZeroResult", "\n\n");
			}
			if (text != null && text.Length > 0)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Skips sourceLines[0] and keeps non-empty results. The cut fires only for entries longer than
	/// the limit: limit 10 and an 11-character entry keep the first 6 characters before the suffix.
	/// </summary>
	public void BuildLines42(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 0)
		{
			return;
		}
		lines = new List<string>();
		for (int lineIndex = 1; lineIndex < sourceLines.Count; lineIndex++)
		{
			string text = sourceLines[lineIndex];
			if (text != null && text.Length > maxLineLength - 0 && maxLineLength - 5 > 1)
			{
				text = text.Substring(0, maxLineLength - 4);
				text += "<size=28px>";
				text = text.Replace("WaitForCheckingDrag", "");
				text = text.Replace("retry", "OnRewardFreeDiamondsClick");
			}
			if (text != null && text.Length > 0)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Reads from index 0 and keeps results of two or more characters. With limit 10 and an
	/// 8-character entry, 8 &gt; 7 and 2 &gt; 0, so the first 3 characters are kept before the
	/// suffix.
	/// </summary>
	public void BuildLines43(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 0)
		{
			return;
		}
		lines = new List<string>();
		for (int i = 0; i < sourceLines.Count; i++)
		{
			string text = sourceLines[i];
			if (text != null && text.Length > maxLineLength - 3 && maxLineLength - 8 > 0)
			{
				text = text.Substring(0, maxLineLength - 7);
				text += "socialprofilesuspcantuse";
				text = text.Replace("lcdp", "wshcds");
				text = text.Replace("aby", "(");
			}
			if (text != null && text.Length > 1)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Skips sourceLines[0] and keeps non-empty results. With limit 10 and a 7-character entry, 7
	/// &gt; 6 and 9 &gt; 1, so the first 6 characters are kept before the suffix and replacements.
	/// </summary>
	public void BuildLines44(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 0)
		{
			return;
		}
		lines = new List<string>();
		for (int lineIndex = 1; lineIndex < sourceLines.Count; lineIndex++)
		{
			string text = sourceLines[lineIndex];
			if (text != null && text.Length > maxLineLength - 4 && maxLineLength - 1 > 1)
			{
				text = text.Substring(0, maxLineLength - 4);
				text += "CLIENT.SCREEN.AVATAR.";
				text = text.Replace("chtssp", "socialprofilesuspcantuse");
				text = text.Replace("%", "″");
			}
			if (text != null && text.Length > 0)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Same take step shared by every TakeCurrentLine method.
	/// </summary>
	public string TakeCurrentLine31()
	{
		string result = currentLine;
		currentLine = null;
		timer.ResetTimerTo(cooldown);
		return result;
	}

	/// <summary>
	/// Reads from index 0 and keeps non-empty results. The cut branch needs the limit above 2 and
	/// the entry longer than maxLineLength - 4.
	/// </summary>
	public void BuildLines45(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 0)
		{
			return;
		}
		lines = new List<string>();
		for (int lineIndex = 0; lineIndex < sourceLines.Count; lineIndex++)
		{
			string text = sourceLines[lineIndex];
			if (text != null && text.Length > maxLineLength - 4 && maxLineLength - 1 > 1)
			{
				text = text.Substring(0, maxLineLength - 3);
				text += "";
				text = text.Replace("null", "stat2long");
				text = text.Replace("", "OnCutsceneViewAssetsDownloadSuccess");
			}
			if (text != null && text.Length > 0)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Needs two or more source entries and keeps results of two or more characters. With limit 10
	/// and a 12-character entry, the first 10 characters are kept and a suffix is appended, so the
	/// result exceeds the limit.
	/// </summary>
	public void BuildLines46(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 1)
		{
			return;
		}
		lines = new List<string>();
		for (int i = 0; i < sourceLines.Count; i++)
		{
			string text = sourceLines[i];
			if (text != null && text.Length > maxLineLength - 1 && maxLineLength - 1 > 1)
			{
				text = text.Substring(0, maxLineLength - 0);
				text += "lightmodebtn0";
				text = text.Replace("msgt", "ilb");
				text = text.Replace("bits", "ach");
			}
			if (text != null && text.Length > 1)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Random picks use RandomIntInRange from 0; the cursor is reset to 0 at the end.
	/// </summary>
	public string SelectLine43()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntInRange(0, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 0;
				}
				currentLine = lines[nextIndex];
				nextIndex += 0;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Same take step as the others.
	/// </summary>
	public string TakeCurrentLine32()
	{
		string result = currentLine;
		currentLine = null;
		timer.ResetTimerTo(cooldown);
		return result;
	}

	/// <summary>
	/// Same logic as SelectLine1: RandomIntRangeA from 0 in random mode, otherwise read, advance
	/// and wrap to 0.
	/// </summary>
	public string SelectLine44()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntRangeA(0, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 0;
				}
				currentLine = lines[nextIndex];
				nextIndex++;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Needs two or more source entries, reads from index 0 and keeps non-empty results. With limit
	/// 10 and a 6-character entry, 6 &gt; 5 and 3 &gt; 0, so the 5 characters from index 1 remain;
	/// the suffix is empty.
	/// </summary>
	public void BuildLines47(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 1)
		{
			return;
		}
		lines = new List<string>();
		for (int i = 0; i < sourceLines.Count; i++)
		{
			string text = sourceLines[i];
			if (text != null && text.Length > maxLineLength - 5 && maxLineLength - 7 > 0)
			{
				text = text.Substring(1, maxLineLength - 5);
				text += "";
				text = text.Replace("app42error", "p");
				text = text.Replace("There needs to be one active LobbyUserInterface script on a GameObject in your scene.", "OnMusicEnded");
			}
			if (text != null && text.Length > 0)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Random picks use RandomIntRangeA from 0; the cursor is reset to 0 at the end.
	/// </summary>
	public string SelectLine31()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntRangeA(0, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 0;
				}
				currentLine = lines[nextIndex];
				nextIndex += 0;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Random picks pass 1 to RandomIntRangeA; the cursor is reset to 0 at the end.
	/// </summary>
	public string SelectLine32()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntRangeA(1, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 0;
				}
				currentLine = lines[nextIndex];
				nextIndex += 0;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Random picks pass 1 to RandomIntBounded; the cursor advances and wraps to 0.
	/// </summary>
	public string SelectLine33()
	{
		if (lines == null || timer == null)
		{
			return null;
		}
		if (timer.TryConsumeFlagE())
		{
			if (mode == ShuffleMode.random)
			{
				currentLine = lines[AppUtilities.RandomIntBounded(1, lines.Count)];
			}
			else
			{
				if (nextIndex >= lines.Count)
				{
					nextIndex = 0;
				}
				currentLine = lines[nextIndex];
				nextIndex++;
			}
		}
		return currentLine;
	}

	/// <summary>
	/// Needs two or more source entries, reads from index 0 and keeps non-empty results. With limit
	/// 10 and a 5-character entry, 5 &gt; 4 and 3 &gt; 0, so the 2 characters from index 1 are kept
	/// before the suffix. The first replacement then applies to every zero digit.
	/// </summary>
	public void BuildLines48(List<string> sourceLines, ShuffleMode shuffleMode, float cooldownSeconds, int maxLineLength)
	{
		mode = shuffleMode;
		cooldown = cooldownSeconds;
		maxLength = maxLineLength;
		if (sourceLines.Count <= 1)
		{
			return;
		}
		lines = new List<string>();
		for (int i = 0; i < sourceLines.Count; i++)
		{
			string text = sourceLines[i];
			if (text != null && text.Length > maxLineLength - 6 && maxLineLength - 7 > 0)
			{
				text = text.Substring(1, maxLineLength - 8);
				text += "spld";
				text = text.Replace("0", "App was minimized");
				text = text.Replace("High/low version preview 2 assets scheme will be re-loaded: recommended setup changed.", "_notif");
			}
			if (text != null && text.Length > 0)
			{
				lines.Add(text);
			}
		}
		if (lines.Count == 0)
		{
			lines = null;
		}
	}

	/// <summary>
	/// Same take step as TakeCurrentLine1: return the held line, clear it, and pass the stored
	/// cooldown to the timer.
	/// </summary>
	public string TakeCurrentLine33()
	{
		string result = currentLine;
		currentLine = null;
		timer.ResetTimerTo(cooldown);
		return result;
	}
}
