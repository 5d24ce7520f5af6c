/*
 * Shakes a UI RectTransform for animationTime seconds by jittering its scale and anchored position
 * with summed sine and cosine waves under a rise-and-fall envelope, then puts back the rest
 * values. Awake captures those rest values, PlayAnimation (run from OnEnable when playOnEnable is
 * set) starts the countdown, and Update applies a new offset once every frameUpdateInterval
 * seconds. DOTween tweens on the transform are killed on play, disable and destroy.
 */
using DG.Tweening;
using UnityEngine;

public class AnimationShake : MonoBehaviour
{
	public float animationTime = 1f;

	public float scaleFactor = 1.2f;

	public float translationAmount = 10f;

	public bool playOnEnable = true;

	public float frameUpdateInterval = 0.04f;

	private Vector3 originalScale;

	private Vector3 originalAnchoredPosition;

	private RectTransform RT;

	private float interval;

	private bool isShaking;

	private float t;

	private float frameTime;

	private Vector3 newVector3;

	private void Awake()
	{
		this.RT = base.gameObject.GetComponent<RectTransform>();
		this.originalScale = this.RT.localScale;
		this.originalAnchoredPosition = this.RT.anchoredPosition;
	}

	private void Update()
	{
		if (!this.isShaking)
		{
			return;
		}
		this.t -= Time.deltaTime;
		// Once time runs out, the rest scale and position are restored exactly, so no jitter is
		// left behind.
		if (this.t < 0f)
		{
			this.isShaking = false;
			this.t = 0f;
			this.RT.localScale = this.originalScale;
			this.RT.anchoredPosition = this.originalAnchoredPosition;
			return;
		}
		this.frameTime -= Time.deltaTime;
		if (this.frameTime > 0f)
		{
			return;
		}
		this.frameTime = this.frameUpdateInterval;
		// Progress p runs from 0 to 1 and is folded into a triangle that peaks at the midpoint,
		// then square-rooted. With animationTime 1 and t 0.75, p is 0.25, the triangle gives 0.5,
		// and the envelope is about 0.71.
		float envelope = 1f - this.t / this.animationTime;
		envelope = ((envelope >= 0.5f) ? (2f - envelope * 2f) : (envelope * 2f));
		envelope = Mathf.Pow(Mathf.Clamp01(envelope), 0.5f);
		// Each term lies in [0,1], so after dividing by 8 the weight is at most 0.5. A scaleFactor
		// of 1.2 therefore grows the scale to at most 1.1 times the rest scale.
		float scaleWeight = (Mathf.Sin(Time.realtimeSinceStartup * 5f + 1f) + 1f) / 2f + (Mathf.Cos(Time.realtimeSinceStartup * 10f + 2f) + 1f) / 2f + (Mathf.Sin(Time.realtimeSinceStartup * 20f + 3f) + 1f) / 2f + (Mathf.Cos(Time.realtimeSinceStartup * 30f + 4f) + 1f) / 2f;
		scaleWeight /= 8f;
		scaleWeight *= envelope;
		this.newVector3.x = Mathf.Lerp(this.originalScale.x, this.originalScale.x * this.scaleFactor, scaleWeight);
		this.newVector3.y = Mathf.Lerp(this.originalScale.y, this.originalScale.y * this.scaleFactor, scaleWeight);
		this.newVector3.z = Mathf.Lerp(this.originalScale.z, this.originalScale.z * this.scaleFactor, scaleWeight);
		this.RT.localScale = this.newVector3;
		// This sum divided by 4 lies in [-1,1]. Mathf.Lerp clamps its weight to [0,1], so negative
		// weights keep the axis at rest, and the offset runs from 0 to translationAmount.
		float offsetWeightX = Mathf.Sin(Time.realtimeSinceStartup * 5f + 1f) + Mathf.Cos(Time.realtimeSinceStartup * 10f + 2f) + Mathf.Sin(Time.realtimeSinceStartup * 20f + 3f) + Mathf.Cos(Time.realtimeSinceStartup * 30f + 4f);
		offsetWeightX /= 4f;
		offsetWeightX *= envelope;
		this.newVector3.x = Mathf.Lerp(this.originalAnchoredPosition.x, this.originalAnchoredPosition.x + this.translationAmount, offsetWeightX);
		float offsetWeightY = Mathf.Cos(Time.realtimeSinceStartup * 5f + 1f) + Mathf.Sin(Time.realtimeSinceStartup * 10f + 2f) + Mathf.Cos(Time.realtimeSinceStartup * 20f + 3f) + Mathf.Sin(Time.realtimeSinceStartup * 30f + 4f);
		offsetWeightY /= 4f;
		offsetWeightY *= envelope;
		this.newVector3.y = Mathf.Lerp(this.originalAnchoredPosition.y, this.originalAnchoredPosition.y + this.translationAmount, offsetWeightY);
		this.newVector3.z = this.originalAnchoredPosition.z;
		LayoutHelper.SetAnchoredPosition(this.RT, (Vector2)this.newVector3);
	}

	private void OnEnable()
	{
		if (this.playOnEnable)
		{
			this.PlayAnimation();
		}
	}

	public void PlayAnimation()
	{
		// On screens that are too wide, the rest values come from WideScreenScaler instead of the
		// values captured in Awake.
		if (WideScreenScaler.ScreenIsTooWide(1440f))
		{
			WideScreenScaler scaler = base.gameObject.GetComponent<WideScreenScaler>();
			if (null != scaler)
			{
				this.originalScale = scaler.GetNewScale();
				this.originalAnchoredPosition = scaler.GetNewAnchoredPosition();
				AppUtilities.DiscardNoticeB("WideScreenScaler(): screen is to wide, AnimationShake will be adjusted accordingly.");
			}
		}
		base.gameObject.transform.DOKill(false);
		this.RT.localScale = this.originalScale;
		this.isShaking = true;
		this.t = this.animationTime;
		this.frameTime = this.frameUpdateInterval;
	}

	private void OnDisable()
	{
		base.gameObject.transform.DOKill(false);
	}

	private void OnDestroy()
	{
		base.gameObject.transform.DOKill(false);
	}
}
