/*
 * Recovers the workout video player after an error. A media-services-reset error logs, shows a
 * dialog on the current main view model and posts an analytics event with the stream URL, metadata
 * audio URL, workout id and schedule id. The dialog offers reloading the source at the last
 * position and resuming, or finishing the workout. Any other error reloads the source at once.
 * StartNewLoadSource chooses the on-demand HLS URL or the live stream URL from the run context,
 * loads it, and seeks back only when loading succeeded.
 */
using System;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using Shire.Core.Extensions;
using Shire.Core.Hollywood;
using Shire.Core.ShireMvx;
using Pelrenia.Core.Util;
using Wolf.Core.Analytics;
using Wolf.Core.Hollywood.Analytics;
using Wolf.Core.Media;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.ViewModels;
using VideoPlayerLib = fenreVio.Video;

namespace Wolf.Core.Hollywood
{
    public class VideoPlayerErrorHandler : IVideoPlayerErrorHandler
    {
        private readonly IDialogPresenter dialogPresenter;
        private readonly IWorkoutSettings workoutSettings;
        private readonly IMediaService mediaService;
        private readonly IWolfAnalytics wolfAnalytics;
        public VideoPlayerErrorHandler(IDialogPresenter dialogPresenter,
            IWorkoutSettings workoutSettings,
            IMediaService mediaService,
            IWolfAnalytics wolfAnalytics)
        {
            this.dialogPresenter = dialogPresenter;
            this.workoutSettings = workoutSettings;
            this.mediaService = mediaService;
            this.wolfAnalytics = wolfAnalytics;
        }

        /// <summary>
        /// Read on every access, so after a reset it yields whichever pre-buffered player the media
        /// service holds now; it is null when any link is missing.
        /// </summary>
        public VideoPlayerLib.ICombinedAudioVideoPlayer VideoPlayer => mediaService?.Video?.PreBufferedVideoPlayer ?? null;

        public async Task HandleVideoPlayerError(Exception exception)
        {
            if (exception is VideoPlayerLib.MediaServicesWereResetException)
            {
                Log.Trace("Video", $"{nameof(InWorkoutStreamingVideoViewModel)} has been notified that media services were reset");

                // On-demand runs use the media service's HLS URL. Every other case, including a
                // missing run context, uses the schedule's live stream URL.
                var hlsUrl = workoutSettings?.WorkoutContainer?.WorkoutRunner?.RunContext?.Context == Workout.WorkoutContext.Vod
                                    ? mediaService?.WorkoutVideo?.Sources?.HlsSource?.SourceUrl
                                    : workoutSettings?.WorkoutContainer?.WorkoutRunner?.RunContext?.ScheduleInfo?.LiveStreamUrl;

                var metadataUrl = workoutSettings?.WorkoutContainer?.Workout?.GetWorkoutMetadataAudioUrl();

                // Without a BaseViewModel as the current main view model, no dialog appears, but
                // the analytics event is still sent.
                if (dialogPresenter.CurrentMainViewModel is BaseViewModel baseVM)
                {
                    baseVM.ShowSimpleConfirmationDialog(AppStrings.media_player_error, AppStrings.media_player_reset_msg, async () =>
                    {
                        // The position is read when this callback runs, not when the dialog
                        // opened, and falls back to 0 without a player.
                        await StartNewLoadSource(VideoPlayer?.LastVideoPositionSeconds ?? 0).ConfigureAwait(false);
                        mediaService?.Play(null);
                    },
                    false,
                    null,
                    AppStrings.media_player_reset_end_workout,
                    AppStrings.media_player_reset_rejoin_workout,
                    null,
                    async () =>
                    {
                        // A null link anywhere in the chain awaits a completed task instead of
                        // finishing the workout.
                        await (workoutSettings?.WorkoutContainer?.WorkoutRunner?.FinishWorkout() ?? Task.CompletedTask);
                    });
                }

                // This call is not awaited, so the handler returns without waiting for the
                // analytics post.
                wolfAnalytics.MediaServicesWereReset(hlsUrl, metadataUrl, workoutSettings?.WorkoutContainer?.Workout?.Id, workoutSettings?.WorkoutContainer?.WorkoutRunner?.RunContext?.ScheduleInfo?.Id).ConfigureAwait(false);
            }
            else
            {
                Log.Trace("Video", "An error occurred with the video player, reloading source");
                await StartNewLoadSource(VideoPlayer?.LastVideoPositionSeconds ?? 0).ConfigureAwait(false);
            }
        }

        private async Task StartNewLoadSource(double position)
        {
            Log.Trace("Video", $"Kicking off task to reload new source at {position}");

            try
            {
                Workout currentWorkout = workoutSettings?.WorkoutContainer?.Workout;
                // Without a player nothing is reloaded, and the method just returns.
                if (VideoPlayer != null)
                {
                    // On-demand runs reload the container media's HLS URL with the player's own
                    // selected playback type; other runs reload the live stream with the type
                    // selected on the video service.
                    if (workoutSettings?.WorkoutContainer?.WorkoutRunner?.RunContext.Context == Workout.WorkoutContext.Vod)
                    {
                        var video = workoutSettings?.WorkoutContainer?.Media?.WorkoutVideo;
                        await VideoPlayer.StartLoadVodSource(video?.Sources?.HlsSource?.SourceUrl, VideoPlayer.SelectedPlaybackType, currentWorkout?.GetWorkoutMetadataAudioUrl());
                    }
                    else
                    {
                        await VideoPlayer.StartLoadStream(workoutSettings?.WorkoutContainer?.WorkoutRunner?.RunContext?.ScheduleInfo.LiveStreamUrl, mediaService.Video.GetSelectedPlaybackType(), currentWorkout?.GetWorkoutMetadataAudioUrl());
                    }

                    // The seek back to the earlier position runs only after a successful load.
                    if (!VideoPlayer.VideoFailedToLoad)
                    {
                        VideoPlayer.SeekTo(position, VideoPlayerLib.PlayerType.EitherPlayer, true);
                    }
                    else
                    {
                        Log.Error("Video", "Failed to load video. No error available.");
                    }
                }
            }
            catch (Exception ex)
            {
                // Reload exceptions are logged with their base exception and swallowed, so
                // awaiting callers never see them.
                Log.Error("Video", $"Failed to load video after player Error. Exception: {ex.GetBaseException()}");
            }
        }
    }
}
