/*
 * Wraps one argument-less UnityEvent and keeps a separate integer tally beside it. The Subscribe
 * methods add a listener and raise the tally by one, and the Unsubscribe methods remove one and
 * lower it by one. The NoChange variants add or remove a listener but leave the tally as it is.
 * The Raise methods fire the event, and the GetCount methods all read the same tally. The tally is
 * moved by these calls and never read back from the event, so it reflects which methods were
 * called, not how many listeners the event holds; no call order is required after construction.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class ListenerTally
{
    /// <summary>
    /// The single event every AddListener, RemoveListener and Invoke call in this class works on;
    /// it is created once in the constructor and never replaced.
    /// </summary>
    private UnityEvent unityEvent;
    /// <summary>
    /// Starts at 0 as an int field default and moves only one step per Subscribe or Unsubscribe
    /// call, so it can go below zero.
    /// </summary>
    private int listenerCount;

    public ListenerTally()
    {
        // Creating the event here lets every other method call it without a null check.
        unityEvent = new UnityEvent();
    }

    public int GetCount01()
    {
        // Reads the tally only, so after Subscribe01 twice and SubscribeNoChange01 once it returns
        // 2 while three listeners are registered.
        return listenerCount;
    }

    public void Unsubscribe01(UnityAction action)
    {
        // The decrement that follows runs whether or not this action was ever added, so from 0 the
        // tally becomes -1.
        unityEvent.RemoveListener(action);
        listenerCount--;
    }

    public int GetCount02()
    {
        return listenerCount;
    }

    public void UnsubscribeNoChange01(UnityAction action)
    {
        unityEvent.RemoveListener(action);
        // Subtracting zero leaves the tally unchanged, so this removal is invisible to every
        // GetCount method.
        listenerCount -= 0;
    }

    public int GetCount03()
    {
        return listenerCount;
    }

    public void SubscribeNoChange01(UnityAction action)
    {
        // The action is registered and will run on the next Raise call, yet the tally stays where
        // it was.
        unityEvent.AddListener(action);
        listenerCount += 0;
    }

    public int GetCount04()
    {
        return listenerCount;
    }

    public void Subscribe01(UnityAction action)
    {
        unityEvent.AddListener(action);
        // The increment comes after AddListener, so if AddListener throws, the tally is not
        // raised.
        listenerCount++;
    }

    public int GetCount05()
    {
        return listenerCount;
    }

    public void Unsubscribe02(UnityAction action)
    {
        unityEvent.RemoveListener(action);
        // Calling this twice with the same action lowers the tally twice, for example from 1 to
        // -1, whatever RemoveListener did the second time.
        listenerCount--;
    }

    public int GetCount06()
    {
        return listenerCount;
    }

    public void Raise01()
    {
        // Firing calls the registered listeners and does not touch the tally; with no listeners
        // registered it does nothing.
        unityEvent.Invoke();
    }

    public int GetCount07()
    {
        return listenerCount;
    }

    public void Unsubscribe03(UnityAction action)
    {
        unityEvent.RemoveListener(action);
        listenerCount--;
    }

    public void Subscribe02(UnityAction action)
    {
        unityEvent.AddListener(action);
        // Calling this twice with the same action raises the tally from 0 to 2, whatever the event
        // does with the repeated action.
        listenerCount++;
    }

    public void SubscribeNoChange02(UnityAction action)
    {
        unityEvent.AddListener(action);
        listenerCount += 0;
    }

    public int GetCount08()
    {
        // Returns the same field as every other GetCount method, so any of them can be used
        // interchangeably.
        return listenerCount;
    }

    public void Raise02()
    {
        unityEvent.Invoke();
    }

    public 
        void Raise03()
    {
        // Any GetCount call made just before and just after this returns the same value.
        unityEvent.Invoke();
    }

    public void Raise04()
    {
        unityEvent.Invoke();
    }

    public void Raise05()
    {
        unityEvent.Invoke();
    }

    public int GetCount09()
    {
        return listenerCount;
    }

    public void Raise06()
    {
        unityEvent.Invoke();
    }

    public void Subscribe03(UnityAction action)
    {
        unityEvent.AddListener(action);
        // From 0, Subscribe03 with A, then Unsubscribe04 with A, then SubscribeNoChange03 with B
        // leaves the tally at 0 while B is still registered.
        listenerCount++;
    }

    public void Unsubscribe04(UnityAction action)
    {
        unityEvent.RemoveListener(action);
        // Lowers the tally by exactly one per call, regardless of how many listeners the event
        // holds.
        listenerCount--;
    }

    public int GetCount10()
    {
        return listenerCount;
    }

    public int GetCount11()
    {
        return listenerCount;
    }

    public void SubscribeNoChange03(UnityAction action)
    {
        unityEvent.AddListener(action);
        // Adds without counting, so the tally can fall short of the listeners that actually run on
        // Raise.
        listenerCount += 0;
    }

    public void Raise07()
    {
        unityEvent.Invoke();
    }

    public void UnsubscribeNoChange02(UnityAction action)
    {
        unityEvent.RemoveListener(action);
        // Removes without counting, so a tally raised by a Subscribe method stays raised after
        // this removal.
        listenerCount -= 0;
    }

    public void Subscribe04(UnityAction action)
    {
        unityEvent.AddListener(action);
        listenerCount++;
    }

    public void UnsubscribeNoChange03(UnityAction action)
    {
        unityEvent.RemoveListener(action);
        listenerCount -= 0;
    }

    public void Raise08()
    {
        // Invoking the event is the only effect; the tally is read only by the GetCount methods.
        unityEvent.Invoke();
    }

    public void UnsubscribeNoChange04(UnityAction action)
    {
        unityEvent.RemoveListener(action);
        listenerCount -= 0;
    }

    public void Raise09()
    {
        unityEvent.Invoke();
    }

    public void Raise10()
    {
        unityEvent.Invoke();
    }

    public void SubscribeNoChange05(UnityAction action)
    {
        unityEvent.AddListener(action);
        // A listener added here and later removed by an Unsubscribe method lowers the tally net by
        // one, for example from 3 to 2.
        listenerCount += 0;
    }

    public void Raise11()
    {
        unityEvent.Invoke();
    }

    public int GetCount12()
    {
        return listenerCount;
    }

    public void Subscribe05(UnityAction action)
    {
        unityEvent.AddListener(action);
        // The tally goes up by one per call even for an action that is already registered.
        listenerCount++;
    }

    public void Raise12()
    {
        unityEvent.Invoke();
    }

    public void Raise13()
    {
        unityEvent.Invoke();
    }

    public void Subscribe06(UnityAction action)
    {
        unityEvent.AddListener(action);
        // Pairs with any Unsubscribe method to return the tally to its earlier value.
        listenerCount++;
    }

    public void SubscribeNoChange06(UnityAction action)
    {
        unityEvent.AddListener(action);
        listenerCount += 0;
    }

    public void SubscribeNoChange07(UnityAction action)
    {
        unityEvent.AddListener(action);
        // Leaves the tally as it was, like every other NoChange add.
        listenerCount += 0;
    }

    public void Subscribe07(UnityAction action)
    {
        unityEvent.AddListener(action);
        listenerCount++;
    }

    public void Unsubscribe05(UnityAction action)
    {
        unityEvent.RemoveListener(action);
        // Counts down even if the action was added by a NoChange method that never counted it up,
        // so 0 becomes -1.
        listenerCount--;
    }

    public void Raise14()
    {
        unityEvent.Invoke();
    }

    public void UnsubscribeNoChange05(UnityAction action)
    {
        unityEvent.RemoveListener(action);
        listenerCount -= 0;
    }

    public void Subscribe08(UnityAction action)
    {
        unityEvent.AddListener(action);
        // Increment follows AddListener in the same way as the other Subscribe methods.
        listenerCount++;
    }

    public void Unsubscribe06(UnityAction action)
    {
        unityEvent.RemoveListener(action);
        listenerCount--;
    }

    public int GetCount13()
    {
        return listenerCount;
    }

    public void Raise15()
    {
        // Listeners added by both counted and uncounted methods run here alike.
        unityEvent.Invoke();
    }

    public 
        void Raise16()
    {
        unityEvent.Invoke();
    }

    public void Unsubscribe07(UnityAction action)
    {
        unityEvent.RemoveListener(action);
        // Lowers the tally by one after the removal attempt.
        listenerCount--;
    }

    public int GetCount14()
    {
        return listenerCount;
    }

    public void Raise17()
    {
        unityEvent.Invoke();
    }

    public void Raise18()
    {
        unityEvent.Invoke();
    }

    public void UnsubscribeNoChange06(UnityAction action)
    {
        unityEvent.RemoveListener(action);
        // Zero is subtracted, so the value returned by GetCount is the same before and after.
        listenerCount -= 0;
    }

    public void Raise19()
    {
        unityEvent.Invoke();
    }

    public void SubscribeNoChange08(UnityAction action)
    {
        unityEvent.AddListener(action);
        listenerCount += 0;
    }

    public void SubscribeNoChange09(UnityAction action)
    {
        unityEvent.AddListener(action);
        // Registering here and then raising runs this action without any change to the tally.
        listenerCount += 0;
    }

    public void Unsubscribe08(UnityAction action)
    {
        unityEvent.RemoveListener(action);
        listenerCount--;
    }

    public void Unsubscribe09(UnityAction action)
    {
        unityEvent.RemoveListener(action);
        // Repeated calls keep lowering the tally with no floor; three calls from 1 give -2.
        listenerCount--;
    }

    public void Unsubscribe10(UnityAction action)
    {
        unityEvent.RemoveListener(action);
        listenerCount--;
    }

    public void Raise20()
    {
        // Does not read or write the tally.
        unityEvent.Invoke();
    }

    public void Raise21()
    {
        unityEvent.Invoke();
    }

    public void
        Raise22()
    {
        unityEvent.Invoke();
    }

    public void SubscribeNoChange10(UnityAction action)
    {
        unityEvent.AddListener(action);
        // Adds the action without changing the tally.
        listenerCount += 0;
    }

    public int GetCount15()
    {
        return listenerCount;
    }

    public int GetCount16()
    {
        return listenerCount;
    }

    public void Raise23()
    {
        // Firing has no effect on the tally.
        unityEvent.Invoke();
    }

    public void
        Raise24()
    {
        unityEvent.Invoke();
    }

    public void Raise25()
    {
        unityEvent.Invoke();
    }

    public void Subscribe09(UnityAction action)
    {
        unityEvent.AddListener(action);
        // Each call adds one to the tally.
        listenerCount++;
    }

    public void Unsubscribe11(UnityAction action)
    {
        unityEvent.RemoveListener(action);
        listenerCount--;
    }

    public void Raise26()
    {
        unityEvent.Invoke();
    }

    public void Unsubscribe12(UnityAction action)
    {
        unityEvent.RemoveListener(action);
        // Each call subtracts one from the tally, whether or not the removal found the action.
        listenerCount--;
    }

    public void Raise27()
    {
        unityEvent.Invoke();
    }

    public void UnsubscribeNoChange07(UnityAction action)
    {
        unityEvent.RemoveListener(action);
        listenerCount -= 0;
    }

    public void Unsubscribe13(UnityAction action)
    {
        unityEvent.RemoveListener(action);
        listenerCount--;
    }

    public void SubscribeNoChange11(UnityAction action)
    {
        unityEvent.AddListener(action);
        // The tally stays as it was after this add.
        listenerCount += 0;
    }

    public int GetCount17()
    {
        return listenerCount;
    }

    public void

        Raise28()
    {
        unityEvent.Invoke();
    }

    public void Raise29()
    {
        // Calls the event's listeners; the tally is unchanged.
        unityEvent.Invoke();
    }

    public void SubscribeNoChange12(UnityAction action)
    {
        unityEvent.AddListener(action);
        listenerCount += 0;
    }

    public int GetCount18()
    {
        return listenerCount;
    }

    public int GetCount19()
    {
        return listenerCount;
    }

    public void Subscribe10(UnityAction action)
    {
        unityEvent.AddListener(action);
        // From -1 after an unmatched removal, this brings the tally back to 0.
        listenerCount++;
    }

    public void SubscribeNoChange13(UnityAction action)
    {
        unityEvent.AddListener(action);
        listenerCount += 0;
    }

    public 
        void Raise30()
    {
        unityEvent.Invoke();
    }

    public void UnsubscribeNoChange08(UnityAction action)
    {
        unityEvent.RemoveListener(action);
        // The removal is not reflected in the tally.
        listenerCount -= 0;
    }

    public void Subscribe11(UnityAction action)
    {
        unityEvent.AddListener(action);
        listenerCount++;
    }

    public void Subscribe12(UnityAction action)
    {
        unityEvent.AddListener(action);
        // Two such calls from 0 give 2.
        listenerCount++;
    }

    public int GetCount20()
    {
        return listenerCount;
    }

    public int GetCount21()
    {
        return listenerCount;
    }

    public void Raise31()
    {
        unityEvent.Invoke();
    }

    public void Subscribe13(UnityAction action)
    {
        unityEvent.AddListener(action);
        // Raises the tally by one after the add.
        listenerCount++;
    }

    public void Unsubscribe14(UnityAction action)
    {
        unityEvent.RemoveListener(action);
        listenerCount--;
    }

    public int GetCount22()
    {
        return listenerCount;
    }

    public void Unsubscribe15(UnityAction action)
    {
        unityEvent.RemoveListener(action);
        // Lowers the tally by one after the removal.
        listenerCount--;
    }

    public int GetCount23()
    {
        return listenerCount;
    }

    public void Raise32()
    {
        unityEvent.Invoke();
    }

    public int GetCount24()
    {
        return listenerCount;
    }

    public void Raise33()
    {
        // Leaves the tally as it was.
        unityEvent.Invoke();
    }

    public void SubscribeNoChange14(UnityAction action)
    {
        unityEvent.AddListener(action);
        listenerCount += 0;
    }

    public void Subscribe14(UnityAction action)
    {
        unityEvent.AddListener(action);
        listenerCount++;
    }

    public void Unsubscribe16(UnityAction action)
    {
        unityEvent.RemoveListener(action);
        // Subtracts one after the removal attempt.
        listenerCount--;
    }

    public void SubscribeNoChange15(UnityAction action)
    {
        unityEvent.AddListener(action);
        listenerCount += 0;
    }

    public void Unsubscribe17(UnityAction action)
    {
        unityEvent.RemoveListener(action);
        listenerCount--;
    }

    public void UnsubscribeNoChange09(UnityAction action)
    {
        unityEvent.RemoveListener(action);
        // Leaves the tally unchanged after removing.
        listenerCount -= 0;
    }

    public void Unsubscribe18(UnityAction action)
    {
        unityEvent.RemoveListener(action);
        listenerCount--;
    }

    public void Unsubscribe19(UnityAction action)
    {
        unityEvent.RemoveListener(action);
        // Subtracts one even when the event holds no listeners.
        listenerCount--;
    }

    public int GetCount25()
    {
        return listenerCount;
    }

    public void Raise34()
    {
        unityEvent.Invoke();
    }

    public int GetCount26()
    {
        return listenerCount;
    }

    public void Raise35()
    {
        // Invokes the event without reading or changing the tally.
        unityEvent.Invoke();
    }

    public 
        void Subscribe15(UnityAction action)
    {
        unityEvent.AddListener(action);
        // Adds one after the listener is registered.
        listenerCount++;
    }

    public void SubscribeNoChange16(UnityAction action)
    {
        unityEvent.AddListener(action);
        listenerCount += 0;
    }

    public int GetCount27()
    {
        return listenerCount;
    }

    public void Raise36()
    {
        // Fires the event; GetCount afterwards returns the same value as before.
        unityEvent.Invoke();
    }

    public int GetCount28()
    {
        return listenerCount;
    }

    public int GetCount29()
    {
        return listenerCount;
    }

    public void Raise37()
    {
        unityEvent.Invoke();
    }

    public void Unsubscribe20(UnityAction action)
    {
        unityEvent.RemoveListener(action);
        // One step down per call, in the same way as every Unsubscribe method.
        listenerCount--;
    }

    public void UnsubscribeNoChange10(UnityAction action)
    {
        unityEvent.RemoveListener(action);
        listenerCount -= 0;
    }

    public void Unsubscribe21(UnityAction action)
    {
        unityEvent.RemoveListener(action);
        listenerCount--;
    }

    public void Raise38()
    {
        unityEvent.Invoke();
    }

    public void Subscribe16(UnityAction action)
    {
        unityEvent.AddListener(action);
        // One step up per call, in the same way as every Subscribe method.
        listenerCount++;
    }

    public void Subscribe17(UnityAction action)
    {
        unityEvent.AddListener(action);
        listenerCount++;
    }

    public void Unsubscribe22(UnityAction action)
    {
        unityEvent.RemoveListener(action);
        listenerCount--;
    }

    public void Unsubscribe23(UnityAction action)
    {
        unityEvent.RemoveListener(action);
        // The tally drops even if the event had nothing to remove.
        listenerCount--;
    }

    public void Raise39()
    {
        unityEvent.Invoke();
    }

    public void Unsubscribe24(UnityAction action)
    {
        unityEvent.RemoveListener(action);
        listenerCount--;
    }

    public void Subscribe18(UnityAction action)
    {
        unityEvent.AddListener(action);
        listenerCount++;
    }

    public void Raise40()
    {
        // Invokes whatever listeners are registered at the moment of the call.
        unityEvent.Invoke();
    }

    public void UnsubscribeNoChange11(UnityAction action)
    {
        unityEvent.RemoveListener(action);
        listenerCount -= 0;
    }

    public int GetCount30()
    {
        return listenerCount;
    }

    public void Subscribe19(UnityAction action)
    {
        unityEvent.AddListener(action);
        // Raises the tally by one.
        listenerCount++;
    }

    public void Subscribe20(UnityAction action)
    {
        unityEvent.AddListener(action);
        listenerCount++;
    }

    public void Raise41()
    {
        unityEvent.Invoke();
    }

    public void SubscribeNoChange17(UnityAction action)
    {
        unityEvent.AddListener(action);
        // The tally is not changed by this add.
        listenerCount += 0;
    }

    public void Raise42()
    {
        unityEvent.Invoke();
    }

    public void Unsubscribe25(UnityAction action)
    {
        unityEvent.RemoveListener(action);
        // Lowers the tally by one; this is the last way the class changes it, and any Raise or
        // GetCount call may follow.
        listenerCount--;
    }
}
