using System;
using Wolf.Core.ViewModels.InWorkout.Widgets;

namespace Wolf.Android.Views.InWorkout.Tablet.Notifications
{
    using FeedFM;

    /// <summary>
    /// Left-side notification that slides in from off screen and back out by the dismiss width.
    /// </summary>
    public class FeedFmNotificationPresenter : BaseFeedFmNotificationPresenter
    {
        //Amount of pixels used to dismiss animation
        private readonly int notificationDismissWidth;
        //Z position that pushes the notification behind other widgets - to simulate being pushed in
        private readonly int notificationZBehindPos;

        //Amount of pixels to the left of the notification
        private readonly int leftMargin = 8;

        private readonly Action onDismiss;
        private IDisposable sideWidgetVisible;
        private string notificationGuid;

        public FeedFmNotificationPresenter(BaseActivity workoutView, int notificationDismissWidth, Action onDismiss = null) : base(workoutView)
        {
            this.notificationDismissWidth = notificationDismissWidth;

            this.parentView = workoutView.FindViewById<global::Android.Widget.FrameLayout>(Resource.Id.FeedFmNotificationContainer);

            // Off-screen position is the negative dismiss width, so a width of 300 parks the view
            // at -300 pixels, matching the start translation below.
            this.notificationOffscreenPosition = -notificationDismissWidth;
            this.notificationScreenArea = WidgetLocation.left;

            this.onDismiss = onDismiss;
        }

        protected override void SetupViewMarginTranslations(global::Android.Views.View view)
        {
            //Put notification to the left, with margin and slightly behind to the right
            var layoutParms = new global::Android.Widget.FrameLayout.LayoutParams(global::Android.Views.ViewGroup.LayoutParams.MatchParent,
                    global::Android.Views.ViewGroup.LayoutParams.WrapContent);
            layoutParms.MarginStart = leftMargin;
            parentView.AddView(view, layoutParms);
            // Must equal the off-screen position so the slide-in animation starts from where the
            // view already sits.
            view.TranslationX = -notificationDismissWidth; //Hide to the left
            // notificationZBehindPos is never assigned, so this is currently zero.
            view.TranslationZ = -notificationZBehindPos; //Put behind the notification (so that it visually dismisses behind other widgets)
        }

        protected override void OnShowFeedFmNotification(string guidId)
        {
            notificationGuid = guidId;
        }

        protected override void OnDismissNotification()
        {
            // Runs the caller's callback before the base may restore the left-side widget.
            this.onDismiss?.Invoke();
            base.OnDismissNotification();
        }

        public override void Dispose()
        {
            sideWidgetVisible?.Dispose();
            sideWidgetVisible = null;

            base.Dispose();
        }
    }
}
