// Stand-in for Vehicle Physics Pro's vehicle base and controllers: the data bus and the fields the project sets
// and reads. Nothing is simulated: the host sets what VPP's own physics would (engine state, speed, positions).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VehiclePhysics
{
    public static class Channel
    {
        public const int Input = 0;
        public const int Vehicle = 1;
    }

    public static class InputData
    {
        public const int Throttle = 1;
        public const int Brake = 2;
        public const int Handbrake = 3;
        public const int AutomaticGear = 6;
        public const int Key = 9;
    }

    public static class VehicleData
    {
        public const int EngineWorking = 0;
    }

    public class DataBus
    {
        private readonly Dictionary<(int, int), int> values = new Dictionary<(int, int), int>();

        public int Get(int channel, int id) => values.TryGetValue((channel, id), out var value) ? value : 0;
        public void Set(int channel, int id, int value) => values[(channel, id)] = value;
    }

    public class VehicleBase : MonoBehaviour
    {
        public DataBus data = new DataBus();
        public float speed;
        private readonly List<object> internalObjects = new List<object>();

        protected void AddInternalObject(object internalObject) => internalObjects.Add(internalObject);

        public object GetInternalObject(Type type) => internalObjects.Find(type.IsInstanceOfType);
    }

    [Serializable]
    public class Differential
    {
        public float gearRatio = 1f;
    }

    public class VPVehicleController : VehicleBase
    {
        public Differential differential = new Differential();
    }

    public class VPDieselElectricController : VehicleBase
    {
        public enum AutoSpeedMode
        {
            Off,
            On
        }

        public float frontServiceBrakeTorque;
        public float rearServiceBrakeTorque;
        public float maxServiceToRetarderInput;
        public bool parkingBrakeSwitch;
        public bool loadDumpBrakeSwitch;
        public AutoSpeedMode autoSpeedMode = AutoSpeedMode.Off;
        public bool forwardSpeedLimit;
        public float forwardSpeedLimitKph;
        public float reverseSpeedLimitKph;
    }

    public class EnergyProvider
    {
        public float maxEnergy = 1f;
        public float sensorDeliveredEnergy;
    }
}
