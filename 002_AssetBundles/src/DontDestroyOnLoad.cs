/*
 * Marks the attached game object in Awake so that loading a new scene does not destroy it.
 */
using UnityEngine;


public class DontDestroyOnLoad : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
	void Start() {}
}
