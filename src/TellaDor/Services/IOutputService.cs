/*
 * Sets integer parameters on Babel devices, keyed by the BabelDeviceType enum.
 */
namespace TellaDor.Services
{
    public enum BabelDeviceType
    {
        numConfigHud
    }

    public interface IOutputService
    {
        void ChangeBabelModuleParameter(BabelDeviceType parameter, int value);
    }
}
