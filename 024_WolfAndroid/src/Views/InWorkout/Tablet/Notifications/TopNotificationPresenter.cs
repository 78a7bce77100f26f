/*
 * Header counterpart of the bottom presenter. The view begins shifted up by
 * notificationDismissHeight, the same distance the base animator treats as offscreen, and it is
 * laid out full width with defaultMargin at its start and top.
 */
using Android.Runtime;
using Android.Widget;
using Wolf.Core.ViewModels.InWorkout.Widgets;

namespace Wolf.Android.Views.InWorkout.Tablet.Notifications
{
    /// <summary>
    /// Slides notifications down from above into the middle header container, with a negative offset
    /// and the MiddleHeader area.
    /// </summary>
    public class TopNotificationPresenter : NotificationsPresenter
    {
        private readonly int notificationDismissHeight;

        public TopNotificationPresenter(InWorkoutView inWorkoutView, int notificationDismissHeight) : base(inWorkoutView)
        {
            this.notificationDismissHeight = notificationDismissHeight;
            parentView = inWorkoutView.FindViewById<LinearLayout>(Resource.Id.middle_header_container);
            notificationOffscreenPosition = -notificationDismissHeight;
            notificationScreenArea = WidgetLocation.MiddleHeader;
        }

        protected override void SetupViewMarginTranslations(global::Android.Views.View view)
        {
            // A negative TranslationY places the view above its laid-out spot, so the first
            // slide-on moves it down into view.
            view.TranslationY = -notificationDismissHeight;
            var layoutParams = new LinearLayout.LayoutParams(global::Android.Views.ViewGroup.LayoutParams.MatchParent, global::Android.Views.ViewGroup.LayoutParams.WrapContent);
            layoutParams.MarginStart = defaultMargin;
            layoutParams.TopMargin = defaultMargin;
            parentView.AddView(view, layoutParams);
        }
    }
}
