/*
 * Holds the settings of one live offer as a ScriptableObject asset made from the editor's Create
 * menu; it has no logic of its own.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "assetLiveOfferX", menuName = "ROMANCE/Create assetLiveOfferX", order = 1)]
public class AssetLiveOffer : ScriptableObject
{
    public LiveOfferKind offerType;

    public string liveOfferId;

    public string iapSku;

    public string offerSprite;

    public int minRevision;

    /// <summary>
    /// The start and end times are plain strings, and nothing here parses or checks them.
    /// </summary>
    public string startDateUTC;

    public string endDateUTC;

    public int priority;

    public int featureCount;

    public bool timerIsHidden;

    public bool showWhenOutOfResources;

    public bool showInPlacesOfInterest;

    public string titleId;

    public string bodyId;

    public string buttonId;
}
