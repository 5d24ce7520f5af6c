/*
 * Turns a list of Ink choices into one story step whose progress is an enum state machine, with
 * each choice becoming a LocalizedTextTable parsed from its text. The refresh methods copy values
 * from SavedState.hints2 into each item's LastIndex, but only once StoryStep3.ResetCount is
 * nonzero. The remove methods all trim choices from the end of ChoiceItems and differ only in the
 * smallest count they accept and the notice they log otherwise.
 */
using System.Collections.Generic;
using Ink.Runtime;
using System;
 
/////////////
// CLASSES //
// CLASSES //
/////////////

public class ChoiceSequence : StoryStep3
{	

	// member variables
	//====================
	
	public StoryStepChoiceMeta SavedState=null;

	/// <summary>
	/// Advance adds to the numeric value, so the member order is the step order; inserting or
	/// reordering members changes the sequence.
	/// </summary>
	public enum ChoiceState {show=0, showChoice, waitForInput, executeChoice, fadeIn, fadeOut, hide, done};
	public ChoiceState State=ChoiceState.show;


	/// <summary>
	/// Stays -1 until OnUpdate stores a selection, and GetStepIndex returns it unchanged.
	/// </summary>
	int selectedChoiceIndex = -1;
	public List<LocalizedTextTable> ChoiceItems=new List<LocalizedTextTable>();



	// Constructor
	public ChoiceSequence(List<Choice> choices)
	{
		Kind=StoryStep3.StepKind.choiceExtended;
		
		ChoiceItems=new List<LocalizedTextTable>();
		for(int i=0; i<choices.Count; i++)
		{
			LocalizedTextTable item=new LocalizedTextTable();
			item.CurrentChoice=choices[i];
			// Entries is filled before TrimBeforeColon runs, so the trim works on the parsed
			// entries.
			item.Entries=TextParsingUtils.ParseLocalizedEntries(choices[i].text, false);
			
			item.TrimBeforeColon();
			
			ChoiceItems.Add(item);
		}
	}

	public void RefreshAllChoiceStates()
	{
		// With ResetCount zero, or with SavedState null, every LastIndex is left as it is.
		if(StoryStep3.ResetCount==0)
			return;
		
		try
		{
			if (SavedState!=null)
			{
				for(int i=0; i<ChoiceItems.Count; i++)
				{
					// Items past the end of hints2 keep their LastIndex; with 4 choices and 2
					// hints, only items 0 and 1 change.
					if(i<SavedState.hints2.Count)
					{
						ChoiceItems[i].LastIndex=TextParsingUtils.MapHintKeyToIndex(SavedState.hints2[i]);
					}
				}
			}
		}
		catch(Exception ex)
		{
			// The exception is logged and swallowed, so items updated before the failure keep
			// their new values.
			AppUtilities.LogExceptionWithPrefix(ex);
		}
	}

	public void RefreshChoiceStates()
	{
		if(StoryStep3.ResetCount==0)
			return;
		
		try
		{
			if (SavedState!=null)
			{
				// Starts at 1, so unlike RefreshAllChoiceStates the first choice's LastIndex is
				// never refreshed here.
				for(int i=1; i<ChoiceItems.Count; i++)
				{
					if(i<SavedState.hints2.Count)
					{
						ChoiceItems[i].LastIndex=TextParsingUtils.MapHintKeyToIndex(SavedState.hints2[i]);
					}
				}
			}
		}
		catch(Exception ex)
		{
			AppUtilities.LogExceptionPrefixNo(ex);
		}
	}

	public void RefreshChoiceLabels()
	{
		if(StoryStep3.ResetCount==0)
			return;
		
		try
		{
			if (SavedState!=null)
			{
				for(int i=1; i<ChoiceItems.Count; i++)
				{
					if(i<SavedState.hints2.Count)
					{
						// Same loop as RefreshChoiceStates, but LastIndex gets
						// MapStatusKeyToCode's result instead of MapHintKeyToIndex's.
						ChoiceItems[i].LastIndex=TextParsingUtils.MapStatusKeyToCode(SavedState.hints2[i]);
					}
				}
			}
		}
		catch(Exception ex)
		{
			AppUtilities.LogExceptionPrefixNo(ex);
		}
	}


	
	// Methods
	//=============
	public override bool WaitsForInput() {return State==ChoiceState.waitForInput;}
	public override bool IsDone() {return (State==ChoiceState.done);}
	/// <summary>
	/// Compares the numeric enum value with the base StepIndex, so a checkpoint is named by state
	/// position.
	/// </summary>
	public override bool IsAtCheckpoint() {return ((int)State == StepIndex);}
	
	public override int GetStepIndex() {return selectedChoiceIndex;}
	public override void OnUpdate(int stepIndex) {selectedChoiceIndex=stepIndex;}
	public override string GetStateName() {return State.ToString();}
	/// <summary>
	/// Once done, further calls leave State unchanged.
	/// </summary>
	public override void Advance(int steps=1) {if(!IsDone()) State = State + steps;}
	
	
	// simple remove function
	public void RemoveDeleteValueChoices(int choicesToRemove)
	{
		// Needs at least 2; a count of 1 or less removes nothing and logs a notice instead.
		if(choicesToRemove>1)
		{
			// Strictly greater, so the list is never emptied: with Count 3 and 3 to remove nothing
			// happens and no notice is logged; with Count 5 and 2 to remove, indices 3 and 4 go.
			if(ChoiceItems.Count>choicesToRemove)
			{
				ChoiceItems.RemoveRange(ChoiceItems.Count-choicesToRemove, choicesToRemove);
			}
		}
		else
		{
			AppUtilities.DiscardNoticeE("Delete Value For {0}");
		}
	}
	
