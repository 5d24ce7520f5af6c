/*
 * Keeps one int as two scrambled 32-bit copies under a per-instance random key and checks the
 * copies against each other on every read. Writers pass the number through Encode twice: the first
 * result is bitwise complemented into encodedValue, and the second, made with a second key index,
 * goes into encodedCheck. Readers undo the complement, Decode both fields and return the number
 * only when the two agree; otherwise they return a fixed fallback of 0 or 1, depending on the
 * reader. Methods form two families by the check key: half-period ones use (key + RotationPeriod /
 * 2) % RotationPeriod, and full-period ones use key itself. Each read-modify-write helper pairs a
 * reader and a writer of the same family, while the constructors, Equals, GetHashCode and ToString
 * use the half-period form.
 */
using System;

public class KeyedInt
{
	/// <summary>
	/// Encode(number, key) with every bit flipped by the XOR with -1, so this field never holds the
	/// plain encoding even when both copies use the same key.
	/// </summary>
	private int encodedValue;

	/// <summary>
	/// Second encoding of the same number, not complemented; its key index depends on which writer
	/// ran last, either half-period or full-period.
	/// </summary>
	private int encodedCheck;

	/// <summary>
	/// Half-period read, minus one, half-period write; a mismatched pair reads as 1 here, so it is
	/// rewritten as a consistent 0.
	/// </summary>
	public void Decrement()
	{
		SetValueRotated(ReadValueOrOne() - 1);
	}

	/// <summary>
	/// GetValue yields 0 on mismatch, so a corrupted pair restarts from the added amount; the
	/// addition wraps on overflow in the default unchecked context.
	/// </summary>
	public void AddToValue(int value)
	{
		SetValue(GetValue() + value);
	}

	/// <summary>
	/// Reinterprets the same 32 bits as unsigned, so ShiftRightLogical can shift in zeros rather
	/// than copies of the sign bit.
	/// </summary>
	private uint ToUnsigned(int value)
	{
		return (uint)value;
	}

	/// <summary>
	/// Full-period counterpart of AddToValue; ReadRawValueOne gives 1 on mismatch, so a corrupted
	/// pair becomes 1 + value.
	/// </summary>
	public void AddToStoredValue(int value)
	{
		SetStoredValue(ReadRawValueOne() + value);
	}

	/// <summary>
	/// UnityEngine.Random.Range with int bounds excludes the upper bound, so key is 0 to 29 while
	/// RotationPeriod is 30. Field initializers run before any constructor body, so key is already
	/// set when the constructors call StoreValueDirect. The static RotationPeriod is initialized
	/// before any instance exists, even though it is declared further down.
	/// </summary>
	private byte key = (byte)UnityEngine.Random.Range(0, RotationPeriod);

	/// <summary>
	/// Starts as a half-period pair holding 0, so GetValue and the other half-period readers see 0
	/// straight away.
	/// </summary>
	public KeyedInt()
	{
		StoreValueDirect(0);
	}

	/// <summary>
	/// Half-period writer: the check uses key + 15 wrapped at 30, so key 20 gives check index 5 and
	/// key 3 gives 18.
	/// </summary>
	public void SetValue(int value)
	{
		encodedValue = Encode(value, key) ^ -1;
		encodedCheck = Encode(value, (key + (RotationPeriod >> 1)) % RotationPeriod);
	}

	/// <summary>
	/// Same writes as SetValue; SubtractFromValue uses it as the writer after a ReadKeyedOne read.
	/// </summary>
	public void AssignValue(int value)
	{
		encodedValue = Encode(value, key) ^ -1;
		encodedCheck = Encode(value, (key + (RotationPeriod >> 1)) % RotationPeriod);
	}

	/// <summary>
	/// RotationPeriod &gt;&gt; 0 is 30, and (key + 30) % 30 equals key, so both copies use the same
	/// scramble and differ only by the complement on encodedValue.
	/// </summary>
	public void StoreValueAlt(int value)
	{
		encodedValue = Encode(value, key) ^ -1;
		encodedCheck = Encode(value, (key + (RotationPeriod >> 0)) % RotationPeriod);
	}

    /// <summary>
    /// Sets both the range of key and the half-period offset (30 &gt;&gt; 1 = 15). It is a mutable
    /// static, so a change made after an instance has been written alters the check index its
    /// readers compute, while its key keeps the old range. Encode and Decode have explicit cases
    /// only for 1 to 29; 0 and any index at or above 30 take the default branch.
    /// </summary>
    public static int RotationPeriod = 30;

	/// <summary>
	/// Full-period writer; ReadRawValueOne, ReadValueRaw, ReadPlainValue, ReadValueAlt and
	/// ReadAltOne read what it writes.
	/// </summary>
	public void SetStoredValue(int value)
	{
		encodedValue = Encode(value, key) ^ -1;
		encodedCheck = Encode(value, (key + (RotationPeriod >> 0)) % RotationPeriod);
	}

	/// <summary>
	/// Both copies are decoded back to plain numbers and compared. Any disagreement returns 0, so a
	/// caller cannot tell a corrupted pair from a stored 0. A half-period pair always lands in the
	/// same key branches it was written with.
	/// </summary>
	public int GetValue()
	{
		int decodedValue = Decode(encodedValue ^ -1, key);
		int decodedCheck = Decode(encodedCheck, (key + (RotationPeriod >> 1)) % RotationPeriod);
		if (decodedValue != decodedCheck)
		{
			return 0;
		}
		return decodedValue;
	}

	/// <summary>
	/// Inverse of ToUnsigned: the bits are kept unchanged, and the result is negative when bit 31
	/// is set.
	/// </summary>
	private int ToSigned(uint value)
	{
		return (int)value;
	}

	/// <summary>
	/// Compares decoded numbers, not the raw fields, so two instances with different keys but the
	/// same number are equal, and any instance whose copies disagree equals one holding 0.
	/// </summary>
	public override bool Equals(object obj)
	{
		if ((object)this == obj)
		{
			return true;
		}
		if (obj == null)
		{
			return false;
		}
		if (GetType() != obj.GetType())
		{
			return false;
		}
		// The exact-type check above guarantees this cast succeeds, including for subclasses,
		// which only match the same subclass.
		KeyedInt other = (KeyedInt)obj;
		return GetValue() == other.GetValue();
	}

