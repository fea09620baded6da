/*
 * Handles the load-dump, parking, retarder and service brakes of a diesel-electric hauler, writing
 * pedal values into the vehicle's input data and switch states into the controller. Update is
 * meant to be called every frame. It blocks the gearbox while either brake switch is on, and it
 * keeps brakes that were applied while moving above 0.1 held off until both are released. Ignition
 * stays blocked unless the parking brake is applied and not held off. SetVehiclePhysics and
 * SetVehicle must both run before use.
 */
using UnityEngine;
using VehiclePhysics;
using VehiclePhysics.Specialized;

namespace VehicleDynamics {
public class RigidFrameHaulerBrakes : IRigidFrameHaulerBrakes, IVehiclePhysicsReliant, IVehicleReliant
{
    public bool LoadDumpBrake { get; private set; }
    public bool ParkingBrake { get; private set; }
    public bool BlockedBrakes { get; private set; }
    public float ServiceBrake { get; private set; }
    public float RetarderPedal { get; private set; }

    private VPDieselElectricController VPvehicle;
    private IGearbox gearbox;
    private IIgnitionControllerWithBlocker ignitionController;

    private bool isGearboxBlocked;
    /// <summary>
    /// True from a brake being switched on until the next Update, which clears it after checking
    /// the speed.
    /// </summary>
    private bool anyParkingBrakeJustPressed;

    private float initialFrontBrakesTorque;
    private float initialRearBrakesTorque;
    private float initialMaxServiceToRetarderInput;

    public void SetLoadDumpBrake(bool value){
        if (LoadDumpBrake != value) {
            LoadDumpBrake = value;
            anyParkingBrakeJustPressed = value;
        }
    }

    public void SetParkingBrake(bool value){
        if (ParkingBrake != value) {
            ParkingBrake = value;
            anyParkingBrakeJustPressed = value;
            // The handbrake channel gets full scale 10000 when applied and 0 when released.
            VPvehicle.data.Set(Channel.Input, InputData.Handbrake, ParkingBrake ? 10000 : 0);
        }
    }

    public void SetRetarderBrake(float value){
        RetarderPedal = value;
        VPvehicle.data.Set(Channel.Input, InputData.Brake, Utils.Float2ODBII(RetarderPedal, 10000));
    }

    public void SetServiceBrake(float value){
        // The service brake goes to input channel 4, which SetVehicle registers as the brake bus.
        // While auto brake holds, full brake 10000 is written and ServiceBrake keeps its old
        // value.
        if (AutoBrakeEnable() == false) {
            ServiceBrake = value;
            VPvehicle.data.Set(Channel.Input, 4, Utils.Float2ODBII(ServiceBrake, 10000));
        }
        else VPvehicle.data.Set(Channel.Input, 4, 10000);
    }

    public void Update(){
        ResolveGearBoxBlocking();
        ResolveParkingBrakesBlocking();
    }

    #region implementation of IVehicleReliant

    public void SetVehicle(Vehicle vehicle){
        gearbox = vehicle.GetInteriorComponent<IGearbox>();
        vehicle.GetInteriorComponent<IVehicleInput>().SetBrakeBusChannel(4);
        ignitionController = vehicle.GetInteriorComponent<IIgnitionControllerWithBlocker>();
        // The ignition starts blocked unless the parking brake is already applied.
        ignitionController.SetBlocked(this, !ParkingBrake);
    }

    #endregion

    #region implementation of IVehiclePhysicsReliant

    public void SetVehiclePhysics (VehicleBase vehiclebase) {
        VPvehicle = (VPDieselElectricController)vehiclebase;
        initialFrontBrakesTorque = VPvehicle.frontServiceBrakeTorque;
        initialRearBrakesTorque = VPvehicle.rearServiceBrakeTorque;
        initialMaxServiceToRetarderInput = VPvehicle.maxServiceToRetarderInput;
    }

    #endregion

    #region Brakes logic

    private void ResolveGearBoxBlocking() {
        // This reads the switches that ResolveParkingBrakesBlocking writes afterwards, so the
        // gearbox follows the switch state of the previous Update.
        bool gearboxShouldBeBlocked = VPvehicle.loadDumpBrakeSwitch || VPvehicle.parkingBrakeSwitch;
        if (gearboxShouldBeBlocked)  {
            if (!isGearboxBlocked) {
                isGearboxBlocked = true;
                gearbox.SetBlocked(isGearboxBlocked);
            }
        }
        else {
            if (isGearboxBlocked) {
                isGearboxBlocked = false;
                gearbox.SetBlocked(isGearboxBlocked);
            }
        }
    }

    private void ResolveParkingBrakesBlocking(){
        // If the parking brake is set at speed 5, BlockedBrakes becomes true and the switch stays
        // off. Stopping does not clear this: both brakes must be released first.
        if (anyParkingBrakeJustPressed && VPvehicle.speed > 0.1f)
        {
            BlockedBrakes = true;
        }
        else if (ParkingBrake == false && LoadDumpBrake == false && BlockedBrakes == true)
        {
            BlockedBrakes = false;
        }

        VPvehicle.parkingBrakeSwitch = ParkingBrake && !BlockedBrakes;
        VPvehicle.loadDumpBrakeSwitch = LoadDumpBrake && !BlockedBrakes;

        // The ignition is unblocked only when the parking brake is on and not held off.
        ignitionController.SetBlocked(this, (BlockedBrakes || !ParkingBrake));
        anyParkingBrakeJustPressed = false;
    }

    private bool AutoBrakeEnable(){
        // Auto brake needs a speed under 0.5, a gear other than N, throttle at or below 10% and
        // auto speed mode off.
        return VPvehicle.speed < 0.5f && gearbox.GetAutomaticMode() != GearboxAutomaticGear.N &&
            VPvehicle.data.Get(Channel.Input, InputData.Throttle) / 10000f <= 0.1f &&
            VPvehicle.autoSpeedMode == VPDieselElectricController.AutoSpeedMode.Off;
    }

    #endregion
}
}
