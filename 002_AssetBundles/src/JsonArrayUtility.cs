/*
 * Wraps arrays and lists in a one-field object because Unity's JsonUtility cannot read or write a
 * bare top-level array.
 */
using UnityEngine;
using System.Collections.Generic;

public class JsonArrayUtility
{

	[System.Serializable]
	private class Wrapper<T>
	{
		public T[] array;
	}

	public static string ToJsonList<T>(List<T> list)
	{

		T[] array = new T[list.Count];
		for (int i = 0; i < list.Count; i++)
		{
			array[i] = list[i];
		}
		return UnityEngine.JsonUtility.ToJson(new Wrapper<T>()
		{
			array = array
		});
        
    }

	public static string ToJsonArray<T>(T[] array)
	{
		return UnityEngine.JsonUtility.ToJson(new Wrapper<T>()
		{
			array = array
		});
	}

	public static T[] FromJsonArray<T>(string json)
	{
		// Expects a bare JSON array, such as [1,2], and wraps it as the array field before
		// parsing.
		return UnityEngine.JsonUtility.FromJson<Wrapper<T>>("{ \"array\": " + json + "}").array;
	}
}