	/// <summary>
	/// Each term isolates one 4-bit group of the input with `&gt;&gt; k &lt;&lt; 28`, which leaves
	/// that group alone in bits 28 to 31. ShiftRightLogical by s then puts it at bits 28 - s to 31
	/// - s, and the terms are ORed. For example, key 1 moves source groups 4, 2, 5, 3, 7, 6, 0, 1
	/// into result groups 0 to 7, so 0x12345678 becomes 0x78215364, and SetValue stores its
	/// complement, 0x87DEAC9B.
	/// </summary>
	private int Encode(int value, int keyIndex)
	{
		switch (keyIndex)
		{
		case 1:
			return ShiftRightLogical(value >> 16 << 28, 28) | ShiftRightLogical(value >> 8 << 28, 24) | ShiftRightLogical(value >> 20 << 28, 20) | ShiftRightLogical(value >> 12 << 28, 16) | ShiftRightLogical(value >> 28 << 28, 12) | ShiftRightLogical(value >> 24 << 28, 8) | ShiftRightLogical(value << 28, 4) | ShiftRightLogical(value >> 4 << 28, 0);
		case 2:
			return ShiftRightLogical(value >> 16 << 28, 28) | ShiftRightLogical(value >> 20 << 28, 24) | ShiftRightLogical(value >> 24 << 28, 20) | ShiftRightLogical(value << 28, 16) | ShiftRightLogical(value >> 4 << 28, 12) | ShiftRightLogical(value >> 28 << 28, 8) | ShiftRightLogical(value >> 8 << 28, 4) | ShiftRightLogical(value >> 12 << 28, 0);
		case 3:
			return ShiftRightLogical(value >> 16 << 28, 28) | ShiftRightLogical(value >> 8 << 28, 24) | ShiftRightLogical(value >> 12 << 28, 20) | ShiftRightLogical(value << 28, 16) | ShiftRightLogical(value >> 24 << 28, 12) | ShiftRightLogical(value >> 28 << 28, 8) | ShiftRightLogical(value >> 4 << 28, 4) | ShiftRightLogical(value >> 20 << 28, 0);
		case 4:
			return ShiftRightLogical(value >> 28 << 28, 28) | ShiftRightLogical(value >> 4 << 28, 24) | ShiftRightLogical(value >> 8 << 28, 20) | ShiftRightLogical(value >> 20 << 28, 16) | ShiftRightLogical(value << 28, 12) | ShiftRightLogical(value >> 16 << 28, 8) | ShiftRightLogical(value >> 24 << 28, 4) | ShiftRightLogical(value >> 12 << 28, 0);
		case 5:
			return ShiftRightLogical(value >> 4 << 28, 28) | ShiftRightLogical(value >> 12 << 28, 24) | ShiftRightLogical(value >> 8 << 28, 20) | ShiftRightLogical(value >> 28 << 28, 16) | ShiftRightLogical(value >> 24 << 28, 12) | ShiftRightLogical(value >> 16 << 28, 8) | ShiftRightLogical(value >> 20 << 28, 4) | ShiftRightLogical(value << 28, 0);
		case 6:
			return ShiftRightLogical(value >> 4 << 28, 28) | ShiftRightLogical(value << 28, 24) | ShiftRightLogical(value >> 16 << 28, 20) | ShiftRightLogical(value >> 24 << 28, 16) | ShiftRightLogical(value >> 12 << 28, 12) | ShiftRightLogical(value >> 28 << 28, 8) | ShiftRightLogical(value >> 20 << 28, 4) | ShiftRightLogical(value >> 8 << 28, 0);
		case 7:
			return ShiftRightLogical(value >> 16 << 28, 28) | ShiftRightLogical(value >> 12 << 28, 24) | ShiftRightLogical(value >> 20 << 28, 20) | ShiftRightLogical(value >> 8 << 28, 16) | ShiftRightLogical(value >> 24 << 28, 12) | ShiftRightLogical(value >> 4 << 28, 8) | ShiftRightLogical(value << 28, 4) | ShiftRightLogical(value >> 28 << 28, 0);
		case 8:
			return ShiftRightLogical(value << 28, 28) | ShiftRightLogical(value >> 4 << 28, 24) | ShiftRightLogical(value >> 16 << 28, 20) | ShiftRightLogical(value >> 8 << 28, 16) | ShiftRightLogical(value >> 20 << 28, 12) | ShiftRightLogical(value >> 24 << 28, 8) | ShiftRightLogical(value >> 12 << 28, 4) | ShiftRightLogical(value >> 28 << 28, 0);
		case 9:
			return ShiftRightLogical(value << 28, 28) | ShiftRightLogical(value >> 8 << 28, 24) | ShiftRightLogical(value >> 20 << 28, 20) | ShiftRightLogical(value >> 12 << 28, 16) | ShiftRightLogical(value >> 24 << 28, 12) | ShiftRightLogical(value >> 16 << 28, 8) | ShiftRightLogical(value >> 4 << 28, 4) | ShiftRightLogical(value >> 28 << 28, 0);
		case 10:
			return ShiftRightLogical(value >> 24 << 28, 28) | ShiftRightLogical(value >> 8 << 28, 24) | ShiftRightLogical(value >> 4 << 28, 20) | ShiftRightLogical(value >> 12 << 28, 16) | ShiftRightLogical(value >> 28 << 28, 12) | ShiftRightLogical(value >> 20 << 28, 8) | ShiftRightLogical(value << 28, 4) | ShiftRightLogical(value >> 16 << 28, 0);
		case 11:
			return ShiftRightLogical(value >> 8 << 28, 28) | ShiftRightLogical(value >> 20 << 28, 24) | ShiftRightLogical(value >> 24 << 28, 20) | ShiftRightLogical(value << 28, 16) | ShiftRightLogical(value >> 12 << 28, 12) | ShiftRightLogical(value >> 28 << 28, 8) | ShiftRightLogical(value >> 16 << 28, 4) | ShiftRightLogical(value >> 4 << 28, 0);
		case 12:
			return ShiftRightLogical(value >> 28 << 28, 28) | ShiftRightLogical(value << 28, 24) | ShiftRightLogical(value >> 16 << 28, 20) | ShiftRightLogical(value >> 20 << 28, 16) | ShiftRightLogical(value >> 4 << 28, 12) | ShiftRightLogical(value >> 12 << 28, 8) | ShiftRightLogical(value >> 8 << 28, 4) | ShiftRightLogical(value >> 24 << 28, 0);
		case 13:
			return ShiftRightLogical(value >> 12 << 28, 28) | ShiftRightLogical(value >> 24 << 28, 24) | ShiftRightLogical(value >> 20 << 28, 20) | ShiftRightLogical(value >> 4 << 28, 16) | ShiftRightLogical(value >> 8 << 28, 12) | ShiftRightLogical(value >> 28 << 28, 8) | ShiftRightLogical(value << 28, 4) | ShiftRightLogical(value >> 16 << 28, 0);
		case 14:
			return ShiftRightLogical(value >> 12 << 28, 28) | ShiftRightLogical(value >> 8 << 28, 24) | ShiftRightLogical(value << 28, 20) | ShiftRightLogical(value >> 28 << 28, 16) | ShiftRightLogical(value >> 16 << 28, 12) | ShiftRightLogical(value >> 24 << 28, 8) | ShiftRightLogical(value >> 4 << 28, 4) | ShiftRightLogical(value >> 20 << 28, 0);
		case 15:
			return ShiftRightLogical(value >> 8 << 28, 28) | ShiftRightLogical(value >> 16 << 28, 24) | ShiftRightLogical(value >> 4 << 28, 20) | ShiftRightLogical(value >> 12 << 28, 16) | ShiftRightLogical(value >> 28 << 28, 12) | ShiftRightLogical(value >> 24 << 28, 8) | ShiftRightLogical(value << 28, 4) | ShiftRightLogical(value >> 20 << 28, 0);
		case 16:
			return ShiftRightLogical(value << 28, 28) | ShiftRightLogical(value >> 12 << 28, 24) | ShiftRightLogical(value >> 24 << 28, 20) | ShiftRightLogical(value >> 16 << 28, 16) | ShiftRightLogical(value >> 8 << 28, 12) | ShiftRightLogical(value >> 28 << 28, 8) | ShiftRightLogical(value >> 20 << 28, 4) | ShiftRightLogical(value >> 4 << 28, 0);
		case 17:
			return ShiftRightLogical(value >> 16 << 28, 28) | ShiftRightLogical(value >> 24 << 28, 24) | ShiftRightLogical(value >> 12 << 28, 20) | ShiftRightLogical(value >> 20 << 28, 16) | ShiftRightLogical(value << 28, 12) | ShiftRightLogical(value >> 28 << 28, 8) | ShiftRightLogical(value >> 8 << 28, 4) | ShiftRightLogical(value >> 4 << 28, 0);
		case 18:
			return ShiftRightLogical(value >> 28 << 28, 28) | ShiftRightLogical(value >> 24 << 28, 24) | ShiftRightLogical(value >> 8 << 28, 20) | ShiftRightLogical(value >> 4 << 28, 16) | ShiftRightLogical(value << 28, 12) | ShiftRightLogical(value >> 16 << 28, 8) | ShiftRightLogical(value >> 20 << 28, 4) | ShiftRightLogical(value >> 12 << 28, 0);
		case 19:
			return ShiftRightLogical(value >> 24 << 28, 28) | ShiftRightLogical(value >> 8 << 28, 24) | ShiftRightLogical(value >> 4 << 28, 20) | ShiftRightLogical(value >> 16 << 28, 16) | ShiftRightLogical(value >> 20 << 28, 12) | ShiftRightLogical(value >> 28 << 28, 8) | ShiftRightLogical(value << 28, 4) | ShiftRightLogical(value >> 12 << 28, 0);
		case 20:
			return ShiftRightLogical(value >> 12 << 28, 28) | ShiftRightLogical(value >> 28 << 28, 24) | ShiftRightLogical(value >> 16 << 28, 20) | ShiftRightLogical(value >> 20 << 28, 16) | ShiftRightLogical(value >> 8 << 28, 12) | ShiftRightLogical(value >> 4 << 28, 8) | ShiftRightLogical(value << 28, 4) | ShiftRightLogical(value >> 24 << 28, 0);
		case 21:
			return ShiftRightLogical(value >> 24 << 28, 28) | ShiftRightLogical(value >> 20 << 28, 24) | ShiftRightLogical(value >> 28 << 28, 20) | ShiftRightLogical(value >> 12 << 28, 16) | ShiftRightLogical(value << 28, 12) | ShiftRightLogical(value >> 4 << 28, 8) | ShiftRightLogical(value >> 16 << 28, 4) | ShiftRightLogical(value >> 8 << 28, 0);
		case 22:
			return ShiftRightLogical(value << 28, 28) | ShiftRightLogical(value >> 8 << 28, 24) | ShiftRightLogical(value >> 20 << 28, 20) | ShiftRightLogical(value >> 24 << 28, 16) | ShiftRightLogical(value >> 12 << 28, 12) | ShiftRightLogical(value >> 4 << 28, 8) | ShiftRightLogical(value >> 16 << 28, 4) | ShiftRightLogical(value >> 28 << 28, 0);
		case 23:
			return ShiftRightLogical(value >> 28 << 28, 28) | ShiftRightLogical(value >> 24 << 28, 24) | ShiftRightLogical(value >> 16 << 28, 20) | ShiftRightLogical(value >> 8 << 28, 16) | ShiftRightLogical(value >> 12 << 28, 12) | ShiftRightLogical(value >> 20 << 28, 8) | ShiftRightLogical(value >> 4 << 28, 4) | ShiftRightLogical(value << 28, 0);
		case 24:
			return ShiftRightLogical(value >> 12 << 28, 28) | ShiftRightLogical(value >> 16 << 28, 24) | ShiftRightLogical(value >> 4 << 28, 20) | ShiftRightLogical(value >> 20 << 28, 16) | ShiftRightLogical(value >> 8 << 28, 12) | ShiftRightLogical(value >> 24 << 28, 8) | ShiftRightLogical(value >> 28 << 28, 4) | ShiftRightLogical(value << 28, 0);
		case 25:
			return ShiftRightLogical(value >> 8 << 28, 28) | ShiftRightLogical(value >> 4 << 28, 24) | ShiftRightLogical(value >> 24 << 28, 20) | ShiftRightLogical(value << 28, 16) | ShiftRightLogical(value >> 28 << 28, 12) | ShiftRightLogical(value >> 16 << 28, 8) | ShiftRightLogical(value >> 12 << 28, 4) | ShiftRightLogical(value >> 20 << 28, 0);
		case 26:
			return ShiftRightLogical(value >> 12 << 28, 28) | ShiftRightLogical(value << 28, 24) | ShiftRightLogical(value >> 16 << 28, 20) | ShiftRightLogical(value >> 28 << 28, 16) | ShiftRightLogical(value >> 24 << 28, 12) | ShiftRightLogical(value >> 20 << 28, 8) | ShiftRightLogical(value >> 4 << 28, 4) | ShiftRightLogical(value >> 8 << 28, 0);
		case 27:
			return ShiftRightLogical(value >> 20 << 28, 28) | ShiftRightLogical(value >> 4 << 28, 24) | ShiftRightLogical(value >> 8 << 28, 20) | ShiftRightLogical(value << 28, 16) | ShiftRightLogical(value >> 16 << 28, 12) | ShiftRightLogical(value >> 28 << 28, 8) | ShiftRightLogical(value >> 12 << 28, 4) | ShiftRightLogical(value >> 24 << 28, 0);
		case 28:
			return ShiftRightLogical(value >> 4 << 28, 28) | ShiftRightLogical(value >> 12 << 28, 24) | ShiftRightLogical(value >> 24 << 28, 20) | ShiftRightLogical(value >> 16 << 28, 16) | ShiftRightLogical(value << 28, 12) | ShiftRightLogical(value >> 8 << 28, 8) | ShiftRightLogical(value >> 28 << 28, 4) | ShiftRightLogical(value >> 20 << 28, 0);
		case 29:
			return ShiftRightLogical(value >> 12 << 28, 28) | ShiftRightLogical(value >> 24 << 28, 24) | ShiftRightLogical(value >> 8 << 28, 20) | ShiftRightLogical(value << 28, 16) | ShiftRightLogical(value >> 16 << 28, 12) | ShiftRightLogical(value >> 4 << 28, 8) | ShiftRightLogical(value >> 28 << 28, 4) | ShiftRightLogical(value >> 20 << 28, 0);
		// Key 0 comes here, as does any index outside 1 to 29 that a changed RotationPeriod could
		// produce.
		default:
			return ShiftRightLogical(value >> 8 << 28, 28) | ShiftRightLogical(value << 28, 24) | ShiftRightLogical(value >> 12 << 28, 20) | ShiftRightLogical(value >> 20 << 28, 16) | ShiftRightLogical(value >> 4 << 28, 12) | ShiftRightLogical(value >> 16 << 28, 8) | ShiftRightLogical(value >> 24 << 28, 4) | ShiftRightLogical(value >> 28 << 28, 0);
		}
	}

