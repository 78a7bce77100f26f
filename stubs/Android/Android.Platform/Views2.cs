// Stand-in for more of Android.Views, Android.Widget, Android.Graphics, Android.Text.Style, Android.Provider
// and Android.App (Mono.Android) that the app's views call. No window system: a layout pass is announced
// (global layout, pre-draw) on the main loop after a view is attached, bitmaps hold their size only,
// system settings read their defaults.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
	public enum MotionEventActions
	{
		Down = 0,
		Up = 1,
		Move = 2,
		Cancel = 3,
		Mask = 255,
	}

	[Flags]
	public enum SystemUiFlags
	{
		HideNavigation = 2,
		Fullscreen = 4,
		LayoutStable = 256,
		LayoutHideNavigation = 512,
		LayoutFullscreen = 1024,
		Immersive = 2048,
		ImmersiveSticky = 4096,
		LightStatusBar = 8192,
	}

	[Flags]
	public enum StatusBarVisibility
	{
		Visible = 0,
	}

	public sealed partial class MotionEvent
	{
		MotionEventActions action;
		long downTime, eventTime;

		/// <summary>A touch event at (x, y).</summary>
		public static MotionEvent Obtain (MotionEvent other) => new MotionEvent (other.GetX (), other.GetY ()) { action = other.action, downTime = other.downTime, eventTime = other.eventTime };

		public static MotionEvent Obtain (long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState)
			=> new MotionEvent (x, y) { action = action, downTime = downTime, eventTime = eventTime };

		public MotionEventActions Action { get => action; set => action = value; }
		public MotionEventActions ActionMasked => action & MotionEventActions.Mask;
		/// <summary>
		/// RawX and RawY return the view-relative position from GetX and GetY. In Android the raw
		/// values are screen coordinates.
		/// </summary>
		public float RawX => GetX ();
		public float RawY => GetY ();
		/// <summary>
		/// The pointer index is ignored and the single position is returned, unlike Android, which
		/// gives the position of the pointer at that index.
		/// </summary>
		public float GetX (int pointerIndex) => GetX ();
		public float GetY (int pointerIndex) => GetY ();
		public long EventTime => eventTime;
		public long DownTime => downTime;
		/// <summary>
		/// Does nothing here. In Android, Recycle returns the event to a shared pool, and the event
		/// must not be used after that.
		/// </summary>
		public void Recycle () { }
	}

	/// <summary>Tells listeners of a layout pass: after a view is attached, on the main loop.</summary>
	[Register ("android/view/ViewTreeObserver", DoNotGenerateAcw = true)]
	public sealed partial class ViewTreeObserver : Java.Lang.Object
	{
		readonly List<IOnGlobalLayoutListener> layoutListeners = new List<IOnGlobalLayoutListener> ();
		readonly List<IOnPreDrawListener> preDrawListeners = new List<IOnPreDrawListener> ();
		bool scheduled;

		internal ViewTreeObserver () { }


		public void AddOnGlobalLayoutListener (IOnGlobalLayoutListener listener) { layoutListeners.Add (listener); Schedule (); }
		public void RemoveOnGlobalLayoutListener (IOnGlobalLayoutListener victim) => layoutListeners.Remove (victim);
		public void AddOnPreDrawListener (IOnPreDrawListener listener) { preDrawListeners.Add (listener); Schedule (); }

		internal void Schedule ()
		{
			if (scheduled)
				return;
			scheduled = true;
			new Handler (Looper.MainLooper).Post (() => {
				scheduled = false;
				DispatchOnGlobalLayout ();
				// The value OnPreDraw returns is ignored here. In Android, a listener that returns
				// false cancels the coming draw.
				foreach (var l in preDrawListeners.ToArray ())
					l.OnPreDraw ();
			});
		}

		public void DispatchOnGlobalLayout ()
		{
			foreach (var l in layoutListeners.ToArray ())
				l.OnGlobalLayout ();
		}

		[Register ("android/view/ViewTreeObserver$OnGlobalLayoutListener", "", "Android.Views.ViewTreeObserver/IOnGlobalLayoutListenerInvoker")]
		public partial interface IOnGlobalLayoutListener : IJavaObject
		{
			void OnGlobalLayout ();
		}

		[Register ("android/view/ViewTreeObserver$OnPreDrawListener", "", "Android.Views.ViewTreeObserver/IOnPreDrawListenerInvoker")]
		public partial interface IOnPreDrawListener : IJavaObject
		{
			bool OnPreDraw ();
		}

		public partial class PreDrawEventArgs : EventArgs
		{
			public PreDrawEventArgs (bool handled) { Handled = handled; }
			public bool Handled { get; set; }
		}

		sealed class Events : Java.Lang.Object, IOnGlobalLayoutListener, IOnPreDrawListener
		{
			public EventHandler Layout;
			public EventHandler<PreDrawEventArgs> PreDraw;
			public void OnGlobalLayout () => Layout?.Invoke (this, EventArgs.Empty);
			public bool OnPreDraw ()
			{
				var args = new PreDrawEventArgs (true);
				PreDraw?.Invoke (this, args);
				return args.Handled;
			}
		}

		Events events;

		Events For ()
		{
			if (events == null) {
				events = new Events ();
				AddOnGlobalLayoutListener (events);
				AddOnPreDrawListener (events);
			}
			return events;
		}

		public event EventHandler GlobalLayout { add => For ().Layout += value; remove => For ().Layout -= value; }
		public event EventHandler<PreDrawEventArgs> PreDraw { add => For ().PreDraw += value; remove => For ().PreDraw -= value; }
	}

	public partial class View
	{
		ViewTreeObserver treeObserver;

		/// <summary>One observer per view tree (the root's).</summary>
		public virtual ViewTreeObserver ViewTreeObserver {
			get {
				var root = RootView;
				if (root != this)
					return root.ViewTreeObserver;
				if (treeObserver == null) {
					treeObserver = new ViewTreeObserver ();
					if (IsAttachedToWindow)
						treeObserver.Schedule ();
				}
				return treeObserver;
			}
		}

		public virtual StatusBarVisibility SystemUiVisibility { get; set; }
		public virtual ViewOutlineProvider OutlineProvider { get; set; } = ViewOutlineProvider.Background;
		public virtual void PostInvalidateOnAnimation () { }
		/// <summary>
		/// Each read gives a new overlay whose Add, Remove and Clear do nothing. Android keeps one
		/// overlay per view and draws whatever is added to it.
		/// </summary>
		public virtual ViewOverlay Overlay => new ViewOverlay ();
		public virtual bool HorizontalFadingEdgeEnabled { get; set; }
		public virtual int HorizontalFadingEdgeLength { get; set; }
		public virtual Android.Content.Res.ColorStateList BackgroundTintList { get; set; }
		public virtual PorterDuff.Mode BackgroundTintMode { get; set; }
		/// <summary>
		/// Gives an array of zeros, so a view reports no states such as pressed or focused. Android
		/// fills the array with the view's current states and leaves extraSpace free slots at its
		/// end.
		/// </summary>
		public virtual int [] OnCreateDrawableState (int extraSpace) => new int [extraSpace];
		/// <summary>
		/// Copies additionalState into the last slots of baseState, while Android copies it just
		/// after the last non-zero entry. With the zero array from OnCreateDrawableState(3) and two
		/// extra states, the stub writes slots 1 and 2, and Android writes slots 0 and 1.
		/// </summary>
		protected static int [] MergeDrawableStates (int [] baseState, int [] additionalState) { additionalState.CopyTo (baseState, baseState.Length - additionalState.Length); return baseState; }
		public virtual void RefreshDrawableState () { }
		public int [] GetDrawableState () => OnCreateDrawableState (0);
		protected virtual void OnScrollChanged (int l, int t, int oldl, int oldt) { }

		public static partial class MeasureSpec
		{
			public static int GetSize (int measureSpec) => measureSpec & 0x3fffffff;
			public static int MakeMeasureSpec (int size, MeasureSpecMode mode) => (size & 0x3fffffff) | (int) mode;
		}
		public virtual TouchDelegate TouchDelegate { get; set; }
		public virtual Android.Graphics.Drawables.Drawable Foreground { get; set; }
		public virtual bool ClipToOutline { get; set; }
		public virtual bool FitsSystemWindows { get; set; }
		public virtual void SetFitsSystemWindows (bool fitSystemWindows) => FitsSystemWindows = fitSystemWindows;
		public virtual void SetWillNotDraw (bool willNotDraw) { }
		public virtual bool IsInEditMode => false;
		public virtual void GetHitRect (Rect outRect) => outRect.Set (Left, Top, Right, Bottom);
		/// <summary>
		/// Gives a fixed 1920 by 1080 frame whatever the window. Android gives the part of the
		/// window not covered by system bars or the keyboard.
		/// </summary>
		public virtual void GetWindowVisibleDisplayFrame (Rect outRect) => outRect.Set (0, 0, 1920, 1080);

		public static View Inflate (Context context, int resource, ViewGroup root) => LayoutInflater.From (context).Inflate (resource, root);
	}

	public enum MeasureSpecMode
	{
		Unspecified = 0,
	}

	[Register ("android/view/ViewOutlineProvider", DoNotGenerateAcw = true)]
	public abstract partial class ViewOutlineProvider : Java.Lang.Object
	{
		protected ViewOutlineProvider () { }
		public abstract void GetOutline (View view, Outline outline);

		sealed class Fixed : ViewOutlineProvider
		{
			/// <summary>
			/// Leaves the outline unset for both Background and Bounds. In Android, Background
			/// takes its outline from the view's background drawable, and Bounds uses a rectangle
			/// the size of the view.
			/// </summary>
			public override void GetOutline (View view, Outline outline) { }
		}

		public static ViewOutlineProvider Background { get; } = new Fixed ();
		public static ViewOutlineProvider Bounds { get; } = new Fixed ();
	}

	[Register ("android/graphics/Outline", DoNotGenerateAcw = true)]
	public sealed partial class Outline : Java.Lang.Object
	{
		public Outline () { }
		public float Alpha { get; set; }
	}

	[Register ("android/view/ViewOverlay", DoNotGenerateAcw = true)]
	public partial class ViewOverlay : Java.Lang.Object
	{
		internal ViewOverlay () { }
		public virtual void Add (Android.Graphics.Drawables.Drawable drawable) { }
		public virtual void Remove (Android.Graphics.Drawables.Drawable drawable) { }
		public virtual void Clear () { }
	}

	public enum LayerType
	{
		None = 0,
	}

	[Register ("android/view/TouchDelegate", DoNotGenerateAcw = true)]
	public partial class TouchDelegate : Java.Lang.Object
	{
		readonly Rect bounds;
		readonly View delegateView;
		bool delegateTargeted;

		public TouchDelegate (Rect bounds, View delegateView)
		{
			this.bounds = bounds;
			this.delegateView = delegateView;
		}

		/// <summary>A touch on the parent: a down inside the bounds sends that gesture, to its up or cancel, to the
		/// delegate view (at its centre); true when the delegate view handled it.</summary>
		public virtual bool OnTouchEvent (MotionEvent e)
		{
			var action = e.ActionMasked;
			if (action == MotionEventActions.Down)
				delegateTargeted = bounds.Contains ((int) e.GetX (), (int) e.GetY ());
			var sendToDelegate = delegateTargeted;
			if (action == MotionEventActions.Up || action == MotionEventActions.Cancel)
				delegateTargeted = false;
			// The delegate always receives the touch at its centre. Android moves the event into
			// the delegate's coordinates when it falls inside a slop area around the bounds, and
			// uses the centre only outside that area.
			return sendToDelegate && delegateView.DispatchTouchEvent (MotionEvent.Obtain (e.DownTime, e.EventTime, e.Action, delegateView.Width / 2f, delegateView.Height / 2f, 0));
		}
	}

	/// <summary>An invisible placeholder that Inflate replaces with its layout.</summary>
	[Register ("android/view/ViewStub", DoNotGenerateAcw = true)]
	public sealed partial class ViewStub : View
	{
		public ViewStub (Context context) : base (context) { Visibility = ViewStates.Gone; }
		public ViewStub (Context context, IAttributeSet attrs) : base (context, attrs)
		{
			Visibility = ViewStates.Gone;
			LayoutResource = attrs.GetAttributeResourceValue (LayoutInflater.AndroidNamespace, "layout", 0);
			InflatedId = attrs.GetAttributeResourceValue (LayoutInflater.AndroidNamespace, "inflatedId", NoId);
		}

		public int LayoutResource { get; set; }
		public int InflatedId { get; set; }

		public View Inflate ()
		{
			// There is no check for a LayoutResource of zero here. Android rejects that case with
			// an IllegalArgumentException before inflating.
			if (!(Parent is ViewGroup parent))
				throw new Java.Lang.IllegalStateException ("ViewStub must have a non-null ViewGroup viewParent");
			var view = LayoutInflater.From (Context).Inflate (LayoutResource, parent, false);
			if (InflatedId != NoId)
				view.Id = InflatedId;
			var index = parent.IndexOfChild (this);
			parent.RemoveViewAt (index);
			parent.AddView (view, index, LayoutParameters ?? view.LayoutParameters);
			return view;
		}
	}
}

