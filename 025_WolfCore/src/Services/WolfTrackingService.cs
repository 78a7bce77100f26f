/*
 * Holds app-wide tracking values, each backed by a field that is loaded from the blob cache once
 * and written back with Flush on every set. The constructor is private, and CreateAsync awaits
 * InitializeAsync before returning the instance, so callers only receive it after the cached
 * values are loaded. LatestViewModel is stored in local settings instead. IsInWorkout is derived
 * from the workout container and the console's latest info. IsLoadingWorkout and
 * IsRestartDialogShowing live only in memory. The service also keeps a persisted list of user ids
 * that have finished onboarding.
 */
using Shire.Core.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Connectivity.Abstractions;
using Shire.Core.Services;
using Pelrenia.Core.Util;
using fenreVio.Api.Util;

namespace Wolf.Core.Services
{
    public class WolfTrackingService : IWolfTrackingService
    {
        private readonly ILocalSettings localSettings;
        private readonly IBlobCacheService cacheService;
        private readonly ICurrentConsoleService currentConsoleService;
        private readonly IWorkoutSettings workoutSettings;

        bool _firstRun;
        public bool FirstRun
        {
            get { return _firstRun; }
            set {
                _firstRun = value;
                // The cache key is the field name via nameof, so renaming a field changes its key
                // and loses the stored value.
                cacheService.Flush(_firstRun, nameof(_firstRun));
            }
        }


        /// <summary>
        /// Null means nothing has been stored yet.
        /// </summary>
        bool? _isFirstTime;
        public bool? IsFirstTime
        {
            get
            {
                return _isFirstTime;
            }
            set
            {
                _isFirstTime = value;
                // Setting true also stamps the launch time, which flushes itself; false or null
                // leaves the timestamp alone.
                if (_isFirstTime == true)
                {
                    FirstTimeAppLaunchedTimestamp = DateTime.UtcNow;
                }
                cacheService.Flush(_isFirstTime, nameof(_isFirstTime));
            }
        }

        DateTime? _FirstTimeAppLaunchedTimestamp;
        public DateTime? FirstTimeAppLaunchedTimestamp
        {
            get
            {
                return _FirstTimeAppLaunchedTimestamp;
            }
            set
            {
                // Setting the same value again skips the flush.
                if (value != this.FirstTimeAppLaunchedTimestamp)
                {
                    _FirstTimeAppLaunchedTimestamp = value;
                    cacheService.Flush(_FirstTimeAppLaunchedTimestamp, nameof(_FirstTimeAppLaunchedTimestamp));
                }
            }
        }



        string _lastRequestedVideoUrl;
        public string LastRequestedVideoUrl
        {
            get
            {
                return _lastRequestedVideoUrl;
            }
            set
            {
                _lastRequestedVideoUrl = value;
                cacheService.Flush(_lastRequestedVideoUrl, nameof(_lastRequestedVideoUrl));
            }
        }

        DateTime _lastReviewRequestDate;

        public DateTime LastReviewRequestDate
        {
            get
            {
                return _lastReviewRequestDate;
            }
            set
            {
                _lastReviewRequestDate = value;
                cacheService.Flush(_lastReviewRequestDate, nameof(_lastReviewRequestDate));
            }
        }

        public bool IsInWorkout
        {
            get
            {
                // Requires both a workout container and an active console reporting a recoverable
                // workout; with no console or no basic info this is false.
                return workoutSettings.WorkoutContainer != null && (currentConsoleService.ActiveConsole?.LatestBasicInfo?.IsInRecoverableWorkout() ?? false);
            }
        }

        /// <summary>
        /// Passed straight through to local settings and not stored in the blob cache.
        /// </summary>
        public Type LatestViewModel { get => localSettings.LatestViewModel; set => localSettings.LatestViewModel = value; }

        /// <summary>
        /// Kept in memory only, so a new instance starts false.
        /// </summary>
        public bool IsLoadingWorkout { get; set; }

        public bool IsRestartDialogShowing { get; set; }

        List<string> completedOnboardingUserIds;

        private WolfTrackingService(ILocalSettings localSettings, IBlobCacheService cacheService,
                                    ICurrentConsoleService currentConsoleService,
                                    IWorkoutSettings workoutSettings)
        {
            this.localSettings = localSettings;
            this.cacheService = cacheService;
            this.currentConsoleService = currentConsoleService;
            this.workoutSettings = workoutSettings;
        }

        /// <summary>
        /// Use this rather than the constructor; the returned task completes with the instance once
        /// every cached value has been read.
        /// </summary>
        public static Task<WolfTrackingService> CreateAsync(ILocalSettings localSettings, IBlobCacheService cacheService,
                                                            ICurrentConsoleService currentConsoleService,
                                                            IWorkoutSettings workoutSettings)
        {
            var ret = new WolfTrackingService(localSettings, cacheService, currentConsoleService, workoutSettings);
            return ret.InitializeAsync();
        }
        private async Task<WolfTrackingService> InitializeAsync()
        {
            // FirstRun defaults to true when nothing is cached, so a fresh install counts as a
            // first run.
            _firstRun = await cacheService.GetFromCache(nameof(_firstRun), defaultValue: true);
            _isFirstTime = await cacheService.GetFromCache<bool?>(nameof(_isFirstTime));
            _FirstTimeAppLaunchedTimestamp = await cacheService.GetFromCache<DateTime?>(nameof(_FirstTimeAppLaunchedTimestamp));
            _lastRequestedVideoUrl = await cacheService.GetFromCache<string>(nameof(_lastRequestedVideoUrl));
            _lastReviewRequestDate = await cacheService.GetFromCache<DateTime>(nameof(_lastReviewRequestDate));

            // Defaults to an empty list when nothing is cached, so Contains and Add have a list to
            // work on.
            completedOnboardingUserIds = await cacheService.GetFromCache(nameof(completedOnboardingUserIds),
                                                                         defaultValue: new List<string>());
            return this;
        }

        public bool HasCompletedOnboarding(string userId)
        {
            // Matching ignores case, so "ABC" matches a stored "abc".
            return completedOnboardingUserIds.Contains(userId, StringComparer.OrdinalIgnoreCase);
        }

        public void SetCompletedOnboarding(string userId)
        {
            // Duplicates are not filtered, so an id can be stored more than once;
            // HasCompletedOnboarding gives the same answer either way.
            completedOnboardingUserIds.Add(userId);
            cacheService.Flush(completedOnboardingUserIds, nameof(completedOnboardingUserIds));
        }

        public void ClearCompletedOnboardingUsers()
        {
            // Clears the list for every user and persists the empty list.
            completedOnboardingUserIds.Clear();
            cacheService.Flush(completedOnboardingUserIds, nameof(completedOnboardingUserIds));
        }
    }
}
