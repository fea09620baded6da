/*
 * Factory methods build GameObject hierarchies for several machines, the HUD and the free-route
 * line. RegisterAssets publishes the excavator setup under Resources paths so the installer and
 * services can load it later. Small private helpers do the shared work: Child parents objects,
 * Joint adds collision checking, Prefab registers an object, Panel fills HUD panel entries and
 * Infraction adds scored rules. Install wires a TellaDorInstaller into a fresh container. Starter
 * polls the input key each frame and writes the engine state back into the vehicle data.
 */
using System.Linq;
using System.Reflection;
using RouteCreator;
using TellaDor;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using VehicleDynamics;
using VehiclePhysics;
using VehiclePhysics.Specialized;

namespace Example
{
    /// <summary>
    /// Builds the objects that the simulator's scenes and prefabs hold, as Unity would load them.
    /// </summary>
    public static class Scene
    {
        /// <summary>
        /// The joints form a chain in which each is the child of the one before, so positions add
        /// up. With the root at the origin and unrotated, the rear bucket sits at
        /// (0,1,0)+(0,0.5,0.5)+(0,0,3)+(0,0,2) = (0,1.5,5.5), and the front bucket at (0,1.5,6).
        /// </summary>
        public static VPHydraulicTrackedVehicleController Excavator()
        {
            var root = new GameObject("Excavator");
            var physics = root.AddComponent<VPHydraulicTrackedVehicleController>();
            var control = root.AddComponent<ExcavatorLoaderControl>();
            control.swingJoint = Joint("Swing", root.transform, new Vector3(0, 1, 0));
            control.boomJoint = Joint("Boom", control.swingJoint, new Vector3(0, 0.5f, 0.5f));
            control.armJoint = Joint("Arm", control.boomJoint, new Vector3(0, 0, 3));
            control.rearBucketJoint = Joint("RearBucket", control.armJoint, new Vector3(0, 0, 2));
            control.frontBucketJoint = Joint("FrontBucket", control.rearBucketJoint, new Vector3(0, 0, 0.5f));
            var joints = new[] { control.swingJoint, control.boomJoint, control.armJoint, control.rearBucketJoint };
            // Each of the four joints except the front bucket gets a Direction child at its own
            // origin. Those transforms become the miscellaneousTransforms, in swing, boom, arm,
            // rear-bucket order.
            root.AddComponent<VPPIntegration>().miscellaneousTransforms = joints.Select(joint => Child("Direction", joint, Vector3.zero).transform).ToArray();
            root.AddComponent<HydraulicsPrelubrication>();
            root.AddComponent<Starter>();
            return physics;
        }

        /// <summary>
        /// Builds only a swing joint and a sideshift joint, under ExcavatorControl rather than
        /// ExcavatorLoaderControl.
        /// </summary>
        public static VPHydraulicTrackedVehicleController SideshiftExcavator()
        {
            var root = new GameObject("SideshiftExcavator");
            var physics = root.AddComponent<VPHydraulicTrackedVehicleController>();
            var control = root.AddComponent<ExcavatorControl>();
            control.swingJoint = Joint("Swing", root.transform, Vector3.up);
            control.sideshiftJoint = Joint("Sideshift", control.swingJoint, Vector3.forward);
            root.AddComponent<Starter>();
            return physics;
        }

        public static VPTrackedVehicleController Bulldozer()
        {
            var root = new GameObject("Bulldozer");
            var physics = root.AddComponent<VPTrackedVehicleController>();
            // Each boomJoint is a sibling under the root, not a child of its Blade or Ripper
            // object. The blade boom sits at z = +2 and the ripper boom at z = -2.
            Child("Blade", root.transform, Vector3.zero).AddComponent<WheelLoaderControl>().boomJoint = Child("BladeBoom", root.transform, new Vector3(0, 1, 2)).transform;
            Child("Ripper", root.transform, Vector3.zero).AddComponent<WheelLoaderControl>().boomJoint = Child("RipperBoom", root.transform, new Vector3(0, 1, -2)).transform;
            root.AddComponent<StabilizersControl>();
            root.AddComponent<GrillDryControl>();
            return physics;
        }

