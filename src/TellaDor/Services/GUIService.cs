/*
 * Shows and hides the HUD screens found under the HUD object. Each screen is injected from the
 * container, moved under its root pivot and then shown. Only screens still alive afterwards are
 * kept, so that HideHUD can hide them.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.Configuration;
using TellaDor.HUD;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    public class GUIService : IGUIService
    {
        private readonly DiContainer _container;
        private readonly GameObject _hud;
        private readonly List<AbstractHScreen> _shownScreens = new List<AbstractHScreen>();

        public GUIService(DiContainer container, GameObject hud)
        {
            _container = container;
            _hud = hud;
        }

        /// <summary>
        /// VR counts as active when the integer configuration value is anything other than 0.
        /// </summary>
        public bool IsVRActive => _container.Resolve<IConfiguration>().GetIntValue("Configuration_VRActive") != 0;

        public void ShowHUD()
        {
            // Without a HUD object, showing does nothing.
            if (_hud == null) return;
            foreach (var screen in _hud.GetComponentsInChildren<AbstractHScreen>())
            {
                // Injection comes first because GetRootPivot and ShowScreen may use the injected
                // fields.
                _container.Inject(screen);
                var pivot = screen.GetRootPivot();
                // Passing false keeps the screen's local transform relative to its new pivot.
                if (pivot != screen.transform) screen.transform.SetParent(pivot, false);
                screen.ShowScreen(null);
                // Unity's implicit bool check skips screens destroyed during ShowScreen.
                if (screen) _shownScreens.Add(screen);
            }
        }

        public void HideHUD()
        {
            // Screens destroyed since they were shown are skipped, and the list is emptied either
            // way.
            foreach (var screen in _shownScreens.Where(screen => screen)) screen.HideScreen();
            _shownScreens.Clear();
        }
    }
}
