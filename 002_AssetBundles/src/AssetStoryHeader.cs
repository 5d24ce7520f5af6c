/*
 * Holds one story's configuration as a Unity ScriptableObject asset and answers questions about
 * its chapters. Availability checks compare a chapter index with availableChaptersCount and
 * totalChaptersCount. Revision, pack and ink-revision lookups read chapterAssetPacks and treat a
 * pack's list position as its chapter index. The revision getters all read the last entry of a
 * chapter's inkRevisions. They differ only in which AppUtilities logger they call and the fixed
 * number they return when that read throws.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Adds an editor Create menu entry so instances can be made as asset files; fileName is only the
/// default name given to a new asset.
/// </summary>
[CreateAssetMenu(fileName = "assetStoryXHeader", menuName = "ROMANCE/Create assetStoryXHeader", order = 1)]
public class AssetStoryHeader : ScriptableObject
{
	public int index;

	public int prequelIndex;

	/// <summary>
	/// New assets start at -1 rather than 0.
	/// </summary>
	public int assetsIndex = -1;

	/// <summary>
	/// New assets start with this set to true.
	/// </summary>
	public bool syncWithPrequel = true;

	public int totalChaptersCount;

	public int availableChaptersCount;

	public bool doNotShowStats;

	public string customEpisodeAndSeasonInfoStringId = "";

	/// <summary>
	/// Each chapter lookup indexes this list directly with the chapter index, so entry n must
	/// describe chapter n.
	/// </summary>
	public List<StoryChapterAssetPacksDesc> chapterAssetPacks;

	public int minRevision;

	/// <summary>
	/// Returns false only when the index is at or past availableChaptersCount and the two counts
	/// differ. With total 10 and available 4, index 3 is true and index 4 is false. With both
	/// counts at 10, even index 12 returns true, and a negative index always returns true.
	/// </summary>
	public bool IsChapterAvailable(int chapterIndex)
	{
		if (chapterIndex >= availableChaptersCount && availableChaptersCount != totalChaptersCount)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Reads the chapter's last inkRevisions entry. An out-of-range index, a null pack or list, or
	/// an empty list (Count - 1 gives -1) throws; the exception is caught, logged and turned into
	/// -46.
	/// </summary>
	public int GetChapterLastRevision(int chapterIndex)
	{
		try
		{
			return chapterAssetPacks[chapterIndex].inkRevisions[chapterAssetPacks[chapterIndex].inkRevisions.Count - 1].revision;
		}
		catch (System.Exception exception)
		{
			AppUtilities.LogExceptionPrefixNo(exception);
			return -46;
		}
	}

	/// <summary>
	/// Exact negation of IsChapterAvailable, using the same rule.
	/// </summary>
	public bool IsChapterUnavailableAtIndex(int chapterIndex)
	{
		if (chapterIndex >= availableChaptersCount && availableChaptersCount != totalChaptersCount)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same read as GetChapterLastRevision, but logs through LogExceptionViaInternal and falls back
	/// to 118.
	/// </summary>
	public int GetChapterLastRevisionChecked(int chapterIndex)
	{
		try
		{
			return chapterAssetPacks[chapterIndex].inkRevisions[chapterAssetPacks[chapterIndex].inkRevisions.Count - 1].revision;
		}
		catch (System.Exception exception)
		{
			AppUtilities.LogExceptionViaInternal(exception);
			return 118;
		}
	}

	/// <summary>
	/// Logs through LogExceptionViaInternal and falls back to 95.
	/// </summary>
	public int GetChapterLastRevisionSafe(int chapterIndex)
	{
		try
		{
			return chapterAssetPacks[chapterIndex].inkRevisions[chapterAssetPacks[chapterIndex].inkRevisions.Count - 1].revision;
		}
		catch (System.Exception exception)
		{
			AppUtilities.LogExceptionViaInternal(exception);
			return 95;
		}
	}

	/// <summary>
	/// Linear scan for an exact match; an empty list gives false. Nothing is caught, so an
	/// out-of-range chapterIndex or a null list throws to the caller.
	/// </summary>
	public bool ChapterContainsAvatarPack(int chapterIndex, int avatarPack)
	{
		for (int i = 0; i < chapterAssetPacks[chapterIndex].avatarPacks.Count; i++)
		{
			if (chapterAssetPacks[chapterIndex].avatarPacks[i] == avatarPack)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Gives the same result as IsChapterUnavailableAtIndex.
	/// </summary>
	public bool IsChapterNotYetAvailable(int chapterIndex)
	{
		if (chapterIndex >= availableChaptersCount && availableChaptersCount != totalChaptersCount)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Flags any index at or beyond totalChaptersCount and ignores availableChaptersCount. With a
	/// total of 0, index 0 gives 0 &gt; -1 and is flagged; negative indexes are never flagged.
	/// </summary>
	public bool IsChapterOutOfRange(int chapterIndex)
	{
		if (chapterIndex > totalChaptersCount - 1)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Logs with LogExceptionWithPrefix and returns 100 on any exception.
	/// </summary>
	public int GetChapterTailRevision(int chapterIndex)
	{
		try
		{
			return chapterAssetPacks[chapterIndex].inkRevisions[chapterAssetPacks[chapterIndex].inkRevisions.Count - 1].revision;
		}
		catch (System.Exception exception)
		{
			AppUtilities.LogExceptionWithPrefix(exception);
			return 100;
		}
	}

	/// <summary>
	/// Same rule as IsChapterUnavailableAtIndex.
	/// </summary>
	public bool IsChapterGated(int chapterIndex)
	{
		if (chapterIndex >= availableChaptersCount && availableChaptersCount != totalChaptersCount)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same rule as IsChapterUnavailableAtIndex.
	/// </summary>
	public bool IsChapterLockedByProgress(int chapterIndex)
	{
		if (chapterIndex >= availableChaptersCount && availableChaptersCount != totalChaptersCount)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Logs with LogExceptionPrefixNo and falls back to 62.
	/// </summary>
	public int GetChapterTailRevisionChecked(int chapterIndex)
	{
		try
		{
			return chapterAssetPacks[chapterIndex].inkRevisions[chapterAssetPacks[chapterIndex].inkRevisions.Count - 1].revision;
		}
		catch (System.Exception exception)
		{
			AppUtilities.LogExceptionPrefixNo(exception);
			return 62;
		}
	}

	/// <summary>
	/// Logs with LogExceptionPrefixNo and falls back to -22.
	/// </summary>
	public int GetChapterCurrentRevision(int chapterIndex)
	{
		try
		{
			return chapterAssetPacks[chapterIndex].inkRevisions[chapterAssetPacks[chapterIndex].inkRevisions.Count - 1].revision;
		}
		catch (System.Exception exception)
		{
			AppUtilities.LogExceptionPrefixNo(exception);
			return -22;
		}
	}

	/// <summary>
	/// Works like ChapterContainsAvatarPack, but scans avatarExtensionPacks instead.
	/// </summary>
	public bool ChapterHasExtensionPack(int chapterIndex, int extensionPack)
	{
		for (int i = 0; i < chapterAssetPacks[chapterIndex].avatarExtensionPacks.Count; i++)
		{
			if (chapterAssetPacks[chapterIndex].avatarExtensionPacks[i] == extensionPack)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Logs through LogExceptionViaInternal and falls back to 117.
	/// </summary>
	public int GetChapterFinalRevision(int chapterIndex)
	{
		try
		{
			return chapterAssetPacks[chapterIndex].inkRevisions[chapterAssetPacks[chapterIndex].inkRevisions.Count - 1].revision;
		}
		catch (System.Exception exception)
		{
			AppUtilities.LogExceptionViaInternal(exception);
			return 117;
		}
	}

	/// <summary>
	/// Logs with LogExceptionWithPrefix and falls back to 54.
	/// </summary>
	public int GetChapterFinalRevisionSafe(int chapterIndex)
	{
		try
		{
			return chapterAssetPacks[chapterIndex].inkRevisions[chapterAssetPacks[chapterIndex].inkRevisions.Count - 1].revision;
		}
		catch (System.Exception exception)
		{
			AppUtilities.LogExceptionWithPrefix(exception);
			return 54;
		}
	}

	/// <summary>
	/// Same scan and result as ChapterContainsAvatarPack.
	/// </summary>
	public bool ChapterHasAvatarPackEntry(int chapterIndex, int avatarPack)
	{
		for (int i = 0; i < chapterAssetPacks[chapterIndex].avatarPacks.Count; i++)
		{
			if (chapterAssetPacks[chapterIndex].avatarPacks[i] == avatarPack)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Logs with LogExceptionPrefixNo and falls back to 96.
	/// </summary>
	public int GetChapterCurrentRevisionSafe(int chapterIndex)
	{
		try
		{
			return chapterAssetPacks[chapterIndex].inkRevisions[chapterAssetPacks[chapterIndex].inkRevisions.Count - 1].revision;
		}
		catch (System.Exception exception)
		{
			AppUtilities.LogExceptionPrefixNo(exception);
			return 96;
		}
	}

	/// <summary>
	/// Same scan and result as ChapterContainsAvatarPack.
	/// </summary>
	public bool ChapterAvatarPackContains(int chapterIndex, int avatarPack)
	{
		for (int i = 0; i < chapterAssetPacks[chapterIndex].avatarPacks.Count; i++)
		{
			if (chapterAssetPacks[chapterIndex].avatarPacks[i] == avatarPack)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Same rule as IsChapterUnavailableAtIndex.
	/// </summary>
	public bool IsChapterWaitingRelease(int chapterIndex)
	{
		if (chapterIndex >= availableChaptersCount && availableChaptersCount != totalChaptersCount)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same rule as IsChapterAvailable.
	/// </summary>
	public bool IsChapterAvailableForPlay(int chapterIndex)
	{
		if (chapterIndex >= availableChaptersCount && availableChaptersCount != totalChaptersCount)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Logs with LogExceptionWithPrefix and falls back to 24.
	/// </summary>
	public int GetChapterCurrentRevisionChecked(int chapterIndex)
	{
		try
		{
			return chapterAssetPacks[chapterIndex].inkRevisions[chapterAssetPacks[chapterIndex].inkRevisions.Count - 1].revision;
		}
		catch (System.Exception exception)
		{
			AppUtilities.LogExceptionWithPrefix(exception);
			return 24;
		}
	}

	/// <summary>
	/// Same rule as IsChapterAvailable.
	/// </summary>
	public bool IsChapterOpenForProgress(int chapterIndex)
	{
		if (chapterIndex >= availableChaptersCount && availableChaptersCount != totalChaptersCount)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Same rule as IsChapterUnavailableAtIndex.
	/// </summary>
	public bool IsChapterUnreleased(int chapterIndex)
	{
		if (chapterIndex >= availableChaptersCount && availableChaptersCount != totalChaptersCount)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same scan and result as ChapterHasExtensionPack.
	/// </summary>
	public bool ChapterExtensionLookup(int chapterIndex, int extensionPack)
	{
		for (int i = 0; i < chapterAssetPacks[chapterIndex].avatarExtensionPacks.Count; i++)
		{
			if (chapterAssetPacks[chapterIndex].avatarExtensionPacks[i] == extensionPack)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Logs with LogExceptionWithPrefix and falls back to -97.
	/// </summary>
	public int GetChapterTopRevision(int chapterIndex)
	{
		try
		{
			return chapterAssetPacks[chapterIndex].inkRevisions[chapterAssetPacks[chapterIndex].inkRevisions.Count - 1].revision;
		}
		catch (System.Exception exception)
		{
			AppUtilities.LogExceptionWithPrefix(exception);
			return -97;
		}
	}

	/// <summary>
	/// Logs through LogExceptionViaInternal and falls back to -46.
	/// </summary>
	public int GetChapterTopRevisionSafe(int chapterIndex)
	{
		try
		{
			return chapterAssetPacks[chapterIndex].inkRevisions[chapterAssetPacks[chapterIndex].inkRevisions.Count - 1].revision;
		}
		catch (System.Exception exception)
		{
			AppUtilities.LogExceptionViaInternal(exception);
			return -46;
		}
	}

	/// <summary>
	/// Walks chapters in list order and each chapter's revisions in order, returning the first
	/// entry whose revision equals the argument. If two chapters hold the same number, the lower
	/// chapter wins; if nothing matches, it returns null. Unlike the getters, a null list here
	/// throws.
	/// </summary>
	public StoryInkRevision2 FindInkRevisionMatch(int revision)
	{
		for (int i = 0; i < chapterAssetPacks.Count; i++)
		{
			for (int j = 0; j < chapterAssetPacks[i].inkRevisions.Count; j++)
			{
				if (chapterAssetPacks[i].inkRevisions[j].revision == revision)
				{
					return chapterAssetPacks[i].inkRevisions[j];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Inverse of ChapterContainsAvatarPack: returns true when no entry matches, including for an
	/// empty list.
	/// </summary>
	public bool ChapterAvatarPackMissing(int chapterIndex, int avatarPack)
	{
		for (int i = 0; i < chapterAssetPacks[chapterIndex].avatarPacks.Count; i++)
		{
			if (chapterAssetPacks[chapterIndex].avatarPacks[i] == avatarPack)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Same rule as IsChapterUnavailableAtIndex.
	/// </summary>
	public bool IsChapterPendingUnlock(int chapterIndex)
	{
		if (chapterIndex >= availableChaptersCount && availableChaptersCount != totalChaptersCount)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same search and tie rule as FindInkRevisionMatch.
	/// </summary>
	public StoryInkRevision2 FindInkRevisionLookup(int revision)
	{
		for (int i = 0; i < chapterAssetPacks.Count; i++)
		{
			for (int j = 0; j < chapterAssetPacks[i].inkRevisions.Count; j++)
			{
				if (chapterAssetPacks[i].inkRevisions[j].revision == revision)
				{
					return chapterAssetPacks[i].inkRevisions[j];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Logs with LogExceptionWithPrefix and falls back to -41.
	/// </summary>
	public int GetChapterHeadRevision(int chapterIndex)
	{
		try
		{
			return chapterAssetPacks[chapterIndex].inkRevisions[chapterAssetPacks[chapterIndex].inkRevisions.Count - 1].revision;
		}
		catch (System.Exception exception)
		{
			AppUtilities.LogExceptionWithPrefix(exception);
			return -41;
		}
	}

	/// <summary>
	/// Same test as IsChapterOutOfRange.
	/// </summary>
	public bool IsChapterBeyondLastIndex(int chapterIndex)
	{
		if (chapterIndex > totalChaptersCount - 1)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Inverse of ChapterHasExtensionPack: returns true when no extension entry matches, and still
	/// throws on a bad chapterIndex.
	/// </summary>
	public bool ChapterExtensionBlocked(int chapterIndex, int extensionPack)
	{
		for (int i = 0; i < chapterAssetPacks[chapterIndex].avatarExtensionPacks.Count; i++)
		{
			if (chapterAssetPacks[chapterIndex].avatarExtensionPacks[i] == extensionPack)
			{
				return false;
			}
		}
		return true;
	}
}
