/*
 * Names the three audio sources used in analytics: music, trainer and system.
 */
namespace Wolf.Core.Analytics
{
    public enum AudioSource
    {
        Music,
        Trainer,
        System
    }
}
