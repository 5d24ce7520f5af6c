/*
 * Gives a scroll-list thumbnail a press response. After a short delay, a press flashes the item
 * and shrinks it with a tween; on release it flashes again, scales back and opens the focus panel.
 * Drag events go to a scroll view found by name, so dragging over the item scrolls the list, and a
 * drag cancels a pending press. The static FocusItem.isFocusOpened flag is shared between items,
 * so once any panel is open, further releases and clicks do nothing.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PointerEventsController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerClickHandler {

  public float flashTimeOnPress = 0.1f;
  public float scaleCoefficient = 0.97f;
  public ThumbnailItem thumbnailItem;

  public UnityEngine.Events.UnityEvent onPointerDown;
  public UnityEngine.Events.UnityEvent onPointerUp;

  private bool isDown;
  private bool isDragging;
  private bool dragBegun;
  private ScrollRect _scrollRect;
  private bool _isPointerDowned;
  /// <summary>
  /// _isPointerDowned pairs each shrink with exactly one restore, so repeated presses never
  /// compound the scale.
  /// </summary>
  private RectTransform _rectTransform;
  private Selectable _selectable;
  private float _initialScaleX = 1.0f;

  void Awake() {
    _rectTransform = gameObject.GetComponent<RectTransform>();
    _initialScaleX = _rectTransform.localScale.x;
    _selectable = gameObject.GetComponent<Selectable>();
  }

  void Start() {
    _scrollRect = GameObject.Find("ScrollView0").GetComponent<ScrollRect>();
  }

  void OnDestroy() {
    // Stops tweens on this transform without completing them, so none keeps running on a destroyed
    // object.
    _rectTransform.DOKill(false);
  }

  public void OnBeginDrag(PointerEventData data) {
    _scrollRect.OnBeginDrag(data);
    isDragging = true;
    dragBegun = true;
  }

  public void OnDrag(PointerEventData data) {
    _scrollRect.OnDrag(data);
    isDragging = true;
  }

  public void OnEndDrag(PointerEventData data) {
    _scrollRect.OnEndDrag(data);
    isDragging = false;
    // StopCoroutine with a string only stops coroutines started by the same name, which is why
    // OnPointerDown starts it by name too.
    StopCoroutine("DJNLBBKPFIH");
  }

  public void OnPointerDown(PointerEventData data) {
    onPointerDown.Invoke();
    StartCoroutine("DJNLBBKPFIH");
  }

  private IEnumerator DJNLBBKPFIH() {
    // This 0.05 s wait lets OnBeginDrag set isDragging first, so a scroll gesture does not press
    // the item.
    yield return new WaitForSeconds(0.05f);

    if (!isDragging) {

      thumbnailItem.FlashOnPointerDown(flashTimeOnPress);
      isDown = true;

      if (null != _selectable && !_selectable.interactable)
        yield return null;

      if (!_isPointerDowned) {
        // DOKill(true) completes any running tween, so localScale reaches its end value before the
        // new tween starts.
        _rectTransform.DOKill(true);
        _rectTransform.DOScale(scaleCoefficient * _initialScaleX, 0.1f);
      }

      _isPointerDowned = true;
    }
  }

  public void OnPointerUp(PointerEventData data) {
    StopCoroutine("DJNLBBKPFIH");
    onPointerUp.Invoke();

    if (FocusItem.isFocusOpened) return;

    // This branch handles a press that fired before a drag began: it restores the scale and clears
    // isDown, so the next block skips opening the panel.
    if (dragBegun && isDown) {
      thumbnailItem.FlashOnPointerUp(flashTimeOnPress);
      isDown = false;
      if (_isPointerDowned) {
        _rectTransform.DOKill(true);
        // Restoring divides the current scale, e.g. 0.97 / 0.97 = 1.0 when the initial scale was
        // 1.
        _rectTransform.DOScale(_rectTransform.localScale.x / scaleCoefficient, 0.1f);
      }
      _isPointerDowned = false;
    }

    if (isDown) {
      thumbnailItem.FlashOnPointerUp(flashTimeOnPress);
      thumbnailItem.OpenFocusPanelOnPointerUp();
      FocusItem.isFocusOpened = true;
      isDown = false;

      if (_isPointerDowned) {
        _rectTransform.DOKill(true);
        _rectTransform.DOScale(_rectTransform.localScale.x / scaleCoefficient, 0.1f);
      }
      _isPointerDowned = false;
    }
  }

  public void OnPointerClick(PointerEventData data) {
    // When OnPointerUp has already opened the panel, this check stops the click from repeating it.
    if (FocusItem.isFocusOpened) return;

    if (!isDragging) {
      thumbnailItem.FlashOnPointerDown(flashTimeOnPress);
      if (null != _selectable && !_selectable.interactable)
        return;

      if (!_isPointerDowned) {
        _rectTransform.DOKill(true);
        _rectTransform.DOScale(scaleCoefficient * _initialScaleX, 0.1f);
      }
      _isPointerDowned = true;

      thumbnailItem.FlashOnPointerUp(flashTimeOnPress);
      thumbnailItem.OpenFocusPanelOnPointerUp();
      FocusItem.isFocusOpened = true;

      if (_isPointerDowned) {
        _rectTransform.DOKill(true);
        _rectTransform.DOScale(_rectTransform.localScale.x / scaleCoefficient, 0.1f);
      }
      _isPointerDowned = false;
    }
  }
}
