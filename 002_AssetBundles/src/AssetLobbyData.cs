/*
 * A Unity ScriptableObject asset holds the lobby's data: per-language text, sprite lists for
 * social stats, badges and card rarities, and outbound store, social and legal links. Its lookup
 * methods only read these serialized lists, mostly by index. The badge methods walk
 * socialStatsBadges, where each entry carries an unlocked list (sprites) and a locked list
 * (spritesLocked). CountBadgesWithSprites13 also consults the RecordCatalog and AppManager
 * singletons, so it must run only after those exist.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The attribute adds a Create menu entry in the editor, so designers create and fill instances as
/// assets.
/// </summary>
[CreateAssetMenu(fileName = "assetLobbyData", menuName = "ROMANCE/Create assetLobbyData", order = 1)]
public class AssetLobbyData : ScriptableObject
{
    /// <summary>
    /// Each language gets its own string field, with the suffix naming the language; there is no
    /// fallback between them here.
    /// </summary>
    public string nextUpdateIntervalEn;
    public string nextUpdateIntervalRu;
    public string nextUpdateIntervalTr;
    public string nextUpdateIntervalPl;
    public string nextUpdateIntervalEs;
    public string nextUpdateIntervalDe;
    public string nextUpdateIntervalRo;
    public string nextUpdateIntervalCz;
    public string nextUpdateIntervalFr;
    public string updateWelcomeId;
    public string updateWelcomeSupportedLangs;
    public Sprite updateWelcomeSprite;
    /// <summary>
    /// The level and rank lists are indexed by the tier that StepLibrary.ClassifyTier returns, not
    /// by the raw level.
    /// </summary>
    public List<Sprite> socialStatsLevelSprites;
    public List<Sprite> socialStatsRankSprites;
    public List<Sprite> achievementLockedSprites;
    public int maxAnthologyIndex;

    /// <summary>
    /// Badges are scanned in list order, and within each badge the unlocked sprites come before the
    /// locked ones, so a name present in both lists returns the unlocked sprite. Names are compared
    /// exactly with string.Equals, and null means no badge holds the name.
    /// </summary>
    public Sprite FindBadgeSpriteByName21(string spriteName)
    {
        for (int a = 0; a < socialStatsBadges.Count; a++)
        {
            if (socialStatsBadges[a].sprites.Count > 0)
            {
                for (int b = 0; b < socialStatsBadges[a].sprites.Count; b++)
                {
                    if (socialStatsBadges[a].sprites[b].name.Equals(spriteName))
                    {
                        return socialStatsBadges[a].sprites[b];
                    }
                }
            }

            if (socialStatsBadges[a].spritesLocked.Count > 0)
            {
                for (int c = 0; c < socialStatsBadges[a].spritesLocked.Count; c++)
                {
                    if (socialStatsBadges[a].spritesLocked[c].name.Equals(spriteName))
                    {
                        return socialStatsBadges[a].spritesLocked[c];
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// The type picks the badge and the stage picks a sprite, from the unlocked list if completed
    /// and the locked list otherwise. For example, type 2, stage 1, completed false returns
    /// socialStatsBadges[2].spritesLocked[1]. Indices past the end return null, but a negative
    /// index reaches the List indexer and throws.
    /// </summary>
    public Sprite GetBadgeSprite20(int type, int stage, bool completed)
    {
        if (type < socialStatsBadges.Count)
        {
            if (completed)
            {
                if (stage < socialStatsBadges[type].sprites.Count)
                {
                    return socialStatsBadges[type].sprites[stage];
                }
            }
            else
            {
                if (stage < socialStatsBadges[type].spritesLocked.Count)
                {
                    return socialStatsBadges[type].spritesLocked[stage];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// There is no range check, so a type outside the list throws.
    /// </summary>
    public Sprite GetCollectableCardRaritySprite1(int type)
    {
        return collectableCardRaritiesSprites[type];
    }

    /// <summary>
    /// The tier mapping lets many levels share one sprite; GetSocialStatsLevelSprite2 instead
    /// indexes the same list directly.
    /// </summary>
    public Sprite GetSocialStatsLevelSprite16(int levelIndex)
    {
        return socialStatsLevelSprites[StepLibrary.ClassifyTier(levelIndex)];
    }

    public Sprite GetSocialStatsLevelSprite2(int index)
    {
        return socialStatsLevelSprites[index];
    }

    public string completedAnthologiesForBadgesEn;
    public string completedAnthologiesForBadgesRu;
    public string completedAnthologiesForBadgesTr;
    public string completedAnthologiesForBadgesPl;
    public string completedAnthologiesForBadgesRo;
    public string completedAnthologiesForBadgesEs;
    public string completedAnthologiesForBadgesCz;
    public string completedAnthologiesForBadgesDe;
    public string completedAnthologiesForBadgesFr;

    public Sprite GetSocialStatsRankSprite5(int levelIndex)
    {
        return socialStatsRankSprites[StepLibrary.ClassifyTier(levelIndex)];
    }

    /// <summary>
    /// A badge counts when it has at least one unlocked sprite. Positions 100–199 also need a live
    /// achievement with id a - 100: for a = 105 and max = 3, id 5 is at or past max and is skipped.
    /// Below max, the catalog must accept the current app revision and flag that id. All other
    /// positions count on sprites alone.
    /// </summary>
    public int CountBadgesWithSprites13()
    {
        int max = RecordCatalog.Instance.CountBundleOrZero();
        int count = 0;
        for (int a = 0; a < socialStatsBadges.Count; a++)
        {
            bool occupied = true;
            if (a >= 100 && a < 200)
            {
                int currentAchievementId = a - 100;
                if (currentAchievementId < max)
                {
                    if (!RecordCatalog.Instance.IsRevisionWithinAt(currentAchievementId,
                            AppManager.Instance.GetRevision()) || !RecordCatalog.Instance
                            .IsFlaggedAt(currentAchievementId))
                    {
                        occupied = false;
                    }
                }
                else
                {
                    occupied = false;
                }
            }

            if (occupied)
            {
                if (socialStatsBadges[a].sprites.Count > 0)
                {
                    count++;
                }
            }
        }

        return count;
    }

    public bool fallbackToProfileDataIcons;
    public List<Sprite> collectableCardRaritiesSprites;
    public int maxCollectableCardId;
    /// <summary>
    /// Each entry's position is its badge type in GetBadgeSprite20, and positions 100–199 stand for
    /// achievement ids in CountBadgesWithSprites13.
    /// </summary>
    public List<SocialStatBadge> socialStatsBadges;
    public Sprite unknownProfileIconSprite;
    public List<Sprite> specialCurrenciesSprites;
    /// <summary>
    /// These initializers are only defaults, because values saved in the asset replace them when it
    /// loads.
    /// </summary>
    public string standalonePageLink = "https://studio.example/en/projects/romance-club";
    public string steamPageLink = "https://store.steampowered.com/app/YOUR_STEAM_APP_ID/";
    public string googlePlayAppLinkCustom = "market://details?id=com.example.sails.pirate.adventure";
    public string amazonAppLinkCustom = "https://amazon.com/dp/YOUR_AMAZON_ASIN/";
    public string iTunesApplLinkCustom = "itms-apps://itunes.apple.com/app/idYOUR_APP_STORE_ID";
    public string newsletterSignUpEn = "https://shorturl.at/EXAMPLEEN";
    public string newsletterSignUpRu = "https://shorturl.at/EXAMPLERU";
    public string facebookLink = "https://facebook.com/profile.php?id=YOUR_FACEBOOK_PAGE_ID";
    public string tiktokLink = "https://tiktok.com/@example_account";
    public string telegramLink = "https://telegram.me/example_account";
    public string vkontakteLink = "https://vk.com/example_account";
    public string blueskyLink = "https://bsky.app/profile/example-account.bsky.social";
    public string redditLink = "https://reddit.com/r/ExampleCommunity/";
    public string instagramLink = "https://instagram.com/_u/example_account/";
    public string twitterLink = "https://x.com/example_account";
    public string tumblrLink = "https://www.tumblr.com/example-account";
    public string pinterestLink = "https://www.pinterest.com/example_account/";
    public string threadsLink = "https://www.threads.net/@example_account";
    public string youtubeLink = "https://www.youtube.com/channel/YOUR_YOUTUBE_CHANNEL_ID";
    public string onlineResourcesLink = "https://game.example/";
    public string onlineResourcesLinkEn = "https://game.example/en/";
    public string privacyLink = "https://studio.example/privacy/";
    public string termsLink = "https://studio.example/terms-of-use/";
}
