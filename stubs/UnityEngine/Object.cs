// Stand-in of the Unity engine: UnityEngine.Object, the base of every engine object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int id = ++nextId;
        string objectName = "";
        internal bool destroyed;
        internal bool destroyQueued;

        public string name
        {
            get => this is Component c && c.gameObject is not null ? c.gameObject.name : objectName;
            set { if (this is Component c && c.gameObject is not null) c.gameObject.name = value; else objectName = value ?? ""; }
        }

        public override int GetHashCode() => id;
        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static void Destroy(Object obj) { if (!IsNull(obj)) Engine.QueueDestroy(obj); }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) obj.DestroyNow(); }

        internal virtual void DestroyNow() => destroyed = true;

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go)) return;
            if (go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            go.SetScene(SceneManagement.SceneManager.DontDestroyScene);
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent);

        static Object Clone(Object original, Transform parent)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject || original is Component)
            {
                GameObject source = original as GameObject ?? ((Component)original).gameObject;
                GameObject copy = GameObject.CloneTree(source, parent);
                if (original is GameObject) return copy;
                int index = source.components.IndexOf((Component)original);
                return copy.components[index];
            }
            // Any other object is copied shallowly here, so its list, array and class fields are
            // shared with the original. Unity's Instantiate of such an object, a ScriptableObject
            // for one, gives the copy its own copies of its serialized lists, arrays and
            // serializable classes.
            Object clone = (Object)original.MemberwiseClone();
            clone.GiveNewId();
            clone.name = original.name + "(Clone)";
            return clone;
        }

        internal void GiveNewId() { id = ++nextId; destroyed = false; destroyQueued = false; }

        // As Instantiate does: serialized fields (public or [SerializeField]) are copied, lists, arrays and
        // [Serializable] classes deeply, references to the original's own objects point at the clone's.
        // The stand-in's own components keep all their fields; delegates (runtime listeners) are not copied.
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((depth == 0 && t.Assembly == typeof(Object).Assembly) || Serialized(f))
                        f.SetValue(to, CopyValue(f.GetValue(from), map, depth + 1));
            if (from is Behaviour b) ((Behaviour)to).isEnabled = b.isEnabled;
        }

        internal static bool Serialized(FieldInfo f) =>
            (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && SerializedType(f.FieldType);

        static bool SerializedType(Type t)
        {
            if (t.IsArray) return SerializedType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializedType(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return (t.IsValueType && t.Namespace == "UnityEngine") || (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Delegate) return null;
            if (value == null || value is string || value.GetType().IsValueType || depth > 8) return value;
            Type t = value.GetType();
            if (value is Array array && array.Rank == 1)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return value;
            object clone = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(value, clone, map, depth);
            return clone;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => Find(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Find(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = Find(type).ToList();
            Array array = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) array.SetValue(found[i], i);
            return (Object[])array;
        }

        static IEnumerable<Object> Find(Type type)
        {
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) yield return go;
                foreach (Component c in go.components.ToArray())
                    if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
            }
        }
    }
}