	/// <summary>
	/// Full-period read (1 on mismatch), minus value, full-period write.
	/// </summary>
	public void SubtractFromStored(int value)
	{
		SetStoredValue(ReadRawValueOne() - value);
	}

	/// <summary>
	/// Half-period pair: ReadKeyedOne returns 1 on mismatch, and AssignValue rewrites with the same
	/// check index.
	/// </summary>
	public void SubtractFromValue(int value)
	{
		AssignValue(ReadKeyedOne() - value);
	}

	/// <summary>
	/// Full-period reader: both copies are decoded with key itself. On an instance last written by
	/// a half-period writer, the check is decoded with a different key than it was encoded with, so
	/// the number comes back only if both decodings happen to agree; otherwise the result is 0.
	/// </summary>
	public int ReadValueAlt()
	{
		int decodedValue = Decode(encodedValue ^ -1, key);
		int decodedCheck = Decode(encodedCheck, (key + (RotationPeriod >> 0)) % RotationPeriod);
		if (decodedValue != decodedCheck)
		{
			return 0;
		}
		return decodedValue;
	}

	/// <summary>
	/// A mismatch reads as 0 through GetValue, so the result is just value; the pair is rewritten
	/// in half-period form.
	/// </summary>
	public void AddAndStore(int value)
	{
		StoreValueDirect(GetValue() + value);
	}

