/*
 * Reasons music can be paused; None comes first, so default(PauseMusicType) is None, while
 * IAudioService.Pause defaults to ManualPause.
 */
namespace Shire.Core.Music.FeedFm
{
    public enum PauseMusicType
    {
        None,
        ManualPause,
        TemporaryPause,
        Disabled,
        HeadphonesRemoved,
        User,
        TssStartingSoon,
        VideoMusicRegion,
        Cooldown,
        Workout,
        Video,
        AutoPublisherBlock,
        UserManual,
        FocusGained,
        Error,
        Offline,
        NotEnoughContent,
        UserPause,
        Play,
        Session,
        BleDisconnect,
        NoboDisconnect,
        Fueling,
        Pairing,
        Other
    }
}
