/*
 * Shows coaching notifications in the left side container and shares that area with the left-side
 * widget. Showing a notification hides the widget. Dismissing one restores the widget only when
 * the model reports no coaching notification still running. If the widget becomes visible while a
 * notification guid is held, that notification is dismissed. Dispose releases the
 * LeftSideWidgetVisible subscription before the base cleanup.
 */
using System;
using Android.Runtime;
using Android.Widget;
using Wolf.Core.ViewModels.InWorkout.Widgets;
using IDisposable = System.IDisposable;

namespace Wolf.Android.Views.InWorkout.Tablet.Notifications
{
    public class LeftNotificationPresenter : NotificationsPresenter
    {
        private IDisposable subLeftSideWidgetVisible;
        private string notificationGuid;
        private readonly int notificationDismissWidth;
        /// <summary>
        /// The start margin uses this value rather than the base defaultMargin.
        /// </summary>
        private readonly int leftMargin = 8;
        private readonly int notificationZBehindPos;

        public LeftNotificationPresenter(InWorkoutView inWorkoutView, int notificationDismissWidth) : base(inWorkoutView)
        {
            this.notificationDismissWidth = notificationDismissWidth;
            parentView = inWorkoutView.FindViewById<RelativeLayout>(Resource.Id.left_side_container);
            // A negative offset puts the offscreen position to the left of the container.
            notificationOffscreenPosition = -notificationDismissWidth;
            subLeftSideWidgetVisible = widgetManager.LeftSideWidgetVisible.Subscribe(OnLeftSideWidgetVisible);
            notificationScreenArea = WidgetLocation.LeftSide;
        }

        protected override void SetupViewMarginTranslations(global::Android.Views.View view)
        {
            var layoutParams = new RelativeLayout.LayoutParams(global::Android.Views.ViewGroup.LayoutParams.MatchParent, global::Android.Views.ViewGroup.LayoutParams.WrapContent);
            layoutParams.MarginStart = leftMargin;
            parentView.AddView(view, layoutParams);
            // The view starts shifted left by the full dismiss width, matching the offscreen
            // position used by the animator.
            view.TranslationX = -notificationDismissWidth;
            view.TranslationZ = -notificationZBehindPos;
        }

        protected override void OnShowCoachNotification(string guidId)
        {
            // The guid is remembered so that OnLeftSideWidgetVisible can dismiss this notification
            // later.
            notificationGuid = guidId;
            widgetManager?.HideLeftSideWidget();
        }

        protected override void OnDismissNotification()
        {
            // Restoring waits until no coaching notification is running, so a notification that is
            // still running keeps the widget hidden.
            if (Model != null && !Model.CoachNotificationRunning())
            {
                widgetManager?.RestoreLeftSideWidget();
            }
        }

        private void OnLeftSideWidgetVisible(bool visible)
        {
            // Any report that the widget is visible while a guid is stored dismisses that
            // notification, which hands the area back to the widget.
            if (visible && notificationGuid != null)
            {
                DismissNotification(notificationGuid);
            }
        }

        public override void Dispose()
        {
            subLeftSideWidgetVisible?.Dispose();
            subLeftSideWidgetVisible = null;
            base.Dispose();
        }
    }
}
