// Stand-in for the Unity engine's GameObject: a named holder of components, in a hierarchy through its Transform.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal static readonly List<GameObject> All = new List<GameObject>();

        private readonly List<Component> components = new List<Component>();

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            All.Add(this);
        }

        public void SetActive(bool value)
        {
            // Only records the flag; Unity also runs OnEnable or OnDisable on the object's
            // behaviours.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake or OnEnable runs here; Unity calls them at once when the object is active.
            var component = new T();
            Attach(component);
            return component;
        }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            Attach(component);
            return component;
        }

        private void Attach(Component component)
        {
            component.gameObject = this;
            component.name = name;
            components.Add(component);
        }

        internal void RemoveComponent(Component component)
        {
            components.Remove(component);
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        private void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeSelf) return;
            found.AddRange(components.OfType<T>());
            foreach (var child in transform.Children) child.gameObject.Collect(found, includeInactive);
        }

        public void SendMessage(string methodName, object value)
        {
            // A message no component receives passes silently here; Unity by default logs an error
            // when there is no receiver.
            foreach (var component in components.ToArray())
            {
                var method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                method?.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
            }
        }

        internal void RemoveFromScene()
        {
            All.Remove(this);
            foreach (var child in transform.Children) child.gameObject.RemoveFromScene();
        }

        internal GameObject Instantiate()
        {
            var clones = new Dictionary<Object, Object>();
            var copy = Clone(null, clones);
            foreach (var pair in clones.Where(pair => pair.Key is Component && !(pair.Key is Transform)))
            {
                CopySerializedFields(pair.Key, pair.Value, typeof(Component), clones);
            }
            return copy;
        }

        private GameObject Clone(Transform parent, Dictionary<Object, Object> clones)
        {
            var copy = new GameObject(name);
            copy.activeSelf = activeSelf;
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            clones[this] = copy;
            clones[transform] = copy.transform;
            foreach (var component in components.Where(c => !(c is Transform)))
            {
                var clone = component.CloneFor(copy);
                copy.components.Add(clone);
                clones[component] = clone;
            }
            foreach (var child in transform.Children.ToArray()) child.gameObject.Clone(copy.transform, clones);
            return copy;
        }
    }
}
