/*
 * Static lookups over the asset lists held by AssetsManager.Instance, covering anthologies, story
 * headers and items, NPCs, avatar components and extensions, collectable cards, achievement
 * sprites and text tables. Each query scans its lists linearly and returns the first match. Many
 * fall back to the first element or to the first unlocked item instead of returning null. Two
 * pieces of shared static state live here. ScriptTables must be filled by AddScriptEntry before
 * GetString or GetScriptTable run, and FirstStoryCache is filled by SetFirstAnthologyStoryIndex
 * and read by GetFirstAnthologyStoryIndex before it falls back to a scan.
 */
using System.Collections.Generic;
using UnityEngine;

public class AssetQueries { 
/// <summary>
/// Parses the config value into a story index and delegates to the safe lookup, so an unknown story
/// still yields the first loaded anthology whenever at least one exists.
/// </summary>
public static AssetAnthology GetAnthologyByStory(ConfigRecord _config) { 
return GetAnthologyByStorySafe(_config.ParseIntOrCommaSplit());
} 
/// <summary>
/// Ten slots indexed by a LoadingHintCategory cast to int. Every slot stays null until the first
/// AddScriptEntry call creates all of them at once. GetString and GetScriptTable only ever probe
/// the first five slots.
/// </summary>
public static SequenceData[] ScriptTables = new SequenceData[10]; 
public static void AddScriptEntry(LoadingHintCategory _category, TextAsset _text) { 
JsonColumnStore scriptTable; 

// Testing slot 0 alone is enough because the loop below creates every slot together. GetString and
// GetScriptTable index these slots without null checks, so at least one AddScriptEntry call must
// happen before either of them runs.
if(null == ScriptTables[0]) { 

for (int i = 0; i < ScriptTables.Length; i++) { 
ScriptTables[i] = new SequenceData(); 
ScriptTables[i].Items = new List<JsonColumnStore>(); 
} 
} 
// remove potential duplicate from list 
for (int i = 0; i < ScriptTables[ (int)_category ].Items.Count; i++) { 
if(ScriptTables[ (int)_category ].Items[i].GetPrefix().Equals(_text.name)) { 
ScriptTables[ (int)_category ].Items.RemoveAt(i); 
break; 
} 
}  
scriptTable = new JsonColumnStore(); 
// The asset name is passed as both the second and the third argument. The duplicate check above
// and GetScriptTable both find tables again through GetPrefix.
scriptTable.LoadByIdColumn(_text.text, _text.name, _text.name); 
ScriptTables[ (int)_category ].Items.Add(scriptTable); 
} 
public static void UnloadAvatarExtensionPacks() {

// Asks AssetsManager to destroy the assets of the avatar extension pack bundle kind.
// UnloadAvatarPacks and UnloadStorySplashes follow the same pattern for their own kinds.
AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleAvatarExtensionPack, -1);
} 
/// <summary>
/// Matches on the asset's index field, not on its list position. Returns null when no live event
/// content has that index.
/// </summary>
public static AssetLiveEventContent GetLiveEventContent(int _index) { 
for (int i = 0; i < AssetsManager.Instance.liveEventContentAssets.Count; i++) { 
if(AssetsManager.Instance.liveEventContentAssets[i].index == _index) { 
return AssetsManager.Instance.liveEventContentAssets[i]; 
} 
} 
return null; 
} 
/// <summary>
/// Runs in two modes, chosen by whether _avatarComponentId is empty. With an empty id it returns
/// the first component that passes the type, anthology, exclusion and filter checks and is either
/// unlocked or whitelisted. With a whitelist present, only whitelisted components can be returned.
/// With an id, it collects every candidate visible through the save, finds the id among them and
/// steps to its neighbour in _avatarShuffleDirection, wrapping at both ends.
/// </summary>
public static AssetAvatarComponent AvatarShuffleSingle(string _avatarComponentId, AvatarPart _avatarComponentType, NavigationDirection _avatarShuffleDirection, AssetStoryHeader _header, AssetAnthologyHeader _assetAnthologyHeader, List<string> _whitelist, int _avatarComponentFilter, List<string> _excludedAvatarComponents) { 
bool BA_Is_Layout1HorizontalOnlyCase = false; 
SaveStateSync uah = null; 
if(null != _header) { 
// A story save is loaded only when a story header is given. Without one, exposable components are
// checked against the account's story record for the anthology instead (the last visibility term
// below).
uah = Account.Current.GetStorySave2(_header.index, -1); 
} 
// True exactly when the id is empty, which selects first-match mode. The id itself must not be
// null, since Length is read from it.
bool joystickAlsoAllowCosmetics = _avatarComponentId.Length == 0 ? true : false; 
List<AssetAvatarComponent> availableStories = new List<AssetAvatarComponent>(); 
for (int i = 0; i < AssetsManager.Instance.avatarPackAssets.Count; i++) { 
AssetAvatarPack avatarPack = AssetsManager.Instance.avatarPackAssets[i]; 
for (int j = 0; j < avatarPack.components.Count; j++) { 
if(avatarPack.components[j].type == _avatarComponentType) { 
// A negative anthologyFilter lets the component appear in any anthology. Otherwise the filter must
// equal the anthology header's resolved assets index. _assetAnthologyHeader is dereferenced here,
// so callers must supply it whenever a component has a non-negative filter.
if(avatarPack.components[j].anthologyFilter < 0 || avatarPack.components[j].anthologyFilter == _assetAnthologyHeader.ResolveAssetsIndexWithFallback()) { 
if(!_excludedAvatarComponents.Contains(avatarPack.components[j].id)) { 
// The filter check passes in four cases. The component's filter value is negative, it equals
// _avatarComponentFilter, there is no story header and the anthology ignores avatar filters in the
// lobby, or the anthology header's own filter matching accepts the component.
if(avatarPack.components[j].GetFilterValue01() < 0 || avatarPack.components[j].GetFilterValue01() == _avatarComponentFilter || ( ((null == _header) && (null != _assetAnthologyHeader) && _assetAnthologyHeader.ignoreAvatarFilterForLobby) || ((null != _assetAnthologyHeader) && _assetAnthologyHeader.IsAvatarMatchedByFilters(avatarPack.components[j], _header, _avatarComponentFilter)) ) ) { 
if(joystickAlsoAllowCosmetics) { 
if(BA_Is_Layout1HorizontalOnlyCase == true || avatarPack.components[j].exposition == AvatarVisibility.unlocked || ( (null != _whitelist) && _whitelist.Count > 0 ) ) { 
// In first-match mode with a whitelist, a non-whitelisted component is skipped and the scan
// carries on, so the result is always a whitelisted id.
if( (null != _whitelist) && _whitelist.Count > 0 ) { 
for (int k = 0; k < _whitelist.Count; k++) { 
if(_whitelist[k].Equals(avatarPack.components[j].id)) { 
return avatarPack.components[j]; 
} 
} 
} else { 
return avatarPack.components[j]; 
} 
} 
} else { 
// In shuffle mode a component is visible if a whitelist is present or it is unlocked. A hidden
// component is visible when the save's avatar for _avatarComponentFilter owns it. An exposable
// component is visible when the save holds it as an accessory, or, with no save, when the
// account's story for the anthology contains it.
if( BA_Is_Layout1HorizontalOnlyCase == true || (null != _whitelist) && _whitelist.Count > 0 || avatarPack.components[j].exposition == AvatarVisibility.unlocked || ( (null != uah) && avatarPack.components[j].exposition == AvatarVisibility.hidden && uah.Data.GetOrAddAvatar( _avatarComponentFilter ).HasComponent( avatarPack.components[j].id ) ) || ( (null != uah) && avatarPack.components[j].exposition == AvatarVisibility.exposable && uah.Data.HasAccessory( avatarPack.components[j].id ) ) || ( ( null == uah ) && avatarPack.components[j].exposition == AvatarVisibility.exposable && Account.Current.GetOrAddStory( _assetAnthologyHeader.ResolveAssetsIndexWithFallback() ).ContainsComponent( avatarPack.components[j].id ) ) ) { 
if( (null != _whitelist) && _whitelist.Count > 0 ) { 
for (int k = 0; k < _whitelist.Count; k++) { 
if(_whitelist[k].Equals(avatarPack.components[j].id)) { 
availableStories.Add(avatarPack.components[j]); 
// Stamps the owning pack's header onto each component as it becomes a candidate. This side effect
// happens even when no component is returned in the end.
avatarPack.components[j].SetPackHeader19(avatarPack.header); 
} 
} 
} else { 
availableStories.Add(avatarPack.components[j]); 
avatarPack.components[j].SetPackHeader19(avatarPack.header); 
} 
} 
} 
} 
} 
} 
} 
} 
} 
// Reaching this point in first-match mode means nothing qualified during the scan.
if(joystickAlsoAllowCosmetics) { 
return null; 
} 
// Example: with candidates [a, b, c] and id c, next wraps to a. With id a, prev wraps to c. With
// direction none, c itself is returned. An id that is not among the candidates falls through to
// null.
for (int i = 0; i < availableStories.Count; i++) { 
if(availableStories[i].id.Equals(_avatarComponentId)) { 
if(NavigationDirection.none == _avatarShuffleDirection) { 
return availableStories[i]; 
} else if(_avatarShuffleDirection == NavigationDirection.next) { 
if( i < availableStories.Count - 1 ) { 
return availableStories[i+1]; 
} else { 
return availableStories[0]; 
} 
} else if(_avatarShuffleDirection == NavigationDirection.prev) { 
if(i > 0) { 
return availableStories[i-1]; 
} else { 
return availableStories[availableStories.Count - 1]; 
} 
} 
} 
} 
// avatar component not found
return null; 
} 
/// <summary>
/// Returns true when every record's Index names a loaded collectable card, and returns false at the
/// first record that does not. A null or empty list counts as satisfied. Null card slots are
/// skipped rather than dereferenced.
/// </summary>
public static bool CovCardStateCheck(List<ActionRecord> _values) { 
if( (null == _values) || _values.Count == 0) { 
return true; 
} 
for (int i = 0; i < _values.Count; i++) { 
bool CollectableCardAssetFound = false; 
for (int j = 0; j < AssetsManager.Instance.collectableCardAssets.Count; j++) { 
if( (null != AssetsManager.Instance.collectableCardAssets[j]) && AssetsManager.Instance.collectableCardAssets[j].index == _values[i].Index) { 
CollectableCardAssetFound = true; 
break; 
} 
} 
if(!CollectableCardAssetFound) { 
return false; 
} 
} 
return true; 
} 
public static void UnloadAvatarPacks() {
AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleAvatarPack, -1);
} 
/// <summary>
/// With no table id, the first five category slots are searched in order and the first table that
/// has the key answers. With an id, only that table is consulted. Trailing newlines are trimmed
/// from the result. The literal "string_not_found" is returned when no table has the key or the
/// named table is not loaded.
/// </summary>
public static string GetString(string _key, string _id, Language _language) { 
if( (null == _id) || _id.Length == 0) { 
for (int i = 0; i < 5; i++) { 
for (int j = 0; j < ScriptTables[i].Items.Count; j++) { 
if(ScriptTables[i].Items[j].HasEntryByName(_key, _language)) { 
return AppUtilities.TrimTrailingNewlines(ScriptTables[i].Items[j].GetEntryByName(_key, _language)); 
} 
} 
} 
} else { 
JsonColumnStore scriptTable = GetScriptTable(_id); 
if(null != scriptTable) { 
return AppUtilities.TrimTrailingNewlines(scriptTable.GetEntryByName(_key, _language)); 
} 
} 
return "string_not_found"; 
} 
/// <summary>
/// Compares by reference against the mini preview list, so only the very same asset instance
/// counts, not one that merely shares its index.
/// </summary>
public static bool IsPlaybackAvailableForAnthology(AssetAnthologyPreview2 _AssetAssetAnthologyPreview2) { 
for (int i = 0; i < AssetsManager.Instance.anthologyPreview2AssetsMini.Count; i++) { 
if(AssetsManager.Instance.anthologyPreview2AssetsMini[i]==_AssetAssetAnthologyPreview2) { 
return true; 
} 
} 
return false; 
} 
/// <summary>
/// Negative story indexes are clamped to 0 before the search. When no anthology lists the story, a
/// notice is logged and the first loaded anthology is returned. Null comes back only when no
/// anthologies are loaded. Example: an input of -3 is searched as story 0.
/// </summary>
public static AssetAnthology GetAnthologyByStorySafe(int _storyIndex) { 
if(_storyIndex < 0) { 
_storyIndex = 0; 
} 
for (int i = 0; i < AssetsManager.Instance.anthologyAssets.Count; i++) { 
AssetAnthology anthology = AssetsManager.Instance.anthologyAssets[i]; 
for (int j = 0; j < anthology.header.availableStories.Count; j++) { 
if( anthology.header.availableStories[j] == _storyIndex ) { 
return anthology; 
} 
} 
} 
if(AssetsManager.Instance.anthologyAssets.Count > 0) { 
AppUtilities.DiscardNoticeJ("AssetsManagerUtils.GetAnthologyByStorySafe(), failing safe (return anthology " + AssetsManager.Instance.anthologyAssets[0].header.index.ToString() + ") for story index " + _storyIndex.ToString()); 
return AssetsManager.Instance.anthologyAssets[0]; 
} 
return null; 
} 
/// <summary>
/// Returns null, after logging, only when the headers pack has not been loaded.
/// </summary>
public static TextAsset GetSRABalance() { 
if(null != AssetsManager.Instance.headersPackAsset) { 
return AssetsManager.Instance.headersPackAsset.recommendatioAlgorithmBalance; 
} 
AppUtilities.DiscardNoticeJ("ERROR: GetSRABalance(), AssetsManager.Instance.headersPacksAssets is empty."); 
return null; 
} 
/// <summary>
/// Buckets the components of _type into a six-slot array by their AvatarPart value, so the part
/// values must stay below 6. Only faces are searched by alias: the alias must be non-empty and
/// equal, and the component's parents must include _parentConstraint. On a miss, or for any other
/// part, the method logs and falls back to the first unlocked component of that type, or null if
/// there is none.
/// </summary>
public static AssetAvatarComponent GetAvatarComponentAssetGivenAlias(AvatarPart _type, string _alias, string _parentConstraint) { 
List<AssetAvatarComponent>[] avatarComponents = new List<AssetAvatarComponent>[6]; 
for (int i = 0; i < 6; i++) { 
avatarComponents[i] = new List<AssetAvatarComponent>(); 
} 
for (int i = 0; i < AssetsManager.Instance.avatarPackAssets.Count; i++) { 
AssetAvatarPack avatarPack = AssetsManager.Instance.avatarPackAssets[i]; 
for (int j = 0; j < avatarPack.components.Count; j++) { 
if(avatarPack.components[j].type == _type) { 
avatarComponents[ (int)(avatarPack.components[j].type) ].Add(avatarPack.components[j]); 
avatarPack.components[j].SetPackHeader19(avatarPack.header); 
} 
} 
} 
if(AvatarPart.face == _type) { 
for (int i = 0; i < avatarComponents[(int)_type].Count; i++) { 
if(null != avatarComponents[(int)_type][i].alias && avatarComponents[(int)_type][i].alias.Length > 0 && avatarComponents[(int)_type][i].alias.Equals(_alias)) { 
if(null != avatarComponents[(int)_type][i].parents && avatarComponents[(int)_type][i].parents.Count > 0) { 
for (int j = 0; j < avatarComponents[(int)_type][i].parents.Count; j++) { 
if(avatarComponents[(int)_type][i].parents[j].Equals(_parentConstraint)) { 
return avatarComponents[(int)_type][i]; 
} 
} 
} 
} 
} 
AppUtilities.DiscardNoticeJ("ERROR: GetAvatarComponentAssetGivenAlias(), could not find asset with alias:"+ _alias); 
} else { 
AppUtilities.DiscardNoticeJ("ERROR: GetAvatarComponentAssetGivenAlias(), _type not implemented:" + _type.ToString()); 
} 
for (int i = 0; i < avatarComponents[(int)_type].Count; i++) { 
if(AvatarVisibility.unlocked == avatarComponents[(int)_type][i].exposition) { 
return avatarComponents[(int)_type][i]; 
} 
} 
return null; 
} 
/// <summary>
/// Null until the first SetFirstAnthologyStoryIndex call. After that it holds 128 slots indexed by
/// anthology index, and each slot stays at -1 until its anthology is registered.
/// </summary>
public static int[] FirstStoryCache = null; 
public static int GetFirstAnthologyStoryIndex(int _anthologyIndex) { 
if(_anthologyIndex < 0) { 
return -1; 
} 
// A cache hit is returned as stored, including -1 for an anthology that was never registered. The
// scan below runs only when no cache exists or the index lies beyond the array, and it requires
// that anthology's story list to be non-empty.
if(null != FirstStoryCache && _anthologyIndex < FirstStoryCache.Length) { 
return FirstStoryCache[_anthologyIndex]; 
} 
AssetAnthology anthology = GetAnthologyByIndex(_anthologyIndex); 
if(null != anthology) { 
return anthology.header.availableStories[0]; 
} 
return -1; 
} 
/// <summary>
/// Returns false both when the anthology is not loaded and when its story list lacks the story.
/// </summary>
public static bool IsStoryAvailableForAnthology(int _storyIndex, int _anthologyIndex) { 
AssetAnthology anthology = GetAnthologyByIndex(_anthologyIndex); 
if(null != anthology) {
    for (int i = 0; i < anthology.header.availableStories.Count; i++) { 
if(anthology.header.availableStories[i] == _storyIndex) { 
return true; 
} 
}  
}
return false; 
}
/// <summary>
/// Normalises the id so it starts with "achiev", which is how sprite names are compared below.
/// </summary>
public static Sprite GetAchievementSprite(string _id) { 
if(!_id.StartsWith("achiev")) {
_id = "achiev" + _id; 
}
int anthologyIndex = -1; 
try { 
// Takes the substring that starts at offset 7 and ends before the first "id" and parses it as the
// anthology index. Any parse or range exception is logged and leaves the index at -1.
anthologyIndex = int.Parse( _id.Substring(7, _id.IndexOf("id") - 7) ); 
} catch(System.Exception _e) { 
AppUtilities.LogExceptionWithPrefix(_e); 
} 
// With no usable index, the first non-null achievement sprite in any pack is returned. Otherwise
// only the pack whose index matches is searched, by exact sprite name. A miss logs and then
// returns any non-null sprite. Null comes back only when no pack holds one.
if(anthologyIndex < 0) { 
AppUtilities.DiscardNoticeJ("ERROR: GetAchievementSprite(), anthologyIndex is negative for sprite " + _id + ", trying to return any achievement sprite or null."); 
for (int i = 0; i < AssetsManager.Instance.iconsPackAssets.Count; i++) { 
for (int j = 0; j < AssetsManager.Instance.iconsPackAssets[i].achievements.Count; j++) { 
if(null != AssetsManager.Instance.iconsPackAssets[i].achievements[j]) { 
return AssetsManager.Instance.iconsPackAssets[i].achievements[j]; 
} 
} 
} 
} else { 
for (int i = 0; i < AssetsManager.Instance.iconsPackAssets.Count; i++) { 
if(AssetsManager.Instance.iconsPackAssets[i].index == anthologyIndex) { 
for (int j = 0; j < AssetsManager.Instance.iconsPackAssets[i].achievements.Count; j++) { 
if( (null != AssetsManager.Instance.iconsPackAssets[i].achievements[j]) && AssetsManager.Instance.iconsPackAssets[i].achievements[j].name.Equals(_id)) { 
return AssetsManager.Instance.iconsPackAssets[i].achievements[j]; 
} 
} 
} 
} 
AppUtilities.DiscardNoticeJ("ERROR: GetAchievementSprite(), achievement sprite " + _id + " not found, trying to return any achievement sprite or null."); 
for (int i = 0; i < AssetsManager.Instance.iconsPackAssets.Count; i++) { 
for (int j = 0; j < AssetsManager.Instance.iconsPackAssets[i].achievements.Count; j++) { 
if(null != AssetsManager.Instance.iconsPackAssets[i].achievements[j]) { 
return AssetsManager.Instance.iconsPackAssets[i].achievements[j]; 
} 
} 
} 
} 
return null; 
}
/// <summary>
/// Searches every loaded story's items and returns the first item whose id matches exactly, or
/// null.
/// </summary>
public static AssetStoryItem LoadStoryItem(string _illustrationString) { 
for (int i = 0; i < AssetsManager.Instance.storyAssets.Count; i++) { 
List<AssetStoryItem> _storyItems = AssetsManager.Instance.storyAssets[i].GetStoryItemsAssets(); 
for (int j = 0; j < _storyItems.Count; j++) { 
if(_storyItems[j].id.Equals( _illustrationString)) { 
return _storyItems[j]; 
} 
} 
} 
return null; 
}
/// <summary>
/// Picks the category as the first of the five whose name the id starts with. Because _kind is
/// assigned before each test, an id matching none of them ends up in the last category tried.
/// Within that slot the table prefix must equal the whole id.
/// </summary>
public static JsonColumnStore GetScriptTable(string _id) { 
LoadingHintCategory _kind = LoadingHintCategory.common; 
for (int i = 0; i < 5; i++) { 
LoadingHintCategory candidate = (LoadingHintCategory)i; 
_kind = candidate; 
if(_id.StartsWith(candidate.ToString())) { 
break; 
} 
} 
for (int i = 0; i < ScriptTables[(int)_kind].Items.Count; i++) { 
if(ScriptTables[(int)_kind].Items[i].GetPrefix().Equals( _id )) { 
return ScriptTables[(int)_kind].Items[i]; 
} 
} 
return null; 
}
/// <summary>
/// True when every loaded anthology has a full preview2 asset with the same index. This holds
/// trivially when no anthologies are loaded.
/// </summary>
public static bool IsAnthologyPreview2CompleteMini() { 
for (int i = 0; i < AssetsManager.Instance.anthologyAssets.Count; i++) { 
bool a2pFound = false; 
for (int j = 0; j < AssetsManager.Instance.anthologyPreview2Assets.Count; j++) { 
if(AssetsManager.Instance.anthologyPreview2Assets[j].index == AssetsManager.Instance.anthologyAssets[i].header.index) { 
a2pFound = true; 
break; 
} 
} 
if(!a2pFound) { 
return false; 
} 
} 
return true; 
}
/// <summary>
/// The id and the property are both cut at their first space, so "npc extra" is searched as "npc".
/// A match is found on either id or idAka. With a non-empty property, the NPC's property must equal
/// it. With an empty property, only NPCs that have no property match.
/// </summary>
public static AssetStoryNpc GetCharacter( string _id, string _property = "") { 
if( null != _id ) {
if(_id.Contains(" ")) {
_id = _id.Substring(0, _id.IndexOf(" ")); 
} 
} 
if( null != _property ) {
if(_property.Contains(" ")) {
_property = _property.Substring(0, _property.IndexOf(" ")); 
} 
} 
for (int i = 0; i < AssetsManager.Instance.storyAssets.Count; i++) { 
List<AssetStoryNpc> _storyNpcs = AssetsManager.Instance.storyAssets[i].GetStoryNpcAssets(); 
for (int j = 0; j < _storyNpcs.Count; j++) { 
if( ( (null != _storyNpcs[j].id) && _storyNpcs[j].id.Equals( _id ) ) || ( (null != _storyNpcs[j].idAka) && _storyNpcs[j].idAka.Equals( _id ) ) ) { 
if( (null != _property) && _property.Length > 0) { 
if( (null != _storyNpcs[j].property) && _storyNpcs[j].property.Length > 0 && _property.Equals( _storyNpcs[j].property ) ) { 
return _storyNpcs[j]; 
} 
} else if( (null == _storyNpcs[j].property) || _storyNpcs[j].property.Length == 0 ) { 
return _storyNpcs[j]; 
} 
} 
} 
} 
return null; 
} 
/// <summary>
/// Searches the full previews first, then the mini ones. On a miss it returns the first full
/// preview, else the first mini one, so at least one preview must be loaded.
/// </summary>
public static AssetAnthologyPreview2 GetAnthologyPreview2Atlas(int _anthologyIndex) { 
for (int i = 0; i < AssetsManager.Instance.anthologyPreview2Assets.Count; i++) { 
if(AssetsManager.Instance.anthologyPreview2Assets[i].index == _anthologyIndex) { 
return AssetsManager.Instance.anthologyPreview2Assets[i]; 
} 
} 
for (int i = 0; i < AssetsManager.Instance.anthologyPreview2AssetsMini.Count; i++) { 
if(AssetsManager.Instance.anthologyPreview2AssetsMini[i].index == _anthologyIndex) { 
return AssetsManager.Instance.anthologyPreview2AssetsMini[i]; 
} 
} 
if(AssetsManager.Instance.anthologyPreview2Assets.Count > 0) { 
return AssetsManager.Instance.anthologyPreview2Assets[0]; 
} 
return AssetsManager.Instance.anthologyPreview2AssetsMini[0]; 
}
/// <summary>
/// Works like the alias lookup but matches faces on the parent constraint alone. There is no
/// unlocked fallback: any miss logs and returns null.
/// </summary>
public static AssetAvatarComponent GetAvatarComponentAssetGivenParentFaceConstraint(AvatarPart _type, string _parentConstraint) { 
List<AssetAvatarComponent>[] avatarComponents = new List<AssetAvatarComponent>[6]; 
for (int i = 0; i < 6; i++) { 
avatarComponents[i] = new List<AssetAvatarComponent>(); 
} 
for (int i = 0; i < AssetsManager.Instance.avatarPackAssets.Count; i++) { 
AssetAvatarPack avatarPack = AssetsManager.Instance.avatarPackAssets[i]; 
for (int j = 0; j < avatarPack.components.Count; j++) { 
if(avatarPack.components[j].type == _type) { 
avatarComponents[ (int)(avatarPack.components[j].type) ].Add(avatarPack.components[j]); 
avatarPack.components[j].SetPackHeader19(avatarPack.header); 
} 
} 
} 
if(AvatarPart.face == _type) { 
for (int i = 0; i < avatarComponents[(int)_type].Count; i++) { 
if(null != avatarComponents[(int)_type][i].parents && avatarComponents[(int)_type][i].parents.Count > 0) { 
for (int j = 0; j < avatarComponents[(int)_type][i].parents.Count; j++) { 
if(avatarComponents[(int)_type][i].parents[j].Equals(_parentConstraint)) { 
return avatarComponents[(int)_type][i]; 
} 
} 
} 
} 
AppUtilities.DiscardNoticeJ("ERROR: GetAvatarComponentAssetGivenAlias(), could not find asset with parent constraint:"+ _parentConstraint); 
} else { 
AppUtilities.DiscardNoticeJ("ERROR: GetAvatarComponentAssetGivenAlias(), _type not implemented:" + _type.ToString()); 
} 
return null; 
}
/// <summary>
/// Creates the cache lazily with every slot set to -1. An anthology with an empty story list leaves
/// its slot at -1. The header index must fall within the array's 128 slots.
/// </summary>
public static void SetFirstAnthologyStoryIndex(AssetAnthology _anthology) { 
if(null == FirstStoryCache) { 
FirstStoryCache = new int[128]; 
for (int i = 0; i < FirstStoryCache.Length; i++) { 
FirstStoryCache[i] = -1; 
} 
} 
if(_anthology.header.availableStories.Count > 0) { 
FirstStoryCache[_anthology.header.index] = _anthology.header.availableStories[0]; 
} 
}
/// <summary>
/// Buckets components of every type, skipping null packs and null components, and stamps each one
/// with its pack header. It returns the exact id match, otherwise the first unlocked component of
/// _type, otherwise null.
/// </summary>
public static AssetAvatarComponent GetAvatarComponentAsset(AvatarPart _type, string _id) { 
List<AssetAvatarComponent>[] avatarComponents = new List<AssetAvatarComponent>[6]; 
for (int i = 0; i < 6; i++) { 
avatarComponents[i] = new List<AssetAvatarComponent>(); 
} 
for (int i = 0; i < AssetsManager.Instance.avatarPackAssets.Count; i++) { 
AssetAvatarPack avatarPack = AssetsManager.Instance.avatarPackAssets[i]; 
if(null != avatarPack) { 
for (int j = 0; j < avatarPack.components.Count; j++) { 
if(null != avatarPack.components[j]) {
avatarComponents[ (int)(avatarPack.components[j].type) ].Add(avatarPack.components[j]); 
avatarPack.components[j].SetPackHeader19(avatarPack.header);
} 
} 
} 
} 
for (int i = 0; i < avatarComponents[(int)_type].Count; i++) { 
if(avatarComponents[(int)_type][i].id.Equals(_id)) { 
return avatarComponents[(int)_type][i]; 
} 
} 
for (int i = 0; i < avatarComponents[(int)_type].Count; i++) { 
if(AvatarVisibility.unlocked == avatarComponents[(int)_type][i].exposition) { 
return avatarComponents[(int)_type][i]; 
} 
} 
return null; 
} 
/// <summary>
/// Each sprite name has every "achiev" occurrence removed before it is compared with the requested
/// ids. A null or empty list selects all sprites. _descending reverses only the order of the packs;
/// sprites within a pack keep their order.
/// </summary>
public static List<Sprite> GetAchievements(List<string> _idsToGet, bool _descending = true) { 
List<Sprite> achievementSprites = new List<Sprite>(); 
if(!_descending) { 
for (int i = 0; i < AssetsManager.Instance.iconsPackAssets.Count; i++) { 
for (int j = 0; j < AssetsManager.Instance.iconsPackAssets[i].achievements.Count; j++) { 
string curId = AssetsManager.Instance.iconsPackAssets[i].achievements[j].name;
curId = curId.Replace("achiev", "");
if( null == _idsToGet || _idsToGet.Count == 0 || _idsToGet.Contains( curId ) ) { 
achievementSprites.Add(AssetsManager.Instance.iconsPackAssets[i].achievements[j]); 
} 
} 
}
} else { 
for (int i = AssetsManager.Instance.iconsPackAssets.Count - 1; i >= 0; i--) { 
for (int j = 0; j < AssetsManager.Instance.iconsPackAssets[i].achievements.Count; j++) { 
string curId = AssetsManager.Instance.iconsPackAssets[i].achievements[j].name;
curId = curId.Replace("achiev", "");
if( null == _idsToGet || _idsToGet.Count == 0 || _idsToGet.Contains( curId ) ) { 
achievementSprites.Add(AssetsManager.Instance.iconsPackAssets[i].achievements[j]); 
} 
} 
}
}
return achievementSprites; 
} 
public static bool IsAnthologyPreview2Complete() { 
// True when no mini previews exist, or when full previews cover every anthology.
return AssetsManager.Instance.anthologyPreview2AssetsMini.Count == 0 || IsAnthologyPreview2CompleteMini();
}
/// <summary>
/// Only packs whose index appears in _anthologyIndexes are counted, so a null array yields 0. Id
/// matching works as in GetAchievements. Any exception is logged and the count becomes 1.
/// </summary>
public static int CountAchievements(List<string> _idsToGet, int[] _anthologyIndexes) { 
int achievementCount = 0; 
try { 
for (int i = 0; i < AssetsManager.Instance.iconsPackAssets.Count; i++) { 
bool anthologyOk = false; 
if(null != _anthologyIndexes) { 
for (int j = 0; j < _anthologyIndexes.Length; j++) { 
if(_anthologyIndexes[j] == AssetsManager.Instance.iconsPackAssets[i].index) { 
anthologyOk = true; 
break; 
} 
} 
} 
if(anthologyOk) { 
for (int j = 0; j < AssetsManager.Instance.iconsPackAssets[i].achievements.Count; j++) { 
string curId = AssetsManager.Instance.iconsPackAssets[i].achievements[j].name;
curId = curId.Replace("achiev", "");
if( null == _idsToGet || _idsToGet.Count == 0 || _idsToGet.Contains( curId ) ) { 
achievementCount++; 
} 
} 
} 
} 
} catch(System.Exception _e) { 
achievementCount = 1; 
AppUtilities.LogExceptionWithPrefix(_e); 
} 
return achievementCount; 
} 
public static void UnloadStorySplashes() {
AssetsManager.GetInstance().DestroyAssetBundleAssets(AssetBundleKind.AssetBundleStorySplash, -1);
} 
/// <summary>
/// Returns the header of the anthology with that index, or null when none is loaded.
/// </summary>
public static AssetAnthologyHeader GetAnthologyHeader(int _anthologyIndex) { 
for (int i = 0; i < AssetsManager.Instance.anthologyAssets.Count; i++) { 
if(AssetsManager.Instance.anthologyAssets[i].header.index == _anthologyIndex) { 
return AssetsManager.Instance.anthologyAssets[i].header; 
} 
} 
return null; 
}
/// <summary>
/// Falls back to the first loaded card when the id is unknown, and returns null only when no cards
/// exist. HasCollectableCard is the strict test.
/// </summary>
public static AssetCollectableCard GetCollectableCard(int _cardId) { 
for (int i = 0; i < AssetsManager.Instance.collectableCardAssets.Count; i++) { 
if(AssetsManager.Instance.collectableCardAssets[i].index == _cardId) { 
return AssetsManager.Instance.collectableCardAssets[i]; 
} 
} 
if(AssetsManager.Instance.collectableCardAssets.Count > 0) { 
return AssetsManager.Instance.collectableCardAssets[0]; 
} 
return null; 
}
/// <summary>
/// Boolean form of the alias lookup. Only face components can yield true, and nothing is logged on
/// a miss.
/// </summary>
public static bool GetAvatarComponentAssetGivenParentConstraint(AvatarPart _type, string _alias, string _parentConstraint) { 
List<AssetAvatarComponent>[] avatarComponents = new List<AssetAvatarComponent>[6]; 
for (int i = 0; i < 6; i++) { 
avatarComponents[i] = new List<AssetAvatarComponent>(); 
} 
for (int i = 0; i < AssetsManager.Instance.avatarPackAssets.Count; i++) { 
AssetAvatarPack avatarPack = AssetsManager.Instance.avatarPackAssets[i]; 
for (int j = 0; j < avatarPack.components.Count; j++) { 
if(avatarPack.components[j].type == _type) { 
avatarComponents[ (int)(avatarPack.components[j].type) ].Add(avatarPack.components[j]); 
avatarPack.components[j].SetPackHeader19(avatarPack.header); 
} 
} 
} 
if(AvatarPart.face == _type) { 
for (int i = 0; i < avatarComponents[(int)_type].Count; i++) { 
if( 
avatarComponents[(int)_type][i].alias != null && avatarComponents[(int)_type][i].alias.Length > 0 && avatarComponents[(int)_type][i].alias.Equals(_alias) && (null != (avatarComponents[(int)_type][i].parents)) && avatarComponents[(int)_type][i].parents.Count > 0) { 
for (int j = 0; j < avatarComponents[(int)_type][i].parents.Count; j++) { 
if(avatarComponents[(int)_type][i].parents[j].Equals(_parentConstraint)) { 
return true; 
} 
} 
} 
} 
} 
return false; 
} 
/// <summary>
/// Applies the same type, anthology, exclusion, filter and visibility rules as the shuffle mode of
/// AvatarShuffleSingle and returns how many candidates result. An id listed twice in the whitelist
/// is counted twice. Counted components are also stamped with their pack header.
/// </summary>
public static int CountAvailableAvatarComponents(AvatarPart _avatarComponentType, AssetStoryHeader _header, AssetAnthologyHeader _assetAnthologyHeader, List<string> _whitelist, int _avatarComponentFilter, List<string> _excludedAvatarComponents) { 
SaveStateSync storySave = null; 
if(null != _header) { 
storySave = Account.Current.GetStorySave2(_header.index, -1); 
} 
bool hasWhitelist = (null != _whitelist) && _whitelist.Count > 0; 
List<AssetAvatarComponent> available = new List<AssetAvatarComponent>(); 
for (int i = 0; i < AssetsManager.Instance.avatarPackAssets.Count; i++) { 
AssetAvatarPack avatarPack = AssetsManager.Instance.avatarPackAssets[i]; 
for (int j = 0; j < avatarPack.components.Count; j++) { 
AssetAvatarComponent component = avatarPack.components[j]; 
if(component.type != _avatarComponentType) { 
continue; 
} 
if(component.anthologyFilter >= 0 && component.anthologyFilter != _assetAnthologyHeader.ResolveAssetsIndexWithFallback()) { 
continue; 
} 
if(_excludedAvatarComponents.Contains(component.id)) { 
continue; 
} 
bool filterOk = component.GetFilterValue01() < 0 || component.GetFilterValue01() == _avatarComponentFilter 
|| ( (null == _header) && (null != _assetAnthologyHeader) && _assetAnthologyHeader.ignoreAvatarFilterForLobby ) 
|| ( (null != _assetAnthologyHeader) && _assetAnthologyHeader.IsAvatarMatchedByFilters(component, _header, _avatarComponentFilter) ); 
if(!filterOk) { 
continue; 
} 
bool visible = hasWhitelist || component.exposition == AvatarVisibility.unlocked 
|| ( (null != storySave) && component.exposition == AvatarVisibility.hidden && storySave.Data.GetOrAddAvatar( _avatarComponentFilter ).HasComponent( component.id ) ) 
|| ( (null != storySave) && component.exposition == AvatarVisibility.exposable && storySave.Data.HasAccessory( component.id ) ) 
|| ( (null == storySave) && component.exposition == AvatarVisibility.exposable && Account.Current.GetOrAddStory( _assetAnthologyHeader.ResolveAssetsIndexWithFallback() ).ContainsComponent( component.id ) ); 
if(!visible) { 
continue; 
} 
if(hasWhitelist) { 
for (int k = 0; k < _whitelist.Count; k++) { 
if(_whitelist[k].Equals(component.id)) { 
available.Add(component); 
component.SetPackHeader19(avatarPack.header); 
} 
} 
} else { 
available.Add(component); 
component.SetPackHeader19(avatarPack.header); 
} 
} 
} 
return available.Count; 
} 
/// <summary>
/// Unlike GetCollectableCard, this never falls back to another card, and null slots are skipped.
/// </summary>
public static bool HasCollectableCard(int _cardId) { 
for (int i = 0; i < AssetsManager.Instance.collectableCardAssets.Count; i++) { 
if( (null != AssetsManager.Instance.collectableCardAssets[i]) && AssetsManager.Instance.collectableCardAssets[i].index == _cardId) { 
return true; 
} 
} 
return false; 
} 
/// <summary>
/// Same search order and fallback string as the string-key overload, but it uses the numeric-key
/// lookups of JsonColumnStore.
/// </summary>
public static string GetString(int _key, string _id, Language _language) { 
if( (null == _id) || _id.Length == 0) { 
for (int i = 0; i < 5; i++) { 
for (int j = 0; j < ScriptTables[i].Items.Count; j++) { 
if(ScriptTables[i].Items[j].HasEntry(_key, _language)) { 
return AppUtilities.TrimTrailingNewlines(ScriptTables[i].Items[j].GetEntryOrNotFound(_key, _language)); 
} 
} 
} 
} else { 
JsonColumnStore scriptTable = GetScriptTable(_id); 
if(null != scriptTable) { 
return AppUtilities.TrimTrailingNewlines(scriptTable.GetEntryOrNotFound(_key, _language)); 
} 
} 
return "string_not_found"; 
} 
/// <summary>
/// Scans the extensions of every loaded pack and returns the first exact extensionId match, or
/// null.
/// </summary>
public static AssetAvatarExtension GetAvatarExtension(string _extensionId) { 
for (int i = 0; i < AssetsManager.Instance.avatarExtensionPackAssets.Count; i++) { 
AssetAvatarExtensionPack extensionPack = AssetsManager.Instance.avatarExtensionPackAssets[i]; 
for (int j = 0; j < extensionPack.extensions.Count; j++) { 
if(extensionPack.extensions[j].extensionId.Equals(_extensionId)) { 
return extensionPack.extensions[j]; 
} 
} 
} 
return null; 
} 
/// <summary>
/// Uses the same clamping and search as GetAnthologyByStorySafe but returns null instead of a
/// fallback anthology. It logs only when asked to.
/// </summary>
public static AssetAnthology GetAnthologyByStoryUnsafe(int _storyIndex, bool _logIfMissing = false) { 
if(_storyIndex < 0) { 
_storyIndex = 0; 
} 
for (int i = 0; i < AssetsManager.Instance.anthologyAssets.Count; i++) { 
AssetAnthology anthology = AssetsManager.Instance.anthologyAssets[i]; 
for (int j = 0; j < anthology.header.availableStories.Count; j++) { 
if( anthology.header.availableStories[j] == _storyIndex ) { 
return anthology; 
} 
} 
} 
if(_logIfMissing) { 
AppUtilities.DiscardNoticeJ("AssetsManagerUtils.GetAnthologyByStoryUnsafe(), returning null for story index " + _storyIndex.ToString()); 
} 
return null; 
} 
/// <summary>
/// A negative parsed config value means the fallback story index is used instead. Neither path logs
/// a miss.
/// </summary>
public static AssetAnthology GetAnthologyByStoryUnsafe(ConfigRecord _config, int _fallbackStoryIndex) { 
if(_config.ParseIntOrCommaSplit() >= 0) { 
return GetAnthologyByStoryUnsafe(_config.ParseIntOrCommaSplit(), false); 
} 
return GetAnthologyByStoryUnsafe(_fallbackStoryIndex, false); 
} 
/// <summary>
/// Returns the first story header whose index matches, or null.
/// </summary>
public static AssetStoryHeader GetStoryHeader(int _storyIndex) { 
for (int i = 0; i < AssetsManager.Instance.storyHeaderAssets.Count; i++) { 
if(AssetsManager.Instance.storyHeaderAssets[i].index == _storyIndex) { 
return AssetsManager.Instance.storyHeaderAssets[i]; 
} 
} 
return null; 
} 
/// <summary>
/// Matches on the header index, not on the list position.
/// </summary>
public static AssetAnthology GetAnthologyByIndex(int _anthologyIndex) { 
for (int i = 0; i < AssetsManager.Instance.anthologyAssets.Count; i++) { 
if(AssetsManager.Instance.anthologyAssets[i].header.index == _anthologyIndex) { 
return AssetsManager.Instance.anthologyAssets[i]; 
} 
} 
return null; 
} 
/// <summary>
/// True as soon as any sprite matches. A null or empty id list makes this true whenever at least
/// one achievement sprite is loaded.
/// </summary>
public static bool HasAnyAchievement(List<string> _idsToGet) { 
for (int i = 0; i < AssetsManager.Instance.iconsPackAssets.Count; i++) { 
for (int j = 0; j < AssetsManager.Instance.iconsPackAssets[i].achievements.Count; j++) { 
string curId = AssetsManager.Instance.iconsPackAssets[i].achievements[j].name;
curId = curId.Replace("achiev", "");
if( null == _idsToGet || _idsToGet.Count == 0 || _idsToGet.Contains( curId ) ) { 
return true; 
} 
} 
} 
return false; 
} 
} 
