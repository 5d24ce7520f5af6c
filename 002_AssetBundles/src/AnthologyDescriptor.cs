/*
 * Scores one anthology entry for ranking. LoadFromJsonQuaternary fills the fields from JSON,
 * turning filter and hint strings into enum values. ComputeScoreVariantFour then combines several
 * 0–100 sub-scores (filter match, quality, rating, play time, index, author, played items) into
 * Score, BaseScore and BonusScore, and sets IsEligible. CorrectScoreByViewHitsA lowers Score
 * afterwards, so it must run after ComputeScoreVariantFour, which overwrites Score.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;


public class AnthologyDescriptor
{
    public int AnthologyIndex;
    public StoryFilter PrimaryFilter;
    public StoryFilter SecondaryFilter;
    public StoryFilter TertiaryFilter;
    public StoryFilter QuaternaryFilter;
    public StoryFilter QuinaryFilter;
    public int Priority;
    public StoryHint HintKind;
    public int ItemCount;
    public float PlayTime;
    public int SequenceNumber;
    public int RequiredLevel;
    public string AuthTag;
    public float Quality;
    public string AgeRating;
    public int SlotIndex;
    public float Rating;
    /// <summary>
    /// Score, BaseScore and BonusScore stay -1 until ComputeScoreVariantFour assigns them.
    /// </summary>
    public float Score = -1;
    public float BaseScore = -1;
    public float BonusScore = -1;
    /// <summary>
    /// Only ComputeScoreVariantFour changes this, and it can only set it to false.
    /// </summary>
    public bool IsEligible = true;
    public bool HasPrimaryFilterMatch;

    private float GetSecondaryFilterScore(List<int> secondaryFilters)
    {
        // Each listed id equal to PrimaryFilter adds 70; the first Secondary or Tertiary match
        // adds 20 and later ones add 10. For example, [primary, secondary, tertiary] gives
        // 70+20+10 = 100, and the total is capped at 100.
        float score = 0;
        bool hasSecondaryMatch = false;
        for (int index = 0; index < secondaryFilters.Count; index++)
        {
            if ((int)PrimaryFilter == secondaryFilters[index])
                score += 70;
            else if ((int)SecondaryFilter == secondaryFilters[index] || (int)TertiaryFilter == secondaryFilters[index])
            {
                if (hasSecondaryMatch == false)
                {
                    score += 20;
                    hasSecondaryMatch = true;
                }
                else
                    score += 10;
            }
        }
        return Mathf.Clamp(score, 0, 100);
    }
    private StoryFilter ParseFilter(string text)
    {
        // Tries enum values 0 to 18 and returns the first whose lowercase name contains the
        // lowercase input, so a short input can match an earlier value.
        for (int i = 0; i <= 18; i++)
        {
            StoryFilter filter = (StoryFilter)i;
            if (filter.ToString().ToLower().Contains(text.ToLower()) == true)
                return filter;
        }
        AppUtilities.DiscardNoticeJ("SRAAnthologyDesc.Initialize(), could not convert string to AnthologyFilter for input:" + text);
        // After logging, an unmatched input falls back to newFilterAdventure.
        return StoryFilter.newFilterAdventure;
    }
    public void CorrectScoreByViewHitsA(int viewHits)
    {
        // The float cast avoids integer division. A viewHits equal to GameConfig2.ShortCooldown
        // gives 30, and the result is capped at 50.
        float correction = Mathf.Clamp((float)viewHits / GameConfig2.ShortCooldown * 100 * .3f, 0, 50);
        if (correction > 5)
            AppUtilities.DiscardNoticeJ("SRAAnthologyDesc.CorrectScoreByViewHit(): athology with index " + AnthologyIndex + " has " + viewHits + " view hits and a score correction is applied of: -" + correction);
        Score -= correction;
    }
    public float GetViewPercent(int anthologyCount)
    {
        // The index is used as a fraction of anthologyCount: index 5 of 20 gives 25.
        return Mathf.Clamp((float)AnthologyIndex / (float)anthologyCount * 100, 0f, 100f);
    }
    public float GetRatingPercent()
    {
        // Maps ratings 4.5–4.9 linearly onto 0–100, since the formula reduces to (r − 4.5) / 0.4 ×
        // 100. For example, 4.7 gives 50; ratings below 4.5 give 0 and ratings above 4.9 give 100.
        return Mathf.Clamp01(0.4f - (4.9f - Mathf.Clamp(Rating, 4.5f, 4.9f))) / 0.4f * 100;
    }
    private StoryHint ParseHint(string text)
    {
        // The match is case-sensitive, and "episode" wins when both words appear.
        if (text.Contains("episode") == true)
            return StoryHint.hintNewEpisodes;
        if (text.Contains("story") == true)
            return StoryHint.hintNewStory;
        return StoryHint.hintNone;
    }
    private float GetPlayedScore(List<int> playedItems)
    {
        for (int i = 0; i < playedItems.Count; i++)
        {
            // A single match on either SequenceNumber or RequiredLevel gives the full 100.
            if (SequenceNumber == playedItems[i] || RequiredLevel == playedItems[i])
                return 100;
        }
        return 0f;
    }
    private float GetQualityScore()
    {
        return Mathf.Clamp(Quality, 0f, 100f);
    }
    private float GetAuthorScore(List<string> preferredAuthors)
    {
        for (int i = 0; i < preferredAuthors.Count; i++)
        {
            // An empty or null AuthTag never matches, so the score stays 0.
            if (AuthTag != null && AuthTag.Length > 0)
            {
                if (AuthTag.Equals(preferredAuthors[i]) == true)
                    return 100;
            }
        }
        return 0f;
    }
    public void ComputeScoreVariantFour(List<int> preferredFilters, List<int> secondaryFilters, List<int> playedItems, List<string> preferredAuthors, int anthologyCount, float maxPlayTime)
    {
        // Both weight sets add up to 1.25, so Score can reach 125. When there are no secondary
        // filters, their 0.1 weight moves to the preferred filter score.
        if (secondaryFilters.Count == 0)
            Score = GetPreferredFilterScore(preferredFilters) * 0.5f + GetQualityScore() * 0.125f + GetRatingPercent() * 0.125f + GetPlayTimeScore(maxPlayTime) * 0.2f + GetViewPercent(anthologyCount) * 0.05f + GetAuthorScore(preferredAuthors) * 0.05f + GetPlayedScore(playedItems) * 0.2f;
        else
            Score = GetPreferredFilterScore(preferredFilters) * 0.4f + GetSecondaryFilterScore(secondaryFilters) * 0.1f + GetQualityScore() * 0.125f + GetRatingPercent() * 0.125f + GetPlayTimeScore(maxPlayTime) * 0.2f + GetViewPercent(anthologyCount) * 0.05f + GetAuthorScore(preferredAuthors) * 0.05f + GetPlayedScore(playedItems) * 0.2f;
        // BaseScore always uses the 0.4 weight, even in the branch that weights preferred filters
        // at 0.5, and BonusScore holds the rest.
        BaseScore = GetPreferredFilterScore(preferredFilters) * 0.4f;
        BonusScore = Score - BaseScore;
        // A non-negative SlotIndex makes the entry ineligible unless playedItems contains it.
        if (SlotIndex >= 0 && playedItems.Contains(SlotIndex) == false)
            IsEligible = false;
    }
    private float GetPreferredFilterScore(List<int> preferredFilters)
    {
        // Reset here because this method is the only place HasPrimaryFilterMatch is set, and
        // ComputeScoreVariantFour calls it more than once.
        HasPrimaryFilterMatch = false;
        float score = 0;
        bool hasSecondaryMatch = false;
        for (int index = 0; index < preferredFilters.Count; index++)
        {
            if ((int)PrimaryFilter == preferredFilters[index])
            {
                score += 70;
                HasPrimaryFilterMatch = true;
            }
            else if ((int)SecondaryFilter == preferredFilters[index] || (int)TertiaryFilter == preferredFilters[index])
            {
                if (hasSecondaryMatch == false)
                {
                    score += 20;
                    hasSecondaryMatch = true;
                }
                else
                    score += 10;
            }
        }
        return Mathf.Clamp(score, 0, 100);
    }
    private float GetPlayTimeScore(float maxPlayTime)
    {
        // A PlayTime at or above maxPlayTime scores 100.
        return Mathf.Clamp(PlayTime / maxPlayTime * 100, 0f, 100f);
    }
    public void LoadFromJsonQuaternary(JSONObject json)
    {
        AnthologyIndex = json["aind"].AsInt;
        PrimaryFilter = ParseFilter((string)json["lf0"]);
        SecondaryFilter = ParseFilter((string)json["lf1"]);
        TertiaryFilter = ParseFilter((string)json["lf2"]);
        QuaternaryFilter = ParseFilter((string)json["lf3"]);
        QuinaryFilter = ParseFilter((string)json["lf4"]);
        Priority = json["prir"].AsInt;
        HintKind = ParseHint((string)json["newh"]);
        ItemCount = json["fcnt"].AsInt;
        // PlayTime and Quality are read as integers, so any fraction in the JSON is dropped.
        PlayTime = json["mpt"].AsInt;
        SequenceNumber = json["seq"].AsInt;
        RequiredLevel = json["preq"].AsInt;
        AuthTag = (string)json["auth"];
        Quality = json["qual"].AsInt;
        AgeRating = (string)json["age"];
        SlotIndex = json["car"].AsInt;
        Rating = json["rat"].AsFloat;
    }
}