	/// <summary>
	/// Same read and write as AddToStoredValue.
	/// </summary>
	public void AddToRawStore(int value)
	{
		SetStoredValue(ReadRawValueOne() + value);
	}

	public void RefreshStored()
	{
		// Reads with the half-period reader and rewrites in the same form; subtracting 0 leaves
		// the number unchanged.
		SetValueRotated(ReadValueZero() - 0);
	}

	/// <summary>
	/// Reverses the groups that Encode moved for the same index: input group i goes back to its
	/// source position. In case 1, group 0 (4) goes to group 4, group 6 (8) goes to group 0, and so
	/// on, turning 0x78215364 back into 0x12345678. The readers rely on this pairing, since any
	/// difference between Decode and Encode for an index shows up as a mismatch.
	/// </summary>
	private int Decode(int value, int keyIndex)
	{
		switch (keyIndex)
		{
		case 1:
			return ShiftRightLogical(value << 28, 12) | ShiftRightLogical(value >> 4 << 28, 20) | ShiftRightLogical(value >> 8 << 28, 8) | ShiftRightLogical(value >> 12 << 28, 16) | ShiftRightLogical(value >> 16 << 28, 0) | ShiftRightLogical(value >> 20 << 28, 4) | ShiftRightLogical(value >> 24 << 28, 28) | ShiftRightLogical(value >> 28 << 28, 24);
		case 2:
			return ShiftRightLogical(value << 28, 12) | ShiftRightLogical(value >> 4 << 28, 8) | ShiftRightLogical(value >> 8 << 28, 4) | ShiftRightLogical(value >> 12 << 28, 28) | ShiftRightLogical(value >> 16 << 28, 24) | ShiftRightLogical(value >> 20 << 28, 0) | ShiftRightLogical(value >> 24 << 28, 20) | ShiftRightLogical(value >> 28 << 28, 16);
		case 3:
			return ShiftRightLogical(value << 28, 12) | ShiftRightLogical(value >> 4 << 28, 20) | ShiftRightLogical(value >> 8 << 28, 16) | ShiftRightLogical(value >> 12 << 28, 28) | ShiftRightLogical(value >> 16 << 28, 4) | ShiftRightLogical(value >> 20 << 28, 0) | ShiftRightLogical(value >> 24 << 28, 24) | ShiftRightLogical(value >> 28 << 28, 8);
		case 4:
			return ShiftRightLogical(value << 28, 0) | ShiftRightLogical(value >> 4 << 28, 24) | ShiftRightLogical(value >> 8 << 28, 20) | ShiftRightLogical(value >> 12 << 28, 8) | ShiftRightLogical(value >> 16 << 28, 28) | ShiftRightLogical(value >> 20 << 28, 12) | ShiftRightLogical(value >> 24 << 28, 4) | ShiftRightLogical(value >> 28 << 28, 16);
		case 5:
			return ShiftRightLogical(value << 28, 24) | ShiftRightLogical(value >> 4 << 28, 16) | ShiftRightLogical(value >> 8 << 28, 20) | ShiftRightLogical(value >> 12 << 28, 0) | ShiftRightLogical(value >> 16 << 28, 4) | ShiftRightLogical(value >> 20 << 28, 12) | ShiftRightLogical(value >> 24 << 28, 8) | ShiftRightLogical(value >> 28 << 28, 28);
		case 6:
			return ShiftRightLogical(value << 28, 24) | ShiftRightLogical(value >> 4 << 28, 28) | ShiftRightLogical(value >> 8 << 28, 12) | ShiftRightLogical(value >> 12 << 28, 4) | ShiftRightLogical(value >> 16 << 28, 16) | ShiftRightLogical(value >> 20 << 28, 0) | ShiftRightLogical(value >> 24 << 28, 8) | ShiftRightLogical(value >> 28 << 28, 20);
		case 7:
			return ShiftRightLogical(value << 28, 12) | ShiftRightLogical(value >> 4 << 28, 16) | ShiftRightLogical(value >> 8 << 28, 8) | ShiftRightLogical(value >> 12 << 28, 20) | ShiftRightLogical(value >> 16 << 28, 4) | ShiftRightLogical(value >> 20 << 28, 24) | ShiftRightLogical(value >> 24 << 28, 28) | ShiftRightLogical(value >> 28 << 28, 0);
		case 8:
			return ShiftRightLogical(value << 28, 28) | ShiftRightLogical(value >> 4 << 28, 24) | ShiftRightLogical(value >> 8 << 28, 12) | ShiftRightLogical(value >> 12 << 28, 20) | ShiftRightLogical(value >> 16 << 28, 8) | ShiftRightLogical(value >> 20 << 28, 4) | ShiftRightLogical(value >> 24 << 28, 16) | ShiftRightLogical(value >> 28 << 28, 0);
		case 9:
			return ShiftRightLogical(value << 28, 28) | ShiftRightLogical(value >> 4 << 28, 20) | ShiftRightLogical(value >> 8 << 28, 8) | ShiftRightLogical(value >> 12 << 28, 16) | ShiftRightLogical(value >> 16 << 28, 4) | ShiftRightLogical(value >> 20 << 28, 12) | ShiftRightLogical(value >> 24 << 28, 24) | ShiftRightLogical(value >> 28 << 28, 0);
		case 10:
			return ShiftRightLogical(value << 28, 4) | ShiftRightLogical(value >> 4 << 28, 20) | ShiftRightLogical(value >> 8 << 28, 24) | ShiftRightLogical(value >> 12 << 28, 16) | ShiftRightLogical(value >> 16 << 28, 0) | ShiftRightLogical(value >> 20 << 28, 8) | ShiftRightLogical(value >> 24 << 28, 28) | ShiftRightLogical(value >> 28 << 28, 12);
		case 11:
			return ShiftRightLogical(value << 28, 20) | ShiftRightLogical(value >> 4 << 28, 8) | ShiftRightLogical(value >> 8 << 28, 4) | ShiftRightLogical(value >> 12 << 28, 28) | ShiftRightLogical(value >> 16 << 28, 16) | ShiftRightLogical(value >> 20 << 28, 0) | ShiftRightLogical(value >> 24 << 28, 12) | ShiftRightLogical(value >> 28 << 28, 24);
		case 12:
			return ShiftRightLogical(value << 28, 0) | ShiftRightLogical(value >> 4 << 28, 28) | ShiftRightLogical(value >> 8 << 28, 12) | ShiftRightLogical(value >> 12 << 28, 8) | ShiftRightLogical(value >> 16 << 28, 24) | ShiftRightLogical(value >> 20 << 28, 16) | ShiftRightLogical(value >> 24 << 28, 20) | ShiftRightLogical(value >> 28 << 28, 4);
		case 13:
			return ShiftRightLogical(value << 28, 16) | ShiftRightLogical(value >> 4 << 28, 4) | ShiftRightLogical(value >> 8 << 28, 8) | ShiftRightLogical(value >> 12 << 28, 24) | ShiftRightLogical(value >> 16 << 28, 20) | ShiftRightLogical(value >> 20 << 28, 0) | ShiftRightLogical(value >> 24 << 28, 28) | ShiftRightLogical(value >> 28 << 28, 12);
		case 14:
			return ShiftRightLogical(value << 28, 16) | ShiftRightLogical(value >> 4 << 28, 20) | ShiftRightLogical(value >> 8 << 28, 28) | ShiftRightLogical(value >> 12 << 28, 0) | ShiftRightLogical(value >> 16 << 28, 12) | ShiftRightLogical(value >> 20 << 28, 4) | ShiftRightLogical(value >> 24 << 28, 24) | ShiftRightLogical(value >> 28 << 28, 8);
		case 15:
			return ShiftRightLogical(value << 28, 20) | ShiftRightLogical(value >> 4 << 28, 12) | ShiftRightLogical(value >> 8 << 28, 24) | ShiftRightLogical(value >> 12 << 28, 16) | ShiftRightLogical(value >> 16 << 28, 0) | ShiftRightLogical(value >> 20 << 28, 4) | ShiftRightLogical(value >> 24 << 28, 28) | ShiftRightLogical(value >> 28 << 28, 8);
		case 16:
			return ShiftRightLogical(value << 28, 28) | ShiftRightLogical(value >> 4 << 28, 16) | ShiftRightLogical(value >> 8 << 28, 4) | ShiftRightLogical(value >> 12 << 28, 12) | ShiftRightLogical(value >> 16 << 28, 20) | ShiftRightLogical(value >> 20 << 28, 0) | ShiftRightLogical(value >> 24 << 28, 8) | ShiftRightLogical(value >> 28 << 28, 24);
		case 17:
			return ShiftRightLogical(value << 28, 12) | ShiftRightLogical(value >> 4 << 28, 4) | ShiftRightLogical(value >> 8 << 28, 16) | ShiftRightLogical(value >> 12 << 28, 8) | ShiftRightLogical(value >> 16 << 28, 28) | ShiftRightLogical(value >> 20 << 28, 0) | ShiftRightLogical(value >> 24 << 28, 20) | ShiftRightLogical(value >> 28 << 28, 24);
		case 18:
			return ShiftRightLogical(value << 28, 0) | ShiftRightLogical(value >> 4 << 28, 4) | ShiftRightLogical(value >> 8 << 28, 20) | ShiftRightLogical(value >> 12 << 28, 24) | ShiftRightLogical(value >> 16 << 28, 28) | ShiftRightLogical(value >> 20 << 28, 12) | ShiftRightLogical(value >> 24 << 28, 8) | ShiftRightLogical(value >> 28 << 28, 16);
		case 19:
			return ShiftRightLogical(value << 28, 4) | ShiftRightLogical(value >> 4 << 28, 20) | ShiftRightLogical(value >> 8 << 28, 24) | ShiftRightLogical(value >> 12 << 28, 12) | ShiftRightLogical(value >> 16 << 28, 8) | ShiftRightLogical(value >> 20 << 28, 0) | ShiftRightLogical(value >> 24 << 28, 28) | ShiftRightLogical(value >> 28 << 28, 16);
		case 20:
			return ShiftRightLogical(value << 28, 16) | ShiftRightLogical(value >> 4 << 28, 0) | ShiftRightLogical(value >> 8 << 28, 12) | ShiftRightLogical(value >> 12 << 28, 8) | ShiftRightLogical(value >> 16 << 28, 20) | ShiftRightLogical(value >> 20 << 28, 24) | ShiftRightLogical(value >> 24 << 28, 28) | ShiftRightLogical(value >> 28 << 28, 4);
		case 21:
			return ShiftRightLogical(value << 28, 4) | ShiftRightLogical(value >> 4 << 28, 8) | ShiftRightLogical(value >> 8 << 28, 0) | ShiftRightLogical(value >> 12 << 28, 16) | ShiftRightLogical(value >> 16 << 28, 28) | ShiftRightLogical(value >> 20 << 28, 24) | ShiftRightLogical(value >> 24 << 28, 12) | ShiftRightLogical(value >> 28 << 28, 20);
		case 22:
			return ShiftRightLogical(value << 28, 28) | ShiftRightLogical(value >> 4 << 28, 20) | ShiftRightLogical(value >> 8 << 28, 8) | ShiftRightLogical(value >> 12 << 28, 4) | ShiftRightLogical(value >> 16 << 28, 16) | ShiftRightLogical(value >> 20 << 28, 24) | ShiftRightLogical(value >> 24 << 28, 12) | ShiftRightLogical(value >> 28 << 28, 0);
		case 23:
			return ShiftRightLogical(value << 28, 0) | ShiftRightLogical(value >> 4 << 28, 4) | ShiftRightLogical(value >> 8 << 28, 12) | ShiftRightLogical(value >> 12 << 28, 20) | ShiftRightLogical(value >> 16 << 28, 16) | ShiftRightLogical(value >> 20 << 28, 8) | ShiftRightLogical(value >> 24 << 28, 24) | ShiftRightLogical(value >> 28 << 28, 28);
		case 24:
			return ShiftRightLogical(value << 28, 16) | ShiftRightLogical(value >> 4 << 28, 12) | ShiftRightLogical(value >> 8 << 28, 24) | ShiftRightLogical(value >> 12 << 28, 8) | ShiftRightLogical(value >> 16 << 28, 20) | ShiftRightLogical(value >> 20 << 28, 4) | ShiftRightLogical(value >> 24 << 28, 0) | ShiftRightLogical(value >> 28 << 28, 28);
		case 25:
			return ShiftRightLogical(value << 28, 20) | ShiftRightLogical(value >> 4 << 28, 24) | ShiftRightLogical(value >> 8 << 28, 4) | ShiftRightLogical(value >> 12 << 28, 28) | ShiftRightLogical(value >> 16 << 28, 0) | ShiftRightLogical(value >> 20 << 28, 12) | ShiftRightLogical(value >> 24 << 28, 16) | ShiftRightLogical(value >> 28 << 28, 8);
		case 26:
			return ShiftRightLogical(value << 28, 16) | ShiftRightLogical(value >> 4 << 28, 28) | ShiftRightLogical(value >> 8 << 28, 12) | ShiftRightLogical(value >> 12 << 28, 0) | ShiftRightLogical(value >> 16 << 28, 4) | ShiftRightLogical(value >> 20 << 28, 8) | ShiftRightLogical(value >> 24 << 28, 24) | ShiftRightLogical(value >> 28 << 28, 20);
		case 27:
			return ShiftRightLogical(value << 28, 8) | ShiftRightLogical(value >> 4 << 28, 24) | ShiftRightLogical(value >> 8 << 28, 20) | ShiftRightLogical(value >> 12 << 28, 28) | ShiftRightLogical(value >> 16 << 28, 12) | ShiftRightLogical(value >> 20 << 28, 0) | ShiftRightLogical(value >> 24 << 28, 16) | ShiftRightLogical(value >> 28 << 28, 4);
		case 28:
			return ShiftRightLogical(value << 28, 24) | ShiftRightLogical(value >> 4 << 28, 16) | ShiftRightLogical(value >> 8 << 28, 4) | ShiftRightLogical(value >> 12 << 28, 12) | ShiftRightLogical(value >> 16 << 28, 28) | ShiftRightLogical(value >> 20 << 28, 20) | ShiftRightLogical(value >> 24 << 28, 0) | ShiftRightLogical(value >> 28 << 28, 8);
		case 29:
			return ShiftRightLogical(value << 28, 16) | ShiftRightLogical(value >> 4 << 28, 4) | ShiftRightLogical(value >> 8 << 28, 20) | ShiftRightLogical(value >> 12 << 28, 28) | ShiftRightLogical(value >> 16 << 28, 12) | ShiftRightLogical(value >> 20 << 28, 24) | ShiftRightLogical(value >> 24 << 28, 0) | ShiftRightLogical(value >> 28 << 28, 8);
		// Key 0 and any index outside 1 to 29 are decoded here, the reverse of Encode's default
		// branch.
		default:
			return ShiftRightLogical(value << 28, 20) | ShiftRightLogical(value >> 4 << 28, 28) | ShiftRightLogical(value >> 8 << 28, 16) | ShiftRightLogical(value >> 12 << 28, 8) | ShiftRightLogical(value >> 16 << 28, 24) | ShiftRightLogical(value >> 20 << 28, 12) | ShiftRightLogical(value >> 24 << 28, 4) | ShiftRightLogical(value >> 28 << 28, 0);
		}
	}

