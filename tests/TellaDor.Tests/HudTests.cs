/*
 * Tests the HUD's telemetry graphs and vehicle dashboard panels in a simulator scene. Each test
 * builds objects through the Scene helpers and installs the simulator container. It then either
 * injects a graph manager directly or loads the ExcavatorStart exercise, which makes the dashboard
 * screen build its panels. PlayerLoop frames drive the sampling. Configuration keys set before
 * loading select the touch-screen, monitor-less and VR layouts, and a factory bound before loading
 * records the Leap interactables of each panel.
 */
using System.Linq;
using Example;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics;
using VRUILeapInteractionManager;
using Xunit;
using Zenject;
using Mode = TellaDor.TellaDorInstaller.ApplicationMode;

namespace TellaDor.Tests
{
    public class HudTests : SceneTest
    {
        /// <summary>
        /// A HUD component that is also a Leap interactable, so the factory test can find it among
        /// a panel's components.
        /// </summary>
        private class LeapButton : AbstractHComponent, IVRLeapInteractable
        {
        }

        private readonly VehicleStaticInfo staticInfo;

        public HudTests()
        {
            // The VR and Leap tests alter staticInfo's prefab and HUD panels in place before an
            // exercise loads, so the loaded vehicle picks up those changes.
            Scene.RegisterAssets(ScriptableObject.CreateInstance<ExcavatorBackhoeSettings>());
            staticInfo = Resources.Load<VehicleStaticInfo>("Vehicles/Excavator");
        }

        private static DiContainer Load(GameObject hud, params (string key, string value)[] settings)
        {
            var simulator = Scene.Install(Mode.Simulator, hud);
            // The cast assumes the bound IConfiguration is the concrete Configuration, which has
            // SetValue; values are set before LoadExercise so they steer how the HUD is built.
            foreach (var (key, value) in settings) ((Configuration.Configuration)simulator.Resolve<Configuration.IConfiguration>()).SetValue(key, value);
            simulator.Resolve<IOrchestrator>().LoadExercise(ExerciseConfiguration.Load("Data/Exercises/ExcavatorStart.json"));
            return simulator;
        }

        /// <summary>
        /// Each row names a graph manager prefab, says whether its legend images take the channel
        /// colours, and lists the telemetry ids it must plot, in order.
        /// </summary>
        [Theory]
        [InlineData("CarPedalsGraphManager", false, TelemetryId.BrakePedal, TelemetryId.GasPedal, TelemetryId.ClutchPedal)]
        [InlineData("MotorbikePedalsGraphManager", false, TelemetryId.FrontBrake, TelemetryId.RearBrake, TelemetryId.GasPedal, TelemetryId.ClutchPedal)]
        [InlineData("MaqSimPedalsGraphManager", true, TelemetryId.BrakePedal, TelemetryId.GasPedal, TelemetryId.Decelerator)]
        [InlineData("LogSimPedalsGraphManager", false, TelemetryId.BrakePedal, TelemetryId.GasPedal, TelemetryId.InchingPedal)]
        [InlineData("ConsumptionEmissionsGraphManager", false, TelemetryId.AverageFuelConsumption, TelemetryId.FuelConsumption, TelemetryId.Emissions)]
        [InlineData("ConsumptionInKmPerLeterEmissionsGraphManager", false, TelemetryId.AverageFuelConsumptionInKmPerLiter, TelemetryId.FuelConsumptionInKmPerLiter, TelemetryId.Emissions)]
        [InlineData("LogSimConsumptionEmissionsGraphManager", false, TelemetryId.FuelConsumptionLiterHour, TelemetryId.Emissions)]
        [InlineData("MaqSimGadgetsGraphManager", true, TelemetryId.WLBoomPosition, TelemetryId.WLBucketPosition, TelemetryId.BLBoomPosition, TelemetryId.BLBucketPosition, TelemetryId.CurrentLoadingPercent, TelemetryId.RipperLift, TelemetryId.BDZBoomPosition, TelemetryId.BDZBucketPosition)]
        [InlineData("SnowVolumeGraphManager", false, TelemetryId.SnowVolume)]
        public void GraphManagerSamplesItsChannelsAndEachToggleShowsItsOwn(string manager, bool imageColours, params TelemetryId[] ids)
        {
            var simulator = Scene.Install(Mode.Simulator);
            var graph = Scene.Graph(new GameObject("Panel"), manager).GetComponentInChildren<TelemetryGraphManager>();
            simulator.Inject(graph);
            // Each id gets a distinct value, its index plus one, so with three ids the values are
            // 1, 2 and 3 and a swapped channel shows in the samples.
            for (int i = 0; i < ids.Length; i++) simulator.Resolve<ITelemetryService>().SetValue(ids[i], i + 1);

            // One frame must produce exactly one sample per channel, equal to the value set above.
            PlayerLoop.RunFrame(0.1f);
            Assert.Equal(ids, graph.Channels.Select(c => c.Id));
            Assert.Equal(ids.Select((id, i) => (float)i + 1), graph.Channels.Select(c => c.Samples.Single()));
            // Only Emissions and CurrentLoadingPercent are plotted on the secondary axis; every
            // other channel must not be.
            Assert.All(graph.Channels, c => Assert.Equal(c.Id == TelemetryId.Emissions || c.Id == TelemetryId.CurrentLoadingPercent, c.SecondaryAxis));
            var images = graph.GetComponentsInChildren<Image>();
            // With imageColours, the legend images match the channel colours in order; otherwise
            // no channel colour may appear on any image.
            if (imageColours) Assert.Equal(images.Select(i => i.color), graph.Channels.Select(c => c.Color));
            else Assert.DoesNotContain(graph.Channels, c => images.Any(i => i.color.Equals(c.Color)));
            // Every Text in the graph reads "1.0" after the frame, even though the channels hold
            // 1, 2, 3 and so on.
            Assert.All(graph.GetComponentsInChildren<Text>(), text => Assert.Equal("1.0", text.text));

            var toggles = graph.GetComponentsInChildren<Toggle>();
            for (int i = 0; i < toggles.Length; i++)
            {
                // Turning toggle i off hides channel i alone, which ties toggle order to channel
                // order. Each toggle is turned back on before the next one, so only one is off at
                // a time.
                toggles[i].isOn = false;
                Assert.Equal(graph.Channels.Select((c, index) => index != i), graph.Channels.Select(c => c.Visible));
                toggles[i].isOn = true;
            }
        }

