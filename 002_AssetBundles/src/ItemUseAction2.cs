/*
 * Builds an item-use step from a definition holding an id and an optional title and action, then
 * steps through show, waitForInput, executeItemUsed, hide and done, pausing for input only in the
 * waitForInput state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class ItemUseAction2 : StoryStep3
{
    public ItemUseAction2.ItemUseState State;
    public string Id10;
    public string Title;
    public string Action;
    public ItemUseAction2(string definition)
    {
        this.Kind = StoryStep3.StepKind.useItem;
        // The id is read unconditionally; title and action stay null when their words are absent.
        this.Id10 = TextParsingUtils.ExtractTokenText(definition, "id(", ')', true);
        if (definition.Contains("title"))
        {
            this.Title = TextParsingUtils.ExtractTokenText(definition, "title(", ')', true);
        }
        if (definition.Contains("action"))
        {
            this.Action = TextParsingUtils.ExtractTokenText(definition, "action(", ')', true);
        }
    }
    public override void Advance(int steps = 1)
    {
        if (!this.IsDone())
        {
            this.State = (ItemUseAction2.ItemUseState)((int)this.State + steps);
        }
    }
    public override bool IsDone()
    {
        return this.State == ItemUseAction2.ItemUseState.done;
    }
    public override bool IsAtCheckpoint()
    {
        return (int)this.State == this.StepIndex;
    }
    public override string GetStateName()
    {
        return this.State.ToString();
    }
    public override bool WaitsForInput()
    {
        return this.State == ItemUseAction2.ItemUseState.waitForInput;
    }

    /// <summary>
    /// Advance adds to this ordinal and IsAtCheckpoint compares it, so the declaration order is the
    /// run order: waitForInput is 1 and done is 4.
    /// </summary>
    public enum ItemUseState
    {
        show,
        waitForInput,
        executeItemUsed,
        hide,
        done
    }
}
