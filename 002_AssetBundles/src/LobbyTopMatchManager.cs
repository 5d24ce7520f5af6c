/*
 * Keeps a lobby display of three slots (left, centre, right) and an avatar list in sync with
 * PlayerPrefs, using each GameObject's name as a key that holds 0 or 1. The update methods first
 * reset the keys of every object in their lists to 0, then set chosen entries to 1 and save.
 * InitializeFromPlayerPrefs later reads those flags and shows one object per list. If a list has
 * no entry flagged 1, it shows that list's first non-null entry instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LobbyTopMatchManager : MonoBehaviour
{
	/// <summary>
	/// Each entry's name is its PlayerPrefs key, and null entries are skipped by every method here.
	/// </summary>
	public List<GameObject> left = new List<GameObject>();

	public List<GameObject> center = new List<GameObject>();

	public List<GameObject> right = new List<GameObject>();

	public List<GameObject> avatar = new List<GameObject>();

	public ChapterTheme themeType;

	public int applicableAvatarAnthology = -1;

	private void Start()
	{
	}

	private void Awake()
	{
	}

	/// <summary>
	/// For each slot, this picks the entry whose name equals a deck's SecondPart, is not matched by
	/// any character string, and has the highest RetryCount. Because the test is strictly greater,
	/// a tie keeps the earlier deck. For example, decks A with 2 and B with 5 that both name left
	/// items make B's item the left winner. A RetryCount of -1 or lower never beats the starting
	/// -1.
	/// </summary>
	public void UpdatePlayerPrefsWithTopMatchData(List<TextPair> popularDecks, List<string> characters)
	{
		// Resetting to 0 first clears a flag left by an earlier call on items that are not chosen
		// this time.
		foreach (GameObject item in left)
		{
			if (null != item)
			{
				PlayerPrefs.SetInt(item.name, 0);
			}
		}
		foreach (GameObject centerItem in center)
		{
			if (null != centerItem)
			{
				PlayerPrefs.SetInt(centerItem.name, 0);
			}
		}
		foreach (GameObject rightItem in right)
		{
			if (null != rightItem)
			{
				PlayerPrefs.SetInt(rightItem.name, 0);
			}
		}
		// Index 0, 1 and 2 stand for left, centre and right. bestRetryCounts holds the best RetryCount so
		// far and winnerIndexes the winning item index, with -1 meaning none.
		int[] bestRetryCounts = new int[3] { -1, -1, -1 };
		int[] winnerIndexes = new int[3] { -1, -1, -1 };
		for (int i = 0; i < popularDecks.Count; i++)
		{
			for (int j = 0; j < left.Count; j++)
			{
				if (null != left[j] && popularDecks[i].SecondPart.Equals(left[j].name) && !ContainsCharacter(characters, left[j].name) && popularDecks[i].RetryCount > bestRetryCounts[0])
				{
					bestRetryCounts[0] = popularDecks[i].RetryCount;
					winnerIndexes[0] = j;
				}
			}
			for (int k = 0; k < center.Count; k++)
			{
				if (null != center[k] && popularDecks[i].SecondPart.Equals(center[k].name) && !ContainsCharacter(characters, center[k].name) && popularDecks[i].RetryCount > bestRetryCounts[1])
				{
					bestRetryCounts[1] = popularDecks[i].RetryCount;
					winnerIndexes[1] = k;
				}
			}
			for (int l = 0; l < right.Count; l++)
			{
				if (null != right[l] && popularDecks[i].SecondPart.Equals(right[l].name) && !ContainsCharacter(characters, right[l].name) && popularDecks[i].RetryCount > bestRetryCounts[2])
				{
					bestRetryCounts[2] = popularDecks[i].RetryCount;
					winnerIndexes[2] = l;
				}
			}
		}
		for (int m = 0; m < winnerIndexes.Length; m++)
		{
			// A slot with no match keeps all its keys at 0, so InitializeFromPlayerPrefs falls
			// back to that slot's first non-null entry.
			if (winnerIndexes[m] < 0)
			{
				continue;
			}
			if (m == 0 && winnerIndexes[m] < left.Count && null != left[winnerIndexes[m]])
			{
				PlayerPrefs.SetInt(left[winnerIndexes[m]].name, 1);
			}
			if (m == 1 && winnerIndexes[m] < center.Count && null != center[winnerIndexes[m]])
			{
				PlayerPrefs.SetInt(center[winnerIndexes[m]].name, 1);
			}
			if (m == 2 && winnerIndexes[m] < right.Count && null != right[winnerIndexes[m]])
			{
				PlayerPrefs.SetInt(right[winnerIndexes[m]].name, 1);
			}
		}
		PlayerPrefs.Save();
	}

	public void InitializeFromPlayerPrefs()
	{
		foreach (GameObject item in left)
		{
			if (null != item)
			{
				item.SetActive(false);
			}
		}
		// Only the first flagged entry in list order is shown, even if several entries are
		// flagged.
		bool shownFromPrefs = false;
		foreach (GameObject leftItem in left)
		{
			if (null != leftItem && PlayerPrefs.HasKey(leftItem.name) && PlayerPrefs.GetInt(leftItem.name) == 1)
			{
				shownFromPrefs = true;
				leftItem.SetActive(true);
				break;
			}
		}
		if (!shownFromPrefs)
		{
			foreach (GameObject leftItem in left)
			{
				if (null != leftItem)
				{
					leftItem.SetActive(true);
					break;
				}
			}
		}
		foreach (GameObject centerItem in center)
		{
			if (null != centerItem)
			{
				centerItem.SetActive(false);
			}
		}
		shownFromPrefs = false;
		foreach (GameObject centerItem in center)
		{
			if (null != centerItem && PlayerPrefs.HasKey(centerItem.name) && PlayerPrefs.GetInt(centerItem.name) == 1)
			{
				shownFromPrefs = true;
				centerItem.SetActive(true);
				break;
			}
		}
		if (!shownFromPrefs)
		{
			foreach (GameObject centerItem in center)
			{
				if (null != centerItem)
				{
					centerItem.SetActive(true);
					break;
				}
			}
		}
		foreach (GameObject rightItem in right)
		{
			if (null != rightItem)
			{
				rightItem.SetActive(false);
			}
		}
		shownFromPrefs = false;
		foreach (GameObject rightItem in right)
		{
			if (null != rightItem && PlayerPrefs.HasKey(rightItem.name) && PlayerPrefs.GetInt(rightItem.name) == 1)
			{
				shownFromPrefs = true;
				rightItem.SetActive(true);
				break;
			}
		}
		if (!shownFromPrefs)
		{
			foreach (GameObject rightItem in right)
			{
				if (null != rightItem)
				{
					rightItem.SetActive(true);
					break;
				}
			}
		}
		// Avatars follow the same pattern and read the flags written by
		// UpdatePlayerPrefsWithAvatarData.
		foreach (GameObject avatarItem in avatar)
		{
			if (null != avatarItem)
			{
				avatarItem.SetActive(false);
			}
		}
		shownFromPrefs = false;
		foreach (GameObject avatarItem in avatar)
		{
			if (null != avatarItem && PlayerPrefs.HasKey(avatarItem.name) && PlayerPrefs.GetInt(avatarItem.name) == 1)
			{
				shownFromPrefs = true;
				avatarItem.SetActive(true);
				break;
			}
		}
		if (!shownFromPrefs)
		{
			foreach (GameObject avatarItem in avatar)
			{
				if (null != avatarItem)
				{
					avatarItem.SetActive(true);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Keys stored as 0 count as not initialised; only a stored 1 returns true.
	/// </summary>
	public bool IsAvatarPrefsDataInitialized()
	{
		foreach (GameObject item in avatar)
		{
			if (null != item && PlayerPrefs.HasKey(item.name) && PlayerPrefs.GetInt(item.name) == 1)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// This is a substring test. A character string "Knight2" contains "Knight", so an item named
	/// "Knight" is excluded.
	/// </summary>
	private bool ContainsCharacter(List<string> characters, string name)
	{
		for (int i = 0; i < characters.Count; i++)
		{
			if (characters[i].Contains(name))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// An avatar item gets 1 if some landedPage entry, cut at its first "+", equals the item's name
	/// exactly. For example, "Mage+3" becomes "Mage" and matches an item named "Mage".
	/// </summary>
	public void UpdatePlayerPrefsWithAvatarData(List<string> landedPage)
	{
		foreach (GameObject item in avatar)
		{
			if (null != item)
			{
				PlayerPrefs.SetInt(item.name, 0);
				for (int i = 0; i < landedPage.Count; i++)
				{
					string text = landedPage[i];
					if (text.Contains("+"))
					{
						text = text.Substring(0, text.IndexOf("+"));
					}
					if (item.name.Equals(text))
					{
						PlayerPrefs.SetInt(item.name, 1);
						break;
					}
				}
			}
		}
		PlayerPrefs.Save();
	}
}
