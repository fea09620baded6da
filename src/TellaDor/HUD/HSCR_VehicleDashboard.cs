/*
 * A HUD screen that spawns the vehicle's dashboard panel prefabs as its children when shown. A
 * normal screen gets the DASHBOARD, DASHBOARD2 and DASHBOARD3 panels. A VR screen gets the
 * DASHBOARD_VR panels, on a pivot attached to the vehicle model. In touch-screen mode, showing
 * only sends the vehicle's touch-screen dashboard index to the output service, and hiding sends 0.
 * When a panel is placed into the game screen, every spawned panel is faded with the camera pivot,
 * and HideScreen removes the camera subscription that ShowScreen added.
 */
using TellaDor.Services;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VehicleDynamics;
using VRUILeapInteractionManager;
using Zenject;

namespace TellaDor.HUD
{
    public class HSCR_VehicleDashboard : AbstractHScreen
    {
        /// <summary>
        /// This factory is optional and may be null, in which case no leap interaction is created
        /// for the spawned panels.
        /// </summary>
        [InjectOptional] private VRUILeapInteractionManagerFactory _leapInteractSystemFactory;
        /// <summary>
        /// This flag picks the VR path in both ShowScreen and GetRootPivot.
        /// </summary>
        [SerializeField] private bool _isVrScreen = false;
        public override bool IsVRScreen => _isVrScreen;

        [Inject] IVehicleService _vehicleService;
        [Inject] IAWSCameraService cameraService;
        [Inject] IOutputService _outputService;

        /// <summary>
        /// Parses the "Product_Dashboard_screen" setting as an int. A value that doesn't parse,
        /// such as "abc", gives -1, and ShowScreen treats -1 as meaning this screen has no monitor.
        /// </summary>
        public override int GetMonitorIndexForThisScreen()
        {
            int i;
            if (int.TryParse(_configuration.GetStrValue("Product_Dashboard_screen"), out i))
            {
                return i;
            }
            else
            {
                return -1;
            }
        }
        public override bool MustShowMonitorBackground() => false;

        /// <summary>
        /// For a VR screen, each call spawns and returns a new pivot. Otherwise the screen's own
        /// transform is the root.
        /// </summary>
        public override Transform GetRootPivot()
        {
            var pivot = transform;
            if (this.IsVRScreen)
            {
                pivot = SpawnPivotVR().transform;
            }
            return pivot;
        }

        public override string GetMaterialBackgroundName()
        {
            return "mat_background";
        }

        /// <summary>
        /// Starts true and is set to false by SpawnDashboards when any panel is placed into the
        /// game screen. ShowScreen and HideScreen both check it, so the camera event is subscribed
        /// and unsubscribed in pairs.
        /// </summary>
        bool _isDashboardFull = true;
        /// <summary>
        /// Filled only when the dashboard isn't full. The camera pivot handler sets the alpha of
        /// every group in this list.
        /// </summary>
        private List<CanvasGroup> _dashboardCanvasGroup = new List<CanvasGroup>();

        public override void ShowScreen(object screenData)
        {
            // In touch-screen mode the method returns before the monitor check, so no panel is
            // spawned.
            if (UsesTouchScreen())
            {
                _outputService.ChangeBabelModuleParameter(BabelDeviceType.numConfigHud, _vehicleService.StaticInfo.HudData.TouchScreenDashboardIndex);
                return;
            }

            if(GetMonitorIndexForThisScreen() == -1)
            {
                // Destroys this component right away, not its GameObject, and nothing is spawned.
                DestroyImmediate(this);
                return;
            }

            // For VR, show only VR dashboard for screen test reasons
            List<GameObject> dashboards = this.IsVRScreen? SpawnDashboardsVr() : SpawnDashboards();

            // This check must come after spawning, because SpawnDashboards is what clears
            // _isDashboardFull.
            if (!_isDashboardFull)
            {
                cameraService.OnCameraPivotChanged += CameraServiceOnCameraPivotChanged;
                foreach (var dashboardInstance in dashboards)
                {
                    _dashboardCanvasGroup.Add(dashboardInstance.GetComponent<CanvasGroup>());
                }
            }
            
            foreach (var dashboardInstance in dashboards)
            {
                ShowScreenChildInstance(dashboardInstance);
            }

            // Makes one Create call per dashboard instance, passing the AbstractHComponent
            // children in that instance that implement IVRLeapInteractable.
            if (_leapInteractSystemFactory != null)
            {
                foreach (var dashboardInstance in dashboards)
                {
                    IVRLeapInteractable[] interactables = dashboardInstance.GetComponentsInChildren<AbstractHComponent>().OfType<IVRLeapInteractable>().ToArray();
                    _leapInteractSystemFactory.Create(interactables);
                }
            }
        }

