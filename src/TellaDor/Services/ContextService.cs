/*
 * Keeps the infraction list and point settings of the exercise last passed to SetExercise. Both
 * stay null until that call.
 */
using TellaDor.Services.Infraction;

namespace TellaDor.Services
{
    public class ContextService : IContextService
    {
        public InfractionData[] ExerciseInfractions { get; private set; }
        public ExercisePoints ExercisePoints { get; private set; }

        public void SetExercise(IExerciseConfiguration exerciseConfiguration)
        {
            ExerciseInfractions = exerciseConfiguration.Infractions;
            ExercisePoints = exerciseConfiguration.Points;
        }
    }
}