namespace Android.Widget
{
	[Register ("android/widget/Space", DoNotGenerateAcw = true)]
	public sealed partial class Space : Android.Views.View
	{
		public Space (Context context) : base (context) { }
		public Space (Context context, IAttributeSet attrs) : base (context, attrs) { }
	}

	[Register ("android/widget/NumberPicker", DoNotGenerateAcw = true)]
	public partial class NumberPicker : LinearLayout
	{
		int value;
		string [] displayed;
		IOnValueChangeListener listener;
		/// <summary>The platform's private divider drawable, which apps replace through Java reflection.</summary>
		Android.Graphics.Drawables.Drawable mSelectionDivider;
		/// <summary>The platform's private wheel paint, whose colour apps set through Java reflection.</summary>
		Paint mSelectorWheelPaint = new Paint ();
		/// <summary>The platform's text field among the picker's children, showing the value (its displayed value).</summary>
		EditText input;

		public NumberPicker (Context context) : base (context) { AddView (input = new EditText (context)); }
		public NumberPicker (Context context, IAttributeSet attrs) : base (context, attrs) { AddView (input = new EditText (context)); }
		protected NumberPicker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public virtual int MinValue { get; set; }
		public virtual int MaxValue { get; set; }

		/// <summary>The value within Min..Max; a change by the user raises ValueChanged (PerformValueChange).</summary>
		public virtual int Value {
			get => value;
			set { this.value = Math.Max (MinValue, Math.Min (MaxValue, value)); Show (); }
		}

