/*
 * Scenery service implementation with no members, bound as a singleton.
 */
namespace TellaDor.Services.SceneryService
{
    public class SceneryService : ISceneryService
    {
    }
}
