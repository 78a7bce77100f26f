/*
 * Handles an opened push notification. Outside a workout it runs the caller's continuation at
 * once. During a workout it asks the user to confirm leaving; if they confirm, it stops the
 * workout and navigates away, and it runs the continuation only when the workout-finished event
 * arrives. If the app is in the background, the dialog waits until the workout view reports that
 * it is shown. The pending continuation and the workout view model are kept in fields between
 * these event-driven steps.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.CodeDom.Compiler;
using Shire.Core.ShireMvx;
using Wolf.Core.Services;
using Shire.Core.Services;
using fenreVio.Logger;
using MvvmCross.Platform;
using Wolf.Core.Analytics;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.Dialogs.SimpleConfirmation;
using Wolf.Core.ViewModels.InWorkout;
using Wolf.Core.Resources;

namespace Wolf.Core.Source.Services
{
    public class PushNotificationHandlingService : IPushNotificationHandlingService
    {
        private static string Tag = nameof(PushNotificationHandlingService);
        private InWorkoutViewModel viewModel;
        /// <summary>
        /// Replaced by each continuation received during a workout, so only the latest one runs
        /// after leaving.
        /// </summary>
        private Action afterLeftWorkout = () => { };
        private readonly IDialogPresenter dialogPresenter;
        private readonly IWorkoutSettings workoutSettings;
        private readonly IWolfTrackingService trackingService;
        private readonly IAppLifecycleService appLifecycleService;

        public PushNotificationHandlingService(IDialogPresenter dialogPresenter,
            IWorkoutSettings workoutSettings,
            IWolfTrackingService trackingService,
            IAppLifecycleService appLifecycleService) {
            this.dialogPresenter = dialogPresenter;
            this.workoutSettings = workoutSettings;
            this.trackingService = trackingService;
            this.appLifecycleService = appLifecycleService;
        }

        public void HandlePushNotification(Action onCancel) {
            IWolfAnalytics analytics = Mvx.Resolve<IWolfAnalytics>();
            analytics.OnPushNotificationHandled(trackingService.IsInWorkout);

            if (trackingService.IsInWorkout) {
                afterLeftWorkout = onCancel;
                // The cast requires the current main view model to be the in-workout one whenever
                // tracking reports a workout; any other type throws.
                viewModel = (InWorkoutViewModel)dialogPresenter.CurrentMainViewModel;
                if (appLifecycleService.IsAppInBackground) {
                    // The handler removes itself on its first call, so a backgrounded notification
                    // shows the dialog once.
                    viewModel.OnViewIsShown += InWorkoutViewModel_OnViewIsShown;
                } else {
                    DisplayDialog();
                }
            } else {
                onCancel();
            }
        }

        private void onLeaveWorkout() {
            // Subscribes before stopping and navigating away, so a finish event raised during
            // those steps still reaches the handler.
            viewModel.OnWorkoutFinished += InWorkoutViewModel_OnWorkoutFinished;
            // The stop task is not awaited, so navigation starts right after it is requested.
            workoutSettings.WorkoutContainer.WorkoutRunner?.StopAsync();
            viewModel?.NavigateAway(false, nameof(HandlePushNotification));
        }

        private void InWorkoutViewModel_OnWorkoutFinished(object sender, EventArgs e) {
            afterLeftWorkout();
            // Unsubscribes after running, so one confirmation runs the continuation once.
            viewModel.OnWorkoutFinished -= InWorkoutViewModel_OnWorkoutFinished;
        }

        private void InWorkoutViewModel_OnViewIsShown(object sender, EventArgs e) {
            viewModel.OnViewIsShown -= InWorkoutViewModel_OnViewIsShown;
            DisplayDialog();
        }

        private void DisplayDialog() {
            bool isWorkoutUnsaved = false;
            try {
                // The workout counts as unsaved when the largest recorded time value is under 60.
                // With no samples, DefaultIfEmpty supplies the element type's default as the
                // maximum.
                isWorkoutUnsaved = workoutSettings.WorkoutContainer.Stats.RunningStats.TimeSeconds.Select(x => x.Item1).DefaultIfEmpty().Max() < 60;
            }
            catch (Exception e) {
                // Any failure here, such as missing stats, is only logged and leaves the flag
                // false, so the standard leave text is shown.
                Log.Trace(Tag, $"Message: {e.Message}{Environment.NewLine}StackTrace: {e.StackTrace}");
            }
            var confirmationData = new ConfirmationInitializationData(
                title: AppStrings.dialog_leave_workout_title,
                message: isWorkoutUnsaved ? AppStrings.dialog_leave_workout_not_saved_text : AppStrings.dialog_leave_workout_text,
                cancelButtonText: AppStrings.dialog_leave_workout_cancellation_text,
                confirmButtonText: AppStrings.dialog_leave_workout_confirmation_text,
                onConfirm: _ => { onLeaveWorkout(); return Task.FromResult<object>(null); });

            BaseViewModel.ShowSimpleConfirmationDialog(confirmationData);
        }
    }
}
