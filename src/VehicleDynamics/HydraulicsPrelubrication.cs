/*
 * While the key is in Ignite and the engine is not running, this blocks the ignition for
 * timeToPrelubricate seconds of game time and then releases it. Moving the key away or a running
 * engine releases the block and resets the timer. Update does nothing until SetVehicle has
 * supplied the ignition controller and the engine.
 */
using UnityEngine;


namespace VehicleDynamics {
public class HydraulicsPrelubrication : MonoBehaviour, IHydraulicsPrelubrication, IVehicleReliant
{
    /// <summary>
    /// Prelubrication duration in seconds of scaled game time.
    /// </summary>
    public float timeToPrelubricate = 6;

    private IIgnitionControllerWithBlocker ignitionController;
    private IEngine engine;

    private bool _initialized;

    public bool IsPrelubricating { get; private set; } 
    private float prelubricationTime;
    public void SetVehicle(Vehicle vehicle)
    {
        ignitionController = vehicle.GetInteriorComponent<IIgnitionControllerWithBlocker>();
        engine = vehicle.GetInteriorComponent<IEngine>();
        _initialized = true;
    }

    private void Update() {
        if (_initialized)
        { 
            if (ignitionController.KeyStatus == IgnitionState.Ignite && !engine.IsWorking())
            {
                if (prelubricationTime < timeToPrelubricate)
                {
                    // If another blocker already holds the ignition, no block is taken and
                    // IsPrelubricating stays false, but the timer still advances.
                    if (!IsPrelubricating && !ignitionController.IsBlocked)
                    {
                        ignitionController.SetBlocked(this, true);
                        IsPrelubricating = true;
                    }
                    prelubricationTime += Time.deltaTime;
                }
                else if (IsPrelubricating)
                {
                    ignitionController.SetBlocked(this, false);
                    IsPrelubricating = false;
                }
            }
            else
            {
                if (IsPrelubricating)
                {
                    ignitionController.SetBlocked(this, false);
                    IsPrelubricating = false;
                }  
                // The reset makes every new ignite attempt wait the full duration again.
                prelubricationTime = 0;
            } 
        } 
    }
}
}
