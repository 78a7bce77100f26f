/*
 * Declares reading and setting the platform media volume as a float.
 */
namespace Wolf.Core.Services.Platform
{
    public interface IPlatformMediaVolumeService
    {
        void SetPlatformMediaVolume(float volume);
        float GetPlatformMediaVolume();
    }
}
