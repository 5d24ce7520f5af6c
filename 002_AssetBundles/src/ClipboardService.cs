/*
 * Reads and writes the system clipboard through Unity's GUIUtility.systemCopyBuffer, offering the
 * same two operations under many names. Every Get method, numbered or GetValue, returns the
 * current buffer, and every Set method, numbered or SetValue, replaces it. All of them therefore
 * share one piece of state that lives outside this object. Text written by any setter is what any
 * getter returns next, unless something else changes the clipboard in between. No call order is
 * required.
 */
using System;
using UnityEngine;

/// <summary>
/// Holds no fields, so two instances behave identically because both act on the one system
/// clipboard.
/// </summary>
internal class ClipboardService : IValueHolder
{
	/// <summary>
	/// Overwrites the system clipboard, so the previous contents are lost, and the text stays there
	/// after this object is gone.
	/// </summary>
	public void SetValue(String text)
	{
		GUIUtility.systemCopyBuffer = text;
	}

	/// <summary>
	/// Reads at call time, so two reads can differ if the user or another program copies something
	/// between them.
	/// </summary>
	public String GetClipboardText01()
	{
		return GUIUtility.systemCopyBuffer;
	}

	/// <summary>
	/// Same effect as SetValue: for example, after SetClipboardText02("abc"), GetValue and
	/// GetClipboardText09 both return "abc".
	/// </summary>
	public void SetClipboardText02(String text)
	{
		GUIUtility.systemCopyBuffer = text;
	}

	public void SetClipboardText03(String text)
	{
		GUIUtility.systemCopyBuffer = text;
	}

	public String GetClipboardText02()
	{
		return GUIUtility.systemCopyBuffer;
	}

	public String GetClipboardText03()
	{
		return GUIUtility.systemCopyBuffer;
	}

	public void SetClipboardText04(String text)
	{
		GUIUtility.systemCopyBuffer = text;
	}

	public String GetClipboardText04()
	{
		return GUIUtility.systemCopyBuffer;
	}

	public void SetClipboardText05(String text)
	{
		GUIUtility.systemCopyBuffer = text;
	}

	public void SetClipboardText06(String text)
	{
		GUIUtility.systemCopyBuffer = text;
	}

	public String GetClipboardText05()
	{
		return GUIUtility.systemCopyBuffer;
	}

	public String GetClipboardText06()
	{
		return GUIUtility.systemCopyBuffer;
	}

	public String GetClipboardText07()
	{
		return GUIUtility.systemCopyBuffer;
	}

	public String GetClipboardText08()
	{
		return GUIUtility.systemCopyBuffer;
	}

	public String GetClipboardText09()
	{
		return GUIUtility.systemCopyBuffer;
	}

	public void SetClipboardText07(String text)
	{
		GUIUtility.systemCopyBuffer = text;
	}

	public void SetClipboardText08(String text)
	{
		GUIUtility.systemCopyBuffer = text;
	}

	/// <summary>
	/// Like each setter, this keeps no copy in this object, and only the clipboard holds the text.
	/// </summary>
	public void SetClipboardText09(String text)
	{
		GUIUtility.systemCopyBuffer = text;
	}

	public void SetClipboardText10(String text)
	{
		GUIUtility.systemCopyBuffer = text;
	}

	public String GetClipboardText10()
	{
		return GUIUtility.systemCopyBuffer;
	}

	public void SetClipboardText11(String text)
	{
		GUIUtility.systemCopyBuffer = text;
	}

	public void SetClipboardText12(String text)
	{
		GUIUtility.systemCopyBuffer = text;
	}

	public void SetClipboardText13(String text)
	{
		GUIUtility.systemCopyBuffer = text;
	}

	public void SetClipboardText14(String text)
	{
		GUIUtility.systemCopyBuffer = text;
	}

	public void SetClipboardText15(String text)
	{
		GUIUtility.systemCopyBuffer = text;
	}

	public String GetClipboardText11()
	{
		return GUIUtility.systemCopyBuffer;
	}

