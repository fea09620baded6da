// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour (with Invoke by name after a delay).
using System;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);

        internal virtual Component CloneFor(GameObject owner)
        {
            var copy = (Component)Activator.CreateInstance(GetType(), true);
            copy.gameObject = owner;
            copy.name = owner.name;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;

        internal override Component CloneFor(GameObject owner)
        {
            var copy = (Behaviour)base.CloneFor(owner);
            copy.enabled = enabled;
            return copy;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void Invoke(string methodName, float time)
        {
            var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // A missing method throws here, unlike Unity, which logs an error and goes on.
            if (method == null) throw new MissingMethodException(GetType().Name, methodName);
            PlayerLoop.Schedule(this, method, Time.time + time);
        }

        internal void CallMessage(string methodName)
        {
            for (var type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method == null) continue;
                method.Invoke(this, null);
                return;
            }
        }
    }
}
