/*
 * Holds a rect width and height, both -1 by default, and does nothing else.
 */
using UnityEngine;

public class HDTriggerPostProcess : MonoBehaviour
{
	public float rectTransformHeight = -1f;
	public float rectTransformWidth = -1f;

	private void Start()
	{
	}
}
