/*
 * Exercises the infraction service through scenes installed in simulator, instructor and replay
 * modes. The base class resets the player loop, and the constructor then registers the backhoe
 * settings. Simulator() installs a simulator scene, loads an exercise and routes each infraction
 * it reports into the shared simulatorEvents list, which most assertions read. ShiftGear's data
 * bus writes and PlayerLoop runs drive the vehicle and the clock, so infraction timing is checked
 * in simulated seconds.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using TellaDor.Services.Network.Messages;
using TellaDor.Services.Replay;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;
using Xunit;
using Zenject;
using Mode = TellaDor.TellaDorInstaller.ApplicationMode;

namespace TellaDor.Tests
{
    public class InfractionTests : SceneTest
    {
        /// <summary>
        /// Simulator() adds to this list for every scene it installs, so a test that installs twice
        /// collects events from both scenes here.
        /// </summary>
        private readonly List<InfractionEventData> simulatorEvents = new List<InfractionEventData>();

        public InfractionTests()
        {
            // The base constructor has already reset the player loop when this runs, so each test
            // registers the asset into a fresh scene.
            Scene.RegisterAssets(ScriptableObject.CreateInstance<ExcavatorBackhoeSettings>());
        }

        /// <summary>
        /// A given exercise replaces the default ExcavatorStart one. The subscription is made after
        /// loading, and the container is returned so callers resolve services from the same scene.
        /// </summary>
        private DiContainer Simulator(IExerciseConfiguration exercise = null)
        {
            var simulator = Scene.Install(Mode.Simulator);
            simulator.Resolve<IOrchestrator>().LoadExercise(exercise ?? ExerciseConfiguration.Load("Data/Exercises/ExcavatorStart.json"));
            simulator.Resolve<IInfractionService>().SubscribeAnyInfraction(simulatorEvents.Add);
            return simulator;
        }

        /// <summary>
        /// Writes a manual gearbox state with the engine running. A clutch of 0.1 with a gear
        /// engaged is reported as a wrong shift, while 0.5 is not, so the clutch value decides
        /// whether the shift counts.
        /// </summary>
        private static void ShiftGear(DiContainer simulator, float clutch, int gear)
        {
            var dataBus = simulator.Resolve<IDataBusService>();
            dataBus.Write(DataBusKey.IsAutomatic, false);
            dataBus.Write(DataBusKey.EngineRunning, true);
            dataBus.Write(DataBusKey.ClutchPedal, clutch);
            dataBus.Write(DataBusKey.Gear, gear);
        }

        /// <summary>
        /// Reads the scene's Infractions object; the collision test shows this is not the
        /// registered prefab, whose own list stays empty.
        /// </summary>
        private static IEnumerable<InfractionId> Enabled() => Object.FindObjectOfType<Infractions>().EnabledInfractions;

        [Fact]
        public void InfractionServiceScoresEachInfractionAndSendsItToTheInstructor()
        {
            var simulator = Simulator();
            var instructor = Scene.Install(Mode.Instructor);
            instructor.Resolve<IOrchestrator>().LoadExercise(ExerciseConfiguration.Load("Data/Exercises/ExcavatorStart.json"));
            var post = instructor.Resolve<IInfractionService>();
            var postEvents = new List<InfractionEventData>();
            var postPoints = new List<InfractionPointsData>();
            post.SubscribeAnyInfraction(postEvents.Add);
            post.SubscribeInfractionPoints(postPoints.Add);
            // Both posts start at their maxima, security 100 and efficiency 50.
            Assert.Equal((100, 50), (post.SecurityMaxPoints, post.EfficiencyMaxPoints));

            // One second passes first, so the infraction's recorded Time is 1.
            PlayerLoop.Run(1f);
            ShiftGear(simulator, 0.1f, 2);

            var service = simulator.Resolve<IInfractionService>();
            var infraction = Assert.Single(simulatorEvents);
            Assert.Equal((InfractionId.WrongGearShift, Category.Efficiency, 10, "Gear engaged without the clutch pressed"), (infraction.Id, infraction.Category, infraction.Points, infraction.LocutionKey));
            Assert.Equal(1f, infraction.Time, 3);
            // Efficiency falls by the infraction's 10 points, from 50 to 40, and security is
            // untouched.
            Assert.Equal((100, 40), (service.SecurityCurrentPoints, service.EfficiencyCurrentPoints));
            Assert.Equal((0, 1, 1), (service.Count(Category.Security), service.Count(Category.Efficiency), service.Count(InfractionId.WrongGearShift)));
            Assert.Equal(InfractionId.WrongGearShift, Assert.Single(postEvents).Id);
            Assert.Equal(40, Assert.Single(postPoints).CurrentEfficiencyPoints);
            Assert.Equal((100, 40), (post.SecurityCurrentPoints, post.EfficiencyCurrentPoints));
            // Turning the key off on the simulator vehicle must reach the instructor vehicle,
            // whose key input channel then reads 0.
            simulator.Resolve<IVehicleService>().MainVehicle.Dynamics.GetInteriorComponent<IIgnitionController>().SetKeyStatus(IgnitionState.Off);
            Assert.Equal(0, instructor.Resolve<IVehicleService>().MainVehicle.Dynamics.VehicleBase.data.Get(Channel.Input, InputData.Key));

            // After the instructor unloads, a second wrong shift still reaches the simulator's
            // list but no longer the instructor's.
            instructor.Resolve<IOrchestrator>().UnloadExercise();
            ShiftGear(simulator, 0.1f, 3);
            Assert.Equal(2, simulatorEvents.Count);
            Assert.Single(postEvents);
        }

        [Fact]
        public void ExerciseListingACollisionVariantAlsoTakesTheGeneralCollision()
        {
            // Builds an Infractions prefab with three children that share one component type and
            // differ only in id, and registers it at the path the simulator loads from.
            var infractions = new GameObject("Infractions");
            infractions.AddComponent<Infractions>();
            foreach (var id in new[] { InfractionId.GeneralCollision, InfractionId.CollisionWithVehicle, InfractionId.WrongIgnition })
            {
                var child = new GameObject(id.ToString());
                child.transform.SetParent(infractions.transform);
                child.AddComponent<WrongIgnitionInfraction>().id = id;
            }
            Resources.Register("Prefabs/Infractions", infractions);

            // The exercise lists a single ID, and the assertion shows two infractions enabled from
            // it, in that order, while WrongIgnition stays off.
            Simulator(new ExerciseConfiguration { Vehicle = "Vehicles/Excavator", Infractions = new[] { new InfractionData { ID = "033" } } });

            Assert.Equal(new[] { InfractionId.CollisionWithVehicle, InfractionId.GeneralCollision }, Enabled());
            Assert.Empty(infractions.GetComponent<Infractions>().EnabledInfractions);
        }

        [Fact]
        public void FreePracticeTakesTheFilteredInfractionsOrAllWhereNoneFilters()
        {
            // With no filter registered, free practice enables both WrongGearShift and
            // WrongIgnition.
            Simulator(ExerciseConfiguration.Load("Data/Exercises/FreePractice.json"));
            Assert.Equal(new[] { InfractionId.WrongGearShift, InfractionId.WrongIgnition }, Enabled());

            // Reset tears down the first scene, so the settings asset is registered again before
            // the second install.
            PlayerLoop.Reset();
            Scene.RegisterAssets(ScriptableObject.CreateInstance<ExcavatorBackhoeSettings>());
            var productFilter = ScriptableObject.CreateInstance<InfractionFilter>();
            productFilter.ApplicableInfractions.Add(InfractionId.WrongIgnition);
            // A filter registered at this path narrows free practice to the infractions it lists.
            Resources.Register("InfractionFilters/Product", productFilter);
            var simulator = Simulator(ExerciseConfiguration.Load("Data/Exercises/FreePractice.json"));

            Assert.Equal(new[] { InfractionId.WrongIgnition }, Enabled());
            // A released clutch with gear 1 would be a wrong shift, but the filter disabled that
            // infraction, so neither scene reports an event.
            ShiftGear(simulator, 0f, 1);
            Assert.Empty(simulatorEvents);
        }

        [Fact]
        public void InfractionsAreOffWhileTheVehicleRespawnsAndWatchItAgainTwoSecondsAfter()
        {
            var simulator = Simulator();
            var gearShift = Object.FindObjectOfType<WrongGearShiftInfraction>();
            var vehicle = simulator.Resolve<IVehicleService>().MainVehicle;
            // The vehicle is moved off the origin so the respawn shows as its position returning
            // to zero.
            vehicle.Model3D.transform.position = new Vector3(5, 0, 5);

            simulator.Resolve<IVehicleService>().SpawnVehicle();
            Assert.Same(vehicle, simulator.Resolve<IVehicleService>().MainVehicle);
            Assert.Equal(Vector3.zero, vehicle.Model3D.transform.position);
            Assert.False(gearShift.gameObject.activeSelf);
            // The infraction is still off after 1.9 seconds and active again after 2.1 seconds in
            // total.
            PlayerLoop.Run(1.9f);
            Assert.False(gearShift.gameObject.activeSelf);
            PlayerLoop.Run(0.2f);
            Assert.True(gearShift.gameObject.activeSelf);
            // Holding Ignite for 3.2 seconds passes the 2.9 to 3.2 second window in which the
            // ignition test sees WrongIgnition fire.
            vehicle.Dynamics.GetInteriorComponent<IIgnitionController>().SetKeyStatus(IgnitionState.Ignite);
            PlayerLoop.Run(3.2f);
            Assert.Equal(InfractionId.WrongIgnition, Assert.Single(simulatorEvents).Id);
        }

        [Fact]
        public void ExerciseEndUnsubscribesAndDisposesTheInfractions()
        {
            var simulator = Simulator();
            // Ending the exercise unsubscribes the listeners, leaves the service not ready and
            // destroys the infraction objects.
            simulator.Resolve<IOrchestrator>().EndExercise();

            ShiftGear(simulator, 0f, 1);
            Assert.Empty(simulatorEvents);
            Assert.False(simulator.Resolve<IInfractionService>().IsServiceReady);
            Assert.Null(Object.FindObjectOfType<WrongIgnitionInfraction>());
        }

        [Fact]
        public void WrongGearShiftFiresInNeutralOnlyAfterTheClutchStaysReleasedTwoSeconds()
        {
            var simulator = Simulator();

            ShiftGear(simulator, 0.5f, 1);
            Assert.Empty(simulatorEvents);
            // Releasing the clutch in neutral starts a timer: nothing at 1.9 seconds, one event by
            // 2.1 seconds.
            ShiftGear(simulator, 0f, 0);
            PlayerLoop.Run(1.9f);
            Assert.Empty(simulatorEvents);
            PlayerLoop.Run(0.2f);
            Assert.Single(simulatorEvents);

            // In automatic mode, a gear write without the clutch adds no event.
            simulator.Resolve<IDataBusService>().Write(DataBusKey.IsAutomatic, true);
            simulator.Resolve<IDataBusService>().Write(DataBusKey.Gear, 1);
            Assert.Single(simulatorEvents);
        }

        [Fact]
        public void WrongIgnitionFiresOnceTheKeyIsHeldWhileBlocked()
        {
            var simulator = Simulator();
            var ignition = simulator.Resolve<IVehicleService>().MainVehicle.Dynamics.GetInteriorComponent<IIgnitionController>();

            // The key is held at Ignite: nothing after 2.9 seconds, and WrongIgnition after 3.2
            // seconds.
            ignition.SetKeyStatus(IgnitionState.Ignite);
            PlayerLoop.Run(2.9f);
            Assert.Empty(simulatorEvents);
            PlayerLoop.Run(0.3f);
            Assert.Equal(InfractionId.WrongIgnition, Assert.Single(simulatorEvents).Id);
            // WrongIgnition costs 20 security points, taking security from 100 to 80.
            Assert.Equal(80, simulator.Resolve<IInfractionService>().SecurityCurrentPoints);
            // Two more seconds of holding add no second event.
            PlayerLoop.Run(2f);
            Assert.Single(simulatorEvents);
        }

        [Fact]
        public void ReplayForwardsTheRecordedInfractionsAsTheReplayReachesThem()
        {
            // The replay players are filled before the replay scene is installed. They hold events
            // carrying 1f and 3f and a points snapshot keyed at 1f.
            var recorded = new GameObject("Replay");
            var infractionPlayer = recorded.AddComponent<ReplayInfractionPlayer>();
            infractionPlayer.InfractionEventDataList.Add(new InfractionEventData(InfractionId.WrongIgnition, Category.Security, 1, "ignition", 1f, 20));
            infractionPlayer.InfractionEventDataList.Add(new InfractionEventData(InfractionId.WrongGearShift, Category.Efficiency, 1, "gear", 3f, 10));
            recorded.AddComponent<ReplayInfractionPointsPlayer>().RecordedPoints.Add(new KeyValuePair<float, InfractionPointsData>(1f, new InfractionPointsData(80, 50)));
            var replay = Scene.Install(Mode.Replay);
            replay.Resolve<IOrchestrator>().LoadExercise(ExerciseConfiguration.Load("Data/Exercises/ExcavatorStart.json"));
            var service = replay.Resolve<IInfractionService>();
            var forwarded = new List<InfractionEventData>();
            service.SubscribeAnyInfraction(forwarded.Add);

            // After 2 seconds, only the 1f event has been forwarded and security reads the
            // recorded 80, yet the infraction list already holds both events.
            PlayerLoop.Run(2f);
            Assert.Equal(InfractionId.WrongIgnition, Assert.Single(forwarded).Id);
            Assert.Equal(80, service.SecurityCurrentPoints);
            Assert.Equal(2, service.GetInfractionList().Count);
            // By 4 seconds the 3f event is forwarded too; unloading then clears the list.
            PlayerLoop.Run(2f);
            Assert.Equal(2, forwarded.Count);
            replay.Resolve<IOrchestrator>().UnloadExercise();
            Assert.Empty(service.GetInfractionList());
        }

        [Fact]
        public void HostRelaysAClientsMessageToEachOtherClient()
        {
            var configuration = new Configuration.Configuration();
            // Only the host gets true. The sender registers no handler of its own.
            var host = new NetworkMessageService(configuration, true);
            var sender = new NetworkMessageService(configuration, false);
            var received = new List<InfractionPointsNetMessage>();
            // The host relays this message type to clients other than the sender. Handlers are
            // registered on the host and on a third service.
            host.RegisterServerBroadcastOthers<InfractionPointsNetMessage>(NetMessageType.INFRACTION_POINTS_EVENT);
            foreach (var client in new[] { host, new NetworkMessageService(configuration, false) })
                client.RegisterClientMessageHandler<InfractionPointsNetMessage>(NetMessageType.INFRACTION_POINTS_EVENT, message => received.Add((InfractionPointsNetMessage)message));

            sender.ClientSendMessageToServer(NetMessageType.INFRACTION_POINTS_EVENT, new InfractionPointsNetMessage(80, 40));
            // One send gives two copies, from the host and the third service, each carrying 80 and
            // 40.
            Assert.Equal(new[] { (80, 40), (80, 40) }, received.Select(m => (m.SecurityPoints, m.EfficiencyPoints)));
        }

        [Fact]
        public void SecondInitializationReportsServiceAlreadyInitialized()
        {
            var simulator = Simulator();
            var service = simulator.Resolve<IInfractionService>();
            var errors = new List<ServiceInitializationError>();
            service.OnServiceFailed += (failed, error, code, message) => errors.Add(error);

            // Simulator() has already left the service initialized, so this call reports exactly
            // one ServiceAlreadyInitialized failure.
            service.InitializeInScene(ExerciseConfiguration.Load("Data/Exercises/ExcavatorStart.json"));
            Assert.Equal(ServiceInitializationError.ServiceAlreadyInitialized, Assert.Single(errors));
        }
    }
}
