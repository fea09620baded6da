/*
 * Loads Data/Product.json from the application's base directory once, in the constructor, and
 * keeps its root element. Named settings are deserialized from that element, and the "Values"
 * object is copied into a string dictionary that the typed getters parse with the invariant
 * culture. Results.json is deserialized separately into ResultsParametersDB. Either file being
 * absent makes the constructor throw.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace TellaDor.Configuration
{
    public class Configuration : IConfiguration
    {
        private const string ProductFile = "Data/Product.json";
        private const string ResultsFile = "Data/Results.json";

        private readonly JsonElement _product;
        private readonly Dictionary<string, string> _values;

        public ProductModel ProductModel { get; }
        public ResultsParametersDB ResultsParametersDB { get; }

        public Configuration()
        {
            _product = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, ProductFile))).RootElement;
            // If Product.json has no Values property, GetSetting returns the default, which leaves
            // _values null.
            _values = GetSetting<Dictionary<string, string>>("Values");
            ProductModel = GetSetting<ProductModel>();
            ResultsParametersDB = JsonSerializer.Deserialize<ResultsParametersDB>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, ResultsFile)));
        }

        public string GetStrValue(string key)
        {
            // A missing key throws, and the message names the key.
            if (!_values.TryGetValue(key, out var value)) throw new KeyNotFoundException($"No configuration value {key}");
            return value;
        }

        public void SetValue(string key, string value)
        {
            _values[key] = value;
        }

        public float GetFloatValue(string key)
        {
            // The invariant culture means "0.5" parses as one half whatever the machine's locale.
            return float.Parse(GetStrValue(key), CultureInfo.InvariantCulture);
        }

        public int GetIntValue(string key)
        {
            return int.Parse(GetStrValue(key), CultureInfo.InvariantCulture);
        }

        public T GetSetting<T>()
        {
            // The property name is the type's simple name, so GetSetting<ProductModel>() reads the
            // "ProductModel" property.
            return GetSetting<T>(typeof(T).Name);
        }

        private T GetSetting<T>(string name)
        {
            // A missing property yields default(T), which is null for class types.
            return _product.TryGetProperty(name, out var setting) ? setting.Deserialize<T>() : default;
        }
    }
}
