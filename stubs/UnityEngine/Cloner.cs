// Instantiate's copy, as Unity does it: the object tree, the components' serialized fields, and references inside the tree pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation.Value;
            }
            foreach (var pair in map)
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, pair.Value, c.GetType(), typeof(Component), map, 0);
                }
            }
            EngineHost.Activate(copy.Subtree().SelectMany(g => g.m_components).ToList());
            return map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? typeof(RectTransform) : typeof(Transform));
            go.layer = source.layer;
            go.tag = source.tag;
            go.SetActive(source.activeSelf);
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            if (source.transform is RectTransform srt)
            {
                var rt = (RectTransform)go.transform;
                rt.sizeDelta = srt.sizeDelta;
                rt.pivot = srt.pivot;
                rt.anchorMin = srt.anchorMin;
                rt.anchorMax = srt.anchorMax;
            }
            foreach (var c in source.m_components.Skip(1))
            {
                if (c.m_destroyed)
                {
                    continue;
                }
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = go;
                if (c is Behaviour b)
                {
                    ((Behaviour)nc).SetEnabledSilently(b.enabled);
                }
                go.m_components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in source.transform)
            {
                CopyTree(child.gameObject, map).transform.SetParent(go.transform, false);
            }
            return go;
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
        }

        private static void CopyFields(object from, object to, Type type, Type stop, Dictionary<Object, Object> map, int depth)
        {
            for (var t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value;
                    if (IsSerialized(f) && Copy(f.GetValue(from), map, depth, out value))
                    {
                        f.SetValue(to, value);
                    }
                }
            }
        }

        private static bool Copy(object value, Dictionary<Object, Object> map, int depth, out object copy)
        {
            copy = CopyValue(value, map, depth);
            return copy != NotSerialized;
        }

        private static readonly object NotSerialized = new object();

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            // A null stays null here, while Unity's serializer turns a null field of a
            // serializable class, array or List into a new instance or empty collection in the
            // copy.
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
            {
                return value;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out var mapped) ? mapped : o;
            }
            if (value is Array arr)
            {
                var copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; ++i)
                {
                    copy.SetValue(CopyValue(arr.GetValue(i), map, depth), i);
                }
                return copy;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                {
                    list.Add(CopyValue(item, map, depth));
                }
                return list;
            }
            // Any struct is copied whole here; Unity copies only built-in or [Serializable]
            // structs, and only their serialized fields.
            if (type.IsValueType)
            {
                return value;
            }
            // Goes by the value's runtime type, so a subclass instance keeps its type and fields,
            // and an interface or object field is copied too; Unity serializes by the declared
            // field type and skips interface fields.
            if (type.IsSerializable && depth < 10)
            {
                object copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, type, typeof(object), map, depth + 1);
                return copy;
            }
            return NotSerialized;
        }
    }
}
