/*
 * Holds a pair of text fragments and five integer counters. Every BuildCombinedText method returns
 * FirstPart followed by SecondPart, so all of them give equal strings for the same state. They
 * differ only in name, and none of them reads or changes the counters.
 */
using UnityEngine;


	public class TextPair
	{
		/// <summary>
		/// Public counters start at zero and are changed only by outside code; nothing in this
		/// class reads them.
		/// </summary>
		public int PendingCount;
		public int RetryCount;
		public int ErrorCount;
		public int TotalCount;
		public int ItemCount;
		/// <summary>
		/// Both parts start as empty strings, so a new instance combines to an empty string; C#
		/// concatenation also treats a null part as empty, so the builders never throw on null.
		/// </summary>
		public string FirstPart = "";
		public string SecondPart = "";
	

		/// <summary>
		/// With FirstPart "Hi, " and SecondPart "there" this returns "Hi, there"; a new string is
		/// built on every call.
		/// </summary>
		public string BuildCombinedText01()
		{
			return this.FirstPart + this.SecondPart;
		}

		public string BuildCombinedText18()
		{
			return this.FirstPart + this.SecondPart;
		}

		public string BuildCombinedText02()
		{
			return this.FirstPart + this.SecondPart;
		}

		public string BuildCombinedText19()
		{
			return this.FirstPart + this.SecondPart;
		}

		public string BuildCombinedText03()
		{
			return this.FirstPart + this.SecondPart;
		}

		public string BuildCombinedText20()
		{
			return this.FirstPart + this.SecondPart;
		}

		public string BuildCombinedText04()
		{
			return this.FirstPart + this.SecondPart;
		}

		public string BuildCombinedText21()
		{
			return this.FirstPart + this.SecondPart;
		}

		public string BuildCombinedText05()
		{
			return this.FirstPart + this.SecondPart;
		}

		public string BuildCombinedText06()
		{
			return this.FirstPart + this.SecondPart;
		}

		public string BuildCombinedText07()
		{
			return this.FirstPart + this.SecondPart;
		}

		public string BuildCombinedText08()
		{
			return this.FirstPart + this.SecondPart;
		}

		public string BuildCombinedText09()
		{
			return this.FirstPart + this.SecondPart;
		}

		public string BuildCombinedText10()
		{
			return this.FirstPart + this.SecondPart;
		}

		public string BuildCombinedText22()
		{
			return this.FirstPart + this.SecondPart;
		}

		public string BuildCombinedText11()
		{
			return this.FirstPart + this.SecondPart;
		}

		public string BuildCombinedText23()
		{
			return this.FirstPart + this.SecondPart;
		}

		public string BuildCombinedText12()
		{
			return this.FirstPart + this.SecondPart;
		}

		public string BuildCombinedText24()
		{
			return this.FirstPart + this.SecondPart;
		}

		public string BuildCombinedText13()
		{
			return this.FirstPart + this.SecondPart;
		}

		public string BuildCombinedText25()
		{
			return this.FirstPart + this.SecondPart;
		}

		public string BuildCombinedText26()
		{
			return this.FirstPart + this.SecondPart;
		}

		public string BuildCombinedText14()
		{
			return this.FirstPart + this.SecondPart;
		}

		public string BuildCombinedText27()
		{
			return this.FirstPart + this.SecondPart;
		}

		public string BuildCombinedText28()
		{
			return this.FirstPart + this.SecondPart;
		}

		public string BuildCombinedText15()
		{
			return this.FirstPart + this.SecondPart;
		}

		public string BuildCombinedText16()
		{
			return this.FirstPart + this.SecondPart;
		}

		public string BuildCombinedText29()
		{
			return this.FirstPart + this.SecondPart;
		}

		/// <summary>
		/// Gives the same result as BuildCombinedText01; the builders can be called in any order
		/// because none of them changes the instance.
		/// </summary>
		public string BuildCombinedText17()
		{
			return this.FirstPart + this.SecondPart;
		}
	}
