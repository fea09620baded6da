// Stand-in for the Unity engine's UnityEngine.Object: names, the bool test of a live object, destroy, clone and find.
// A clone is a new instance that takes only what Unity serializes: public and [SerializeField] fields of numbers,
// strings, enums, Unity objects, [Serializable] types, and arrays and lists of these, copied rather than shared.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// Only this bool test sees destruction: the stub defines no ==, so a destroyed object
        /// still compares unequal to null, unlike Unity.
        /// </summary>
        public static implicit operator bool(Object obj)
        {
            return obj is not null && !obj.destroyed;
        }

        public static void Destroy(Object obj)
        {
            // Destroys at once in this stub; Unity's Destroy waits until the end of the current
            // frame.
            DestroyImmediate(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj is null) return;
            obj.destroyed = true;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.Children.ToArray()) DestroyImmediate(child.gameObject);
                go.transform.SetParent(null);
                GameObject.All.Remove(go);
            }
            else if (obj is Component component && component.gameObject != null)
            {
                component.gameObject.RemoveComponent(component);
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is GameObject go) return go.Instantiate() as T;
            // A Component passed here is copied alone, with no GameObject; Unity clones its whole
            // GameObject and returns the matching component.
            var copy = (T)Activator.CreateInstance(original.GetType(), true);
            // The name is kept as is, whereas Unity appends (Clone).
            copy.name = original.name;
            CopySerializedFields(original, copy, typeof(Object), new Dictionary<Object, Object>());
            return copy;
        }

        internal static void CopySerializedFields(object original, object copy, Type baseType, IDictionary<Object, Object> clones)
        {
            for (var type = original.GetType(); type != baseType; type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || !(field.IsPublic || field.IsDefined(typeof(SerializeField))) || !IsSerializable(field.FieldType)) continue;
                    field.SetValue(copy, CopyValue(field.GetValue(original), clones));
                }
            }
        }

        private static bool IsSerializable(Type type)
        {
            if (type.IsArray) return IsSerializable(type.GetElementType());
            if (type.IsGenericType) return type.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(type.GetGenericArguments()[0]);
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type) || type.IsDefined(typeof(SerializableAttribute), false);
        }

        private static object CopyValue(object value, IDictionary<Object, Object> clones)
        {
            switch (value)
            {
                case null:
                case string _:
                    return value;
                case Object reference:
                    return clones.TryGetValue(reference, out var clone) ? clone : reference;
                case Array array:
                    var arrayCopy = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++) arrayCopy.SetValue(CopyValue(array.GetValue(i), clones), i);
                    return arrayCopy;
                case IList list:
                    var listCopy = (IList)Activator.CreateInstance(list.GetType());
                    foreach (var item in list) listCopy.Add(CopyValue(item, clones));
                    return listCopy;
            }
            var valueType = value.GetType();
            if (valueType.IsPrimitive || valueType.IsEnum) return value;
            var copy = Activator.CreateInstance(valueType, true);
            CopySerializedFields(value, copy, typeof(object), clones);
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return GameObject.All.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<T>()).FirstOrDefault();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T { name = typeof(T).Name };
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}
