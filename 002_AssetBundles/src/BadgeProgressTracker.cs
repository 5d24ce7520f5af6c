/*
 * Tracks which numbered social badges the player has earned and how far along each unearned one
 * is, as an integer percentage per badge id. LoadBadgeDataByLanguage rebuilds everything from the
 * session: it picks the badge anthology list for the selected language, clears state, then runs
 * each badge check in turn, ending with the final badge and a consistency flag.
 * OnLoveInterestIncreased later updates badges 5 to 7 from per-anthology counters that the load
 * set to zero. Every grant goes through GrantSocialBadge, which records the id and, only if the
 * session's BadgeSprites does not already hold the badge's string, logs an analytics event, marks
 * the session dirty and queues a profile message.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class BadgeProgressTracker {
    #region Singleton
    private static BadgeProgressTracker instance;
    /// <summary>
    /// Instance, GetInstance and GetSharedInstance all lazily create and return the same single
    /// tracker.
    /// </summary>
    public static BadgeProgressTracker Instance {
        get {
            if (instance == null)
                instance = new BadgeProgressTracker();
            return instance;
        }
    }
    public static BadgeProgressTracker GetInstance() {
        if (instance == null)
            instance = new BadgeProgressTracker();
        return instance;
    }
    public static BadgeProgressTracker GetSharedInstance() {
        if (instance == null)
            instance = new BadgeProgressTracker();
        return instance;
    }
    #endregion Singleton
    /// <summary>
    /// Ids granted since the last load; a badge id appears at most once because GrantSocialBadge
    /// returns early on duplicates.
    /// </summary>
    public List<int> grantedBadges = new List<int>();
    /// <summary>
    /// Parallel to badgeAnthologyIds: counter i counts distinct love-interest events for anthology
    /// badgeAnthologyIds[i]. Both arrays are null together when the list is empty or failed to
    /// parse.
    /// </summary>
    private int[] anthologyCounters;
    private int[] badgeAnthologyIds;
    /// <summary>
    /// Progress percentage indexed directly by badge id, so ids 0 to 999 fit; revision badges use
    /// slots from 100 up.
    /// </summary>
    private int[] badgeProgress = new int[1000];
    /// <summary>
    /// Combined text keys of events already counted, so a repeated event raises no counter twice.
    /// </summary>
    private List<string> countedEventKeys = new List<string>();
    /// <summary>
    /// Set at the end of every load, so later loads return at once until ResetBusy or ClearBusy
    /// clears it.
    /// </summary>
    private bool isBusy = false;
    /// <summary>
    /// These five readers are identical and return the slot for a badge id; an index outside 0 to
    /// 999 throws.
    /// </summary>
    public int GetProgressForSlotIndex(int index) {
        return badgeProgress[index];
    }
    public int GetProgressForSlot(int index) {
        return badgeProgress[index];
    }
    public int GetProgressForIndex(int index) {
        return badgeProgress[index];
    }
    public int GetProgressForBadgeId(int index) {
        return badgeProgress[index];
    }
    public int GetProgressForBadge(int index) {
        return badgeProgress[index];
    }
    public void GrantSocialBadge(int badgeId) {
        try {
            // The id is recorded even when no notification follows, so the final-badge and
            // mismatch counts include badges already shown before.
            if (grantedBadges.Contains(badgeId))
                return;
            grantedBadges.Add(badgeId);
            bool isNew = true;
            // Badge 3 gives "socialbadge3"; badge 1 also gets the session's birth year appended.
            string achievementString = ("socialbadge" + badgeId.ToString());
            if (badgeId == 1) {
                achievementString += Account.Current.CurrentSession.BirthYear.ToString();
            }
            // A badge counts as new only if no BadgeSprites entry exactly equals its string, so
            // badges already saved to the session are not announced again after a reload.
            for (int i = 0; i < Account.Current.CurrentSession.BadgeSprites.Count; i++) {
                if (((string)Account.Current.CurrentSession.BadgeSprites[i]).Equals(achievementString)) {
                    isNew = false;
                    break;
                }
            }
            if (isNew) {
                FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.socBadges.ToString(), DiagnosticEvent.bdgUnlock.ToString(), achievementString, false, false);
                Account.Current.CurrentSession.IsDirty = true;
                NotificationQueue.Instance.EnqueueCollectibleMessage(ProfileMessageType.profileMessageNewBadge, badgeId, achievementString);
            }
        } catch (Exception ex) {
            AppUtilities.LogExceptionWithPrefix(ex);
        }
    }
    /// <summary>
    /// The order of checks matters: the anthology ids must be parsed before badges 3, 4 and 8 read
    /// them, and grantedBadges must hold every other grant before GrantFinalBadgeIfReady and
    /// FlagIfLockedMismatch compare counts.
    /// </summary>
    public void LoadBadgeDataByLanguage() {
        if (isBusy) {
            return;
        }

        try {
            // Every slot is zeroed first, so a badge whose check does not run this time shows 0
            // rather than a stale value.
            for (int i = 0; i < badgeProgress.Length; i++) {
                badgeProgress[i] = 0;
            }
            // setup input data
            try {
                if (LanguageManager.SharedInstance.GetSelectedLanguage() == Language.ru) {
                    badgeAnthologyIds = AppUtilities.ParseDelimitedInts(AssetsManager.Instance.lobbyDataAsset.completedAnthologiesForBadgesRu, (char)44);
                } else if (LanguageManager.SharedInstance.GetSelectedLanguage() == Language.tr) {
                    badgeAnthologyIds = AppUtilities.ParseDelimitedInts(AssetsManager.Instance.lobbyDataAsset.completedAnthologiesForBadgesTr, (char)44);
                } else if (LanguageManager.SharedInstance.GetSelectedLanguage() == Language.es) {
                    badgeAnthologyIds = AppUtilities.ParseDelimitedInts(AssetsManager.Instance.lobbyDataAsset.completedAnthologiesForBadgesEs, (char)44);
                } else if (LanguageManager.SharedInstance.GetSelectedLanguage() == Language.pl) {
                    badgeAnthologyIds = AppUtilities.ParseDelimitedInts(AssetsManager.Instance.lobbyDataAsset.completedAnthologiesForBadgesPl, (char)44);
                } else if (LanguageManager.SharedInstance.GetSelectedLanguage() == Language.ro) {
                    badgeAnthologyIds = AppUtilities.ParseDelimitedInts(AssetsManager.Instance.lobbyDataAsset.completedAnthologiesForBadgesRo, (char)44);
                } else if (LanguageManager.SharedInstance.GetSelectedLanguage() == Language.cz) {
                    badgeAnthologyIds = AppUtilities.ParseDelimitedInts(AssetsManager.Instance.lobbyDataAsset.completedAnthologiesForBadgesCz, (char)44);
                } else if (LanguageManager.SharedInstance.GetSelectedLanguage() == Language.de) {
                    badgeAnthologyIds = AppUtilities.ParseDelimitedInts(AssetsManager.Instance.lobbyDataAsset.completedAnthologiesForBadgesDe, (char)44);
                } else if (LanguageManager.SharedInstance.GetSelectedLanguage() == Language.fr) {
                    badgeAnthologyIds = AppUtilities.ParseDelimitedInts(AssetsManager.Instance.lobbyDataAsset.completedAnthologiesForBadgesFr, (char)44);
                } else {
                    badgeAnthologyIds = AppUtilities.ParseDelimitedInts(AssetsManager.Instance.lobbyDataAsset.completedAnthologiesForBadgesEn, (char)44);
                }

                // An empty list is treated like a failed parse: both arrays become null, which
                // later skips badges 4 and 8 and makes OnLoveInterestIncreased return early.
                if (badgeAnthologyIds.Length > 0) {
                    anthologyCounters = new int[badgeAnthologyIds.Length];
                    for (int i = 0; i < anthologyCounters.Length; ++i) {
                        anthologyCounters[i] = 0;
                    }
                } else {
                    anthologyCounters = null;
                    badgeAnthologyIds = null;
                }

            } catch (Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
                anthologyCounters = null;
                badgeAnthologyIds = null;
            }
            // end input data

            countedEventKeys = new List<string>();
            // Clearing the granted list lets the checks below grant again from scratch;
            // GrantSocialBadge's sprite check keeps this from repeating notifications.
            grantedBadges = new List<int>();
            // search for each badge
            for (int i = 0; i < Account.Current.CurrentSession.OfflineIds.Count; i++) {
                if (Account.Current.CurrentSession.OfflineIds[i].AsInt == 0) {
                    GrantSocialBadge(0);
                    break;
                }
            }
            GrantSocialBadge(1);
            for (int i = 0; i < Account.Current.CurrentSession.OfflineIds.Count; i++) {
                if (Account.Current.CurrentSession.OfflineIds[i].AsInt == 2) {
                    GrantSocialBadge(2);
                    break;
                }
            }
            UpdateProfileCollectionBadge();
            UpdateAnthologyEntriesBadge();
            if (badgeAnthologyIds != null) {
                int completedEpisodesCount = 0;
                List<int> discoveredAnthologYdata = Account.Current.GetCompletedAnthologyIds();
                for (int i = 0; i < badgeAnthologyIds.Length; i++) {
                    if (discoveredAnthologYdata.Contains(badgeAnthologyIds[i])) {
                        completedEpisodesCount++;
                    }
                }
                // Badge 8 needs every badge anthology among the account's completed anthologies.
                // With 2 of 3 done, 66.67 rounds up to 67.
                if (completedEpisodesCount >= badgeAnthologyIds.Length) {
                    GrantSocialBadge(8);
                    badgeProgress[8] = 100;
                } else {
                    double progressPercent = ((double)completedEpisodesCount / (double)badgeAnthologyIds.Length * 100);
                    badgeProgress[8] = (int)Mathf.Ceil((float)progressPercent);
                    // Rounding up can reach 100 without completion (199 of 200 gives 99.5, then
                    // 100), so unfinished progress is held at 99 and only a grant shows 100.
                    if (badgeProgress[8] >= 100) {
                        badgeProgress[8] = 99;
                    }
                }
            }
            // Badge 9 is granted once the session's day streak ("drs", ImportantCount) reaches the
            // configured threshold for badge 9.
            if (Account.Current.CurrentSession.ImportantCount >=
                GameBalanceConfig.Instance.GetSbdgValue(9)) {
                GrantSocialBadge(9);
            }
            for (int i = 0; i < Account.Current.CurrentSession.OfflineIds.Count; i++) {
                if (Account.Current.CurrentSession.OfflineIds[i].AsInt == 10) {
                    GrantSocialBadge(10);
                    break;
                }
            }
            UpdateRevisionAchievements();
            // Must follow all other grants this load, because it compares grantedBadges.Count.
            GrantFinalBadgeIfReady();
            FlagIfLockedMismatch();
        } catch (Exception ex) {
            AppUtilities.LogExceptionWithPrefix(ex);
        }
        isBusy = true;
    }
    public void OnLoveInterestIncreased(TextPair progressEvent) {
        try {
            // Both arrays come from LoadBadgeDataByLanguage; before a load, or when the list was
            // empty, nothing is counted.
            if (anthologyCounters == null || badgeAnthologyIds == null) {
                AppUtilities.DiscardNoticeB("IncreaseLoveInterestCounter(): input data not initialized.");
                return;
            }
            if (countedEventKeys.Contains(progressEvent.BuildCombinedText23())) {
                return;
            } else {
                countedEventKeys.Add(progressEvent.BuildCombinedText23());
            }
            for (int i = 0; i < badgeAnthologyIds.Length; i++) {
                // The event's PendingCount is matched against the anthology ids; an event for an
                // anthology not in the list is still recorded as seen but raises no counter.
                if (badgeAnthologyIds[i] == progressEvent.PendingCount) {
                    anthologyCounters[i]++;
                    break;
                }
            }
            // Badges 5, 6 and 7 need every anthology counter to reach at least 1, 2 and 3. With
            // counters [2,1,0], badge 5 shows 67, badge 6 34 and badge 7 0. A badge already
            // granted is not recomputed.
            if (!grantedBadges.Contains(5))
			{
                bool completed = true;
                int completedEpisodesCount = 0;
                for (int i = 0; i < anthologyCounters.Length; ++i) {
                    if (anthologyCounters[i] < 1) {
                        completed = false;
                    } else {
                        completedEpisodesCount++;
                    }
                }
                if (completed) {
                    GrantSocialBadge(5);
                    badgeProgress[5] = 100;
                } else {
                    double progressPercent = ((double)completedEpisodesCount / (double)anthologyCounters.Length * 100);
                    badgeProgress[5] = (int)Mathf.Ceil((float)progressPercent);
                    if (badgeProgress[5] >= 100) {
                        badgeProgress[5] = 99;
                    }
                }
            }
            if (!grantedBadges.Contains(6))
			{
                bool completed = true;
                int completedEpisodesCount = 0;
                for (int i = 0; i < anthologyCounters.Length; ++i) {
                    if (anthologyCounters[i] < 2) {
                        completed = false;
                    } else {
                        completedEpisodesCount++;
                    }
                }
                if (completed) {
                    GrantSocialBadge(6);
                    badgeProgress[6] = 100;
                } else {
                    double progressPercent = ((double)completedEpisodesCount / (double)anthologyCounters.Length * 100);
                    badgeProgress[6] = (int)Mathf.Ceil((float)progressPercent);
                    if (badgeProgress[6] >= 100) {
                        badgeProgress[6] = 99;
                    }
                }
            }
            if (!grantedBadges.Contains(7))
			{
                bool completed = true;
                int completedEpisodesCount = 0;
                for (int i = 0; i < anthologyCounters.Length; ++i) {
                    if (anthologyCounters[i] < 3) {
                        completed = false;
                    } else {
                        completedEpisodesCount++;
                    }
                }
                if (completed) {
                    GrantSocialBadge(7);
                    badgeProgress[7] = 100;
                } else {
                    double progressPercent = ((double)completedEpisodesCount / (double)anthologyCounters.Length * 100);
                    badgeProgress[7] = (int)Mathf.Ceil((float)progressPercent);
                    if (badgeProgress[7] >= 100) {
                        badgeProgress[7] = 99;
                    }
                }
            }
        } catch (Exception ex) {
            AppUtilities.LogExceptionWithPrefix(ex);
        }
    }
    public void SetBusy() {
        isBusy = true;
    }
    public void ResetBusy() {
        isBusy = false;
    }
    public void ClearBusy() {
        isBusy = false;
    }
    public void UpdateRevisionAchievements() {
        try {
            // For each bundle i within the app's revision and flagged, badge 100 + i is granted
            // when all of its listed ids are reviewed; otherwise its slot gets the reviewed
            // percentage rounded up.
            int bundleCount = RecordCatalog.Instance.CountBundleOrZero();
            for (int i = 0; i < bundleCount; i++) {
                if (RecordCatalog.Instance.IsRevisionWithinAt(i, AppManager.Instance.GetRevision()) &&
                    RecordCatalog.Instance.IsFlaggedAt(i)) {
                    if (EntryNavigator.Instance.AllIdsReviewed(RecordCatalog.Instance.ReadAvcList(i))) {
                        GrantSocialBadge(100 + i);
                    } else {
                        badgeProgress[100 + i] = (int)Mathf.Ceil(EntryNavigator.Instance.PercentReviewed(RecordCatalog.Instance.ReadAvcList(i)));
                    }
                }
            }
        } catch (Exception ex) {
            AppUtilities.LogExceptionWithPrefix(ex);
        }
    }
    public void GrantFinalBadgeIfReady() {
        // Grants badge 499 only when the granted count is exactly one less than the asset's count,
        // so it fires at that one point and not once more badges are granted.
        if (AssetsManager.Instance.lobbyDataAsset.CountBadgesWithSprites13() - 1 == grantedBadges.Count) {
            GrantSocialBadge(499);
        }
    }
    public void FlagIfLockedMismatch() {
        // Marks the session dirty when the number of sprite entries without "locked" differs from
        // the number of badges granted this load.
        if (CountUnlockedBadges(Account.Current.CurrentSession.BadgeSprites) != grantedBadges.Count) {
            Account.Current.CurrentSession.IsDirty = true;
        }
    }
    int CountUnlockedBadges(JSONArray badgeList) {
        int count = 0;
        for (int i = 0; i < badgeList.Count; i++) {
            // Any entry containing "locked" anywhere in its string is left uncounted.
            if (!((string)badgeList[i]).Contains("locked")) {
                count++;
            }
        }
        return count;
    }
    /// <summary>
    /// Badge 3 compares the player's owned cards with the achievement count, both limited to the
    /// badge anthology ids. Progress is set before the comparison so that the grant can override it
    /// with 100.
    /// </summary>
    void UpdateProfileCollectionBadge() {
        try {
            int ownedCardCount = Account.Current.CurrentSession.CountOwnedCards(badgeAnthologyIds);
            int achievementCount = AssetQueries.CountAchievements(AssetsManager.Instance.profileDataAsset.LoadAvailableAchievementNames(), badgeAnthologyIds);
            double progressPercent = ((double)ownedCardCount / (double)achievementCount * 100);
            badgeProgress[3] = (int)Mathf.Ceil((float)progressPercent);
            // At or above the target grants the badge; otherwise a rounded-up 100 is held at 99 as
            // in the other badges.
            if (ownedCardCount >= achievementCount) {
                GrantSocialBadge(3);
                badgeProgress[3] = 100;
            } else if (badgeProgress[3] >= 100) {
                badgeProgress[3] = 99;
            }
        } catch (Exception ex) {
            AppUtilities.LogExceptionWithPrefix(ex);
        }
    }
    void UpdateAnthologyEntriesBadge() {
        // Unlike badge 3, badge 4 is skipped entirely without an anthology list, keeping its slot
        // at 0.
        if (badgeAnthologyIds == null) {
            return;
        }
        List<StepLibrary> myAnthologies = Account.Current.CurrentSession.GetBadges();

        int reachedEpisodesCount = 0;
        for (int aI = 0; aI < myAnthologies.Count; ++aI) {
            // Only the first library with Tally 5 is examined; the break below stops the outer
            // loop after it.
            if (myAnthologies[aI].Tally == 5) {
                // Counts each badge anthology id at most once if any entry's Primary matches it.
                // With ids [4,7,9] and entries holding 4 and 9, two are reached, so progress is
                // 67.
                for (int i = 0; i < badgeAnthologyIds.Length; i++) {
                    for (int j = 0; j < myAnthologies[aI].Entries.Count; j++) {
                        if (badgeAnthologyIds[i] == myAnthologies[aI].Entries[j].Primary) {
                            reachedEpisodesCount++;
                            break;
                        }
                    }
                }
                break;
            }
        }

        if (reachedEpisodesCount >= badgeAnthologyIds.Length) {
            GrantSocialBadge(4);
            badgeProgress[4] = 100;
        } else {
            double progressPercent = ((double)reachedEpisodesCount / (double)badgeAnthologyIds.Length * 100);
            badgeProgress[4] = (int)Mathf.Ceil((float)progressPercent);
            if (badgeProgress[4] >= 100) {
                badgeProgress[4] = 99;
            }
        }
    }
}
