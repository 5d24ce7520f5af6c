using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

[CreateAssetMenu(fileName = "assetAnthologyXAvatarHeader", menuName = "ROMANCE/Create assetAnthologyXAvatarHeader", order = 1)]
public class AssetAnthologyAvatarHeader : ScriptableObject
{
	public int index;
}
