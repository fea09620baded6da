// Stand-in for the Unity engine's UnityEngine.Object: names, the bool test of a live object, destroy, clone and find.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object obj)
        {
            return obj is not null && !obj.destroyed;
        }

        public static void Destroy(Object obj)
        {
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
            var copy = (T)original.MemberwiseClone();
            copy.destroyed = false;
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
