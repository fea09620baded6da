using System;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics.Specialized;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            RunExcavator();
        }

        private static void RunExcavator()
        {
            Console.WriteLine("== Backhoe excavator");
            var settings = ScriptableObject.CreateInstance<ExcavatorBackhoeSettings>();
            settings.hasPowerModes = true;
            var physics = Scene.Excavator();
            var vehicle = Vehicle.Create(physics, settings);
            var control = physics.GetComponent<ExcavatorLoaderControl>();
            var ignition = vehicle.GetInteriorComponent<IIgnitionController>();
            var excavator = vehicle.GetInteriorComponent<IExcavatorBackhoe>();
            var tracks = vehicle.GetInteriorComponent<ITracks>();

            ignition.SetKeyStatus(IgnitionState.Ignite);
            for (int second = 1; second <= 7; second++)
            {
                PlayerLoop.Run(1f);
                Console.WriteLine($"t={Time.time:F0}s key at ignite, prelubricating={vehicle.GetInteriorComponent<IHydraulicsPrelubrication>().IsPrelubricating}, engine working={vehicle.GetInteriorComponent<IEngine>().IsWorking()}");
            }
            ignition.SetKeyStatus(IgnitionState.Contact);

            excavator.SetSwingInput(0.5f);
            excavator.SetBoomInput(1f);
            excavator.SetArmInput(-0.8f);
            excavator.SetBucketInput(0.6f);
            tracks.SetLeftTrackInput(1f);
            tracks.SetRightTrackInput(-1f);
            PlayerLoop.RunFrame(0.1f);
            Console.WriteLine($"inputs received: swing={control.swingInput} boom={control.boomInput} arm={control.armInput} bucket={control.frontBucketInput} tracks=({physics.leftTrackInput}, {physics.rightTrackInput})");

            vehicle.GetInteriorComponent<IHydraulicRPMControl>().SetMode(HydraulicRPMControl.Mode.ECO);
            tracks.SetLeftTrackInput(1f);
            Console.WriteLine($"ECO mode: fastIdleRpm={physics.fastIdleRpm} swingRate={control.swingRate} boomExtendRate={control.boomExtendRate} left track={physics.leftTrackInput}");

            Scene.Collide(control.rearBucketJoint, control.rearBucketJoint.position + Vector3.up * 0.3f, -Vector3.up);
            excavator.SetArmInput(1f);
            Console.WriteLine($"collision above the bucket: arm up -> {control.armInput}, swing gravity={control.swingInputGravity}");
            excavator.SetArmInput(-1f);
            Console.WriteLine($"collision above the bucket: arm down -> {control.armInput}");
        }
    }
}
