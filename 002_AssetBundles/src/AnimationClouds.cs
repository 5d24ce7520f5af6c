/*
 * Feeds the attached Image material's _TimeFrac a wrapping time value each frame, also in edit
 * mode.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class AnimationClouds : MonoBehaviour
{
	private void Start()
	{
	}

	private void Awake()
	{
		Image image = base.GetComponent<Image>();
		if (null != image)
		{
			this.cloudMaterial = image.material;
		}
	}

	private void Update()
	{
		if (null != this.cloudMaterial)
		{
			// At 12.5 s and speed 0.1 this wraps to 0.25; the offset is added afterward.
			float timeFraction = Time.realtimeSinceStartup * this.animationSpeed % 1f;
			this.cloudMaterial.SetFloat("_TimeFrac", timeFraction + this.additionalUVOffset);
		}
	}

	public float animationSpeed = 0.1f;

	public float additionalUVOffset;

	private Material cloudMaterial;
}