	// simple remove function
	public void RemoveDashChoices(int choicesToRemove)
	{
		// Accepts 1 or more, unlike the variants that require more than 1.
		if(choicesToRemove>0)
		{
			if(ChoiceItems.Count>choicesToRemove)
			{
				ChoiceItems.RemoveRange(ChoiceItems.Count-choicesToRemove, choicesToRemove);
			}
		}
		else
		{
			AppUtilities.DiscardNoticeJ("‐");
		}
	}
	
	// simple remove function
	public void RemoveChoicesAtEnd(int choicesToRemove)
	{
		if(choicesToRemove>0)
		{
			if(ChoiceItems.Count>choicesToRemove)
			{
				ChoiceItems.RemoveRange(ChoiceItems.Count-choicesToRemove, choicesToRemove);
			}
		}
		else
		{
			AppUtilities.DiscardNoticeJ("StoryStepChoiceExtended.RemoveChoiceAtEnd - _choicesToRemove is <= 0.");
		}
	}
	
	// simple remove function
	public void RemoveErrorTitleChoices(int choicesToRemove)
	{
		// Requires more than 1, like RemoveDeleteValueChoices.
		if(choicesToRemove>1)
		{
			if(ChoiceItems.Count>choicesToRemove)
			{
				ChoiceItems.RemoveRange(ChoiceItems.Count-choicesToRemove, choicesToRemove);
			}
		}
		else
		{
			AppUtilities.DiscardNoticeE("errortitle");
		}
	}
	
	// simple remove function
	public void RemoveEnergyHintChoices(int choicesToRemove)
	{
		if(choicesToRemove>0)
		{
			if(ChoiceItems.Count>choicesToRemove)
			{
				ChoiceItems.RemoveRange(ChoiceItems.Count-choicesToRemove, choicesToRemove);
			}
		}
		else
		{
			AppUtilities.DiscardNoticeJ("energyhinttitle");
		}
	}
	
	// simple remove function
	public void RemoveSettingsRestartChoices(int choicesToRemove)
	{
		if(choicesToRemove>0)
		{
			if(ChoiceItems.Count>choicesToRemove)
			{
				ChoiceItems.RemoveRange(ChoiceItems.Count-choicesToRemove, choicesToRemove);
			}
		}
		else
		{
			AppUtilities.DiscardNoticeE("OnSettingsPopupCloseAndNeedToRestartGame2");
		}
	}
	
	// simple remove function
	public void RemoveFdataChoices(int choicesToRemove)
	{
		// Requires more than 1; smaller counts only log.
		if(choicesToRemove>1)
		{
			if(ChoiceItems.Count>choicesToRemove)
			{
				ChoiceItems.RemoveRange(ChoiceItems.Count-choicesToRemove, choicesToRemove);
			}
		}
		else
		{
			AppUtilities.DiscardNoticeE("fdata");
		}
	}
	
	// simple remove function
	public void RemoveStoryHeaderBackChoices(int choicesToRemove)
	{
		if(choicesToRemove>0)
		{
			if(ChoiceItems.Count>choicesToRemove)
			{
				ChoiceItems.RemoveRange(ChoiceItems.Count-choicesToRemove, choicesToRemove);
			}
		}
		else
		{
			AppUtilities.DiscardNoticeJ("OnStoryInterfaceHeaderBackClick");
		}
	}
	
	// simple remove function
	public void RemoveSignInSuccessChoices(int choicesToRemove)
	{
		// Requires more than 1, although it logs through DiscardNoticeJ like the variants that
		// accept 1.
		if(choicesToRemove>1)
		{
			if(ChoiceItems.Count>choicesToRemove)
			{
				ChoiceItems.RemoveRange(ChoiceItems.Count-choicesToRemove, choicesToRemove);
			}
		}
		else
		{
			AppUtilities.DiscardNoticeJ("signinsuccess");
		}
	}
	
	// simple remove function
	public void RemovePromptChoices(int choicesToRemove)
	{
		// Requires more than 1; smaller counts only log.
		if(choicesToRemove>1)
		{
			if(ChoiceItems.Count>choicesToRemove)
			{
				ChoiceItems.RemoveRange(ChoiceItems.Count-choicesToRemove, choicesToRemove);
			}
		}
		else
		{
			AppUtilities.DiscardNoticeE("p");
		}
	}
	
	// simple remove function
	public void RemoveCongratsTitleChoices(int choicesToRemove)
	{
		// Accepts 1 or more; a count equal to or above Count removes nothing silently.
		if(choicesToRemove>0)
		{
			if(ChoiceItems.Count>choicesToRemove)
			{
				ChoiceItems.RemoveRange(ChoiceItems.Count-choicesToRemove, choicesToRemove);
			}
		}
		else
		{
			AppUtilities.DiscardNoticeE("congratstitle");
		}
	}
}
