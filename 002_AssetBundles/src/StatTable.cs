/*
 * Lazily shares one table of JSON rows, filled by SetRows, and totals a resource's bonuses from
 * rows whose "it" matches its name.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using SimpleJSON;

public class StatTable
{



	/// <summary>
	/// Null until SetRows runs; SumBonus4 needs it set, which HasRows reports.
	/// </summary>
	private SimpleJSON.JSONArray rows;

    private static StatTable instance;

	public void SetRows(SimpleJSON.JSONArray newRows)
	{
		this.rows = newRows;
	}

	public bool HasRows()
	{
		return this.rows != null;
	}

	/// <summary>
	/// Sums "dcx" if extended, else "dc"; matching rows of 1.5 and 2 give 3.5.
	/// </summary>
	public float SumBonus4(WheelResource resource, bool extended)
	{
		float result = 0f;
		int i = 0;
		while (i < ( this.rows ) .Count)
		{
			SimpleJSON.JSONObject row = this.rows[i].AsObject;
			if (((string)row["it"]).Equals(resource.ToString()))
			{
				float rowBonus = 0f;
				if (!extended)
				{
					rowBonus = (float)row["dc"];
				}
				else
				{
					rowBonus = (float)row["dcx"];
				}
				result += rowBonus;
			}
			i++;
		}
		return result;
	}

	public StatTable()
	{
	}

	public static StatTable Instance
	{
		get
		{
			// Built on first read, then reused.
			if (StatTable.instance == null)
			{
				StatTable.instance = new StatTable();
			}
			return StatTable.instance;
		}
	}
}
