using Android.App;
using Com.Launchdarkly.Android;
using fenreVio.Api;
using fenreVio.Api.Environments;
using Newtonsoft.Json;
using fenreVio.Logger;
using Shire.Core.LaunchDarkly;
using System;
using System.Reactive.Subjects;
using Android.Runtime;
using Shire.Core.Analytics;
using Shire.Core.Util.Extensions;
using Plugin.DeviceInfo;
using MvvmCross.Platform;
using Shire.Core.ShireMvx;
using Shire.Core.Services;
using Shire.Core.Util.Hardware;

namespace Shire.Android.LaunchDarkly
{
    /// <summary>
    /// Implementation of the LaunchDarklyClient for Android platform. The mobile key is a way for devices to link with an LD environment
    /// </summary>
    public sealed class LaunchDarklyClientAndroid : BaseLaunchDarklyClient
    {
        private LDClient client;
        private readonly ICoreAnalytics analytics;
        private WolfLDStatusListener wolfLdStatusListener;

        private readonly Subject<LaunchDarklyConnectionMode> launchDarklyConnectionModeChanged = new Subject<LaunchDarklyConnectionMode>();

        public LaunchDarklyClientAndroid(
            IFenrevioApiService fenrevioApiService,
            Application application,
            IAppVersionService appVersionService,
            ICoreAnalytics analytics,
            LaunchDarklyCustomSettings customSettings,
            string anonymousUserId) : base(fenrevioApiService, appVersionService, customSettings, anonymousUserId)
        {
            this.analytics = analytics;

            //Secondary mobile keys gives the ability to have multiple key names (hot reload)
            var cfg = new LDConfig.Builder()
                .SetMobileKey(ldPrimaryEnvironment.LaunchDarklyMobileKey())
                .SetSecondaryMobileKeys(secondaryMobileKeys)
                .Build();

            var user = GetCurrentLaunchDarklyUser();

            // The final argument is the wait, in seconds, for Init to fetch flags; 0 returns at
            // once, so early flag reads may give cached or default values.
            client = LDClient.Init(application, cfg, user, 0);

            RegisterListeners();

            // Marked synced right after init even though no flag fetch has been awaited.
            userSynced.OnNext(true);
        }

        /// <summary>
        /// The client for the device the app runs on: its targeting settings are the current console's type and club
        /// state and the device's size, built-in state and software number.
        /// </summary>
        public LaunchDarklyClientAndroid(
            IFenrevioApiService fenrevioApiService,
            Application application,
            IAppVersionService appVersionService,
            IDeviceInformation deviceInformation,
            IHardwareInfo hardwareInfo,
            ICurrentConsoleService currentConsoleService,
            ICoreAnalytics analytics,
            string anonymousUserId)
            : this(fenrevioApiService, application, appVersionService, analytics,
                   new LaunchDarklyCustomSettings(currentConsoleService?.LastKnownConsoleType ?? default(Pelrenia.Core.ConsoleType),
                                                  deviceInformation?.SoftwareNumber ?? 0,
                                                  deviceInformation?.IsTablet ?? false,
                                                  currentConsoleService?.IsCurrentConsoleClub,
                                                  deviceInformation?.IsBuiltIn ?? false),
                   anonymousUserId)
        {
        }

        private void RegisterListeners()
        {
            Log.Trace("FeatureFlags", "Registering LaunchDarkly Status listener");
            // The listener is held in a field so the same instance can later be unregistered and
            // disposed.
            wolfLdStatusListener = new WolfLDStatusListener(this);
            client.RegisterStatusListener(wolfLdStatusListener);
        }

        private void UnRegisterListeners()
        {
            Log.Trace("FeatureFlags", "Unregistering LaunchDarkly Status listener");
            if (wolfLdStatusListener != null)
            {
                client.UnregisterStatusListener(wolfLdStatusListener);
                wolfLdStatusListener.Dispose();
                wolfLdStatusListener = null;
            }
        }

        protected override void UpdateClientForMobileKey(string keyName)
        {
            //we have to reset these because you can't set the mobile key on an instantiated LDClient
            UnRegisterListeners();
            // The listeners belong to the old client instance, so they are removed before the swap
            // and added again on the client for the new key.
            client = LDClient.GetForMobileKey(keyName);
            RegisterListeners();
        }

        //Remote connectivity state
        public override bool IsOnline()
        {
            return !client.IsOffline;
        }

        //Switch to remote connectivity state. Client will use its network connectivity to get flag settings from LaunchDarkly.
        public override void SetOnline()
        {
            client.SetOnline();
        }

        //Switch to offline state. Client will use first local feature flag settings, if there are any, or it will fall back to default feature flag settings.
        public override void SetOffline()
        {
            client.SetOffline();
        }