	/// <summary>
	/// Uses GetValue (0 on mismatch), so a corrupted pair becomes -1, unlike Decrement, which
	/// rewrites it as 0.
	/// </summary>
	public void DecrementValue()
	{
		SetValueKeyed(GetValue() - 1);
	}

	/// <summary>
	/// Half-period writer used by Decrement, RefreshStored, DecrementStored, AddToStore,
	/// DecrementAlt and AddToValueRotated.
	/// </summary>
	public void SetValueRotated(int value)
	{
		encodedValue = Encode(value, key) ^ -1;
		encodedCheck = Encode(value, (key + (RotationPeriod >> 1)) % RotationPeriod);
	}

	/// <summary>
	/// Full-period read with 0 on mismatch; a corrupted pair ends up holding just value.
	/// </summary>
	public void AddToStoredPlain(int value)
	{
		StorePlainValue(ReadPlainValue() + value);
	}

	/// <summary>
	/// Same decoding as GetValue, but the fallback is 1, so callers that subtract 1 after it land
	/// on 0 when the copies disagree.
	/// </summary>
	public int ReadValueOrOne()
	{
		int decodedValue = Decode(encodedValue ^ -1, key);
		int decodedCheck = Decode(encodedCheck, (key + (RotationPeriod >> 1)) % RotationPeriod);
		if (decodedValue != decodedCheck)
		{
			return 1;
		}
		return decodedValue;
	}

