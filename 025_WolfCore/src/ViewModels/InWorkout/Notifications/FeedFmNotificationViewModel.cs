/*
 * A view model for a single Feed.fm in-workout notification. After the base Init loads the
 * notification data, it copies that data's audio track into a bindable field. A tap can open the
 * in-workout music controls dialog. The AudioSettingsShowing flag is raised when the dialog is
 * requested and lowered by the dialog's dismiss callback, so only one dialog is open at a time.
 */
using Shire.Core.PropertyDependency.Attributes;
using fenreVio.Logger;
using MvvmCross.FieldBinding;
using Shire.Core.Music.FeedFm;
using Shire.Core.Services.Howl;
using Shire.Core.Services.InAppNotifications;
using Shire.Core.ShireMvx;
using System;
using System.Threading.Tasks;
using Wolf.Core.Music;
using Wolf.Core.Music.ViewModels;

namespace Wolf.Core.ViewModels.InWorkout.Notifications
{
    [DependsOn(typeof(NotificationViewModel<FeedFmNotificationData>))]
    public partial class FeedFmNotificationViewModel : NotificationViewModel<FeedFmNotificationData>
    {
        private readonly IDialogPresenter dialogPresenter;

        /// <summary>
        /// Guard flag that is true from the moment a dialog is requested until that dialog's
        /// OnDismiss callback runs; while true, further taps return without opening another dialog.
        /// </summary>
        public readonly INC<bool> AudioSettingsShowing = new NC<bool>();
        public readonly INC<AudioTrack> AudioTrack = new NC<AudioTrack>();

        public FeedFmNotificationViewModel(
            IInAppNotificationService notificationService, 
            IHowlService howlService,
            IDialogPresenter dialogPresenter) 
                : base(notificationService, howlService) 
        {
            this.dialogPresenter = dialogPresenter;

            // Called after dialogPresenter is assigned, so the presenter is in place before change
            // handling is registered.
            this.RegisterChangeHandlers();
        }

        public override async Task Init(string guid) 
        {
            // ConfigureAwait(false) means the assignment below is not forced back onto the
            // caller's captured context.
            await base.Init(guid).ConfigureAwait(false);
            // If the base Init leaves Data null, the null-conditional stores null rather than
            // throwing.
            this.AudioTrack.Value = this.Data?.AudioTrack;
        }

        public void HandleNotificationTap(bool showMusicControlsDialog = true)
        {
            Log.Trace("Audio", $"Feed.fm notification tapped. Track info: {this.AudioTrack?.Value?.ToString() ?? "<null>"}");
            Log.Trace("Audio", $"{nameof(showMusicControlsDialog)}: {showMusicControlsDialog}");

            // Passing false makes the tap only write the two trace lines.
            if (showMusicControlsDialog)
            {
                if (this.AudioSettingsShowing.Value)
                {
                    Log.Trace(
                        "Navigation",
                        "AudioSettingsShowing is already True. Not showing InWorkoutMusicControlsViewModel.");

                    return;
                }

                // The flag is set before ShowDialog, so a second tap that arrives before the
                // dialog is visible already returns early.
                this.AudioSettingsShowing.Value = true;

                Log.Trace(
                    "Navigation",
                    "Navigating to InWorkoutMusicControlsViewModel from Feed.FM notification.");

                this.dialogPresenter?.ShowDialog<Music.ViewModels.InWorkoutMusicControlsViewModel>(
                    null,
                    true,
                    new MusicControlsInitializationData
                    {
                        OnAppear = null,
                        OnDismiss = delegate { this.AudioSettingsShowing.Value = false; },
                        SecondsToKeepAliveAfterInteraction = TimeSpan.FromSeconds(15),
                    });
            }
        }
    }
}
