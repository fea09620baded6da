/*
 * Base class for services. It reports a name and a ready flag, and it declares ready and failure
 * events that subclasses must implement. Duplicate-instance checks are passed to the ServiceHelper
 * supplied at construction.
 */
namespace TellaDor.Services
{
    public abstract class AbstractService : IService
    {
        /// <summary>
        /// The {0} placeholder is meant to be filled by string.Format, typically with the service
        /// name.
        /// </summary>
        protected const string SERVICE_INITIALIZED_TWICE_ERRMSG = "Service {0} has been instanced twice";

        private readonly ServiceHelper _serviceHelper;

        protected AbstractService(ServiceHelper serviceHelper)
        {
            _serviceHelper = serviceHelper;
        }

        /// <summary>
        /// This uses the runtime type, so it gives the subclass name.
        /// </summary>
        public string ServiceName => GetType().Name;
        public bool IsServiceReady { get; protected set; }
        public abstract event ServiceReady OnServiceReady;
        public abstract event ServiceInitializationFailed OnServiceFailed;

        protected bool CheckInstance()
        {
            return _serviceHelper.IsAlreadyInitialized(this);
        }
    }
}
