/*
 * Audio settings tabs; Music is an alias that shares FeedFm's value of zero.
 */
namespace Wolf.Core.Music
{
    public enum AudioSettingsTab
    {
        FeedFm,
        VolumeMixer,
        Music = FeedFm
    }
}
