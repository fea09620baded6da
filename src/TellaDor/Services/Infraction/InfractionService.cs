/*
 * Runs the infraction detectors on the server side. It chooses which infraction components under
 * the Infractions root stay active and hooks their OnInfraction events. For each infraction it
 * deducts points in that category and sends the infraction and the new totals to other peers.
 * InitializeInScene must run first: it builds the filtered set, reads the maximum points and hooks
 * the orchestrator and vehicle spawn events, while detectors are registered in _infractions only
 * once the orchestrator reports load complete. While a vehicle spawns, registered detectors are
 * switched off, and they are switched back on two seconds after the spawn completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Configuration;
using TellaDor.Services.Network.Messages;
using TellaDor.Services.SceneryService;
using UnityEngine;
using UnityEngine.Networking;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class InfractionService : AbstractService, IInfractionService
    {
        [Inject]
        private IVehicleService vehicleService;

        [Inject]
        private ISceneryService _sceneryService;

        [Inject]
        private IOrchestrator orchestrator;

        [Inject]
        private IConfiguration _configuration;

        [Inject]
        private IFactory<Infractions> _infractionFactory;

        [Inject]
        private INetworkMessageService _netMessage;

        [Inject]
        private ExerciseTimeManager _smkTime;

        [Inject]
        protected IContextService _contextService;

        [Inject]
        protected ICoroutineService _coroutineService;


        /// <summary>
        /// Root created by the factory; its GameObject holds the InfractionMonobehaviour detectors
        /// as children, and it records the count and set of enabled infraction types.
        /// </summary>
        private Infractions infractions;
        /// <summary>
        /// Infraction IDs and optional point values for the current exercise, as three-digit
        /// strings; null means free practice, which switches filtering to the scenery, basic and
        /// product filters.
        /// </summary>
        private InfractionData[] exerciseInfractions;
        /// <summary>
        /// Filled only in InitInfractionList after load completes; Dictionary.Add throws
        /// ArgumentException on a repeated ID.
        /// </summary>
        private Dictionary<InfractionId, IInfraction> _infractions = new Dictionary<InfractionId, IInfraction>();
        /// <summary>
        /// In exercise mode this is a deferred LINQ query, so every enumeration re-runs the ID
        /// match over the component array captured during filtering.
        /// </summary>
        private IEnumerable<IInfraction> _filteredInfractions;
        private bool _displayInfractions;
        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;
        private event Action<InfractionEventData> OnAnyInfraction;
        private event Action<InfractionPointsData> OnInfractionPoints;
        /// <summary>
        /// The maximum and starting current points come from the exercise context and stay 0 when
        /// either value is missing there.
        /// </summary>
        public int SecurityMaxPoints { get; set; }
        public int EfficiencyMaxPoints { get; set; }
        /// <summary>
        /// Reduced by each infraction's Points with no lower bound, so the totals can go negative.
        /// </summary>
        public int SecurityCurrentPoints { get; private set; }
        public int EfficiencyCurrentPoints { get; private set; }
        /// <summary>
        /// Both messages are created on the first infraction and reused for every later send.
        /// </summary>
        private InfractionNetMessage _infractionMessage;
        private InfractionPointsNetMessage _infractionPointsMessage;
        /// <summary>
        /// Exercise IDs whose presence pulls in the GeneralCollision detector even when the
        /// exercise does not list it.
        /// </summary>
        private String[] variantCollision = { "036", "033", "038", "037", "317" };

        public InfractionService(ServiceHelper serviceHelper) : base(serviceHelper)
        {
        }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // A second call reports ServiceAlreadyInitialized through OnServiceFailed and leaves
            // the existing state untouched.
            if (CheckInstance())
            {
                OnServiceFailed?.Invoke(this, ServiceInitializationError.ServiceAlreadyInitialized, 1, string.Format(SERVICE_INITIALIZED_TWICE_ERRMSG, ServiceName));
                return;
            }

            infractions = _infractionFactory.Create();
            infractions.Initialize();
            exerciseInfractions = _contextService.ExerciseInfractions;


            // Must come after the factory call and the context read, because filtering walks the
            // children of infractions and branches on exerciseInfractions.
            _filteredInfractions = GetFilteredInfractions();
            // Point overrides exist only in exercise mode; in free practice each detector keeps
            // its own Points.
            if (exerciseInfractions != null) AddedInfractionPointsToFilteredInfractions();

            _displayInfractions = _configuration.ProductModel.ProductInfractionsNotification;
            // StartInfractionService removes this handler, so registration happens once per
            // initialization.
            orchestrator.OnLoadComplete += StartInfractionService;
            vehicleService.OnStartSpawn += OnStartVehicleSpawned;
            vehicleService.OnCompletedSpawn += OnCompletedVehicleSpawned;

            InitializeMaxPoints();
            // Clients ask for the maximum points through this request; the answer is built in
            // OnInfractionMaxPointsRequested.
            _netMessage.RegisterServerMessageHandler(NetMessageType.INFRACTION_MAXPOINTS_REQUEST, OnInfractionMaxPointsRequested);
            NotifyIsReady();
        }

        /// <summary>
        /// Parses both totals from strings and returns without setting anything if either is null;
        /// a non-numeric string makes Int32.Parse throw FormatException. Example: SecurityPoints
        /// "100" sets both SecurityMaxPoints and SecurityCurrentPoints to 100.
        /// </summary>
        private void InitializeMaxPoints()
        {
            if (_contextService.ExercisePoints?.EfficiencyPoints == null ||
                _contextService.ExercisePoints?.SecurityPoints == null)
            {
                return;
            }

            EfficiencyMaxPoints = EfficiencyCurrentPoints = Int32.Parse(_contextService.ExercisePoints.EfficiencyPoints);
            SecurityMaxPoints = SecurityCurrentPoints = Int32.Parse(_contextService.ExercisePoints.SecurityPoints);
        }

        /// <summary>
        /// Copies exercise point values onto matching detectors by comparing the parsed ID with the
        /// enum value, so "036" matches InfractionId 36. Entries without Points are skipped, and a
        /// later entry for the same ID overwrites an earlier one. The values persist on the
        /// component objects that InitInfractionList later registers.
        /// </summary>
        private void AddedInfractionPointsToFilteredInfractions()
        {
            foreach (var filteredInfraction in _filteredInfractions)
            {
                foreach (var infractionData in exerciseInfractions)
                {
                    if (infractionData.Points == null) continue;
                    if (Int32.Parse(infractionData.ID) == (int) filteredInfraction.infractionId)
                        filteredInfraction.Points = Int32.Parse(infractionData.Points);
                }
            }
        }

        /// <summary>
        /// Keeps registered detectors inactive while the vehicle spawns; only MonoBehaviour-based
        /// detectors can be toggled.
        /// </summary>
        private void OnStartVehicleSpawned()
        {
            foreach (var inf in _infractions.Values)
            {
                var infMono = inf as InfractionMonobehaviour;
                if (infMono != null)
                {
                    infMono.gameObject.SetActive(false);
                }
            }
        }

        private void OnCompletedVehicleSpawned()
        {
            // The coroutine is owned by this service, so StopAllCoroutines(this) in
            // FinalizeInScene cancels a pending re-enable.
            _coroutineService.StartCoroutine(this, DelayCoroutine());
        }

        private IEnumerator<float> DelayCoroutine()
        {
            yield return CoroutineUtils.WaitForSeconds(2);
            foreach ( var inf in _infractions.Values)
            {
                var infMono = inf as InfractionMonobehaviour;
                if (infMono != null)
                {
                    infMono.gameObject.SetActive(true);
                }
            }
        }

        private void StartInfractionService()
        {
            orchestrator.OnLoadComplete -= StartInfractionService;
            InitInfractionList();
        }

        /// <summary>
        /// Empties and drops the registry and cancels the delayed re-enable coroutine.
        /// </summary>
        public void FinalizeInScene()
        {
            _infractions.Clear();
            _infractions = null;
            _coroutineService.StopAllCoroutines(this);
        }

        /// <summary>
        /// For each filtered detector, the handler is subscribed, the detector is registered, its
        /// GameObject is activated and it is recorded on the root. Init comes last, so the detector
        /// starts only after it is hooked up. The cast relies on every filtered item coming from
        /// GetComponentsInChildren&lt;InfractionMonobehaviour&gt;.
        /// </summary>
        private void InitInfractionList()
        {
            foreach (IInfraction infraction in _filteredInfractions)
            {
                infraction.OnInfraction += OnInfraction;
                _infractions.Add(infraction.infractionId, infraction);
                (infraction as InfractionMonobehaviour).gameObject.SetActive(true);
                infractions.InfractionsTypeCount++;
                infractions.AddInfractionEnabled(infraction.infractionId);
                infraction.Init();
            }
        }

        /// <summary>
        /// Picks the active detectors and disposes the rest. With an exercise list, a detector is
        /// kept when its enum value, formatted as three digits, is among the exercise IDs; for
        /// example, InfractionId 5 matches "005". Without a list, the free-practice filters decide.
        /// </summary>
        private IEnumerable<IInfraction> GetFilteredInfractions()
        {
            // Passing true includes inactive children, so disabled detectors are filtered too.
            var allInfractions = infractions.gameObject.GetComponentsInChildren<InfractionMonobehaviour>(true);
            
            if (exerciseInfractions != null)
            {

                IEnumerable<IInfraction> filteredInfrs = allInfractions.Where(x => exerciseInfractions.Select(inf => inf.ID).Contains(((int)x.infractionId).ToString("000")));

                // If any listed ID is in variantCollision and GeneralCollision's own three-digit
                // ID is not listed, the first GeneralCollision detector is appended so that it
                // survives the disposal pass below.
                if (exerciseInfractions.Any(inf => variantCollision.Contains(inf.ID)))
                {
                    if (exerciseInfractions.All(inf => inf.ID != ((int)InfractionId.GeneralCollision).ToString("000")))
                    {
                        foreach (var infraction in allInfractions)
                        {
                            if (infraction.infractionId == InfractionId.GeneralCollision)
                            {
                                filteredInfrs = filteredInfrs.Concat(new IInfraction[] { infraction });
                                break;
                            }
                        }
                    }
                }

                // Each component whose ID matches nothing in the kept set is disposed.
                foreach (var infraction in allInfractions)
                {
                    if (filteredInfrs.All(x => !(x.infractionId == infraction.infractionId)))
                        infraction.Dispose();
                }
                return filteredInfrs;
                
            }

            return GetFilteredInfractionsByFreePractice(allInfractions);
        }

        /// <summary>
        /// Free-practice filtering joins the ID lists of up to three sources: the vehicle's scenery
        /// blocker, the basic scenery setting, and a product filter asset loaded from Resources by
        /// the path in the product model. When all three are missing or empty, every detector is
        /// returned and none is disposed.
        /// </summary>
        private IEnumerable<IInfraction> GetFilteredInfractionsByFreePractice(InfractionMonobehaviour[] allInfractions)
        {
            var scenaryBlocker = vehicleService.StaticInfo.InfractionFilter;
            var basicFilter = _configuration.GetSetting<BasicScenerySetting>().InfractionFilter;
            // The as cast yields null when the asset is missing or is not an InfractionFilter, and
            // the checks below treat that like an absent filter.
            var productFilter = Resources.Load<ScriptableObject>(_configuration.ProductModel.InfractionFilter) as InfractionFilter;

            if ((ObjectUtil.IsNull(scenaryBlocker) || !scenaryBlocker.ApplicableInfractions.Any()) &&
                (ObjectUtil.IsNull(basicFilter) || !basicFilter.ApplicableInfractions.Any()) &&
                (ObjectUtil.IsNull(productFilter) || !productFilter.ApplicableInfractions.Any()))
            {
                return allInfractions;
            }
            
            List<IInfraction> filteredInfractions = new List<IInfraction>();

            List<InfractionId> filteredInfractionIds = null;
            if (ObjectUtil.IsNotNull(scenaryBlocker) && scenaryBlocker.ApplicableInfractions.Any())
            {
                filteredInfractionIds = scenaryBlocker.ApplicableInfractions;
            }

            if (ObjectUtil.IsNotNull(basicFilter) && basicFilter.ApplicableInfractions.Any())
            {
                // Concat with ToList builds a new list, so the filter assets' own lists are never
                // modified; the joined list can hold repeated IDs.
                filteredInfractionIds = ObjectUtil.IsNotNull(filteredInfractionIds)
                    ? filteredInfractionIds.Concat(basicFilter.ApplicableInfractions).ToList()
                    : basicFilter.ApplicableInfractions;
            }

            if (ObjectUtil.IsNotNull(productFilter) && productFilter.ApplicableInfractions.Any())
            {
                filteredInfractionIds = ObjectUtil.IsNotNull(filteredInfractionIds)
                    ? filteredInfractionIds.Concat(productFilter.ApplicableInfractions).ToList()
                    : productFilter.ApplicableInfractions;
            }

            if (filteredInfractionIds == null)
            {
                return filteredInfractions;
            }

            // Detectors outside the joined list are disposed, and the Contains check adds each
            // kept component to the result once.
            foreach (var infraction in allInfractions)
            {
                if (!filteredInfractionIds.Contains(infraction.infractionId))
                {
                    infraction.Dispose();
                }
                else if (!filteredInfractions.Contains(infraction))
                {
                    filteredInfractions.Add(infraction);
                }
            }

            return filteredInfractions;
        }

        /// <summary>
        /// Only the Security and Efficiency categories are processed; any other category returns at
        /// the null check without sending or raising anything. The description comes from the
        /// ResultsParametersDB entry keyed RESULTS_SECURITY_ERROR or RESULTS_EFFICIENCY_ERROR,
        /// looked up by the three-digit ID. Points are subtracted before the messages are built, so
        /// peers receive the totals after the deduction: 100 security points and an infraction
        /// worth 10 sends 90.
        /// </summary>
        private void OnInfraction(IInfraction obj)
        {
            InfractionEventData infractionData = null;

            if (obj.Category == Category.Security)
            {
                infractionData = new InfractionEventData(obj.infractionId, obj.Category, obj.EventCount, _configuration.ResultsParametersDB.Parameters.Find( x => x.key.Equals("RESULTS_SECURITY_ERROR")).GetDescriptionById(((int)obj.infractionId).ToString("000")), _smkTime.GetCurrentTime(), obj.Points);
                SecurityCurrentPoints -= obj.Points;
            }
            else if (obj.Category == Category.Efficiency)
            {
                
                infractionData = new InfractionEventData( obj.infractionId, obj.Category, obj.EventCount, _configuration.ResultsParametersDB.Parameters.Find( x => x.key.Equals("RESULTS_EFFICIENCY_ERROR")).GetDescriptionById(((int)obj.infractionId).ToString("000")), _smkTime.GetCurrentTime(), obj.Points);
                EfficiencyCurrentPoints -= obj.Points;
            }
            
            
            if (ObjectUtil.IsNull(infractionData)) return;

            if (ObjectUtil.IsNull(_infractionMessage)) _infractionMessage = new InfractionNetMessage();
            // Peers get the infraction event first and then the updated totals; local subscribers
            // are notified only after both sends.
            _infractionMessage.AddData((int) infractionData.Id, (int) infractionData.Category, infractionData.LocutionKey, infractionData.Time, infractionData.Points);
            _netMessage.ServerSendMessageToOthers(NetMessageType.INFRACTION_EVENT, _infractionMessage);

            if (ObjectUtil.IsNull(_infractionPointsMessage)) _infractionPointsMessage = new InfractionPointsNetMessage();
            _infractionPointsMessage.AddData(SecurityCurrentPoints, EfficiencyCurrentPoints);
            _netMessage.ServerSendMessageToOthers(NetMessageType.INFRACTION_POINTS_EVENT, _infractionPointsMessage);

            OnAnyInfraction?.Invoke(infractionData);
            OnInfractionPoints?.Invoke(new InfractionPointsData(SecurityCurrentPoints, EfficiencyCurrentPoints));
        }

        private void NotifyIsReady()
        {
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        /// <summary>
        /// Sums EventCount over registered detectors of that category; before load completes the
        /// registry is empty and the result is 0.
        /// </summary>
        public int Count(Category category)
        {
            return _infractions.Values.Where(infraction => infraction.Category == category).Sum(infraction => infraction.EventCount);
        }

        /// <summary>
        /// Dictionary indexing throws KeyNotFoundException for an ID that was filtered out or is
        /// not yet registered.
        /// </summary>
        public int Count(InfractionId id)
        {
            return _infractions[id].EventCount;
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
        /// Unsubscribes from every registered detector, then deactivates and disposes every
        /// InfractionMonobehaviour under the root, including inactive ones filtered out earlier,
        /// and finally unhooks the spawn handlers.
        /// </summary>
        public void OnExerciseEndInScene()
        {
            foreach(var infr in _infractions)
            {
                infr.Value.OnInfraction -= OnInfraction;
            }
            var inf = infractions.gameObject.GetComponentsInChildren<InfractionMonobehaviour>(true);
            foreach (var x in inf)
            {
                x.gameObject.SetActive(false);
                x.Dispose();
            }

            IsServiceReady = false;
            vehicleService.OnStartSpawn -= OnStartVehicleSpawned;
            vehicleService.OnCompletedSpawn -= OnCompletedVehicleSpawned;
        }

        #region DISPLAY INFRACTIONS..
        public void SetDisplayInfractions(bool display)
        {
            _displayInfractions = display;
        }

        public bool GetDisplayInfractions()
        {
            return _displayInfractions;
        }

        /// <summary>
        /// Returns a new empty list on every call; this service keeps no infraction history.
        /// </summary>
        public List<InfractionEventData> GetInfractionList()
        {
            return new List<InfractionEventData>();
        }
        #endregion DISPLAY INFRACTIONS

        #region INFRACTION SYNC
        /// <summary>
        /// Builds a fresh message from the current maximum points for each request and sends it
        /// with ServerSendMessageToOthers.
        /// </summary>
        private void OnInfractionMaxPointsRequested(NetworkMessage message)
        {
            var infractionPointsMessage = new InfractionPointsNetMessage(SecurityMaxPoints, EfficiencyMaxPoints);

            _netMessage.ServerSendMessageToOthers(NetMessageType.INFRACTION_MAXPOINTS_RESPONSE, infractionPointsMessage);
        }
        #endregion
    }
}
