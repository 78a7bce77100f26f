/*
 * Carries two async callbacks the music service can call to re-apply volumes: one refreshes music
 * and trainer volumes from saved settings, the other only FeedFm's volume. MediaService supplies
 * synchronous methods wrapped as completed tasks.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core;
using Pelrenia.Core.Util;

namespace Wolf.Core.Media
{
    public class VolumeControlBehavior : IVolumeControlBehavior
    {
        public Func<Task> UpdatePlayerVolumesFromSettingsAsync { get; }
        public Func<Task> UpdateAudioServicePlayerToAppropriateVolumeAsync { get; }

        public VolumeControlBehavior(Func<Task> updatePlayerVolumesFromSettingsTask, Func<Task> updateAudioServicePlayerToAppropriateVolumeTask) {
            UpdateAudioServicePlayerToAppropriateVolumeAsync = updateAudioServicePlayerToAppropriateVolumeTask;
            UpdatePlayerVolumesFromSettingsAsync = updatePlayerVolumesFromSettingsTask;
        }
    }
}
