// Stand-in for Unity's Instantiate: copies a hierarchy and what Unity would serialize in it
// (public and [SerializeField] fields; lists, arrays and [Serializable] classes copied, references
// into the copied hierarchy pointing at the copies). Other fields stay as a new instance has them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            EngineLoop.BeginDefer();
            try
            {
                GameObject copy = CopyHierarchy(source, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component from && !(from is Transform))
                        CopyFields(from, pair.Value, map, 0);
                }
                copy.name = source.name + "(Clone)";
                copy.transform.SetParent(parent, false);
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            }
            finally
            {
                EngineLoop.EndDefer();
            }
            return map[original];
        }

        private static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.tag = source.tag;
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.rotation = source.transform.rotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                    continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = copy;
                copy.components.Add(cc);
                EngineLoop.ComponentAdded(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
                CopyHierarchy(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f))
                        continue;
                    object value = f.GetValue(from);
                    if (TryCopy(value, map, depth, out object copied))
                        f.SetValue(to, copied);
                }
            }
        }

        private static bool Serialized(FieldInfo f)
        {
            return (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
                && !typeof(Delegate).IsAssignableFrom(f.FieldType);
        }

        private static bool TryCopy(object value, Dictionary<Object, Object> map, int depth, out object copied)
        {
            copied = value;
            // A null stays null, even in a field whose type is a [Serializable] class, whereas
            // Unity's serializer gives such a field a new instance.
            if (value == null || value is string || value.GetType().IsValueType)
                return true;
            if (value is Object obj)
            {
                copied = map.TryGetValue(obj, out Object mapped) ? mapped : obj;
                return true;
            }
            if (depth > 10)
                return false;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    if (TryCopy(array.GetValue(i), map, depth + 1, out object element))
                        copy.SetValue(element, i);
                }
                copied = copy;
                return true;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    TryCopy(item, map, depth + 1, out object element);
                    list.Add(element);
                }
                copied = list;
                return true;
            }
            if (value is UnityEventBase unityEvent)
            {
                copied = unityEvent.CopyFor(map);
                return true;
            }
            // The copy takes the value's runtime type, so a subclass instance held in a base-typed
            // field stays a subclass. Unity's serializer, without SerializeReference, rebuilds it
            // as the field's declared type.
            if (type.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map, depth + 1);
                copied = copy;
                return true;
            }
            return false;
        }
    }
}
