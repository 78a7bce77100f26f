/*
 * Receives ExoPlayer player callbacks and turns a few of them into media analytics: counters on
 * the shared storage data, lines in the log service, and notifications through the delegates
 * passed in. The error, position discontinuity, seek and timeline callbacks update storage first
 * and then call analyticsDataUpdatedDelegate, so the notification always follows the changed
 * counters. Loading and track changes are only logged. The remaining callbacks have empty bodies
 * and ignore their events.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Com.Google.Android.Exoplayer2;
using Com.Google.Android.Exoplayer2.Trackselection;
using Shire.Core.Util.Extensions;
using Wolf.Core.Hollywood.Services.MediaAnalyticsLog;

namespace Wolf.Android.Hollywood.Listeners
{
    public class PlayerEventListener : Java.Lang.Object, IPlayerEventListener
    {
        private readonly AndroidMediaAnalyticsStorage storage;
        private readonly IMediaAnalyticsLogService mediaAnalyticsLogService;
        private readonly Action<Exception> checkExceptionDelegate;
        private readonly Action analyticsDataUpdatedDelegate;
        private readonly Action reportStallEventDelegate;

        public PlayerEventListener(AndroidMediaAnalyticsStorage storage,
            IMediaAnalyticsLogService mediaAnalyticsLogService,
            Action<Exception> checkExceptionDelegate,
            Action analyticsDataUpdatedDelegate,
            Action reportStallEventDelegate)
        {
            this.storage = storage.ThrowIfNull(nameof(storage));
            this.mediaAnalyticsLogService = mediaAnalyticsLogService.ThrowIfNull(nameof(mediaAnalyticsLogService));
            this.checkExceptionDelegate = checkExceptionDelegate.ThrowIfNull(nameof(checkExceptionDelegate));
            this.analyticsDataUpdatedDelegate = analyticsDataUpdatedDelegate.ThrowIfNull(nameof(analyticsDataUpdatedDelegate));
            this.reportStallEventDelegate = reportStallEventDelegate.ThrowIfNull(nameof(reportStallEventDelegate));
        }

        /// <summary>
        /// An empty body meets the interface, and the combined events are ignored; the individual
        /// callbacks below carry the analytics work.
        /// </summary>
        public void OnEvents(IPlayer player, PlayerEvents events)
        {
        }

        public void OnExperimentalOffloadSchedulingEnabledChanged(bool offloadSchedulingEnabled)
        {
        }

        public void OnExperimentalSleepingForOffloadChanged(bool sleepingForOffload)
        {
        }

        public void OnIsLoadingChanged(bool isLoading)
        {
            mediaAnalyticsLogService.WriteToLog(nameof(OnIsLoadingChanged), $"isLoading: {isLoading}");
        }

        public void OnIsPlayingChanged(bool isPlaying)
        {
        }

        [System.Obsolete("deprecated")]
        public void OnLoadingChanged(bool isLoading)
        {
        }

        public void OnMediaItemTransition(MediaItem mediaItem, MediaItemTransitionReason reason)
        {
        }

        public void OnPlayWhenReadyChanged(bool playWhenReady, PlayWhenReadyChangeReason reason)
        {
        }

        public void OnPlaybackParametersChanged(PlaybackParameters playbackParameters)
        {

        }

        public void OnPlaybackStateChanged(PlaybackState state)
        {
        }

        public void OnPlaybackSuppressionReasonChanged(PlaybackSuppressionReason playbackSuppressionReason)
        {
        }

        /// <summary>
        /// Counts the error by its type first, lets checkExceptionDelegate inspect the exception,
        /// logs it, and only then signals that analytics data changed.
        /// </summary>
        public void OnPlayerError(ExoPlaybackException error)
        {
            storage.Data.CountPlayerError(error.Type);
            checkExceptionDelegate(error);
            mediaAnalyticsLogService.WriteToLog(nameof(OnPlayerError), $"{error}");
            analyticsDataUpdatedDelegate();
        }

        public void OnPositionDiscontinuity(DiscontinuityReason reason)
        {
            // Increments for every discontinuity whatever the reason; the reason appears only in
            // the log line.
            storage.Data.PosDiscontinuityCount++;
            mediaAnalyticsLogService.WriteToLog(nameof(OnPositionDiscontinuity), $"reason: {reason}");
            analyticsDataUpdatedDelegate();
        }

        public void OnRepeatModeChanged(RepeatMode repeatMode)
        {
        }

        [System.Obsolete("deprecated")]
        public void OnSeekProcessed()
        {
            // Each processed seek adds one to SeekCount before the update notification.
            storage.Data.SeekCount++;
            mediaAnalyticsLogService.WriteToLog(nameof(OnSeekProcessed), "");
            analyticsDataUpdatedDelegate();
        }

        public void OnShuffleModeEnabledChanged(bool shuffleModeEnabled)
        {
        }

        public void OnStaticMetadataChanged(IList<Com.Google.Android.Exoplayer2.Metadata.Metadata> metadataList)
        {
        }

        /// <summary>
        /// Counts the change, keeps the latest timeline in storage, and logs either "Empty" or the
        /// period and window counts. For example, one period and one window logs "timeLine:
        /// (periodCount: 1, windowCount: 1)", followed by the reason.
        /// </summary>
        public void OnTimelineChanged(Timeline timeLine, TimelineChangeReason reason)
        {
            storage.Data.TimelineChangeCount++;

            var builder = new StringBuilder();
            if (timeLine.IsEmpty)
            {
                builder.Append("timeLine: Empty");
            }
            else
            {
                builder.Append($"timeLine: (periodCount: {timeLine.PeriodCount}, windowCount: {timeLine.WindowCount})");
            }

            // Overwrites the previously stored timeline, so only the most recent one is kept.
            storage.CurrentTimeline = timeLine;
            mediaAnalyticsLogService.WriteToLog(nameof(OnTimelineChanged), $"{builder}, reason: {reason}");
            analyticsDataUpdatedDelegate();
        }

        [System.Obsolete("deprecated")]
        public void OnTimelineChanged(Timeline timeline, Java.Lang.Object manifest, TimelineChangeReason reason)
        {
        }

        /// <summary>
        /// Logs the available track groups and the current selections; nothing is stored and no
        /// update notification is raised.
        /// </summary>
        public void OnTracksChanged(Com.Google.Android.Exoplayer2.Source.TrackGroupArray trackGroups, Com.Google.Android.Exoplayer2.Trackselection.TrackSelectionArray trackSelections)
        {
            var groupBuilder = new StringBuilder();
            if (trackGroups.IsEmpty)
            {
                groupBuilder.Append("trackGroups: Empty");
            }
            else
            {
                // Builds a multi-line block: a header, then for each group a "Group i Formats:"
                // line followed by one line per format. One group with two formats gives four
                // lines plus the closing parenthesis.
                groupBuilder.AppendLine($"trackGroups: (count: {trackGroups.Length}, groups:");
                for (int i = 0; i < trackGroups.Length; i++)
                {
                    var group = trackGroups.Get(i);
                    groupBuilder.AppendLine($"\tGroup {i} Formats:");
                    for (int j = 0; j < group.Length; j++)
                    {
                        groupBuilder.AppendLine(ExoPlayerLogUtil.GetFormatStr(group.GetFormat(j)));
                    }
                }
                groupBuilder.Append(")");
            }

            var selectionBuilder = new StringBuilder();
            if (trackSelections.Length < 1)
            {
                selectionBuilder.Append("trackSelections: Empty");
            }
            else
            {
                selectionBuilder.AppendLine($"trackSelections: (count: {trackSelections.Length}, selections:");
                for (int i = 0; i < trackSelections.Length; i++)
                {
                    // The cast gives null both for an empty slot and for a selection that is not
                    // an IExoTrackSelection; either case is logged as "null" at its index instead
                    // of throwing.
                    var selection = trackSelections.Get(i) as IExoTrackSelection;
                    if (selection is null)
                    {
                        selectionBuilder.AppendLine($"\t{i}:\tnull");
                    }
                    else
                    {
                        selectionBuilder.AppendLine($"\t{i}:\tidx: {selection.SelectedIndex}, idxInGroup: {selection.SelectedIndexInTrackGroup}, reason: {selection.SelectionReason}");
                    }
                }
                selectionBuilder.Append(")");
            }
            mediaAnalyticsLogService.WriteToLog(nameof(OnTracksChanged), $"{groupBuilder}, {selectionBuilder}");
        }
    }
}
