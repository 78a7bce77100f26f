/*
 * Maps a requested video quality to one track index inside an ExoPlayer track group by comparing a
 * preset target height with the tracks' format heights. An exact match wins; otherwise the tallest
 * track below the target is used, clamped to the lowest or highest track.
 */
using System;
using Com.Google.Android.Exoplayer2.Source;
using Com.Google.Android.Exoplayer2.Trackselection;
using System.Collections.Generic;

namespace fenreVio.Video.Android
{
    public static class TrackSelectionUtils
    {
        private const int PreferredLowHeight = 236;
        private const int PreferredMediumHeight = 360;
        private const int PreferredHighHeight = 540;

        /// <summary>
        /// Returns -1 only for an empty group, otherwise a position in the group. Example with
        /// heights 720, 240, 480 and target 360: no exact match, sorted order is 240, 480, 720, and
        /// 360 lies between 240 and 480, so index 1 is returned.
        /// </summary>
        private static int GetTrackIndexForHeight(TrackGroup videoTracks, int height)
        {
            if (videoTracks.Length < 1)
            {
                return -1;
            }
            for (var i = 0; i < videoTracks.Length; i++)
            {
                var format = videoTracks.GetFormat(i);
                if (format.Height == height)
                {
                    return i;
                }
            }
            // Indices are sorted instead of the group so results stay positions in the original
            // group.
            List<int> indices = new List<int>();
            for (var i = 0; i < videoTracks.Length; i++)
            {
                indices.Add(i);
            }

            indices.Sort((int a, int b) =>
            {
                var formatA = videoTracks.GetFormat(a);
                var formatB = videoTracks.GetFormat(b);
                return formatA.Height - formatB.Height;
            });

            // A target below every track, such as 236 against 240, clamps to the smallest.
            if (height < videoTracks.GetFormat(indices[0]).Height)
            {
                return indices[0];
            }
            for (var i = 0; i < indices.Count; i++)
            {
                // Reaching the last sorted index means the target exceeds every height, so the
                // tallest track is chosen.
                if (i == (indices.Count -1))
                {
                    return indices[i];
                }

                var formatA = videoTracks.GetFormat(indices[i]);
                var formatB = videoTracks.GetFormat(indices[i + 1]);
                if (height > formatA.Height && height < formatB.Height)
                {
                    return indices[i];
                }
            }

            return indices[0]; //use lowest bitrate
        }

        public static int GetTrackIndexForQuality(TrackGroup videoTracks, VideoQuality quality)
        {
            int height;
            switch (quality)
            {
                case VideoQuality.Low:
                    height = PreferredLowHeight;
                    break;
                case VideoQuality.Medium:
                    height = PreferredMediumHeight;
                    break;
                case VideoQuality.High:
                    height = PreferredHighHeight;
                    break;
                // Unrecognised enum values use the high target.
                default:
                    height = PreferredHighHeight;
                    break;
            }
            return GetTrackIndexForHeight(videoTracks, height);
        }
    }
}
