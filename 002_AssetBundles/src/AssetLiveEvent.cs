/*
 * Holds the editor-authored settings for one live event as a ScriptableObject asset, with start
 * and end dates kept as UTC strings.
 */
using UnityEngine;

/// <summary>
/// Adds an entry to the Unity Create Asset menu so these assets can be made in the editor.
/// </summary>
[UnityEngine.CreateAssetMenu(fileName = "assetLiveEventX", menuName = "ROMANCE/Create assetLiveEventX", order = 1)]
public class AssetLiveEvent : ScriptableObject
{
	public LiveEventReward eventType;

	public int contentIndex;

	public string extraData;

	public string liveEventId;

	public int minRevision;

	public string startDateUTC;

	public string endDateUTC;

	public int priority;

	public int featureCount;

	public int previewSeconds;

	public bool eventIsHidden;

	public bool timerIsHidden;

	public bool lowEndVersionAvailable;

	public int useMessageV2Text;

	public string secret = "";

	public string supportedLanguages = "";

	public string freePassIndex = "-1";

	public string openUrlOnClick = "";
}
