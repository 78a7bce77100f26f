/*
 * Converts between a 0-to-1 volume and Android's music stream volume index.
 */
using Android.Content;
using Android.Media;
using fenreVio.Logger;
using fenreVio.Mathematics;
using System;
using Wolf.Core.Services.Platform;
using Android.App;
using Java.Lang;

namespace Wolf.Android.Services.Platform
{
  public class AndroidPlatformMediaVolumeService
    : IPlatformMediaVolumeService
  {
    private const float   SystemVolumeMaxPercent   = 1.0f;
    private const int     DefaultSystemVolumeIndex = 1;
    private       AudioManager audioManager;
    private readonly int       maxSystemVolumeIndex;

    public AndroidPlatformMediaVolumeService()
    {
      audioManager = (AudioManager)Application.Context.GetSystemService(Context.AudioService);
      // Without an AudioManager the maximum falls back to 1, so the later division has a non-zero
      // divisor.
      maxSystemVolumeIndex = audioManager?.GetStreamMaxVolume(Stream.Music) ?? DefaultSystemVolumeIndex;
    }

    public void SetPlatformMediaVolume(float volume)
    {
      try
      {
        if (audioManager == null)
        {
          Log.Error("Workout", "Audio Manager is null. Cannot adjust platform media volume.");
          return;
        }
        // The volume is clamped, scaled to the stream's range and rounded to a whole index: with a
        // maximum of 15, 0.42 gives 6.3 and becomes 6.
        int mappedVolume = MathUtils.RoundToNearest(MathUtils.Clamp(volume, 0f, 1f) * maxSystemVolumeIndex * SystemVolumeMaxPercent, 1d);
        audioManager?.SetStreamVolume(Stream.Music, mappedVolume, VolumeNotificationFlags.PlaySound);
      }
      catch (InvalidOperationException ex)
      {
        Log.Error("Workout", "Failed to obtain maximum system volume. Cannot adjust platform media volume.", ex);
      }
    }

    /// <summary>
    /// The float constant makes the division floating point, so index 6 of 15 gives 0.4.
    /// </summary>
    public float GetPlatformMediaVolume()
      => SystemVolumeMaxPercent * (audioManager?.GetStreamVolume(Stream.Music) ?? DefaultSystemVolumeIndex)
                                / maxSystemVolumeIndex
                                * SystemVolumeMaxPercent;
  }
}
