/*
 * Common service contract: a name, a ready flag, and ready or failed events; a failure carries the
 * service, an error kind, an integer code and a message.
 */
namespace TellaDor.Services
{
    public delegate void ServiceReady(IService service);

    public delegate void ServiceInitializationFailed(IService service, ServiceInitializationError error, int code, string message);

    public enum ServiceInitializationError
    {
        ServiceAlreadyInitialized
    }

    public interface IService
    {
        string ServiceName { get; }
        bool IsServiceReady { get; }
        event ServiceReady OnServiceReady;
        event ServiceInitializationFailed OnServiceFailed;
    }
}
