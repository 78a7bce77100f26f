// Stand-in for ExoPlayer's UI module (2.12+; Com.Google.Android.Exoplayer2.UI: PlayerView, its deprecated
// SimpleExoPlayerView, AspectRatioFrameLayout) and the C constants 024 reads. Compiled into 007.
// The player views are stubs/Android frame layouts that hold the player they show and their resize mode;
// nothing is decoded or drawn. (024's `Google.ExoPlayer2.*` usings name the newer Xamarin binding's namespace
// for the same library; nothing from it was used, and those using lines are gone.)
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Com.Google.Android.Exoplayer2.UI
{
	[Register ("com/google/android/exoplayer2/ui/AspectRatioFrameLayout", DoNotGenerateAcw = true)]
	public partial class AspectRatioFrameLayout : FrameLayout
	{
		public const int ResizeModeFit = 0;
		public const int ResizeModeFixedWidth = 1;
		public const int ResizeModeFixedHeight = 2;
		public const int ResizeModeFill = 3;
		public const int ResizeModeZoom = 4;

		public AspectRatioFrameLayout (Context context) : base (context) { }
		public AspectRatioFrameLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected AspectRatioFrameLayout (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public int ResizeMode { get; set; }
	}

	/// <summary>Shows a player's video (nothing is drawn here). The app's callers hand it a SimpleExoPlayer,
	/// the only player the stand-in has (the binding types the property as the Player interface).</summary>
	[Register ("com/google/android/exoplayer2/ui/PlayerView", DoNotGenerateAcw = true)]
	public partial class PlayerView : FrameLayout
	{
		public PlayerView (Context context) : base (context) { }
		public PlayerView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public PlayerView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected PlayerView (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public SimpleExoPlayer Player { get; set; }
		public int ResizeMode { get; set; } = AspectRatioFrameLayout.ResizeModeFit;
	}

	[Register ("com/google/android/exoplayer2/ui/SimpleExoPlayerView", DoNotGenerateAcw = true)]
	public sealed partial class SimpleExoPlayerView : PlayerView
	{
		public SimpleExoPlayerView (Context context) : base (context) { }
		public SimpleExoPlayerView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public SimpleExoPlayerView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
	}
}

namespace Com.Google.Android.Exoplayer2
{
	[Register ("com/google/android/exoplayer2/C", DoNotGenerateAcw = true)]
	public sealed partial class C : Java.Lang.Object
	{
		public const int DataTypeMedia = 1;
		public const int DataTypeManifest = 4;
		public const int TrackTypeText = (int) TrackType.Text;

		C () { }
	}
}
