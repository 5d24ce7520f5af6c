/*
 * Reads avatar part values from one story script line and runs as a story step that needs no input
 * and has two states. The constructor takes six part values from tokens written like clothes(...).
 * When NoneIndex is zero or more, it then passes each value through TrimAtPlusAndAppend with a
 * plus suffix.
 */
using UnityEngine;
public class AvatarDressingStep : StoryStep3
{
    public enum ProgressState { start, done }
    public ProgressState progress;
    public override string GetStateName() => progress.ToString();
    public override bool WaitsForInput() => false;
    /// <summary>
    /// From start, Advance() with the default n of 1 moves progress to done; once done, further
    /// calls leave it unchanged.
    /// </summary>
    public override void Advance(int n = 1)
    {
        if(!IsDone())
            progress += n;
    }
    public override bool IsDone() => progress == ProgressState.done;
    /// <summary>
    /// Compares the enum's numeric value (start is 0, done is 1) with StepIndex.
    /// </summary>
    public override bool IsAtCheckpoint() => (int)progress == StepIndex;

    public string Clothes = "";
    public string Hair = "";
    public string Body = "";
    public string Overlay = "";
    public string Face = "";
    public string Trinket = "";
    
    public AvatarDressingStep(string str)
    {
        Kind = StepKind.removeAvatarComponent;
        Clothes = TextParsingUtils.ExtractTokenText(str, "clothes(", ')', true);
        Hair = TextParsingUtils.ExtractTokenText(str, "hair(", ')', true);
        Face = TextParsingUtils.ExtractTokenText(str, "face(", ')', true);
        Trinket = TextParsingUtils.ExtractTokenText(str, "trinket(", ')', true);
        Body = TextParsingUtils.ExtractTokenText(str, "body(", ')', true);
        Overlay = TextParsingUtils.ExtractTokenText(str, "overlay(", ')', true);
        
        // With NoneIndex 3 the suffix is "+3"; with NoneIndex 0 it stays empty.
        if (NoneIndex >= 0)
        { 
            var value = "";

            if (NoneIndex > 0)
                value = "+" + NoneIndex;
            Clothes = TextParsingUtils.TrimAtPlusAndAppend(Clothes, value);
            Hair = TextParsingUtils.TrimAtPlusAndAppend(Hair, value);
            Trinket = TextParsingUtils.TrimAtPlusAndAppend(Trinket, value);
            Body = TextParsingUtils.TrimAtPlusAndAppend(Body, value);
            Overlay = TextParsingUtils.TrimAtPlusAndAppend(Overlay, value);
            Face = TextParsingUtils.TrimAtPlusAndAppend(Face, value); 
        }
    }
}
