/*
 * Brings the platform media volume of built-in consoles up toward a target level when the system
 * volume rises. The target is 0.7 with headphones and 1.0 without. The level rises by the
 * system-volume increase divided by 100 and is capped at the target. For example, media 0.5 and
 * system 40→55 gives 0.65; system 40→70 gives 0.8, which is clamped to 0.7 when headphones are
 * connected.
 */
namespace Wolf.Core.Services.Platform
{
	public static class PlatformMediaVolumeServiceExtension
	{
		public static void IncreaseVolumeIfNeeded(this IPlatformMediaVolumeService mediaService, bool isBuiltIn,
		                                          bool headphonesConnected, int previousSystemVolume,
		                                          int currentSystemVolume)
		{
			// Non built-in or mediaService won't have any platform specific implementation or mediaService is null
			if (!isBuiltIn || mediaService == null)
			{
				return;
			}

			float expectedVolume = (headphonesConnected) ? 0.7f : 1.0f;
			float mediaVolume = mediaService.GetPlatformMediaVolume();

			// AlmostEqual treats a float that is only a rounding error below the target as already
			// reached.
			if (MathNet.Numerics.Precision.AlmostEqual(mediaVolume, expectedVolume) ||
				mediaVolume >= expectedVolume)
			{
				return;
			}

			int volumeDrop = (currentSystemVolume - previousSystemVolume);
			// A system volume that stays the same or goes down leaves the media volume unchanged.
			if (volumeDrop <= 0)
			{
				return;
			}

			var newVolume = fenreVio.Mathematics.MathUtils.Clamp((mediaVolume + (volumeDrop / 100f)), 0, expectedVolume);
			mediaService.SetPlatformMediaVolume(newVolume);
		}
	}
}
