/*
 * Records service names. IsAlreadyInitialized is false on a name's first call and true after that,
 * because HashSet.Add rejects repeats.
 */
using System.Collections.Generic;

namespace TellaDor.Services
{
    public class ServiceHelper
    {
        private readonly HashSet<string> initializedServices = new HashSet<string>();

        public bool IsAlreadyInitialized(IService service)
        {
            return !initializedServices.Add(service.ServiceName);
        }
    }
}