		public virtual void SetDisplayedValues (string [] displayedValues) { displayed = displayedValues; Show (); }

		void Show ()
		{
			// Displayed values are indexed by the value itself, while Android indexes them by
			// value minus MinValue. With MinValue 1 and value 1, the stub shows the second string
			// where Android shows the first.
			if (input != null)
				input.Text = displayed != null && value >= 0 && value < displayed.Length ? displayed [value] : value.ToString ();
		}
		public virtual string [] GetDisplayedValues () => displayed;
		public virtual void SetOnValueChangedListener (IOnValueChangeListener onValueChangedListener) => listener = onValueChangedListener;

		public void PerformValueChange (int newValue)
		{
			var old = value;
			Value = newValue;
			if (old != value)
				listener?.OnValueChange (this, old, value);
		}

		[Register ("android/widget/NumberPicker$OnValueChangeListener", "", "Android.Widget.NumberPicker/IOnValueChangeListenerInvoker")]
		public partial interface IOnValueChangeListener : IJavaObject
		{
			void OnValueChange (NumberPicker picker, int oldVal, int newVal);
		}

		[Register ("android/widget/NumberPicker$Formatter", "", "Android.Widget.NumberPicker/IFormatterInvoker")]
		public partial interface IFormatter : IJavaObject
		{
			string Format (int value);
		}

