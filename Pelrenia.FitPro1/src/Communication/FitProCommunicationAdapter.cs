using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using fenreVio.Logger;
using Pelrenia.Core.Connection;
using Pelrenia.Core.Services.Fatality;
using Pelrenia.Core.Util;

namespace Pelrenia.FitPro1.Communication
{
    /// <summary>
    /// The console's link to the board was lost: replies stopped coming.
    /// </summary>
    public class FitProCommunicationLostException : Exception
    {
        public FitProCommunicationLostException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Runs exchanges with a console over a connection, one at a time: sends each group of an
    /// exchange, gathers its reply packets, retries a group that gets no reply, and reports a
    /// fatality when too many replies are lost in a short time. The Bluetooth packet format is
    /// the default (TCP uses it too); the USB adapter overrides sending and receiving.
    /// </summary>
    public class FitProCommunicationAdapter : IDisposable
    {
        private const string Tag = "FitProAdapter";

        private readonly SemaphoreSlim exchangeLock = new SemaphoreSlim(1, 1);
        private readonly object lostLock = new object();
        private TaskCompletionSource<bool> groupTcs;
        private int itemsRecentlyLost;
        private volatile bool disposed;
        private bool setupDone;

        protected readonly Subject<bool> _whenCommsFailed = new Subject<bool>();
        protected IDisposable decayTimer;

        protected virtual int maxItemLostBeforeFatality => 3;
        protected virtual TimeSpan rateOfItemLostDecay => TimeSpan.FromSeconds(5);

        public virtual ConnectionType ConnectionType => ConnectionType.Ble;
        public virtual TimeSpan DefaultTimeout { get; } = TimeSpan.FromSeconds(2);

        public IDeviceConnection Connection { get; set; }
        public IFatalityService FatalityService { get; set; }
        public IObservable<bool> WhenCommsFailed => _whenCommsFailed;

        protected FenreVioProCommunication CurrentQueueItem { get; private set; }
        protected FitProCommunicationGroup CurrentQueueItemGroup { get; private set; }

        public FitProCommunicationAdapter()
        {
        }

        public FitProCommunicationAdapter(IDeviceConnection connection, IFatalityService fatalityService)
        {
            Connection = connection;
            FatalityService = fatalityService;
        }

        /// <summary>
        /// Runs once, before the first exchange.
        /// </summary>
        protected virtual Task PerformInitialSetup() => Task.CompletedTask;

        /// <summary>
        /// Sends the exchange and waits for its reply; throws when the reply is lost.
        /// </summary>
        public virtual async Task<FenreVioProCommunication> Fetch(FenreVioProCommunication comm)
        {
            await exchangeLock.WaitAsync().ConfigureAwait(false);
            try
            {
                if (!setupDone)
                {
                    setupDone = true;
                    await PerformInitialSetup().ConfigureAwait(false);
                }

                CurrentQueueItem = comm;
                comm.CreateRequest();

                foreach (var group in comm.Groups)
                {
                    if (!await RunGroup(comm, group).ConfigureAwait(false))
                    {
                        Log.Trace(Tag, $"Lost reply after {group.Retries} retries:{group.Markdown()}");
                        comm.ReceiveFailed();
                        return await comm.TCS.Task.ConfigureAwait(false);
                    }
                }

                comm.ReceiveComplete();
                FatalityService?.RecoverIfNeeded(typeof(FitProCommunicationLostException), "Console replies again");
                return await comm.TCS.Task.ConfigureAwait(false);
            }
            finally
            {
                CurrentQueueItem = null;
                CurrentQueueItemGroup = null;
                exchangeLock.Release();
            }
        }

        /// <summary>
        /// Sends an exchange whose command expects no reply (the board's reset, after which it answers nothing), in
        /// the adapter's format; no reply is waited for.
        /// </summary>
        public async Task Send(FenreVioProCommunication comm)
        {
            await exchangeLock.WaitAsync().ConfigureAwait(false);
            try
            {
                comm.Format = ConnectionType;
                comm.CreateRequest();
                foreach (var group in comm.Groups)
                {
                    // a USB link's write that reads no reply (one that read one would retry the write while none comes)
                    if (comm.Format == ConnectionType.Usb && Connection is RetryingConnection usb)
                        usb.SendPacket(new SendPacket(group.OriginalBytes, false, true, comm.ReadDelay));
                    else
                        await SendBytes(group, comm.ReadDelay).ConfigureAwait(false);
                }
            }
            finally
            {
                exchangeLock.Release();
            }
        }