        private void CameraServiceOnCameraPivotChanged(ILogicCamera camera, AWSCamera.Pivot pivot, AWSCamera.PIVOT_TYPE type)
        {
            foreach (var dashboardCg in _dashboardCanvasGroup)
            {
                // Panels are fully opaque only for the DRIVING pivot type and fully transparent
                // for every other type.
                dashboardCg.alpha = type.Equals(AWSCamera.PIVOT_TYPE.DRIVING)?1f:0f;
            }
        }

        private List<GameObject> SpawnDashboards()
        {
            List<GameObject> dashboards = new List<GameObject>();

            foreach (var hudDataPanel in _vehicleService.StaticInfo.HudData.Panels)
            {
                // DASHBOARD_VR panels are left out here; only SpawnDashboardsVr creates them.
                if (hudDataPanel.Key == HUDVehicleData.PanelType.DASHBOARD || hudDataPanel.Key == HUDVehicleData.PanelType.DASHBOARD2 || hudDataPanel.Key == HUDVehicleData.PanelType.DASHBOARD3)
                {

                    var dashboardInstance = container.InstantiatePrefab(hudDataPanel.Value.Panel);
                    // Assigning parent keeps the prefab's world position, and only the rotation is
                    // reset. Position and scale are overwritten only for panels placed into the
                    // game screen.
                    dashboardInstance.transform.parent = this.transform;
                    dashboardInstance.transform.localRotation = Quaternion.identity;

                    // A panel goes into the game screen only when it asks for it and the
                    // "Configuration_HasDashboardScreen" setting is exactly 0.
                    if (hudDataPanel.Value.ShowInGameScreen && _configuration.GetFloatValue("Configuration_HasDashboardScreen") == 0f)
                    {
                        _isDashboardFull = false;
                        UpdatePosition(hudDataPanel, dashboardInstance);
                        UpdateScale(hudDataPanel, dashboardInstance);
                    }

                    dashboards.Add(dashboardInstance);
                }
            }

            return dashboards;
        }


        /// <summary>
        /// Starts from the panel's LocalPosition. The X setting plus the vehicle offset is added to
        /// x, but the Y setting plus its offset replaces y. A setting of 0 leaves its axis alone,
        /// vehicle offset included. For example, LocalPosition (0.2, 0.5, 1) with PosX 0.1,
        /// OffsetPosX 0.05, PosY 0.3 and OffsetPosY 0.02 gives (0.35, 0.32, 1).
        /// </summary>
        private void UpdatePosition(KeyValuePair<HUDVehicleData.PanelType, HUDVehicleData.PanelClass> hudDataPanel, GameObject instance)
        {
            var pos = new Vector3(hudDataPanel.Value.LocalPosition.x, hudDataPanel.Value.LocalPosition.y, hudDataPanel.Value.LocalPosition.z);
            DashboardSettings.Settings motorVehicleSettings = _vehicleService.StaticInfo.MotorVehicle.SerializedSettings.DashboardSettings;

            float posX = _configuration.GetFloatValue("Configuration_DashboardPosX");
            if (posX != 0)
            {
                pos.x += posX + motorVehicleSettings.OffsetPosX;
            }

            float posY = _configuration.GetFloatValue("Configuration_DashboardPosY");
            if (posY != 0)
            {
                pos.y = posY + motorVehicleSettings.OffsetPosY;
            }

            instance.transform.localPosition = pos;
        }

        /// <summary>
        /// A scale setting of 1 counts as not set, and the panel's own LocalScale is used. Any
        /// other value, 0 included, gives a uniform x and y scale with z kept at 1; for example,
        /// 0.8 gives (0.8, 0.8, 1).
        /// </summary>
        private void UpdateScale(KeyValuePair<HUDVehicleData.PanelType, HUDVehicleData.PanelClass> hudDataPanel , GameObject instance)
        {
            float scale = _configuration.GetFloatValue("Configuration_DashboardScale");
            if (scale != 1f)
            {
                instance.transform.localScale = new Vector3(scale, scale, 1);
            }
            else
            {
                instance.transform.localScale = hudDataPanel.Value.LocalScale;
            }
        }

