/*
 * Sends analytics events and user identity updates through the Segment-based base class. Both
 * constructors store their services and call SharedSetUp. SharedSetUp subscribes to user-id
 * changes and day changes, and each of these re-identifies the user with the properties from
 * PropertiesForUser. It also starts loading the console GUID in the background. Each event method
 * builds a property dictionary and passes it to PostEvent, which adds the device, app-version and
 * console properties shared by all events before calling Track. Dispose releases every
 * subscription and drops the console reference, so shared console properties are left out of
 * events posted afterwards.
 */
using fenreVio.Analytics;
using Shire.Core.FitPro.Console;
using System.Threading.Tasks;
using System.Collections.Generic;
using Shire.Core.Extensions;
using Shire.Core.Util.Hardware;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using Shire.Core.Util.Share;
using System.Net;
using Shire.Core.Util.Extensions;
using System;
using System.Globalization;
using fenreVio.Api.Support;
using Shire.Core.Services;
using Pelrenia.Core.Util;
using MvvmCross.Platform;
using Shire.Core.ConsoleGuid;

namespace Shire.Core.Analytics
{
    /// <summary>
    /// The instance owns the two subscriptions made in SharedSetUp. Callers must Dispose it to stop
    /// identity updates.
    /// </summary>
    public class CoreAnalytics : SegmentAnalytics, ICoreAnalytics, IDisposable
    {
        #region EventName(s)
        /// <summary>
        /// These strings are the event names passed to Track, and each event method below posts
        /// exactly one of them.
        /// </summary>
        private const string EventUpdatedApp = "Updated App";
        private const string EventMissingDashboardTiles = "Missing Dashboard Tiles";
        private const string EventBadApiResponse = "Bad API Response";
        private const string EventCompletedWorkout = "Completed Workout";
        private const string EventRatedWorkout = "Rated Workout";
        private const string EventSharedWorkout = "Shared Workout";
        private const string EventIAPSuccessful = "In App Purchase Successful";
        private const string EventWVSCacheMiss = "WebViewStore Cache Miss";
        private const string EventWebViewFinishedLoading = "WebView Finished Loading";
        private const string EventHeadphonesPaired = "Headphones Paired";
        private const string EventExcessiveFitProCommTimeouts = "Excessive FitPro Comm Timeouts";
        #endregion
        protected IDisposable WhenDateChangedSub { get; private set; }
        protected IDisposable UserChangeSubscription { get; private set; }
        protected IDisposable WhenConsoleChangedSub { get; set; }
        protected IDisposable WhenConsoleInitializedSub { get; set; }
        /// <summary>
        /// Reported as "isBuiltIn" on every event. It is false unless a subclass or caller sets it.
        /// </summary>
        protected virtual bool IsBuiltIn { get; set; }
        /// <summary>
        /// Source of the console properties on every event. It is set to null by Dispose, and
        /// events posted after that carry no console fields.
        /// </summary>
        protected FenreVioProConsole Console { get; set; }

        protected IFenrevioApiService FenrevioApi { get; private set; }
        protected ISchedulerService SchedulerService { get; private set; }
        protected AppVersionService AppVersionService { get; private set; }
        private readonly Util.Hardware.IHardwareInfo deviceInfo;
        /// <summary>
        /// Stays null until LoadConsoleUuid completes. It remains null if no IConsoleGuid is
        /// registered, no GUID exists, or loading throws.
        /// </summary>
        private string consoleUuid;

        /// <summary>
        /// Errors from the base class are logged under the "Analytics" tag. The protected overload
        /// instead hands a ready Segment client to the base.
        /// </summary>
        public CoreAnalytics(IFenrevioApiService fenrevioApi, FenreVioProConsole console, IHardwareInfo deviceInfo, AppVersionService appVersionService, ISchedulerService schedulerService)
            : base(msg => fenreVio.Logger.Log.Error("Analytics", msg, null))
        {
            this.deviceInfo = deviceInfo;
            FenrevioApi = fenrevioApi;
            Console = console;
            SchedulerService = schedulerService;
            AppVersionService = appVersionService;
            // Must run after the services are assigned, because the subscriptions read FenrevioApi
            // and SchedulerService.
            SharedSetUp();
        }

