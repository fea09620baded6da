/*
 * The keys of the shared data bus, the box that holds a key's value, and the read, write and
 * subscribe operations.
 */
using System;

namespace TellaDor.Services
{
    public enum DataBusKey
    {
        Gear,
        EngineRunning,
        IsAutomatic,
        ClutchPedal
    }

    public class DataBusObject
    {
        /// <summary>
        /// The value is stored as an object, so value types are boxed.
        /// </summary>
        public object Value { get; set; }
    }

    public interface IDataBusService
    {
        void Write(DataBusKey key, object value);
        bool TryRead(DataBusKey key, out DataBusObject result);
        T Read<T>(DataBusKey key);
        void SubscribeOnChangeValue(DataBusKey key, Action<DataBusObject> callback);
        void UnsubscribeOnChangeValue(DataBusKey key, Action<DataBusObject> callback);
    }
}
