/*
 * Presents the audio-track-changed notification through the shared notification presenter base.
 * The constructor builds a presenter model with the resolved in-app notification service, and its
 * show and dismiss callbacks route back into this presenter. The notification cannot be swiped,
 * sits at the left widget location and is hosted inside the activity's content frame.
 */
using System;
using Android.Views;
using Shire.Core.Services.InAppNotifications;
using Wolf.Android.Views;
using Wolf.Android.Views.InWorkout.Tablet.Notifications;
using Wolf.Core.Music.FeedFm.Notifications;
using Wolf.Core.ViewModels.InWorkout.Widgets;
using FeedFmNotificationView = Wolf.Android.Music.Views.Notifications.FeedFmNotificationView;

namespace Wolf.Android.Music.Views.Notifications
{
  public class FeedFmNotificationPresenter
    : BaseNotificationPresenter<FeedFmNotificationViewModel, FeedFmNotificationsPresenterModel, FeedFmNotificationData>
  {
    public FeedFmNotificationPresenter(BaseActivity workoutView, int notificationDismissWidth)
      : base(workoutView)
    {
      // The width passed in by the caller is used as the dismissal distance.
      NotificationDismissDistance = notificationDismissWidth;

      WidgetLocation = WidgetLocation.Left;
      Model = new FeedFmNotificationsPresenterModel(MvvmCross.Platform.Mvx.Resolve<IInAppNotificationService>())
      {
        OnShow = ShowNotification,
        OnDismiss = DismissNotification
      };
    }

    protected override bool IsSwipeable
      => false;

    protected override string AnimatorDebugMessage
      => "Audio Track Changed Notification";

    protected override Type ViewType
      => typeof(FeedFmNotificationView);

    protected override void OnDismiss(NotificationData notificationData)
    {
      base.OnDismiss(notificationData);

      // Model?.IsRunning == false is false when Model is null, so the left widget is restored only
      // when a model exists and reports that it has stopped.
      if (Model?.IsRunning == false)
      {
        WidgetManager.RestoreLeftSideWidget();
      }
    }

    protected override System.Threading.Tasks.Task ReloadNotification(string guid)
    {
      // Refreshes the view model for the guid, then shows the widget again with the current track.
      // Nothing is awaited, so the returned task is already complete.
      var fragment = NotificationView as FeedFmNotificationView;
      fragment.ReloadNotificationContent(guid);
      fragment.ShowAsNotification(fragment.AudioTrack);
      return System.Threading.Tasks.Task.CompletedTask;
    }

    /// <summary>
    /// The stored view must be an Activity; its android.R.id.content FrameLayout is the parent that
    /// receives the notification view.
    /// </summary>
    protected override ViewGroup GetParentView()
      => ((global::Android.App.Activity)View).FindViewById<global::Android.Widget.FrameLayout>(global::Android.Resource.Id.Content);
  }
}
