/*
 * View model for a Feed.fm track notification. Init and ReloadNotificationContent copy the track
 * from the loaded notification data into the bindable AudioTrack field. A tap with
 * showMusicControlsDialog set publishes FeedFmNotificationTapped once, then latches
 * WasFeedFmNotificationTapped until a FeedFmNotificationDismissed message clears it, so repeated
 * taps send no duplicate message. The messenger and analytics service are optional and are skipped
 * when null. Dispose releases the dismissal subscription and the change handlers.
 */
using System;
using System.Threading.Tasks;


using Shire.Core.PropertyDependency.Attributes;

using fenreVio.Api;
using fenreVio.Logger;

using MvvmCross.FieldBinding;
using MvvmCross.Plugins.Messenger;

using Polly;

using Shire.Core.Music.FeedFm;
using Shire.Core.Services.Howl;
using Shire.Core.Services.InAppNotifications;

using Wolf.Core.Analytics;
using Wolf.Core.Media.Analytics;

namespace Wolf.Core.Music.FeedFm.Notifications
{
	public class FeedFmNotificationViewModel : NotificationViewModel<FeedFmNotificationData>
	{
		public readonly INC<bool> WasFeedFmNotificationTapped = new NC<bool>();
		public readonly INC<AudioTrack> AudioTrack = new NC<AudioTrack>();

		readonly IFeedFmAnalyticsService feedFmAnalyticsService;
		readonly IMvxMessenger           mvxMessenger;

		MvxSubscriptionToken feedFmNotificationDismissed;

		public FeedFmNotificationViewModel(IInAppNotificationService notificationService, IHowlService howlService, IFeedFmAnalyticsService feedFmAnalyticsService = null, IMvxMessenger mvxMessenger = null) : base(notificationService, howlService)
		{
			try
			{
				this.feedFmAnalyticsService = feedFmAnalyticsService;
				this.mvxMessenger = mvxMessenger;
			}
			finally
			{
				// Registering in finally makes it run whatever the try block does; Dispose undoes
				// it with UnregisterChangeHandlers.
				RegisterChangeHandlers();
			}
		}

		public override async Task Init(string guid)
		{
			await base.Init(guid).ConfigureAwait(false);

			// AudioTrack becomes null when Data is null.
			AudioTrack.Value = Data?.AudioTrack;
		}

		public override void Dispose()
		{
			base.Dispose();

			CleanUpSubscriptions();

			UnregisterChangeHandlers();
		}

		void CleanUpSubscriptions()
		{
			feedFmNotificationDismissed?.Dispose();
			feedFmNotificationDismissed = null;
		}

		public void ReloadNotificationContent(string guid)
		{
			ReloadData(guid);

			AudioTrack.Value = Data?.AudioTrack;
		}

		public void HandleNotificationTap(bool showMusicControlsDialog = true)
		{
			Log.Trace("Audio", $"Feed.fm notification tapped. Track info: {AudioTrack?.Value?.ToString() ?? "<null>"}");
			Log.Trace("Audio", $"{nameof(showMusicControlsDialog)}: {showMusicControlsDialog}");

			// When showMusicControlsDialog is false, the tap is only logged.
			if (showMusicControlsDialog)
			{
				// While the latch is set, further taps return early until the dismissal message
				// resets it.
				if (WasFeedFmNotificationTapped.Value)
				{
					Log.Trace("Navigation", "WasFeedFmNotificationTapped is already True. Not sending FeedFmNotificationTapped.");
					return;
				}

				WasFeedFmNotificationTapped.Value = true;

				Log.Trace("Navigation", "Sending FeedFmNotificationTapped from Feed.FM notification.");
				// mvxMessenger is optional in the constructor, so it is null-checked here.
				mvxMessenger?.Publish(new FeedFmNotificationTapped(this));

				// Any earlier subscription is released before resubscribing, so only one dismissal
				// handler stays live.
				feedFmNotificationDismissed?.Dispose();
				feedFmNotificationDismissed = null;

				// Without a messenger the token stays null, so nothing ever resets the latch after
				// the first tap.
				feedFmNotificationDismissed = mvxMessenger?.Subscribe<FeedFmNotificationDismissed>(_ =>
				{
					WasFeedFmNotificationTapped.Value = false;
				});

				feedFmAnalyticsService?.AddAudioSettingsEntryPoint(FeedFmAnalytics.AudioSettingsEntryPoint.Notification);
			}
		}

		public class FeedFmNotificationTapped : MvxMessage
		{
			public FeedFmNotificationTapped(object sender) : base(sender)
			{
			}
		}

		public class FeedFmNotificationDismissed : MvxMessage
		{
			public FeedFmNotificationDismissed(object sender) : base(sender)
			{
			}
		}
	}
}
