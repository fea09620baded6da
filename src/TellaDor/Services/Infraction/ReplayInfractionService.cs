/*
 * Supplies recorded infractions to the rest of the game during replay. It finds the replay players
 * in the scene, copies their recorded event list and relays their infraction and point events
 * through the same IInfractionService interface used in live play. InitializeInScene wires the
 * event player, then the points player, then marks the service ready. Either player may be absent,
 * and that stream then stays silent. OnExerciseEndInScene detaches from both players.
 */
using System;
using System.Collections.Generic;
using TellaDor.Configuration;
using TellaDor.Services.Replay;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class ReplayInfractionService : MonoService, IInfractionService
    {
        [Inject]
        private IConfiguration _configuration;

        private bool _displayInfractions;
        private ReplayInfractionPlayer _replayInfractionPlayer;
        /// <summary>
        /// Snapshot of the recorded events taken at initialization; GetInfractionList hands out
        /// copies.
        /// </summary>
        private List<InfractionEventData> _infractionEventDataList = new List<InfractionEventData>();
        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;
        private event Action<InfractionEventData> OnAnyInfraction;
        private event Action<InfractionPointsData> OnInfractionPoints;
        private ReplayInfractionPointsPlayer _replayInfractionPointsPlayer;
        public int SecurityMaxPoints { get; set; }
        public int EfficiencyMaxPoints { get; set; }
        public int SecurityCurrentPoints { get; private set; }
        public int EfficiencyCurrentPoints { get; private set; }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            if (CheckInstance())
            {
                OnServiceFailed?.Invoke(this, ServiceInitializationError.ServiceAlreadyInitialized, 1, string.Format("Service {0} has been instanced twice", ServiceName));
                return;
            }

            _displayInfractions =  _configuration.ProductModel.ProductInfractionsNotification;

            InitInfractionList();
            InitInfractionPoints();
            NotifyIsReady();
        }

        private void NotifyIsReady()
        {
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }
        
        public void FinalizeInScene()
        {
            _infractionEventDataList.Clear();
            // Leaves an empty list for the next initialization.
            _infractionEventDataList = new List<InfractionEventData>();
        }

        public void InitInfractionList()
        {
            // FindObjectOfType returns an active instance or null; with none, no events are
            // relayed and the list stays empty.
            _replayInfractionPlayer = FindObjectOfType<ReplayInfractionPlayer>();
            if (_replayInfractionPlayer == null)
            {
                return;
            }
            // AddRange copies the entries present now; entries added to the player's list later do
            // not appear here.
            _infractionEventDataList.AddRange(_replayInfractionPlayer.InfractionEventDataList);
            _replayInfractionPlayer.OnAnyInfraction += ReplayInfractionPlayerOnAnyInfraction;
        }

        private void InitInfractionPoints()
        {
            _replayInfractionPointsPlayer = FindObjectOfType<ReplayInfractionPointsPlayer>();
            if (_replayInfractionPointsPlayer == null)
            {
                return;
            }

            _replayInfractionPointsPlayer.OnInfractionPoints += ReplayInfractionPlayerOnInfractionPoints;
        }

        private void ReplayInfractionPlayerOnAnyInfraction(InfractionEventData infractionEventData)
        {
            OnAnyInfraction?.Invoke(infractionEventData);
        }
        
        /// <summary>
        /// Stores the recorded totals first, then relays a new data object built from them rather
        /// than the one received.
        /// </summary>
        private void ReplayInfractionPlayerOnInfractionPoints(InfractionPointsData infractionPointsData)
        {
            SecurityCurrentPoints = infractionPointsData.CurrentSecurityPoints;
            EfficiencyCurrentPoints = infractionPointsData.CurrentEfficiencyPoints;
            OnInfractionPoints?.Invoke(new InfractionPointsData(SecurityCurrentPoints, EfficiencyCurrentPoints));
        }

        /// <summary>
        /// Returns a copy, so callers cannot change the stored list.
        /// </summary>
        public List<InfractionEventData> GetInfractionList()
        {
            return new List<InfractionEventData>(_infractionEventDataList);
        }
        
        /// <summary>
        /// Fixed value: replay keeps no per-category counts.
        /// </summary>
        public int Count(Category category)
        {
            return -1;
        }

        public void SubscribeAnyInfraction(Action<InfractionEventData> callback)
        {
            OnAnyInfraction += callback;
        }

        public void UnSubscribeAnyInfraction(Action<InfractionEventData> callback)
        {
            OnAnyInfraction -= callback;
        }

        public void SubscribeInfractionPoints(Action<InfractionPointsData> onInfractionPoints)
        {
            OnInfractionPoints += onInfractionPoints;
        }

        public void UnSubscribeInfractionPoints(Action<InfractionPointsData> onInfractionPoints)
        {
            OnInfractionPoints -= onInfractionPoints;
        }

        /// <summary>
        /// The null checks cover players that were not found at initialization.
        /// </summary>
        public void OnExerciseEndInScene()
        {
            IsServiceReady = false;
            if (_replayInfractionPlayer != null)
            {
                _replayInfractionPlayer.OnAnyInfraction -= ReplayInfractionPlayerOnAnyInfraction;
            }
            if (_replayInfractionPointsPlayer != null)
            {
                _replayInfractionPointsPlayer.OnInfractionPoints -= ReplayInfractionPlayerOnInfractionPoints;
            }
        }

        /// <summary>
        /// Returns 0 for every ID.
        /// </summary>
        public int Count(InfractionId id)
        {
            return 0;
        }

        public void SetDisplayInfractions(bool display)
        {
            _displayInfractions = display;
        }

        public bool GetDisplayInfractions()
        {
            return _displayInfractions;
        }
    }
}
