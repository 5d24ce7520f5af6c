/*
 * A serializable record pairing a story revision number with its supported languages.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class StoryInkRevision2
{
    public int revision;
    public List<Language> supportedLanguages;
}
