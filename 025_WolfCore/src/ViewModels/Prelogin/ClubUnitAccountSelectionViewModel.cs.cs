/*
 * Runs the club console's pre-login screen, where a member either logs in or works out as a guest.
 * The constructor sets image resource names and upper-cased labels, resets the guest, metric,
 * weight and television settings, and reads the console's minimum incline. When the view appears,
 * it clears cookies, unbonds every headphone, starts an analytics club session and then resets the
 * incline. The incline reset moves the grade to the minimum and then, once the console reports
 * that value, sets the grade to zero. Guest login goes straight to the dashboard, while user login
 * and join open dialogs through SafeShowDialog, which the login dialog also calls.
 */
using fenreVio.Logger;
using MathNet.Numerics;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using Shire.Core.Ble.Headphone;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Shire.Core.Util;
using Pelrenia.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reactive.Concurrency;
using System.Threading.Tasks;
using Wolf.Core.Analytics;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.GeoLocation;
using Wolf.Core.ViewModels.Dialogs.Tablet;

namespace Wolf.Core.ViewModels.Prelogin
{
    public class ClubUnitAccountSelectionViewModel : WifiStateAndPingViewModel
    {
        /// <summary>
        /// Dialog types that block SafeShowDialog while the presenter reports any of them as shown;
        /// they are matched by FullName, and the check runs only when previousMatters is true.
        /// </summary>
        private static readonly List<Type> PreLoginDialogTypes = new List<Type>
        {
            typeof(ClubUnitLoginDialogViewModel),
            typeof(ClubUnitForgotPasswordDialogViewModel),
            typeof(ClubRequestInformationDialogViewModel)
        };

        private const string LogTag = "ClubUnitAccountSelection";
        private readonly IWolfAnalytics wolfAnalytics;
        private readonly HeadphoneConnectionHelperBase headphoneConnectionHelper;

        /// <summary>
        /// Target grade for the reset, and the value that ActualInclineChanged waits for; it falls
        /// back to 0 when any link in the console info chain is null.
        /// </summary>
        private double minIncline;
        /// <summary>
        /// Holds a value only between commanding the minimum grade and the actual incline reaching
        /// it; CleanUpAndSetZeroIncline disposes and clears it.
        /// </summary>
        private IDisposable actualInclineChangeSub;

        /// <summary>
        /// Each read of these properties builds a new command instance.
        /// </summary>
        public IMvxCommand LoginAsGuest => new MvxCommand(DoLoginAsGuest);
        public IMvxCommand LoginUser => new MvxCommand(DoLoginAsUser);
        public override bool ShouldInterceptConsoleStartButton => true;
        public string LogoResourceName { get; private set; }
        public string LoginIconResourceName { get; private set; }
        public string GuestIconResourceName { get; private set; }
        public string BackgroundImageResourceName { get; private set; }
        public string TagLine { get; private set; }
        public string MyAccountString { get; private set; }
        public string WorkoutString { get; private set; }
        public string LoginString { get; private set; }
        public string StartString { get; private set; }

        public ClubUnitAccountSelectionViewModel(
          ILocalSettings localSettings,
          IClubLocalSettings clubLocalSettings,
          IGeoLocationService geoLocationService,
          IWolfAnalytics wolfAnalytics,
          HeadphoneConnectionHelperBase headphoneConnectionHelper,
          ITelevisionSettings televisionSettings,
          ICurrentConsoleService currentConsoleService,
          IPreferenceResolver preferenceResolver)
          : base(localSettings, geoLocationService)
        {
            // The finally block runs RegisterChangeHandlers even if one of the setting resets
            // throws, although that exception still leaves the constructor.
            try
            {
                this.wolfAnalytics = wolfAnalytics;
                this.headphoneConnectionHelper = headphoneConnectionHelper;
                this.LogoResourceName = "fenrevio_logo_club_selection";
                this.LoginIconResourceName = "ic_club_user";
                this.GuestIconResourceName = "ic_club_guest";
                this.BackgroundImageResourceName = "club_account_selection_bg";
                this.TagLine = AppStrings.account_selection_tagline;
                this.MyAccountString = AppStrings.my_account.ToUpper();
                this.WorkoutString = AppStrings.work_out.ToUpper();
                this.LoginString = AppStrings.onboarding_login.ToUpper();
                this.StartString = AppStrings.start.ToUpper();

                // Each optional service that is null is skipped, so a missing service skips its
                // reset instead of failing construction.
                if (clubLocalSettings != null)
                    clubLocalSettings.ResetGuestSettings();

                preferenceResolver?.ResetIsMetric();
                preferenceResolver?.ResetGuestWeight();

                if (televisionSettings != null)
                    televisionSettings.ResetTelevisionUrl();

                minIncline = currentConsoleService?.Console?.ConsoleInfo?.MinIncline ?? default;
            }
            finally
            {
                RegisterChangeHandlers();
            }
        }

