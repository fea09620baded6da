// Stand-in for the Unity engine's UnityEvent<T>: listeners called in the order they were added.
using System;

namespace UnityEngine.Events
{
    public class UnityEvent<T>
    {
        private Action<T> listeners;

        public void AddListener(Action<T> call) => listeners += call;
        public void Invoke(T value) => listeners?.Invoke(value);
    }
}
