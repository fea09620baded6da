/*
 * Base for MonoBehaviour services, named by their runtime type name; CheckInstance defers to the
 * injected ServiceHelper.
 */
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    public abstract class MonoService : MonoBehaviour, IService
    {
        [Inject]
        private ServiceHelper _serviceHelper;

        public string ServiceName => GetType().Name;
        public bool IsServiceReady { get; protected set; }
        public abstract event ServiceReady OnServiceReady;
        public abstract event ServiceInitializationFailed OnServiceFailed;

        /// <summary>
        /// This also registers the name: the first call returns false and every later call returns
        /// true.
        /// </summary>
        protected bool CheckInstance()
        {
            return _serviceHelper.IsAlreadyInitialized(this);
        }
    }
}
