// Stand-in of Unity's UI: ScrollRect, its positions and velocity as plain state; onValueChanged fires in LateUpdate when the position moved, as in Unity.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        private float normalizedX;
        private float normalizedY;
        private float sentX;
        private float sentY;
        private ScrollRectEvent changed;

        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public float scrollSensitivity { get; set; } = 1f;
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged => Own(ref changed);

        /// <summary>
        /// Here the position is only a stored number, while Unity moves the content from it.
        /// </summary>
        public float horizontalNormalizedPosition
        {
            get { return normalizedX; }
            set { normalizedX = Clamp01(value); }
        }

        public float verticalNormalizedPosition
        {
            get { return normalizedY; }
            set { normalizedY = Clamp01(value); }
        }

        /// <summary>
        /// The drag handlers do nothing here, unlike Unity, where a drag moves the content and sets
        /// velocity, so movement type and sensitivity have no effect.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }

        private static float Clamp01(float v) { return v < 0f ? 0f : v > 1f ? 1f : v; }

        private void LateUpdate()
        {
            if (normalizedX == sentX && normalizedY == sentY) return;
            sentX = normalizedX;
            sentY = normalizedY;
            onValueChanged.Invoke(new Vector2(normalizedX, normalizedY));
        }
    }
}
