/*
 * Keeps the last value set for each Babel device parameter; setting it again overwrites the value,
 * and BabelParameters is a read-only live view of the same dictionary.
 */
using System.Collections.Generic;

namespace TellaDor.Services
{
    public class OutputService : IOutputService
    {
        private readonly Dictionary<BabelDeviceType, int> _babelParameters = new Dictionary<BabelDeviceType, int>();

        public IReadOnlyDictionary<BabelDeviceType, int> BabelParameters => _babelParameters;

        public void ChangeBabelModuleParameter(BabelDeviceType parameter, int value)
        {
            _babelParameters[parameter] = value;
        }
    }
}
