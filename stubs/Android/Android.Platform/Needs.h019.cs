// Stand-in for the Mono.Android members that 019 (Shire.Android) calls and the rest of stubs/Android does not
// hold yet. What the rest of stubs/Android comes to hold leaves this file.
using System;
using System.Collections.Generic;
namespace Android.Views
{
	public partial class View
	{
		/// <summary>Called when a scroll went past the content's edge; no content scrolls here, so nothing calls it.</summary>
		protected virtual void OnOverScrolled (int scrollX, int scrollY, bool clampedX, bool clampedY) { }

		public virtual bool VerticalScrollBarEnabled { get; set; } = true;
		public virtual bool HorizontalScrollBarEnabled { get; set; } = true;
	}
}

namespace Android.OS
{
	/// <summary>A bundle kept across reboots; nothing is kept here.</summary>
	[Android.Runtime.Register ("android/os/PersistableBundle", DoNotGenerateAcw = true)]
	public sealed partial class PersistableBundle : Java.Lang.Object
	{
	}
}

namespace Android.App
{
	public partial class Activity
	{
		/// <summary>With a persistent bundle (never given here): the plain restore.</summary>
		public virtual void OnRestoreInstanceState (Android.OS.Bundle savedInstanceState, Android.OS.PersistableBundle persistentState) => OnRestoreInstanceState (savedInstanceState);
	}
}

namespace Android
{
	public sealed partial class Resource
	{
		/// <summary>The framework's animations (android.R.anim).</summary>
		public sealed partial class Animation
		{
			public const int FadeIn = 17432576;
			public const int FadeOut = 17432577;
		}
	}
}

namespace Android.Widget
{
	/// <summary>The adapter a list view with headers or footers wraps around its own; the list views here never wrap one.</summary>
	[Android.Runtime.Register ("android/widget/HeaderViewListAdapter", DoNotGenerateAcw = true)]
	public partial class HeaderViewListAdapter : Java.Lang.Object
	{
		public HeaderViewListAdapter (IListAdapter adapter) { WrappedAdapter = adapter; }

		public virtual IListAdapter WrappedAdapter { get; }
	}
}

namespace Java.Lang
{
	public partial class Object
	{
		/// <summary>Numbers box to their Java objects, and unbox from them, as Mono.Android's conversions do.</summary>
		public static implicit operator Object (int value) => new Integer (value);
		public static implicit operator Object (float value) => new Float (value);
		public static explicit operator int (Object value) => value is Integer i ? i.IntValue () : value is Float f ? (int) f.FloatValue () : throw new InvalidCastException ();
		public static explicit operator float (Object value) => value is Float f ? f.FloatValue () : value is Integer i ? i.IntValue () : throw new InvalidCastException ();
	}
}

namespace Android.Graphics
{
	public partial class Paint
	{
		public virtual Cap StrokeCap { get; set; }
		public virtual Join StrokeJoin { get; set; }

		[Android.Runtime.Register ("android/graphics/Paint$Cap", DoNotGenerateAcw = true)]
		public sealed partial class Cap : Java.Lang.Enum
		{
			Cap () : base (System.IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer) { }
			public static Cap Butt { get; } = new Cap ();
			public static Cap Round { get; } = new Cap ();
			public static Cap Square { get; } = new Cap ();
		}

		[Android.Runtime.Register ("android/graphics/Paint$Join", DoNotGenerateAcw = true)]
		public sealed partial class Join : Java.Lang.Enum
		{
			Join () : base (System.IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer) { }
			public static Join Bevel { get; } = new Join ();
			public static Join Miter { get; } = new Join ();
			public static Join Round { get; } = new Join ();
		}
	}

	public sealed partial class Rect
	{
		public void Offset (int dx, int dy)
		{
			Left += dx; Right += dx; Top += dy; Bottom += dy;
		}
	}
}

namespace Android.Views
{
	public partial class View
	{
		public virtual void PostInvalidateOnAnimation () => PostInvalidate ();

		/// <summary>The drawable states of the view, with room for extraSpace more; no state is set here.</summary>
		public virtual int [] OnCreateDrawableState (int extraSpace) => new int [extraSpace];

		public static int [] MergeDrawableStates (int [] baseState, int [] additionalState)
		{
			var i = System.Array.FindIndex (baseState, s => s == 0);
			if (i < 0)
				i = baseState.Length;
			System.Array.Copy (additionalState, 0, baseState, i, System.Math.Min (additionalState.Length, baseState.Length - i));
			return baseState;
		}
	}
}

namespace Android.Text.Style
{
	/// <summary>A span the user can tap; the host's click reaches OnClick.</summary>
	[Android.Runtime.Register ("android/text/style/ClickableSpan", DoNotGenerateAcw = true)]
	public abstract partial class ClickableSpan : CharacterStyle
	{
		protected ClickableSpan () { }

		public abstract void OnClick (Android.Views.View widget);

		public virtual void UpdateDrawState (Android.Text.TextPaint ds) { }
	}
}

namespace Android.Content.PM
{
	public partial class PackageManager
	{
		/// <summary>No service is installed here either.</summary>
		public virtual IList<ResolveInfo> QueryIntentServices (Android.Content.Intent intent, PackageInfoFlags flags) => new List<ResolveInfo> ();
	}

	public partial class ResolveInfo
	{
		public ServiceInfo ServiceInfo { get; set; }
	}

	[Android.Runtime.Register ("android/content/pm/ServiceInfo", DoNotGenerateAcw = true)]
	public partial class ServiceInfo : Java.Lang.Object
	{
		public string PackageName { get; set; }
		public string Name { get; set; }
	}
}

namespace Android.Views.Accessibility
{
	/// <summary>The system's caption settings: no system service gives one here, and captions are off.</summary>
	[Android.Runtime.Register ("android/view/accessibility/CaptioningManager", DoNotGenerateAcw = true)]
	public partial class CaptioningManager : Java.Lang.Object
	{
		internal CaptioningManager () { }

		public virtual bool IsEnabled => false;
	}
}

namespace Android.Views
{
	public partial class View
	{
		/// <summary>Asks the view to work out its drawable state again (OnCreateDrawableState).</summary>
		public virtual void RefreshDrawableState () => OnCreateDrawableState (0);
	}
}

namespace Android.Text
{
	public partial class TextPaint
	{
		public virtual bool UnderlineText
		{
			get => (Flags & Android.Graphics.PaintFlags.UnderlineText) != 0;
			set => Flags = value ? Flags | Android.Graphics.PaintFlags.UnderlineText : Flags & ~Android.Graphics.PaintFlags.UnderlineText;
		}
	}
}

namespace Android.Widget
{
	public partial class RatingBar
	{
		/// <summary>The style resource is not applied here: no theme is.</summary>
		public RatingBar (Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base (context, attrs, defStyleAttr) { }
	}
}
