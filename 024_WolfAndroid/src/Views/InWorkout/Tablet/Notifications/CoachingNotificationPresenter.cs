/*
 * Presents coaching messages, on the left of the workout screen or otherwise in the tablet
 * notification container, through a presenter model wired to ShowNotification and
 * DismissNotification. While a left-side notification is shown, it hides the other left-side
 * widget and keeps the shown data. If that widget becomes visible again, the notification is
 * dismissed. On dismissal, once the model is no longer running, it either toggles the heart-rate
 * widget for a HowlResult message when configured to, or restores the left-side widget.
 */
using System;
using System.Threading.Tasks;
using Android.Views;
using Android.Widget;
using MvvmCross.Platform;
using Shire.Core.Services.Howl;
using Shire.Core.Services.InAppNotifications;
using Wolf.Core;
using Wolf.Core.ViewModels.InWorkout;
using Wolf.Core.ViewModels.InWorkout.Notifications;
using Wolf.Core.ViewModels.InWorkout.Widgets;

namespace Wolf.Android.Views.InWorkout.Tablet.Notifications
{
    public class CoachingNotificationPresenter : BaseNotificationPresenter<CoachingNotificationViewModel,
        CoachingNotificationsPresenterModel, CoachingMessageNotificationData>
    {
        private readonly bool shouldAutomaticallyShowHeartRateWidget;
        private IDisposable subLeftSideWidgetVisible;
        private NotificationData data;

        protected override string AnimatorDebugMessage => "Coach Notification";

        protected override bool IsSwipeable => true;

        protected override Type ViewType => typeof(CoachingNotificationView);

        public CoachingNotificationPresenter(
            InWorkoutView inWorkoutView, int notificationDismissDistance,
            bool shouldAutomaticallyShowHeartRateWidget) : base(inWorkoutView)
        {
            this.shouldAutomaticallyShowHeartRateWidget = shouldAutomaticallyShowHeartRateWidget;
            this.NotificationDismissDistance = notificationDismissDistance;
            // Assigning through the property setter runs OnWidgetLocationChange when the value
            // changes, which subscribes to left-side widget visibility.
            this.WidgetLocation = WidgetLocation.Left;

            this.Model = new CoachingNotificationsPresenterModel(Mvx.Resolve<IInAppNotificationService>())
            {
                OnShow = this.ShowNotification,
                OnDismiss = this.DismissNotification
            };
        }

        /// <summary>
        /// Each change drops the previous subscription, and a new one is made only for Left, so at
        /// most one subscription is live.
        /// </summary>
        protected override void OnWidgetLocationChange(WidgetLocation widgetLocation)
        {
            base.OnWidgetLocationChange(widgetLocation);

            this.subLeftSideWidgetVisible?.Dispose();
            this.subLeftSideWidgetVisible = null;

            if (widgetLocation == WidgetLocation.Left)
            {
                this.subLeftSideWidgetVisible = this.WidgetManager.LeftSideWidgetVisible.Subscribe(this.OnLeftSideWidgetVisible);
            }
        }

        protected override ViewGroup GetParentView()
        {
            if (this.WidgetLocation == WidgetLocation.Left)
            {
                return this.View.FindViewById<RelativeLayout>(Resource.Id.rlWorkoutScreenOverlay);
            }
            
            return this.View.FindViewById<LinearLayout>(Resource.Id.llWorkoutScreenNewVersionNotificationContainerTablet);
        }

        protected override void OnShow(NotificationData notificationData)
        {
            base.OnShow(notificationData);

            if (this.WidgetLocation == WidgetLocation.Left)
            {
                this.data = notificationData;
                this.WidgetManager.HideLeftSideWidget();
            }
        }

        protected override void OnDismiss(NotificationData notificationData)
        {
            base.OnDismiss(notificationData);

            if (this.WidgetLocation == WidgetLocation.Left)
            {
                // The comparison with false is also false when Model is null, so nothing is
                // restored or toggled then; while the model is still running, the left-side widget
                // stays hidden.
                if (this.Model?.IsRunning == false)
                {
                    this.data = null;

                    // The as cast yields null if the data is of another type.
                    var coachingMessageNotificationData = notificationData as CoachingMessageNotificationData;

                    if (coachingMessageNotificationData.IsMessage(HowlSmartAdjustType.HowlResult) &&
                        this.shouldAutomaticallyShowHeartRateWidget)
                    {
                        this.WidgetManager.ToggleHRWidget();
                    }
                    else
                    {
                        this.WidgetManager.RestoreLeftSideWidget();
                    }
                }
            }
        }

        /// <summary>
        /// Reuses the existing fragment: it refreshes its data for the new id, then picks the
        /// avatar based on whether the message is a system notification.
        /// </summary>
        protected override async Task ReloadNotification(string guid)
        {
            var coachingNotificationView = this.NotificationView as CoachingNotificationView;

            await coachingNotificationView.ReloadNotificationData(guid);

            var systemNotification = coachingNotificationView.IsSystemNotification;
            coachingNotificationView.SetTrainingAvatar(systemNotification);
        }

        /// <summary>
        /// A left-side widget becoming visible while a notification is shown dismisses that
        /// notification. The dismiss first awaits the matching show task.
        /// </summary>
        private void OnLeftSideWidgetVisible(bool visible)
        {
            if (visible && this.data != null)
            {
                this.DismissNotification(this.data);
            }
        }
    }
}
