/*
 * Holds a number and an integer bit mask. They are filled either by parsing a string whose first
 * three characters are the number and whose rest is the mask, or by setting a number and clearing
 * the mask. Bits are queried through AppUtilities.IsBitSet.
 */
using System.Collections.Generic;

public class FlagPairCodec
{
	public int Flags;

	public bool HasBit(int bit)
	{
		return AppUtilities.IsBitSet(Flags, bit);
	}

	public void ParseThreeThree(string text)
	{
		// Example: "012005" gives Number 12 and Flags 5. Input shorter than four characters, or
		// with non-digits, makes Substring or int.Parse throw.
		Number = int.Parse(text.Substring(0, 3));
		Flags = int.Parse(text.Substring(3));
	}

	public void SetNumberOnlyA(int number)
	{
		Flags = 0;
		Number = number;
	}

	public void SetNumberOnlyB(int number)
	{
		Flags = 0;
		Number = number;
	}

	/// <summary>
	/// Stays -1 until a number is parsed or set.
	/// </summary>
	public int Number = -1;

	public List<int> CollectSetBitsD()
	{
		List<int> list = new List<int>();
		// Checks bits 0 to 30 only and returns their indices in ascending order.
		for (int i = 0; i < 31; i++)
		{
			if (AppUtilities.IsBitSet(Flags, i))
			{
				list.Add(i);
			}
		}
		return list;
	}

	public bool HasBitTwo(int bit)
	{
		return AppUtilities.IsBitSet(Flags, bit);
	}

	public void SetNumberOnlyC(int number)
	{
		Flags = 0;
		Number = number;
	}

	public bool HasBitThree(int bit)
	{
		return AppUtilities.IsBitSet(Flags, bit);
	}

	public void SetNumberOnlyD(int number)
	{
		Flags = 0;
		Number = number;
	}

	public void SetNumberOnlyE(int number)
	{
		Flags = 0;
		Number = number;
	}

	public void SetNumberOnlyF(int number)
	{
		Flags = 0;
		Number = number;
	}
}
