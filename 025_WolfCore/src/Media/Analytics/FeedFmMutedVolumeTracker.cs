/*
 * Adds up the seconds during which a volume sits at zero while music playback is enabled. A span
 * opens when the volume drops to zero while enabled, or when playback is enabled while the volume
 * is already zero. The span is added to TotalMutedSeconds when the volume leaves zero or playback
 * is disabled.
 */
using System;

namespace Wolf.Core.Media.Analytics
{
    public class FeedFmMutedVolumeTracker
    {
        public double TotalMutedSeconds { get; private set; }
        private DateTime? lastMutedTime;
        private int currentVolume;

        public FeedFmMutedVolumeTracker(int initialVolume)
        {
            currentVolume = initialVolume;
        }

        private void StartTracking()
        {
            lastMutedTime = DateTime.Now;
        }

        private void Record()
        {
            if (lastMutedTime == null) return;
            var dif = DateTime.Now.Subtract((DateTime)lastMutedTime);
            var totalSecondsDif = TimeSpan.FromTicks(dif.Ticks).TotalSeconds;
            TotalMutedSeconds += totalSecondsDif;
        }

        private void EndTracking()
        {
            lastMutedTime = null;
        }

        public void FeedFmEnableChanged(bool enabled)
        {
            if (currentVolume == 0)
            {
                if (enabled)
                {
                    StartTracking();
                }
                else
                {
                    // lastMutedTime is cleared here, so a later Record without a new start
                    // adds nothing.
                    Record();
                    EndTracking();
                }
            }
            else
            {
                EndTracking();
            }

        }

        /// <summary>
        /// While playback is disabled, only the stored volume changes, so no span opens or closes.
        /// For example, while enabled, muting at 0 s and raising the volume to 20 at 45 s adds 45
        /// seconds.
        /// </summary>
        public void VolumeChanged(int volume, bool isEnabled)
        {
            if (volume == currentVolume) return;
            if(isEnabled == false)
            {
                currentVolume = volume;
                return;
            }

            if (currentVolume == 0)
            {
                Record();
                EndTracking();
            }
            else if (volume == 0)
            {
                StartTracking();
            }
            currentVolume = volume;
        }
    }
}
