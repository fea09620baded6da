/*
 * Base for lift-and-tilt attachments. It forwards inputs to a WheelLoaderControl, forcing them to
 * zero while the engine is not working, and reads positions back from the same control.
 */
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
    public abstract class WheelLoaderWrapperBase : IWheelLoaderWrapper
    {
        public float LiftInput { get; private set; }
        public float TiltInput { get; private set; }
        private WheelLoaderControl wheelLoaderControl;
        private IEngine engine;

        protected WheelLoaderWrapperBase(WheelLoaderControl wheelLoaderControl, IEngine engine)
        {
            this.wheelLoaderControl = wheelLoaderControl;
            this.engine = engine;
        }

        public void SetLiftInput(float input)
        {
            // The gated value is stored, so LiftInput reports 0 rather than the request when the
            // engine is off; input 0.8 with a stopped engine gives 0.
            LiftInput = engine.IsWorking() ? input : 0;
            wheelLoaderControl.liftInput = LiftInput;
        }

        public void SetTiltInput(float input)
        {
            TiltInput = engine.IsWorking() ? input : 0;
            wheelLoaderControl.tiltInput = TiltInput;
        }

        public float LiftPosition => wheelLoaderControl.liftPosition;
        public float TiltPosition => wheelLoaderControl.tiltPosition;
    }
}