        protected CoreAnalytics(IFenrevioApiService fenrevioApi, FenreVioProConsole console, Segment.IClient client, IHardwareInfo deviceInfo, AppVersionService appVersionService, ISchedulerService schedulerService)
            : base(client)
        {
            this.deviceInfo = deviceInfo;
            FenrevioApi = fenrevioApi;
            Console = console;
            SchedulerService = schedulerService;
            AppVersionService = appVersionService;
            SharedSetUp();
        }

        private void SharedSetUp()
        {
            // Each user-id change re-identifies the user, with traits taken from
            // CurrentlyAuthenticatedUser at that moment.
            UserChangeSubscription = FenrevioApi.WhenCurrentUserIdChanged.SubscribeAsync(OnUserChanged);
            WhenDateChangedSub = SchedulerService.WhenDayChanged.SubscribeAsync(OnDateChanged);
            // Not awaited, since the method is async void. Events posted before the GUID loads
            // cannot get a consoleUUID.
            LoadConsoleUuid();
        }

        /// <summary>
        /// Exceptions are caught inside the method, because an async void method has no task that
        /// could carry them to a caller.
        /// </summary>
        private async void LoadConsoleUuid()
        {
            try
            {
                // If no IConsoleGuid is registered, or no GUID has been stored, the method does
                // nothing and consoleUUID stays null.
                if (Mvx.TryResolve<IConsoleGuid>(out var consoleGuid) && await consoleGuid.DoesGuidExist())
                {
                    consoleUuid = (await consoleGuid.LoadGuid()).ToString();
                }
            }
            catch (Exception e)
            {
                fenreVio.Logger.Log.Error("Analytics", "Unable to load the console guid", e);
            }
        }

        /// <summary>
        /// PostEvent does not call this, so "consoleUUID" appears only in dictionaries passed here.
        /// The indexer overwrites any existing value.
        /// </summary>
        public void AddConsoleUUID(IDictionary<string, object> properties)
        {
            if (consoleUuid != null)
            {
                properties["consoleUUID"] = consoleUuid;
            }
        }

        public async Task ExcessiveFitProCommTimeouts(int timeoutCount)
        {
            var dict = new Dictionary<string, object> { { "timeoutCount", timeoutCount } };
            await this.PostEvent(EventExcessiveFitProCommTimeouts, dict);
        }

        public async Task HeadphonesPaired(string headphoneName)
        {
            var dict = new Dictionary<string, object> { { "headphoneName", headphoneName } };
            await this.PostEvent(EventHeadphonesPaired, dict);
        }

        /// <summary>
        /// Each field is nulled after disposal, so calling Dispose a second time does nothing.
        /// </summary>
        public void Dispose()
        {
            WhenDateChangedSub?.Dispose();
            WhenDateChangedSub = null;
            UserChangeSubscription?.Dispose();
            UserChangeSubscription = null;

            WhenConsoleChangedSub?.Dispose();
            WhenConsoleChangedSub = null;

            WhenConsoleInitializedSub?.Dispose();
            WhenConsoleInitializedSub = null;
            Console = null;
        }

        /// <summary>
        /// The id comes from the notification, but the traits come from the current user. When no
        /// user is authenticated, the traits are empty.
        /// </summary>
        protected async Task OnUserChanged(string newUserId)
        {
            var user = FenrevioApi.CurrentlyAuthenticatedUser;
            await Identity(newUserId, PropertiesForUser(user));
        }

        /// <summary>
        /// Runs on each day change and sends the identity again, so derived traits such as age are
        /// refreshed. The id is null when no user is authenticated.
        /// </summary>
        protected async Task OnDateChanged(DateTime date)
        {
            var user = FenrevioApi.CurrentlyAuthenticatedUser;
            var properties = PropertiesForUser(user);
            await Identity(user?.Id, properties);
        }

