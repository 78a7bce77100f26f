using Shire.Core.Music.FeedFm;

namespace Shire.Core.Services.InAppNotifications
{
    /// <summary>
    /// The "now playing" notification of the workout music: the track that started, shown for the default time.
    /// </summary>
    public class FeedFmNotificationData : NotificationData
    {
        public AudioTrack AudioTrack { get; }

        public FeedFmNotificationData(AudioTrack audioTrack)
        {
            AudioTrack = audioTrack;
        }

        /// <summary>
        /// Another notification for a track with the same title, artist and album says the same thing.
        /// </summary>
        public override bool IsDuplicateMessage(NotificationData notification)
        {
            return notification is FeedFmNotificationData other && AudioTrack.IsMetadataEqual(AudioTrack, other.AudioTrack);
        }

        public override string ToString()
        {
            return $"[FeedFm: Id={Id} track={AudioTrack}]";
        }
    }
}