        public static VPDieselElectricController RigidFrameHauler()
        {
            var physics = new GameObject("RigidFrameHauler").AddComponent<VPDieselElectricController>();
            physics.reverseSpeedLimitKph = 8;
            return physics;
        }

        public static VPVehicleController Truck()
        {
            var root = new GameObject("Truck");
            var physics = root.AddComponent<VPVehicleController>();
            physics.differential.gearRatio = 3f;
            root.AddComponent<RabbitTurtleController>();
            return physics;
        }

        /// <summary>
        /// Each call builds a fresh excavator as the prefab and wraps it in a VehicleStaticInfo
        /// with the given excavator settings. Every Resources path it uses is registered again on
        /// each call.
        /// </summary>
        public static void RegisterAssets(ExcavatorSettings settings)
        {
            var staticInfo = ScriptableObject.CreateInstance<VehicleStaticInfo>();
            staticInfo.Prefab = Excavator().gameObject;
            staticInfo.ExcavatorSettings = settings;
            staticInfo.MotorVehicle.SerializedSettings.DashboardSettings.OffsetPosX = 0.05f;
            staticInfo.MotorVehicle.SerializedSettings.DashboardSettings.OffsetPosY = 0.1f;
            staticInfo.HudData = ScriptableObject.CreateInstance<HUDVehicleData>();
            staticInfo.HudData.TouchScreenDashboardIndex = 3;
            staticInfo.HudData.pivotDashboardVR = Prefab("PivotDashboardVR", new GameObject("PivotDashboardVR"));
            // Only DASHBOARD is shown in the game screen and carries a graph. DASHBOARD3 gets no
            // panel.
            Panel(staticInfo.HudData, HUDVehicleData.PanelType.DASHBOARD, true, Graph(new GameObject("Dashboard"), "MaqSimPedalsGraphManager"));
            Panel(staticInfo.HudData, HUDVehicleData.PanelType.DASHBOARD2, false, new GameObject("Dashboard2"));
            Panel(staticInfo.HudData, HUDVehicleData.PanelType.DASHBOARD_VR, false, new GameObject("DashboardVR"));
            Resources.Register("Vehicles/Excavator", staticInfo);
            Resources.Register("Vehicles/ExcavatorPrefab", staticInfo.Prefab);

            var infractions = new GameObject("Infractions");
            infractions.AddComponent<Infractions>();
            // Both infraction children are worth 5 points each, as set by Infraction<T>.
            Infraction<WrongGearShiftInfraction>(infractions, InfractionId.WrongGearShift, Category.Efficiency);
            Infraction<WrongIgnitionInfraction>(infractions, InfractionId.WrongIgnition, Category.Security);
            Resources.Register("Prefabs/Infractions", infractions);

            var routeLine = new GameObject("FreeRouteLine").AddComponent<FreeRouteLineRenderer>();
            // The LineRenderer and MeshCollider are stored in the component's fields, so code that
            // loads the prefab finds them without a lookup.
            routeLine._unityEngineLineRender = routeLine.gameObject.AddComponent<LineRenderer>();
            routeLine._meshCollider = routeLine.gameObject.AddComponent<MeshCollider>();
            Resources.Register("Prefabs/FreeRouteLine", routeLine.gameObject);
        }

        /// <summary>
        /// Each call creates a new installer object and starts from a new DiContainer, so two calls
        /// share no bindings made here.
        /// </summary>
        public static DiContainer Install(TellaDorInstaller.ApplicationMode mode, GameObject hud = null)
        {
            var installer = new GameObject("Installer").AddComponent<TellaDorInstaller>();
            installer.applicationMode = mode;
            installer.hud = hud;
            installer.Install(new DiContainer());
            return installer.Container;
        }

