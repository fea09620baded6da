/*
 * Read access to product configuration. SetValue on the class is not part of this interface.
 */
namespace TellaDor.Configuration
{
    public interface IConfiguration
    {
        ProductModel ProductModel { get; }
        ResultsParametersDB ResultsParametersDB { get; }
        string GetStrValue(string key);
        float GetFloatValue(string key);
        int GetIntValue(string key);
        T GetSetting<T>();
    }
}