	public String GetClipboardText12()
	{
		return GUIUtility.systemCopyBuffer;
	}

	public String GetClipboardText13()
	{
		return GUIUtility.systemCopyBuffer;
	}

	public void SetClipboardText16(String text)
	{
		GUIUtility.systemCopyBuffer = text;
	}

	public String GetClipboardText14()
	{
		return GUIUtility.systemCopyBuffer;
	}

	public String GetClipboardText15()
	{
		return GUIUtility.systemCopyBuffer;
	}

	public String GetClipboardText16()
	{
		return GUIUtility.systemCopyBuffer;
	}

	public String GetClipboardText17()
	{
		return GUIUtility.systemCopyBuffer;
	}

	public void SetClipboardText17(String text)
	{
		GUIUtility.systemCopyBuffer = text;
	}

	public String GetClipboardText18()
	{
		return GUIUtility.systemCopyBuffer;
	}

	public String GetClipboardText19()
	{
		return GUIUtility.systemCopyBuffer;
	}

	public void SetClipboardText18(String text)
	{
		GUIUtility.systemCopyBuffer = text;
	}

	public String GetClipboardText20()
	{
		return GUIUtility.systemCopyBuffer;
	}

	public void SetClipboardText19(String text)
	{
		GUIUtility.systemCopyBuffer = text;
	}

	public void SetClipboardText20(String text)
	{
		GUIUtility.systemCopyBuffer = text;
	}

	public void SetClipboardText21(String text)
	{
		GUIUtility.systemCopyBuffer = text;
	}

	public String GetClipboardText21()
	{
		return GUIUtility.systemCopyBuffer;
	}

	public String GetClipboardText22()
	{
		return GUIUtility.systemCopyBuffer;
	}

	public String GetClipboardText23()
	{
		return GUIUtility.systemCopyBuffer;
	}

	public String GetClipboardText24()
	{
		return GUIUtility.systemCopyBuffer;
	}

	public void SetClipboardText22(String text)
	{
		GUIUtility.systemCopyBuffer = text;
	}

	public void SetClipboardText23(String text)
	{
		GUIUtility.systemCopyBuffer = text;
	}

	public String GetClipboardText25()
	{
		return GUIUtility.systemCopyBuffer;
	}

	public String GetClipboardText26()
	{
		return GUIUtility.systemCopyBuffer;
	}

	public void SetClipboardText24(String text)
	{
		GUIUtility.systemCopyBuffer = text;
	}

	/// <summary>
	/// Unlike a value in a private field, what this returns can be changed by any setter of this
	/// class or by anything outside the program that writes the clipboard.
	/// </summary>
	public String GetValue()
	{
		return GUIUtility.systemCopyBuffer;
	}

	/// <summary>
	/// Has nothing to initialise, since the class keeps no state, and creating it does not touch
	/// the clipboard.
	/// </summary>
	public ClipboardService()
	{
	}

	public void SetClipboardText25(String text)
	{
		GUIUtility.systemCopyBuffer = text;
	}

	/// <summary>
	/// Like every getter here, it does not clear or consume the clipboard, so repeated calls return
	/// the same text until something writes new contents.
	/// </summary>
	public String GetClipboardText28()
	{
		return GUIUtility.systemCopyBuffer;
	}

	public String GetClipboardText29()
	{
		return GUIUtility.systemCopyBuffer;
	}

	public String GetClipboardText30()
	{
		return GUIUtility.systemCopyBuffer;
	}

	public String GetClipboardText31()
	{
		return GUIUtility.systemCopyBuffer;
	}

	public void SetClipboardText26(String text)
	{
		GUIUtility.systemCopyBuffer = text;
	}

	public String GetClipboardText32()
	{
		return GUIUtility.systemCopyBuffer;
	}

	/// <summary>
	/// Returns the same buffer as GetClipboardText01 and GetValue.
	/// </summary>
	public String GetClipboardText33()
	{
		return GUIUtility.systemCopyBuffer;
	}
}
