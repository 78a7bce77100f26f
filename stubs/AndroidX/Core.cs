// Stand-in for AndroidX Core (Xamarin.AndroidX.Core): ResourcesCompat, ViewCompat, NotificationCompat,
// ColorUtils, DrawableCompat. ContextCompat stays in stubs/Android (009 calls it).
using System;
using Android.Content;
using Android.Runtime;

namespace AndroidX.Core.Graphics
{
	[Register ("androidx/core/graphics/ColorUtils", DoNotGenerateAcw = true)]
	public sealed partial class ColorUtils : Java.Lang.Object
	{
		ColorUtils () { }
	}
}
