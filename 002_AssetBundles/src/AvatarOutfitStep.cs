/*
 * Builds a story step that adds avatar components. The constructor reads one script line into six
 * string lists, one per component group, and may append a suffix built from StoryStep3.NoneIndex
 * to each list. The step never waits for input and moves through a two-value state enum, start
 * then done, by way of Advance. IsDone and IsAtCheckpoint both read that state.
 */
using System.Collections.Generic; 
  
public class AvatarOutfitStep : StoryStep3 
{ 
    public AvatarOutfitStep.StepState State;
      
    public override string GetStateName() 
    { 
        return State.ToString(); 
    } 
      
    public override bool WaitsForInput() 
    { 
        return false; 
    } 
      
    public override bool IsDone() 
    { 
        return State == AvatarOutfitStep.StepState.done; 
    } 
      
    public List<string> Clothes = new List<string>(); 
      
    public List<string> Hair = new List<string>(); 
      
    public List<string> Body = new List<string>(); 
      
    public List<string> Face = new List<string>(); 
      
    public List<string> Trinkets = new List<string>(); 
      
    public List<string> Overlays = new List<string>(); 
      
    public AvatarOutfitStep(string line) 
    { 
        Kind = StoryStep3.StepKind.addAvatarComponent; 
        // Each group is read from the same line using its own opening tag and a closing ')', and
        // all six calls pass the same true flag.
        Clothes = TextParsingUtils.SplitCommaValues(line, "clothes(", ')', true); 
        Hair = TextParsingUtils.SplitCommaValues(line, "hair(", ')', true); 
        Face = TextParsingUtils.SplitCommaValues(line, "face(", ')', true); 
        Trinkets = TextParsingUtils.SplitCommaValues(line, "trinket(", ')', true); 
        Body = TextParsingUtils.SplitCommaValues(line, "body(", ')', true); 
        Overlays = TextParsingUtils.SplitCommaValues(line, "overlay(", ')', true); 
        // A negative NoneIndex skips this block. Zero leaves str empty, and a positive value such
        // as 3 gives "+3" to every list.
        if (StoryStep3.NoneIndex >= 0) 
        { 
            string str = ""; 
            if (StoryStep3.NoneIndex > 0) 
            { 
                str = "+" + StoryStep3.NoneIndex.ToString(); 
            } 
            Clothes = TextParsingUtils.CutAndAppendSuffix(Clothes, str); 
            Hair = TextParsingUtils.CutAndAppendSuffix(Hair, str); 
            Trinkets = TextParsingUtils.CutAndAppendSuffix(Trinkets, str); 
            Body = TextParsingUtils.CutAndAppendSuffix(Body, str); 
            Overlays = TextParsingUtils.CutAndAppendSuffix(Overlays, str); 
            Face = TextParsingUtils.CutAndAppendSuffix(Face, str); 
        } 
    } 
      
    public override bool IsAtCheckpoint() 
    { 
        // start is 0 and done is 1, so with a StepIndex of 0 the step counts as at its checkpoint
        // only before it advances.
        return (int)State == StepIndex; 
    } 
      
    public override void Advance(int steps = 1) 
    { 
        if (!IsDone()) 
        { 
            // This adds to the enum's int value, so start (0) plus the default 1 yields done (1).
            State = State + steps; 
        } 
    } 
      
    public enum StepState 
    { 
        start, 
          
        done 
    }
} 
