/*
 * Measures the device's physical screen diagonal once at construction and counts the device as a
 * tablet when it is at least 6.5 inches.
 */
using System;
using Android.Content.Res;
using Android.Util;
using Shire.Core.ShireMvx;

namespace Wolf.Android
{
	public class PlatformInformation : IPlatformInformation
	{
		const double TabletInchesThreshold = 6.5;

		public bool IsTablet { get; }
		public double DisplaySizeInches { get; }

		public PlatformInformation()
		{
            // Order matters: DetermineIfTablet reads DisplaySizeInches, so it must be computed
            // first.
            DisplaySizeInches = DetermineDiagonalInches();
            IsTablet = DetermineIfTablet();
		}

		double DetermineDiagonalInches()
		{
			DisplayMetrics dm = Resources.System.DisplayMetrics;

			// Example: 1080 by 1920 pixels at 480 dpi gives 2.25 by 4 inches, a diagonal of about
			// 4.59 inches, so not a tablet.
			float heightInches = dm.HeightPixels / dm.Ydpi;
			float widthInches = dm.WidthPixels / dm.Xdpi;

			return Math.Sqrt(widthInches * widthInches + heightInches * heightInches);
		}

		bool DetermineIfTablet()
		{
			return DisplaySizeInches >= TabletInchesThreshold;
		}
	}
}
