/*
 * Contract for what an exercise load needs: the vehicle resource name, infraction entries and
 * points.
 */
using TellaDor.Services.Infraction;

namespace TellaDor.Services
{
    public interface IExerciseConfiguration
    {
        string Vehicle { get; }
        InfractionData[] Infractions { get; }
        ExercisePoints Points { get; }
    }
}
