using System;
using TellaDor;
using TellaDor.Services;
using TellaDor.Services.Infraction;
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
            PlayerLoop.Reset();
            RunInfractions();
        }

        private static void RunInfractions()
        {
            Console.WriteLine();
            Console.WriteLine("== Exercise with infractions: the simulator and the instructor's post");
            Scene.RegisterAssets(ScriptableObject.CreateInstance<ExcavatorBackhoeSettings>());
            var simulator = Scene.Install(TellaDorInstaller.ApplicationMode.Simulator);
            var instructor = Scene.Install(TellaDorInstaller.ApplicationMode.Instructor);
            var exercise = ExerciseConfiguration.Load("Data/Exercises/ExcavatorStart.json");
            simulator.Resolve<IOrchestrator>().LoadExercise(exercise);
            instructor.Resolve<IOrchestrator>().LoadExercise(exercise);
            var simulatorInfractions = simulator.Resolve<IInfractionService>();
            var instructorInfractions = instructor.Resolve<IInfractionService>();
            Console.WriteLine($"max points: simulator security={simulatorInfractions.SecurityMaxPoints} efficiency={simulatorInfractions.EfficiencyMaxPoints}; instructor security={instructorInfractions.SecurityMaxPoints} efficiency={instructorInfractions.EfficiencyMaxPoints}");
            foreach (var (post, service) in new[] { ("simulator", simulatorInfractions), ("instructor", instructorInfractions) })
            {
                service.SubscribeAnyInfraction(data => Console.WriteLine($"[{post}] infraction {(int)data.Id:000} \"{data.LocutionKey}\" {data.Category} -{data.Points} at t={data.Time:F1}s"));
                service.SubscribeInfractionPoints(points => Console.WriteLine($"[{post}] points: security={points.CurrentSecurityPoints} efficiency={points.CurrentEfficiencyPoints}"));
            }

            Console.WriteLine("driver holds the key at ignite during the prelubrication");
            simulator.Resolve<IVehicleService>().MainVehicle.Dynamics.GetInteriorComponent<IIgnitionController>().SetKeyStatus(IgnitionState.Ignite);
            PlayerLoop.Run(4f);
            Console.WriteLine("driver engages first gear without the clutch");
            var dataBus = simulator.Resolve<IDataBusService>();
            dataBus.Write(DataBusKey.IsAutomatic, false);
            dataBus.Write(DataBusKey.EngineRunning, true);
            dataBus.Write(DataBusKey.ClutchPedal, 0f);
            dataBus.Write(DataBusKey.Gear, 1);
            Console.WriteLine($"simulator counts: security={simulatorInfractions.Count(Category.Security)} efficiency={simulatorInfractions.Count(Category.Efficiency)}");
            simulator.Resolve<IOrchestrator>().EndExercise();
            simulator.Resolve<IOrchestrator>().UnloadExercise();
            instructor.Resolve<IOrchestrator>().UnloadExercise();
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
