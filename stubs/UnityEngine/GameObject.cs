// Stand-in of the Unity engine: GameObject.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Scene ownScene;
        internal bool active = true;
        public string tag = "Untagged";
        /// <summary>
        /// Any int is kept here; Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            ownScene = SceneManager.SceneForNewObjects;
            bool rect = components.Contains(typeof(RectTransform));
            Attach(rect ? new RectTransform() : new Transform());
            Engine.Register(this);
            foreach (Type t in components) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        GameObject(bool bare) { }

        public Transform transform => components.Count > 0 ? components[0] as Transform : null;
        public GameObject gameObject => this;
        public Scene scene => transform.parent != null ? transform.parent.gameObject.scene : ownScene;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Any string is compared here; Unity reports an error for a tag that is not defined.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;

        internal void SetScene(Scene scene) => ownScene = scene;

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            active = value;
            RefreshTree();
        }

        internal void RefreshTree()
        {
            foreach (Component c in components.ToArray()) if (!c.destroyed) c.Refresh();
            foreach (Transform child in transform.children.ToArray()) child.gameObject.RefreshTree();
        }

        void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform))
            {
                if (transform is RectTransform) return transform;
                RectTransform rt = new RectTransform();
                rt.gameObject = this;
                rt.TakeOver(transform);
                components[0] = rt;
                return rt;
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            if (c is MonoBehaviour mb) Engine.Register(mb);
            c.Refresh();
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);

        public T GetComponentInChildren<T>() => (T)(object)InChildren(typeof(T), false).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => InChildren(typeof(T), includeInactive).Cast<T>().ToArray();

        IEnumerable<Component> InChildren(Type type, bool includeInactive)
        {
            if (destroyed || (!includeInactive && !activeInHierarchy)) yield break;
            foreach (Component c in components.ToArray()) if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
            foreach (Transform child in transform.children.ToArray())
                foreach (Component c in child.gameObject.InChildren(type, includeInactive)) yield return c;
        }

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            string trimmed = name.TrimStart('/');
            int slash = trimmed.IndexOf('/');
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (slash < 0)
                {
                    if (go.name == trimmed && (!name.StartsWith("/") || go.transform.parent == null)) return go;
                    continue;
                }
                if (go.name != trimmed.Substring(0, slash) || (name.StartsWith("/") && go.transform.parent != null)) continue;
                Transform found = go.transform.Find(trimmed.Substring(slash + 1));
                if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
            }
            return null;
        }

        internal static GameObject CloneTree(GameObject source, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyShell(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component from && !(from is Transform)) Object.CopyFields(from, pair.Value, map);
            copy.ownScene = SceneManager.SceneForNewObjects;
            copy.transform.CopyPlacement(source.transform);
            if (parent != null) copy.transform.SetParent(parent, false);
            copy.RefreshTree();
            return copy;
        }

        static GameObject CopyShell(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(true) { tag = source.tag, layer = source.layer, active = source.active };
            copy.name = source.name;
            map[source] = copy;
            Transform t = source.transform is RectTransform ? new RectTransform() : new Transform();
            copy.Attach(t);
            map[source.transform] = t;
            Engine.Register(copy);
            foreach (Component c in source.components.Skip(1))
            {
                if (c.destroyed) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(cc);
                map[c] = cc;
                if (cc is MonoBehaviour mb) Engine.Register(mb);
            }
            foreach (Transform child in source.transform.children)
            {
                if (child.gameObject.destroyed) continue;
                GameObject cg = CopyShell(child.gameObject, map);
                cg.transform.parentTransform = t;
                t.children.Add(cg.transform);
            }
            return copy;
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            bool wasActive = activeInHierarchy;
            if (wasActive) { active = false; RefreshTree(); active = true; }
            DestroyTree();
            transform.parentTransform?.children.Remove(transform);
            transform.parentTransform = null;
        }

        void DestroyTree()
        {
            // As in Unity, a parent's OnDestroy still sees its children.
            foreach (Component c in components.ToArray()) c.DestroyComponent();
            foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyTree();
            destroyed = true;
            Engine.Unregister(this);
        }
    }
}
