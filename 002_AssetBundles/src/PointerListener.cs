/*
 * Tracks one pointer drag through Unity's EventSystem handlers and stores two results for other
 * code to poll. While dragging, OnDrag recomputes a damped vertical pull value. When the drag
 * ends, OnEndDrag sorts the overall swipe into one of four directions. Both values stay until the
 * caller clears them with the Reset methods, though a new drag also zeroes the pull.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 画面上からのタッチ情報を取得するコンポーネント.
/// </summary>
public class PointerListener : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler {

	// ドラッグ方向.
	private SwipeDirection direction = SwipeDirection.none;

	/**
	 * ドラッグ中の垂直座標を取得.
	 * ただし、ドラッグを離した後は数値をリセット
	 */
	private float elasticVerticalDrag;

	/// <summary>引っ張りの値を補正する時の分母.</summary>
	private const float ELASTIC_SCREEN_HEIGHT = 256f;
	/// <summary>引っ張りの値を補正する時のnパワーのn</summary>
	private const float ELASTIC_POWER = 0.75f;
	/// <summary>引っ張りの値を弾く時の基本パワー</summary>
	private const float ELASTIC_FORCE = 0.35f;

	/// <summary>ドラッグ方向を取得.</summary>
	/// <returns>ドラッグ方向</returns>
	public SwipeDirection GetDragDirection() {
		return this.direction;
	}

	/// <summary>ドラッグ方向を取得.</summary>
	/// <param name="dragPos">ドラッグ位置.</param>
	/// <returns>ドラッグ方向</returns>
	public SwipeDirection CalcDragDirection(Vector3 dragPos) {
		float absDX = Mathf.Abs(dragPos.x);
		float absDY = Mathf.Abs(dragPos.y);

		SwipeDirection ret;

		// Ties go vertical, so a diagonal (0.707, 0.707) gives up, and a zero vector gives down.
		if (absDX > absDY) {
			ret = (dragPos.x > 0f) ? SwipeDirection.right : SwipeDirection.left;
		}
		else {
			ret = (dragPos.y > 0f) ? SwipeDirection.up : SwipeDirection.down;
		}

		return ret;
	}

	public void ResetDragDirection() {
		this.direction = SwipeDirection.none;
	}

	/// <summary>
	/// ドラッグ中の垂直座標を取得.
	/// ただし、ドラッグを離した後は数値をリセット.
	/// </summary>
	/// <returns>ドラッグ中の垂直座標</returns>
	public float GetElasticVerticalDrag() {
		return this.elasticVerticalDrag;
	}

	/// <summary>
	/// ドラッグ値のリセット.
	/// </summary>
	public void ResetElasticVerticalDrag() {
		this.elasticVerticalDrag = 0f;
	}

	void Start() {
	}

	//**********
	//指が画面に触れたときに呼ばれる
	//**********
	public void OnPointerDown(PointerEventData data) {
	}

	//**********
	//指が画面から離れたときに呼ばれる
	//**********
	public void OnPointerUp(PointerEventData data) {
	}

	//**********
	//ドラッグ開始
	//**********
	public void OnBeginDrag(PointerEventData data) {
		// Clears the previous drag's pull so it isn't reported before the first OnDrag.
		this.elasticVerticalDrag = 0f;
	}

	//**********
	//ドラッグ中
	//**********
	public void OnDrag(PointerEventData data) {
		// Dragging down makes this positive: a drag 128 units down gives 128/256 = 0.5, which
		// becomes 0.5^0.75 × 0.35 ≈ 0.21.
		this.elasticVerticalDrag = (data.pressPosition.y - data.position.y) / ELASTIC_SCREEN_HEIGHT;
		// Clamping caps the final magnitude at ELASTIC_FORCE (0.35).
		this.elasticVerticalDrag = Mathf.Clamp(this.elasticVerticalDrag, -1f, 1f);

		// 方向転換.
		bool isMinus = false;
		// The sign is set aside because Mathf.Pow of a negative base with a fractional exponent
		// returns NaN.
		if (this.elasticVerticalDrag < 0f) {
			isMinus = true;
		}
		// 絶対値化.
		this.elasticVerticalDrag = Mathf.Abs(this.elasticVerticalDrag);

		// 累乗.
		this.elasticVerticalDrag = Mathf.Pow(this.elasticVerticalDrag, ELASTIC_POWER) * ELASTIC_FORCE;
		// 方向戻す.
		if (isMinus) {
			this.elasticVerticalDrag *= -1;
		}
	}

	//**********
	//ドラッグ終了
	//**********
	public void OnEndDrag(PointerEventData data) {
		// ドラッグ方向を保存する.
		Vector3 dragPos = (data.position - data.pressPosition).normalized;
		// A zero-length drag normalizes to zero and is classified as down.
		this.direction = this.CalcDragDirection(dragPos);
	}
}
