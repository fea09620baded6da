/*
 * Per-vehicle HUD data: the panels for each dashboard type, the touch-screen index and the VR
 * dashboard pivot.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.HUD
{
    public class HUDVehicleData : ScriptableObject
    {
        public enum PanelType
        {
            DASHBOARD,
            DASHBOARD2,
            DASHBOARD3,
            DASHBOARD_VR
        }

        public class PanelClass
        {
            public GameObject Panel;
            public bool ShowInGameScreen;
            public Vector3 LocalPosition;
            /// <summary>
            /// The scale defaults to one unless it is set.
            /// </summary>
            public Vector3 LocalScale = Vector3.one;
        }

        /// <summary>
        /// Keyed by panel type, so each type holds at most one panel.
        /// </summary>
        public Dictionary<PanelType, PanelClass> Panels = new Dictionary<PanelType, PanelClass>();
        public int TouchScreenDashboardIndex;
        public GameObject pivotDashboardVR;
    }
}
