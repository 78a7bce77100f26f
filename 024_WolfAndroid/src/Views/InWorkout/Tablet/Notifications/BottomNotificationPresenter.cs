/*
 * Shows coaching notifications in the middle footer container. The view starts pushed down by
 * notificationDismissHeight, the same distance the base animator uses as its offscreen position.
 * It is laid out full width with defaultMargin at its end and bottom.
 */
using Android.Runtime;
using Android.Widget;
using Wolf.Core.ViewModels.InWorkout.Widgets;

namespace Wolf.Android.Views.InWorkout.Tablet.Notifications
{
    public class BottomNotificationPresenter : NotificationsPresenter
    {
        private readonly int notificationDismissHeight;

        public BottomNotificationPresenter(InWorkoutView inWorkoutView, int notificationDismissHeight) : base(inWorkoutView)
        {
            this.notificationDismissHeight = notificationDismissHeight;
            parentView = inWorkoutView.FindViewById<LinearLayout>(Resource.Id.middle_footer_container);
            notificationOffscreenPosition = notificationDismissHeight;
            notificationScreenArea = WidgetLocation.MiddleFooter;
        }

        protected override void SetupViewMarginTranslations(global::Android.Views.View view)
        {
            // A positive TranslationY places the view below its laid-out spot, so the first
            // slide-on moves it upward.
            view.TranslationY = notificationDismissHeight;
            var layoutParams = new LinearLayout.LayoutParams(global::Android.Views.ViewGroup.LayoutParams.MatchParent, global::Android.Views.ViewGroup.LayoutParams.WrapContent);
            layoutParams.MarginEnd = defaultMargin;
            layoutParams.BottomMargin = defaultMargin;
            parentView.AddView(view, layoutParams);
        }
    }
}
