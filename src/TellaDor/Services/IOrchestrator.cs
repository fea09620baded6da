/*
 * Exercise lifecycle contract: load with a configuration, end, unload, plus a load-complete event.
 */
using System;

namespace TellaDor.Services
{
    public interface IOrchestrator
    {
        event Action OnLoadComplete;
        void LoadExercise(IExerciseConfiguration exerciseConfiguration);
        void EndExercise();
        void UnloadExercise();
    }
}
