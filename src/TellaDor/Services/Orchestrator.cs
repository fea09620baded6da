using System;
using TellaDor.Services.Infraction;
using Zenject;

namespace TellaDor.Services
{
    public class Orchestrator : IOrchestrator
    {
        [Inject]
        private IContextService _contextService;

        [Inject]
        private IVehicleService _vehicleService;

        [Inject]
        private IInfractionService _infractionService;

        [Inject]
        private ExerciseTimeManager _exerciseTime;

        public event Action OnLoadComplete;

        public void LoadExercise(IExerciseConfiguration exerciseConfiguration)
        {
            _contextService.SetExercise(exerciseConfiguration);
            _vehicleService.InitializeInScene(exerciseConfiguration);
            _infractionService.InitializeInScene(exerciseConfiguration);
            _exerciseTime.StartExercise();
            OnLoadComplete?.Invoke();
        }

        public void EndExercise()
        {
            _infractionService.OnExerciseEndInScene();
        }

        public void UnloadExercise()
        {
            _infractionService.FinalizeInScene();
        }
    }
}
