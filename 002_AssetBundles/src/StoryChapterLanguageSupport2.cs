/*
 * A serializable holder for a single list of supported Language values.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class StoryChapterLanguageSupport2
{
	public List<Language> supportedLanguages;
}