		public partial class ValueChangeEventArgs : EventArgs
		{
			public ValueChangeEventArgs (int oldVal, int newVal) { OldVal = oldVal; NewVal = newVal; }
			public int OldVal { get; }
			public int NewVal { get; }
		}

		sealed class Events : Java.Lang.Object, IOnValueChangeListener
		{
			public EventHandler<ValueChangeEventArgs> Handler;
			public void OnValueChange (NumberPicker picker, int oldVal, int newVal) => Handler?.Invoke (picker, new ValueChangeEventArgs (oldVal, newVal));
		}

		public event EventHandler<ValueChangeEventArgs> ValueChanged {
			add {
				if (!(listener is Events e))
					listener = e = new Events ();
				e.Handler += value;
			}
			remove {
				if (listener is Events e)
					e.Handler -= value;
			}
		}
	}

	[Register ("android/widget/RatingBar", DoNotGenerateAcw = true)]
	public partial class RatingBar : AbsSeekBar
	{
		/// <summary>
		/// StarLayers gives its layers no ids, so FindDrawableByLayerId finds none of them.
		/// Android's default star drawable tags its layers with the background, secondaryProgress
		/// and progress ids.
		/// </summary>
		public RatingBar (Context context) : base (context) { ProgressDrawable = StarLayers (); }
		public RatingBar (Context context, IAttributeSet attrs) : base (context, attrs) { ProgressDrawable = StarLayers (); }
		protected RatingBar (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		/// <summary>The default style's progress drawable: the empty stars, the secondary and the filled stars, as layers 0, 1, 2.</summary>
		static Android.Graphics.Drawables.Drawable StarLayers ()
			=> new Android.Graphics.Drawables.LayerDrawable (new Android.Graphics.Drawables.Drawable [] {
				new Android.Graphics.Drawables.ColorDrawable (), new Android.Graphics.Drawables.ColorDrawable (), new Android.Graphics.Drawables.ColorDrawable () });

		public virtual float Rating { get; set; }

		public partial class RatingBarChangeEventArgs : EventArgs
		{
			public RatingBarChangeEventArgs (RatingBar ratingBar, float rating, bool fromUser) { RatingBar = ratingBar; Rating = rating; FromUser = fromUser; }
			public RatingBar RatingBar { get; }
			public float Rating { get; }
			public bool FromUser { get; }
		}

		/// <summary>
		/// Never raised here, and Rating is a plain property. Android raises this event when the
		/// rating changes and keeps the rating in step with the progress.
		/// </summary>
		public event EventHandler<RatingBarChangeEventArgs> RatingBarChange;
	}
}

namespace Android.Graphics
{
	public sealed partial class Bitmap
	{
		Bitmap (int width, int height, Config config) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer) { Width = width; Height = height; this.config = config; }

