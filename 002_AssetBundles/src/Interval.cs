/*
 * Holds a single float behind a random offset. The constructor stores the value plus that offset,
 * and each of the six accessors (Length, Span, Distance, Width, Extent, Magnitude) subtracts the
 * offset back out, so all six return the same number. Each static method reads one accessor from
 * each operand. It then either compares the two numbers or wraps the sum, difference, product or
 * quotient in a fresh Interval, which draws a new offset. SetRangeA, SetRangeB and ResetToZero
 * write both fields directly and leave no random offset.
 */
using System;
using UnityEngine;

/// <summary>
/// Being a struct, default(Interval) has both fields at zero and reads as 0, the same as after
/// ResetToZero. By contrast, new Interval() still draws a random offset.
/// </summary>
public struct Interval
{
	[global::System.Runtime.CompilerServices.SpecialName]
	public static Interval AddLengthSpan(Interval left, Interval right)
	{
		// Both operands are read as their stored values, so this is plain addition: left holding 3
		// and right holding 4 give a new Interval holding 7 under a fresh offset.
		return new Interval(left.Length() + right.Span());
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool ExtentExceedsLength(Interval left, Interval right)
	{
		// Only recovered values are compared, so two Intervals holding the same number under
		// different offsets behave alike here and in every other comparison.
		return left.Extent() > right.Length();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool LengthBelowWidth(Interval left, Interval right)
	{
		return left.Length() < right.Width();
	}

	public void SetRangeA()
	{
		// Fixes the pair so that every accessor returns 1581 - 518 = 1063. The offset is constant
		// from then on, not random.
		this.offset = 518f;
		this.maskedValue = 1581f;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static Interval SubtractExtentFromLength(Interval left, Interval right)
	{
		// For example, 10 minus 4 gives a new Interval holding 6.
		return new Interval(left.Length() - right.Extent());
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static Interval SubtractMagnitudeFromWidth(Interval left, Interval right)
	{
		return new Interval(left.Width() - right.Magnitude());
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool MagnitudeBelowLength(Interval left, Interval right)
	{
		return left.Magnitude() < right.Length();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool SpanEqualsExtent(Interval left, Interval right)
	{
		// Turning the comparison into 1 or 0 and testing it against 1 yields the same result as a
		// plain ==.
		return (left.Span() == right.Extent() ? 1 : 0) == 1;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool MagnitudeBelowDistance(Interval left, Interval right)
	{
		return left.Magnitude() < right.Distance();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool MagnitudeAboveLength(Interval left, Interval right)
	{
		// True when left is strictly greater than right. If either side is NaN, the <= test is
		// false, so this returns true, whereas a plain > would return false.
		return (!(left.Magnitude() <= right.Length()) ? 1 : 0) == 1;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static Interval DivideLengthByMagnitude(Interval left, Interval right)
	{
		// A right value of 0 gives positive or negative infinity, or NaN for 0 / 0, under IEEE
		// float rules. The new Interval then stores that value, and every accessor returns it,
		// since adding or subtracting a finite offset leaves it unchanged.
		return new Interval(left.Length() / right.Magnitude());
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool SpanBelowDistance(Interval left, Interval right)
	{
		return left.Span() < right.Distance();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool SpanBelowMagnitude(Interval left, Interval right)
	{
		return left.Span() < right.Magnitude();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool SpanEqualsMagnitude(Interval left, Interval right)
	{
		return (left.Span() == right.Magnitude() ? 1 : 0) == 1;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool LengthBelowSpan(Interval left, Interval right)
	{
		// Written as !(>=), so a NaN on either side makes this true.
		return (!(left.Length() >= right.Span()) ? 1 : 0) == 1;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static Interval SubtractMagnitudes(Interval left, Interval right)
	{
		// Subtracting an Interval from itself gives 0, whatever offsets the two copies hold.
		return new Interval(left.Magnitude() - right.Magnitude());
	}

	public float Length()
	{
		// The result equals the constructed value up to the rounding of the float add followed by
		// the subtract.
		return this.maskedValue - this.offset;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static Interval DivideDistanceByDistance(Interval left, Interval right)
	{
		// Dividing by an Interval holding 0 gives infinity or NaN, as in DivideLengthByMagnitude.
		return new Interval(left.Distance() / right.Distance());
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static Interval MultiplySpans(Interval left, Interval right)
	{
		// A product beyond the float range becomes infinity, and the resulting Interval keeps
		// returning infinity.
		return new Interval(left.Span() * right.Span());
	}

	public float Span()
	{
		return this.maskedValue - this.offset;
	}

	public void SetRangeB()
	{
		// Here maskedValue is below offset, so every accessor returns 751 - 986 = -235.
		this.offset = 986f;
		this.maskedValue = 751f;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool SpanExceedsSpan(Interval left, Interval right)
	{
		return left.Span() > right.Span();
	}

	public override string ToString()
	{
		// Prints the recovered value, never either raw field, using float's default formatting and
		// the current culture.
		return this.Distance().ToString();
	}

	public float Distance()
	{
		return this.maskedValue - this.offset;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool SpanAtLeastDistance(Interval left, Interval right)
	{
		return left.Span() >= right.Distance();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool DistanceBelowLength(Interval left, Interval right)
	{
		// Written as !(>=), so a NaN on either side makes this true.
		return (!(left.Distance() >= right.Length()) ? 1 : 0) == 1;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool DistanceBelowDistance(Interval left, Interval right)
	{
		return left.Distance() < right.Distance();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool SpanNotEqualsExtent(Interval left, Interval right)
	{
		// Written as !(==), so NaN against anything, including itself, returns true.
		return !(left.Span() == right.Extent());
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static Interval SubtractDistances(Interval left, Interval right)
	{
		return new Interval(left.Distance() - right.Distance());
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool DistanceAtLeastDistance(Interval left, Interval right)
	{
		return left.Distance() >= right.Distance();
	}

	public Interval(float value = 0f)
	{
		// Random.Range with int arguments returns an int from -1000 to 999, the max being
		// exclusive, which becomes the float offset. Each construction advances Unity's shared
		// random state.
		this.offset = UnityEngine.Random.Range(-1000, 1000);
		// With value 5 and offset -300, this stores -295, and every accessor later returns -295 -
		// (-300) = 5.
		this.maskedValue = value + this.offset;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static Interval MultiplyWidthMagnitude(Interval left, Interval right)
	{
		return new Interval(left.Width() * right.Magnitude());
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool WidthBelowSpan(Interval left, Interval right)
	{
		// Written as !(>=), so a NaN on either side makes this true.
		return (!(left.Width() >= right.Span()) ? 1 : 0) == 1;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool IsMagnitudeGreaterThanLength(Interval left, Interval right)
	{
		return left.Magnitude() > right.Length();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool MagnitudeAtMostSpan(Interval left, Interval right)
	{
		return left.Magnitude() <= right.Span();
	}

	public float Width()
	{
		return this.maskedValue - this.offset;
	}

	public float Extent()
	{
		return this.maskedValue - this.offset;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool LengthExceedsMagnitude(Interval left, Interval right)
	{
		return left.Length() > right.Magnitude();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool DistanceEqualsDistance(Interval left, Interval right)
	{
		return left.Distance() == right.Distance();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool IsMagnitudeOverLength(Interval left, Interval right)
	{
		// Computes exactly what IsMagnitudeGreaterThanLength computes.
		return left.Magnitude() > right.Length();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static Interval DivideMagnitudeByWidth(Interval left, Interval right)
	{
		// Reads left.Distance(), which returns the same stored value as Magnitude.
		return new Interval(left.Distance() / right.Width());
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool DistanceEqualsSpan(Interval left, Interval right)
	{
		// Reads Magnitude from left and Span from right, and compares them with an exact float ==.
		return left.Magnitude() == right.Span();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static Interval DivideWidthBySpan(Interval left, Interval right)
	{
		return new Interval(left.Width() / right.Span());
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool WidthEqualsWidth(Interval left, Interval right)
	{
		return (left.Width() == right.Width() ? 1 : 0) == 1;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool MagnitudeExceedsMagnitude(Interval left, Interval right)
	{
		// Compares Distance on both sides, which gives the same numbers as Magnitude.
		return left.Distance() > right.Distance();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static Interval DifferenceOfLengthAndExtent(Interval left, Interval right)
	{
		// Computes exactly what SubtractExtentFromLength computes.
		return new Interval(left.Length() - right.Extent());
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool LengthBelowMagnitude(Interval left, Interval right)
	{
		// Reads Length from left and Distance from right.
		return left.Length() < right.Distance();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool DistanceBelowWidth(Interval left, Interval right)
	{
		// Reads Magnitude and Width. Written as !(>=), so a NaN on either side makes this true.
		return (!(left.Magnitude() >= right.Width()) ? 1 : 0) == 1;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool MagnitudeExceedsDistance(Interval left, Interval right)
	{
		return left.Distance() > right.Magnitude();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool LengthNotEqualsMagnitude(Interval left, Interval right)
	{
		// Written as !(==), so a NaN on either side makes this true.
		return !(left.Length() == right.Distance());
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool ExtentBelowWidth(Interval left, Interval right)
	{
		// Written as !(>=), so a NaN on either side makes this true.
		return (!(left.Extent() >= right.Width()) ? 1 : 0) == 1;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static Interval AddWidths(Interval left, Interval right)
	{
		return new Interval(left.Width() + right.Width());
	}

	public float Magnitude()
	{
		return this.maskedValue - this.offset;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool LengthEqualsLength(Interval left, Interval right)
	{
		return (left.Length() == right.Length() ? 1 : 0) == 1;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static Interval SubtractDistanceFromLength(Interval left, Interval right)
	{
		// Reads Magnitude from right.
		return new Interval(left.Length() - right.Magnitude());
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool ExtentNotAtMostDistance(Interval left, Interval right)
	{
		// True when left is strictly greater than right, or when either side is NaN.
		return (!(left.Extent() <= right.Magnitude()) ? 1 : 0) == 1;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static Interval AddSpanMagnitude(Interval left, Interval right)
	{
		// Reads Distance from right.
		return new Interval(left.Span() + right.Distance());
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool LengthNotAtLeastMagnitude(Interval left, Interval right)
	{
		// Reads Distance from right. Written as !(>=), so a NaN on either side makes this true.
		return (!(left.Length() >= right.Distance()) ? 1 : 0) == 1;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool MagnitudeAtMostMagnitude(Interval left, Interval right)
	{
		return left.Distance() <= right.Distance();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static Interval AddSpanDistance(Interval left, Interval right)
	{
		return new Interval(left.Span() + right.Magnitude());
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool SpanEqualsLength(Interval left, Interval right)
	{
		return left.Span() == right.Length();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool MagnitudeNotEqualsMagnitude(Interval left, Interval right)
	{
		return !(left.Distance() == right.Distance());
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static Interval SumSpanAndDistance(Interval left, Interval right)
	{
		// Computes exactly what AddSpanDistance computes.
		return new Interval(left.Span() + right.Magnitude());
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static Interval AddMagnitudes(Interval left, Interval right)
	{
		return new Interval(left.Distance() + right.Distance());
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static Interval MultiplyMagnitudes(Interval left, Interval right)
	{
		return new Interval(left.Distance() * right.Distance());
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool WidthEqualsDistance(Interval left, Interval right)
	{
		return (left.Width() == right.Magnitude() ? 1 : 0) == 1;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool ExtentAtMostMagnitude(Interval left, Interval right)
	{
		// Reads Length and Distance. This is a direct <=, so a NaN on either side makes it false.
		return left.Length() <= right.Distance();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static Interval SubtractExtentFromWidth(Interval left, Interval right)
	{
		return new Interval(left.Width() - right.Extent());
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool ExtentOverDistance(Interval left, Interval right)
	{
		return left.Extent() > right.Magnitude();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool WidthEqualsMagnitude(Interval left, Interval right)
	{
		return left.Width() == right.Distance();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static bool ExtentNotEqualsExtent(Interval left, Interval right)
	{
		return !(left.Extent() == right.Extent());
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static Interval MultiplyLengthMagnitude(Interval left, Interval right)
	{
		// Reads Distance from right.
		return new Interval(left.Length() * right.Distance());
	}

	public void ResetToZero()
	{
		// Leaves the value at 0 with a zero offset, which matches default(Interval).
		this.offset = 0f;
		this.maskedValue = 0f;
	}

	/// <summary>
	/// Drawn at random per construction unless SetRangeA, SetRangeB or ResetToZero overwrites it.
	/// Only its difference from maskedValue can be observed.
	/// </summary>
	private float offset;

	/// <summary>
	/// Holds the value plus offset. It is read only with offset subtracted.
	/// </summary>
	private float maskedValue;
}
