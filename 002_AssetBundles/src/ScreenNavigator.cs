/*
 * Tracks which views are open as a process-wide stack of ViewId values, mirrored into a second
 * history stack. Each open method pushes the given id onto both stacks and each close method pops
 * both, so between calls the two hold the same entries in the same order. The many push and close
 * variants differ only in name and in how they guard against an empty stack. Readers return the
 * top id, falling back to screenHub or none when nothing is open. The two previous-screen methods
 * look one entry below the top by briefly popping the history stack and pushing the top back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
public class ScreenNavigator
{

    /// <summary>
    /// Non-generic Stack, so entries are held as object and every read casts back to ViewId;
    /// static, so all callers share it.
    /// </summary>
    private static Stack screenStack = new Stack();

    /// <summary>
    /// Receives the same pushes and pops as screenStack, so its count always matches.
    /// </summary>
    private static Stack historyStack = new Stack();

    public static void PushScreen(ViewId screen)
    {
        screenStack.Push(screen);
        historyStack.Push(screen);
    }

    /// <summary>
    /// Reports the entry beneath the top without changing either stack: pop the history top, peek
    /// below, then push screenStack's top back, which equals the popped value because the stacks
    /// mirror each other. Example: with A then B open, it returns A and both stacks still hold A,
    /// B; with only A open it returns screenHub.
    /// </summary>
    public static ViewId PopReturningPrevious()
    {
        if (ScreenNavigator.historyStack.Count == 0) // if the stack is empty
        {
            return ViewId.none;
        }
        ScreenNavigator.historyStack.Pop();
        if (ScreenNavigator.historyStack.Count == 0)
        {
            // Puts the just-popped single entry back so both counts stay equal.
            ScreenNavigator.historyStack.Push(ScreenNavigator.screenStack.Peek());
            return ViewId.screenHub;
        }
        ViewId topLevelOfStack = (ViewId)ScreenNavigator.historyStack.Peek();
        ScreenNavigator.historyStack.Push(ScreenNavigator.screenStack.Peek()); // Now put it back
        return topLevelOfStack;
    }

    public static void ShowScreen(ViewId screen)
    {
        screenStack.Push(screen);
        historyStack.Push(screen);
    }

    /// <summary>
    /// PeekScreen reports none on an empty stack, so passing ViewId.none while nothing is open
    /// reaches Pop on an empty Stack, which throws InvalidOperationException; the same precondition
    /// applies to CloseIfCurrent, DismissIfCurrent, DismissIfTop and RemoveIfCurrent.
    /// </summary>
    public static void CloseIfTopmost(ViewId screen)
    {
        if (ScreenNavigator.PeekScreen() == screen)
        {
            screenStack.Pop();
            historyStack.Pop();
        }
    }

    public static void CloseIfCurrent(ViewId screen)
    {
        if (ScreenNavigator.PeekScreen() == screen)
        {
            screenStack.Pop();
            historyStack.Pop();
        }
    }

    public static void OpenScreen(ViewId screen)
    {
        screenStack.Push(screen);
        historyStack.Push(screen);
    }

    /// <summary>
    /// An empty stack reads as screenHub here, as in GetActiveScreen, GetTopScreen, GetHeadScreen
    /// and GetLatestScreen, unlike PeekScreen.
    /// </summary>
    public static ViewId GetCurrentScreen()
    {
        if (ScreenNavigator.screenStack.Count == 0)
        {
            return ViewId.screenHub;
        }
        return (ViewId)ScreenNavigator.screenStack.Peek();
    }

    public static ViewId GetActiveScreen()
    {
        if (ScreenNavigator.screenStack.Count == 0)
        {
            return ViewId.screenHub;
        }
        return (ViewId)ScreenNavigator.screenStack.Peek();
    }

    /// <summary>
    /// Example: with A then B open, the first call removes B; a second call finds one entry and
    /// leaves A.
    /// </summary>
    public static void GoBack()
    {
        if (ScreenNavigator.screenStack.Count > 1) // don't empty it out to none, no matter what happens
        {
            ScreenNavigator.screenStack.Pop();
            historyStack.Pop();
        }
    }

    /// <summary>
    /// Unlike GoBack, this can remove the last entry and leave both stacks empty; PopScreen does
    /// the same.
    /// </summary>
    public static void PopAny()
    {
        if (ScreenNavigator.screenStack.Count > 0)
        {
            ScreenNavigator.screenStack.Pop();
            historyStack.Pop();
        }
    }

    public static void PushOverlay(ViewId screen)
    {
        screenStack.Push(screen);
        historyStack.Push(screen);
    }

    /// <summary>
    /// Same steps as PopReturningPrevious, except that with a single entry it reports none rather
    /// than screenHub.
    /// </summary>
    public static ViewId PopToPrevious()
    {
        if (historyStack.Count == 0) // if the stack is empty
        {
            return ViewId.none;
        }
        ScreenNavigator.historyStack.Pop();
        if (historyStack.Count == 0)
        {
            historyStack.Push(ScreenNavigator.screenStack.Peek());
            return ViewId.none;
        }
        ViewId topLevelOfStack = (ViewId)historyStack.Peek();
        historyStack.Push(ScreenNavigator.screenStack.Peek()); // Now put it back
        return topLevelOfStack;
    }

    public static void ShowModal(ViewId screen)
    {
        screenStack.Push(screen);
        historyStack.Push(screen);
    }

    public static void CloseIfActive(ViewId screen)
    {
        // GetCurrentScreen reads as screenHub when nothing is open, so the stack must hold an
        // entry before Pop runs, since Pop on an empty Stack throws InvalidOperationException.
        if (ScreenNavigator.screenStack.Count > 0 && ScreenNavigator.GetCurrentScreen() == screen)
        {
            ScreenNavigator.screenStack.Pop();
            historyStack.Pop();
        }
    }

    public static void DismissIfCurrent(ViewId screen)
    {
        if (ScreenNavigator.PeekScreen() == screen)
        {
            ScreenNavigator.screenStack.Pop();
            historyStack.Pop();
        }
    }

    public static void DismissIfTop(ViewId screen)
    {
        if (ScreenNavigator.PeekScreen() == screen)
        {
            ScreenNavigator.screenStack.Pop();
            historyStack.Pop();
        }
    }

    public static void GoBackIfNotRoot()
    {
        if (ScreenNavigator.screenStack.Count > 1) // don't empty it out to none, no matter what happens
        {
            ScreenNavigator.screenStack.Pop();
            historyStack.Pop();
        }
    }

    public static ViewId GetTopScreen()
    {
        if (ScreenNavigator.screenStack.Count == 0)
        {
            return ViewId.screenHub;
        }
        return (ViewId)ScreenNavigator.screenStack.Peek();
    }

    /// <summary>
    /// The Count check stops the screenHub fallback of GetLatestScreen from matching when nothing
    /// is open, so Pop never runs on an empty stack.
    /// </summary>
    public static void CloseIfHead(ViewId screen)
    {
        if (ScreenNavigator.screenStack.Count > 0 && ScreenNavigator.GetLatestScreen() == screen)
        {
            ScreenNavigator.screenStack.Pop();
            historyStack.Pop();
        }
    }

    public static ViewId GetHeadScreen()
    {
        if (ScreenNavigator.screenStack.Count == 0)
        {
            return ViewId.screenHub;
        }
        return (ViewId)ScreenNavigator.screenStack.Peek();
    }

    public static ViewId GetLatestScreen()
    {
        if (ScreenNavigator.screenStack.Count == 0)
        {
            return ViewId.screenHub;
        }
        return (ViewId)ScreenNavigator.screenStack.Peek();
    }

    /// <summary>
    /// The one reader that reports none when empty, letting callers tell an empty stack from an
    /// open screenHub.
    /// </summary>
    public static ViewId PeekScreen()
    {
        if (ScreenNavigator.screenStack.Count == 0)
        {
            return ViewId.none;
        }
        return (ViewId)ScreenNavigator.screenStack.Peek();
    }

    public static void RemoveIfCurrent(ViewId screen)
    {
        if (ScreenNavigator.PeekScreen() == screen)
        {
            ScreenNavigator.screenStack.Pop();
            historyStack.Pop();
        }
    }

    public static void PopScreen()
    {
        if (ScreenNavigator.screenStack.Count > 0)
        {
            ScreenNavigator.screenStack.Pop();
            historyStack.Pop();
        }
    }

    public static void PushToast(ViewId screen)
    {
        screenStack.Push(screen);
        historyStack.Push(screen);
    }

    /// <summary>
    /// Guarded like CloseIfActive, so an empty stack cannot reach Pop.
    /// </summary>
    public static void HideIfVisible(ViewId screen)
    {
        if (ScreenNavigator.screenStack.Count > 0 && ScreenNavigator.GetActiveScreen() == screen)
        {
            ScreenNavigator.screenStack.Pop();
            historyStack.Pop();
        }
    }

    public static void PushModal(ViewId screen)
    {
        screenStack.Push(screen);
        historyStack.Push(screen);
    }

    public static void PushPanel(ViewId screen)
    {
        screenStack.Push(screen);
        historyStack.Push(screen);
    }

    public static void CloseIfVisible(ViewId screen)
    {
        if (ScreenNavigator.screenStack.Count > 0 && ScreenNavigator.GetActiveScreen() == screen)
        {
            ScreenNavigator.screenStack.Pop();
            historyStack.Pop();
        }
    }

    public static void PushDialog(ViewId screen)
    {
        screenStack.Push(screen);
        historyStack.Push(screen);
    }

    public static void PushPopup(ViewId screen)
    {
        screenStack.Push(screen);
        historyStack.Push(screen);
    }

    /// <summary>
    /// As with every push variant, the id goes onto both stacks to keep their counts equal.
    /// </summary>
    public static void PushSheet(ViewId screen)
    {
        screenStack.Push(screen);
        historyStack.Push(screen);
    }
}
