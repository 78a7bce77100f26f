/*
 * Fragment that hosts a FeedFmWidget as a track notification. OnViewCreated finds the widget and
 * hooks its touch event so a tap opens the music controls through the view model. It then shows
 * the current track, dismisses the notification when the widget's marquee finishes, binds the
 * widget's track one way to the view model and completes ViewCreated for callers awaiting the
 * view. CleanUp asks the view model to dismiss, then undoes these hookups.
 */
using System;
using Android.OS;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using Shire.Core.Music.FeedFm;
using System.Threading.Tasks;
using fenreVio.Extensions.Android;
using Wolf.Android.Music.FeedFm;
using Wolf.Android.Views;
using Wolf.Android.Views.InWorkout.Tablet.Notifications;
using Wolf.Core.Music.FeedFm.Notifications;

namespace Wolf.Android.Music.Views.Notifications
{
  public class FeedFmNotificationView
    : BaseFragment<FeedFmNotificationViewModel>, IAsyncViewCreator
  {
    private          FeedFmWidget feedFmWidget;
    private          IDisposable  feedFmWidgetMarqueeFinishedSub;
    /// <summary>
    /// Completed with true at the end of OnViewCreated, so async callers can wait until the widget
    /// and bindings exist.
    /// </summary>
    public TaskCompletionSource<bool> ViewCreated { get; set; } = new TaskCompletionSource<bool>();

    protected override int LayoutId
      => Resource.Layout.feedfm_notification;

    /// <summary>
    /// Reads the view model directly, so ViewModel must be set; the presenter uses this track when
    /// showing the notification again.
    /// </summary>
    public AudioTrack AudioTrack
      => ViewModel.AudioTrack.Value;

    public override void OnViewCreated(View view, Bundle savedInstanceState)
    {
      base.OnViewCreated(view, savedInstanceState);

      feedFmWidget = view.FindViewById<FeedFmWidget>(Resource.Id.feedfm_widget);
      if (feedFmWidget != null)
      {
        // Removing the handler before adding it keeps a single handler if the view is created
        // again on the same fragment.
        feedFmWidget.Touch -= HandleNotificationTapped;
        feedFmWidget.Touch += HandleNotificationTapped;

        feedFmWidget?.ShowAsNotification(ViewModel?.AudioTrack.Value);
        // Any previous marquee subscription is dropped first, so one marquee end produces one
        // dismissal.
        feedFmWidgetMarqueeFinishedSub?.Dispose();
        feedFmWidgetMarqueeFinishedSub = feedFmWidget.WhenMarqueeIsFinished.Subscribe(DismissNotification);
      }

      BindControls();
      // Set only after bindings are applied. A second OnViewCreated on the same instance leaves
      // the already completed task as it is.
      ViewCreated.TrySetResult(true);
    }

    private void HandleNotificationTapped(object sender, View.TouchEventArgs e)
    {
      ViewModel?.HandleNotificationTap(showMusicControlsDialog: true);
    }

    private void BindControls()
    {
      var bindingSet = this.CreateBindingSet<FeedFmNotificationView, FeedFmNotificationViewModel>();

      // One-way: track changes in the view model update the widget, never the reverse.
      bindingSet.Bind(feedFmWidget)
                .For(v => v.AudioTrack)
                .To(vm => vm.AudioTrack)
                .OneWay();
      bindingSet.Apply();
    }

    private void DismissNotification(object value)
    {
      ViewModel?.DismissNotification();
    }

    protected override void CleanUp()
    {
      // Dismissal is requested before the widget is released.
      ViewModel?.DismissNotification();

      if (feedFmWidget != null)
      {
        feedFmWidget.Touch -= HandleNotificationTapped;
        feedFmWidget       =  feedFmWidget.DisposeSafe();
      }

      feedFmWidgetMarqueeFinishedSub?.Dispose();
      feedFmWidgetMarqueeFinishedSub = null;
    }

    public void ShowAsNotification(AudioTrack audioTrackValue)
    {
      feedFmWidget?.ShowAsNotification(audioTrackValue);
    }

    public void ReloadNotificationContent(string guid)
    {
      ViewModel.ReloadNotificationContent(guid);
    }

    /// <summary>
    /// Forwards the guid to the view model's async Init; ViewModel must already exist.
    /// </summary>
    public async Task Init(string guidId)
    {
      await ViewModel.Init(guidId);
    }
  }
}
