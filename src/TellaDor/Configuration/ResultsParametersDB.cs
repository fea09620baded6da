/*
 * Result parameters, each holding a key and descriptions keyed by id.
 */
using System.Collections.Generic;

namespace TellaDor.Configuration
{
    public class ResultsParametersDB
    {
        public class ResultsParameter
        {
            public string key { get; set; }
            public Dictionary<string, string> descriptions { get; set; }

            public string GetDescriptionById(string id)
            {
                // An unknown id is returned as its own description.
                return descriptions.TryGetValue(id, out var description) ? description : id;
            }
        }

        public List<ResultsParameter> Parameters { get; set; }
    }
}
