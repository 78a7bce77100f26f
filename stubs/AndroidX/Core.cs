// Stand-in for AndroidX Core (Xamarin.AndroidX.Core): ResourcesCompat, DrawableCompat, ColorUtils,
// NotificationCompat, NestedScrollView. ContextCompat stays in stubs/Android (009 calls it).
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace AndroidX.Core.Content.Resources
{
	[Register ("androidx/core/content/res/ResourcesCompat", DoNotGenerateAcw = true)]
	public sealed partial class ResourcesCompat : Java.Lang.Object
	{
		ResourcesCompat () { }

		public static int GetColor (Android.Content.Res.Resources res, int id, Android.Content.Res.Resources.Theme theme) => (int) res.GetColor (id, theme);

		public static Drawable GetDrawable (Android.Content.Res.Resources res, int id, Android.Content.Res.Resources.Theme theme) => res.GetDrawable (id, theme);

		/// <summary>The font resource's typeface; no fonts are packaged here, so the default typeface.</summary>
		public static Typeface GetFont (Context context, int id) => Typeface.Default;
	}
}

namespace AndroidX.Core.Graphics
{
	[Register ("androidx/core/graphics/ColorUtils", DoNotGenerateAcw = true)]
	public sealed partial class ColorUtils : Java.Lang.Object
	{
		ColorUtils () { }

		/// <summary>The two ARGB colours mixed channel by channel: ratio 0 gives color1, 1 gives color2.</summary>
		public static int BlendARGB (int color1, int color2, float ratio)
		{
			var inverse = 1 - ratio;
			int Channel (int shift) => (int) (((color1 >> shift) & 0xff) * inverse + ((color2 >> shift) & 0xff) * ratio) & 0xff;
			return Channel (24) << 24 | Channel (16) << 16 | Channel (8) << 8 | Channel (0);
		}
	}
}

namespace AndroidX.Core.Graphics.Drawable
{
	[Register ("androidx/core/graphics/drawable/DrawableCompat", DoNotGenerateAcw = true)]
	public sealed partial class DrawableCompat : Java.Lang.Object
	{
		DrawableCompat () { }

		public static void SetTint (Android.Graphics.Drawables.Drawable drawable, int tint) => drawable.SetTint (tint);
	}
}

namespace AndroidX.Core.App
{
	[Register ("androidx/core/app/NotificationCompat", DoNotGenerateAcw = true)]
	public partial class NotificationCompat : Java.Lang.Object
	{
		NotificationCompat () { }

		/// <summary>Builds a notification; there is no status bar here to show its title, text and icon.</summary>
		[Register ("androidx/core/app/NotificationCompat$Builder", DoNotGenerateAcw = true)]
		public partial class Builder : Java.Lang.Object
		{
			public Builder (Context context, string channelId) { }

			public Builder SetContentTitle (string title) => this;
			public Builder SetContentText (string text) => this;
			public Builder SetSmallIcon (int icon) => this;
			public Builder SetContentIntent (PendingIntent intent) => this;
			public Builder SetOngoing (bool ongoing) => this;

			/// <summary>
			/// An empty Notification is built: the title, text, icon, intent and ongoing flag are
			/// dropped, whereas the real builder sets them on the notification.
			/// </summary>
			public Notification Build () => new Notification ();
		}
	}
}

namespace AndroidX.Core.Widget
{
	[Register ("androidx/core/widget/NestedScrollView", DoNotGenerateAcw = true)]
	public partial class NestedScrollView : FrameLayout
	{
		public NestedScrollView (Context context) : base (context) { }
		public NestedScrollView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public NestedScrollView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected NestedScrollView (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}
}
