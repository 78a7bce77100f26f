/*
 * Enum with two tab values, Music and VolumeMixer.
 */
namespace Wolf.Android.Music.FeedFm
{
    public enum ActiveTab
    {
        Music,
        VolumeMixer
    }
}
