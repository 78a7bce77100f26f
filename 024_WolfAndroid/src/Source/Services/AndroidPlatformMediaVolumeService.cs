/*
 * Maps a 0–100 volume percentage onto the Android music stream's volume steps, and reads that
 * volume back as a percentage. If no AudioManager is available, setting only logs an error and
 * reading returns 0.
 */
namespace Wolf.Android.Source.Services
{
    using System;

    using Android.App;
    using Android.Content;
    using Android.Media;

    using fenreVio.Logger;
    using fenreVio.Mathematics;
    using Wolf.Core.Source.Services.Platform;

    public class AndroidPlatformMediaVolumeService : IPlatformMediaVolumeService, IDisposable
    {
        private AudioManager audioManager;
        private readonly int maxSystemVolume;

        private const float SystemVolumeMaxPercent = 1f;

        public AndroidPlatformMediaVolumeService()
        {
            this.audioManager = (AudioManager)Application.Context.GetSystemService(Context.AudioService);
            // Falls back to 1 when there is no AudioManager, so GetPlatformMediaVolume never
            // divides by zero.
            this.maxSystemVolume = this.audioManager?.GetStreamMaxVolume(Stream.Music) ?? 1;
        }

        public void SetPlatformMediaVolume(int volume)
        {
            try
            {
                if (this.audioManager == null)
                {
                    Log.Error("Workout", "Audio Manager is null. Cannot adjust platform media volume.");
                    return;
                }

                // Example: volume 60 with a 15-step maximum gives 60/100*15*1 = 9, so step 9 is
                // set.
                var systemVol = MathUtils.RoundToNearest(volume / 100f * this.maxSystemVolume * SystemVolumeMaxPercent, 1);

                // PlaySound asks Android to play its feedback sound when the stream volume
                // changes.
                this.audioManager?.SetStreamVolume(Stream.Music, systemVol, VolumeNotificationFlags.PlaySound);
            }
            catch (InvalidOperationException e)
            {
                Log.Error("Workout", "Failed to obtain maximum system volume. Cannot adjust platform media volume.", e);
            }
        }

        public int GetPlatformMediaVolume()
        {
            // Inverse of the setter: step 9 of 15 gives 9/15*100 = 60; the int cast truncates any
            // fraction.
            var value = (this.audioManager?.GetStreamVolume(Stream.Music) ?? 0)/(float)this.maxSystemVolume/SystemVolumeMaxPercent*100;
            return (int)value;
        }

        public void Dispose()
        {
            this.audioManager = null;
        }
    }
}
