/*
 * Runs three console demos in a fixed order: a backhoe excavator driven straight through its
 * vehicle interfaces, an exercise with infractions loaded into a simulator post and an instructor
 * post, and a free route edited by pointer clicks. Each demo builds its own objects through Scene.
 * PlayerLoop.Reset is called between demos, so each later demo starts after that call. Output goes
 * to the console, and every printed line reads back state that the previous calls changed.
 */
using System;
using System.Linq;
using TellaDor;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using TellaDor.Services.Telemetry;
using TellaDor.Services.TrainingManager;
using UnityEngine.EventSystems;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics.Specialized;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// The order is excavator, then infractions, then route creator, with PlayerLoop.Reset
        /// between each pair.
        /// </summary>
        public static void Main()
        {
            RunExcavator();
            PlayerLoop.Reset();
            RunInfractions();
            PlayerLoop.Reset();
            RunRouteCreator();
        }

        /// <summary>
        /// RegisterAssets runs before Install because it is what places the excavator, the
        /// infraction set and the FreeRouteLine prefab under their Resources paths.
        /// </summary>
        private static void RunRouteCreator()
        {
            Console.WriteLine();
            Console.WriteLine("== Route creator");
            Scene.RegisterAssets(ScriptableObject.CreateInstance<ExcavatorBackhoeSettings>());
            var routes = Scene.Install(TellaDorInstaller.ApplicationMode.Simulator).Resolve<TrainingManagerEditorFreeRouteManager>();
            // The three points form an L: 10 units along x, then 10 along z.
            var route = routes.CreateRoute(new[] { new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(10, 0, 10) });
            Console.WriteLine($"route {route.Id} on line {route.LineRenderer.gameObject.name}: {string.Join(" ", route.Nodes)}");
            var clickHandler = route.LineRenderer.GetComponent<IPointerClickHandler>();
            // The click point (10.2, 0, 4) lies 0.2 off the second segment, which runs from
            // (10,0,0) to (10,0,10). The same point is sent first as a left click and then as a
            // right click, and the nodes are printed after each so the effect of each button
            // shows.
            var click = new PointerEventData { button = PointerEventData.InputButton.Left, pointerPressRaycast = new RaycastResult { worldPosition = new Vector3(10.2f, 0, 4) } };
            clickHandler.OnPointerClick(click);
            Console.WriteLine($"left click at {click.pointerPressRaycast.worldPosition}: {string.Join(" ", route.Nodes)}");
            click.button = PointerEventData.InputButton.Right;
            clickHandler.OnPointerClick(click);
            Console.WriteLine($"right click at {click.pointerPressRaycast.worldPosition}: {string.Join(" ", route.Nodes)}");
            // This is the LineRenderer that RegisterAssets attached to the route-line prefab. Each
            // index from 0 to positionCount-1 is read back through GetPosition.
            var line = route.LineRenderer._unityEngineLineRender;
            Console.WriteLine($"line drawn through {line.positionCount} points: {string.Join(" ", Enumerable.Range(0, line.positionCount).Select(line.GetPosition))}");
        }

        /// <summary>
        /// Builds two separate containers from the same registered assets: the simulator gets the
        /// HUD and the instructor gets none. The same exercise is then loaded into both, so their
        /// infraction services can be compared side by side.
        /// </summary>
        private static void RunInfractions()
        {
            Console.WriteLine();
            Console.WriteLine("== Exercise with infractions: the simulator and the instructor's post");
            Scene.RegisterAssets(ScriptableObject.CreateInstance<ExcavatorBackhoeSettings>());
            var hud = Scene.Hud();
            var simulator = Scene.Install(TellaDorInstaller.ApplicationMode.Simulator, hud);
            var instructor = Scene.Install(TellaDorInstaller.ApplicationMode.Instructor);
            var exercise = ExerciseConfiguration.Load("Data/Exercises/ExcavatorStart.json");
            simulator.Resolve<IOrchestrator>().LoadExercise(exercise);
            instructor.Resolve<IOrchestrator>().LoadExercise(exercise);
            var simulatorInfractions = simulator.Resolve<IInfractionService>();
            var instructorInfractions = instructor.Resolve<IInfractionService>();
            Console.WriteLine($"max points: simulator security={simulatorInfractions.SecurityMaxPoints} efficiency={simulatorInfractions.EfficiencyMaxPoints}; instructor security={instructorInfractions.SecurityMaxPoints} efficiency={instructorInfractions.EfficiencyMaxPoints}");
            // The tuple loop gives each subscription its own post name, so every printed line says
            // which container raised it.
            foreach (var (post, service) in new[] { ("simulator", simulatorInfractions), ("instructor", instructorInfractions) })
            {
                // The :000 format pads the id to three digits, so an id of 7 prints as 007, and F1
                // prints the time with one decimal.
                service.SubscribeAnyInfraction(data => Console.WriteLine($"[{post}] infraction {(int)data.Id:000} \"{data.LocutionKey}\" {data.Category} -{data.Points} at t={data.Time:F1}s"));
                service.SubscribeInfractionPoints(points => Console.WriteLine($"[{post}] points: security={points.CurrentSecurityPoints} efficiency={points.CurrentEfficiencyPoints}"));
            }

            // ChildInstances holds the panels the dashboard screen added when it was shown during
            // the exercise load.
            var screen = hud.GetComponentInChildren<HSCR_VehicleDashboard>();
            foreach (var panel in screen.ChildInstances)
            {
                Console.WriteLine($"HUD panel {panel.name} under {panel.transform.parent.name}: localPosition={panel.transform.localPosition} localScale={panel.transform.localScale}");
            }

            Console.WriteLine("driver holds the key at ignite during the prelubrication, pressing the accelerator");
            var dynamics = simulator.Resolve<IVehicleService>().MainVehicle.Dynamics;
            dynamics.GetInteriorComponent<IIgnitionController>().SetKeyStatus(IgnitionState.Ignite);
            var telemetry = simulator.Resolve<ITelemetryService>();
            // Forty frames of 0.1 s make 4 s of simulated time. The accelerator ramps as frame/40,
            // from 0.025 up to 1.0, and the value read back from the control is pushed to the
            // GasPedal telemetry channel.
            for (int frame = 1; frame <= 40; frame++)
            {
                dynamics.GetInteriorComponent<IHydraulicRPMControl>().SetAccelerator(frame / 40f);
                telemetry.SetValue(TelemetryId.GasPedal, dynamics.GetInteriorComponent<IHydraulicRPMControl>().GetAccelerator());
                PlayerLoop.RunFrame(0.1f);
            }
            // Skip(Count - 5) keeps the last five samples. With fewer than five samples the count
            // is negative and Skip returns all of them.
            var graph = screen.ChildInstances[0].GetComponentInChildren<TelemetryGraphManager>();
            foreach (var channel in graph.Channels)
            {
                Console.WriteLine($"graph channel {channel.Id} {channel.Color}: last samples {string.Join(" ", channel.Samples.Skip(channel.Samples.Count - 5).Select(v => v.ToString("F3")))}");
            }
            Console.WriteLine("driver engages first gear without the clutch");
            // IsAutomatic, EngineRunning and ClutchPedal are written before Gear.
            // DataBusService.Write calls a key's subscribers at once, so a Gear subscriber that
            // reads the other keys sees these values.
            var dataBus = simulator.Resolve<IDataBusService>();
            dataBus.Write(DataBusKey.IsAutomatic, false);
            dataBus.Write(DataBusKey.EngineRunning, true);
            dataBus.Write(DataBusKey.ClutchPedal, 0f);
            dataBus.Write(DataBusKey.Gear, 1);
            Console.WriteLine($"simulator counts: security={simulatorInfractions.Count(Category.Security)} efficiency={simulatorInfractions.Count(Category.Efficiency)}");
            // The simulator ends its exercise before unloading it. The instructor is only
            // unloaded. The final count shows what the HUD still holds after the unload.
            simulator.Resolve<IOrchestrator>().EndExercise();
            simulator.Resolve<IOrchestrator>().UnloadExercise();
            instructor.Resolve<IOrchestrator>().UnloadExercise();
            Console.WriteLine($"after unload the HUD holds {screen.ChildInstances.Count} panels");
        }

        /// <summary>
        /// Builds the excavator physics object and wraps it in a vehicle with power modes on. It
        /// then drives the vehicle only through its interior interfaces and prints the physics and
        /// control fields those calls reached.
        /// </summary>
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
            // Holds the key at ignite for seven one-second steps and prints the prelubrication and
            // engine state after each step. The Starter component added by Scene.Excavator reads
            // the key every Update.
            for (int second = 1; second <= 7; second++)
            {
                PlayerLoop.Run(1f);
                Console.WriteLine($"t={Time.time:F0}s key at ignite, prelubricating={vehicle.GetInteriorComponent<IHydraulicsPrelubrication>().IsPrelubricating}, engine working={vehicle.GetInteriorComponent<IEngine>().IsWorking()}");
            }
            ignition.SetKeyStatus(IgnitionState.Contact);

            // All six inputs are set before a single 0.1 s frame runs, and the control fields are
            // read only after that frame.
            excavator.SetSwingInput(0.5f);
            excavator.SetBoomInput(1f);
            excavator.SetArmInput(-0.8f);
            excavator.SetBucketInput(0.6f);
            tracks.SetLeftTrackInput(1f);
            tracks.SetRightTrackInput(-1f);
            PlayerLoop.RunFrame(0.1f);
            Console.WriteLine($"inputs received: swing={control.swingInput} boom={control.boomInput} arm={control.armInput} bucket={control.frontBucketInput} tracks=({physics.leftTrackInput}, {physics.rightTrackInput})");

            // The left track input is set again after switching to ECO, so the printed value shows
            // the input under the new mode.
            vehicle.GetInteriorComponent<IHydraulicRPMControl>().SetMode(HydraulicRPMControl.Mode.ECO);
            tracks.SetLeftTrackInput(1f);
            Console.WriteLine($"ECO mode: fastIdleRpm={physics.fastIdleRpm} swingRate={control.swingRate} boomExtendRate={control.boomExtendRate} left track={physics.leftTrackInput}");

            // The contact is 0.3 above the rear bucket joint, with a normal pointing down. The arm
            // is then pushed up and down, and each resulting input is printed.
            Scene.Collide(control.rearBucketJoint, control.rearBucketJoint.position + Vector3.up * 0.3f, -Vector3.up);
            excavator.SetArmInput(1f);
            Console.WriteLine($"collision above the bucket: arm up -> {control.armInput}, swing gravity={control.swingInputGravity}");
            excavator.SetArmInput(-1f);
            Console.WriteLine($"collision above the bucket: arm down -> {control.armInput}");
        }
    }
}