        [Fact]
        public void LogisticsConsumptionGraphTakesOnlyTheActiveToggles()
        {
            // The graph is built from its prefab and injected by hand, without loading an
            // exercise.
            var graph = (LogSimConsumptionEmissionsGraphManager)Scene.Graph(new GameObject("Panel"), "LogSimConsumptionEmissionsGraphManager").GetComponentInChildren<TelemetryGraphManager>();
            Scene.Install(Mode.Simulator).Inject(graph);
            // FuelToggle is deactivated before the first frame, so only the emissions channel is
            // built.
            graph.FuelToggle.gameObject.SetActive(false);

            PlayerLoop.RunFrame(0.1f);
            Assert.Equal(TelemetryId.Emissions, Assert.Single(graph.Channels).Id);
            ((Toggle)graph.EmissionToggle).isOn = false;
            // The emission toggle drives the only channel left, at index 0.
            Assert.False(graph.Channels[0].Visible);
        }

        [Fact]
        public void DashboardShowsTheVehiclePanelsPlacedFromTheConfigurationWhileDriving()
        {
            var hud = Scene.Hud();
            var simulator = Load(hud);
            var screen = hud.GetComponentInChildren<HSCR_VehicleDashboard>();

            // Both configured panels are instantiated in order directly under the screen
            // transform.
            Assert.Equal(new[] { "Dashboard", "Dashboard2" }, screen.ChildInstances.Select(p => p.name));
            Assert.All(screen.ChildInstances, panel => Assert.Same(screen.transform, panel.transform.parent));
            var dashboard = screen.ChildInstances[0].transform;
            // The configured placement gives Dashboard the local position (0.35, -0.2, 1) and the
            // scale (0.8, 0.8, 1).
            Assert.Equal((new Vector3(0.35f, -0.2f, 1f), new Vector3(0.8f, 0.8f, 1f)), (dashboard.localPosition, dashboard.localScale));

            // An exterior camera pivot hides the dashboard through CanvasGroup alpha 0, and the
            // driving pivot restores alpha 1.
            simulator.Resolve<IAWSCameraService>().ChangePivot(new AWSCamera.Pivot { Type = AWSCamera.PIVOT_TYPE.EXTERIOR });
            Assert.Equal(0f, dashboard.GetComponent<CanvasGroup>().alpha);
            simulator.Resolve<IAWSCameraService>().ChangePivot(new AWSCamera.Pivot { Type = AWSCamera.PIVOT_TYPE.DRIVING });
            Assert.Equal(1f, dashboard.GetComponent<CanvasGroup>().alpha);

            // Run(0.3) makes three frames of 0.1. After hiding and showing the HUD, one more frame
            // must leave a single sample per channel, so the earlier samples are gone.
            PlayerLoop.Run(0.3f);
            simulator.Resolve<IGUIService>().HideHUD();
            simulator.Resolve<IGUIService>().ShowHUD();
            PlayerLoop.RunFrame(0.1f);
            var graph = screen.ChildInstances[0].GetComponentInChildren<TelemetryGraphManager>();
            // The excavator dashboard's graph plots brake, gas and decelerator, in that order.
            Assert.Equal(new[] { TelemetryId.BrakePedal, TelemetryId.GasPedal, TelemetryId.Decelerator }, graph.Channels.Select(c => c.Id));
            Assert.All(graph.Channels, c => Assert.Single(c.Samples));
        }

