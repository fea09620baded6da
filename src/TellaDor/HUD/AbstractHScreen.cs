/*
 * Base class for HUD screens. Subclasses decide the monitor, pivot and background and implement
 * show and navigation. The injected fields stay unset until a container injects the screen, which
 * GUIService.ShowHUD does before calling ShowScreen. Panels that a subclass shows through
 * ShowScreenChildInstance are tracked so that HideScreen can destroy them all.
 */
using System.Collections.Generic;
using TellaDor.Configuration;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
    public abstract class AbstractHScreen : MonoBehaviour
    {
        [Inject] protected IConfiguration _configuration;
        [Inject] protected IGUIService _GUIService;
        [Inject] protected DiContainer container;

        private readonly List<GameObject> _childInstances = new List<GameObject>();

        public IReadOnlyList<GameObject> ChildInstances => _childInstances;

        public virtual bool IsVRScreen => false;

        public abstract int GetMonitorIndexForThisScreen();
        public abstract bool MustShowMonitorBackground();
        public abstract Transform GetRootPivot();
        public abstract string GetMaterialBackgroundName();
        public abstract void ShowScreen(object screenData);
        public abstract void GoBack();
        public abstract void GoFront();

        public virtual void HideScreen()
        {
            // Each tracked instance is destroyed and the list is then cleared, so ChildInstances
            // is empty afterwards.
            foreach (var instance in _childInstances) Destroy(instance);
            _childInstances.Clear();
        }

        protected void ShowScreenChildInstance(GameObject instance)
        {
            // The instance is activated before it is tracked.
            instance.SetActive(true);
            _childInstances.Add(instance);
        }
    }
}
