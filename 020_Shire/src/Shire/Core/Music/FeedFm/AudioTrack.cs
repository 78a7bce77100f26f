/*
 * Describes one track. ToString gives its JSON form, and IsMetadataEqual compares two tracks by
 * title, artist and album, ignoring URL and duration.
 */
using Newtonsoft.Json;
using System;

namespace Shire.Core.Music.FeedFm
{
    public class AudioTrack
    {
        public string Title { get; set; }

        public string Artist { get; set; }

        public string Album { get; set; }

        public string Url { get; set; }

        public TimeSpan TrackDuration { get; set; }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }

        public static bool IsMetadataEqual(AudioTrack audioTrack1, AudioTrack audioTrack2)
        {
            // If either side is null the result is false, even when both are null.
            if (audioTrack1 == null || audioTrack2 == null)
            {
                return false;
            }

            if (ReferenceEquals(audioTrack1, audioTrack2))
            {
                return true;
            }

            // String == compares by value, so equal text held in different instances still
            // matches.
            return audioTrack1.Title == audioTrack2.Title
                && audioTrack1.Artist == audioTrack2.Artist
                && audioTrack1.Album == audioTrack2.Album;
        }
    }
}