        //Send all pending events in the event queue immediately.
        public override void Flush() { client.Flush(); }

        //Returns the boolean variation for the given feature flag key and default value 
        public override bool GetBool(string key, bool defaultValue = false)
        {
            try
            {
                var response = client.BoolVariation(key, Java.Lang.Boolean.ValueOf(defaultValue));
                return response.BooleanValue();
            }
            catch (Exception e)
            {
                Log.Error("FeatureFlags", "Caught exception while attempting to get flag " + key + " from LD", e);
                ErrorAnalytics.HandledFeatureFlagError(analytics, key, e);
                return defaultValue;
            }
        }

        //Returns the float variation for the given feature flag key and default value
        public override float GetFloat(string key, float defaultValue = 0.0f)
        {
            try
            {
                var response = client.FloatVariation(key, Java.Lang.Float.ValueOf(defaultValue));
                return response.FloatValue();
            }
            catch (Exception e)
            {
                Log.Error("FeatureFlags", "Caught exception while attempting to get flag " + key + " from LD", e);
                ErrorAnalytics.HandledFeatureFlagError(analytics, key, e);
                return defaultValue;
            }
        }

        //Returns the integer variation for the given feature flag key and default value
        public override int GetInt(string key, int defaultValue = 0)
        {
            try
            {
                var response = client.IntVariation(key, Java.Lang.Integer.ValueOf(defaultValue));
                return response.IntValue();
            }
            catch (Exception e)
            {
                Log.Error("FeatureFlags", "Caught exception while attempting to get flag " + key + " from LD", e);
                ErrorAnalytics.HandledFeatureFlagError(analytics, key, e);
                return defaultValue;
            }
        }

        //Returns the string variation for the given feature flag key and default value
        public override string GetString(string key, string defaultValue = "")
        {
            try
            {
                return client.StringVariation(key, defaultValue);
            }
            catch (Exception e)
            {
                Log.Error("FeatureFlags", "Caught exception while attempting to get flag " + key + " from LD", e);
                ErrorAnalytics.HandledFeatureFlagError(analytics, key, e);
                return defaultValue;
            }
        }

        //Returns the deserialized JSON object variation for the given feature flag key and default value
        public override T GetJsonObject<T>(string key, T defaultValue)
        {
            try
            {
                // A null default makes an unset flag come back as null or blank, which then
                // selects defaultValue below.
                var jsonString = GetString(key, null);
                return string.IsNullOrWhiteSpace(jsonString) ? defaultValue : JsonConvert.DeserializeObject<T>(jsonString);
            }
            catch
            {
                // Unlike the other getters, parse failures are thrown rather than answered with
                // the default; the original exception is not kept.
                throw new ArgumentException("Unable to parse json for key " + key);
            }
        }

        public override void UpdateUser()
        {
            // Identify runs only when the signed-in user differs from the last user LaunchDarkly
            // confirmed.
            if (ldCurrentUserId == fenrevioApiService.CurrentlyAuthenticatedUserId)
                return;

            // Subscribers see false while identify is pending; the finally in
            // QueueGetThenNotifyUserSynced sets it back to true.
            userSynced.OnNext(false);
            var user = GetCurrentLaunchDarklyUser();
            var future = client.Identify(user);
            QueueGetThenNotifyUserSynced(future);
        }

        /// <summary>
        /// Builds the current user for Launch Darkly
        /// </summary>
        private LDUser GetCurrentLaunchDarklyUser()
        {
            LDUser.Builder user;
            //Get the logged in user if exists, otherwise, create a new LD user based on the device id (anonymous user)
            var fenrevioUser = fenrevioApiService?.CurrentlyAuthenticatedUser;
            if (fenrevioUser == null)
            {
                // With no signed-in user, the anonymous id becomes the key; a null id falls back
                // to an empty key.
                user = new LDUser.Builder(anonymousUserId ?? string.Empty)
                    .Anonymous(true);
            }
            else
            {
                user = new LDUser.Builder(fenrevioUser.Id)
                    .Name(fenrevioUser.Username)
                    .Anonymous(false)
                    .Email(fenrevioUser.Email)
                    .Country(fenrevioUser.Country)
                    .Avatar(fenrevioUser.ImageUrl)
                    .FirstName(fenrevioUser.Firstname)
                    .LastName(fenrevioUser.Lastname);
            }

            user.Custom("equipmentType", CustomSettings.ConsoleType.ToLegalString());
            user.Custom("IsTablet", CustomSettings.IsTablet.ToString());
            // IsClub is nullable here; null is sent as an empty string so the attribute is always
            // present.
            user.Custom("IsClub", CustomSettings.IsClub != null ? CustomSettings.IsClub.ToString() : "");
            user.Custom("IsEmbedded", CustomSettings.IsEmbedded.ToString());
            Log.Trace("FeatureFlags", $"Passing {CustomSettings.SoftwareNumber} to LaunchDarkly as softwareNumber");
            user.Custom("softwareNumber", CustomSettings.SoftwareNumber.ToString());
            user.Custom("appVersion", appVersionService.MainAppVersionInfo.AppVersion);

            //Custom inputs for future targeting
            if (Mvx.TryResolve<IDeviceInformation>(out var deviceInfo))
                user.Custom("deviceName", deviceInfo.DeviceName);

            if (Mvx.TryResolve<IHardwareInfo>(out var hardwareInfo))
            {
                user.Custom("operatingSystem", hardwareInfo.OperatingSystem);
            }

            return user.Build();
        }