	/// <summary>
	/// Same as AddToValue with the sign flipped; a mismatch starts from 0, giving -value.
	/// </summary>
	public void SubtractAndStore(int value)
	{
		SetValue(GetValue() - value);
	}

	/// <summary>
	/// The writer both constructors use, which makes half-period the starting form of every
	/// instance.
	/// </summary>
	public void StoreValueDirect(int value)
	{
		encodedValue = Encode(value, key) ^ -1;
		encodedCheck = Encode(value, (key + (RotationPeriod >> 1)) % RotationPeriod);
	}

	public void ResetToZero()
	{
		// Rewrites the current half-period value (1 on mismatch) through a half-period writer;
		// the number itself only changes when the copies disagreed.
		AddToStore(0);
	}

	/// <summary>
	/// Full-period read on an instance that may hold a half-period pair from its constructor;
	/// whatever it reads, the pair is rewritten in full-period form with that value plus one.
	/// </summary>
	public void IncrementByOne()
	{
		AddToStoredPlain(1);
	}

	/// <summary>
	/// Identical to GetValue: half-period check index, 0 on mismatch.
	/// </summary>
	public int ReadValueZero()
	{
		int decodedValue = Decode(encodedValue ^ -1, key);
		int decodedCheck = Decode(encodedCheck, (key + (RotationPeriod >> 1)) % RotationPeriod);
		if (decodedValue != decodedCheck)
		{
			return 0;
		}
		return decodedValue;
	}

