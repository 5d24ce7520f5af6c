using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using TMPro;
using UnityEngine.EventSystems;
using Firebase.Analytics;
using UnityEngine.Assertions;
#if UNITY_EDITOR
using UnityEditor;
#endif

/// <summary>
/// Logic to handle the lobby screen in game
/// Handles UI interactions, setup and updates for the lobby
/// </summary>
public partial class SceneLobbyManager2 : MonoBehaviour
{
    private void RefreshLobbyState()
    {
        DisableCanvases();
    }

    private void RestartApplication2()
    {
        AppManager.Instance.RestartApp(true, false);
    }

    private void PlayRandomReplayEpisode()
    {
        if (Account.Current.ReleasedAnthologies.Count > 0)
        {
            AssetAnthologyPreview2 preview = AssetQueries.GetAnthologyPreview2Atlas(Account.Current.ReleasedAnthologies[AppUtilities.RandomIntBounded(0, Account.Current.ReleasedAnthologies.Count)]);
            if (null != preview)
            {
                OpenFocusItem(preview);
            }

            AppUtilities.IgnoreMessageA("SceneLobbyManager2.OnRewardReplayEpisodeClick() getting one random out of " + Account.Current.ReleasedAnthologies.Count.ToString());
        }
    }

    private IEnumerator FilterScrollRoutine()
    {
        return FilterScrollRoutine2();
    }

    private void ResetLobbyFilters()
    {
        SetCurrencyTexts(-1, -1);
    }

