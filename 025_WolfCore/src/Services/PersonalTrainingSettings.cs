/*
 * Keeps the ActivePulse and SmartAdjust training flags in memory and writes them back to the
 * signed-in user's settings through the API service. Setting either flag through its property
 * restarts a one-shot 500 ms timer, so changes made close together end in one save. Each save runs
 * on a pool thread under a semaphore: it reloads the settings, copies both flags in and sends
 * them. Loading settings overwrites the flags without scheduling a save. The Listen methods tie
 * the flags to a workout feature service's mode streams.
 */
using System;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using Shire.Core.Services;
using Timer = System.Timers.Timer;

namespace Wolf.Core.Services
{
    public class PersonalTrainingSettings : IPersonalTrainingSettings, IDisposable
    {
        private IDisposable smartAdjustEnabledChangedSub;
        private IDisposable activePulseEnabledChangedSub;
        private IDisposable activePulseModeChangedSub;
        private const string LogTag = nameof(PersonalTrainingSettings);

        private readonly IFenrevioApiService fenrevioApiService;
        private readonly SemaphoreSlim updateSettingsLock = new SemaphoreSlim(1, 1);
        private readonly Subject<bool> _whenActivePulseEnabledChanged = new Subject<bool>();
        private readonly Subject<UserSettings> _usersettingsRefreshed = new Subject<UserSettings>();
        private Timer timer;
        private bool _activePulseEnabled;
        private bool _smartAdjustEnabled;

        public IObservable<bool> WhenActivePulseEnabledChanged => _whenActivePulseEnabledChanged;

        public IObservable<UserSettings> UserSettingsRefreshed => _usersettingsRefreshed;

        public PersonalTrainingSettings(IFenrevioApiService fenrevioApiService)
        {
            this.fenrevioApiService = fenrevioApiService;
            // The timer must exist before anything can call ResetTimer. InitUserSettings is not
            // awaited, so the constructor returns before settings arrive and both flags read false
            // until then.
            SetupTimer();
            InitUserSettings();
        }

        public bool ActivePulseEnabled
        {
            get => _activePulseEnabled;
            set
            {
                // Setting the current value again neither publishes a change nor restarts the
                // timer.
                if (value != ActivePulseEnabled)
                {
                    _activePulseEnabled = value;

                    _whenActivePulseEnabledChanged.OnNext(value);

                    ResetTimer();
                }
            }
        }

        public bool SmartAdjustEnabled
        {
            get => _smartAdjustEnabled;
            set
            {
                if (value != SmartAdjustEnabled)
                {
                    _smartAdjustEnabled = value;

                    ResetTimer();
                }
            }
        }

        private void SetupTimer()
        {
            timer = new Timer();
            timer.Interval = 500;
            timer.Elapsed += UpdateUserSettings;
            // With AutoReset off, the timer fires once per Start, not repeatedly.
            timer.AutoReset = false;
        }

        private void ResetTimer()
        {
            // Stop then Start restarts the countdown. For example, changes at 0 ms and 300 ms give
            // a single save at about 800 ms.
            timer?.Stop();
            timer?.Start();
        }

        protected async Task InitUserSettings()
        {
            await RefreshUserSettings(false);
        }
        
        /// <summary>
        /// The constructor passes false and other callers default to true. With no signed-in user,
        /// the flags stay as they are and nothing is published. Errors are logged and not rethrown.
        /// </summary>
        public async Task RefreshUserSettings(bool force = true)
        {
            try
            {
                var user = fenrevioApiService.CurrentlyAuthenticatedUser;
                if (user == null)
                {
                    return;
                }

                var settings = await user.GetSettings(fenrevioApiService, force);
                UpdateWithUserSettings(settings);
                _usersettingsRefreshed.OnNext(settings);
            }
            catch (Exception e)
            {
                Log.Error(LogTag, "ERROR getting user settings: " + e.Message, e);
            }
        }

        protected void UpdateWithUserSettings(UserSettings userSettings)
        {
            // Writing the fields directly skips the setters, so a load neither publishes
            // WhenActivePulseEnabledChanged nor schedules a save. Missing settings set both flags
            // to false.
            _smartAdjustEnabled = userSettings?.SmartAdjust ?? false;
            _activePulseEnabled = userSettings?.ActivePulse ?? false;
        }

        public void UpdateUserSettings(object source, System.Timers.ElapsedEventArgs e)
        {
            // The elapsed handler returns at once. The semaphore makes a second save wait until
            // the first one finishes.
            Task.Run(async () =>
            {
                await updateSettingsLock.WaitAsync();
                {
                    try
                    {
                        var user = fenrevioApiService.CurrentlyAuthenticatedUser;
                        if (user == null)
                        {
                            return;
                        }

                        // the account's settings as they are now (each save of them updates the cache; a user read back from the
                        // cache, as after the profile's save, holds none): loaded as RefreshUserSettings does
                        await user.GetSettings(fenrevioApiService);
                        // The properties are read at save time, so the latest values are the ones
                        // sent.
                        user.Settings.ActivePulse = ActivePulseEnabled;
                        user.Settings.SmartAdjust = SmartAdjustEnabled;

                        Log.Info(LogTag, $"Saving Personal Training Settings with ActivePulse: {ActivePulseEnabled}, SmartAdjust: {SmartAdjustEnabled}");

                        await user.UpdateSettings(fenrevioApiService);
                    }
                    catch (Exception ex)
                    {
                        Log.Error(LogTag, "ERROR getting user settings: " + ex.Message, ex);
                    }
                    finally
                    {
                        // This also runs after the early return for a missing user, so the
                        // semaphore is always released.
                        updateSettingsLock.Release();
                    }
                }
            });
        }

        public void ListenForActivePulseEnabledChanges(IWorkoutFeatureService workoutFeatureService)
        {
            // Disposing the earlier subscription keeps repeated calls from stacking handlers.
            activePulseModeChangedSub?.Dispose();
            activePulseModeChangedSub = workoutFeatureService.WhenActivePulseModeChanged.Subscribe(x =>
            {
                ActivePulseEnabled = x;
            });

            activePulseEnabledChangedSub?.Dispose();
            // Turning ActivePulse on while SmartAdjust is off also turns SmartAdjust on. Both
            // setters restart the same timer, so both flags go out in one save.
            activePulseEnabledChangedSub = WhenActivePulseEnabledChanged.Subscribe(activePulseEnabled =>
            {
                if (activePulseEnabled && !_smartAdjustEnabled)
                {
                    SmartAdjustEnabled = true;
                }
            });
        }

        public void ListenForSmartAdjustEnabledChanges(IWorkoutFeatureService workoutFeatureService)
        {
            smartAdjustEnabledChangedSub?.Dispose();
            smartAdjustEnabledChangedSub = workoutFeatureService.WhenSmartAdjustModeChanged.Subscribe(x =>
            {
                SmartAdjustEnabled = x;
                // Turning SmartAdjust off forces ActivePulse off. The false this publishes does
                // not trigger the rule set up in ListenForActivePulseEnabledChanges.
                if (!x)
                {
                    ActivePulseEnabled = false;
                }
            });
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool dispose)
        {
            if (dispose)
            {
                activePulseEnabledChangedSub?.Dispose();
                activePulseEnabledChangedSub = null;
                smartAdjustEnabledChangedSub?.Dispose();
                smartAdjustEnabledChangedSub = null;
                activePulseModeChangedSub?.Dispose();
                activePulseModeChangedSub = null;
                // Closing the timer stops any save that is still pending.
                timer?.Close();
            }
        }
    }
}
