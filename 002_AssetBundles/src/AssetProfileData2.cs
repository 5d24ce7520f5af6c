/*
 * A ScriptableObject asset holding profile card sprites, one of which is found by a name built
 * from an index.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "assetProfileData2", menuName = "ROMANCE/Create assetProfileData2", order = 1)]
public class AssetProfileData2 : ScriptableObject
{
    #region public fields
    public List<Sprite> publicProfileCards;
    #endregion

    #region get methods
    public Sprite GetUserPublicProfileCardSprite(int findindex)
    {
        if (publicProfileCards != null && publicProfileCards.Count > 0)
        {
            for (int i = 0; i < publicProfileCards.Count; i++)
            {
                // Index 3 matches a sprite named userpublicprofilecard3.
                if (publicProfileCards[i].name.Equals("userpublicprofilecard" + findindex.ToString()))
                {
                    return publicProfileCards[i];
                }
            }

            // No name matched, so the first sprite is the fallback.
            return publicProfileCards[0];
        }

        // Reached only for a null or empty list.
        return null;
    }
    #endregion
}
