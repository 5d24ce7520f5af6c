/*
 * Shrinks a UI element slightly while a pointer is held on it and grows it back on release, using
 * DOTween scale tweens on its RectTransform. Awake caches the transform, its Selectable and its
 * starting x scale, and Start may rescale it for narrow screens. A pressed flag pairs each release
 * with one press.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class AnimationPress : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IEventSystemHandler
{
	public void OnPointerDown(PointerEventData eventData)
	{
		// A press on a disabled Selectable is ignored and leaves pressed false, so the matching
		// release is ignored too.
		if (null != this.button && !this.button.interactable)
		{
			return;
		}
		if (!this.pressed)
		{
			DOTween.Kill(this.mcomponentRectTransform, true);
			// Completing the previous tween first makes the target exact: with the default
			// coefficient it is 0.97 × 0.97 ≈ 0.941 of the base scale.
			this.mcomponentRectTransform.DOScale(this.scaleCoefficient * 0.97f * this.initScaleCoefficient, 0.1f);
		}
		this.pressed = true;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (this.pressed)
		{
			DOTween.Kill(this.mcomponentRectTransform, true);
			// The divisor matches the press factor, so the element returns to the base scale:
			// 0.941 / 0.941 = 1.
			this.mcomponentRectTransform.DOScale(this.mcomponentRectTransform.localScale.x / (this.scaleCoefficient * 0.97f), 0.1f);
		}
		this.pressed = false;
	}

	public void SetOriginalScaleCoefficient(float newValue)
	{
		this.initScaleCoefficient = newValue;
	}

	private void Awake()
	{
		this.mcomponentRectTransform = base.gameObject.GetComponent<RectTransform>();
		if (NarrowScreenScaler.ScreenIsTooNarrow(822f))
		{
			this.narrowScreenScaler = base.gameObject.GetComponent<NarrowScreenScaler>();
		}
		this.initScaleCoefficient = this.mcomponentRectTransform.localScale.x;
		this.button = base.gameObject.GetComponent<Selectable>();
	}

	private void Start()
	{
		if (NarrowScreenScaler.ScreenIsTooNarrow(822f) && null != this.narrowScreenScaler)
		{
			Vector3 vector = NarrowScreenScaler.CalculateNewScaleUtil(this.mcomponentRectTransform.localScale, 822f, AspectRatioOverride.doNotOverride);
			LayoutHelper.SetLocalScaleTo(this.mcomponentRectTransform, vector.x, vector.y, vector.z);
			this.initScaleCoefficient = this.mcomponentRectTransform.localScale.x;
		}
	}

	private void OnDestroy()
	{
		// The tween is killed without completing, because the object is being destroyed.
		DOTween.Kill(this.mcomponentRectTransform, false);
	}

	public float scaleCoefficient = 0.97f;

	private bool pressed;

	private RectTransform mcomponentRectTransform;

	private float initScaleCoefficient = 1f;

	private Selectable button;

	private NarrowScreenScaler narrowScreenScaler;
}