	/// <summary>
	/// Half-period pair with 1 on mismatch, so a corrupted pair becomes 1 - value.
	/// </summary>
	public void SubtractFromStore(int value)
	{
		StoreKeyedValue(ReadKeyedOne() - value);
	}

	/// <summary>
	/// Same path as IncrementByOne: full-period read, plus one, full-period write.
	/// </summary>
	public void IncrementStoredOne()
	{
		AddToStoredPlain(1);
	}

	/// <summary>
	/// Same body as Decrement: a mismatch reads as 1 and is stored as 0.
	/// </summary>
	public void DecrementStored()
	{
		SetValueRotated(ReadValueOrOne() - 1);
	}

	/// <summary>
	/// Uses GetValue, so a mismatch reads as 0 and the stored result is -value.
	/// </summary>
	public void SubtractFromStoredPlain(int value)
	{
		StoreValueDirect(GetValue() - value);
	}

	/// <summary>
	/// Same decoding and fallback as ReadValueOrOne; DecrementAlt uses it.
	/// </summary>
	public int ReadAltOneOnMismatch()
	{
		int decodedValue = Decode(encodedValue ^ -1, key);
		int decodedCheck = Decode(encodedCheck, (key + (RotationPeriod >> 1)) % RotationPeriod);
		if (decodedValue != decodedCheck)
		{
			return 1;
		}
		return decodedValue;
	}

	/// <summary>
	/// Full-period reader with a fallback of 0, the read half of AddToStoredPlain.
	/// </summary>
	public int ReadPlainValue()
	{
		int decodedValue = Decode(encodedValue ^ -1, key);
		int decodedCheck = Decode(encodedCheck, (key + (RotationPeriod >> 0)) % RotationPeriod);
		if (decodedValue != decodedCheck)
		{
			return 0;
		}
		return decodedValue;
	}

	/// <summary>
	/// Adding 0 through the full-period pair keeps a consistent value; a mismatch reads as 1, so
	/// the pair becomes 1 in full-period form.
	/// </summary>
	public void ResetRawValue()
	{
		AddToStoredValue(0);
	}

	/// <summary>
	/// Full-period writer, the same two writes as SetStoredValue.
	/// </summary>
	public void StorePlainValue(int value)
	{
		encodedValue = Encode(value, key) ^ -1;
		encodedCheck = Encode(value, (key + (RotationPeriod >> 0)) % RotationPeriod);
	}

	/// <summary>
	/// Half-period add of one; the 1-on-mismatch read means a corrupted pair becomes 2.
	/// </summary>
	public void IncrementStoredValue()
	{
		AddToStore(1);
	}

	/// <summary>
	/// Full-period read with 0 on mismatch, then a full-period write through StoreValueAlt.
	/// </summary>
	public void AddAndStoreAlt(int value)
	{
		StoreValueAlt(ReadValueRaw() + value);
	}

	/// <summary>
	/// Writes the given number as a half-period pair, so GetValue returns it unchanged.
	/// </summary>
	public KeyedInt(int value)
	{
		StoreValueDirect(value);
	}

	/// <summary>
	/// Shows the decoded number; a pair whose copies disagree prints as 0.
	/// </summary>
	public override string ToString()
	{
		return GetValue().ToString();
	}

	/// <summary>
	/// Same read and write as SubtractFromStoredPlain.
	/// </summary>
	public void SubtractAndStoreDirect(int value)
	{
		StoreValueDirect(GetValue() - value);
	}

