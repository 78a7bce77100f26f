/*
 * Binds the base notification presenter to FeedFmNotificationData by overriding
 * NotificationDataType, and exposes settable OnShow and OnDismiss callbacks for that data.
 */
using System;

using fenreVio.Logger;

using Shire.Core.Services.InAppNotifications;

using Wolf.Core.ViewModels.InWorkout.Notifications;

namespace Wolf.Core.Music.FeedFm.Notifications
{
	public class FeedFmNotificationsPresenterModel : BaseNotificationPresenterModel
	{
		public FeedFmNotificationsPresenterModel(IInAppNotificationService inAppNotificationService) : base(inAppNotificationService)
		{
		}

		/// <summary>
		/// Both callbacks stay null until a caller assigns them.
		/// </summary>
		public override Action<NotificationData> OnShow { get; set; }
		public override Action<NotificationData> OnDismiss { get; set; }
		public override Type NotificationDataType => typeof(FeedFmNotificationData);
	}
}
