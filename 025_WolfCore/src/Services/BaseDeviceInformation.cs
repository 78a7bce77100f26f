/*
 * Base class for platform device information. Subclasses supply the display size in pixels, and
 * orientation is derived from it: landscape only when width exceeds height, so a square counts as
 * portrait. The resolution string puts the larger side first, so 1080 by 1920 gives "1920x1080".
 * Safe-area paddings default to zero.
 */
using System;

namespace Wolf.Core.Services
{
	public abstract class BaseDeviceInformation
	{
		public string DeviceOrientation => DisplayWidthPixels > DisplayHeightPixels
			? Webview.WebviewParamValues.Landscape
			: Webview.WebviewParamValues.Portrait;

		public virtual double SafeAreaPaddingLeft => 0;

		public virtual double SafeAreaPaddingTop => 0;

		public virtual double SafeAreaPaddingRight => 0;

		public virtual double SafeAreaPaddingBottom => 0;

		public abstract double DisplayWidthPixels { get; }

		public abstract double DisplayHeightPixels { get; }

		public string CreateDisplayResolutionString()
		{
			return string.Format("{0}x{1}", Math.Max(DisplayWidthPixels, DisplayHeightPixels), Math.Min(DisplayWidthPixels, DisplayHeightPixels));
		}
	}
}
