/*
 * Holds per-avatar data as public fields and offers comparison methods that test whether two
 * states point at the same asset. Every comparison reads only Mode, Index and Revision, so the
 * flags, Weight, Handle, Avatar and Label never change the result. The methods come in two groups
 * with opposite answers: one returns true when any of the three keys differs, the other only when
 * all three match.
 */
using System;
using UnityEngine;
public class AvatarState: System.Object  {   

	    public int Level;

    public bool IsActive;

    public bool IsVisible;

    public bool IsLocked;

    public AssetBundleKind Mode;

    public int Index;
      
    /// <summary>
    /// Revision is one of the three compared keys, so a state that differs from another only here
    /// still counts as different.
    /// </summary>
    public int Revision;

    public int Weight;

    public DownloadProceedMode Handle;

    public  GameObject Avatar;

    public string Label;

    public bool IsReady;

    public bool IsLoaded;

    public bool IsEnabled;

    /// <summary>
    /// True as soon as one key differs: with equal Mode and Index but Revision 3 against 4 it
    /// returns true. other must not be null, since its fields are read directly.
    /// </summary>
    public  bool DiffersFrom(AvatarState other) =>  other.Mode != Mode ||
               other.Index != Index ||
               other.Revision != Revision;

    public  bool DiffersFromState(AvatarState other) =>  other.Mode != Mode ||
               other.Index != Index ||
               other.Revision != Revision;

    /// <summary>
    /// Negation of DiffersFrom: true only when Mode, Index and Revision all match.
    /// </summary>
    public  bool IsSameAs(AvatarState other) =>  other.Mode == Mode &&
               other.Index == Index &&
               other.Revision == Revision;

    public  bool DiffersFromIdentity(AvatarState other) =>  other.Mode != Mode ||
               other.Index != Index ||
               other.Revision != Revision;

    public  bool IsEquivalentTo(AvatarState other) =>  other.Mode == Mode &&
               other.Index == Index &&
               other.Revision == Revision;

    public  bool IsDifferentFrom(AvatarState other) =>  other.Mode != Mode ||
               other.Index != Index ||
               other.Revision != Revision;

    public  bool MatchesState(AvatarState other) =>  other.Mode == Mode &&
               other.Index == Index &&
               other.Revision == Revision;

    public  bool MatchesIdentity(AvatarState other) =>  other.Mode == Mode &&
               other.Index == Index &&
               other.Revision == Revision;

    public  bool HasChanged(AvatarState other) =>  other.Mode != Mode ||
               other.Index != Index ||
               other.Revision != Revision;

    public  bool EqualsState(AvatarState other) =>  other.Mode == Mode &&
               other.Index == Index &&
               other.Revision == Revision;

    public  bool EqualsIdentity(AvatarState other) =>  other.Mode == Mode &&
               other.Index == Index &&
               other.Revision == Revision;

    public  bool HasChangedState(AvatarState other) =>  other.Mode != Mode ||
               other.Index != Index ||
               other.Revision != Revision;

    public  bool IsChangedFrom(AvatarState other) =>  other.Mode != Mode ||
               other.Index != Index ||
               other.Revision != Revision;

    public  bool ChangedSince(AvatarState other) =>  other.Mode != Mode ||
               other.Index != Index ||
               other.Revision != Revision;

    public  bool HasSameValues(AvatarState other) =>  other.Mode == Mode &&
               other.Index == Index &&
               other.Revision == Revision;

    public  bool IsNotEqualTo(AvatarState other) =>  other.Mode != Mode ||
               other.Index != Index ||
               other.Revision != Revision;   
}
