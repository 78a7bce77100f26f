/*
 * Retries cached pending creations whenever the device has connectivity. Five minutes after
 * construction it subscribes to connectivity-change events and, if already connected, runs a retry
 * at once; after that every change to connected runs another. A retry reads every cached pending
 * `UserLog` create and replays each one as its requesting user, switching the API's authenticated
 * user when needed. An item is removed from the cache only after its replay succeeds, and the
 * original user is restored at the end. Dispose tears down both the timer and the event
 * subscription.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Shire.Core.Util.Extensions;
using Pelrenia.Core.Util;

namespace Shire.Core.Services
{
    public class PendingConnectivityCreate : IPendingConnectivityCreate
    {
        private readonly IFenrevioApiService api;
        private IDisposable connectivityChanged;
        private IDisposable initialCheck;

        /// <summary>
        /// Each subscription attaches its own handler to the plugin event and detaches it when
        /// disposed, emitting the `IsConnected` flag of every event.
        /// </summary>
        public IObservable<bool> WhenConnectivityChanged => Observable.FromEventPattern<ConnectivityChangedEventHandler, ConnectivityChangedEventArgs>(
                h => CrossConnectivity.Current.ConnectivityChanged += h,
                h => CrossConnectivity.Current.ConnectivityChanged -= h).Select(x => x.EventArgs.IsConnected);

        public PendingConnectivityCreate(IFenrevioApiService api)
        {
            this.api = api;

            // Give the fenrevio api time to setup, usually this resolves so we'll see connectivity change as 'connected' when just waiting, the periodic syncs will just fail first
            initialCheck = Observable.Timer(TimeSpan.FromMinutes(5))
                .Take(1)
                .SubscribeAsync(async _ => await InitialFiveMinuteCheck());
        }

        private async Task InitialFiveMinuteCheck()
        {
            // Subscribing here rather than in the constructor means connectivity changes during
            // the first five minutes are ignored.
            connectivityChanged = WhenConnectivityChanged.SubscribeAsync(ConnectivityChanged);
            // No change event fires if the device is already online, so that case is handled
            // directly.
            if (CrossConnectivity.Current.IsConnected)
            {
                await ConnectivityChanged(true);
            }
        }

        public void Dispose()
        {
            initialCheck?.Dispose();
            connectivityChanged?.Dispose();
        }

        public async Task ConnectivityChanged(bool connected)
        {
            // Going offline needs no work; items stay cached until the next connect.
            if (!connected)
            {
                return;
            }

            await RetryPendingItems<UserLog>();
        }

        protected async Task RetryPendingItems<T>() where T : IPendingCreate
        {
            try
            {
                var pending = await api.Cache.GetAllObjects<PendingCreateItem<T>>();

                // Sorting groups each user's items together, which cuts user switches: items for
                // B, A, B run as A, B, B and need two switches instead of three.
                pending = pending.OrderBy(x => x.PendingItem.RequestingUserId);
                var users = await api.GetAuthenticatedUsers();
                var originalUserId = api.CurrentlyAuthenticatedUserId;
                var switched = false;

                foreach (var item in pending)
                {
                    try
                    {
                        // Items whose user is no longer authenticated are skipped and stay cached
                        // for a later retry.
                        if (users.Any(x => x.Id.Equals(item.PendingItem.RequestingUserId)))
                        {
                            if (!api.CurrentlyAuthenticatedUserId.Equals(item.PendingItem.RequestingUserId))
                            {
                                await api.SwitchUser(item.PendingItem.RequestingUserId);
                                switched = true;
                            }
                            await item.PendingItem.RetryCreate(api);
                            // This is reached only if `RetryCreate` did not throw; a failure jumps
                            // to the empty catch, so the item stays cached and the loop moves on.
                            await api.Cache.InvalidateObject<PendingCreateItem<T>>(item.Key);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                // Restores the starting user only if a switch happened and the current user still
                // differs.
                if (switched && !Equals(api.CurrentlyAuthenticatedUserId, originalUserId))
                {
                    await api.SwitchUser(originalUserId);
                }
            }
            catch (System.Collections.Generic.KeyNotFoundException)
            {
                // This user logged out, we don't need to retry
            }
        }
    }
}
