/*
 * Exercise context: the infraction list and the point settings held as strings as read from the
 * exercise JSON.
 */
using TellaDor.Services.Infraction;

namespace TellaDor.Services
{
    public class ExercisePoints
    {
        public string SecurityPoints { get; set; }
        public string EfficiencyPoints { get; set; }
    }

    public interface IContextService
    {
        InfractionData[] ExerciseInfractions { get; }
        ExercisePoints ExercisePoints { get; }
        void SetExercise(IExerciseConfiguration exerciseConfiguration);
    }
}
