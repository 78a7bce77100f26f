/*
 * Names the two kinds of audio player that analytics events can report.
 */
namespace Wolf.Core.Analytics
{
    public enum AudioPlayerType
    {
        FeedFm,
        Stock,
    }
}
