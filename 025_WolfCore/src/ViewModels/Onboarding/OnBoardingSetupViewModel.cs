/*
 * Runs the first-run onboarding steps: Wifi, then Units (measurements), then TimeZone. Each step
 * is shown as a child view of this view model, with a flag set as each is completed. Rower
 * machines skip the units step and are forced to metric. Finishing from the time zone step, or
 * skipping, checks once for a machine update while connected. It then completes first-run setup
 * or, if the equipment is known to be unregistered, opens equipment registration.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Refit;
using Pelrenia.Core;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.Services.Update;
using Shire.Core.ShireMvx;
using Shire.Core.Util;
using Shire.Core.Util.Extensions;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.Dialogs.Progress;
using Wolf.Core.ViewModels.Onboarding.Measurements;
using Wolf.Core.ViewModels.Onboarding.TimeZone;
using Wolf.Core.ViewModels.Onboarding.Wifi;
using Wolf.Core.ViewModels.Registration;

namespace Wolf.Core.ViewModels.Onboarding
{
    public class OnBoardingSetupViewModel : BaseViewModel
    {
        const string Tag = "Onboarding";
        /// <summary>
        /// Measurements is set to Units, so Language, which follows it, gets 2, the same value as
        /// TimeZone, and OTAUpdate gets 3.
        /// </summary>
        public enum ViewState { Wifi, Units, TimeZone, Measurements = Units, Language, OTAUpdate }

        public readonly bool ShowUnitsConfiguration;

        private readonly ICheckUpdateService updateCheck;
        private readonly ILaunchUpdate launchUpdate;

        private bool updateChecked;

        public readonly INC<string> Title = new NC<string>();
        public readonly INC<ViewState> CurrentView = new NC<ViewState>(ViewState.Wifi);
        public readonly INC<bool> IsWifiComplete = new NC<bool>();
        public readonly INC<bool> IsUnitsComplete = new NC<bool>();
        public readonly INC<bool> IsTimeZoneComplete = new NC<bool>();
        public readonly INC<bool> CanNavBack = new NC<bool>();
        public readonly INC<bool> SkipEnabled  = new NC<bool>(true);

        [DependsOn(nameof(CurrentView))]
        public bool CurrentStatePastWifiState => CurrentView.Value > ViewState.Wifi;

        /// <summary>
        /// The skip button of the wifi step (it goes on to the next step, as GoToNext does).
        /// </summary>
        public string NextButtonTitle => AppStrings.onboarding_skip.ToUpper();

        [DependsOn(nameof(CurrentView))]
        // the time zone step goes on by the same button (GoToNext finishes from it); the view offers no other
        public bool SkipWifiVisible => CurrentView.Value == ViewState.Wifi || CurrentView.Value == ViewState.TimeZone;


        public OnBoardingSetupViewModel(ILocalSettings localSettings, ICheckUpdateService updateCheck, ILaunchUpdate launchUpdate) : base(localSettings)
        {
            this.updateCheck = updateCheck;
            this.launchUpdate = launchUpdate;
            
            // True unless the machine type is known and is a rower; a null settings, console or
            // console info anywhere in the chain gives true.
            ShowUnitsConfiguration = localSettings?.Console?.ConsoleInfo?.MachineType.IsRower() != true;


            // Without a units step, rowers are set to metric here.
            if (localSettings != null && !ShowUnitsConfiguration)
                localSettings.IsMetric = true;
        }

        public ICommand Skip
        {
            get
            {
                return new MvxAsyncCommand(SkipAndOrFinish);
            }
        }

        private async Task SkipAndOrFinish()
        {
            await CheckAndLaunchUpdate();
            // A registration state that is not known is treated as registered.
            if (localSettings.IsEquipmentRegistered.GetValueOrDefault(true))
            {
                CompleteFirstRunSetup();
            }
            else
            {
                var nav = new RegisterEquipmentViewModel.NavObject(RegisterEquipmentViewModel.NavObject.OnComplete.PreLogin);
                ShowViewModel<RegisterEquipmentViewModel>(nav);
            }
        }

        public ICommand GoToNext 
        {
            get
            {
                return new MvxAsyncCommand(DoGoToNext);
            }
        }
        private async Task DoGoToNext()
        {
            Log.Trace(Tag, "Clicked go to Next");
            // Sets the completion flags and shows the next child view; CurrentView is not changed
            // here.
            switch (CurrentView.Value)
            {
                case ViewState.Wifi:
                    if (ShowUnitsConfiguration)
                    {
                        IsWifiComplete.Value = true;
                        // Shows the measurement selection as a child of this same view model.
                        ShowViewModel<OnBoardingSetupViewModel>(null, ShireViewParams.ChildView<MeasurementSelectionViewModel>());
                    }
                    else
                    {
                        IsUnitsComplete.Value = true;
                        IsWifiComplete.Value = true;
                        ShowViewModel<OnBoardingSetupViewModel>(null, ShireViewParams.ChildView<TimeZoneViewModel>());
                    }
                    break;

                case ViewState.Units:
                    IsUnitsComplete.Value = true;
                    ShowViewModel<OnBoardingSetupViewModel>(null, ShireViewParams.ChildView<TimeZoneViewModel>());
                    break;
                case ViewState.TimeZone:
                    IsTimeZoneComplete.Value = true;
                    // The time zone step is the last one, so going on from it finishes onboarding.
                    await SkipAndOrFinish();
                    break;
            }
        }

        public ICommand GoBack
        {
            get
            {
                return new MvxCommand(DoGoBack);
            }
        }
        private void DoGoBack()
        {
            Log.Trace(Tag, "Clicked back");

            // From Wifi there is nothing to go back to, and no case handles it.
            switch (CurrentView.Value)
            {
                case ViewState.Units:
                    CurrentView.Value = ViewState.Wifi;
                    ShowViewModel<OnBoardingSetupViewModel>(null, ShireViewParams.ChildView<WifiSelectionViewModel>());
                    break;
                case ViewState.TimeZone:
                    if (ShowUnitsConfiguration)
                    {
                        CurrentView.Value = ViewState.Units;
                        ShowViewModel<OnBoardingSetupViewModel>(null, ShireViewParams.ChildView<MeasurementSelectionViewModel>());
                    }
                    else
                    {
                        CurrentView.Value = ViewState.Wifi;
                        ShowViewModel<OnBoardingSetupViewModel>(null, ShireViewParams.ChildView<WifiSelectionViewModel>());
                    }
                    break;
            }
        }

        private async Task CheckAndLaunchUpdate()
        {
            // Returns without marking the check done, so a later call made while connected still
            // checks.
            if (connectivity?.IsConnected != true)
                return;

            if (updateChecked) 
            {
                return; 
            }

            // Set before any await, so a second call during the check returns instead of starting
            // another.
            updateChecked = true;

            var progress = new NonGenericSubject();
            // Not awaited, so the progress dialog is shown while the check runs.
            _ = Task.Run(() => ShowProgressDialog(
                    AppStrings.firmware_update_check,
                    progress.ReactiveSubject));

            var updateCheckTask = updateCheck.CheckForUpdate();

            // Waiting on both keeps the progress dialog up for at least one second, even when the
            // check finishes sooner.
            var delayTask = Task.Delay(TimeSpan.FromSeconds(1));

            await Task.WhenAll(updateCheckTask, delayTask);
            // Signals the progress dialog through its subject once both tasks are done.
            progress.OnNext();
            localSettings.LastUpdateCheck = DateTime.UtcNow;

            if (updateCheckTask.Result == CheckUpdateState.UpdateAvailable)
            {
                // The update is started in the background after FirstRun is cleared, and
                // SkipAndOrFinish goes on without waiting for it.
                _ = Task.Run(() =>
                {
                    localSettings.FirstRun = false;
                    launchUpdate.UpdateConnectedMachine(false);
                });
            }
        }
    }
}
