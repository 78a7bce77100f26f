// Stand-in for the Mono.Android members that 024 (Wolf.Android) calls and the rest of stubs/Android does not hold
// yet. What the rest of stubs/Android comes to hold leaves this file.
using System;
using System.Globalization;
using Android.Runtime;

namespace Android.Content.Res
{
	public partial class Resources
	{
		/// <summary>A float resource (an &lt;item format="float"&gt;, e.g. a guideline percent) from the app's table.</summary>
		public virtual float GetFloat (int id) => float.Parse (Value (id).TrimEnd ('f'), NumberStyles.Float, CultureInfo.InvariantCulture);

		/// <summary>A resource's value as the typed value Android gives (its text and, for a number, its float bits).</summary>
		public virtual void GetValue (int id, Android.Util.TypedValue outValue, bool resolveRefs)
		{
			var text = Value (id);
			outValue.ResourceId = id;
			outValue.String = text;
			if (float.TryParse (text.TrimEnd ('f'), NumberStyles.Float, CultureInfo.InvariantCulture, out var f))
				outValue.Data = BitConverter.ToInt32 (BitConverter.GetBytes (f), 0);
		}

		/// <summary>Takes the configuration's locale, font scale and orientation (the metrics the caller already changed).</summary>
		public virtual void UpdateConfiguration (Configuration config, Android.Util.DisplayMetrics metrics)
		{
			if (config == null)
				return;
			Configuration.Locale = config.Locale;
			Configuration.FontScale = config.FontScale;
			Configuration.Orientation = config.Orientation;
		}
	}
}

namespace Android.Content
{
	public abstract partial class Context
	{
		/// <summary>The one resource table here serves every configuration: a context over the same resources.</summary>
		public virtual Context CreateConfigurationContext (Android.Content.Res.Configuration overrideConfiguration) => this;
	}
}

namespace Android.Views
{
	public partial class View
	{
		/// <summary>Raised when the view is attached to its window (View.OnAttachStateChangeListener).</summary>
		public event EventHandler<ViewAttachedToWindowEventArgs> ViewAttachedToWindow;

		internal void RaiseViewAttachedToWindow () => ViewAttachedToWindow?.Invoke (this, new ViewAttachedToWindowEventArgs (this));

		public virtual void SetMinimumHeight (int minHeight) => MinimumHeight = minHeight;

		public partial class ViewAttachedToWindowEventArgs : EventArgs
		{
			public ViewAttachedToWindowEventArgs (View attachedView) { AttachedView = attachedView; }

			public View AttachedView { get; }
		}
	}
}

namespace Android.Widget
{
	public partial class Toolbar
	{
		public Toolbar (Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : base (context, attrs) { }
		public Toolbar (Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base (context, attrs) { }
	}
}

namespace Android.Widget
{
	public partial class TextSwitcher
	{
		public void SetText (string text) => SetText (new Java.Lang.String (text ?? ""));
	}

	public partial class AutoCompleteTextView
	{
		/// <summary>A tap on one of the suggestions.</summary>
		public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;

		protected void RaiseItemClick (AdapterView.ItemClickEventArgs args) => ItemClick?.Invoke (this, args);
	}
}
