/*
 * A story step that takes its identifier from a definition string and moves from start to done
 * without waiting for input.
 */
using UnityEngine;
public class IdentifiedStep: StoryStep3  { 
    
        public enum StepState
        {
	        start,
            done
        }

        public StepState CurrentState;
        
         public IdentifiedStep(string definition)
        {
            Kind = StepKind.disableAvatarExtension;
            // Reads the text after "id(" up to the closing parenthesis.
            Identifier = TextParsingUtils.ExtractTokenText(definition,"id(",')',true);
        }

        public override bool IsAtCheckpoint()
        {
	        // Compares the enum's number (start is 0, done is 1) with the step index.
	        return (int)CurrentState == StepIndex;
        }   
        
        public override void Advance(int steps=1)
        {
	        if (IsDone())
		        return;
        
	        // With the default of 1, start becomes done, and the guard above then ignores later
	        // calls.
	        CurrentState+=steps;
        }   
        
        public override bool IsDone()
        {
	        return CurrentState == StepState.done;
        }   
        
        public override string GetStateName()
        {
	        return CurrentState.ToString();
        }   
        
        public override bool WaitsForInput()
        {
	        return false;
        }   
        
        public string Identifier = ""; 
}
