// Stand-in for the scene and prefab data that the editor would hold: placeholder prefabs named after
// their path carrying the game's MonoBehaviour of that name, serialized fields filled with child
// objects named after the field, and Instantiate's deep copy with references pointed at the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Prefabs
    {
        public const int FillDepth = 4;
        static readonly Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();

        // Adds the prefab data the editor would hold (components and children the scripts find by
        // name) to a placeholder prefab, by its Resources path; the host hands in its table.
        public static Action<string, GameObject> PrefabBuilder;

        internal static void Clear() { cache.Clear(); }

        // The game's (or a library's) component class of that name, if there is one.
        public static Type ComponentType(string name)
        {
            Type found;
            if (typesByName.TryGetValue(name, out found)) return found;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t;
                try { t = a.GetType(name, false); } catch (Exception) { continue; }
                if (t != null && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) { found = t; break; }
            }
            typesByName[name] = found;
            return found;
        }

        // The placeholder prefab for a Resources path: named after its last segment, with the
        // MonoBehaviour of that name when the game has one, its serialized fields filled.
        public static GameObject Load(string path)
        {
            GameObject prefab;
            if (cache.TryGetValue(path, out prefab) && prefab) return prefab;
            string last = path.Substring(path.LastIndexOf('/') + 1);
            prefab = new GameObject(last, true);
            Type type = ComponentType(last);
            if (type != null) AddFilled(prefab, type);
            if (PrefabBuilder != null) PrefabBuilder(path, prefab);
            cache[path] = prefab;
            return prefab;
        }

        // Adds a component whose serialized fields stand for scene data: each public or
        // [SerializeField] field of type GameObject or a component type that is still null gets a
        // child object named after the field carrying that component, filled the same way.
        public static Component AddFilled(GameObject go, Type type) { return AddFilled(go, type, FillDepth); }

        static Component AddFilled(GameObject go, Type type, int depth)
        {
            Component c = go.GetComponent(type) ?? go.AddComponentQuiet(type);
            Fill(c, depth);
            return c;
        }

        static void Fill(Component c, int depth)
        {
            if (depth <= 0) return;
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f) || f.GetValue(c) != null) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(GameObject))
                    {
                        f.SetValue(c, Child(c.gameObject, f.Name).gameObject);
                    }
                    else if (ft == typeof(Transform))
                    {
                        f.SetValue(c, Child(c.gameObject, f.Name));
                    }
                    else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        GameObject child = Child(c.gameObject, f.Name).gameObject;
                        f.SetValue(c, AddFilled(child, ft, depth - 1));
                    }
                }
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(HideInInspector), false) || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static Transform Child(GameObject parent, string name)
        {
            Transform t = parent.transform.Find(name);
            if (t != null) return t;
            GameObject go = new GameObject(name, parent.isPrefab);
            go.transform.SetParent(parent.transform, false);
            return go.transform;
        }

        internal static void MarkTree(GameObject go, bool prefab)
        {
            go.isPrefab = prefab;
            foreach (Transform child in go.transform.Children()) MarkTree(child.gameObject, prefab);
        }

        // Instantiate: a deep copy of the hierarchy with its components, field values copied and
        // references inside the original pointed at the clone, then activated in the scene.
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = CopyTree(original, map);
            clone.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            clone.activeSelfValue = false;
            MarkTree(clone, false);
            if (parent != null) clone.transform.SetParent(parent, false);
            else Engine.AddRoot(clone);
            clone.SetActive(original.activeSelf);
            return clone;
        }

        static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name, true);
            copy.tag = original.tag;
            copy.layer = original.layer;
            copy.activeSelfValue = original.activeSelf;
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.localRotation = original.transform.localRotation;
            foreach (Component c in original.components)
                if (!(c is Transform) && !c.destroyed) map[c] = copy.AddComponentQuiet(c.GetType());
            foreach (Transform child in original.transform.Children())
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (t == typeof(Behaviour) || t == typeof(Object)) continue;
                    // The library stand-ins keep their widget state in fields of any kind; the
                    // game's own classes copy what Unity serializes.
                    if (f.IsInitOnly || (t.Assembly != typeof(Prefabs).Assembly && !IsSerialized(f) && !f.IsDefined(typeof(HideInInspector), false))) continue;
                    // Unity does not serialize dictionaries: a clone keeps the one its own
                    // initializer made rather than sharing the original's.
                    if (t.Assembly != typeof(Prefabs).Assembly && typeof(IDictionary).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
            if (from is Behaviour && to is Behaviour) ((Behaviour)to).enabled = ((Behaviour)from).enabled;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (!ReferenceEquals(o, null))
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            if (value is IList && value.GetType().IsGenericType)
            {
                IList list = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value) list.Add(Remap(item, map));
                return list;
            }
            if (value is Array && typeof(Object).IsAssignableFrom(value.GetType().GetElementType()))
            {
                Array src = (Array)value;
                Array arr = Array.CreateInstance(value.GetType().GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) arr.SetValue(Remap(src.GetValue(i), map), i);
                return arr;
            }
            return value;
        }
    }
}