        /// <summary>
        /// A null dictionary is replaced with an empty one. The caller's dictionary is changed in
        /// place. It must not already hold any shared key such as "platform", because
        /// AddSharedEventProperties uses Add, which throws on duplicates.
        /// </summary>
        public async Task PostEvent(string eventName, IDictionary<string, object> properties = null)
        {
            if (properties == null)
            {
                properties = new Dictionary<string, object>();
            }
            AddSharedEventProperties(properties);
            await Track(eventName, properties);
        }

        public async Task UpdatedApp(string previousVersion, string updatedVersion)
        {
            var dict = new Dictionary<string, object> { { "previousVersion", previousVersion }, { "updatedVersion", updatedVersion } };
            await this.PostEvent(EventUpdatedApp, dict);
        }

        /// <summary>
        /// Each info entry is copied with Add, so an info key of "app", or of any shared key,
        /// throws ArgumentException.
        /// </summary>
        protected async Task SuccessfulInAppPurchase(string app, IDictionary<string, string> info)
        {
            var props = new Dictionary<string, object>
            {
                {"app", app },
            };
            foreach (var prop in info)
            {
                props.Add(prop.Key, prop.Value);
            }
            await this.PostEvent(EventIAPSuccessful, props);
        }

        public async Task WVSCacheMiss(string url)
        {
            var dict = new Dictionary<string, object> { { "url", url } };
            await this.PostEvent(EventWVSCacheMiss, dict);
        }

        public async Task WebViewFinishedLoading(string url, double seconds, bool loadedInCache)
        {
            var dict = new Dictionary<string, object> { { "url", url }, { "secondsToLoad", seconds }, { "finishedInCache", loadedInCache } };
            await this.PostEvent(EventWebViewFinishedLoading, dict);
        }

        public async Task MissingDashboardTiles(int softwareNumber)
        {
            var dict = new Dictionary<string, object> { { "softwareNumber", softwareNumber } };
            await this.PostEvent(EventMissingDashboardTiles, dict);
        }

        public async Task CompletedWorkout(Workout workout)
        {
            await this.PostEvent(EventCompletedWorkout, WorkoutProperties(workout));
        }

        public async Task RatedWorkout(Workout workout, int rating)
        {
            // WorkoutProperties returns a new dictionary on each call, so adding "rating" to it
            // does not affect other events.
            var dict = WorkoutProperties(workout);
            dict.Add("rating", rating);
            await this.PostEvent(EventRatedWorkout, dict);
        }

        public async Task SharedWorkout(Workout workout, SocialShareProvider socialNetwork)
        {
            var dict = WorkoutProperties(workout);
            // The provider is sent as its enum member name.
            dict.Add("shareProvider", socialNetwork.ToString());
            await this.PostEvent(EventSharedWorkout, dict);
        }

        /// <summary>
        /// The three type fields are always present, while "workoutId" and "difficulty" are added
        /// only when the workout has them. For example, a workout with no Id and no Difficulty
        /// gives exactly workoutCategory, workoutType and targetType.
        /// </summary>
        public IDictionary<string, object> WorkoutProperties(Workout workout)
        {
            var dict = new Dictionary<string, object>
            {
                {"workoutCategory", workout.Category().ToString()},
                {"workoutType", workout.Type.ToString()},
                {"targetType", workout.Target.ToString()}
            };
            if (workout.Id != null)
            {
                dict.Add("workoutId", workout.Id);
            }
            if (workout.Difficulty != null)
            {
                dict.Add("difficulty", workout.Difficulty.Rating.ToString());
            }
            return dict;
        }

