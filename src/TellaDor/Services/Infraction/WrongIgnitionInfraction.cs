/*
 * Raises an infraction when the ignition key is turned to Ignite while the ignition controller
 * reports it blocked, passing that condition through a FilteredSignalEdge whose OnHigh fires the
 * event.
 */
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class WrongIgnitionInfraction : InfractionMonobehaviour
    {
        #region Fields

        private IIgnitionController ignitionController;

        private FilteredSignalEdge flankedWrongIgnition;

        #endregion

        #region cycle methods

        [Inject]
        private void Inject( IVehicleService vehicleService)
        {
            // Stays disabled until Init, so Update never runs before the edge filter exists; the
            // ignition controller is taken from the main vehicle at injection time.
            enabled = false;
            ignitionController = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IIgnitionController>();
        }

        #endregion

        #region Public Methods

        public override void Init()
        {
            flankedWrongIgnition = new FilteredSignalEdge(3,1);
            flankedWrongIgnition.OnHigh += FireInfractionEvent;
            _initialized = true;
            enabled = true;
        }

        public override bool IsInfringing()
        {
            // Reports the unfiltered condition, so it can be true before the filtered edge has
            // fired.
            return flankedWrongIgnition != null && flankedWrongIgnition.RawSignal;
        }

        public override void Dispose()
        {
            // The edge filter exists only after Init, hence the guard.
            if (_initialized)
            {
                flankedWrongIgnition.OnHigh -= FireInfractionEvent;
            }
            base.Dispose();
        }

        #endregion
        
        #region Unity methods
        private void Update()
        {
            bool blocked = ignitionController.IsBlocked;
            bool igniteKey = ignitionController.KeyStatus == IgnitionState.Ignite;

            flankedWrongIgnition.Update(igniteKey && blocked);
        }
        #endregion Unity methods
    }
}
