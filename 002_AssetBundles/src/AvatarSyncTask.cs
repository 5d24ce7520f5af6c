/*
 * Builds an avatar-setting story step from a script string: it reads an id, on/off options and a
 * copy list, then tracks progress through two states, start and done. An option turns on only when
 * its parsed number equals 1, and an option missing from the script stays false.
 */
using System.Collections.Generic;

public class AvatarSyncTask : StoryStep3 
{
	public enum TaskState { start, done }
	public TaskState State;
	public int Id12;
	public bool AutoSync;
	public bool AutoSuffix;
	public bool SyncBodyFace;
	public bool UpdateLobbyIndex;
	public bool CopyHair;
	public bool CopyFace;
	public bool CopyBody;
	public bool CopyClothes;
	public bool CopyTrinket;
	public bool CopyOverlay;

	public AvatarSyncTask(string script)
	{
		Kind = StepKind.setAvatar;
		Id12 = TextParsingUtils.ParseFirstIntToken(script, "id(", ')', true);
		if (script.Contains("autosync("))
			AutoSync = TextParsingUtils.ParseFirstIntToken(script, "autosync(", ')', true) == 1;
		if (script.Contains("autosuffix("))
			AutoSuffix = TextParsingUtils.ParseFirstIntToken(script, "autosuffix(", ')', true) == 1;
		if (script.Contains("syncbodyface("))
			SyncBodyFace = TextParsingUtils.ParseFirstIntToken(script, "syncbodyface(", ')', true) == 1;
		List<string> copyParts = TextParsingUtils.SplitCommaValues(script, "copy(", ')', true);
		for (var i = 0; i < copyParts.Count; i++)
		{
			// The else-if chain sets one flag per part, so a part such as "hairface" sets only
			// CopyHair.
			if (copyParts[i].Contains("hair")) CopyHair = true;
			else if (copyParts[i].Contains("body")) CopyBody = true;
			else if (copyParts[i].Contains("clothes")) CopyClothes = true;
			else if (copyParts[i].Contains("face")) CopyFace = true;
			else if (copyParts[i].Contains("trinket")) CopyTrinket = true;
			else if (copyParts[i].Contains("overlay")) CopyOverlay = true;
		}
		// Face and body are copied as a pair, so copy(face) sets CopyBody as well.
		if (CopyFace || CopyBody) CopyFace = CopyBody = true;
		if (script.Contains("updatelobbyindex("))
			UpdateLobbyIndex = TextParsingUtils.ParseFirstIntToken(script, "updatelobbyindex(", ')', true) == 1;
	}

	public override string GetStateName()
	{
		return State.ToString();
	}

	public override bool IsDone()
	{
		return State == TaskState.done;
	}

	public override bool IsAtCheckpoint()
	{
		// Compares the state's ordinal with StepIndex: start is 0 and done is 1.
		return (int)State == StepIndex;
	}

	public override bool WaitsForInput()
	{
		return false;
	}

	public override void Advance(int steps = 1)
	{
		// Once done, further calls leave the state unchanged.
		if (!IsDone())
			State = (TaskState)((int)State + steps);
	}
}