	/// <summary>
	/// Shared by ResetToZero, IncrementStoredValue and IncrementValue; on mismatch the result is 1
	/// + value.
	/// </summary>
	public void AddToStore(int value)
	{
		SetValueRotated(ReadValueOrOne() + value);
	}

	/// <summary>
	/// A consistent 5 becomes 6; a mismatched pair reads as 1 and becomes 2.
	/// </summary>
	public void IncrementValue()
	{
		AddToStore(1);
	}

	/// <summary>
	/// Half-period read with 1 on mismatch, so a corrupted pair is rewritten as 0, as in Decrement.
	/// </summary>
	public void DecrementAlt()
	{
		SetValueRotated(ReadAltOneOnMismatch() - 1);
	}

	/// <summary>
	/// Half-period writer, the write half of DecrementValue.
	/// </summary>
	public void SetValueKeyed(int value)
	{
		encodedValue = Encode(value, key) ^ -1;
		encodedCheck = Encode(value, (key + (RotationPeriod >> 1)) % RotationPeriod);
	}

	/// <summary>
	/// Needed because Encode and Decode place groups that arrive in bits 28 to 31, which makes the
	/// int negative whenever the group's top bit is set. With an arithmetic shift, 0xF0000000
	/// &gt;&gt; 28 would give -1 (all ones) and overwrite every other group in the OR; going
	/// through uint gives 15. Non-negative inputs shift the same either way, so they skip the
	/// casts.
	/// </summary>
	private int ShiftRightLogical(int value, int shift)
	{
		if (value >= 0)
		{
			return value >> shift;
		}
		uint unsignedValue = ToUnsigned(value);
		return ToSigned(unsignedValue >> shift);
	}

	/// <summary>
	/// Full-period read with 1 on mismatch, so a corrupted pair becomes 0.
	/// </summary>
	public void DecrementStoredValue()
	{
		StoreRawValue(ReadRawValueOne() - 1);
	}

	/// <summary>
	/// Full-period reader with a fallback of 0, used by AddAndStoreAlt.
	/// </summary>
	public int ReadValueRaw()
	{
		int decodedValue = Decode(encodedValue ^ -1, key);
		int decodedCheck = Decode(encodedCheck, (key + (RotationPeriod >> 0)) % RotationPeriod);
		if (decodedValue != decodedCheck)
		{
			return 0;
		}
		return decodedValue;
	}

	/// <summary>
	/// Full-period writer, paired with ReadRawValueOne in DecrementStoredValue.
	/// </summary>
	public void StoreRawValue(int value)
	{
		encodedValue = Encode(value, key) ^ -1;
		encodedCheck = Encode(value, (key + (RotationPeriod >> 0)) % RotationPeriod);
	}

	/// <summary>
	/// Same path as DecrementStoredValue, through SetStoredValue.
	/// </summary>
	public void DecrementRawValue()
	{
		SetStoredValue(ReadRawValueOne() - 1);
	}

	/// <summary>
	/// Full-period reader with a fallback of 1, shared by the raw-store add, subtract and decrement
	/// helpers.
	/// </summary>
	public int ReadRawValueOne()
	{
		int decodedValue = Decode(encodedValue ^ -1, key);
		int decodedCheck = Decode(encodedCheck, (key + (RotationPeriod >> 0)) % RotationPeriod);
		if (decodedValue != decodedCheck)
		{
			return 1;
		}
		return decodedValue;
	}

	/// <summary>
	/// Full-period read with 1 on mismatch, then a full-period write.
	/// </summary>
	public void AddToAltValue(int value)
	{
		StoreAltValue(ReadAltOne() + value);
	}

	/// <summary>
	/// Half-period add starting from 0 on mismatch, so a corrupted pair becomes value.
	/// </summary>
	public void AddToValueRotated(int value)
	{
		SetValueRotated(GetValue() + value);
	}

	/// <summary>
	/// The decoded number is the hash, matching Equals, which also compares GetValue results; every
	/// mismatched instance hashes to 0.
	/// </summary>
	public override int GetHashCode()
	{
		return GetValue();
	}

	/// <summary>
	/// Adds 1 through the half-period form; a mismatch reads as 0, so the result is 1.
	/// </summary>
	public void AddAndStore()
	{
		AddAndStore(1);
	}

	/// <summary>
	/// Half-period reader with a fallback of 0, the same as GetValue.
	/// </summary>
	public int ReadValueKeyed()
	{
		int decodedValue = Decode(encodedValue ^ -1, key);
		int decodedCheck = Decode(encodedCheck, (key + (RotationPeriod >> 1)) % RotationPeriod);
		if (decodedValue != decodedCheck)
		{
			return 0;
		}
		return decodedValue;
	}

	/// <summary>
	/// Full-period writer, paired with ReadAltOne in AddToAltValue.
	/// </summary>
	public void StoreAltValue(int value)
	{
		encodedValue = Encode(value, key) ^ -1;
		encodedCheck = Encode(value, (key + (RotationPeriod >> 0)) % RotationPeriod);
	}

	/// <summary>
	/// GetValue minus one; a mismatch reads as 0 and becomes -1.
	/// </summary>
	public void DecrementStore()
	{
		StoreValueDirect(GetValue() - 1);
	}

	/// <summary>
	/// Full-period reader with a fallback of 1.
	/// </summary>
	public int ReadAltOne()
	{
		int decodedValue = Decode(encodedValue ^ -1, key);
		int decodedCheck = Decode(encodedCheck, (key + (RotationPeriod >> 0)) % RotationPeriod);
		if (decodedValue != decodedCheck)
		{
			return 1;
		}
		return decodedValue;
	}

	/// <summary>
	/// Half-period reader with a fallback of 1, used by SubtractFromValue and SubtractFromStore.
	/// </summary>
	public int ReadKeyedOne()
	{
		int decodedValue = Decode(encodedValue ^ -1, key);
		int decodedCheck = Decode(encodedCheck, (key + (RotationPeriod >> 1)) % RotationPeriod);
		if (decodedValue != decodedCheck)
		{
			return 1;
		}
		return decodedValue;
	}

	/// <summary>
	/// Half-period writer, the write half of SubtractFromStore.
	/// </summary>
	public void StoreKeyedValue(int value)
	{
		encodedValue = Encode(value, key) ^ -1;
		encodedCheck = Encode(value, (key + (RotationPeriod >> 1)) % RotationPeriod);
	}
}