        public static GameObject Hud(bool isVrScreen = false)
        {
            var hud = new GameObject("HUD");
            var screen = Child("VehicleDashboard", hud.transform, Vector3.zero).AddComponent<HSCR_VehicleDashboard>();
            // The private field is set by name through reflection. If the field were renamed,
            // GetField would return null and SetValue would throw a NullReferenceException.
            typeof(HSCR_VehicleDashboard).GetField("_isVrScreen", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(screen, isVrScreen);
            return hud;
        }

        /// <summary>
        /// Adds the manager type named by the string, resolved in the assembly of
        /// HSCR_VehicleDashboard under TellaDor.HUD. Every public field typed exactly Selectable
        /// gets a row with a Toggle and a colour swatch, and every public field typed exactly Text
        /// gets a Text object. The method returns the panel, not the graph, so its result can go
        /// straight to Panel.
        /// </summary>
        public static GameObject Graph(GameObject panel, string manager)
        {
            var graph = Child("Graph", panel.transform, Vector3.zero);
            var component = graph.AddComponent(typeof(HSCR_VehicleDashboard).Assembly.GetType("TellaDor.HUD." + manager));
            float shade = 0.1f;
            foreach (var field in component.GetType().GetFields().Where(f => f.FieldType == typeof(Selectable)))
            {
                var row = Child(field.Name + "Row", graph.transform, Vector3.zero);
                field.SetValue(component, Child(field.Name, row.transform, Vector3.zero).AddComponent<Toggle>());
                // The shade starts at 0.1 and rises by 0.1 per row, so the first swatch is (0.1,
                // 0.5, 0.9) and the second is (0.2, 0.5, 0.8).
                Child("Colour", row.transform, Vector3.zero).AddComponent<Image>().color = new Color(shade, 0.5f, 1f - shade);
                shade += 0.1f;
            }
            foreach (var field in component.GetType().GetFields().Where(f => f.FieldType == typeof(Text)))
            {
                field.SetValue(component, Child(field.Name, graph.transform, Vector3.zero).AddComponent<Text>());
            }
            return panel;
        }

        private static void Panel(HUDVehicleData hudData, HUDVehicleData.PanelType type, bool showInGameScreen, GameObject panel)
        {
            panel.AddComponent<CanvasGroup>();
            // Assigning by index replaces any earlier entry for the same panel type. The panel is
            // registered under "Panels/" followed by its name.
            hudData.Panels[type] = new HUDVehicleData.PanelClass { Panel = Prefab("Panels/" + panel.name, panel), ShowInGameScreen = showInGameScreen, LocalPosition = new Vector3(0.1f, 0.2f, 1f) };
        }

        private static GameObject Prefab(string path, GameObject prefab)
        {
            Resources.Register(path, prefab);
            return prefab;
        }

        private static void Infraction<T>(GameObject root, InfractionId id, Category category) where T : InfractionMonobehaviour, new()
        {
            // The child object is named after the id's enum name.
            var infraction = Child(id.ToString(), root.transform, Vector3.zero).AddComponent<T>();
            infraction.id = id;
            infraction.category = category;
            infraction.points = 5;
        }

        public static void StartEngine(VehicleBase vehicle, bool running)
        {
            // The engine state is written as an integer flag: 1 when running, 0 when not.
            vehicle.data.Set(Channel.Vehicle, VehicleData.EngineWorking, running ? 1 : 0);
        }

        public static void Collide(Transform joint, Vector3 point, Vector3 normal)
        {
            // SendMessage calls OnCollisionEnter on every component of the joint's object, which
            // includes the CollisionChecker added by Joint. The collision carries a single
            // contact.
            joint.gameObject.SendMessage("OnCollisionEnter", new Collision { contacts = new[] { new ContactPoint { point = point, normal = normal } } });
        }

        private static Transform Joint(string name, Transform parent, Vector3 localPosition)
        {
            var joint = Child(name, parent, localPosition);
            joint.AddComponent<CollisionChecker>();
            return joint.transform;
        }

        private static GameObject Child(string name, Transform parent, Vector3 localPosition)
        {
            var child = new GameObject(name);
            // Passing false to SetParent keeps local values, so the localPosition set next is
            // relative to the parent.
            child.transform.SetParent(parent, false);
            child.transform.localPosition = localPosition;
            return child;
        }
    }

    /// <summary>
    /// Plays the part of VPP's starter: the engine runs once the key reaches ignite, and stops with the key off.
    /// </summary>
    public class Starter : MonoBehaviour
    {
        private void Update()
        {
            var vehicle = GetComponent<VehicleBase>();
            // A key value of zero leaves the engine state untouched. A positive value sets
            // EngineWorking to 1 and a negative value sets it to 0.
            int key = vehicle.data.Get(Channel.Input, InputData.Key);
            if (key != 0) Scene.StartEngine(vehicle, key > 0);
        }
    }
}