		readonly Config config;

		public int Width { get; }
		public int Height { get; }
		public Config GetConfig () => config ?? Config.Argb8888;
		public bool IsRecycled { get; private set; }
		public void Recycle () => IsRecycled = true;
		/// <summary>
		/// Writes nothing to the stream and returns false. Android encodes the pixels in the given
		/// format and quality.
		/// </summary>
		public bool Compress (CompressFormat format, int quality, System.IO.Stream stream) => false;
		public static Bitmap CreateBitmap (int width, int height, Config config) => new Bitmap (width, height, config);
		public static Bitmap CreateBitmap (Bitmap source) => new Bitmap (source.Width, source.Height, source.GetConfig ());
		public static Bitmap CreateBitmap (Bitmap source, int x, int y, int width, int height) => new Bitmap (width, height, source.GetConfig ());
		public static Bitmap CreateBitmap (Bitmap source, int x, int y, int width, int height, Matrix m, bool filter) => new Bitmap (width, height, source.GetConfig ());
		public static Bitmap CreateScaledBitmap (Bitmap src, int dstWidth, int dstHeight, bool filter) => new Bitmap (dstWidth, dstHeight, src.GetConfig ());

		[Register ("android/graphics/Bitmap$Config", DoNotGenerateAcw = true)]
		public sealed partial class Config : Java.Lang.Enum
		{
			Config () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer) { }
			public static Config Argb8888 { get; } = new Config ();
			public static Config Rgb565 { get; } = new Config ();
		}