        private void QueueGetThenNotifyUserSynced(Java.Util.Concurrent.IFuture future)
        {
            try
            {
                // Get blocks the calling thread until identify finishes, since no timeout is
                // passed.
                future.Get();
                // The user id is recorded only after identify succeeds, so a failed identify is
                // retried on the next UpdateUser.
                ldCurrentUserId = fenrevioApiService.CurrentlyAuthenticatedUserId;
                return;
            }
            catch (Java.Util.Concurrent.TimeoutException e)
            {
                Log.Trace("FeatureFlags", "LaunchDarkly identify future timed out: " + e.Message, e);
                return;
            }
            catch (Java.Util.Concurrent.ExecutionException e)
            {
                Log.Error("FeatureFlags", "LaunchDarkly identify failed: " + e.Message, e);
                return;
            }
            finally
            {
                // Runs on success, timeout and any other exception, so userSynced always returns
                // to true.
                userSynced.OnNext(true);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (isDisposed)
            {
                return;
            }

            if (disposing)
            {
                // Close is called before Dispose so the SDK shuts down its connections before the
                // Java peer is released.
                UnRegisterListeners();
                client?.Close();
                client?.Dispose();
                client = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Java-side listener that forwards SDK connection events to this client's subjects.
        /// </summary>
        private class WolfLDStatusListener : Java.Lang.Object, ILDStatusListener
        {
            private readonly LaunchDarklyClientAndroid client;

            public WolfLDStatusListener(LaunchDarklyClientAndroid client)
            {
                this.client = client;
            }

            public void OnConnectionModeChanged(IConnectionInformation p0)
            {
                client.launchDarklyConnectionModeChanged.OnNext(p0.ConnectionMode.ToLaunchDarklyConnectionMode());
                client.LaunchDarklyConnectionChanged.OnNext(client.IsOnline());
                Log.Trace("FeatureFlags", $"LaunchDarkly connection mode changed to {p0.ConnectionMode}");
            }

            public void OnInternalFailure(LDFailure p0)
            {
                Log.Error("FeatureFlags", "LaunchDarkly failure: " + p0.Message, p0);
                // The failure is reported as a connection update, so both subjects stay open and
                // later connection changes or sync updates still reach subscribers.
                client.LaunchDarklyConnectionChanged.OnNext(client.IsOnline());
            }
        }
    }

    public static class LaunchDarklyExtensions
    {

        public static LaunchDarklyConnectionMode ToLaunchDarklyConnectionMode(
            this ConnectionInformationConnectionMode connectionInformation)
        {
            if (connectionInformation == ConnectionInformationConnectionMode.BackgroundDisabled)
            {
                return LaunchDarklyConnectionMode.BackgroundDisabled;
            }
            if (connectionInformation == ConnectionInformationConnectionMode.BackgroundPolling)
            {
                return LaunchDarklyConnectionMode.BackgroundPolling;
            }
            if (connectionInformation == ConnectionInformationConnectionMode.Offline)
            {
                return LaunchDarklyConnectionMode.Offline;
            }
            if (connectionInformation == ConnectionInformationConnectionMode.Polling)
            {
                return LaunchDarklyConnectionMode.Polling;
            }
            if (connectionInformation == ConnectionInformationConnectionMode.Shutdown)
            {
                return LaunchDarklyConnectionMode.Shutdown;
            }
            if (connectionInformation == ConnectionInformationConnectionMode.Streaming)
            {
                return LaunchDarklyConnectionMode.Streaming;
            }
            if (connectionInformation == ConnectionInformationConnectionMode.SetOffline)
            {
                return LaunchDarklyConnectionMode.SetOffline;
            }

            // Thrown for any connection mode the SDK adds beyond those mapped here.
            throw new ArgumentOutOfRangeException(nameof(connectionInformation), connectionInformation, "Unknown LaunchDarklyConnectionMode");
        }
    }
}
