/*
 * Drives a snapping horizontal carousel: the items under largeItemsParent scroll inside
 * scrollView1, which is nested in the vertical scrollView0. One item at a time is centred at full
 * scale and alpha, while the rest drop to a resting scale and alpha.
 * UpdateContentAssetsDownloadSuccess must run first, because it picks the starting item, records
 * the resting values and drag baselines, and wires the page buttons. Drags, mouse-wheel steps and
 * the back/next buttons all end in SnapTo, which lights the page indicator at snapToIndex, adjusts
 * the indicator buttons and animates the content through coroutines. A DOTween shuffle hint can
 * replace the normal snap animation and sets isPauseCalled, which the other paths check.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class ScrollView1Controller : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public ScrollRect scrollView0;
    public RectTransform target;
    public ScrollRect scrollView1;
    public RectTransform largeItemsParent;
    public RectTransform pageIndicatorsParent;
    public RectTransform pageIndicatorsButtonsParent;
    public Button pageIndicatorsBack;
    public Button pageIndicatorsNext;

    /// <summary>
    /// Set from scrollView1's normalized x position: true while it decreases.
    /// OnEndDragHorizontalScroll reads it to choose which neighbour a drag can reach.
    /// </summary>
    private bool moveRight;
    private float cur_x_Position;

    /// <summary>
    /// The item currently snapped to, or null before the first SnapTo. The drag, scale and fade
    /// code all read it, so none of it may run before setup.
    /// </summary>
    private RectTransform cur_snap_Obj;
    private float cur_snap_Obj_WIDTH;

    /// <summary>
    /// Baselines for measuring a drag. curPos is fixed at setup; dragPos is refreshed on every
    /// horizontal drag frame, and the difference of their x values is the drag distance.
    /// </summary>
    private Vector2 curPos;
    private Vector2 dragPos;

    /// <summary>
    /// Resting scale and alpha for items that are not snapped, read from the first item snapped to.
    /// </summary>
    private float cur_scale;
    private float cur_alpha;

    /// <summary>
    /// Axis chosen in OnBeginDrag for the current gesture; both are cleared again in OnEndDrag.
    /// </summary>
    private bool IsOnVertical;
    private bool IsOnHorizontal;

    private GameObject cur_snap_Page_Indicator;

    /// <summary>
    /// Index at which the indicator buttons were last laid out; UpdateIndicatorButtons compares
    /// each new index against it.
    /// </summary>
    private int curIndexOfActivateIndicatorButtons;

    private Coroutine animateOnShuffleCoroutine;

    [HideInInspector]
    public bool isOnShuffleClick;

    /// <summary>
    /// True while PositionLerpRoutine moves the content; it blocks mouse-wheel stepping.
    /// </summary>
    private bool isSnapping;

    /// <summary>
    /// True while the shuffle hint runs. SnapTo then skips its own animations, and the mouse wheel
    /// is ignored.
    /// </summary>
    private bool isPauseCalled;

    public float timeOfTransition = 0.5f;

    /// <summary>
    /// Fraction of the item width that a horizontal drag must cover to move to a neighbour; with a
    /// width of 600 and 0.2, that is 120.
    /// </summary>
    public float percentDragToSnapAnother = 0.2f;
    public float flashTimeOnSwipe = 0.1f;

    private int snapToIndex = 1;

    /// <summary>
    /// Their sum, 27, is the width step used when the indicator buttons are resized.
    /// </summary>
    private float saveItemSeparation = 15f;
    private float savePageIndicatorSeparation = 12f;

    private Vector3 savedScale = Vector3.one;
    private float savedAlpha = 1f;

    public void UpdateContentAssetsDownloadSuccess(int snapToPosition, int minIndexToSnap, int maxIndexToSnap)
    {
        // Clamped below so that a too-large index snaps to the last item; for example, 7 with 5
        // children becomes 4.
        snapToIndex = snapToPosition;

        if (snapToIndex >= largeItemsParent.childCount)
        {
            AppUtilities.IgnoreMessageA("Fixed transform child out of bounds issue.");
            snapToIndex = largeItemsParent.childCount - 1;
        }
        // Resting values are captured only before the first snap, so later calls keep the first
        // item's scale and alpha.
        if (cur_snap_Obj == null)
        {
            cur_scale = largeItemsParent.GetChild(snapToIndex).GetComponent<RectTransform>().localScale.x;
            cur_alpha = largeItemsParent.GetChild(snapToIndex).GetComponent<CanvasGroup>().alpha;
        }

        scrollView1.onValueChanged.AddListener(SetScrollDirection);

        // Integer midpoint: with maxIndexToSnap 5 the buttons start laid out for index 2.
        curIndexOfActivateIndicatorButtons = maxIndexToSnap / 2;

        SnapTo(largeItemsParent.GetChild(snapToIndex).GetComponent<RectTransform>());

        pageIndicatorsParent.GetChild(snapToIndex).GetChild(0).gameObject.SetActive(true);

        curPos = target.transform.InverseTransformPoint(largeItemsParent.parent.position);
        // Must follow SnapTo, since cur_snap_Obj is null until the first snap.
        dragPos = cur_snap_Obj.transform.InverseTransformPoint(largeItemsParent.parent.position);
        cur_snap_Obj_WIDTH = cur_snap_Obj.sizeDelta.x;

        pageIndicatorsBack.onClick.RemoveAllListeners();
        pageIndicatorsNext.onClick.RemoveAllListeners();
        // The lambdas read the snapToIndex field when clicked, so they always step from the
        // current item; the min and max bounds are fixed here.
        pageIndicatorsBack.onClick.AddListener(() => MoveToPreviousPage(snapToIndex, minIndexToSnap));
        pageIndicatorsNext.onClick.AddListener(() => MoveToNextPage(snapToIndex, maxIndexToSnap));

        // Moved last so the buttons draw above the indicators, then placed on the indicator that
        // SnapTo just lit.
        pageIndicatorsButtonsParent.SetAsLastSibling();
        pageIndicatorsButtonsParent.position = cur_snap_Page_Indicator.transform.position;
    }

    private void HorizontalDragItems()
    {
        dragPos = cur_snap_Obj.transform.InverseTransformPoint(largeItemsParent.parent.position);
        // Drag distance as a fraction of twice the item width. For a width of 600 and a drag of
        // 300, this gives 0.25, so alpha becomes 0.75 and scale becomes max(0.75, cur_scale).
        float amountOfDragYInPercentsToScreenWidth = Mathf.Abs((dragPos - curPos).x) / cur_snap_Obj_WIDTH / 2;

        // The alpha floor of 0.5 is reached once the drag equals one full item width.
        cur_snap_Obj.GetComponent<CanvasGroup>().alpha = Mathf.Clamp(1f - amountOfDragYInPercentsToScreenWidth, 0.5f, 1f);
        cur_snap_Obj.localScale = new Vector3(
            Mathf.Clamp(1f - amountOfDragYInPercentsToScreenWidth, cur_scale, 1f),
            Mathf.Clamp(1f - amountOfDragYInPercentsToScreenWidth, cur_scale, 1f),
            1f);
    }

    private void Update()
    {
        // Wheel steps are taken only when no snap or shuffle is running and the pointer is over
        // scrollView1, so one notch moves at most one item per frame.
        if (!isSnapping && !isPauseCalled && IsPointerOverScrollView())
        {
            if (Input.mouseScrollDelta.y < 0) // Scroll Down
            {
                // The current item's effects end even when it is already at the first or last
                // index and no move follows.
                HideEffectOnPreviousSnap(snapToIndex);

                if (snapToIndex > 0)
                {
                    snapToIndex--;
                    SnapTo(largeItemsParent.GetChild(snapToIndex).GetComponent<RectTransform>());
                }
            }
            else if (Input.mouseScrollDelta.y > 0) // Scroll Up
            {
                HideEffectOnPreviousSnap(snapToIndex);

                if (snapToIndex < largeItemsParent.childCount - 1)
                {
                    snapToIndex++;
                    SnapTo(largeItemsParent.GetChild(snapToIndex).GetComponent<RectTransform>());
                }
            }
        }
    }

    private bool IsChildOf(Transform targetTransform, Transform parentTransform)
    {
        // GetComponentsInChildren includes parentTransform itself, so a hit on the scroll view
        // object also counts as inside.
        Transform[] childTransforms = parentTransform.GetComponentsInChildren<Transform>();

        foreach (Transform t in childTransforms)
        {
            if (t == targetTransform)
            {
                return true;
            }
        }
        return false;
    }

    private bool IsPointerOverScrollView()
    {
        PointerEventData pointerEventData = new PointerEventData(EventSystem.current) { position = Input.mousePosition };
        List<RaycastResult> raycastResults = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointerEventData, raycastResults);

        // Hits are walked front to back. Anything outside scrollView1 found before scrollView1
        // itself means something else covers it, giving false. Reaching scrollView1's own object
        // gives true, and no hits gives false.
        for (int i = 0; i < raycastResults.Count; i++)
        {
            if (!IsChildOf(raycastResults[i].gameObject.transform, scrollView1.transform))
            {
                return false;
            }
            if (raycastResults[i].gameObject == scrollView1.gameObject)
            {
                return true;
            }
        }
        return false;
    }

    private void HideEffectOnPreviousSnap(int previousIndex)
    {
        // Ends effects on the child at the current snapToIndex. An item may have a ThumbnailItem,
        // a CardItem, both or neither.
        Transform child = largeItemsParent.GetChild(snapToIndex);

        if (child.GetComponent<ThumbnailItem>() != null)
        {
            child.GetComponent<ThumbnailItem>().SetEffectsOnEndSnap();
        }
        if (child.GetComponent<CardItem>() != null)
        {
            child.GetComponent<CardItem>().SetEffectsOnEndSnap();
        }
    }

    private void ShowEffectOnSnap(Transform cur_snap_Obj)
    {
        if (cur_snap_Obj.GetComponent<ThumbnailItem>() != null)
        {
            cur_snap_Obj.GetComponent<ThumbnailItem>().SetEffectsOnSnap(cur_snap_Obj, flashTimeOnSwipe);
        }
        if (cur_snap_Obj.GetComponent<CardItem>() != null)
        {
            cur_snap_Obj.GetComponent<CardItem>().SetEffectsOnSnap(cur_snap_Obj, flashTimeOnSwipe);
        }
    }

    private void MoveToPreviousPage(int currentIndex, int minIndexToSnap)
    {
        // The step is taken only if it stays within the bound captured at setup; otherwise the
        // click does nothing.
        currentIndex -= 1;
        if (currentIndex >= minIndexToSnap)
        {
            HideEffectOnPreviousSnap(snapToIndex + 1);
            SnapToByButtons(currentIndex);
        }
    }

    private void MoveToNextPage(int currentIndex, int maxIndexToSnap)
    {
        currentIndex += 1;
        if (currentIndex <= maxIndexToSnap)
        {
            HideEffectOnPreviousSnap(snapToIndex - 1);
            SnapToByButtons(currentIndex);
        }
    }

    private void UpdateIndicatorButtons(int currentIndex)
    {
        // 15 + 12 = 27. The buttons shift by this single step per call, whatever the distance
        // between the old and new index.
        float xValueForSnap = saveItemSeparation + savePageIndicatorSeparation;

        // Moving to a lower index narrows the back button and widens the next button by 27; a
        // higher index does the reverse, and an equal index changes nothing.
        if (currentIndex < curIndexOfActivateIndicatorButtons)
        {
            pageIndicatorsButtonsParent.position = cur_snap_Page_Indicator.transform.position;
            LayoutHelper.RectSizeSetter(pageIndicatorsBack.GetComponent<RectTransform>(),
                pageIndicatorsBack.GetComponent<RectTransform>().sizeDelta.x - xValueForSnap);

            LayoutHelper.RectSizeSetter(pageIndicatorsNext.GetComponent<RectTransform>(),
                pageIndicatorsNext.GetComponent<RectTransform>().sizeDelta.x + xValueForSnap);
        }
        if (currentIndex > curIndexOfActivateIndicatorButtons)
        {
            pageIndicatorsButtonsParent.position = cur_snap_Page_Indicator.transform.position;
            LayoutHelper.RectSizeSetter(pageIndicatorsBack.GetComponent<RectTransform>(),
                pageIndicatorsBack.GetComponent<RectTransform>().sizeDelta.x + xValueForSnap);

            LayoutHelper.RectSizeSetter(pageIndicatorsNext.GetComponent<RectTransform>(),
                pageIndicatorsNext.GetComponent<RectTransform>().sizeDelta.x - xValueForSnap);
        }

        curIndexOfActivateIndicatorButtons = currentIndex;
    }

    public void UpdateIndicatorsButtonsSize()
    {
        RectTransform pageIndicatorsBackRectTransform = pageIndicatorsBack.GetComponent<RectTransform>();
        RectTransform pageIndicatorsNextRectTransform = pageIndicatorsNext.GetComponent<RectTransform>();

        // Backward button
        LayoutHelper.RectSizeSetter(pageIndicatorsBackRectTransform, 75);

        // Forward button
        LayoutHelper.RectSizeSetter(pageIndicatorsNextRectTransform, 75);

        // (15 + 12) / 2 = 13.5 is added to each button after both are reset to 75.
        float sizeXBackButton = (saveItemSeparation + savePageIndicatorSeparation) / 2;

        LayoutHelper.RectSizeSetter(pageIndicatorsBackRectTransform,
            pageIndicatorsBackRectTransform.sizeDelta.x + sizeXBackButton);

        LayoutHelper.RectSizeSetter(pageIndicatorsNextRectTransform,
            pageIndicatorsNextRectTransform.sizeDelta.x + sizeXBackButton);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // The axis is decided once per gesture from its first movement; for a drag of (30, -10), x
        // dominates, so it is horizontal. A tie counts as vertical.
        Vector3 dragVectorDirection = (eventData.position - eventData.pressPosition).normalized;

        float positiveX = Mathf.Abs(dragVectorDirection.x);
        float positiveY = Mathf.Abs(dragVectorDirection.y);

        if (positiveX > positiveY)
        {
            // Stops any vertical coast of the outer view so that it does not drift while the
            // carousel moves.
            scrollView0.velocity = Vector2.zero;
            IsOnHorizontal = true;

            scrollView1.horizontal = true;
        }
        else
        {
            IsOnVertical = true;
            // Locks the carousel's horizontal scrolling and forwards this and later drag events to
            // the outer vertical view instead.
            scrollView1.horizontal = false;

            scrollView0.OnBeginDrag(eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (IsOnHorizontal)
        {
            HorizontalDragItems();
        }
        if (IsOnVertical)
        {
            scrollView0.OnDrag(eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (IsOnHorizontal)
        {
            OnEndDragHorizontalScroll();
        }
        if (IsOnVertical)
        {
            scrollView0.OnEndDrag(eventData);
        }
        // Horizontal scrolling is re-enabled after every gesture, undoing the lock set for
        // vertical drags.
        scrollView1.horizontal = true;
        IsOnVertical = false;
        IsOnHorizontal = false;
    }

    private void OnEndDragHorizontalScroll()
    {
        float screenHorizDrag = (dragPos - curPos).x;

        // The drag counts only past percentDragToSnapAnother of the width; shorter drags fall back
        // to re-snapping the current item.
        bool isDragAmountMoreThatReferenceValue = Mathf.Abs(screenHorizDrag) >= cur_snap_Obj_WIDTH * percentDragToSnapAnother;

        HideEffectOnPreviousSnap(snapToIndex);
        if (moveRight)
        {
            // Moving back needs moveRight, a negative drag offset and an index above 0; otherwise
            // the current item is re-centred.
            if (snapToIndex > 0 && isDragAmountMoreThatReferenceValue && Mathf.Sign(screenHorizDrag) < 0)
            {
                snapToIndex -= 1;
                SnapTo(largeItemsParent.GetChild(snapToIndex).GetComponent<RectTransform>());
            }
            else
            {
                SnapTo(cur_snap_Obj);
            }
        }
        else
        {
            // Moving forward needs a positive drag offset and an index below the last child.
            if (snapToIndex < largeItemsParent.childCount - 1 && isDragAmountMoreThatReferenceValue && Mathf.Sign(screenHorizDrag) > 0)
            {
                snapToIndex += 1;
                SnapTo(largeItemsParent.GetChild(snapToIndex).GetComponent<RectTransform>());
            }
            else
            {
                SnapTo(cur_snap_Obj);
            }
        }
    }

    public void SetScrollDirection(Vector2 dragging)
    {
        // Equal values are ignored, so the last known direction is kept when the position does not
        // change.
        if (dragging.x != cur_x_Position)
        {
            if (dragging.x < cur_x_Position)
            {
                moveRight = true;
            }
            else
            {
                moveRight = false;
            }
            cur_x_Position = dragging.x;
        }
    }

    public void SnapTo(RectTransform cur_snap_Obj)
    {
        // When the target changes, every item is reset to the resting scale and alpha and all
        // indicators are hidden. This needs pageIndicatorsParent to have at least as many children
        // as largeItemsParent.
        if (this.cur_snap_Obj != cur_snap_Obj)
        {
            for (int i = 0; i < largeItemsParent.childCount; i++)
            {
                Transform child = largeItemsParent.GetChild(i);
                child.GetComponent<CanvasGroup>().alpha = cur_alpha;
                child.localScale = new Vector3(cur_scale, cur_scale, 1f);
                pageIndicatorsParent.GetChild(i).GetChild(0).gameObject.SetActive(false);
            }
        }

        // The page indicator below is taken from the snapToIndex field, not from this argument, so
        // callers set snapToIndex first.
        this.cur_snap_Obj = cur_snap_Obj;

        if (isPauseCalled)
        {
            this.cur_snap_Obj.localScale = savedScale;
            this.cur_snap_Obj.GetComponent<CanvasGroup>().alpha = savedAlpha;
        }

        cur_snap_Page_Indicator = pageIndicatorsParent.GetChild(snapToIndex).GetChild(0).gameObject;
        cur_snap_Page_Indicator.SetActive(true);

        UpdateIndicatorButtons(snapToIndex);

        // Layout is forced so that the positions read below reflect the current frame.
        Canvas.ForceUpdateCanvases();

        Vector3 startPosition = largeItemsParent.anchoredPosition;
        // The offset from the item to the content in scrollView1's local space becomes the
        // content's target anchoredPosition.
        Vector3 endPosition = (Vector2)scrollView1.transform.InverseTransformPoint(largeItemsParent.position) - (Vector2)scrollView1.transform.InverseTransformPoint(this.cur_snap_Obj.position);

        // A pending shuffle click replaces the normal move with the hint animation, and the lerp
        // routines are not started.
        if (isOnShuffleClick && !isPauseCalled)
        {
            animateOnShuffleCoroutine = StartCoroutine(ShuffleHintAnimation(endPosition));

            ShowEffectOnSnap(this.cur_snap_Obj);
            return;
        }

        // While the hint is running, nothing is animated here; the item only receives the saved
        // scale and alpha.
        if (!isPauseCalled)
        {
            // Set target scale and alpha for fading in a selected object
            Vector3 startScale = this.cur_snap_Obj.localScale;
            Vector3 endScale = Vector3.one;
            float startAlpha = this.cur_snap_Obj.GetComponent<CanvasGroup>().alpha;
            float endAlpha = 1f;

            StartCoroutine(ScaleFadeRoutine(startScale, endScale, startAlpha, endAlpha));

            StartCoroutine(PositionLerpRoutine(startPosition, endPosition));

            ShowEffectOnSnap(this.cur_snap_Obj);
        }
    }

    public void SnapToByButtons(int snapToIndex)
    {
        // Stops a running hint first, so that a button press gets the normal snap animation.
        if (isPauseCalled)
            StopAnimationOnShuffleCoroutine();

        this.snapToIndex = snapToIndex;

        SnapTo(largeItemsParent.GetChild(this.snapToIndex).GetComponent<RectTransform>());
    }

    public void StopAnimationOnShuffleCoroutine()
    {
        isPauseCalled = false;

        if (animateOnShuffleCoroutine != null)
        {
            StopCoroutine(animateOnShuffleCoroutine);
            animateOnShuffleCoroutine = null;
        }

        if (null != cur_snap_Obj)
        {
            // DOKill(true) completes the running tweens on the item and the content, jumping them
            // to their end values instead of leaving them midway.
            cur_snap_Obj.DOKill(true);
            largeItemsParent.DOKill(true);
        }
    }

    private IEnumerator ShuffleHintAnimation(Vector3 targetPosition)
    {
        // Clears the click flag so that the next SnapTo animates normally once the pause ends.
        isPauseCalled = true;
        isOnShuffleClick = false;

        // Set the desired initial position and scale
        float duration = 0.5f; // Duration of the animation in seconds
        // Together the two phases last about 0.7 seconds, during which isPauseCalled stays true.
        float destroyAfter = 0.2f; // Duration of the animation in seconds
        Vector3 startScale = new Vector3(0.95f, 0.95f, 0.95f);

        // Calculate the target positions
        int moveLeftDistance = 250;
        // The content starts 250 to the left of its target and overshoots 40 to the right, then
        // settles back in the second phase.
        int moveRightDistance = 40;

        // Two yoyo loops of 0.25 seconds each: the scale rises from 0.95 to 1, then returns.
        int shuffleDuration = 2;

        // Set initial position slightly to the left
        largeItemsParent.anchoredPosition = targetPosition - new Vector3(moveLeftDistance, 0, 0);

        // Move to the target position with easing
        largeItemsParent.DOAnchorPos(targetPosition + new Vector3(moveRightDistance, 0, 0), duration).SetEase(Ease.OutQuad);

        // Set initial scale
        cur_snap_Obj.transform.localScale = startScale;

        // Animate scaling to 1 with easing and fast in, slow out on each loop
        cur_snap_Obj.transform.DOScale(Vector3.one, duration / shuffleDuration).SetEase(Ease.OutQuad).SetLoops(shuffleDuration, LoopType.Yoyo);

        // Save the scale for future use
        savedScale = cur_snap_Obj.transform.localScale;

        // Animate fading to 1 with easing and fast in, slow out on each loop
        cur_snap_Obj.GetComponent<CanvasGroup>().DOFade(1f, duration / shuffleDuration).SetEase(Ease.OutQuad).SetLoops(shuffleDuration, LoopType.Yoyo);

        // Save the alpha value for future use
        savedAlpha = cur_snap_Obj.GetComponent<CanvasGroup>().alpha;

        // Wait for the duration of the animation
        yield return new WaitForSeconds(duration);

        // Move to the initial position
        largeItemsParent.DOAnchorPos(targetPosition, destroyAfter).SetEase(Ease.Linear);

        // Scale back to 1
        cur_snap_Obj.transform.DOScale(Vector3.one, destroyAfter).SetEase(Ease.Linear).SetLoops(1, LoopType.Yoyo);

        // Save the scale for future use
        savedScale = cur_snap_Obj.transform.localScale;

        // Fade back to 1
        cur_snap_Obj.GetComponent<CanvasGroup>().DOFade(1f, destroyAfter).SetEase(Ease.Linear).SetLoops(1, LoopType.Yoyo);

        // Save the alpha value for future use
        savedAlpha = cur_snap_Obj.GetComponent<CanvasGroup>().alpha;

        // Wait for the remaining duration of the animation
        yield return new WaitForSeconds(destroyAfter);

        // Clears the pause and the handle so that StopAnimationOnShuffleCoroutine has nothing left
        // to stop.
        isPauseCalled = false;

        animateOnShuffleCoroutine = null;
    }

    private IEnumerator ScaleFadeRoutine(Vector3 startScale, Vector3 endScale, float startAlpha, float endAlpha)
    {
        float currentTime = 0f;

        // t can pass 1 on the last frame, and Lerp clamps it. With timeOfTransition 0.5 and frames
        // of 0.2, t runs 0.4, 0.8, 1.2, then the loop ends.
        while (currentTime <= timeOfTransition)
        {
            currentTime += Time.deltaTime; // Update the loop using deltaTime
            float t = currentTime / timeOfTransition;

            // cur_snap_Obj is read every frame rather than captured at the start, so a snap
            // started mid-routine changes which item this drives.
            cur_snap_Obj.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(startAlpha, endAlpha, t);
            cur_snap_Obj.localScale = Vector3.Lerp(startScale, endScale, t);

            yield return null;
        }
    }

    private IEnumerator PositionLerpRoutine(Vector3 startPosition, Vector3 endPosition)
    {
        // Held for the whole move, so the mouse wheel cannot start another snap until the content
        // arrives.
        isSnapping = true;
        float currentTime = 0f;

        while (currentTime <= timeOfTransition)
        {
            currentTime += Time.deltaTime; // Update the loop using deltaTime
            float t = currentTime / timeOfTransition;

            // Move the Content SMOOTHLY towards the target position
            largeItemsParent.anchoredPosition = Vector3.Lerp(startPosition, endPosition, t);

            yield return null;
        }

        isSnapping = false;
    }
}