		[Register ("android/graphics/Bitmap$CompressFormat", DoNotGenerateAcw = true)]
		public sealed partial class CompressFormat : Java.Lang.Enum
		{
			CompressFormat () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer) { }
			public static CompressFormat Png { get; } = new CompressFormat ();
		}
	}

	/// <summary>No image decoder here: decoding bytes gives no bitmap; a drawable resource (the art here is a blank
	/// placeholder) gives a blank 1x1 bitmap.</summary>
	[Register ("android/graphics/BitmapFactory", DoNotGenerateAcw = true)]
	public partial class BitmapFactory : Java.Lang.Object
	{
		public static Bitmap DecodeResource (Android.Content.Res.Resources res, int id) => Bitmap.CreateBitmap (1, 1, Bitmap.Config.Argb8888);
		public static Bitmap DecodeResource (Android.Content.Res.Resources res, int id, Options opts) => DecodeResource (res, id);
		/// <summary>
		/// The asynchronous decode gives null, unlike DecodeResource here, which gives a 1x1
		/// bitmap, and unlike Android, which decodes the image.
		/// </summary>
		public static System.Threading.Tasks.Task<Bitmap> DecodeResourceAsync (Android.Content.Res.Resources res, int id) => System.Threading.Tasks.Task.FromResult<Bitmap> (null);
		public static System.Threading.Tasks.Task<Bitmap> DecodeResourceAsync (Android.Content.Res.Resources res, int id, Options opts) => System.Threading.Tasks.Task.FromResult<Bitmap> (null);
		public static Bitmap DecodeByteArray (byte [] data, int offset, int length) => null;
		public static Bitmap DecodeByteArray (byte [] data, int offset, int length, Options opts) => null;
		public static System.Threading.Tasks.Task<Bitmap> DecodeByteArrayAsync (byte [] data, int offset, int length) => System.Threading.Tasks.Task.FromResult<Bitmap> (null);
		public static System.Threading.Tasks.Task<Bitmap> DecodeByteArrayAsync (byte [] data, int offset, int length, Options opts) => System.Threading.Tasks.Task.FromResult<Bitmap> (null);

		[Register ("android/graphics/BitmapFactory$Options", DoNotGenerateAcw = true)]
		public partial class Options : Java.Lang.Object
		{
			public Options () { }
			public bool InJustDecodeBounds { get; set; }
			public int InSampleSize { get; set; }
			public bool InPreferQualityOverSpeed { get; set; }
			public Bitmap.Config InPreferredConfig { get; set; }
			/// <summary>
			/// OutWidth and OutHeight are never filled in here, even when InJustDecodeBounds is
			/// set. Android sets them to the decoded image's size.
			/// </summary>
			public int OutWidth { get; set; }
			public int OutHeight { get; set; }
		}
	}

	[Register ("android/graphics/PointF", DoNotGenerateAcw = true)]
	public partial class PointF : Java.Lang.Object
	{
		public PointF () { }
		public PointF (float x, float y) { X = x; Y = y; }
		public float X { get; set; }
		public float Y { get; set; }
	}
}

namespace Android.Graphics.Drawables
{
	[Register ("android/graphics/drawable/GradientDrawable", DoNotGenerateAcw = true)]
	public partial class GradientDrawable : Drawable
	{
		public GradientDrawable () { }
		public virtual void SetColor (Color argb) { }
		public virtual void SetColor (int argb) { }
		public virtual void SetCornerRadius (float radius) { }
		public virtual void SetStroke (int width, Color color) { }
	}

	public enum ShapeType
	{
		Rectangle = 0,
	}

	[Register ("android/graphics/drawable/LayerDrawable", DoNotGenerateAcw = true)]
	public partial class LayerDrawable : Drawable
	{
		readonly Drawable [] layers;
		readonly int [] ids;
		public LayerDrawable (Drawable [] layers) : this (layers, new int [layers.Length]) { }
		internal LayerDrawable (Drawable [] layers, int [] ids) { this.layers = layers; this.ids = ids; }
		public virtual int NumberOfLayers => layers.Length;
		public virtual Drawable GetDrawable (int index) => layers [index];
		/// <summary>The layer given that id (android:id of its item), the last if several; null if none.</summary>
		public virtual Drawable FindDrawableByLayerId (int id) => Array.LastIndexOf (ids, id) is int i && i >= 0 && id != 0 ? layers [i] : null;
		public virtual void SetLayerInset (int index, int l, int t, int r, int b) { }
	}

	[Register ("android/graphics/drawable/TransitionDrawable", DoNotGenerateAcw = true)]
	public partial class TransitionDrawable : LayerDrawable
	{
		public TransitionDrawable (Drawable [] layers) : base (layers) { }
		public virtual void StartTransition (int durationMillis) { }
		public virtual bool CrossFadeEnabled { get; set; }
	}

	[Register ("android/graphics/drawable/StateListDrawable", DoNotGenerateAcw = true)]
	public partial class StateListDrawable : Drawable
	{
		public StateListDrawable () { }
		public virtual void AddState (int [] stateSet, Drawable drawable) { }
		public virtual void SetEnterFadeDuration (int ms) { }
		public virtual void SetExitFadeDuration (int ms) { }
	}
}

namespace Android.Text.Style
{
	[Register ("android/text/style/CharacterStyle", DoNotGenerateAcw = true)]
	public abstract partial class CharacterStyle : Java.Lang.Object
	{
		protected CharacterStyle () { }
	}

	[Register ("android/text/style/MetricAffectingSpan", DoNotGenerateAcw = true)]
	public abstract partial class MetricAffectingSpan : CharacterStyle
	{
		protected MetricAffectingSpan () { }
		public virtual void UpdateDrawState (Android.Text.TextPaint tp) { }
	}

