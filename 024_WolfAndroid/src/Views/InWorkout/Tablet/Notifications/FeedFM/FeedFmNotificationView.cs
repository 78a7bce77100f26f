/*
 * Fragment that shows a FeedFM track as a notification. Once its view exists, it routes taps on
 * the widget and on the title and artist scroll views to the view model and shows the current
 * track. It also dismisses itself through the view model when the widget's marquee finishes, binds
 * AudioTrack one way, and then completes WaitOnViewCreated for the presenter awaiting it. CleanUp
 * asks the view model to dismiss, then detaches handlers and releases the views and the
 * subscription.
 */
using System;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using AndroidX.ConstraintLayout.Widget;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform.Core;
using Wolf.Android.Music.FeedFm;
using Wolf.Core.ViewModels.InWorkout.Notifications;
using Widget = Android.Widget;

namespace Wolf.Android.Views.InWorkout.Tablet.Notifications.FeedFM
{
    public class FeedFmNotificationView : BaseFragment<FeedFmNotificationViewModel>
    {
        /// <summary>
        /// Each instance has its own source; the presenter awaits its Task after committing the
        /// fragment transaction.
        /// </summary>
        public TaskCompletionSource<bool> WaitOnViewCreated { get; set; } = new TaskCompletionSource<bool>();
        private FeedFmWidget feedFmWidget;
        private Widget.HorizontalScrollView feedFmWidgetTitleText;
        private Widget.HorizontalScrollView feedFmWidgetArtistText;

        private IDisposable feedFmWidgetMarqueeFinishedSub;

        protected override int LayoutId => Resource.Layout.InWorkoutNotificationFeedFmExpanded;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            feedFmWidget = view.FindViewById<FeedFmWidget>(Resource.Id.feedFmWidget);
            if (feedFmWidget != null)
            {
                // Removing before adding leaves exactly one handler even if OnViewCreated runs
                // again on the same instance.
                feedFmWidget.Touch -= HandleNotificationTapped;
                feedFmWidget.Touch += HandleNotificationTapped;
                // Shows the track already held by the view model before the binding below is
                // applied.
                feedFmWidget?.ShowAsNotification(ViewModel?.AudioTrack.Value);

                // Any earlier subscription is disposed, so only one dismissal subscription is
                // alive per instance.
                feedFmWidgetMarqueeFinishedSub?.Dispose();
                feedFmWidgetMarqueeFinishedSub = feedFmWidget.WhenMarqueeIsFinished
                                                                .Subscribe(DismissNotification);
            }

            var constraintLayout = view.FindViewById<ConstraintLayout>(Resource.Id.expandedContent);
            feedFmWidgetTitleText = constraintLayout?.FindViewById<Widget.HorizontalScrollView>(Resource.Id.feedFmWidgetTitleText);
            feedFmWidgetArtistText = constraintLayout?.FindViewById<Widget.HorizontalScrollView>(Resource.Id.feedFmWidgetArtistText);

            // Taps on the text are wired only when both scroll views are found.
            if (feedFmWidgetTitleText != null && feedFmWidgetArtistText != null)
            {
                //Note: Dont apply touch to the whole layout - bindings to the FeedFm Widget wont show data first time without trigger update call
                feedFmWidgetTitleText.Touch -= HandleNotificationTapped;
                feedFmWidgetTitleText.Touch += HandleNotificationTapped;
                feedFmWidgetArtistText.Touch -= HandleNotificationTapped;
                feedFmWidgetArtistText.Touch += HandleNotificationTapped;
            }

            BindControls();
            // Completed last so the presenter sees bindings already applied; a second call leaves
            // the already set source as it is.
            WaitOnViewCreated.TrySetResult(true);
        }

        private void HandleNotificationTapped(object sender, View.TouchEventArgs e)
        {
            ViewModel?.HandleNotificationTap(true);
        }

        private void BindControls()
        {
            var bindingSet = this.CreateBindingSet<FeedFmNotificationView, FeedFmNotificationViewModel>();
            bindingSet.Bind(feedFmWidget).For(v => v.AudioTrack).To(vm => vm.AudioTrack).OneWay();
            bindingSet.Apply();
        }

        private void DismissNotification(object a)
        {
            ViewModel?.DismissNotification();
        }

        /// <summary>
        /// Asks for dismissal first, then detaches each touch handler before its view is disposed;
        /// only feedFmWidget is replaced by the disposal result, and the two scroll view fields
        /// keep their references.
        /// </summary>
        protected override void CleanUp()
        {
            ViewModel?.DismissNotification();

            if (feedFmWidget != null)
            {
                feedFmWidget.Touch -= HandleNotificationTapped;
                feedFmWidget = feedFmWidget.DisposeSafe();
            }

            if (feedFmWidgetTitleText != null)
            {
                feedFmWidgetTitleText.Touch -= HandleNotificationTapped;
                feedFmWidgetTitleText.DisposeSafe();
            }

            if (feedFmWidgetArtistText != null)
            {
                feedFmWidgetArtistText.Touch -= HandleNotificationTapped;
                feedFmWidgetArtistText.DisposeSafe();
            }

            // Set to null so a later OnViewCreated does not dispose the same subscription again.
            feedFmWidgetMarqueeFinishedSub?.Dispose();
            feedFmWidgetMarqueeFinishedSub = null;
        }
    }
}