        private bool UsesTouchScreen()
        {
            // Any exception from reading the setting is treated as touch-screen mode being off.
            try
            {
                return _configuration.GetIntValue("Configuration_Uses_TouchScreenDashboards") != 0;
            }
            catch
            {
                return false;
            }
        }

        private List<GameObject> SpawnDashboardsVr()
        {
            List<GameObject> dashboards = new List<GameObject>();

            // Returns an empty list unless VR is active and this is a VR screen. Each VR panel is
            // set to zero position, identity rotation and unit scale relative to this screen.
            if (_GUIService.IsVRActive && this.IsVRScreen)
            {
                foreach (var hudDataPanel in _vehicleService.StaticInfo.HudData.Panels)
                {
                    if (hudDataPanel.Key == HUDVehicleData.PanelType.DASHBOARD_VR)
                    {
                        var dashboardInstance = container.InstantiatePrefab(hudDataPanel.Value.Panel);
                        dashboardInstance.transform.parent = this.transform;
                        dashboardInstance.transform.localPosition = Vector3.zero;
                        dashboardInstance.transform.localRotation = Quaternion.identity;
                        dashboardInstance.transform.localScale = Vector3.one;
                        dashboards.Add(dashboardInstance);
                    }
                }
            }

            return dashboards;
        }

        /// <summary>
        /// Spawn a pivot for the UI with the same content/hiearchy as the one set on the DashboardData
        /// like this the UI can work and be separate from the movement of the main model and
        /// the other vr screens.
        /// </summary>
        private GameObject SpawnPivotVR()
        {
            var pivotInfo = _vehicleService.StaticInfo.HudData.pivotDashboardVR;
            // These read the prefab's world-space pose. They are applied only when the vehicle
            // model has no HandlebarDescriptor.
            var pivotLocalPositionInitial = pivotInfo.transform.position;
            var pivotLocalRotationInitial = pivotInfo.transform.rotation;

            var uiPivot = container.InstantiatePrefab(pivotInfo);
            var pos = uiPivot.transform.localPosition;
            var rot = uiPivot.transform.localRotation;

            // With a handlebar, the local pose read from the new instance is written back after
            // parenting, because assigning parent keeps the world pose.
            HandlebarDescriptor hook = _vehicleService.MainVehicle.Model3D.GetComponent<HandlebarDescriptor>();
            if (hook)
            {
                uiPivot.transform.parent = hook.handlebar;
                uiPivot.transform.localPosition = pos;
                uiPivot.transform.localRotation = rot;

            }
            else
            {
                // Without a handlebar, the pivot goes under the camera pivot parent if the model
                // has one, or else under the model root. It then gets the pose read from the
                // prefab.
                var cameraParent = _vehicleService.MainVehicle.Model3D.GetComponent<CameraParentDescriptor>();
                if (cameraParent != null)
                {
                    uiPivot.transform.SetParent(cameraParent.CameraPivotParent.transform);
                }
                else
                {
                    uiPivot.transform.SetParent(_vehicleService.MainVehicle.Model3D.transform);
                }

                uiPivot.transform.localPosition = pivotLocalPositionInitial;
                uiPivot.transform.localRotation = pivotLocalRotationInitial;
            }

            return uiPivot;
        }

        /// <summary>
        /// Does nothing for this screen.
        /// </summary>
        public override void GoBack()
        {
        }

        /// <summary>
        /// Does nothing for this screen.
        /// </summary>
        public override void GoFront()
        {
        }

        public override void HideScreen()
        {
            base.HideScreen();
            
            // Uses the same flag that ShowScreen checked, so the handler is removed only when it
            // was added.
            if (!_isDashboardFull)
            {
                cameraService.OnCameraPivotChanged -= CameraServiceOnCameraPivotChanged;
            }

            // Resets the dashboard parameter that ShowScreen set in touch-screen mode.
            if (UsesTouchScreen())
            {
                _outputService.ChangeBabelModuleParameter(BabelDeviceType.numConfigHud, 0);
            }
        }
    }
}