        [Fact]
        public void TouchScreenDashboardsGoToTheBabelBoardInstead()
        {
            var hud = Scene.Hud();
            var simulator = Load(hud, ("Configuration_Uses_TouchScreenDashboards", "1"));
            // BabelParameters is read from the concrete OutputService, so the cast assumes that is
            // the bound IOutputService.
            var babel = ((OutputService)simulator.Resolve<IOutputService>()).BabelParameters;

            // With touch-screen dashboards no panel is built on the screen. The Babel board's HUD
            // count becomes 3 instead and drops back to 0 when the exercise unloads.
            Assert.Empty(hud.GetComponentInChildren<HSCR_VehicleDashboard>().ChildInstances);
            Assert.Equal(3, babel[BabelDeviceType.numConfigHud]);
            simulator.Resolve<IOrchestrator>().UnloadExercise();
            Assert.Equal(0, babel[BabelDeviceType.numConfigHud]);
        }

        [Fact]
        public void DashboardWithoutMonitorIsRemoved()
        {
            var hud = Scene.Hud();
            // A dashboard screen setting of -1 removes the dashboard screen component from the HUD
            // entirely.
            Load(hud, ("Product_Dashboard_screen", "-1"));

            Assert.Null(hud.GetComponentInChildren<HSCR_VehicleDashboard>());
        }

        [Fact]
        public void VrDashboardHangsOnTheHandlebarOrElseTheCameraParent()
        {
            // A handlebar child is added to the vehicle prefab along with a descriptor pointing at
            // it, so the loaded model carries both.
            var handlebar = new GameObject("Handlebar");
            handlebar.transform.SetParent(staticInfo.Prefab.transform);
            staticInfo.Prefab.AddComponent<HandlebarDescriptor>().handlebar = handlebar.transform;
            var hud = Scene.Hud(isVrScreen: true);
            var screen = hud.GetComponentInChildren<HSCR_VehicleDashboard>();
            var simulator = Load(hud, ("Configuration_VRActive", "1"));

            var panel = Assert.Single(screen.ChildInstances);
            // VR gives a single DashboardVR panel, still parented to the screen.
            Assert.Equal(("DashboardVR", screen.transform), (panel.name, panel.transform.parent));
            var model3D = simulator.Resolve<IVehicleService>().MainVehicle.Model3D;
            // The screen's grandparent is the handlebar, so the HUD hangs two levels below it.
            Assert.Same(model3D.GetComponent<HandlebarDescriptor>().handlebar, screen.transform.parent.parent);

            // In the second case the handlebar descriptor is removed and a camera parent
            // descriptor points at the same object. A fresh VR HUD, shown through a new
            // GUIService, must then hang under that camera pivot parent.
            model3D.AddComponent<CameraParentDescriptor>().CameraPivotParent = model3D.GetComponent<HandlebarDescriptor>().handlebar.gameObject;
            Object.DestroyImmediate(model3D.GetComponent<HandlebarDescriptor>());
            screen = Scene.Hud(isVrScreen: true).GetComponentInChildren<HSCR_VehicleDashboard>();
            // The container's own GUI service hides the first HUD before the new one is shown.
            simulator.Resolve<IGUIService>().HideHUD();
            new GUIService(simulator, screen.transform.parent.gameObject).ShowHUD();
            Assert.Same(model3D.GetComponent<CameraParentDescriptor>().CameraPivotParent.transform, screen.transform.parent.parent);
        }

        [Fact]
        public void LeapFactoryGetsEachPanelsInteractables()
        {
            // A LeapButton is put on the dashboard panel prefab before loading, so its instance
            // carries one interactable.
            var dashboard = staticInfo.HudData.Panels[HUDVehicleData.PanelType.DASHBOARD].Panel;
            dashboard.AddComponent<LeapButton>();
            var hud = Scene.Hud();
            var simulator = Scene.Install(Mode.Simulator, hud);
            // The factory is bound after install but before LoadExercise, because panels built
            // during loading are what call Create.
            simulator.Bind<VRUILeapInteractionManagerFactory>().AsSingle();
            simulator.Resolve<IOrchestrator>().LoadExercise(ExerciseConfiguration.Load("Data/Exercises/ExcavatorStart.json"));

            var created = simulator.Resolve<VRUILeapInteractionManagerFactory>().Created;
            // Two panels give two calls: the first holds the LeapButton and the second has no
            // interactables.
            Assert.Equal(new[] { 1, 0 }, created.Select(interactables => interactables.Length));
            Assert.IsType<LeapButton>(created[0][0]);
        }
    }
}