	[Register ("android/text/style/ForegroundColorSpan", DoNotGenerateAcw = true)]
	public partial class ForegroundColorSpan : CharacterStyle
	{
		public ForegroundColorSpan (Color color) { ForegroundColor = color.ToArgb (); }
		public ForegroundColorSpan (int color) { ForegroundColor = color; }
		public int ForegroundColor { get; }
	}

	[Register ("android/text/style/BackgroundColorSpan", DoNotGenerateAcw = true)]
	public partial class BackgroundColorSpan : CharacterStyle
	{
		public BackgroundColorSpan (Color color) { BackgroundColor = color.ToArgb (); }
		public BackgroundColorSpan (int color) { BackgroundColor = color; }
		public int BackgroundColor { get; }
	}

	[Register ("android/text/style/StyleSpan", DoNotGenerateAcw = true)]
	public partial class StyleSpan : MetricAffectingSpan
	{
		public StyleSpan (TypefaceStyle style) { Style = style; }
		public TypefaceStyle Style { get; }
	}

	[Register ("android/text/style/StrikethroughSpan", DoNotGenerateAcw = true)]
	public partial class StrikethroughSpan : CharacterStyle
	{
		public StrikethroughSpan () { }
	}

	[Register ("android/text/style/TypefaceSpan", DoNotGenerateAcw = true)]
	public partial class TypefaceSpan : MetricAffectingSpan
	{
		public TypefaceSpan (string family) { Family = family; }
		public string Family { get; }
	}
}

namespace Android.Text
{
	[Flags]
	public enum FromHtmlOptions
	{
		ModeLegacy = 0,
	}

	/// <summary>HTML text: the tags are dropped (no styling is drawn here) and entities decoded.</summary>
	[Register ("android/text/Html", DoNotGenerateAcw = true)]
	public partial class Html : Java.Lang.Object
	{
		public static ISpanned FromHtml (string source) => FromHtml (source, FromHtmlOptions.ModeLegacy);

		public static ISpanned FromHtml (string source, FromHtmlOptions flags)
		{
			var text = System.Text.RegularExpressions.Regex.Replace (source ?? "", @"<br\s*/?>|</p>", "\n", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			text = System.Text.RegularExpressions.Regex.Replace (text, "<[^>]+>", "");
			return new SpannableString (System.Net.WebUtility.HtmlDecode (text));
		}
	}
}

namespace Android.Text.Method
{
	[Register ("android/text/method/LinkMovementMethod", DoNotGenerateAcw = true)]
	public partial class LinkMovementMethod : Java.Lang.Object, IMovementMethod
	{
		public LinkMovementMethod () { }
		public static IMovementMethod Instance { get; } = new LinkMovementMethod ();
	}

	[Register ("android/text/method/PasswordTransformationMethod", DoNotGenerateAcw = true)]
	public partial class PasswordTransformationMethod : Java.Lang.Object, ITransformationMethod
	{
		public PasswordTransformationMethod () { }
		public static PasswordTransformationMethod Instance { get; } = new PasswordTransformationMethod ();
	}
}

namespace Android.Provider
{
	/// <summary>The system settings: each reads its default (no device settings here).</summary>
	[Register ("android/provider/Settings", DoNotGenerateAcw = true)]
	public sealed partial class Settings : Java.Lang.Object
	{
		public const string ActionSettings = "android.settings.SETTINGS";
		public const string ActionWifiSettings = "android.settings.WIFI_SETTINGS";
		public const string ActionBluetoothSettings = "android.settings.BLUETOOTH_SETTINGS";

		[Register ("android/provider/Settings$Secure", DoNotGenerateAcw = true)]
		public sealed partial class Secure : Java.Lang.Object
		{
			public const string AndroidId = "android_id";
			public static string GetString (ContentResolver resolver, string name) => name == AndroidId ? "0000000000000000" : null;
			public static int GetInt (ContentResolver cr, string name, int def) => def;
		}

		[Register ("android/provider/Settings$Global", DoNotGenerateAcw = true)]
		public sealed partial class Global : Java.Lang.Object
		{
			public const string AdbEnabled = "adb_enabled";
			public const string DevelopmentSettingsEnabled = "development_settings_enabled";
			public static int GetInt (ContentResolver cr, string name, int def) => def;
			/// <summary>
			/// Always throws, unlike Android, which throws only when the setting is absent and
			/// otherwise returns its value.
			/// </summary>
			public static int GetInt (ContentResolver cr, string name) => throw new SettingNotFoundException (name);
			public static string GetString (ContentResolver resolver, string name) => null;
		}