    private void HandleCdnDownloadFailure()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();
        FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.cdnActiv.ToString(), DiagnosticEvent.dldFail.ToString(), AnalyticsEvent.cdnLbyToWof.ToString(), false, false);
        CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("cdnerror"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"), new UnityEngine.Events.UnityAction(OnWheelOfFortuneClick), ViewId.popupCdnDownloadFailed, 0f, 28);
        isAwaitingBackend = false;
    }

    private void PlayRandomStoryCompleteEpisode()
    {
        List<int> releasedWithProgress = Account.Current.GetReleasedWithProgress(AssetsManager.Instance.anthologyAssets);
        if (releasedWithProgress.Count > 0)
        {
            AssetAnthologyPreview2 preview = AssetQueries.GetAnthologyPreview2Atlas(releasedWithProgress[AppUtilities.RandomIntBounded(0, releasedWithProgress.Count)]);
            if (null != preview)
            {
                OpenFocusItem(preview);
            }

            AppUtilities.IgnoreMessageA("SceneLobbyManager2.OnRewardStoryCompleteClick() getting one random out of " + releasedWithProgress.Count.ToString());
        }
    }

    private void RequestIncentAdReward()
    {
        CommonUserInterface.Instance.ShowConnectingAnimation(96);
        BackendOperationsManager.Instance.RequestGetIncentAdReward(incentAdResultRewardType, 0, BackendGetIncentRewardAdSuccess, BackendGetIncentRewardAdException);
    }

    public void OnCurrencyClickPart2()
    {
        for(int _i = 0; _i < lobbyParticles.Count; _i++)
        {
            if(null != lobbyParticles[_i])
            {
                lobbyParticles[_i].Clear();
                lobbyParticles[_i].gameObject.SetActive(value: false);
            }
        }
        EventDispatcher.Instance.Dispatch("OnNeedToDeactivateFocusItemCloseButton", 0f);
        DisableCanvases();
        CommonUserInterface.Instance.GetPurchasingViewManager().Show(false);
    }

    private void RefreshCurrencyIfInLobby()
    {
        if (ScreenNavigator.PeekScreen() != ViewId.screenLobby)
        {
            return;
        }

        UpdateCurrencyTexts();
    }

    public void TransitionToLobby()
    {
        OnSocialModeChanged();
        FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.cdnDepot.ToString(), AssetsManager.cdnDepotForAnalytics, string.Empty, false, false);
        AssetBundles.SceneLoadOperation.ActiveCount = 0;
        quitButtonHidden.SetActive(value: false);
        quitButtonAvailable.SetActive(value: true);

        ApplicationFocusManager.Activate();
        ResetSelectionIndices();
        adFailed = true;
        lobbyIsActive = true;
        disclaimerImpers.DOFade(0f, 1f);
        float width = logoBackgroundNew.rect.width;
        logoBackgroundMask.GetComponent<AnimationTranslation>().translationAmountX = 0f - width;
        logoBackgroundNew.GetComponent<AnimationTranslation>().translationAmountX = width;

        if (StorySplashManager.scriptHitCounter == 0)
        {
            heartsParticles.Play();
        }

        for (int i = 0; i < themesParticles.Count; i++)
        {
            if(null != themesParticles[i]) 
            {
                themesParticles[i].Stop();
            }
        }

        lastDiamondCheckTime = 0.5f;

        for (int i = 0; i < lobbyParticles.Count; i++)
        {
            if(null != lobbyParticles[i]) 
            {
                lobbyParticles[i].gameObject.SetActive(value: true);
                lobbyParticles[i].Play();
            }
        }

        logoBackgroundMask.GetComponent<AnimationTranslation>().enabled = true;
        logoBackgroundMask.GetComponent<AnimationCanvasGroupAlpha>().enabled = true;
        logoBackgroundNew.GetComponent<AnimationTranslation>().enabled = true;

        StartCoroutine(LobbyStartupSequence());
    }

    private void DisableCameras()
    {
        for (int i = 0; i < cameras.Count; i++)
        {
            cameras[i].enabled = false;
        }
    }

    private void HandleAvatarCdnRetry()
    {
        lastFocusIndex++;
        if (lastFocusIndex >= GameConfig2.PrimaryTierCount)
        {
            CommonUserInterface.Instance.HideConnectingAnimation();
            FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.cdnActiv.ToString(), DiagnosticEvent.dldFail.ToString(), AnalyticsEvent.cdnLbyToAvt.ToString(), false, false);
            lastFocusIndex = 0;
            CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("cdnerror"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"), new UnityEngine.Events.UnityAction(OnAvatarClick), ViewId.popupCdnDownloadFailed, 0f, 28);
            isAwaitingBackend = false;
            return;
        }

        OnAvatarClick();
    }

    private void HandleCdnDownloadComplete()
    {
        FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.cdnActiv.ToString(), DiagnosticEvent.dldCompl.ToString(), AnalyticsEvent.cdnLbyToSpl.ToString(), false, false);
        CommonUserInterface.Instance.HideConnectingAnimation();
        if (null != AssetsManager.Instance.GetStorySplashManager(0))
        {
            AudioManager.Instance.KillMusic(string.Empty, CommonUserInterface.Instance.GetFader().GetFadeInDuration());
            CommonUserInterface.Instance.GetFader().FadeIn(new TweenCallback(StartPopulateLobby));
        }
        else
        {
            AppUtilities.DiscardNoticeJ("There are no story splash managers!");
        }

        ResetSelectionIndices();
    }

    private void UpdateCurrencyTexts()
    {
        teaText.GetComponent<AnimationTextIncrement>().Set(Account.Current.FirstTypeSpent.GetValue(), 1f, 0f);
        diamondsText.GetComponent<AnimationTextIncrement>().Set(Account.Current.FirstTypeGained.GetValue(), 1f, 0f);
    }

    private void OpenFreePlayPassAnthology()
    {
        if (freePlayPassAnthologyIndex >= 0)
        {
            AssetAnthologyPreview2 preview = AssetQueries.GetAnthologyPreview2Atlas(freePlayPassAnthologyIndex);
            if (null != preview)
            {
                OpenFocusItem(preview);
            }
        }
    }

    public void RestartStory0()
    {
        HideStoryRestartPopup();
        if (null != currentAnthology)
        {
            int storyProgress = Account.Current.GetOrAddStory(currentAnthology.header.index).ReadProgress(-1);
            for (int i = 0; i <= storyProgress; i++)
            {
                if (i < currentAnthology.header.availableStories.Count && Account.Current.HasStorySave(currentAnthology.header.availableStories[i]))
                {
                    Account.Current.GetStorySave2(currentAnthology.header.availableStories[i], -1).SetFlagBoth(true);
                }
            }

            Account.Current.GetOrAddStory(currentAnthology.header.index).SetProgressAt(0, -1);
        }

        Account.Current.DiscardPendingChanges();
        UpdateFocusedAnthology(focusedPreview);
        OnPlayClickStart();
    }

    private IEnumerator StartDeferredLobbyRoutine()
    {
        return DeferredLobbyRoutine();
    }

    private void RefreshPageIndicatorsDeferred()
    {
        StopLobbyParticles();
    }

    private bool IsPageIndicatorCentered()
    {
        try
        {
            if (null == pageIndicatorsParent || pageIndicatorsParent.childCount == 0)
            {
                return false;
            }

            if (DisplayQualityManager.GetAspectRatio() >= 2.16)
            {
                return true;
            }

            int lastIndex = pageIndicatorsParent.childCount - 1;
            int middleIndex = lastIndex / 2;
            foreach (Transform indicator in pageIndicatorsParent)
            {
                if (indicator.GetChild(0).gameObject.activeSelf)
                {
                    int siblingIndex = indicator.GetSiblingIndex();
                    if (siblingIndex == middleIndex)
                    {
                        return true;
                    }

                    if (siblingIndex > 0 && siblingIndex < lastIndex)
                    {
                        return true;
                    }

                    return false;
                }
            }

            return true;
        }
        catch (Exception)
        {
            return true;
        }
    }

    private void ShowAppErrorPopup()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();
        CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("app42error") + " (" + Account.Current.Email + ")", LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"), new UnityEngine.Events.UnityAction(OnRefreshRequested), new UnityEngine.Events.UnityAction(OnRefreshRequested), ViewId.popupBackendErrorGetDefaultBundles, 0f);
    }

    private bool CanShowStorySplash(AssetAnthology anthology)
    {
        try
        {
            if (null == anthology)
            {
                return false;
            }

            if (GameBalanceConfig.GetSharedInstance().IsEpisodeComplete())
            {
                return true;
            }

            if (!anthology.splashLowEndVersionAvailable)
            {
                return true;
            }

            if (GameBalanceConfig.GetSharedInstance().IsGmmdSet() || DeviceTierUtility.IsNotchDevice())
            {
                return false;
            }

            return DeviceTierUtility.GetAlternateDeviceTier() == GraphicsQualityTier.High;
        }
        catch (Exception ex)
        {
            AppUtilities.LogExceptionPrefixNo(ex);
            return true;
        }
    }
}
