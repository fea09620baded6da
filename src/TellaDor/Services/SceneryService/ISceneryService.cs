/*
 * Scenery service contract bound by the installer; it declares no members.
 */
namespace TellaDor.Services.SceneryService
{
    public interface ISceneryService
    {
    }
}
