namespace Shire.Core.Music.FeedFm
{
    /// <summary>
    /// An enum corresponding to the javascript constants which it refers to.
    /// </summary>
    /// <see href="https://developers.feed.fm/simulcast-javascript-sdk.html#simulcast-playback-states"/>
    public enum SimulcastState
    {
        Idle,
        Playing,
        Stalled,
        Stopped,
        Available,
        Unavailable,
        Uninitialized
    }
}
