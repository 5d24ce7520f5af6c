/*
 * Story step that copies avatar parts between two indexes. The constructor reads the source and
 * target indexes and a target( list that names parts, then turns that list into six boolean part
 * flags. Like the other steps, it has only start and done states and needs no input.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class SyncAvatarCommand : StoryStep3
{
    public int SourceIndex;
    public int TargetIndex;
    public bool TargetsHair;
    public bool TargetsFace;
    public bool TargetsBody;
    public bool TargetsClothes;
    public bool TargetsTrinket;
    public bool TargetsOverlay;
    public SyncAvatarCommand.SyncState State;
    public override bool IsAtCheckpoint()
    {
        return (int)State == StepIndex;
    }
    public override string GetStateName()
    {
        return State.ToString();
    }
    public override void Advance(int steps = 1)
    {
        if (!IsDone())
        {
            State = (SyncAvatarCommand.SyncState)((int)State + steps);
        }
    }
    public SyncAvatarCommand(string arguments)
    {
        Kind = StoryStep3.StepKind.syncAvatar;
        // src( and dst( are parsed first, and from( and to( override them when present.
        SourceIndex = TextParsingUtils.ParseFirstIntToken(arguments, "src(", ')', true);
        TargetIndex = TextParsingUtils.ParseFirstIntToken(arguments, "dst(", ')', true);
        if (arguments.Contains("from("))
        {
            SourceIndex = TextParsingUtils.ParseFirstIntToken(arguments, "from(", ')', true);
        }
        if (arguments.Contains("to("))
        {
            TargetIndex = TextParsingUtils.ParseFirstIntToken(arguments, "to(", ')', true);
        }
        List<string> targets = TextParsingUtils.SplitCommaValues(arguments, "target(", ')', true);
        // Each entry is tested in the order hair, body, clothes, face, trinket, overlay and sets
        // only the first part it contains, so an entry like "hairface" marks hair alone.
        // Unrecognized entries are ignored.
        for (int i = 0; i < targets.Count; i++)
        {
            if (targets[i].Contains("hair"))
            {
                TargetsHair = true;
            }
            else if (targets[i].Contains("body"))
            {
                TargetsBody = true;
            }
            else if (targets[i].Contains("clothes"))
            {
                TargetsClothes = true;
            }
            else if (targets[i].Contains("face"))
            {
                TargetsFace = true;
            }
            else if (targets[i].Contains("trinket"))
            {
                TargetsTrinket = true;
            }
            else if (targets[i].Contains("overlay"))
            {
                TargetsOverlay = true;
            }
        }
        // Face and body go together: target(face) ends with both TargetsFace and TargetsBody true.
        if (TargetsFace || TargetsBody)
        {
            TargetsFace = (TargetsBody = true);
        }
        // When no part was recognized, including an empty target list, all six flags are set, so
        // target(eyes) sets every flag.
        if (!TargetsHair && !TargetsFace && !TargetsBody && !TargetsClothes && !TargetsTrinket && !TargetsOverlay)
        {
            TargetsFace = (TargetsBody = (TargetsHair = (TargetsClothes = (TargetsTrinket = (TargetsOverlay = true)))));
        }
    }
    public override bool WaitsForInput()
    {
        return false;
    }
    public override bool IsDone()
    {
        return State == SyncAvatarCommand.SyncState.done;
    }
    public enum SyncState
    {
        start = 0,
        done = 1
    }
}
