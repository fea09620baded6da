/*
 * Applies a priority mode by rescaling the excavator's swing speed from the current boom or arm
 * lever. SetVehicle must run first, since it fetches the excavator the modes act on.
 */
using Vehicles;

namespace VehicleDynamics
{
    public class ExcavatorPriorityModes : IExcavatorPriorityModes
    {
        public enum Mode
        {
            N1,
            N2,
            N3
        }

        public Mode PriorityMode { get; private set; }

        private IExcavator excavator;
        
        /// <summary>
        /// N1 passes |boom| to MathUtils.Scale with ranges 0..1 and 1..0.8, N3 passes |arm| with
        /// 0..1 and 1..1.2, and N2 sets the rate back to 1.
        /// </summary>
        public void SetPriorityMode(Mode mode, float swing, float boom, float arm)
        {
            PriorityMode = mode;
            switch (mode)
            {
                case Mode.N1:
                    excavator.SetSwingSpeedRate(MathUtils.Scale(UnityEngine.Mathf.Abs(boom), 0f, 1f, 1f, 0.8f));
                    break;
                case Mode.N2:
                    excavator.SetSwingSpeedRate(1f);
                    break;
                case Mode.N3:
                    excavator.SetSwingSpeedRate(MathUtils.Scale(UnityEngine.Mathf.Abs(arm), 0f, 1f, 1f, 1.2f));
                    break;
                default:
                    break;
            }
        }

        public void SetVehicle(Vehicle vehicle)
        {
            excavator = vehicle.GetInteriorComponent<IExcavator>();
        }
    }
}
