/*
 * Holds one JSON array of records and answers typed questions about single records by index. A
 * caller first hands the array in through any of the many setter methods, all of which store the
 * reference in the same field. Every reader then tests that field through one of the Has methods,
 * which all do the same null check. Boolean readers compare one integer field to 0 or 1, numbered
 * readers add a number to a key prefix, threshold readers compare a field with a limit, and list
 * readers split a string field into integers through AppUtilities. When no array is loaded, each
 * reader returns a fixed fallback and does not touch the data.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// records is the only data source for every reader. It stays null until a setter such as
/// ReplaceRecords assigns it, and while it is null every Has method returns false. Threshold
/// readers then split by form: those written as Has &amp;&amp; value &gt; limit
/// (IsVideoLayerAboveAt, IsEsAboveAt, IsAspectAboveAt) return false, while those written as !Has ||
/// ... (IsWithinLimitAt, IsNotAboveAt, IsFrameAboveAt, IsConfirmationAboveAt) return true. With
/// data loaded, a value of 5 and a limit of 3 make IsVideoLayerAboveAt true and IsWithinLimitAt
/// false.
/// </summary>
public class RecordCatalog{private SimpleJSON.JSONArray records;
/// <summary>
/// instance backs every static accessor (AcquireInstance, FetchInstance, the Instance property and
/// the rest). Each one creates the catalog on first use when the field is null and returns that
/// same object afterwards, so data set through one accessor is seen through all. The Count methods
/// return records.Count when data is loaded. Without data, the OrOne variants return 1 and the
/// OrZero variants return 0, while a loaded empty array gives 0 from both.
/// </summary>
private static RecordCatalog instance;public int CountRecordsOrOne()
{if(this.HasRows())
{return this.records.Count;
}return 1;
}public int CountItemsOrOne()
{if(this.HasRecords())
{return this.records.Count;
}return 1;
}public int CountEntriesOrZero()
{if(this.HasBlock())
{return this.records.Count;
}return 0;
}public int GetHintValue(int index, int number)
{if(this.HasIndex())
{return this.records[index].AsObject["hint"+number.ToString()].AsInt;
}return 0;
}public static RecordCatalog AcquireInstance()
{if(RecordCatalog.instance == null)
{RecordCatalog.instance = new RecordCatalog();
}return RecordCatalog.instance;
}public int CountNodesOrOne()
{if(this.HasBlock())
{return this.records.Count;
}return 1;
}public static RecordCatalog FetchInstance()
{if(RecordCatalog.instance == null)
{RecordCatalog.instance = new RecordCatalog();
}return RecordCatalog.instance;
}public bool IsFlaggedAt(int index)
{if(this.HasSection())
{var record =this.records[index].AsObject;
// True only when the qfb field reads as exactly 1, so values such as 0, 2 or -1 all give false.
// With no array loaded, the method returns false and does not index into records.
return 1 == record["qfb"].AsInt;
}return false;
}public bool HasRecords()
{return this.records != null;
}public System.Collections.Generic.List<int> ReadFlagIds(int index)
{System.Collections.Generic.List<int> result=new System.Collections.Generic.List<int>();try
{int[] values=null;if(this.HasBody())
{values=AppUtilities.ParseDelimitedIntsB((string)this.records[index].AsObject["_"], unchecked((Char)(-14)));if(values!=null&&values.Length!=0){for(int i=0; i<values.Length;i++){result.Add(values[i]);}}}}catch(System.Exception ex)
{AppUtilities.LogExceptionWithPrefix(ex);
}return result;
}public bool IsVideoLayerAboveAt(int index, int limit)
{return this.HasRows()&&(this.records[index].AsObject["OnVideoLayerAutoHide"].AsInt > limit ? 1 : 0)==1;}public int GetAlignmentValue(int index, int number)
{if(this.HasList())
{return this.records[index].AsObject["<alpha=#FF><align=\"left\">"+number.ToString()].AsInt;
}return 0;
}public bool IsDialogShownAt(int index)
{if(this.HasNodes())
{var record =this.records[index].AsObject;
// Same exact-1 test on the dialog field. False when nothing is loaded.
return 1 == record["OnCollectableDialogShown"].AsInt;
}return false;
}public bool IsWithinLimitAt(int index, int limit)
{return !this.HasList()||(this.records[index].AsObject["_"].AsInt > limit ? 1 : 0)==0;}public bool IsConfirmedAt(int index)
{if(this.HasRows())
{var record =this.records[index].AsObject;
// The whole literal, spaces and punctuation included, is used verbatim as the field name. The
// result is true only for a value of 1, and false when no array is loaded.
return 1 == record["BackendRequestType.startPlayChapter, uid not confirmed."].AsInt;
}return false;
}public void ReplaceRecords(SimpleJSON.JSONArray records)
{this.records=records;
}public int CountBlocksOrZero()
{if(this.HasIndex())
{return this.records.Count;
}return 0;
}public bool IsNotAboveAt(int index, int limit)
{return !this.HasBody()||!(this.records[index].AsObject["no"].AsInt > limit);}public bool IsActiveAt(int index)
{if(this.HasRecords())
{var record =this.records[index].AsObject;
// Exact-1 test, but unlike most readers the unloaded fallback is true. A caller therefore cannot
// tell an unloaded catalog from a record whose field is 1.
return 1 == record["¶"].AsInt;
}return true;
}public bool IsMarkedAt(int index)
{if(this.HasGroup())
{var record =this.records[index].AsObject;
// True for a field value of 1 and false for anything else, including when no array is loaded.
return 1 == record[">"].AsInt;
}return false;
}public int GetPremiumChoiceValue(int index, int number)
{if(this.HasSet())
{return this.records[index].AsObject["OnBackendPremiumChoiceSuccess"+number.ToString()].AsInt;
}return 0;
}public bool IsBeyondNoteAt(int index, int limit)
{return !this.HasList()||(this.records[index].AsObject["$NOTESHOW body("].AsInt > limit ? 1 : 0)==1;}public bool HasItems()
{return this.records != null;
}public bool HasEntries()
{return this.records != null;
}public bool IsPendingAt(int index)
{if(this.HasValues())
{var record =this.records[index].AsObject;
// Inverted test: true when the field reads 0 and false for 1 or any other number. With no data the
// answer is true.
return 0 == record["\n"].AsInt;
}return true;
}public bool HasRows()
{return this.records != null;
}public System.Collections.Generic.List<int> ReadEnergyHintIds(int index)
{System.Collections.Generic.List<int> result=new System.Collections.Generic.List<int>();try
{int[] values=null;if(this.HasIndex())
{values=AppUtilities.ParseDelimitedInts((string)this.records[index].AsObject["energyhinttitle"], unchecked((Char)(-81)));if(values!=null&&values.Length!=0){for(int i=0; i<values.Length;i++){result.Add(values[i]);}}}}catch(System.Exception ex)
{AppUtilities.LogExceptionWithPrefix(ex);
}return result;
}public void ReloadRecords(SimpleJSON.JSONArray records)
{this.records=records;
}public bool HasNodes()
{return this.records != null;
}public bool IsSkippedAt(int index)
{if(this.HasBundle())
{var record =this.records[index].AsObject;
// Reads the same XXX field as IsBlockedAt and IsHiddenFlagAt, with the same 0 test and the same
// false fallback, so the three agree for a given index. A value of 0 gives true; 1 or 7 gives
// false.
return 0 == record["XXX"].AsInt;
}return false;
}public bool IsHiddenAt(int index)
{if(this.HasNodes())
{var record =this.records[index].AsObject;
// Exact-1 test with a true fallback: an unloaded catalog reports every index as hidden.
return 1 == record["-"].AsInt;
}return true;
}public System.Collections.Generic.List<int> ReadAvatarIds(int index)
{System.Collections.Generic.List<int> result=new System.Collections.Generic.List<int>();try
{int[] values=null;if(this.HasBlock())
{values=AppUtilities.ParseDelimitedInts((string)this.records[index].AsObject["CLIENT.SCREEN.AVATAR."], 'N');if(values!=null&&values.Length!=0){for(int i=1; i<values.Length;i++){result.Add(values[i]);}}}}catch(System.Exception ex)
{AppUtilities.LogExceptionPrefixNo(ex);
}return result;
}public static RecordCatalog ResolveInstance()
{if(RecordCatalog.instance == null)
{RecordCatalog.instance = new RecordCatalog();
}return RecordCatalog.instance;
}public int CountRowsOrZero()
{if(this.HasPayload())
{return this.records.Count;
}return 0;
}public bool IsEnvironmentFreeAt(int index)
{if(this.HasList())
{var record =this.records[index].AsObject;
// True only when $ENVFADEDST reads 0. Any nonzero value, and an unloaded catalog, give false.
return 0 == record["$ENVFADEDST"].AsInt;
}return false;
}public static RecordCatalog ProvideInstance()
{if(RecordCatalog.instance == null)
{RecordCatalog.instance = new RecordCatalog();
}return RecordCatalog.instance;
}public int GetGamingInitValue(int index, int number)
{if(this.HasRows())
{return this.records[index].AsObject["PurchaseManagerUnity.OnSuccessInitializeGamingServices()!"+number.ToString()].AsInt;
}return 1;
}public bool HasContent()
{return this.records != null;
}public void AssignRecords(SimpleJSON.JSONArray records)
{this.records=records;
}public bool IsPublicAt(int index)
{if(this.HasEntries())
{var record =this.records[index].AsObject;
// Zero test on the profile field. It returns true when the value is 0, and also when no array is
// loaded.
return 0 == record["OnBackendGetPublicProfileProfileItemSuccess"].AsInt;
}return true;
}public bool HasValues()
{return this.records != null;
}public int CountTableOrOne()
{if(this.HasRows())
{return this.records.Count;
}return 1;
}public System.Collections.Generic.List<int> ReadAvcList(int index)
{System.Collections.Generic.List<int> result=new System.Collections.Generic.List<int>();try
{int[] values=null;if(this.HasSection())
{values=AppUtilities.ParseDelimitedInts((string)this.records[index].AsObject["avc"], ',');if(values!=null&&values.Length!=0){for(int i=0; i<values.Length;i++){result.Add(values[i]);}}}}catch(System.Exception ex)
{AppUtilities.LogExceptionWithPrefix(ex);
}return result;
}public bool IsRewardFreeAt(int index)
{if(this.HasGroup())
{var record =this.records[index].AsObject;
// Zero test with a false fallback: only a loaded record whose field is 0 yields true.
return 0 == record["OnRewardFreePassPlayStore"].AsInt;
}return false;
}public bool HasBody()
{return this.records != null;
}public void ApplyRecords(SimpleJSON.JSONArray records)
{this.records=records;
}public bool IsEnvelopeAt(int index)
{if(this.HasBundle())
{var record =this.records[index].AsObject;
// Exact-1 test on envls with a true fallback. IsEnvelopePlusAt applies the same rule to the
// separate envlsp field.
return 1 == record["envls"].AsInt;
}return true;
}public bool IsModeStateWithinAt(int index, int limit)
{return this.HasNodes()&&!(this.records[index].AsObject["mdst"].AsInt > limit);}public int GetProfileInputValue(int index, int number)
{if(this.HasPayload())
{return this.records[index].AsObject["OnPopupProfileUIDInputCancel"+number.ToString()].AsInt;
}return 1;
}public bool IsUnlockedAt(int index)
{if(this.HasValues())
{var record =this.records[index].AsObject;
// Uses the same key literal as IsAvailableAt and IsEnabledAt with the same exact-1 test, so for
// loaded data all three agree. They differ only when nothing is loaded: this method and
// IsEnabledAt return false, IsAvailableAt returns true.
return 1 == record[""].AsInt;
}return false;
}public bool HasPayload()
{return this.records != null;
}public bool IsDisabledAt(int index)
{if(this.HasCollection())
{var record =this.records[index].AsObject;
// Zero test with a false fallback: a value of 0 gives true, and 1 gives false.
return 0 == record["/"].AsInt;
}return false;
}public System.Collections.Generic.List<int> ReadStoryIds(int index)
{System.Collections.Generic.List<int> result=new System.Collections.Generic.List<int>();try
{int[] values=null;if(this.HasContent())
{values=AppUtilities.ParseDelimitedIntsB((string)this.records[index].AsObject["story"], (Char)16);if(values!=null&&values.Length!=0){for(int i=0; i<values.Length;i++){result.Add(values[i]);}}}}catch(System.Exception ex)
{AppUtilities.LogExceptionWithPrefix(ex);
}return result;
}public void UpdateRecords(SimpleJSON.JSONArray records)
{this.records=records;
}public System.Collections.Generic.List<int> ReadErrorCodes(int index)
{System.Collections.Generic.List<int> result=new System.Collections.Generic.List<int>();try
{int[] values=null;if(this.HasBlock())
{values=AppUtilities.ParseDelimitedInts((string)this.records[index].AsObject["errortitle"], unchecked((Char)(-128)));if(values!=null&&values.Length!=0){for(int i=1; i<values.Length;i++){result.Add(values[i]);}}}}catch(System.Exception ex)
{AppUtilities.LogExceptionViaInternal(ex);
}return result;
}public int CountGroupsOrZero()
{if(this.HasCollection())
{return this.records.Count;
}return 0;
}public bool IsItalicAt(int index)
{if(this.HasNodes())
{var record =this.records[index].AsObject;
// Exact-1 test. False when the value is anything else or no array is loaded.
return 1 == record["</i>"].AsInt;
}return false;
}public int CountSetsOrZero()
{if(this.HasSet())
{return this.records.Count;
}return 0;
}public bool IsCardMissingAt(int index)
{if(this.HasList())
{var record =this.records[index].AsObject;
// True when the card field reads 0, and false for any other value or an unloaded catalog.
return 0 == record["wofrewardmsgcard3"].AsInt;
}return false;
}public bool IsManagerReadyAt(int index)
{if(this.HasEntries())
{var record =this.records[index].AsObject;
// The long literal is matched verbatim as a field name. A value of 0 gives true, other values give
// false, and an unloaded catalog gives true.
return 0 == record["There needs to be one active GooglePlayServicesManager script on a GameObject in your scene."].AsInt;
}return true;
}public bool IsEnvelopePlusAt(int index)
{if(this.HasGroup())
{var record =this.records[index].AsObject;
// Exact-1 test on envlsp with a true fallback, mirroring IsEnvelopeAt on its own field.
return 1 == record["envlsp"].AsInt;
}return true;
}public bool HasTable()
{return this.records != null;
}public System.Collections.Generic.List<int> ReadNoteCodes(int index)
{System.Collections.Generic.List<int> result=new System.Collections.Generic.List<int>();try
{int[] values=null;if(this.HasEntries())
{values=AppUtilities.ParseDelimitedInts((string)this.records[index].AsObject["NEWSAVE: Using new save system."], 'r');if(values!=null&&values.Length!=0){for(int i=1; i<values.Length;i++){result.Add(values[i]);}}}}catch(System.Exception ex)
{AppUtilities.LogExceptionViaInternal(ex);
}return result;
}public bool IsRetryingAt(int index)
{if(this.HasPayload())
{var record =this.records[index].AsObject;
// True when retry reads 0, despite the name. IsRetryWithinAt reads the same field against a limit
// and is true only with data loaded and a value no higher than the limit: retry 3 with limit 3
// gives true, and retry 4 gives false.
return 0 == record["retry"].AsInt;
}return false;
}public bool IsAnonymousAt(int index)
{if(this.HasTable())
{var record =this.records[index].AsObject;
// True when uid reads 0, and false for any nonzero uid or when no array is loaded.
return 0 == record["uid"].AsInt;
}return false;
}public bool HasList()
{return this.records != null;
}public System.Collections.Generic.List<int> ReadLockCodes(int index)
{System.Collections.Generic.List<int> result=new System.Collections.Generic.List<int>();try
{int[] values=null;if(this.HasPayload())
{values=AppUtilities.ParseDelimitedInts((string)this.records[index].AsObject["lck"], unchecked((Char)(-54)));if(values!=null&&values.Length!=0){for(int i=0; i<values.Length;i++){result.Add(values[i]);}}}}catch(System.Exception ex)
{AppUtilities.LogExceptionWithPrefix(ex);
}return result;
}public bool IsLargeAt(int index)
{if(this.HasIndex())
{var record =this.records[index].AsObject;
// Exact-1 test on the size field, with a false fallback.
return 1 == record["<size=28px>"].AsInt;
}return false;
}public bool IsBlockedAt(int index)
{if(this.HasCollection())
{var record =this.records[index].AsObject;
// Same field, test and fallback as IsSkippedAt and IsHiddenFlagAt, so the results always match for
// the same index.
return 0 == record["XXX"].AsInt;
}return false;
}public bool IsPrimaryAt(int index)
{if(this.HasList())
{var record =this.records[index].AsObject;
// Zero test on p with a true fallback. GetPValue reads different fields built as p plus a number,
// for example p plus 3 gives the key p3, and returns 1 when nothing is loaded.
return 0 == record["p"].AsInt;
}return true;
}public bool IsRevisionWithinAt(int index, int limit)
{return this.HasSection()&&!(this.records[index].AsObject["rev"].AsInt > limit);}public bool IsErrorAt(int index)
{if(this.HasNodes())
{var record =this.records[index].AsObject;
// Exact-1 test on errortitle with a true fallback. ReadErrorCodes parses this same field as
// delimited text. Like ReadAvatarIds, ReadNoteCodes and ReadDescriptorCodes, it copies from
// position 1, so parsed values 7, 8, 9 become the list 8, 9. The other list readers keep every
// value.
return 1 == record["errortitle"].AsInt;
}return true;
}public int CountListOrZero()
{if(this.HasSet())
{return this.records.Count;
}return 0;
}public bool IsFrameAboveAt(int index, int limit)
{return !this.HasCollection()||(this.records[index].AsObject["frsgcpid"].AsInt > limit ? 1 : 0)==1;}public void ImportRecords(SimpleJSON.JSONArray records)
{this.records=records;
}public System.Collections.Generic.List<int> ReadDescriptorCodes(int index)
{System.Collections.Generic.List<int> result=new System.Collections.Generic.List<int>();try
{int[] values=null;if(this.HasValues())
{values=AppUtilities.ParseDelimitedInts((string)this.records[index].AsObject["x"], unchecked((Char)(-19)));if(values!=null&&values.Length!=0){for(int i=1; i<values.Length;i++){result.Add(values[i]);}}}}catch(System.Exception ex)
{AppUtilities.LogExceptionViaInternal(ex);
}return result;
}public void PopulateRecords(SimpleJSON.JSONArray records)
{this.records=records;
}public void RefreshRecords(SimpleJSON.JSONArray records)
{this.records=records;
}public int GetEnergyHintValue(int index, int number)
{if(this.HasBody())
{return this.records[index].AsObject["energyhinttitle"+number.ToString()].AsInt;
}return 0;
}public bool IsEsAboveAt(int index, int limit)
{return this.HasBody()&&(this.records[index].AsObject["$es"].AsInt > limit ? 1 : 0)==1;}public int GetSocialStatValue(int index, int number)
{if(this.HasCollection())
{return this.records[index].AsObject["SocialStatsUserPublicProfile.modified = true, SetFavoriteCharacters()"+number.ToString()].AsInt;
}return 0;
}public bool IsAspectAboveAt(int index, int limit)
{return this.HasSection()&&(this.records[index].AsObject["asp"].AsInt > limit ? 1 : 0)==1;}public bool HasGroup()
{return this.records != null;
}public bool IsAvatarTitledAt(int index)
{if(this.HasRows())
{var record =this.records[index].AsObject;
// Exact-1 test with a true fallback, so an unloaded catalog answers true for every index.
return 1 == record["avatarstitle"].AsInt;
}return true;
}public bool IsAvailableAt(int index)
{if(this.HasNodes())
{var record =this.records[index].AsObject;
// Exact-1 test on the shared key used by IsUnlockedAt and IsEnabledAt. This is the only one of the
// three that returns true when nothing is loaded.
return 1 == record[""].AsInt;
}return true;
}public static RecordCatalog ObtainInstance()
{if(RecordCatalog.instance == null)
{RecordCatalog.instance = new RecordCatalog();
}return RecordCatalog.instance;
}public bool IsAbsentAt(int index)
{if(this.HasContent())
{var record =this.records[index].AsObject;
// True when abs reads 0, and also when no array is loaded.
return 0 == record["abs"].AsInt;
}return true;
}public static RecordCatalog RetrieveInstance()
{if(RecordCatalog.instance == null)
{RecordCatalog.instance = new RecordCatalog();
}return RecordCatalog.instance;
}public static RecordCatalog LoadInstance()
{if(RecordCatalog.instance == null)
{RecordCatalog.instance = new RecordCatalog();
}return RecordCatalog.instance;
}public bool IsThankYouAboveAt(int index, int limit)
{return this.HasNodes()&&(this.records[index].AsObject["onboardingthankyoutitle"].AsInt > limit ? 1 : 0)==1;}public bool IsOkAt(int index)
{if(this.HasRows())
{var record =this.records[index].AsObject;
// Reads ok with an exact-1 test, while IsAcknowledgedAt tests the same field for 0. A value of 1
// makes this method true and that one false, 0 does the reverse, 2 makes both false, and an
// unloaded catalog makes both true.
return 1 == record["ok"].AsInt;
}return true;
}public int GetNumberedValue(int index, int number)
{if(this.HasTable())
{return this.records[index].AsObject[""+number.ToString()].AsInt;
}return 0;
}public static RecordCatalog BorrowInstance()
{if(RecordCatalog.instance == null)
{RecordCatalog.instance = new RecordCatalog();
}return RecordCatalog.instance;
}public bool IsHiddenFlagAt(int index)
{if(this.HasItems())
{var record =this.records[index].AsObject;
// Identical in field, test and fallback to IsSkippedAt and IsBlockedAt.
return 0 == record["XXX"].AsInt;
}return false;
}public bool HasSection()
{return this.records != null;
}public void ResetRecords(SimpleJSON.JSONArray records)
{this.records=records;
}public void SwapRecords(SimpleJSON.JSONArray records)
{this.records=records;
}public bool HasCollection()
{return this.records != null;
}public void StoreRecords(SimpleJSON.JSONArray records)
{this.records=records;
}public void InjectRecords(SimpleJSON.JSONArray records)
{this.records=records;
}public System.Collections.Generic.List<int> ReadPromptCodes(int index)
{System.Collections.Generic.List<int> result=new System.Collections.Generic.List<int>();try
{int[] values=null;if(this.HasCollection())
{values=AppUtilities.ParseDelimitedInts((string)this.records[index].AsObject[" ("], 'r');if(values!=null&&values.Length!=0){for(int i=0; i<values.Length;i++){result.Add(values[i]);}}}}catch(System.Exception ex)
{AppUtilities.LogExceptionPrefixNo(ex);
}return result;
}public void AttachRecords(SimpleJSON.JSONArray records)
{this.records=records;
}public bool HasBlock()
{return this.records != null;
}public bool IsOutsideAnthologyAt(int index)
{if(this.HasBody())
{var record =this.records[index].AsObject;
// True only when the anthology field reads 0. Nonzero values and an unloaded catalog give false.
return 0 == record["anthology"].AsInt;
}return false;
}public bool IsRetryWithinAt(int index, int limit)
{return this.HasItems()&&!(this.records[index].AsObject["retry"].AsInt > limit);}public int CountValuesOrZero()
{if(this.HasBlock())
{return this.records.Count;
}return 0;
}public bool IsShortNameAt(int index)
{if(this.HasSection())
{var record =this.records[index].AsObject;
// Exact-1 test with a false fallback.
return 1 == record["profilenametitleshort"].AsInt;
}return false;
}public bool IsBypassedAt(int index)
{if(this.HasSection())
{var record =this.records[index].AsObject;
// True only for a cbp value of exactly 1. False otherwise, including when nothing is loaded.
return 1 == record["cbp"].AsInt;
}return false;
}public void BindRecords(SimpleJSON.JSONArray records)
{this.records=records;
}public bool IsLockedAt(int index)
{if(this.HasNodes())
{var record =this.records[index].AsObject;
// Reads lck as a number, while ReadLockCodes splits the same field as text. In that list reader,
// and in every other one, an exception inside the try block is logged through AppUtilities. Values
// are added only after parsing, so a failed parse returns an empty list rather than throwing.
return 1 == record["lck"].AsInt;
}return true;
}public bool IsConfirmationAboveAt(int index, int limit)
{return !this.HasSection()||(this.records[index].AsObject["areyousure"].AsInt > limit ? 1 : 0)==1;}public bool IsAcknowledgedAt(int index)
{if(this.HasIndex())
{var record =this.records[index].AsObject;
// Zero test on ok, the counterpart of IsOkAt. It returns true when no array is loaded.
return 0 == record["ok"].AsInt;
}return true;
}public int CountTableOrZero()
{if(this.HasPayload())
{return this.records.Count;
}return 0;
}public System.Collections.Generic.List<int> ReadLabelCodes(int index)
{System.Collections.Generic.List<int> result=new System.Collections.Generic.List<int>();try
{int[] values=null;if(this.HasRecords())
{values=AppUtilities.ParseDelimitedInts((string)this.records[index].AsObject["laebs"], 'D');if(values!=null&&values.Length!=0){for(int i=0; i<values.Length;i++){result.Add(values[i]);}}}}catch(System.Exception ex)
{AppUtilities.LogExceptionViaInternal(ex);
}return result;
}public static RecordCatalog SupplyInstance()
{if(RecordCatalog.instance == null)
{RecordCatalog.instance = new RecordCatalog();
}return RecordCatalog.instance;
}public static RecordCatalog Instance
{get
{if(RecordCatalog.instance == null)
{RecordCatalog.instance = new RecordCatalog();
}return RecordCatalog.instance;
}}public static RecordCatalog ProduceInstance()
{if(RecordCatalog.instance == null)
{RecordCatalog.instance = new RecordCatalog();
}return RecordCatalog.instance;
}public bool HasIndex()
{return this.records != null;
}public void FeedRecords(SimpleJSON.JSONArray records)
{this.records=records;
}public System.Collections.Generic.List<int> ReadStoryChoiceCodes(int index)
{System.Collections.Generic.List<int> result=new System.Collections.Generic.List<int>();try
{int[] values=null;if(this.HasRows())
{values=AppUtilities.ParseDelimitedInts((string)this.records[index].AsObject["OnStoryScreenChoiceExtendedManagerEnvironmentChangeComplete"], unchecked((Char)(-7)));if(values!=null&&values.Length!=0){for(int i=0; i<values.Length;i++){result.Add(values[i]);}}}}catch(System.Exception ex)
{AppUtilities.LogExceptionWithPrefix(ex);
}return result;
}public static RecordCatalog DeliverInstance()
{if(RecordCatalog.instance == null)
{RecordCatalog.instance = new RecordCatalog();
}return RecordCatalog.instance;
}public void PushRecords(SimpleJSON.JSONArray records)
{this.records=records;
}public bool IsEnvsZeroAt(int index)
{if(this.HasBlock())
{var record =this.records[index].AsObject;
// True when envs reads 0, and false for any other value or an unloaded catalog.
return 0 == record["envs"].AsInt;
}return false;
}
/// <summary>
/// One of the many setters that only overwrite records; none copies or checks the array. Passing
/// null returns the catalog to its unloaded state, where every reader gives its fallback. When the
/// catalog is reached through the static accessors, the new array replaces what every caller sees.
/// </summary>
public void CommitRecords(SimpleJSON.JSONArray records)
{this.records=records;
}public System.Collections.Generic.List<int> ReadTrinketCodes(int index)
{System.Collections.Generic.List<int> result=new System.Collections.Generic.List<int>();try
{int[] values=null;if(this.HasBody())
{values=AppUtilities.ParseDelimitedIntsB((string)this.records[index].AsObject["AVATAR.CLIENT.TRINKET"], '/');if(values!=null&&values.Length!=0){for(int i=0; i<values.Length;i++){result.Add(values[i]);}}}}catch(System.Exception ex)
{AppUtilities.LogExceptionViaInternal(ex);
}return result;
}public int GetImportSettingValue(int index, int number)
{if(this.HasBody())
{return this.records[index].AsObject["$IMPORTSETTINGS"+number.ToString()].AsInt;
}return 0;
}public int CountHeaderOrOne()
{if(this.HasRecords())
{return this.records.Count;
}return 1;
}public void SeedRecords(SimpleJSON.JSONArray records)
{this.records=records;
}public System.Collections.Generic.List<int> ReadChoiceCodes(int index)
{System.Collections.Generic.List<int> result=new System.Collections.Generic.List<int>();try
{int[] values=null;if(this.HasIndex())
{values=AppUtilities.ParseDelimitedInts((string)this.records[index].AsObject["ChoiceExtendedOneToManyManager.InputDataIsValid() - step.choiceMetaOneToMany is null."], unchecked((Char)(-52)));if(values!=null&&values.Length!=0){for(int i=0; i<values.Length;i++){result.Add(values[i]);}}}}catch(System.Exception ex)
{AppUtilities.LogExceptionWithPrefix(ex);
}return result;
}public int CountBundleOrZero()
{if(this.HasSection())
{return this.records.Count;
}return 0;
}public bool HasSet()
{return this.records != null;
}public bool HasBundle()
{return this.records != null;
}public int GetPValue(int index, int number)
{if(this.HasNodes())
{return this.records[index].AsObject["p"+number.ToString()].AsInt;
}return 1;
}public bool IsEnabledAt(int index)
{if(this.HasNodes())
{var record =this.records[index].AsObject;
// Exact-1 test on the key shared with IsUnlockedAt and IsAvailableAt, with a false fallback.
return 1 == record[""].AsInt;
}return false;
}public int GetStatLongValue(int index, int number)
{if(this.HasIndex())
{return this.records[index].AsObject["stat1long"+number.ToString()].AsInt;
}return 0;
}public bool IsEmptyRangeAt(int index, int limit)
{return this.HasSection()&&(this.records[index].AsObject[""].AsInt > limit ? 1 : 0)==1;}public void ApplyRecordSet(SimpleJSON.JSONArray records)
{this.records=records;
}public bool IsAbcEnabledAt(int index)
{if(this.HasCollection())
{var record =this.records[index].AsObject;
// Exact-1 test on abcp with a true fallback, so an unloaded catalog reports every index as
// enabled.
return 1 == record["abcp"].AsInt;
}return true;
}public int GetSpValue(int index, int number)
{if(this.HasSection())
{return this.records[index].AsObject["sp"+number.ToString()].AsInt;
}return 0;
}}
