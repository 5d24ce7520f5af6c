/*
 * Times from the moment the component is enabled. Once triggerTime seconds pass, it activates
 * targetObject, or deactivates it if disableObject is set.
 */
using TMPro;
using UnityEngine;

public class ObjectActivator : MonoBehaviour
{
	private void Update()
	{
		if (this.timer < 0f || null == this.targetObject)
		{
			return;
		}
		this.timer += Time.deltaTime;
		if (this.timer >= this.triggerTime)
		{
			// A negative timer stops the counting at the top of Update, so the switch happens once
			// per enable.
			this.timer = -1f;
			if (this.disableObject)
			{
				this.targetObject.SetActive(false);
				return;
			}
			this.targetObject.SetActive(true);
		}
	}

	private void OnEnable()
	{
		this.timer = 0f;
	}

	public ObjectActivator()
	{
	}

	public GameObject targetObject;

	public bool disableObject = false;

	public float triggerTime;

	private float timer = 0f;
}