		[Register ("android/provider/Settings$System", DoNotGenerateAcw = true)]
		public sealed partial class System : Java.Lang.Object
		{
			public const string ScreenBrightness = "screen_brightness";
			public static int GetInt (ContentResolver cr, string name, int def) => def;
			/// <summary>
			/// PutInt stores nothing and returns false, and CanWrite is always false. Android
			/// stores the value when the app may write system settings.
			/// </summary>
			public static bool PutInt (ContentResolver cr, string name, int value) => false;
			public static bool CanWrite (Context context) => false;
		}

		[Register ("android/provider/Settings$SettingNotFoundException", DoNotGenerateAcw = true)]
		public partial class SettingNotFoundException : Android.Util.AndroidException
		{
			public SettingNotFoundException (string msg) : base (msg) { }
		}
	}
}

namespace Android.Util
{
	[Register ("android/util/AndroidException", DoNotGenerateAcw = true)]
	public partial class AndroidException : Java.Lang.Exception
	{
		public AndroidException () { }
		public AndroidException (string name) : base (name) { }
	}
}

namespace Android.Content
{
	[Register ("android/content/ActivityNotFoundException", DoNotGenerateAcw = true)]
	public partial class ActivityNotFoundException : Java.Lang.RuntimeException
	{
		public ActivityNotFoundException () { }
		public ActivityNotFoundException (string name) : base (name) { }
	}
}

namespace Android.App
{
	[Flags]
	public enum PendingIntentFlags
	{
		UpdateCurrent = 134217728,
		Mutable = 33554432,
	}

	public sealed partial class PendingIntent
	{
		PendingIntent (Intent intent) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer) { Intent = intent; }

		internal Intent Intent { get; }

		/// <summary>
		/// The request code and flags are ignored, and each call gives a new object. Android
		/// returns an existing matching PendingIntent, and with UpdateCurrent it replaces that
		/// intent's extras.
		/// </summary>
		public static PendingIntent GetActivity (Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent (intent);
		public static PendingIntent GetBroadcast (Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent (intent);
		public static PendingIntent GetService (Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent (intent);
		public void Cancel () { }
	}
}

namespace Java.Lang
{
	public sealed partial class Integer
	{
		public static string ToHexString (int i) => i.ToString ("x");
	}

	[Register ("java/lang/IndexOutOfBoundsException", DoNotGenerateAcw = true)]
	public partial class IndexOutOfBoundsException : RuntimeException
	{
		public IndexOutOfBoundsException () { }
		public IndexOutOfBoundsException (string message) : base (message) { }
	}

	[Register ("java/lang/Error", DoNotGenerateAcw = true)]
	public partial class Error : Throwable
	{
		public Error () { }
		public Error (string message) : base (message) { }
	}

	[Register ("java/lang/LinkageError", DoNotGenerateAcw = true)]
	public partial class LinkageError : Error
	{
		public LinkageError () { }
		public LinkageError (string message) : base (message) { }
	}

	[Register ("java/lang/IncompatibleClassChangeError", DoNotGenerateAcw = true)]
	public partial class IncompatibleClassChangeError : LinkageError
	{
		public IncompatibleClassChangeError () { }
		public IncompatibleClassChangeError (string message) : base (message) { }
	}

	[Register ("java/lang/NoSuchMethodError", DoNotGenerateAcw = true)]
	public partial class NoSuchMethodError : IncompatibleClassChangeError
	{
		public NoSuchMethodError () { }
		public NoSuchMethodError (string message) : base (message) { }
	}

	[Register ("java/lang/ClassNotFoundException", DoNotGenerateAcw = true)]
	public partial class ClassNotFoundException : Exception
	{
		public ClassNotFoundException () { }
		public ClassNotFoundException (string message) : base (message) { }
	}
}

namespace AndroidX.Core.Content
{
	public partial class ContextCompat
	{
		public static Android.Graphics.Drawables.Drawable GetDrawable (Context context, int id) => context.Resources.GetDrawable (id);
		public static Android.Content.Res.ColorStateList GetColorStateList (Context context, int id) => context.Resources.GetColorStateList (id);
	}
}
