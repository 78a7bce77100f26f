/*
 * Lists audio player actions for analytics: playback controls, plus mute and unmute for each audio
 * source.
 */
namespace Wolf.Core.Analytics
{
    public enum AudioPlayerAction
    {
        Played,
        Paused,
        SkipRequest,
        Stopped,
        MusicMuted,
        MusicUnMuted,
        TrainerMuted,
        TrainerUnMuted,
        SystemMuted,
        SystemUnMuted
    }
}
