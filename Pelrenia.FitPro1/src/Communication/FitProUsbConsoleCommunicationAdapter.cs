/*
 * USB console variant of the FitPro adapter. It tags each fetched communication as USB and sends a
 * group's original unframed bytes with a read delay. It treats each received update as the whole
 * reply to the current group. Reply waits time out per queue item. Lost items feed a fatality
 * counter with a limit of five and a two-second decay. Once fatality fires, the adapter sets a
 * flag, signals the comms failure and submits the fatality, after which further losses are
 * ignored.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Pelrenia.Core.Connection;
using Pelrenia.Core.Services.Fatality;
using Pelrenia.Core.Util;
using ConnectionType = Pelrenia.Core.Connection.ConnectionType;

namespace Pelrenia.FitPro1.Communication
{
    public class FitProUsbConsoleCommunicationAdapter : FitProCommunicationAdapter
    {
        private bool fatalityTriggered;
        
        protected override int maxItemLostBeforeFatality => 5;
        protected override TimeSpan rateOfItemLostDecay => TimeSpan.FromSeconds(2);
        public override ConnectionType ConnectionType => ConnectionType.Usb;
        public override TimeSpan DefaultTimeout { get; } = TimeSpan.FromSeconds(1);

        public FitProUsbConsoleCommunicationAdapter(IDeviceConnection connection,
             IFatalityService fatalityService) : base(connection, fatalityService)
        {
        }
        
        
        public override Task<FenreVioProCommunication> Fetch(FenreVioProCommunication comm)
        {
            comm.Format = ConnectionType.Usb;
            return base.Fetch(comm);
        }
        
        /// <summary>
        /// The span is the current queue item's timeout when the subscription is created, so a
        /// silent device ends in DataResponseError.
        /// </summary>
        protected override IDisposable CreateDataChangedSubscriber() => 
            Connection.WhenValueUpdated
                .Timeout(CurrentQueueItem.Timeout)
                .SubscribeAsync(DataReceived, DataResponseError);
        
        protected override async Task SendBytes(FitProCommunicationGroup commGroup, TimeSpan delay) =>
            await Connection.SendBytesWithReadDelay(commGroup.OriginalBytes, delay);

        protected override async Task DataReceived(byte[] bytes)
        {
            await base.DataReceived(bytes);
            
            // A single update is taken as the complete reply, so the group is completed right
            // after the base handles it.
            await CommGroupResponseComplete();
        }

        protected override void IncrementItemsRecentlyLost()
        {
            // After fatality, further losses are not counted.
            if (fatalityTriggered)
                return;
            base.IncrementItemsRecentlyLost();
            // We don't need this to be ticking if we've already killed everything.
            if (!fatalityTriggered)
                return;
            decayTimer?.Dispose();
            decayTimer = null;
        }

        protected override void OnFatality()
        {
            // The flag is set first, so losses reported while notifying and submitting return
            // early.
            fatalityTriggered = true;

            _whenCommsFailed.OnNext(true);
            
            SubmitFatality(true);
        }
    }
}