        private async Task<bool> RunGroup(FenreVioProCommunication comm, FitProCommunicationGroup group)
        {
            while (true)
            {
                CurrentQueueItemGroup = group;
                groupTcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

                using (CreateDataChangedSubscriber())
                {
                    try
                    {
                        await SendBytes(group, comm.ReadDelay).ConfigureAwait(false);
                    }
                    catch (Exception e)
                    {
                        Log.Error(Tag, "Sending failed", e);
                        groupTcs.TrySetResult(false);
                    }

                    // A reply that never comes ends the wait after the exchange's timeout (once
                    // more, should the subscriber's own timer not fire).
                    var finished = await Task.WhenAny(groupTcs.Task, Task.Delay(comm.Timeout + comm.Timeout)).ConfigureAwait(false);
                    if (finished == groupTcs.Task && groupTcs.Task.Result)
                        return true;
                }

                // the console was let go (the app disconnected it, e.g. for a firmware update): its exchange ends, no loss
                if (disposed)
                    return false;

                // each reply that did not come in its timeout is one lost item: the USB adapter's five within its
                // two-second decay are reached only so, its replies being a second apart
                IncrementItemsRecentlyLost();

                if (group.Retries >= comm.ShouldRetryCount)
                    return false;

                group.ResetForRetry();
            }
        }

        /// <summary>
        /// Listens for the reply packets of the current group; a gap longer than the timeout is an
        /// error.
        /// </summary>
        protected virtual IDisposable CreateDataChangedSubscriber() =>
            Connection.WhenValueUpdated
                .Timeout(CurrentQueueItem.Timeout)
                .SubscribeAsync(DataReceived, DataResponseError);

        /// <summary>
        /// Sends the group's packets one after the other.
        /// </summary>
        protected virtual async Task SendBytes(FitProCommunicationGroup commGroup, TimeSpan delay)
        {
            foreach (var packet in commGroup.RequestBytes)
                await Connection.SendBytesWithReadDelay(packet, delay).ConfigureAwait(false);
        }

        /// <summary>
        /// Adds a reply packet; in the packet format the group is complete once the packet that
        /// ends it (number 255) arrives.
        /// </summary>
        protected virtual Task DataReceived(byte[] bytes)
        {
            var group = CurrentQueueItemGroup;
            if (group == null || bytes == null || bytes.Length == 0)
                return Task.CompletedTask;

            group.ResponsePackets.Add(bytes);

            if (CurrentQueueItem?.Format == ConnectionType.Ble && group.ResponsePackets.Count > 1 && bytes[0] == 0xFF)
                return CommGroupResponseComplete();

            return Task.CompletedTask;
        }

        protected Task CommGroupResponseComplete()
        {
            groupTcs?.TrySetResult(true);
            return Task.CompletedTask;
        }

        protected void DataResponseError(Exception e)
        {
            Log.Trace(Tag, "No reply: " + e.Message);
            groupTcs?.TrySetResult(false);
        }

        /// <summary>
        /// Counts a lost reply; the count falls by one every rateOfItemLostDecay, and reaching
        /// maxItemLostBeforeFatality is fatal, once (the replies lost after it are the same loss).
        /// </summary>
        protected virtual void IncrementItemsRecentlyLost()
        {
            bool fatal;
            lock (lostLock)
            {
                itemsRecentlyLost++;
                fatal = itemsRecentlyLost == maxItemLostBeforeFatality;
                if (decayTimer == null)
                {
                    decayTimer = Observable.Interval(rateOfItemLostDecay).Subscribe(_ =>
                    {
                        lock (lostLock)
                        {
                            if (itemsRecentlyLost > 0) itemsRecentlyLost--;
                            if (itemsRecentlyLost == 0)
                            {
                                decayTimer?.Dispose();
                                decayTimer = null;
                            }
                        }
                    });
                }
            }

            if (fatal)
                OnFatality();
        }

        protected virtual void OnFatality()
        {
            _whenCommsFailed.OnNext(true);
            SubmitFatality(false);
        }

        protected void SubmitFatality(bool isPermanent)
        {
            FatalityService?.ReportFatalEvent(
                new FitProCommunicationLostException($"{maxItemLostBeforeFatality} console replies lost"),
                "Lost communication with the console", isPermanent);
        }

        public virtual void Dispose()
        {
            disposed = true;
            decayTimer?.Dispose();
            decayTimer = null;
            Connection?.Dispose();
        }
    }
}
