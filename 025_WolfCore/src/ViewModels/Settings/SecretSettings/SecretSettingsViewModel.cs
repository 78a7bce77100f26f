/*
 * Backs a hidden developer settings screen. Most commands flip a value in localSettings and then
 * copy the stored value back into a bound field, so the view shows what was saved. Picking an
 * environment and typing a custom API URL decide whether submit is allowed, and EnvironmentUpdate
 * saves the URL and resets the API environment. The activation lock state is read from the
 * connected console through a subscription that the constructor opens and Dispose closes. Feature
 * flags that can be toggled are offered as FeatureFlagToggleModel rows that write straight to the
 * flag manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using Shire.Core.Extensions;
using Shire.Core.FitPro.DataObjects;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.Services;
using fenreVio.Api;
using fenreVio.Api.Environments;
using fenreVio.Logger;
using fenreVio.Logger.Files;
using Wolf.Core.Services;

namespace Wolf.Core.ViewModels.Settings.SecretSettings {
    public partial class SecretSettingsViewModel : BaseViewModel {
        #region members
        IFenrevioApiService api;
        IBleConsoleService bleConsoleService;
        IFeatureFlagManager featureFlagManager;
        readonly IDormantUpdateChecker dormantChecker;
        readonly ILogFileService logFileService;

        public readonly INC<string> ApiText = new NC<string>();
        public readonly INC<bool> ShowCustomApi = new NC<bool>();
        public readonly INC<bool> AllowSubmit = new NC<bool>();
        public readonly INC<string> SpoofedSoftwareNumberText = new NC<string>();
        public readonly INC<bool> CanLock = new NC<bool>();
        public readonly INC<bool> GettingLockState = new NC<bool>();
        public readonly INC<bool> IsLocked = new NC<bool>();
        public IMvxAsyncCommand ChangeAPI {
            get { return new MvxAsyncCommand(EnvironmentUpdate); }
        }
        public ICommand ToggleIsLocked {
            get { return new MvxCommand(ToggleLock); }
        }
        public readonly INC<bool> IsStandardUpdateTime = new NC<bool>();
        public ICommand ToggleDormantCheckTime {
            get { return new MvxCommand(DoToggleDormantCheckTime); }
        }

        public readonly INC<bool> IsWebviewVerboseMode = new NC<bool>();
        public ICommand ToggleWebviewVerboseMode {
            get { return new MvxCommand(DoToggleWebviewVerboseMode); }
        }
        public ICommand ClearWolfLogs {
            get { return new MvxCommand(DoClearWolfLogs); }
        }

        public readonly INC<bool> ImABuiltIn = new NC<bool>();
        public ICommand ToggleBuiltIn {
            get { return new MvxCommand(DoToggleBuiltIn); }
        }

        public readonly INC<bool> MockDevicesEnabled = new NC<bool>();
        public ICommand ToggleMock {
            get { return new MvxCommand(DoToggleMock); }
        }

        public readonly INC<bool> IsExoPlayerOverlayEnabled = new NC<bool>();
        public ICommand ToggleExoPlayerOverlay {
            get { return new MvxCommand(DoToggleShowExoPlayerOverlay); }
        }

        public readonly INC<bool> SafetyStartEnabledForDev = new NC<bool>();
        public ICommand ToggleSafetyStartEnabledForDev {
            get { return new MvxCommand(DoToggleSafetyStartEnabledForDev); }
        }

        public ICommand OpenFeatureFlagViewer {
            get { return new MvxCommand(DoOpenFeatureFlagViewer); }
        }

        public INC<Environments> SelectedEnvironment = new NC<Environments>();

        public IEnumerable<Environments> AvailableEnvironments {
            get { return FenrevioEnvironments.GetAvailableEnvironments(); }
        }

        public IEnumerable<FeatureFlagToggleModel> AvailableFeatureFlags {
            get {
                // Each read builds new row models, and each row reads its current state from the
                // manager. FeatureFlags.None and flags for which IsToggle is false are left out.
                return Enum.GetValues(typeof (FeatureFlags)).Cast<FeatureFlags>().Where(x => x != FeatureFlags.None && x.IsToggle()).Select(x => new FeatureFlagToggleModel(x, featureFlagManager)).ToList<FeatureFlagToggleModel>();
            }
        }
        public readonly INC<bool> IsOfflineVideoStorageEnabled = new NC<bool>();
        public ICommand ToggleOfflineVideoStorage {
            get { return new MvxCommand(DoToggleOfflineVideoStorage); }
        }

        /// <summary>
        /// When CanLock is true, exactly one of the switch and the spinner shows: the switch when
        /// no lock read or change is pending, the spinner while one is. When CanLock is false, both
        /// are hidden.
        /// </summary>
        [DependsOn(nameof(CanLock),nameof(GettingLockState))]
        public bool HideLockSwitch {
            get { return !CanLock.Value || GettingLockState.Value; }
        }

        [DependsOn(nameof(CanLock),nameof(GettingLockState))]
        public bool HideLockLoading {
            get { return !CanLock.Value || !GettingLockState.Value; }
        }

        public ICommand InduceLocalCacheCorruption => new MvxCommand(DoInduceLocalCacheCorruption);
        public ICommand InduceSecureCacheCorruption => new MvxCommand(DoInduceSecureCacheCorruption);

        /// <summary>
        /// The short dormant-check interval. IsStandardUpdateTime is derived by comparing the
        /// checker's interval against it.
        /// </summary>
        TimeSpan shortUpdateCheckTime {
            get { return TimeSpan.FromMinutes(3); }
        }
        #endregion

        /// <summary>
        /// Kept so Dispose can end the activation-state subscription.
        /// </summary>
        IDisposable lockSub;

        public SecretSettingsViewModel(ILocalSettings localSettings, IFenrevioApiService api, IFeatureFlagManager featureFlagManager, IDormantUpdateChecker dormantChecker, ILogFileService logFileService, IBleConsoleService bleConsoleService = null) : base(localSettings) {
            ApiText.Value = localSettings.CustomApiUrl;
            IsWebviewVerboseMode.Value = localSettings.IsWebviewVerboseMode;
            // A null spoofed number shows as empty text, not as "0".
            SpoofedSoftwareNumberText.Value = localSettings.SpoofedSoftwareNumber?.ToString() ?? string.Empty;
            ShowCustomApi.Value = localSettings.EnvironmentToUse == Environments.Custom;
            AllowSubmit.Value = false;
            //only set the environment here, letting the notifycheck subscribe to value changes
            //was causing some issue.  It was calling handleapi selection (which calls show hide) which
            // for some reason, set values, but the values were being overridden right below by the above code
            SelectedEnvironment.Value = localSettings.EnvironmentToUse;
            // Removing before adding means this instance attaches the handler once, so a change
            // does not run it twice.
            SelectedEnvironment.Changed -= HandleApiSelection;
            SelectedEnvironment.Changed += HandleApiSelection;
            ImABuiltIn.Value = localSettings.IsBuiltIn;
            MockDevicesEnabled.Value = localSettings.MockDevicesEnabled;
            SafetyStartEnabledForDev.Value = localSettings.EnableSafetyStartForDev;
            IsOfflineVideoStorageEnabled.Value = localSettings.IsOfflineVideoStorageEnabled;
            this.api = api;
            this.bleConsoleService = bleConsoleService;
            this.featureFlagManager = featureFlagManager;
            this.dormantChecker = dormantChecker;
            this.logFileService = logFileService;

            // The comparison is strict: an interval of exactly 3 minutes counts as short (false),
            // and anything longer counts as standard (true).
            IsStandardUpdateTime.Value = dormantChecker.TimeBetweenUpdateChecks > shortUpdateCheckTime;
            LoadDeveloperSwitches();

            // The == true turns a null anywhere in the chain into false, so CanLock is true only
            // when a primary device exists and lists ActivationLock among its supported bit
            // fields.
            CanLock.Value = localSettings.Console?.EquipmentConsole?.PrimaryDevice?.SupportedBitFields.Contains(Pelrenia.FitPro1.Bits.BitField.ActivationLock) == true;

            if (localSettings.Console?.WhenActivationStateChanged != null)
            {
                // The spinner is shown before the read request. The answer arrives through the
                // subscription below, not from ReadValues.
                GettingLockState.Value = true;
                localSettings.Console?.ReadValues(Pelrenia.FitPro1.Bits.BitField.ActivationLock);

                lockSub = localSettings.Console?.WhenActivationStateChanged?.Subscribe(x =>
                {
                    IsLocked.Value = x.Current == ActivationLockState.Locked;

                    // Each state report leaves the spinner up for 3 more seconds before
                    // GettingLockState is cleared. Until then, ToggleLock ignores taps.
                    Observable.Timer(TimeSpan.FromSeconds(3)).Subscribe(_ => { GettingLockState.Value = false; });
                });
            }
        }

        #region toggle methods

        void DoToggleWebviewVerboseMode() {
            localSettings.IsWebviewVerboseMode = !localSettings.IsWebviewVerboseMode;
            IsWebviewVerboseMode.Value = localSettings.IsWebviewVerboseMode;
        }

        void DoClearWolfLogs() {
            // Every file in the app's log folder is deleted; a file that cannot be deleted is logged and skipped.
            foreach (var log in logFileService.GetLogs()) {
                // DeleteAsync is not awaited, so the method returns while deletions may still be
                // running. The continuation runs only for a deletion that faulted.
                log.DeleteAsync().ContinueWith(t => Log.Error("Settings", $"Could not delete log {log.Name}", t.Exception), TaskContinuationOptions.OnlyOnFaulted);
            }
        }
       
        #endregion

        void ToggleLock() {
            // Taps are ignored when the console cannot lock or a read or change is still pending,
            // so a second request cannot start before the first is reported back.
            if (!CanLock.Value || GettingLockState.Value){
                return;
            }

            GettingLockState.Value = true;
            // The requested state is the opposite of the last reported one. For example, if
            // IsLocked is true, Unlocked is sent. GettingLockState is cleared only by the
            // subscription's timer after the console reports back.
            localSettings.Console.ChangeActivationLockState(IsLocked.Value ? ActivationLockState.Unlocked : ActivationLockState.Locked);
        }

        void DoToggleDormantCheckTime()
        {
            // Switches between the 3-minute interval and
            // DormantUpdateChecker.DefaultTimeBetweenChecks, keeping the bound flag in step with
            // the interval that was set.
            if (IsStandardUpdateTime.Value)
            {
                dormantChecker.TimeBetweenUpdateChecks = shortUpdateCheckTime;
                IsStandardUpdateTime.Value = false;
            }
            else
            {
                dormantChecker.TimeBetweenUpdateChecks = DormantUpdateChecker.DefaultTimeBetweenChecks;
                IsStandardUpdateTime.Value = true;
            }

        }

        void DoToggleBuiltIn()
        {
            localSettings.IsBuiltIn = !localSettings.IsBuiltIn;
            ImABuiltIn.Value = localSettings.IsBuiltIn;
        }

        void DoToggleMock()
        {
            localSettings.MockDevicesEnabled = !localSettings.MockDevicesEnabled;
            // Developer settings are updated only when that service is registered; otherwise only
            // localSettings changes.
            if (Mvx.TryResolve(out IDeveloperSettings developerSettings))
                developerSettings.MockDevicesEnabled = localSettings.MockDevicesEnabled;
            MockDevicesEnabled.Value = localSettings.MockDevicesEnabled;

            // Turning mocks off disconnects at once only when the current console is a mock.
            // Turning them on leaves any connection as it is.
            if (!localSettings.MockDevicesEnabled && bleConsoleService?.Console?.IsMock() == true)
            {
                bleConsoleService.DisconnectImmediate(true);
            }
        }

        void DoToggleShowExoPlayerOverlay()
        {
            // This toggle decides from the bound field, not from the stored setting, then writes
            // the new value to both.
            if (IsExoPlayerOverlayEnabled.Value)
            {
                localSettings.ShowExoPlayerOverlay = false;
                IsExoPlayerOverlayEnabled.Value = false;
            }
            else
            {
                localSettings.ShowExoPlayerOverlay = true;
                IsExoPlayerOverlayEnabled.Value = true;
            }
        }

        void DoToggleSafetyStartEnabledForDev()
        {
            localSettings.EnableSafetyStartForDev = !localSettings.EnableSafetyStartForDev;
            SafetyStartEnabledForDev.Value = localSettings.EnableSafetyStartForDev;
        }
       
        void DoOpenFeatureFlagViewer()
        {
            // The viewer's constructor loads its flag list, so the list is ready when the page
            // opens.
            ShowViewModel<FeatureFlagViewerViewModel>();
        }

        void DoToggleOfflineVideoStorage()
        {
            localSettings.IsOfflineVideoStorageEnabled = !localSettings.IsOfflineVideoStorageEnabled;
            IsOfflineVideoStorageEnabled.Value = localSettings.IsOfflineVideoStorageEnabled;
        }

        void DoInduceLocalCacheCorruption()
        {
            Mvx.Resolve<IPlatformWolfAppSetup>().CorruptLocalCache();
        }

        void DoInduceSecureCacheCorruption()
        {
            Mvx.Resolve<IPlatformWolfAppSetup>().CorruptSecureCache();
        }

        void HandleApiSelection(object sender, EventArgs e) {
            // A preset environment can be submitted at once. Custom waits until
            // HandleApiTextValueChange accepts the text.
            AllowSubmit.Value = SelectedEnvironment.Value != Environments.Custom;
            ShowCustomApi.Value = SelectedEnvironment.Value == Environments.Custom;
        }

        //called from notify check
        [DependsOn(nameof(ApiText))]
        void HandleApiTextValueChange() {
            Uri temp;
            AllowSubmit.Value = Uri.TryCreate(ApiText.Value, UriKind.Absolute, out temp) && (ApiText.Value.ToLower().StartsWith("http://", StringComparison.Ordinal) || ApiText.Value.ToLower().StartsWith("https://", StringComparison.Ordinal));
        }

        //called from notify check
        [DependsOn(nameof(SpoofedSoftwareNumberText))]
        void HandleSpoofedSoftwareNumberTextValueChange()
        {
            int number;
            // Any text that does not parse as an int, including empty text, clears the override to
            // null; "42" stores 42.
            if (int.TryParse(SpoofedSoftwareNumberText.Value, out number))
            {
                localSettings.SpoofedSoftwareNumber = number;
            }
            else
            {
                localSettings.SpoofedSoftwareNumber = null;
            }
        }

        async Task EnvironmentUpdate() {
            // For Custom, submitting the URL that is already saved returns without a reset. Any
            // other environment clears the custom URL before the reset.
            if (SelectedEnvironment.Value  == Environments.Custom) {
                //stop unauthenticated calls
                if (localSettings.CustomApiUrl == ApiText.Value) {
                    return;
                }
                localSettings.CustomApiUrl = ApiText.Value;
            } else {
                localSettings.CustomApiUrl = null;
            }
                        
            await ResetEnvironment();
        }

        /// <summary>
        /// Virtual so a subclass can replace how the environment switch is carried out.
        /// </summary>
        protected virtual async Task ResetEnvironment() {
            // BuildNumber is zeroed while the API reset runs and restored afterwards. If
            // api.ResetEnvironment throws, it is still restored and EnvironmentToUse keeps the old value.
            var buildNumber = localSettings.BuildNumber;
            localSettings.BuildNumber = 0;
            try {
            Log.Trace("DeviceAdmin", $"Settings swapping to environment {SelectedEnvironment.Value}");

            Log.Trace("DeviceAdmin", "Reseting environment users and cache");

            await api.ResetEnvironment();

            // EnvironmentToUse changes only after the API reset completes, and the app setup is
            // then refreshed from the updated settings.
            localSettings.EnvironmentToUse = SelectedEnvironment.Value;
            CommonWolfAppSetup.UpdateEnvironment(localSettings);
            } finally {
            localSettings.BuildNumber = buildNumber;
            }
        }


        #region overrides
        public override void Dispose () {
            // Detaches the selection handler and ends the lock-state subscription, both of which
            // the constructor set up.
            SelectedEnvironment.Changed -= HandleApiSelection;
            lockSub?.Dispose();
            base.Dispose();
        }
        #endregion
    }

    /// <summary>
    /// One toggleable flag row. Its state is read from the manager once, at construction, and each
    /// toggle writes the new value to both the bound field and the manager.
    /// </summary>
    public class FeatureFlagToggleModel
    {
        private readonly IFeatureFlagManager featureFlagManager;
        public FeatureFlags FeatureFlag { get; set; }
        public string FeatureFlagName => FeatureFlag.ToString();

        public readonly INC<bool> IsFeatureEnabled = new NC<bool>();

        public ICommand ToggleFeature => new MvxCommand(SwitchAndToggle);

        public FeatureFlagToggleModel(FeatureFlags flag, IFeatureFlagManager featureFlagManager)
        {
            FeatureFlag = flag;
            this.featureFlagManager = featureFlagManager;
            IsFeatureEnabled.Value = featureFlagManager.IsFeatureEnabled(FeatureFlag);
        }

        void SwitchAndToggle()
        {
            // Passes the inverse of the shown state, so the row flips relative to what the user
            // currently sees.
            DoToggleFeatureFlag(!IsFeatureEnabled.Value);
        }

        public void DoToggleFeatureFlag(bool value)
        {
            IsFeatureEnabled.Value = value;
            featureFlagManager.ToggleFeature(FeatureFlag, IsFeatureEnabled.Value);
        }
    }
}
