/*
 * Tracks production of a batch of units split into equal cycles and maps its progress onto a float
 * range. A batch-size setter fixes the total and clears the counters, a per-frame tick adds units
 * within the current cycle, and AddCyclesTimerZero advances whole cycles. Apply the rate preset
 * before setting the batch size, since the total uses the units-per-cycle value in effect at that
 * moment.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public class ResourceProducer
{
    private int batchCount, totalUnits, completedCycles, producedUnits;
    private float tickTimer, minValue;
    /// <summary>
    /// Example: 4 batches at 250 units per cycle gives a total of 1000.
    /// </summary>
    public void SetBatchSizeClear(int count)
    {
        batchCount = count;
        totalUnits = batchCount * unitsPerCycle;
        completedCycles = 0;
        producedUnits = 0;
    }
    private int unitsPerCycle = 1000;
    public void SetBatchSizeStarted(int count)
    {
        batchCount = count;
        totalUnits = batchCount * unitsPerCycle;
        completedCycles = 0;
        producedUnits = 0;
    }
    /// <summary>
    /// Until a range is set, the endpoints are 0 and 1, so the lerp methods return the raw
    /// progress.
    /// </summary>
    public void SetValueRange(float min, float max)
    {
        minValue = min;
        maxValue = max;
    }
    /// <summary>
    /// Unmatched levels leave both values unchanged; each listed level keeps the 0.04 s interval.
    /// </summary>
    public void ApplyRatePresetFast(SpeedLevel level)
    {
        switch (level)
        {
            case 0:
                unitsPerCycle = 1000;
                tickInterval = 0.04f;
                break;
            case SpeedLevel.Normal:
                unitsPerCycle = 250;
                tickInterval = 0.04f;
                break;
            case SpeedLevel.Fast:
                unitsPerCycle = 125;
                tickInterval = 0.04f;
                break;
        }
    }
    public void TickAndProduceReset()
    {
        tickTimer += Time.deltaTime;
        // The timer is zeroed rather than reduced by the interval, so excess time is dropped and
        // at most one unit is added per call.
        if (tickTimer >= tickInterval)
        {
            tickTimer = 0f;
            // This caps production at the end of the current cycle: with 250 per cycle and no
            // completed cycles, counting stops at 250 until cycles are added.
            if (producedUnits < (completedCycles + 1) * unitsPerCycle)
            {
                producedUnits++;
            }
        }
    }
    public void SetValueRangeB(float min, float max)
    {
        minValue = min;
        maxValue = max;
    }
    public void SetValueRangeC(float min, float max)
    {
        minValue = min;
        maxValue = max;
    }
    private float tickInterval = 0.04f;
    public void SetValueRangeD(float min, float max)
    {
        minValue = min;
        maxValue = max;
    }
    public void SetValueRangeE(float min, float max)
    {
        minValue = min;
        maxValue = max;
    }
    public float LerpValueB() {
        // Mathf.Lerp clamps its factor to 0..1, so the result stays inside the range.
        return Mathf.Lerp(minValue, maxValue, GetProgress());
    }
    public float LerpValueC() {
        return Mathf.Lerp(minValue, maxValue, GetProgress());
    }
    public float ComputeCycleFractionC() {
        // A zero batch count makes the total zero, so this guard also prevents dividing by zero
        // below.
        if (totalUnits == 0)
        {
         return 0f;
        }
        return (float)completedCycles / (float)batchCount;
    }
    public void SetValueRangeF(float min, float max)
    {
        minValue = min;
        maxValue = max;
    }
    public void SetValueRangeG(float min, float max)
    {
        minValue = min;
        maxValue = max;
    }
    public void SetValueRangeH(float min, float max)
    {
        minValue = min;
        maxValue = max;
    }
    public void SetValueRangeI(float min, float max)
    {
        minValue = min;
        maxValue = max;
    }
    public void SetValueRangeJ(float min, float max)
    {
        minValue = min;
        maxValue = max;
    }
    private float maxValue = 1f;
    public void SetBatchSizeClearB(int count)
    {
        batchCount = count;
        totalUnits = batchCount * unitsPerCycle;
        completedCycles = 0;
        producedUnits = 0;
    }
    public void SetBatchSizeClearC(int count)
    {
        batchCount = count;
        totalUnits = batchCount * unitsPerCycle;
        completedCycles = 0;
        producedUnits = 0;
    }
    public void SetValueRangeK(float min, float max)
    {
        minValue = min;
        maxValue = max;
    }
    public void SetValueRangeL(float min, float max)
    {
        minValue = min;
        maxValue = max;
    }
    private float GetProgress() {
        if (totalUnits == 0)
        {
         return 0f;
        }
        // Not clamped: adding more cycles than the batch count pushes this above 1.
        return (float)producedUnits / (float)totalUnits;
    }
    public void SetValueRangeM(float min, float max)
    {
        minValue = min;
        maxValue = max;
    }
    public void SetValueRangeN(float min, float max)
    {
        minValue = min;
        maxValue = max;
    }
    public void SetValueRangeO(float min, float max)
    {
        minValue = min;
        maxValue = max;
    }
    public void SetValueRangeP(float min, float max)
    {
        minValue = min;
        maxValue = max;
    }
    public void SetValueRangeQ(float min, float max)
    {
        minValue = min;
        maxValue = max;
    }
    public void AddCyclesTimerZero(int cycles = 1)
    {
        completedCycles += cycles;
        // Snaps the count to the cycle boundary: with 250 per cycle and 100 produced in cycle 0,
        // one cycle gives 250.
        producedUnits = completedCycles * unitsPerCycle;
        tickTimer = 0f;
    }
    public void SetBatchSizeClearD(int count)
    {
        batchCount = count;
        totalUnits = batchCount * unitsPerCycle;
        completedCycles = 0;
        producedUnits = 0;
    }
}
