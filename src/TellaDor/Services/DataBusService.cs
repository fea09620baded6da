/*
 * An in-memory bus of values keyed by DataBusKey, with per-key change callbacks. Each key's value
 * lives in one DataBusObject that is created on the first write and reused afterwards. Subscribers
 * are called synchronously on every Write, even when the value has not changed.
 */
using System;
using System.Collections.Generic;

namespace TellaDor.Services
{
    public class DataBusService : IDataBusService
    {
        private readonly Dictionary<DataBusKey, DataBusObject> _values = new Dictionary<DataBusKey, DataBusObject>();
        private readonly Dictionary<DataBusKey, Action<DataBusObject>> _subscribers = new Dictionary<DataBusKey, Action<DataBusObject>>();

        public void Write(DataBusKey key, object value)
        {
            // The same DataBusObject instance is kept for a key, so a callback that holds it will
            // see later writes.
            if (!_values.TryGetValue(key, out var entry)) _values[key] = entry = new DataBusObject();
            entry.Value = value;
            if (_subscribers.TryGetValue(key, out var callback)) callback?.Invoke(entry);
        }

        public bool TryRead(DataBusKey key, out DataBusObject result)
        {
            return _values.TryGetValue(key, out result);
        }

        public T Read<T>(DataBusKey key)
        {
            // An unwritten key returns default(T). The stored value is unboxed, so the type must
            // match exactly: a value written as 0f and read as int throws InvalidCastException.
            return _values.TryGetValue(key, out var entry) ? (T)entry.Value : default;
        }

        public void SubscribeOnChangeValue(DataBusKey key, Action<DataBusObject> callback)
        {
            _subscribers.TryGetValue(key, out var callbacks);
            // Callbacks are chained into one multicast delegate. A key with no earlier callbacks
            // starts from null.
            _subscribers[key] = callbacks + callback;
        }

        public void UnsubscribeOnChangeValue(DataBusKey key, Action<DataBusObject> callback)
        {
            // Delegate subtraction removes the last matching callback. When none remain, the key
            // keeps a null entry, which Write's null check handles.
            if (_subscribers.TryGetValue(key, out var callbacks)) _subscribers[key] = callbacks - callback;
        }
    }
}
