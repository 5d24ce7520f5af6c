// Stand-in of the Unity engine: Transform and RectTransform, with a real parent/child hierarchy.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get => parentTransform; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Inverse(parentTransform.rotation) * value;
        }

        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        /// <summary>
        /// Scale is applied here as one per-axis product over all ancestors, followed by the world
        /// rotation. For example, an unrotated (2, 1, 1) parent scale still stretches world x after
        /// a 90-degree child turn. Unity applies each ancestor's scale in its own rotated frame, so
        /// results agree only when scales are uniform or rotations line up.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 f = (worldPosition - position).normalized;
            if (f == Vector3.zero) return;
            Vector3 r = Cross(worldUp, f).normalized;
            if (r == Vector3.zero) return;
            Vector3 u = Cross(f, r);
            float trace = r.x + u.y + f.z;
            Quaternion q;
            if (trace > 0f) { float k = 0.5f / (float)System.Math.Sqrt(trace + 1f); q = new Quaternion((u.z - f.y) * k, (f.x - r.z) * k, (r.y - u.x) * k, 0.25f / k); }
            else if (r.x > u.y && r.x > f.z) { float k = 2f * (float)System.Math.Sqrt(1f + r.x - u.y - f.z); q = new Quaternion(0.25f * k, (u.x + r.y) / k, (f.x + r.z) / k, (u.z - f.y) / k); }
            else if (u.y > f.z) { float k = 2f * (float)System.Math.Sqrt(1f + u.y - r.x - f.z); q = new Quaternion((u.x + r.y) / k, 0.25f * k, (f.y + u.z) / k, (f.x - r.z) / k); }
            else { float k = 2f * (float)System.Math.Sqrt(1f + f.z - r.x - u.y); q = new Quaternion((f.x + r.z) / k, (f.y + u.z) / k, 0.25f * k, (r.y - u.x) / k); }
            rotation = q;
        }

        static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public void SetParent(Transform parent) => SetParent(parent, true);
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentTransform || newParent == this) return;
            for (Transform t = newParent; t != null; t = t.parentTransform) if (t == this) return;
            Vector3 world = position, scale = lossyScale;
            Quaternion worldRotation = rotation;
            Scene scene = gameObject.scene;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (newParent == null) gameObject.SetScene(scene);
            if (worldPositionStays)
            {
                position = world;
                rotation = worldRotation;
                Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3 { x = Div(scale.x, ps.x), y = Div(scale.y, ps.y), z = Div(scale.z, ps.z) };
            }
            gameObject.RefreshTree();
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                if (part == "") continue;
                if (part == "..") { current = current.parentTransform; if (current == null) return null; continue; }
                Transform next = null;
                foreach (Transform child in current.children) if (child.name == part && !child.destroyed) { next = child; break; }
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        /// <summary>
        /// A root transform always gives 0 here. In Unity a root's sibling index is its place among
        /// the scene's root objects.
        /// </summary>
        public int GetSiblingIndex() => parentTransform == null ? 0 : parentTransform.children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            // Root transforms are left as they are here. Unity reorders them among the scene's
            // root objects.
            if (parentTransform == null) return;
            List<Transform> list = parentTransform.children;
            list.Remove(this);
            list.Insert(System.Math.Clamp(index, 0, list.Count), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        internal virtual void CopyPlacement(Transform from)
        {
            localPosition = from.localPosition;
            localScale = from.localScale;
            localRotation = from.localRotation;
        }

        internal void TakeOver(Transform old)
        {
            CopyPlacement(old);
            parentTransform = old.parentTransform;
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(old)] = this;
            foreach (Transform child in old.children) { child.parentTransform = this; children.Add(child); }
            old.children.Clear();
            old.destroyed = true;
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        public Vector2 sizeDelta;
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        float ParentSize(int axis) => parentTransform is RectTransform p ? p.Size(axis) : 0f;
        float ParentMin(int axis) => parentTransform is RectTransform p ? -Get(p.pivot, axis) * p.Size(axis) : 0f;
        internal float Size(int axis) => ParentSize(axis) * (Get(anchorMax, axis) - Get(anchorMin, axis)) + Get(sizeDelta, axis);
        internal float Min(int axis) => -Get(pivot, axis) * Size(axis);
        float AnchorRef(int axis)
        {
            float min = Get(anchorMin, axis);
            return ParentMin(axis) + ParentSize(axis) * (min + (Get(anchorMax, axis) - min) * Get(pivot, axis));
        }
        static float Get(Vector2 v, int axis) => axis == 0 ? v.x : v.y;
        static Vector2 V(float x, float y) => new Vector2(x, y);
        public Rect rect => new Rect(Min(0), Min(1), Size(0), Size(1));

        public Vector2 anchoredPosition
        {
            get => V(localPosition.x - AnchorRef(0), localPosition.y - AnchorRef(1));
            set { localPosition.x = value.x + AnchorRef(0); localPosition.y = value.y + AnchorRef(1); }
        }

        public Vector2 offsetMin
        {
            get { Vector2 a = anchoredPosition; return V(a.x - sizeDelta.x * pivot.x, a.y - sizeDelta.y * pivot.y); }
            set
            {
                Vector2 max = offsetMax;
                sizeDelta = V(max.x - value.x, max.y - value.y);
                anchoredPosition = V(value.x + sizeDelta.x * pivot.x, value.y + sizeDelta.y * pivot.y);
            }
        }

        public Vector2 offsetMax
        {
            get { Vector2 a = anchoredPosition; return V(a.x + sizeDelta.x * (1f - pivot.x), a.y + sizeDelta.y * (1f - pivot.y)); }
            set
            {
                Vector2 min = offsetMin;
                sizeDelta = V(value.x - min.x, value.y - min.y);
                anchoredPosition = V(min.x + sizeDelta.x * pivot.x, min.y + sizeDelta.y * pivot.y);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            float value = size - ParentSize(i) * (Get(anchorMax, i) - Get(anchorMin, i));
            if (i == 0) sizeDelta.x = value; else sizeDelta.y = value;
        }

        public void GetWorldCorners(Vector3[] corners)
        {
            float x0 = Min(0), y0 = Min(1), x1 = x0 + Size(0), y1 = y0 + Size(1);
            corners[0] = TransformPoint(new Vector3(x0, y0));
            corners[1] = TransformPoint(new Vector3(x0, y1));
            corners[2] = TransformPoint(new Vector3(x1, y1));
            corners[3] = TransformPoint(new Vector3(x1, y0));
        }

        internal override void CopyPlacement(Transform from)
        {
            base.CopyPlacement(from);
            if (from is RectTransform r) { sizeDelta = r.sizeDelta; anchorMin = r.anchorMin; anchorMax = r.anchorMax; pivot = r.pivot; }
        }
    }
}