        /// <summary>
        /// Null arguments are sent as the text "&lt;null&gt;". The method is upper-cased. The
        /// status is sent both as a number and as a name: for example, HttpStatusCode.NotFound
        /// gives 404 and "NotFound".
        /// </summary>
        public async Task BadAPIResponse(string method, HttpStatusCode statusCode, Uri requestUri, string request,
            string response)
        {
            var dict = new Dictionary<string, object>
            {
                {"method", method?.ToUpper() ?? "<null>"}, 
                {"statusCodeNumber", (int) statusCode}, 
                {"statusCodeName", statusCode.ToString()}, 
                {"requestUri", requestUri?.ToString() ?? "<null>"},
                {"request", request ?? "<null>"},
                {"response", response ?? "<null>"}
            };
            await this.PostEvent(EventBadApiResponse, dict);
        }

        /// <summary>
        /// A null user gives an empty dictionary. "membershipType" is "Premium" only when Premium
        /// is exactly true, so null or false gives "Free". "language" comes from the current UI
        /// culture, for example "en".
        /// </summary>
        protected virtual Dictionary<string, object> PropertiesForUser(User user)
        {
            var dict = new Dictionary<string, object>();
            if (user != null)
            {
                dict.Add("gender", user.Gender);
                dict.Add("age", user.Age);
                dict.Add("birthday", user.Birthday);
                dict.Add("country", user.Country);
                dict.Add("membershipType", user.Premium == true ? "Premium" : "Free");
                dict.Add("language", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            }
            return dict;
        }

        /// <summary>
        /// "isBuiltIn" is always added. The device, app-version and console groups are each added
        /// only when their source is non-null.
        /// </summary>
        protected void AddSharedEventProperties(IDictionary<string, object> properties)
        {
            properties.Add("isBuiltIn", IsBuiltIn);

            if (deviceInfo != null)
            {
                properties.Add("platform", deviceInfo.OS.ToString());
                properties.Add("deviceCategory", deviceInfo.IsTablet ? "tablet" : "phone");
                properties.Add("OS", deviceInfo.OperatingSystem);
            }

            if (AppVersionService != null)
            {
                properties.Add("appVersion", AppVersionService.AppVersion);
            }

            // Console is null after Dispose, and ConsoleInfo may be null before a console is
            // known; either way no console fields are added.
            var consoleInfo = Console?.ConsoleInfo;
            if (consoleInfo != null)
            {
                properties.Add("modelNumber", consoleInfo.ModelNumber);
                properties.Add("partNumber", consoleInfo.PartNumber);
                properties.Add("isClubUnit", consoleInfo.IsClubUnit);
                properties.Add("softwareVersion", consoleInfo.SoftwareVersion);
                properties.Add("hardwareVersion", consoleInfo.HardwareVersion);
                properties.Add("firmwareVersion", consoleInfo.FirmwareVersion);
                properties.Add("brainboardSerialNumber", consoleInfo.BrainboardSerialNumber);
                properties.Add("serialNumber", consoleInfo.SerialNumber);
                properties.Add("manufacturerId", consoleInfo.ManufacturerId.ToString());
                properties.Add("consoleName", consoleInfo.Name);
                properties.Add("masterLibraryVersion", consoleInfo.MasterLibraryVersion);
                properties.Add("masterLibraryBuild", consoleInfo.MasterLibraryBuild);
                properties.Add("maxKph", consoleInfo.MaxKph);
                properties.Add("minKph", consoleInfo.MinKph);
                properties.Add("maxIncline", consoleInfo.MaxIncline);
                properties.Add("minIncline", consoleInfo.MinIncline);
                properties.Add("maxResistanceLevel", consoleInfo.MaxResistanceLevel);
                properties.Add("maxWeight", consoleInfo.MaxWeight);
                properties.Add("canSetKph", consoleInfo.CanSetKph);
                properties.Add("canSetActivationLock", consoleInfo.CanSetActivationLock);
                properties.Add("canSetIncline", consoleInfo.CanSetIncline);
                properties.Add("canSetResistance", consoleInfo.CanSetResistance);
                properties.Add("machineType", consoleInfo.MachineType.ToString());
            }
        }
    }
}
