/*
 * Two coroutines prepare a download batch. Each one resets the shared loading-progress snapshot,
 * shows a connecting animation and waits 0.2 seconds. It then queues bundles on the AssetsManager
 * singleton, sets the progress rate and range, and starts the batch with success and failure
 * callbacks. One coroutine queues a collectable-card bundle for each visible entry. The other
 * queues cutscene and story-pack bundles read from pendingCutscene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;
using System;
using DG.Tweening;

public partial class ProfileItem2 : MonoBehaviour
{
    IEnumerator DownloadViewMissionMethod()
    {
        // Runs before anything is queued, so the snapshot's batch size is zero at the start of
        // this run.
        AssetsManager.Instance.GetLoadingProgressSnapshot().SetBatchSizeClear(0);


        // The incoming-gift mode shows the hint animation with an empty hint. Every other mode
        // shows the progress animation.
        if (cardViewMode == GiftCardAction.viewGiftCardAsIncomingGift)
        {
            CommonUserInterface.Instance.ShowConnectingAnimationWithHint("", 0);
        }
        else
        {
            CommonUserInterface.Instance.ShowConnectingAnimationWithProgress(96);
        }

        // Yielding here lets the animation begin before the queuing work runs on this coroutine.
        yield return new WaitForSeconds(0.2f);


        List<ActionRecord> deckItems;
        int j;

        // Queues one card bundle for each visible entry, keyed by its Index. With no visible
        // entries nothing is queued, but the batch is still started.
        deckItems = EntryNavigator.Instance.GetVisibleEntries();
        for (j = 0; j < deckItems.Count; j++)
        {
            AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleCollectableCard, deckItems[j].Index, -1, DownloadProceedMode.startDownloadAndProceed, false, false, false, null, -1, false, "", false, false);
        }

        // Rate and 0–1 range are set after queuing, just before the batch starts.
        AssetsManager.Instance.GetLoadingProgressSnapshot().ApplyRatePresetFast(SpeedLevel.Fast);
        AssetsManager.Instance.GetLoadingProgressSnapshot().SetValueRange(0.0f, 1.0f);

        // The coroutine does not wait for the batch. The outcome arrives only through these
        // callbacks.
        AssetsManager.Instance.DownloadQueuedAssetBundles(onAllCollectableCardsDownloadSuccess, onAllCollectableCardsDownloadFailed, false);

    }
    /// <summary>
    /// Nested in ProfileItem2, so outside code refers to it as ProfileItem2.PageType.
    /// </summary>
    public enum PageType
    {
        MyProfile
       , RandomProfile
       , HallOfFamePage
       , HallOfFameProfile
       , FriendsPage
       , FriendProfile

    }
    IEnumerator DownloadReceiveMissionMethod()
    {
        AssetsManager.Instance.GetLoadingProgressSnapshot().SetBatchSizeClear(0);


        CommonUserInterface.Instance.ShowConnectingAnimationWithProgress(96);

        yield return new WaitForSeconds(0.2f);


        // The cutscene view bundle is queued first, with -1 for both numbers, not taken from
        // pendingCutscene.
        AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleCutsceneView, -1, -1, DownloadProceedMode.finishDownloadAndProceed, false, true, false, null, -1, false, "", false, false);

        // The title pack is always queued, so pendingCutscene must be set before this coroutine
        // starts.
        AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleStoryAssetPack, this.pendingCutscene.ReadTitleAspNumber(), this.pendingCutscene.ReadTitleAspSuffixNumber(), DownloadProceedMode.finishDownloadAndProceed, false, true, false, null, -1, false, "", false, false);

        // The code pack is queued only when both numbers are non-negative and Caption is
        // non-empty; a prefix of -1 skips it. A null Caption throws here.
        if (this.pendingCutscene.ReadCodePrefixNumber() >= 0 && this.pendingCutscene.ReadCodeAspNumber() >= 0 && this.pendingCutscene.Caption.Length > 0)
        {
            AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleStoryAssetPack, this.pendingCutscene.ReadCodePrefixNumber(), this.pendingCutscene.ReadCodeAspNumber(), DownloadProceedMode.finishDownloadAndProceed, true, true, false, null, -1, false, "", false, false);
        }
        // The same rule applies to the extra pack, gated on Detail instead of Caption.
        if (this.pendingCutscene.ReadExtraAbsNumber() >= 0 && this.pendingCutscene.ReadExtraAspNumber() >= 0 && this.pendingCutscene.Detail.Length > 0)
        {
            AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleStoryAssetPack, this.pendingCutscene.ReadExtraAbsNumber(), this.pendingCutscene.ReadExtraAspNumber(), DownloadProceedMode.finishDownloadAndProceed, true, true, false, null, -1, false, "", false, false);
        }

        // The link pack needs only two non-negative numbers and no text check. It goes through the
        // no-skip call, whose last argument is DeviceTierUtility.IsBlockedByPolicy().
        if (this.pendingCutscene.ReadLinkAbsNumber() >= 0 && this.pendingCutscene.ReadLinkAspNumber() >= 0)
        {
            AssetsManager.Instance.QueueAssetBundleDownloadNoSkip(AssetBundleKind.AssetBundleStoryAssetPack, this.pendingCutscene.ReadLinkAbsNumber(), this.pendingCutscene.ReadLinkAspNumber(), DownloadProceedMode.finishDownloadAndProceed, true, true, false, null, -1, "", false, DeviceTierUtility.IsBlockedByPolicy());
        }

        // The activate entry, with 0 and 0, is queued after every story pack.
        AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleStoryAssetPackActivate, 0, 0, DownloadProceedMode.finishDownloadAndProceed, false, false, false, null, -1, false, "", false, false);


        AssetsManager.Instance.GetLoadingProgressSnapshot().ApplyRatePresetFast(SpeedLevel.Fast);
        AssetsManager.Instance.GetLoadingProgressSnapshot().SetValueRange(0.0f, 1.0f);

        AssetsManager.Instance.DownloadQueuedAssetBundles(onCutsceneAssetsDownloadSuccess, onCutsceneAssetsDownloadFailed, false);

    }
}
