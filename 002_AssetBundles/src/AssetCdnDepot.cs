/*
 * Editor-created asset that stores an index string, five CDN depot URL strings, a minimum revision
 * number and a forget flag as public fields, with no logic of its own.
 */
using DG.Tweening;using System;using System.Reflection;using System.Text.RegularExpressions;using UnityEngine;using System.Linq;using System.Collections.Generic;using System.Text;
[CreateAssetMenu(fileName = "assetCdnDepotX", menuName = "ROMANCE/Create assetCdnDepotX", order = 1)]
public class AssetCdnDepot: ScriptableObject {
    public string index;
    public string cdnDepotUrl0;
    public string cdnDepotUrl1;
    public string cdnDepotUrl2;
    public string cdnDepotUrl3;
    public string cdnDepotUrl4;
    public int minRevision;
    public bool forget;
}
