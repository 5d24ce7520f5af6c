/*
 * Holds nothing but a list of JsonColumnStore items.
 */
using System.Collections.Generic;

public class SequenceData
{
	public List<global::JsonColumnStore> Items;
}
