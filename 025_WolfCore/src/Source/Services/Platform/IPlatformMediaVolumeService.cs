/*
 * Declares disposable access to the platform media volume as an integer.
 */
using System;

namespace Wolf.Core.Source.Services.Platform
{
    public interface IPlatformMediaVolumeService : IDisposable
    {
        void SetPlatformMediaVolume(int volume);
        int GetPlatformMediaVolume();
    }
}
