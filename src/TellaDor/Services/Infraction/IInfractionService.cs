/*
 * Contract for a scene-level infraction tracker with two scores, security and efficiency, whose
 * maximums are settable and whose current values are read-only. It is initialized with an exercise
 * configuration and later finalized, counts infractions by category or by id, lets callbacks
 * subscribe to each infraction and to point updates, and keeps a display flag.
 */
using System;
using System.Collections.Generic;

namespace TellaDor.Services.Infraction
{
    public interface IInfractionService : IService
    {
        int SecurityMaxPoints { get; set; }
        int EfficiencyMaxPoints { get; set; }
        int SecurityCurrentPoints { get; }
        int EfficiencyCurrentPoints { get; }
        void InitializeInScene(IExerciseConfiguration exerciseConfiguration);
        void FinalizeInScene();
        void OnExerciseEndInScene();
        int Count(Category category);
        int Count(InfractionId id);
        void SubscribeAnyInfraction(Action<InfractionEventData> callback);
        void UnSubscribeAnyInfraction(Action<InfractionEventData> callback);
        void SubscribeInfractionPoints(Action<InfractionPointsData> onInfractionPoints);
        void UnSubscribeInfractionPoints(Action<InfractionPointsData> onInfractionPoints);
        void SetDisplayInfractions(bool display);
        bool GetDisplayInfractions();
        List<InfractionEventData> GetInfractionList();
    }
}