        public override async Task OnViewShown()
        {
            await base.OnViewShown();
            ClearCookies();

            // The helper runs only long enough to drop every bond, and must be started before
            // UnbondWithAllDevices. Because of ConfigureAwait(false), the later steps may continue
            // off the calling thread.
            await headphoneConnectionHelper.Start().ConfigureAwait(false);
            await headphoneConnectionHelper.UnbondWithAllDevices().ConfigureAwait(false);
            headphoneConnectionHelper.Stop();
            await wolfAnalytics.StartClubSession().ConfigureAwait(false);
            ResetIncline();
        }

        private void ResetIncline()
        {
            Log.Trace(LogTag, "Running ResetIncline");

            // Consoles that cannot set incline skip the whole sequence, so no subscription is
            // created and the grade is left alone.
            if (currentConsoleService?.Console?.ConsoleInfo?.CanSetIncline == true)
            {
                var grade = facadeFactoryDependencies.GradeFacade.GetMostRecentGrade();
                // AlmostEqual compares within a tolerance. For example, with minIncline -3 and a
                // recent grade of 2, the grade is set to -3 and a watch starts; a reported -3 then
                // disposes the watch and sets 0. With a recent grade of -3, it goes straight to 0.
                if (grade.AlmostEqual(minIncline) == false)
                {
                    facadeFactoryDependencies.GradeFacade.SetGrade(minIncline);
                    CreateInclineChangedSub();
                }
                else
                {
                    CleanUpAndSetZeroIncline();
                }
            }
        }

        private void CreateInclineChangedSub()
        {
            // Disposing any earlier subscription first keeps a second handler from firing on a
            // repeated reset.
            actualInclineChangeSub?.Dispose();
            actualInclineChangeSub = null;
            actualInclineChangeSub = facadeFactoryDependencies.ActualInclineFacade.ObserveActualInclineChanges()
              .Subscribe(ActualInclineChanged);
        }

        private void DoLoginAsGuest()
        {
            // Only built-in club consoles that have an idle logout service registered turn it off
            // for the guest session.
            if (currentConsoleService?.IsBuiltinClub == true && MvvmCross.Platform.Mvx.TryResolve(out IIdleLogoutService idleLogoutService))
            {
                idleLogoutService.SetActive(false);
            }
            NavigateToDashboardViewModel();
        }

        private void DoLoginAsUser()
        {
            Log.Debug(LogTag, "Log in button pressed.");
            // Passing true means a login, forgot-password or request-information dialog already on
            // screen stops this one from opening.
            SafeShowDialog<ClubUnitLoginDialogViewModel>(trackingService, true);
        }

        protected override void DoGoToJoin() =>
            SafeShowDialog<ClubRequestInformationDialogViewModel>(trackingService, true);

        private void ActualInclineChanged(FitnessValueChange<double> metricChange)
        {
            // Readings that are not the minimum are ignored and the subscription stays live.
            if (metricChange.Current.AlmostEqual(minIncline))
            {
                CleanUpAndSetZeroIncline();
            }
        }

        public override void Dispose()
        {
            base.Dispose();

            // This runs on every dispose, so the grade is set to 0 even when ResetIncline never
            // subscribed.
            CleanUpAndSetZeroIncline();
            UnregisterChangeHandlers();
        }

        private void CleanUpAndSetZeroIncline()
        {
            Log.Trace(LogTag, "Running CleanUpAndSetZeroIncline");

            actualInclineChangeSub?.Dispose();
            actualInclineChangeSub = null;
            facadeFactoryDependencies.GradeFacade.SetGrade(0);
        }

        /// <summary>
        /// The dialog has to pass two guards. First, when previousMatters is true and a presenter
        /// resolves, no listed prelogin dialog may be shown. Second, the tracked latest view model
        /// must not already be T. Closing a prelogin dialog sets that latest view model back to the
        /// account selection screen, which lifts the second guard.
        /// </summary>
        internal static void SafeShowDialog<T>(IWolfTrackingService trackingService, bool previousMatters = false) where T : BaseViewModel
        {
            if (Mvx.TryResolve(out IDialogPresenter dialogPresenter) && previousMatters)
            {
                foreach (var preloginDialogType in PreLoginDialogTypes)
                {
                    if (dialogPresenter.IsDialogShown(preloginDialogType.FullName))
                    {
                        Log.Debug(LogTag, $"Not showing {typeof(T).Name} because {preloginDialogType.Name} is showing or recently shown.");
                        return;
                    }
                }
            }

            if (trackingService.LatestViewModel != typeof(T))
            {
                ShowDialogViewModel<T>(null);
            }
            else
            {
                Log.Debug(LogTag, $"Not showing {typeof(T).Name} because localSettings.LatestViewModel = {trackingService.LatestViewModel.Name}.");
            }
        }
    }
}
