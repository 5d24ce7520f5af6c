/*
 * Editor-creatable ScriptableObject storing a revision number and per-chapter language support
 * entries.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "assetStoryInkHeader", menuName = "ROMANCE/Create assetStoryInkHeader", order = 1)]
public class AssetStoryInkHeader : ScriptableObject
{
	public int revision;
	public List<StoryChapterLanguageSupport2> chapterSupportedLanguages;
}
