/*
 * Drives the exercise lifecycle across the injected services. LoadExercise sets the context first,
 * then initializes the vehicle and infraction services with the same configuration, shows the HUD
 * and starts the timer, and raises OnLoadComplete only after all of these. EndExercise only
 * notifies the infraction service; UnloadExercise hides the HUD and then finalizes the infraction
 * service.
 */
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

        [Inject]
        private IGUIService _guiService;

        public event Action OnLoadComplete;

        public void LoadExercise(IExerciseConfiguration exerciseConfiguration)
        {
            _contextService.SetExercise(exerciseConfiguration);
            // The bound VehicleService spawns the vehicle inside this call, so the vehicle exists
            // before infractions initialize.
            _vehicleService.InitializeInScene(exerciseConfiguration);
            _infractionService.InitializeInScene(exerciseConfiguration);
            _guiService.ShowHUD();
            _exerciseTime.StartExercise();
            OnLoadComplete?.Invoke();
        }

        public void EndExercise()
        {
            _infractionService.OnExerciseEndInScene();
        }

        public void UnloadExercise()
        {
            _guiService.HideHUD();
            _infractionService.FinalizeInScene();
        }
    }
}
