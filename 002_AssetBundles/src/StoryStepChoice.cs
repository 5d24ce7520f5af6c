/*
 * Parses one tagged text record into a one-to-many choice step: ordered choice nodes plus parallel
 * cost, cost-text, stat, stat-kind and flag lists, along with a two-value progress state. The
 * constructor does all the parsing, and it computes costs through GameBalanceConfig. A "$$$" cost
 * entry becomes a bundle price built from the other priced entries that are still unpurchased.
 * RemoveMarkedChoices later deletes the same index from each parallel list, which relies on index
 * i meaning the same choice in every list. Titles holds one entry per language and is read by the
 * selected language's ordinal.
 */
using System ;
using System.Collections.Generic ;

public class StoryStepChoice : StoryStep3
{
    public ChoiceState State;
    public string[] Titles;
    public bool HasPremiumAccess;


    public override bool WaitsForInput()
    {
        return false;
    }


    public override bool IsAtCheckpoint()
    {
        // Casts State to its ordinal (start is 0, done is 1) and compares it with the StepIndex
        // member.
        return (int) State == StepIndex;
    }


    /// <summary>
    /// Adds steps to the state ordinal only while the step is not done, so from start the default
    /// step of 1 reaches done.
    /// </summary>
    public override void Advance( int steps = 1 )
    {
        if( !IsDone() )
        {
            State += steps;
        }
    }


    public override bool IsDone()
    {
        return State == ChoiceState.done;
    }


    public override string GetStateName()
    {
        return State.ToString();
    }


    /// <summary>
    /// Matching is exact and case-sensitive, and any unrecognised text falls back to npc, the same
    /// value as the field default.
    /// </summary>
    public static ChoiceSpeaker ParseChoiceSpeaker( string value )
    {
        if( value.Equals( "npc" ) )
        {
            return ChoiceSpeaker.npc;
        }

        if( value.Equals( "player" ) )
        {
            return ChoiceSpeaker.player;
        }

        if( value.Equals( "item" ) )
        {
            return ChoiceSpeaker.item;
        }

        if( value.Equals( "none" ) )
        {
            return ChoiceSpeaker.none;
        }

        return ChoiceSpeaker.npc;
    }


    /// <summary>
    /// True when any of Costs, Stats or Choices is non-empty but has a count other than
    /// expectedCount; an empty list counts as consistent. For example, expectedCount 3 with two
    /// costs gives true, and with no costs it gives false.
    /// </summary>
    public bool HasAnyCountMismatch( int expectedCount )
    {
        return
            Costs.Count > 0 && Costs.Count != expectedCount ||
            Stats.Count > 0 && Stats.Count != expectedCount ||
            Choices.Count > 0 && Choices.Count != expectedCount;
    }


    /// <summary>
    /// Performs the same three-list test as HasAnyCountMismatch.
    /// </summary>
    public bool HasAnyListMismatch( int expectedCount )
    {
        return
            Costs.Count > 0 && Costs.Count != expectedCount ||
            Stats.Count > 0 && Stats.Count != expectedCount ||
            Choices.Count > 0 && Choices.Count != expectedCount;
    }


    /// <summary>
    /// Performs the same three-list test as HasAnyCountMismatch.
    /// </summary>
    public bool HasAnyDataMismatch( int expectedCount )
    {
        return
            Costs.Count > 0 && Costs.Count != expectedCount ||
            Stats.Count > 0 && Stats.Count != expectedCount ||
            Choices.Count > 0 && Choices.Count != expectedCount;
    }


    /// <summary>
    /// Collects indices from markers that contain MarkerPrefix plus "+", then deletes each index
    /// from Costs, CostTexts, StatTypes, Stats and Choices, skipping any list too short for it.
    /// Flags and Hints are left as they are. All parsing finishes before any removal, so an
    /// unparsable marker is logged and nothing is deleted.
    /// </summary>
    public void RemoveMarkedChoices( List< string > markers )
    {
        try
        {
            // MarkerPrefix stays empty unless the record has a chmtln token, and in that case no
            // marker can match.
            if( MarkerPrefix != null && MarkerPrefix.Length > 0 && markers.Count > 0 )
            {
                List< int > indices = new List< int >();
                for( int i = 0; i < markers.Count; i++ )
                {
                    if( markers[ i ].Contains( MarkerPrefix + "+" ) )
                    {
                        string text = markers[ i ];
                        // Strips every occurrence of the prefix and "+", so a marker such as
                        // "npcA+2" with prefix "npcA" leaves "2" to parse.
                        text = text.Replace( MarkerPrefix + "+", "" );
                        indices.Add( int.Parse( text ) );
                    }
                }

                // Indices are applied in marker order against lists that shrink as they go.
                // Indices 1 then 2 on four choices therefore remove original items 1 and 3.
                while( indices.Count > 0 )
                {
                    int index = indices[ 0 ];
                    if( index >= 0 )
                    {
                        if( index < Costs.Count )
                        {
                            Costs.RemoveAt( index );
                        }

                        if( index < CostTexts.Count )
                        {
                            CostTexts.RemoveAt( index );
                        }

                        if( index < StatTypes.Count )
                        {
                            StatTypes.RemoveAt( index );
                        }

                        if( index < Stats.Count )
                        {
                            Stats.RemoveAt( index );
                        }

                        if( index < Choices.Count )
                        {
                            Choices.RemoveAt( index );
                        }
                    }

                    indices.RemoveAt( 0 );
                }
            }
        }
        catch( Exception e )
        {
            AppUtilities.LogExceptionWithPrefix( e );
        }
    }


