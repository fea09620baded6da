/*
 * Adds a Vehicle component to a physics vehicle's game object and builds a list of interior
 * components, chosen by the controller type, the Unity components already attached and optional
 * excavator settings. Create wires them in a fixed order: once the list is built, every
 * IVehiclePhysicsReliant receives the VehicleBase, and only then does every IVehicleReliant
 * receive this Vehicle. Other code fetches parts by interface through GetInteriorComponent, and
 * Unity's per-frame Update drives hydraulic RPM feedback, hauler brakes and the speed limiter
 * whenever they were added.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VehiclePhysics;
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
    public class Vehicle : MonoBehaviour
    {
        public VehicleBase VehicleBase { get; private set; }

        private readonly List<object> interiorComponents = new List<object>();

        /// <summary>
        /// Vehicle is attached with AddComponent rather than constructed, so this factory sets
        /// VehicleBase before any component is built.
        /// </summary>
        public static Vehicle Create(VehicleBase vehicleBase, ExcavatorSettings excavatorSettings = null)
        {
            var vehicle = vehicleBase.gameObject.AddComponent<Vehicle>();
            vehicle.VehicleBase = vehicleBase;
            vehicle.CreateInteriorComponents(excavatorSettings);
            // Wiring starts only after the whole list exists, so each reliant component is handed
            // the physics vehicle first and this Vehicle second.
            foreach (var reliant in vehicle.interiorComponents.OfType<IVehiclePhysicsReliant>()) reliant.SetVehiclePhysics(vehicleBase);
            foreach (var reliant in vehicle.interiorComponents.OfType<IVehicleReliant>()) reliant.SetVehicle(vehicle);
            return vehicle;
        }

        public T GetInteriorComponent<T>()
        {
            // Returns the first component, in the order they were added, that implements T, or
            // default (null for interfaces and classes) when none does.
            return interiorComponents.OfType<T>().FirstOrDefault();
        }

        private void CreateInteriorComponents(ExcavatorSettings excavatorSettings)
        {
            Add(new Engine());
            Add(new IgnitionController());
            Add(new VehicleInput());
            Add(new Gearbox());

            // The hydraulic controller is tested first; if it derives from
            // VPTrackedVehicleController, testing the base first would pick Tracks for both.
            if (VehicleBase is VPHydraulicTrackedVehicleController) Add(new HydraulicTracks());
            else if (VehicleBase is VPTrackedVehicleController) Add(new Tracks());

            if (excavatorSettings != null)
            {
                IExcavator excavator = null;
                if (VehicleBase.GetComponent<ExcavatorLoaderControl>() != null)
                {
                    // With a loader control present, ExcavatorLoaderSettings give an openable
                    // bucket; any other settings go to ExcavatorBackhoe through an as cast, which
                    // yields null when they are not ExcavatorBackhoeSettings.
                    excavator = excavatorSettings is ExcavatorLoaderSettings loaderSettings
                        ? new ExcavatorOpenableBucket(loaderSettings)
                        : new ExcavatorBackhoe(excavatorSettings as ExcavatorBackhoeSettings);
                }
                else if (VehicleBase.GetComponent<ExcavatorControl>() != null)
                {
                    excavator = new ExcavatorSideshiftBackhoe(excavatorSettings as ExcavatorBackhoeSettings);
                }
                // If neither control component is found, excavator stays null: Add drops it, and
                // ExcavatorIgnitionFailure below is still built with null.
                Add(excavator);
                if (VehicleBase is VPHydraulicTrackedVehicleController) Add(new HydraulicRPMControl(excavatorSettings));
                Add(new HeavyLoadMode());
                if (excavatorSettings.hasPriorityModes) Add(new ExcavatorPriorityModes());
                Add(new ExcavatorIgnitionFailure(excavator, excavatorSettings));
            }

            if (VehicleBase is VPDieselElectricController)
            {
                // The one Dumper instance is both listed and handed to the speed limiter, so both
                // work on the same object.
                var dumper = new Dumper();
                Add(dumper);
                Add(new SafetySpeedLimiter(dumper));
                Add(new RigidFrameHaulerBrakes());
            }

            // Any null these factories return is dropped by Add, so a vehicle without that part
            // has no entry for it.
            Add(Stabilizers.CreateIfVehicleHasStabilizers(this));
            Add(Ripper.CreateIfRipper(this));
            Add(MachineryBlade.CreateIfMachineryBlade(this));

            Add(VehicleBase.GetComponent<GrillDryControl>());
            Add(VehicleBase.GetComponent<HydraulicsPrelubrication>());
            Add(VehicleBase.GetComponent<RabbitTurtleController>());
        }

        private void Add(object interiorComponent)
        {
            // Nulls are skipped so the wiring loops and lookups never meet them; duplicates are
            // not checked.
            if (interiorComponent != null) interiorComponents.Add(interiorComponent);
        }

        private void Update()
        {
            // ?. skips each call when that part was never added, since the lookup then returns
            // null.
            GetInteriorComponent<IHydraulicRPMControl>()?.UpdateHydraulicsRpmFeedback();
            GetInteriorComponent<IRigidFrameHaulerBrakes>()?.Update();
            GetInteriorComponent<ISafetySpeedLimiter>()?.Update();
        }
    }
}
