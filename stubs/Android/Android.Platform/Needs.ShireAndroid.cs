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

namespace Android.Widget
{
	public partial class RatingBar
	{
		/// <summary>The style resource is not applied here: no theme is.</summary>
		public RatingBar (Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base (context, attrs, defStyleAttr) { ProgressDrawable = StarLayers (); }
	}
}

namespace Android.Graphics
{
	public partial class Paint
	{
		public virtual PathEffect SetPathEffect (PathEffect effect) => PathEffect = effect;
	}
}
