using System;
using System.Collections.Generic;
using UnityEngine;

public class LobbyTopMatchManager : MonoBehaviour
{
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

	public void UpdatePlayerPrefsWithTopMatchData(List<TextPair> ddPopularDecksArri_1, List<string> characters)
	{
		// Clearing every panel key to 0 first stops an earlier winner from staying marked. Items
		// with the same name share one key across lists.
		foreach (GameObject item in left)
		{
			if (null != item)
			{
				PlayerPrefs.SetInt(item.name, 0);
			}
		}
		foreach (GameObject item2 in center)
		{
			if (null != item2)
			{
				PlayerPrefs.SetInt(item2.name, 0);
			}
		}
		foreach (GameObject item3 in right)
		{
			if (null != item3)
			{
				PlayerPrefs.SetInt(item3.name, 0);
			}
		}
		// Index 0, 1 and 2 stand for left, centre and right. array holds the best RetryCount so
		// far and array2 the winning item index, with -1 meaning none.
		int[] array = new int[3] { -1, -1, -1 };
		int[] array2 = new int[3] { -1, -1, -1 };
		for (int i = 0; i < ddPopularDecksArri_1.Count; i++)
		{
			for (int j = 0; j < left.Count; j++)
			{
				// The strict comparison keeps the earliest deck on a tie, and a RetryCount of -1
				// or lower can never win.
				if (null != left[j] && ddPopularDecksArri_1[i].SecondPart.Equals(left[j].name) && !ContainsCharacter(characters, left[j].name) && ddPopularDecksArri_1[i].RetryCount > array[0])
				{
					array[0] = ddPopularDecksArri_1[i].RetryCount;
					array2[0] = j;
				}
			}
			for (int k = 0; k < center.Count; k++)
			{
				if (null != center[k] && ddPopularDecksArri_1[i].SecondPart.Equals(center[k].name) && !ContainsCharacter(characters, center[k].name) && ddPopularDecksArri_1[i].RetryCount > array[1])
				{
					array[1] = ddPopularDecksArri_1[i].RetryCount;
					array2[1] = k;
				}
			}
			for (int l = 0; l < right.Count; l++)
			{
				if (null != right[l] && ddPopularDecksArri_1[i].SecondPart.Equals(right[l].name) && !ContainsCharacter(characters, right[l].name) && ddPopularDecksArri_1[i].RetryCount > array[2])
				{
					array[2] = ddPopularDecksArri_1[i].RetryCount;
					array2[2] = l;
				}
			}
		}
		for (int m = 0; m < array2.Length; m++)
		{
			if (array2[m] < 0)
			{
				continue;
			}
			if (m == 0 && array2[m] < left.Count && null != left[array2[m]])
			{
				PlayerPrefs.SetInt(left[array2[m]].name, 1);
			}
			if (m == 1 && array2[m] < center.Count && null != center[array2[m]])
			{
				PlayerPrefs.SetInt(center[array2[m]].name, 1);
			}
			if (m == 2 && array2[m] < right.Count && null != right[array2[m]])
			{
				PlayerPrefs.SetInt(right[array2[m]].name, 1);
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
		bool flag = false;
		// Only the first item stored as 1 is shown, even if several are. When none is, the first
		// non-null item is shown.
		foreach (GameObject item2 in left)
		{
			if (null != item2 && PlayerPrefs.HasKey(item2.name) && PlayerPrefs.GetInt(item2.name) == 1)
			{
				flag = true;
				item2.SetActive(true);
				break;
			}
		}
		if (!flag)
		{
			foreach (GameObject item3 in left)
			{
				if (null != item3)
				{
					item3.SetActive(true);
					break;
				}
			}
		}
		foreach (GameObject item4 in center)
		{
			if (null != item4)
			{
				item4.SetActive(false);
			}
		}
		flag = false;
		foreach (GameObject item5 in center)
		{
			if (null != item5 && PlayerPrefs.HasKey(item5.name) && PlayerPrefs.GetInt(item5.name) == 1)
			{
				flag = true;
				item5.SetActive(true);
				break;
			}
		}
		if (!flag)
		{
			foreach (GameObject item6 in center)
			{
				if (null != item6)
				{
					item6.SetActive(true);
					break;
				}
			}
		}
		foreach (GameObject item7 in right)
		{
			if (null != item7)
			{
				item7.SetActive(false);
			}
		}
		flag = false;
		foreach (GameObject item8 in right)
		{
			if (null != item8 && PlayerPrefs.HasKey(item8.name) && PlayerPrefs.GetInt(item8.name) == 1)
			{
				flag = true;
				item8.SetActive(true);
				break;
			}
		}
		if (!flag)
		{
			foreach (GameObject item9 in right)
			{
				if (null != item9)
				{
					item9.SetActive(true);
					break;
				}
			}
		}
		foreach (GameObject item10 in avatar)
		{
			if (null != item10)
			{
				item10.SetActive(false);
			}
		}
		flag = false;
		foreach (GameObject item11 in avatar)
		{
			if (null != item11 && PlayerPrefs.HasKey(item11.name) && PlayerPrefs.GetInt(item11.name) == 1)
			{
				flag = true;
				item11.SetActive(true);
				break;
			}
		}
		if (!flag)
		{
			foreach (GameObject item12 in avatar)
			{
				if (null != item12)
				{
					item12.SetActive(true);
					break;
				}
			}
		}
	}

	/// <summary>
	/// This stays false when all avatar keys are 0, for example after no entry of landedPage
	/// matched.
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
	/// Matching is by substring, not equality: an item named "Ann" counts as taken when any entry
	/// is "Anna". An empty list excludes nothing.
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

	public void UpdatePlayerPrefsWithAvatarData(List<string> landedPage)
	{
		foreach (GameObject item in avatar)
		{
			if (null != item)
			{
				PlayerPrefs.SetInt(item.name, 0);
				for (int i = 0; i < landedPage.Count; i++)
				{
					// Only the text before the first "+" is compared, so "Knight+2" matches an
					// avatar named "Knight".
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
