/*
 * Handles the end of a story chapter and a few scene helpers. LoadRewardScene marks the chapter
 * finished, saves progress and copies the ink stat values into SceneRewardManager's static fields.
 * The helpers look up the active chat view, trigger particle effects on environment layers, check
 * the active story's visual-effect flags and count download retries. All of them read the
 * account's active story through Account.Current.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0219
#pragma warning disable 0649
#pragma warning disable 0414
#pragma warning disable 0618
#pragma warning disable 0168
#pragma warning disable 0067

public partial class SceneStoryManager : MonoBehaviour
{
    public void LoadRewardScene()
    {
        anyChapterCompleted = true;
        AdsManager.Instance.RefreshAdUnits();
        ApplicationFocusManager.Deactivate();
        Account.Current.ApplyStoryProgress(chapterKey, 0);

        isEnvironmentChanging = true;
        Account.Current.GetActiveStory2(-1).Data.CompletionRatio = 1f;
        Account.Current.ActiveSlot = -1;
        SceneRewardManager.storyHeader = storyHeader;

        SaveStoryProgress();
        ApplyInkStatVariables();
        // Each stat index i is filled from chapterSlots[i] when its ink variable has a value, and
        // from the matching default otherwise. stats, chapterSlots and the defaults list must each
        // hold at least as many entries as inkStatVariables.
        for (int i = 0; i < anthology.header.inkStatVariables.Count; i++)
        {
            if (StoryVariables.HasVariableValue(anthology.header.inkStatVariables[i]))
            {
                SceneRewardManager.stats[i] = chapterSlots[i].GetValue();
            }
            else
            {
                SceneRewardManager.stats[i] = anthology.header.inkStatVariablesDefaultValues[i];
            }
        }

        // The event is logged only when both hold: fewer than one day since start, and IntroNumber
        // equal to 1.
        if (Account.Current.GetDaysSinceStart() < 1 && 1 == Account.Current.IntroNumber)
        {
            FirebaseAnalyticsManager.Instance.LogEvent(true, FeatureEvent.d1Ret.ToString(), DiagnosticEvent.d1Board.ToString(), AnalyticsEvent.d1ChaptEnd.ToString(), true, false);
        }

        if (storyInterfaceHeaderManager != null)
        {
            storyInterfaceHeaderManager.Hide();
        }

        ResetAudioAndSync();
    }

    StoryChatManager FindCurrentChat()
    {
        // Returns the view of the first entry whose Title equals the active story's ChatSetting,
        // or null when no entry matches.
        for (int i = 0; i < chatEntries.Count; i++)
        {
            if (chatEntries[i].Title.Equals(Account.Current.GetActiveStory2(-1).Data.ChatSetting))
            {
                return chatEntries[i].ViewObject.GetComponent<StoryChatManager>();
            }

        }
        return null;
    }

    void ShowEnvironmentLayers(string layerName)
    {
        bool layerFound = false;
        bool matchBySubstring = false;
        // A name containing "importanttitle" switches to substring matching, with "$NPCFADEIN"
        // removed from it first.
        if (layerName.Contains("importanttitle"))
        {
            matchBySubstring = true;
            layerName = layerName.Replace("$NPCFADEIN", "");
        }

        // The loop starts at 1, so index 0 is never checked. Every matching layer is triggered,
        // not just the first.
        for (int i = 1; i < environmentLayers.Count; i++)
        {
            if (!matchBySubstring)
            {
                if (environmentLayers[i].gameObject.name.Equals(layerName))
                {
                    layerFound = true;
                    environmentLayers[i].EmitParticlesLevelFive();
                }
            }
            else
            {
                if (environmentLayers[i].gameObject.name.Contains(layerName))
                {
                    layerFound = true;
                    environmentLayers[i].BurstParticlesLevelEight();
                }
            }
        }

        if (!layerFound)
        {
            AppUtilities.DiscardNoticeJ("-" + layerName + "sparkles");
        }
    }

    bool HasStoryFlag(string flagName)
    {
        for (int i = 0; i < Account.Current.GetActiveStory2(-1).Data.VisualEffects.Count; i++)
        {
            // Matching is by prefix plus underscore, so "rain" matches "rain_heavy" but not
            // "rainbow".
            if (Account.Current.GetActiveStory2(-1).Data.VisualEffects[i].StartsWith(flagName + "_"))
            {
                return true;
            }
        }
        return false;
    }

    void RetryDownload()
    {
        ResetLoadingState();
        layerSwapCount++;
        // With PrimaryTierCount 3, the first two calls restart the coroutine and the third resets
        // the count and shows the error popup. Both popup buttons call ResetAudioAndSync.
        if (layerSwapCount >= GameConfig2.PrimaryTierCount)
        {
            layerSwapCount = 0;
            CommonUserInterface.Instance.HideConnectingAnimation();
            FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.cdnActiv.ToString(), DiagnosticEvent.dldFail.ToString(), AnalyticsEvent.cdnStyToRew.ToString(), false, false);
            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("cdnerror"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"), ResetAudioAndSync, ResetAudioAndSync, ViewId.popupCdnDownloadFailed, 0f);
        }
        else
        {
            StartCoroutine(DelayedRefreshCoroutine());
        }
    }
}
