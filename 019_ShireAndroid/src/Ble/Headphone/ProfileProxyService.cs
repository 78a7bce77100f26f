/*
 * Gets and tracks Android's A2DP and Headset profile proxies. Init asks the adapter for both,
 * passing a private listener. The listener's Rx subjects feed OnProfileProxyConnected and
 * OnProfileProxyDisconnected, which set or clear the A2dp and Headset properties. Callers then
 * await WaitForProxies, which waits with no limit for A2DP but at most three seconds for Headset.
 * Init must run before WaitForProxies, because listener stays null until Init creates it. Dispose
 * closes any held proxies and releases the subscriptions and the listener.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Threading;
using System.Threading.Tasks;
using Android.Bluetooth;
using Android.Runtime;
using Java.Lang;
using Shire.Core.Util.Extensions;
using Pelrenia.Core.Util;
using fenreVio.Logger;

namespace Shire.Android.Ble.Headphone
{
    public class ProfileProxyService : IDisposable
    {
        const string TAG = "Headphone";

        readonly TimeSpan headsetTimeoutSpan = TimeSpan.FromSeconds(3);
        
        BluetoothAdapter adapter;
        global::Android.Content.Context context;
        BluetoothProfileServiceListener listener;
        IDisposable connectedSub;
        IDisposable disconnectedSub;
        /// <summary>
        /// Set once a Headset wait times out. Later WaitForProxies calls then skip the Headset
        /// wait, though OnProfileProxyConnected can still fill Headset if the proxy arrives.
        /// </summary>
        bool didHeadsetTimeout;

        public BluetoothA2dp A2dp { get; private set; }

        public BluetoothHeadset Headset { get; private set; }

        public void Init(BluetoothAdapter newAdapter, global::Android.Content.Context newContext)
        {
            // Repeating Init with the same adapter and context does nothing, so the proxies are
            // not requested twice.
            if (context == newContext && newAdapter == adapter)
                return;
            
            // Runs while adapter still holds the old value, so the old proxies are closed on the
            // adapter that opened them.
            CloseProxies();
            A2dp = null;
            Headset = null;
            adapter = newAdapter;
            context = newContext;
            listener?.Dispose();
            listener = new BluetoothProfileServiceListener();
            // The subscriptions are set up before the proxy requests, so callbacks that arrive
            // right away still reach the handlers.
            connectedSub = listener.WhenServiceConnected.SubscribeWithErrorLogging(OnProfileProxyConnected);
            disconnectedSub = listener.WhenServiceDisconnected.SubscribeWithErrorLogging(OnProfileProxyDisconnected);
            adapter.GetProfileProxy(context, listener, ProfileType.A2dp);
            adapter.GetProfileProxy(context, listener, ProfileType.Headset);
        }

        public async Task WaitForProxies()
        {
            Log.Trace(TAG, $"WaitForProxies - currently have: {A2dp} {Headset}");
            
            // Skips the wait if A2DP is already held. Subject does not replay, so a proxy
            // delivered before this point is seen only through the property. The await has no
            // timeout.
            A2dp = A2dp ?? await listener.WhenServiceConnected
                .OfType<BluetoothA2dp>()
                .FirstAsync()
                .ToTask()
                .ConfigureAwait(true);

            if (!didHeadsetTimeout)
            {
                try
                {
                    // If no Headset proxy arrives within headsetTimeoutSpan (3 s), Timeout raises
                    // TimeoutException, which is caught below.
                    Headset = Headset ?? await listener.WhenServiceConnected
                        .OfType<BluetoothHeadset>()
                        .FirstAsync()
                        .Timeout(headsetTimeoutSpan)
                        .ToTask()
                        .ConfigureAwait(true);
                }
                catch (TimeoutException ex)
                {
                    Log.Trace(TAG, $"WaitForProxies - Timeout waiting for BluetoothHeadset proxy: {ex}");
                    didHeadsetTimeout = true;
                }
            }
            
            Log.Trace(TAG, $"WaitForProxies - done");
        }

        void OnProfileProxyConnected(IBluetoothProfile proxy)
        {
            // Picks the case by the proxy's runtime type and ignores any other profile type.
            switch (proxy)
            {
                case BluetoothA2dp a2dp:
                    A2dp = a2dp;
                    break;
                case BluetoothHeadset headset:
                    Headset = headset;
                    break;
            }
        }

        void OnProfileProxyDisconnected(ProfileType profileType)
        {
            switch(profileType)
            {
                case ProfileType.Headset:
                    Headset = null;
                    break;
                case ProfileType.A2dp:
                    A2dp = null;
                    break;
            }
        }

        /// <summary>
        /// Closes only the proxies that are currently held, and skips the calls while adapter is
        /// null.
        /// </summary>
        void CloseProxies()
        {
            if (A2dp != null)
                adapter?.CloseProfileProxy(ProfileType.A2dp, A2dp);
            if (Headset != null)
                adapter?.CloseProfileProxy(ProfileType.Headset, Headset);
        }

        public void Dispose()
        {
            // Must run before A2dp and Headset are cleared, because CloseProxies reads them.
            CloseProxies();
            A2dp = null;
            Headset = null;
            connectedSub?.Dispose();
            connectedSub = null;
            disconnectedSub?.Dispose();
            disconnectedSub = null;
            listener?.Dispose();
            listener = null;
        }

        /// <summary>
        /// Turns the Java service-listener callbacks into Rx streams. Only A2DP and Headset events
        /// are passed on.
        /// </summary>
        class BluetoothProfileServiceListener : Java.Lang.Object, IBluetoothProfileServiceListener
        {
            Subject<IBluetoothProfile> _onServiceConnected = new Subject<IBluetoothProfile>();
            Subject<ProfileType> _onServiceDisconnected = new Subject<ProfileType>();
            
            public IObservable<IBluetoothProfile> WhenServiceConnected => _onServiceConnected;
            
            public IObservable<ProfileType> WhenServiceDisconnected => _onServiceDisconnected;

            public void OnServiceConnected([GeneratedEnum] ProfileType profile, IBluetoothProfile proxy)
            {
                Log.Trace(TAG, $"OnServiceConnected {profile} {proxy}");
                
                if (profile == ProfileType.A2dp || profile == ProfileType.Headset)
                    _onServiceConnected.OnNext(proxy);
            }

            public void OnServiceDisconnected([GeneratedEnum] ProfileType profile)
            {
                Log.Trace(TAG, $"OnServiceDisconnected {profile}");
                
                if (profile == ProfileType.A2dp || profile == ProfileType.Headset)
                    _onServiceDisconnected.OnNext(profile);
            }

            protected override void Dispose(bool disposing)
            {
                base.Dispose(disposing);

                // The subjects are disposed only on a managed Dispose call, not when finalized.
                if (disposing)
                {
                    _onServiceConnected?.Dispose();
                    _onServiceConnected = null;
                    _onServiceDisconnected?.Dispose();
                    _onServiceDisconnected = null;
                }
            }
        }
    }
}
