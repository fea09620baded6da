/*
 * Zenject installer wiring the application's services. Most services bind as singletons; the
 * configuration and the GUI, coroutine and network services bind as ready-built instances. Two
 * factories instantiate prefabs loaded from Resources paths. The application mode picks the
 * infraction service: Replay uses a replay service and skips the network binding, Simulator uses
 * InfractionService and Instructor uses PIInfractionService.
 */
using RouteCreator;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using TellaDor.Services.SceneryService;
using TellaDor.Services.Telemetry;
using TellaDor.Services.TrainingManager;
using UnityEngine;
using VRUILeapInteractionManager;
using Zenject;

namespace TellaDor
{
    public class TellaDorInstaller : MonoInstaller
    {
        public enum ApplicationMode
        {
            Simulator,
            Instructor,
            Replay
        }

        /// <summary>
        /// Set in the inspector; it decides the infraction service and whether networking is bound
        /// below.
        /// </summary>
        public ApplicationMode applicationMode = ApplicationMode.Simulator;
        public string infractionsPrefab = "Prefabs/Infractions";
        public string freeRouteLinePrefab = "Prefabs/FreeRouteLine";
        public GameObject hud;

        public override void InstallBindings()
        {
            // This same configuration instance is bound, read for the VR flag, and handed to the
            // network service.
            var configuration = new Configuration.Configuration();
            Container.Bind<IConfiguration>().FromInstance(configuration);
            Container.Bind<ServiceHelper>().AsSingle();
            Container.Bind<IContextService>().To<ContextService>().AsSingle();
            Container.Bind<ExerciseTimeManager>().AsSingle();
            Container.Bind<IDataBusService>().To<DataBusService>().AsSingle();
            Container.Bind<ISceneryService>().To<SceneryService>().AsSingle();
            Container.Bind<IVehicleService>().To<VehicleService>().AsSingle();
            Container.Bind<IOrchestrator>().To<Orchestrator>().AsSingle();
            Container.Bind<ITelemetryService>().To<TelemetryService>().AsSingle();
            Container.Bind<IAWSCameraService>().To<AWSCameraService>().AsSingle();
            Container.Bind<IOutputService>().To<OutputService>().AsSingle();
            Container.Bind<IGUIService>().FromInstance(new GUIService(Container, hud));
            // Only a non-zero Configuration_VRActive value binds the VR interaction factory.
            if (configuration.GetIntValue("Configuration_VRActive") != 0) Container.Bind<VRUILeapInteractionManagerFactory>().AsSingle();
            Container.Bind<ICoroutineService>().FromInstance(new GameObject("CoroutineService").AddComponent<CoroutineService>());
            // Each Create loads the prefab by path, instantiates it through the container and
            // returns its Infractions component.
            Container.BindFactory<Infractions, InfractionsFactory>(container => container.InstantiatePrefab(Resources.Load<GameObject>(infractionsPrefab)).GetComponent<Infractions>());
            Container.Bind<TrainingManagerEditorFreeRouteManager>().AsSingle();
            Container.BindFactory<FreeRouteLineRenderer, FreeRouteLineRenderer.FreeRouteLineRendererFactory>(container => container.InstantiatePrefab(Resources.Load<GameObject>(freeRouteLinePrefab)).GetComponent<FreeRouteLineRenderer>());

            if (applicationMode == ApplicationMode.Replay)
            {
                // This is built with AddComponent outside the container, so Container.Inject fills
                // its injected members explicitly.
                var replayInfractionService = new GameObject("ReplayInfractionService").AddComponent<ReplayInfractionService>();
                Container.Bind<IInfractionService>().FromInstance(replayInfractionService);
                Container.Inject(replayInfractionService);
                // Returning here leaves the network message service unbound in Replay mode.
                return;
            }

            // The flag passed is true only in Simulator mode.
            Container.Bind<INetworkMessageService>().FromInstance(new NetworkMessageService(configuration, applicationMode == ApplicationMode.Simulator));
            if (applicationMode == ApplicationMode.Simulator) Container.Bind<IInfractionService>().To<InfractionService>().AsSingle();
            else Container.Bind<IInfractionService>().To<PIInfractionService>().AsSingle();
        }

        public class InfractionsFactory : Factory<Infractions>
        {
        }
    }
}