    /// <summary>
    /// Returns the step's single AssetName whatever the index, or the literal "none" when it is
    /// null or empty.
    /// </summary>
    public string GetAssetOrNone( int index )
    {
        if( AssetName != null && AssetName.Length > 0 )
        {
            return AssetName;
        }

        return "none";
    }


    /// <summary>
    /// Works like GetAssetOrNone but returns an empty string instead of "none".
    /// </summary>
    public string GetAssetOrEmpty( int index )
    {
        if( AssetName != null && AssetName.Length > 0 )
        {
            return AssetName;
        }

        return "";
    }


    /// <summary>
    /// Picks the title for the selected language's ordinal, so Titles needs an entry at that
    /// position. It then resolves the pilcrow block, then Arabic punctuation, then colour tags, in
    /// that order.
    /// </summary>
    public string GetSelectedLanguageTitle()
    {
        return TextParsingUtils.NormalizeColorTags( TextParsingUtils.NormalizeArabicPunctuation( TextParsingUtils.ResolvePilcrowBlock(
                                                                    Titles[
                                                                        (int) LanguageManager.SharedInstance
                                                                            .GetSelectedLanguage() ] ) ) );
    }


    public string RawData = "";
    public ChoiceSpeaker Speaker = ChoiceSpeaker.npc;
    public string AssetName = "";
    public List< int > Costs = new List< int >();
    public List< string > CostTexts = new List< string >();
    public List< StatKind > StatTypes = new List< StatKind >();
    public List< string > Flags = new List< string >();
    public List< int > Stats = new List< int >();
    public List< MessageNode > Choices = new List< MessageNode >();
    /// <summary>
    /// Stays -1 unless an ignoredevent token is present. The value is copied into every choice's
    /// position and passed to each purchase check.
    /// </summary>
    public int IgnoredEventId = -1;
    public List< string > Hints = new List< string >();
    /// <summary>
    /// Built as the speaker name followed by the chmtln token text, and used to recognise removal
    /// markers.
    /// </summary>
    public string MarkerPrefix = "";


