/*
 * Exposes both volume updates as async delegates, so callers can pass them around or invoke them.
 */
using System;
using System.Threading.Tasks;

namespace Wolf.Core.Media
{
    public interface IVolumeControlBehavior
    {
        Func<Task> UpdatePlayerVolumesFromSettingsAsync { get; }
        Func<Task> UpdateAudioServicePlayerToAppropriateVolumeAsync { get; }
    }    
}
