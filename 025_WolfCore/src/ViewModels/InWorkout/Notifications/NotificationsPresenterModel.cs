/*
 * Subscribes to the in-app notification service's change stream on construction. Each added or
 * removed notification is routed by its data type: coaching and feed fm notifications go to
 * caller-set callbacks, and follow notifications go to FollowMessageViewModel. The callbacks and
 * FollowMessageViewModel are called directly, so they must be assigned before a matching
 * notification arrives. Dispose ends the subscription and dismisses any follow message still
 * shown.
 */
using System;
using Shire.Core.Services.InAppNotifications;
using Wolf.Core.Media;

namespace Wolf.Core.ViewModels.InWorkout.Notifications
{
	public class NotificationsPresenterModel: IDisposable
	{
		readonly IInAppNotificationService notificationService;
		IDisposable postedNotificationsDispose;
		Media.IMediaService mediaService;
		public Action<string> OnShowCoachNotification { get; set; }
		public Action<string> OnDismissCoachNotification { get; set; }
		public Action<string> OnShowFeedFmNotification { get; set; }
		public Action<string> OnDismissFeedFmNotification { get; set; }
		public IFollowMessageViewModel FollowMessageViewModel { get; set; }
		public NotificationsPresenterModel(IInAppNotificationService inAppNotificationService, IMediaService mediaService = default(IMediaService))
		{
			notificationService = inAppNotificationService;

			this.mediaService = mediaService;
			// The subscription starts here, so callbacks can fire right after construction. The
			// handle is kept so Dispose can stop it.
			postedNotificationsDispose = notificationService.NotificationChanges.Subscribe(OnNotification);
		}

		/// <summary>
		/// Only Add and Remove changes are handled. Data of any other type is ignored.
		/// </summary>
		void OnNotification((NotificationChangeType changeType, NotificationData data) notification)
		{
			if (notification.changeType == NotificationChangeType.Add)
			{
				if (notification.data is CoachingMessageNotificationData)
				{
					OnShowCoachNotification(notification.data.Id);
				}
				else if (notification.data is FollowNotificationData)
				{
					OnShowFollowMessage(notification.data.Id);
				}
				else if (notification.data is FeedFmNotificationData)
				{
					OnShowFeedFmNotification(notification.data.Id);
				}
			}
			if (notification.changeType == NotificationChangeType.Remove)
			{
				if (notification.data is CoachingMessageNotificationData)
				{
					OnDismissCoachNotification(notification.data.Id);
				}
				else if (notification.data is FollowNotificationData)
				{
					OnDismissFollowMessage(notification.data.Id);
				}
				else if (notification.data is FeedFmNotificationData)
				{
					OnDismissFeedFmNotification(notification.data.Id);
				}
			}
		}

		void OnShowFollowMessage(string guid)
		{
			FollowMessageViewModel.ShowMessage(guid);
		}

		/// <summary>
		/// The guid is not passed on, because DismissMessage takes no id. Removing any follow
		/// notification dismisses the current message.
		/// </summary>
		void OnDismissFollowMessage(string guid)
		{
			FollowMessageViewModel.DismissMessage();
		}

		/// <summary>
		/// Asks the service whether any notification of the coaching data type is currently live.
		/// </summary>
		public bool CoachNotificationRunning()
		{
			return notificationService.Exists(typeof(CoachingMessageNotificationData));
		}

		public bool FeedFmNotificationRunning()
		{
			return notificationService.Exists(typeof(FeedFmNotificationData));
		}

		public void Dispose()
		{
			OnShowCoachNotification = null;
			OnDismissCoachNotification = null;

			// The shown follow message is dismissed before the reference is dropped. A second
			// Dispose call does nothing further, because the reference and the subscription are
			// already null.
			FollowMessageViewModel?.DismissMessage();
			FollowMessageViewModel = null;

			postedNotificationsDispose?.Dispose();
			postedNotificationsDispose = null;
		}
	}
}
