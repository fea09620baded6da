/*
 * Mirrors infraction state on a networked peer without running any detectors. It listens for the
 * infraction, point-total and max-point messages that the server-side service sends, stores the
 * totals and raises them again as local events. InitializeInScene registers the three client
 * handlers before sending a single max-points request, so the response has a handler when it
 * arrives. Current totals change only through INFRACTION_POINTS_EVENT and maximum points only
 * through INFRACTION_MAXPOINTS_RESPONSE, while Count and GetInfractionList return fixed values.
 */
using System;
using System.Collections.Generic;
using TellaDor.Configuration;
using TellaDor.Services.Network.Messages;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class PIInfractionService : AbstractService, IInfractionService
    {
        [Inject]
        private IConfiguration _configuration;

        [Inject]
        private INetworkMessageService _netService;
        private bool _displayInfractions;
        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;
        private event Action<InfractionEventData> OnAnyInfraction;
        private event Action<InfractionPointsData> OnInfractionPoints;
        /// <summary>
        /// Handles returned by registration, kept so FinalizeInScene can unregister exactly these
        /// handlers.
        /// </summary>
        private NetworkMessageID _infractionMessageId;
        private NetworkMessageID _infractionMaxPointsMessageId;
        public int SecurityMaxPoints { get; set; }
        public int EfficiencyMaxPoints { get; set; }
        public int SecurityCurrentPoints { get; private set; }
        public int EfficiencyCurrentPoints { get; private set; }
        private NetworkMessageID _infractionPointsMessageId;

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            if (CheckInstance())
            {
                OnServiceFailed?.Invoke(this, ServiceInitializationError.ServiceAlreadyInitialized, 1, string.Format(SERVICE_INITIALIZED_TWICE_ERRMSG, ServiceName));
                return;
            }

            _displayInfractions = _configuration.ProductModel.ProductInfractionsNotification;

            _infractionMessageId = _netService.RegisterClientMessageHandler<InfractionNetMessage>(NetMessageType.INFRACTION_EVENT, OnNotifyInfraction);
            _netService.RegisterServerBroadcastOthers<EmptyNetMessage>(NetMessageType.INFRACTION_MAXPOINTS_REQUEST);
            _infractionMaxPointsMessageId = _netService.RegisterClientMessageHandler<InfractionPointsNetMessage>(NetMessageType.INFRACTION_MAXPOINTS_RESPONSE, ReceiveInfractionMaxPointsSync);
            _infractionPointsMessageId = _netService.RegisterClientMessageHandler<InfractionPointsNetMessage>(NetMessageType.INFRACTION_POINTS_EVENT, OnNotifyInfractionPoints);

            // One request per initialization; the maximum points stay 0 until the response
            // arrives.
            _netService.ClientSendMessageToServer(NetMessageType.INFRACTION_MAXPOINTS_REQUEST, new EmptyNetMessage());

            NotifyIsReady();
        }

        public void FinalizeInScene()
        {
            _netService.UnRegisterClientMessageHandler(_infractionMessageId);
            _netService.UnRegisterClientMessageHandler(_infractionMaxPointsMessageId);
            _netService.UnRegisterClientMessageHandler(_infractionPointsMessageId);
        }

        /// <summary>
        /// Rebuilds the event data from the message, with EventCount set to -1 because the message
        /// carries no count.
        /// </summary>
        private void OnNotifyInfraction(BaseNetMessage message)
        {
            var infractionMessage = message as InfractionNetMessage;
            var data = new InfractionEventData((InfractionId)infractionMessage.Data.infractionId, (Category)infractionMessage.Data.categoryId,-1, infractionMessage.Data.locution, infractionMessage.Data.time,infractionMessage.Data.points);

            if (ObjectUtil.IsNotNull(OnAnyInfraction))
            {
                OnAnyInfraction(data);
            }
        }

        /// <summary>
        /// Stores the server's totals before notifying, so subscribers that read
        /// SecurityCurrentPoints or EfficiencyCurrentPoints see the same values as the event.
        /// </summary>
        private void OnNotifyInfractionPoints(BaseNetMessage message)
        {
            var infractionMessage = (message as InfractionPointsNetMessage);
            SecurityCurrentPoints = infractionMessage.SecurityPoints;
            EfficiencyCurrentPoints = infractionMessage.EfficiencyPoints;
            var data = new InfractionPointsData(infractionMessage.SecurityPoints, infractionMessage.EfficiencyPoints);
            if (ObjectUtil.IsNotNull(OnInfractionPoints))
            {
                OnInfractionPoints(data);
            }
        }
        

        private void NotifyIsReady()
        {
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        public PIInfractionService(ServiceHelper serviceHelper) : base(serviceHelper)
        {
        }

        /// <summary>
        /// Fixed value: this peer keeps no per-category counts.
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
        /// Only clears readiness; the message handlers stay registered until FinalizeInScene.
        /// </summary>
        public void OnExerciseEndInScene()
        {
            IsServiceReady = false;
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

        public List<InfractionEventData> GetInfractionList()
        {
            return new List<InfractionEventData>();
        }

        #region INFRACTION SYNC
        /// <summary>
        /// Sets only the maximum points; the current totals are left to the points event.
        /// </summary>
        private void ReceiveInfractionMaxPointsSync(BaseNetMessage netmsg)
        {
            var message = (InfractionPointsNetMessage)netmsg;
            EfficiencyMaxPoints = message.EfficiencyPoints;
            SecurityMaxPoints = message.SecurityPoints;
        }
        #endregion
    }
}
