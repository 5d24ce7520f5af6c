/*
 * A Unity drag handler that sends a drag either to the horizontal filter strip or to the outer
 * vertical scroll view, depending on which axis the drag mostly follows. It also moves the strip
 * and the outer content with coroutines that lerp over time. A one-time shake of the strip is
 * requested through a PlayerPrefs flag and started in Update. Every drag event sets
 * stopFiltersShake, which ends the shake loops.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollView2Controller : MonoBehaviour , IBeginDragHandler , IDragHandler , IEndDragHandler 
{
	public float timeOfFiltersTransition = 0.2f;

	public float timeOfSmallItemsTransition = 0.15f;
	public float minPercentsOfVisibleSmallItem = 0.2f;

	public ScrollRect scrollView0;
	public RectTransform scrollView0Content;


	public ScrollRect scrollView2;
	public RectTransform filterItemsParent;
	public RectTransform pageIndicatorContent;

	[Header("Filters Animation")]
	public float shakeSpeed = 200f;
	public int shakeTimes = 4;

	[Range(0f, 25f)] public int shakeDistance = 25;


	/// <summary>
	/// StartFiltersAnimation sets playFiltersAnimation, and Update uses it once. stopFiltersShake
	/// ends the shake loops when a drag happens or an item is centered.
	/// </summary>
	bool playFiltersAnimation , stopFiltersShake;

	float contentTargetY;


	/// <summary>
	/// Set when a drag begins mostly vertical, so OnDrag and OnEndDrag pass the drag to
	/// scrollView0. OnEndDrag clears it.
	/// </summary>
	bool isVerticalDrag;

    IEnumerator FilterShakeRoutine(Vector3 startPosition, Vector3 endPosition, float speed)
    {
		float t = 0f;
		float time = 0f;
		// Each leg takes distance divided by speed, so 25 units at 200 takes 0.125 s. The legs
		// alternate direction, so an even shakeTimes ends back at the start.
		float moveDistance = Mathf.Abs (endPosition.x - startPosition.x);
		float duration = moveDistance / speed;
		for (int i = 0; i < shakeTimes; i++)
		{
			if (i % 2 == 0)
			{
				t = 0f;
				while (!stopFiltersShake)
				{
					t += Time.deltaTime;
					time = t / duration;
					filterItemsParent.anchoredPosition = Vector3.Lerp (startPosition, endPosition, time);
					yield return null;
					// The check comes after the yield, so the last frame can push time past 1.
					// Vector3.Lerp clamps it, so the strip lands exactly on the endpoint.
					if (t > duration)
					{
						break;
					}
				}
			}
			else
			{
				t = 0f;
				while (!stopFiltersShake)
				{
					t += Time.deltaTime;
					time = t / duration;
					filterItemsParent.anchoredPosition = Vector3.Lerp (endPosition, startPosition, time);
					yield return null;
					if (t > duration)
					{
						break;
					}
				}
			}
		}
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        stopFiltersShake = true;
		// The axis comes from comparing the absolute components of the direction from press point
		// to current point. A drag with equal components counts as vertical.
		Vector3 V = (eventData.position - eventData.pressPosition).normalized;
		float x = Mathf.Abs(V.x);
		float y = Mathf.Abs(V.y);
		if (x > y)
		{
			// For a horizontal drag, the outer view's inertia is stopped so only the strip moves.
			scrollView0.velocity = Vector2.zero;
			scrollView2.horizontal = true;
			scrollView2.movementType = ScrollRect.MovementType.Elastic;
		}
		else
		{
			isVerticalDrag = true;
			scrollView2.velocity = Vector2.zero;
			scrollView2.horizontal = false;
			// For a vertical drag, the strip is locked horizontally and the drag is handed to the
			// outer view.
			scrollView0.OnBeginDrag (eventData);
		}
    }

    IEnumerator FilterTransitionRoutine(Vector3 startPosition, Vector3 endPosition, float transitionTime)
    {
        yield return new WaitForEndOfFrame();

        float elapsed = 0f;
		for (;;)
		{
			elapsed += Time.deltaTime;
			float t = elapsed / transitionTime;

			filterItemsParent.anchoredPosition = Vector3.Lerp (startPosition, endPosition, t);

			yield return null;

			if (elapsed > transitionTime)
			{
				break;
			}
		}
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        stopFiltersShake = true;
		if (isVerticalDrag)
		{
			scrollView0.OnEndDrag (eventData);
		}
		scrollView2.horizontal = true;
		isVerticalDrag = false;
		// The strip is Elastic while dragged horizontally and Clamped at rest.
		scrollView2.movementType = ScrollRect.MovementType.Clamped;
    }

    void OnApplicationQuit()
    {
        // Resetting the flag here lets the next session shake the strip again.
        PlayerPrefs.SetString ("filtersAnimation", "true");
    }

    public void OnDrag(PointerEventData eventData)
    {
        stopFiltersShake = true;
		if (isVerticalDrag)
		{
			scrollView0.OnDrag (eventData);
		}
    }

    IEnumerator ContentSnapRoutine()
    {
        yield return new WaitForEndOfFrame();

		float pageIndicatorHeight = pageIndicatorContent.sizeDelta.y;
		float filtersHeight = scrollView2.GetComponent<RectTransform>().sizeDelta.y;
		float topHeight = pageIndicatorHeight + filtersHeight;
		float lastItemHeight = scrollView0Content.GetChild(scrollView0Content.childCount - 1).GetChild(0).GetComponent<RectTransform>().sizeDelta.y;
		// The target is the height of the last item's first child minus the top area. For example,
		// 300 minus (40 + 60) gives 200.
		contentTargetY = lastItemHeight - topHeight;

		Vector3 startPosition = scrollView0Content.anchoredPosition;
		Vector3 endPosition = new Vector2(scrollView0Content.anchoredPosition.x, contentTargetY);

		// The content snaps only when it sits below that fraction of the target. With 200 and 0.2,
		// that means below 40.
		if (startPosition.y < contentTargetY * minPercentsOfVisibleSmallItem)
		{
			float elapsed = 0f;
			for (;;)
			{
				elapsed += Time.deltaTime;
				float t = elapsed / timeOfSmallItemsTransition;

				scrollView0Content.anchoredPosition = Vector3.Lerp (startPosition, endPosition, t);

				yield return null;

				if (elapsed > timeOfSmallItemsTransition)
				{
					break;
				}
			}
		}
    }

    void Update()
    {
        if (playFiltersAnimation)
		{
			playFiltersAnimation = false;
			// The shake runs only when the saved last filter matches StoryFilter.filterNew.
			if (PlayerPrefs.GetString("lastFilter") == StoryFilter.filterNew.ToString())
			{
				stopFiltersShake = false;
				Vector3 startPosition = filterItemsParent.anchoredPosition;
				Vector3 endPosition = new Vector2(filterItemsParent.anchoredPosition.x - shakeDistance, filterItemsParent.anchoredPosition.y);
				StartCoroutine(FilterShakeRoutine(startPosition, endPosition, shakeSpeed));
			}
		}
    }

    public void StartFiltersAnimation()
    {
        // The flag defaults to true and is then written as false, so the shake is requested once
        // until OnApplicationQuit resets it.
        playFiltersAnimation = bool.Parse(PlayerPrefs.GetString("filtersAnimation", "true"));

		PlayerPrefs.SetString ("filtersAnimation", "false");
    }

    public void SetItemOnCenter(Transform item, bool withoutContentSnap = false)
    {
        StopCoroutine ("FilterTransitionRoutine");
		StopCoroutine ("ContentSnapRoutine");
		StopCoroutine ("FilterAnimationScrollMoveSmooth");
		if (!withoutContentSnap)
		{
			StartCoroutine (ContentSnapRoutine ());
		}
		Vector3 startPosition = filterItemsParent.anchoredPosition;
		// The target is the strip's position minus the item's position, both in scrollView2's
		// local space, used directly as the strip's anchoredPosition.
		Vector3 endPosition = scrollView2.transform.InverseTransformPoint(filterItemsParent.position) - scrollView2.transform.InverseTransformPoint(item.position);
		stopFiltersShake = true;
		StartCoroutine (FilterTransitionRoutine (startPosition, endPosition, timeOfFiltersTransition));
    }
}