    public StoryStepChoice( string data )
    {
        Kind = StepKind.choiceMetaOneToMany;
        RawData = data;
        Speaker = ParseChoiceSpeaker( TextParsingUtils.ExtractTokenText( data, "type(", ')', true ) );
        Titles = TextParsingUtils.ParseLocalizedEntries( TextParsingUtils.ExtractTokenText( data, "title(", ')', false ), false );
        if( data.Contains( "asset(" ) )
        {
            AssetName = TextParsingUtils.ExtractTokenText( data, "asset(", ')', true );
        }

        Hints = TextParsingUtils.SplitCommaValues( data, "hints(", ')', true );
        if( data.Contains( "ignoredevent" ) )
        {
            IgnoredEventId = TextParsingUtils.ParseFirstIntToken( data, "ignoredevent(", ')', true );
        }

        // Each id entry becomes one MessageNode in order, so choice i lines up with cost entry i.
        List< string > idTexts = TextParsingUtils.SplitCommaValues( data, "id(", ')', true );
        MessageNode bulkChoice = null;
        List< string > statTypeTexts;
        for( int i = 0; i < idTexts.Count; i++ )
        {
            MessageNode choice = new MessageNode();
            choice.ParseIdMessage( idTexts[ i ] );
            Choices.Add( choice );
            // If several choices classify as bulk, the last one found is kept.
            if( choice.ClassifyAccess() == ProductTier.bulk )
            {
                bulkChoice = choice;
            }
        }

        if( bulkChoice != null )
        {
            // Every premium choice is attached as a child of the bulk choice, and it also stays in
            // Choices.
            for( int i = 0; i < Choices.Count; i++ )
            {
                if( Choices[ i ].ClassifyAccess() == ProductTier.premium )
                {
                    bulkChoice.Children.Add( Choices[ i ] );
                }
            }
        }

        CostTexts = TextParsingUtils.SplitCommaValues( data, "cost(", ')', true );
        for( int i = 0; i < CostTexts.Count; i++ )
        {
            if( CostTexts[ i ].Equals( "$$$" ) )
            {
                // Counts the other entries with a nonzero configured cost whose choice is not yet
                // purchased. Choices is indexed by cost position here, so it needs at least as
                // many entries as CostTexts.
                int unpurchasedCount = 0;
                for( int j = 0; j < CostTexts.Count; j++ )
                {
                    if( !CostTexts[ j ].Equals( "$$$" ) && GameBalanceConfig.Instance.GetCValue( CostTexts[ j ] ) != 0 &&
                        !SceneStoryManager.PremiumChoicePurchased( Choices[ j ].GetRawBody(), HasPremiumAccess,
                                                                   IgnoredEventId ) )
                    {
                        unpurchasedCount++;
                    }
                }

                // With one or no unpurchased paid choices left, the bundle choice is flagged, and
                // that turns off the discount below.
                if( unpurchasedCount <= 1 )
                {
                    Choices[ i ].IsFlagged = true;
                }

                int bulkCost = 0;
                for( int k = 0; k < CostTexts.Count; k++ )
                {
                    if( !CostTexts[ k ].Equals( "$$$" ) &&
                        GameBalanceConfig.Instance.GetCValue( CostTexts[ k ] ) != 0 &&
                        !SceneStoryManager.PremiumChoicePurchased( Choices[ k ].GetRawBody(), HasPremiumAccess,
                                                                   IgnoredEventId ) )
                    {
                        int cost = GameBalanceConfig.Instance.GetCValue( CostTexts[ k ] );
                        if( GameBalanceConfig.Instance.GetBulkdValue() > 0 && !Choices[ i ].IsFlagged )
                        {
                            // Integer discount of cost divided by the bulk value; a cost of 10
                            // with a bulk value of 4 becomes 10 - 2 = 8.
                            cost -= cost / GameBalanceConfig.Instance.GetBulkdValue();
                        }

                        // Each counted entry adds its quality cap on top of its possibly
                        // discounted cost.
                        bulkCost += cost + TextParsingUtils.GetQualityCap( CostTexts[ k ] );
                    }
                }

                // Keeps the bundle entry nonzero, so a bundle with nothing left to buy is priced 1
                // rather than 0.
                if( bulkCost == 0 )
                {
                    bulkCost = 1;
                }

                Costs.Add( bulkCost );
            }
            else if( GameBalanceConfig.Instance.GetCValue( CostTexts[ i ] ) == 0 )
            {
                Costs.Add( 0 );
            }
            else
            {
                Costs.Add( GameBalanceConfig.Instance.GetCValue( CostTexts[ i ] ) +
                                 TextParsingUtils.GetQualityCap( CostTexts[ i ] ) );
            }
        }

        // Reports a count disagreement between costs and choices through a notice instead of
        // throwing.
        if( Costs.Count > 0 && Costs.Count != Choices.Count )
        {
            AppUtilities.DiscardNoticeJ( "StoryStepChoiceMetaOneToMany - premium choice is defined without a proper id." );
        }

        // Stats and StatTypes are parallel lists, where value i belongs to stat kind i.
        Stats = TextParsingUtils.ParseIntsFromCommas( data, "stat(", ')', true );
        statTypeTexts = TextParsingUtils.SplitCommaValues( data, "statType(", ')', true );
        for( int i = 0; i < statTypeTexts.Count; i++ )
        {
            StatTypes.Add( TextParsingUtils.ParseStatName( statTypeTexts[ i ] ) );
        }

        if( Costs.Count > 0 && Costs.Count != Choices.Count )
        {
            AppUtilities.DiscardNoticeJ( "StoryStepChoiceMetaOneToMany - data is not consistent, costList != idList." );
        }

        // Reports stat values whose count differs from the number of stat kinds, unless there are
        // no stat values.
        if( Stats.Count > 0 && Stats.Count != StatTypes.Count )
        {
            AppUtilities.DiscardNoticeJ(
                "StoryStepChoiceMetaOneToMany - data is not consistent, statList != statTypeList." );
        }

        for( int i = 0; i < Choices.Count; i++ )
        {
            Choices[ i ].position = IgnoredEventId;
        }

        // The plain substring test means MarkerPrefix is set only when the record contains
        // "chmtln".
        if( data.Contains( "chmtln" ) )
        {
            MarkerPrefix = Speaker.ToString() + TextParsingUtils.ExtractTokenText( data, "chmtln(", ')', true );
        }

        Flags = TextParsingUtils.SplitCommaValues( data, "flags(", ')', true );
    }


    /// <summary>
    /// IsAtCheckpoint and Advance work on these ordinals, so reordering the members or adding new
    /// ones changes their results.
    /// </summary>
    public enum ChoiceState
    {
        start,
        done
    }


    /// <summary>
    /// Member names feed MarkerPrefix through ToString, so renaming one changes which markers
    /// match.
    /// </summary>
    public enum ChoiceSpeaker
    {
        player,
        npc,
        item,
        none
    }
}
