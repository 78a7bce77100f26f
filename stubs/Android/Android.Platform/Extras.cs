// Stand-in for further Mono.Android pieces the app's views and services call: gestures, transitions,
// popups, pickers, texture views, alarms, notifications, location, clipboard, Java reflection and
// AsyncTask. Nothing is drawn or recognised here; what has no device behind it is quiet (a transition
// applies its end state at once, an alarm is not delivered, a notification is not shown, no location
// provider is enabled); AsyncTask runs its work off the main thread and posts progress and result to it,
// and the clipboard keeps its clip. Java reflection finds no method (there is no JVM class), and only the fields a
// stand-in class declares under the platform's own name (NumberPicker's divider drawable).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Views
{
	[Register ("android/view/GestureDetector", DoNotGenerateAcw = true)]
	public partial class GestureDetector : Java.Lang.Object
	{
		readonly IOnGestureListener listener;

		public GestureDetector (IOnGestureListener listener) { this.listener = listener; }
		public GestureDetector (Context context, IOnGestureListener listener) : this (listener) { }
		public GestureDetector (Context context, IOnGestureListener listener, Handler handler) : this (listener) { }


		MotionEvent down;
		float lastX, lastY;
		bool scrolling;

		/// <summary>
		/// A down then up within the touch slop is a single tap; a move past the slop scrolls (the distance since the
		/// last move), and its up is a fling when the finger's speed is past the minimum fling velocity (pixels a second).
		/// </summary>
		public virtual bool OnTouchEvent (MotionEvent ev)
		{
			// Only down, scroll, fling and single tap are reported. Android also calls OnShowPress
			// and OnLongPress after timed delays, and handles double taps; this stub never calls
			// those.
			switch (ev.ActionMasked) {
			case MotionEventActions.Down:
				down = MotionEvent.Obtain (ev);
				(lastX, lastY, scrolling) = (ev.GetX (), ev.GetY (), false);
				return listener.OnDown (ev);
			case MotionEventActions.Move:
				if (down == null)
					return false;
				var slop = ViewConfiguration.Get (null).ScaledTouchSlop;
				scrolling |= Math.Abs (ev.GetX () - down.GetX ()) > slop || Math.Abs (ev.GetY () - down.GetY ()) > slop;
				if (!scrolling)
					return false;
				var handled = listener.OnScroll (down, ev, lastX - ev.GetX (), lastY - ev.GetY ());
				(lastX, lastY) = (ev.GetX (), ev.GetY ());
				return handled;
			case MotionEventActions.Up:
				var start = down;
				down = null;
				if (start == null)
					return false;
				if (!scrolling)
					return listener.OnSingleTapUp (ev);
				// Fling speed here is the average over the whole touch: 300 px in 150 ms gives
				// 2000 px/s. Android instead measures recent movement with a VelocityTracker and
				// compares it with the scaled minimum for the context, not the unscaled constant.
				var seconds = Math.Max (1, ev.EventTime - start.EventTime) / 1000f;
				var (vx, vy) = ((ev.GetX () - start.GetX ()) / seconds, (ev.GetY () - start.GetY ()) / seconds);
				return (Math.Abs (vx) > ViewConfiguration.MinimumFlingVelocity || Math.Abs (vy) > ViewConfiguration.MinimumFlingVelocity)
					&& listener.OnFling (start, ev, vx, vy);
			case MotionEventActions.Cancel:
				down = null;
				return false;
			default: return false;
			}
		}

		[Register ("android/view/GestureDetector$OnGestureListener", "", "Android.Views.GestureDetector/IOnGestureListenerInvoker")]
		public partial interface IOnGestureListener : IJavaObject
		{
			bool OnDown (MotionEvent e);
			bool OnFling (MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
			void OnLongPress (MotionEvent e);
			bool OnScroll (MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);
			void OnShowPress (MotionEvent e);
			bool OnSingleTapUp (MotionEvent e);
		}

		[Register ("android/view/GestureDetector$SimpleOnGestureListener", DoNotGenerateAcw = true)]
		public partial class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener
		{
			public SimpleOnGestureListener () { }
			protected SimpleOnGestureListener (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
			public virtual bool OnDown (MotionEvent e) => false;
			public virtual bool OnFling (MotionEvent e1, MotionEvent e2, float velocityX, float velocityY) => false;
			public virtual void OnLongPress (MotionEvent e) { }
			public virtual bool OnScroll (MotionEvent e1, MotionEvent e2, float distanceX, float distanceY) => false;
			public virtual void OnShowPress (MotionEvent e) { }
			public virtual bool OnSingleTapUp (MotionEvent e) => false;
			public virtual bool OnSingleTapConfirmed (MotionEvent e) => false;
			public virtual bool OnDoubleTap (MotionEvent e) => false;
			public virtual bool OnDoubleTapEvent (MotionEvent e) => false;
		}
	}

	[Register ("android/view/TextureView", DoNotGenerateAcw = true)]
	public partial class TextureView : View
	{
		public TextureView (Context context) : base (context) { }
		public TextureView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected TextureView (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		/// <summary>No surface is made here (nothing is drawn), so the listener never hears of one.</summary>
		public virtual ISurfaceTextureListener SurfaceTextureListener { get; set; }
		public virtual SurfaceTexture SurfaceTexture => null;
		public virtual bool IsAvailable => false;

		[Register ("android/view/TextureView$SurfaceTextureListener", "", "Android.Views.TextureView/ISurfaceTextureListenerInvoker")]
		public partial interface ISurfaceTextureListener : IJavaObject
		{
			void OnSurfaceTextureAvailable (SurfaceTexture surface, int width, int height);
			bool OnSurfaceTextureDestroyed (SurfaceTexture surface);
			void OnSurfaceTextureSizeChanged (SurfaceTexture surface, int width, int height);
			void OnSurfaceTextureUpdated (SurfaceTexture surface);
		}
	}

	[Register ("android/view/Surface", DoNotGenerateAcw = true)]
	public partial class Surface : Java.Lang.Object
	{
		public Surface (SurfaceTexture surfaceTexture) { }
		/// <summary>
		/// Never valid, unlike Android, where a surface made from a live SurfaceTexture is valid
		/// until released.
		/// </summary>
		public virtual bool IsValid => false;
		public virtual void Release () { }
	}
}

namespace Android.Graphics
{
	[Register ("android/graphics/SurfaceTexture", DoNotGenerateAcw = true)]
	public partial class SurfaceTexture : Java.Lang.Object
	{
		public SurfaceTexture (int texName) { }
		public virtual void Release () { }
	}

	[Register ("android/graphics/ColorMatrix", DoNotGenerateAcw = true)]
	public partial class ColorMatrix : Java.Lang.Object
	{
		float [] array = { 1, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 1, 0 };

		public ColorMatrix () { }
		public ColorMatrix (float [] src) { Set (src); }
		public ColorMatrix (ColorMatrix src) { Set (src); }

		public float [] GetArray () => array;
		public void Set (float [] src) => array = (float []) src.Clone ();
		public void Set (ColorMatrix src) => Set (src.array);
		public void Reset () => array = new ColorMatrix ().array;

		public void SetSaturation (float sat)
		{
			Reset ();
			float invSat = 1 - sat, r = 0.213f * invSat, g = 0.715f * invSat, b = 0.072f * invSat;
			array [0] = r + sat; array [1] = g; array [2] = b;
			array [5] = r; array [6] = g + sat; array [7] = b;
			array [10] = r; array [11] = g; array [12] = b + sat;
		}

		public void SetScale (float rScale, float gScale, float bScale, float aScale)
		{
			array = new float [20];
			array [0] = rScale; array [6] = gScale; array [12] = bScale; array [18] = aScale;
		}
	}

	[Register ("android/graphics/ColorMatrixColorFilter", DoNotGenerateAcw = true)]
	public partial class ColorMatrixColorFilter : ColorFilter
	{
		public ColorMatrixColorFilter (ColorMatrix matrix) { ColorMatrix = new ColorMatrix (matrix); }
		public ColorMatrixColorFilter (float [] array) { ColorMatrix = new ColorMatrix (array); }
		public ColorMatrix ColorMatrix { get; set; }
	}
}

namespace Android.Graphics.Drawables
{
	[Register ("android/graphics/drawable/AnimatedVectorDrawable", DoNotGenerateAcw = true)]
	public partial class AnimatedVectorDrawable : Drawable, IAnimatable
	{
		public AnimatedVectorDrawable () { }
		public virtual bool IsRunning => false;
		/// <summary>
		/// Does nothing and IsRunning stays false. Android runs the drawable's animators.
		/// </summary>
		public virtual void Start () { }
		public virtual void Stop () { }
		public virtual void Reset () { }
	}

	[Register ("android/graphics/drawable/Animatable", "", "Android.Graphics.Drawables.IAnimatableInvoker")]
	public partial interface IAnimatable : IJavaObject
	{
		bool IsRunning { get; }
		void Start ();
		void Stop ();
	}

	[Register ("android/graphics/drawable/ShapeDrawable", DoNotGenerateAcw = true)]
	public partial class ShapeDrawable : Drawable
	{
		public ShapeDrawable () { }
		public ShapeDrawable (Shapes.Shape s) { Shape = s; }
		public virtual Shapes.Shape Shape { get; set; }
		public virtual Paint Paint { get; } = new Paint ();
	}
}

namespace Android.Graphics.Drawables.Shapes
{
	[Register ("android/graphics/drawable/shapes/Shape", DoNotGenerateAcw = true)]
	public abstract partial class Shape : Java.Lang.Object
	{
		protected Shape () { }
		public abstract void Draw (Canvas canvas, Paint paint);
	}

	[Register ("android/graphics/drawable/shapes/RectShape", DoNotGenerateAcw = true)]
	public partial class RectShape : Shape
	{
		public RectShape () { }
		/// <summary>
		/// Draws nothing, where Android draws the rectangle with the paint. OvalShape and
		/// RoundRectShape inherit this, so they draw nothing either.
		/// </summary>
		public override void Draw (Canvas canvas, Paint paint) { }
	}

	[Register ("android/graphics/drawable/shapes/OvalShape", DoNotGenerateAcw = true)]
	public partial class OvalShape : RectShape
	{
		public OvalShape () { }
	}

	[Register ("android/graphics/drawable/shapes/RoundRectShape", DoNotGenerateAcw = true)]
	public partial class RoundRectShape : RectShape
	{
		/// <summary>
		/// The radii and inset are ignored. Android keeps them for drawing and outlines.
		/// </summary>
		public RoundRectShape (float [] outerRadii, RectF inset, float [] innerRadii) { }
	}
}

namespace Android.Views.Animations
{
	[Register ("android/view/animation/Transformation", DoNotGenerateAcw = true)]
	public partial class Transformation : Java.Lang.Object
	{
		public Transformation () { }
		public virtual float Alpha { get; set; } = 1;
		public virtual Matrix Matrix { get; } = new Matrix ();
	}

	public abstract partial class Animation
	{
		protected virtual void ApplyTransformation (float interpolatedTime, Transformation t) { }
		public virtual void Initialize (int width, int height, int parentWidth, int parentHeight) { }
	}
}

namespace Android.Transitions
{
	[Register ("android/transition/Transition", DoNotGenerateAcw = true)]
	public abstract partial class Transition : Java.Lang.Object
	{
		protected Transition () { }
		public virtual long Duration { get; set; } = -1;
		public virtual Transition SetDuration (long duration) { Duration = duration; return this; }
		/// <summary>
		/// The interpolator and any targets are dropped, so every transition here applies to no
		/// particular view. Android records them and limits the transition to the targets.
		/// </summary>
		public virtual Transition SetInterpolator (Android.Animation.ITimeInterpolator interpolator) => this;
		public virtual Transition AddTarget (View target) => this;
		public virtual Transition AddTarget (int targetId) => this;
	}

	[Register ("android/transition/TransitionSet", DoNotGenerateAcw = true)]
	public partial class TransitionSet : Transition
	{
		public TransitionSet () { }
	}

	[Register ("android/transition/AutoTransition", DoNotGenerateAcw = true)]
	public partial class AutoTransition : TransitionSet { public AutoTransition () { } }

	[Register ("android/transition/Slide", DoNotGenerateAcw = true)]
	public partial class Slide : Transition
	{
		public Slide () { }
		public Slide (GravityFlags slideEdge) { SlideEdge = slideEdge; }
		public virtual GravityFlags SlideEdge { get; set; }
	}

	[Register ("android/transition/Fade", DoNotGenerateAcw = true)]
	public partial class Fade : Transition { public Fade () { } }

	[Register ("android/transition/ChangeBounds", DoNotGenerateAcw = true)]
	public partial class ChangeBounds : Transition { public ChangeBounds () { } }

	/// <summary>Changes within the scene take effect at once (nothing is animated here).</summary>
	[Register ("android/transition/TransitionManager", DoNotGenerateAcw = true)]
	public partial class TransitionManager : Java.Lang.Object
	{
		public TransitionManager () { }
		public static void BeginDelayedTransition (ViewGroup sceneRoot) { }
		public static void BeginDelayedTransition (ViewGroup sceneRoot, Transition transition) { }
		public static void EndTransitions (ViewGroup sceneRoot) { }
	}
}

namespace Android.Widget
{
	[Register ("android/widget/PopupMenu", DoNotGenerateAcw = true)]
	public partial class PopupMenu : Java.Lang.Object
	{
		public PopupMenu (Context context, View anchor) { MenuInflater = new MenuInflater (context); }

		public virtual IMenu Menu { get; } = new Android.Views.SimpleMenu ();
		public virtual MenuInflater MenuInflater { get; }

		/// <summary>The popup menu shown (nothing is drawn): the host lists its items and picks one.</summary>
		public static PopupMenu Shown { get; private set; }
		public virtual void Show () => Shown = this;

		public virtual void Dismiss ()
		{
			if (Shown != this)
				return;
			Shown = null;
			DismissEvent?.Invoke (this, EventArgs.Empty);
		}

		/// <summary>A pick of one of its items: the menu closes, its listener takes the item.</summary>
		public void PerformItemClick (IMenuItem item)
		{
			Dismiss ();
			MenuItemClick?.Invoke (this, new MenuItemClickEventArgs (true, item));
		}

		public partial class MenuItemClickEventArgs : EventArgs
		{
			public MenuItemClickEventArgs (bool handled, IMenuItem item) { Handled = handled; Item = item; }
			public bool Handled { get; set; }
			public IMenuItem Item { get; }
		}

		public event EventHandler<MenuItemClickEventArgs> MenuItemClick;
		public event EventHandler DismissEvent;
	}

	[Register ("android/widget/PopupWindow", DoNotGenerateAcw = true)]
	public partial class PopupWindow : Java.Lang.Object
	{
		public PopupWindow () { }
		public PopupWindow (Context context) { }
		public PopupWindow (View contentView, int width, int height) { ContentView = contentView; Width = width; Height = height; }
		public PopupWindow (View contentView, int width, int height, bool focusable) : this (contentView, width, height) { Focusable = focusable; }

		public virtual View ContentView { get; set; }
		public virtual int Width { get; set; }
		public virtual int Height { get; set; }
		public virtual bool Focusable { get; set; }
		public virtual bool OutsideTouchable { get; set; }
		public virtual float Elevation { get; set; }
		public virtual bool IsShowing { get; private set; }
		/// <summary>
		/// Ignored, as are OutsideTouchable and Elevation. Android uses them for the window's
		/// background, its outside touches and its shadow.
		/// </summary>
		public virtual void SetBackgroundDrawable (Android.Graphics.Drawables.Drawable background) { }

		/// <summary>Shows the content as a window of its own (attached, so it is part of the screen).</summary>
		public virtual void ShowAsDropDown (View anchor) => Show ();
		/// <summary>
		/// The anchor, offsets and gravity are ignored: the content is added as a window with no
		/// position. Android places it below the anchor, moved by the offsets.
		/// </summary>
		public virtual void ShowAsDropDown (View anchor, int xoff, int yoff) => Show ();
		public virtual void ShowAsDropDown (View anchor, int xoff, int yoff, GravityFlags gravity) => Show ();
		public virtual void Update () { }
		/// <summary>
		/// Does nothing. Android moves and resizes a showing popup.
		/// </summary>
		public virtual void Update (int x, int y, int width, int height) { }

		void Show ()
		{
			if (IsShowing || ContentView == null)
				return;
			IsShowing = true;
			WindowManagerImpl.Instance.AddView (ContentView, new ViewGroup.LayoutParams (Width, Height));
			lock (HostEnvironment.shownPopups)
				HostEnvironment.shownPopups.Add (ContentView);
		}

		public virtual void Dismiss ()
		{
			if (!IsShowing)
				return;
			IsShowing = false;
			lock (HostEnvironment.shownPopups)
				HostEnvironment.shownPopups.Remove (ContentView);
			WindowManagerImpl.Instance.RemoveView (ContentView);
			DismissEvent?.Invoke (this, EventArgs.Empty);
		}

		public event EventHandler DismissEvent;
	}

	[Register ("android/widget/DatePicker", DoNotGenerateAcw = true)]
	public partial class DatePicker : FrameLayout
	{
		IOnDateChangedListener listener;

		public DatePicker (Context context) : base (context) { }
		public DatePicker (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected DatePicker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public virtual int Year { get; private set; } = DateTime.Today.Year;
		public virtual int Month { get; private set; } = DateTime.Today.Month - 1;
		public virtual int DayOfMonth { get; private set; } = DateTime.Today.Day;
		/// <summary>
		/// Stored only: dates outside MinDate and MaxDate are not clamped, as Android clamps them.
		/// </summary>
		public virtual long MaxDate { get; set; }
		public virtual long MinDate { get; set; }
		public virtual DateTime DateTime => new DateTime (Year, Month + 1, DayOfMonth);

		public virtual void Init (int year, int monthOfYear, int dayOfMonth, IOnDateChangedListener onDateChangedListener)
		{
			Year = year;
			Month = monthOfYear;
			DayOfMonth = dayOfMonth;
			listener = onDateChangedListener;
		}

		/// <summary>Sets the date (month 0-11) and tells the listener, as the user's pick does.</summary>
		public virtual void UpdateDate (int year, int month, int dayOfMonth)
		{
			Year = year;
			Month = month;
			DayOfMonth = dayOfMonth;
			// The listener is told even when the date is unchanged. Android returns early for the
			// same date.
			listener?.OnDateChanged (this, year, month, dayOfMonth);
		}

		[Register ("android/widget/DatePicker$OnDateChangedListener", "", "Android.Widget.DatePicker/IOnDateChangedListenerInvoker")]
		public partial interface IOnDateChangedListener : IJavaObject
		{
			void OnDateChanged (DatePicker view, int year, int monthOfYear, int dayOfMonth);
		}
	}

	[Register ("android/widget/ViewAnimator", DoNotGenerateAcw = true)]
	public partial class ViewAnimator : FrameLayout
	{
		public ViewAnimator (Context context) : base (context) { }
		public ViewAnimator (Context context, IAttributeSet attrs) : base (context, attrs) { }
		/// <summary>
		/// Setting the index neither hides the other children nor wraps it, and InAnimation and
		/// OutAnimation are never played. Android shows only that child and wraps out-of-range
		/// values to the first or last child.
		/// </summary>
		public virtual int DisplayedChild { get; set; }
		public virtual View CurrentView => GetChildAt (DisplayedChild);
		public virtual Android.Views.Animations.Animation InAnimation { get; set; }
		public virtual Android.Views.Animations.Animation OutAnimation { get; set; }
		public virtual void ShowNext () => DisplayedChild = ChildCount == 0 ? 0 : (DisplayedChild + 1) % ChildCount;
	}

	[Register ("android/widget/ViewSwitcher", DoNotGenerateAcw = true)]
	public partial class ViewSwitcher : ViewAnimator
	{
		public ViewSwitcher (Context context) : base (context) { }
		public ViewSwitcher (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public virtual View NextView => GetChildAt (ChildCount < 2 ? 0 : 1 - DisplayedChild);

		/// <summary>The factory makes the two views the switcher moves between.</summary>
		public virtual void SetFactory (IViewFactory factory)
		{
			AddView (factory.MakeView ());
			AddView (factory.MakeView ());
		}

		[Register ("android/widget/ViewSwitcher$ViewFactory", "", "Android.Widget.ViewSwitcher/IViewFactoryInvoker")]
		public partial interface IViewFactory : IJavaObject
		{
			View MakeView ();
		}
	}

	[Register ("android/widget/TextSwitcher", DoNotGenerateAcw = true)]
	public partial class TextSwitcher : ViewSwitcher
	{
		public TextSwitcher (Context context) : base (context) { }
		public TextSwitcher (Context context, IAttributeSet attrs) : base (context, attrs) { }

		public virtual void SetText (Java.Lang.ICharSequence text)
		{
			if (NextView is TextView next)
				next.TextFormatted = text;
			ShowNext ();
		}

		public virtual void SetCurrentText (Java.Lang.ICharSequence text)
		{
			if (CurrentView is TextView current)
				current.TextFormatted = text;
		}
	}
}

namespace Android.Views
{
	/// <summary>A menu holding its items (no menu is shown here).</summary>
	sealed class SimpleMenu : Java.Lang.Object, IMenu
	{
		readonly List<IMenuItem> items = new List<IMenuItem> ();
		public int Size () => items.Count;
		public IMenuItem GetItem (int index) => items [index];
		public IMenuItem FindItem (int id) => items.Find (i => i.ItemId == id);
		public void Clear () => items.Clear ();

		public IMenuItem Add (int groupId, int itemId, int order, string title)
		{
			// The group and order are ignored, so items stay in the order added. Android sorts
			// them by order.
			var item = new SimpleMenuItem (itemId, title);
			items.Add (item);
			return item;
		}
	}
}

namespace Android.App
{
	[Register ("android/app/DatePickerDialog", DoNotGenerateAcw = true)]
	public partial class DatePickerDialog : AlertDialog
	{
		public DatePickerDialog (Context context, IOnDateSetListener listener, int year, int month, int dayOfMonth) : base (context)
		{
			DatePicker = new Android.Widget.DatePicker (context);
			DatePicker.Init (year, month, dayOfMonth, null);
			SetView (DatePicker);
			SetButton ((int) DialogButtonType.Positive, "OK", (s, e) => listener?.OnDateSet (DatePicker, DatePicker.Year, DatePicker.Month, DatePicker.DayOfMonth));
		}

		public Android.Widget.DatePicker DatePicker { get; }

		[Register ("android/app/DatePickerDialog$OnDateSetListener", "", "Android.App.DatePickerDialog/IOnDateSetListenerInvoker")]
		public partial interface IOnDateSetListener : IJavaObject
		{
			void OnDateSet (Android.Widget.DatePicker view, int year, int month, int dayOfMonth);
		}
	}

	public enum AlarmType
	{
		ElapsedRealtimeWakeup = 2,
	}

	/// <summary>Alarms are not delivered here; the time zone set is the device's (HostEnvironment.SetTimeZone), told to the
	/// app's receivers as Android's time-zone-changed broadcast.</summary>
	[Register ("android/app/AlarmManager", DoNotGenerateAcw = true)]
	public partial class AlarmManager : Java.Lang.Object
	{
		internal AlarmManager () { }
		public virtual void Set (AlarmType type, long triggerAtMillis, PendingIntent operation) { }
		public virtual void Cancel (PendingIntent operation) { }
		public virtual void SetTimeZone (string timeZone)
		{
			if (string.IsNullOrEmpty (timeZone))
				return;
			HostEnvironment.SetTimeZone (timeZone);
			Application.Context?.SendBroadcast (new Intent (Intent.ActionTimezoneChanged).PutExtra ("time-zone", timeZone));
		}
	}

	public enum NotificationImportance
	{
		Default = 3,
	}

	[Register ("android/app/NotificationChannel", DoNotGenerateAcw = true)]
	public sealed partial class NotificationChannel : Java.Lang.Object
	{
		public NotificationChannel (string id, string name, NotificationImportance importance) { Id = id; Name = name; Importance = importance; }
		public string Id { get; }
		public string Name { get; }
		public NotificationImportance Importance { get; set; }
		public string Description { get; set; }
	}

	/// <summary>Notifications are kept by id; none is shown here.</summary>
	[Register ("android/app/NotificationManager", DoNotGenerateAcw = true)]
	public partial class NotificationManager : Java.Lang.Object
	{
		readonly Dictionary<int, Notification> shown = new Dictionary<int, Notification> ();
		readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel> ();

		internal NotificationManager () { }

		public virtual void CreateNotificationChannel (NotificationChannel channel) => channels [channel.Id] = channel;
		public virtual void Notify (int id, Notification notification) => shown [id] = notification;
		/// <summary>
		/// The tag is ignored, so a tagged and an untagged notification with the same id replace
		/// each other. Android keeps them apart by tag and id.
		/// </summary>
		public virtual void Notify (string tag, int id, Notification notification) => shown [id] = notification;
		public virtual void Cancel (int id) => shown.Remove (id);
	}

}

namespace Android.OS
{
	/// <summary>Work in the background, progress and result on the main loop (Android.OS, as Android has it).</summary>
	[Register ("android/os/AsyncTask", DoNotGenerateAcw = true)]
	public abstract partial class AsyncTask<TParams, TProgress, TResult> : Java.Lang.Object
	{
		protected AsyncTask () { }

		public bool IsCancelled { get; private set; }

		protected abstract TResult RunInBackground (params TParams [] @params);
		protected virtual void OnPreExecute () { }
		protected virtual void OnPostExecute (TResult result) { }
		protected virtual void OnProgressUpdate (params TProgress [] values) { }
		protected virtual void OnCancelled () { }

		protected void PublishProgress (params TProgress [] values)
			=> new Handler (Looper.MainLooper).Post (() => { if (!IsCancelled) OnProgressUpdate (values); });

		public AsyncTask<TParams, TProgress, TResult> Execute (params TParams [] @params)
		{
			OnPreExecute ();
			var handler = new Handler (Looper.MainLooper);
			// Each Execute runs its work on its own pool task, so several tasks can run at once
			// and one task can be executed twice. Android runs tasks one at a time by default and
			// throws on a second Execute. An exception from RunInBackground stays in the Task, so
			// neither OnPostExecute nor OnCancelled is called.
			Task.Run (() => {
				var result = RunInBackground (@params);
				handler.Post (() => {
					if (IsCancelled)
						OnCancelled ();
					else
						OnPostExecute (result);
				});
			});
			return this;
		}

		public bool Cancel (bool mayInterruptIfRunning)
		{
			// Always returns true and never interrupts the work. Android returns false for a task
			// already finished or cancelled.
			IsCancelled = true;
			return true;
		}
	}
}

namespace Android.Locations
{
	/// <summary>No location provider runs here: none is enabled.</summary>
	[Register ("android/location/LocationManager", DoNotGenerateAcw = true)]
	public partial class LocationManager : Java.Lang.Object
	{
		public const string GpsProvider = "gps";
		public const string NetworkProvider = "network";

		internal LocationManager () { }

		public virtual bool IsProviderEnabled (string provider) => false;
	}

	[Register ("android/location/Location", DoNotGenerateAcw = true)]
	public partial class Location : Java.Lang.Object
	{
		public Location (string provider) { Provider = provider; }
		public string Provider { get; }
		public double Latitude { get; set; }
		public double Longitude { get; set; }
		public double Altitude { get; set; }
		public long Time { get; set; }
	}
}

namespace Android.Content
{
	[Register ("android/content/ClipData", DoNotGenerateAcw = true)]
	public partial class ClipData : Java.Lang.Object
	{
		ClipData (string label, string text) { Label = label; Text = text; }
		internal string Label { get; }
		internal string Text { get; }
		public int ItemCount => 1;
		public static ClipData NewPlainText (string label, string text) => new ClipData (label, text);
		public static ClipData NewPlainText (Java.Lang.ICharSequence label, Java.Lang.ICharSequence text) => new ClipData (label?.ToString (), text?.ToString ());
	}

	/// <summary>The clipboard keeps the last clip.</summary>
	[Register ("android/content/ClipboardManager", DoNotGenerateAcw = true)]
	public partial class ClipboardManager : Java.Lang.Object
	{
		internal ClipboardManager () { }
		ClipData primaryClip;
		/// <summary>The clip set is kept, and the host's ClipboardHandler gets its text.</summary>
		public virtual ClipData PrimaryClip {
			get => primaryClip;
			set { primaryClip = value; HostEnvironment.ClipboardHandler?.Invoke (value?.Text); }
		}
	}

	public partial class ContextWrapper
	{
		static readonly Android.App.AlarmManager alarmManager = new Android.App.AlarmManager ();
		static readonly Android.App.NotificationManager notificationManager = new Android.App.NotificationManager ();
		static readonly Android.Locations.LocationManager locationManager = new Android.Locations.LocationManager ();
		static readonly ClipboardManager clipboardManager = new ClipboardManager ();
		static readonly Android.App.ActivityManager activityManager = new Android.App.ActivityManager ();

		static ContextWrapper ()
		{
			services [ActivityService] = () => activityManager;
			services [AlarmService] = () => alarmManager;
			services [NotificationService] = () => notificationManager;
			services [LocationService] = () => locationManager;
			services [ClipboardService] = () => clipboardManager;
		}
	}
}

namespace Android.Gestures
{
	[Register ("android/gesture/Prediction", DoNotGenerateAcw = true)]
	public partial class Prediction : Java.Lang.Object
	{
		internal Prediction () { }
		public string Name { get; set; }
		public double Score { get; set; }
	}

	[Register ("android/gesture/Gesture", DoNotGenerateAcw = true)]
	public partial class Gesture : Java.Lang.Object
	{
		public Gesture () { }
	}

	[Register ("android/gesture/GestureLibrary", DoNotGenerateAcw = true)]
	public abstract partial class GestureLibrary : Java.Lang.Object
	{
		protected GestureLibrary () { }
		public abstract bool Load ();
		public virtual IList<Prediction> Recognize (Gesture gesture) => new List<Prediction> ();
	}

	/// <summary>A gesture library from a raw resource: no gesture store is read here, so nothing is recognised.</summary>
	[Register ("android/gesture/GestureLibraries", DoNotGenerateAcw = true)]
	public sealed partial class GestureLibraries : Java.Lang.Object
	{
		GestureLibraries () { }
		public static GestureLibrary FromRawResource (Context context, int resourceId) => new RawLibrary ();

		sealed class RawLibrary : GestureLibrary
		{
			/// <summary>
			/// Reports success although no store was read.
			/// </summary>
			public override bool Load () => true;
		}
	}

	[Register ("android/gesture/GestureOverlayView", DoNotGenerateAcw = true)]
	public partial class GestureOverlayView : Android.Widget.FrameLayout
	{
		readonly List<IOnGesturePerformedListener> listeners = new List<IOnGesturePerformedListener> ();

		public GestureOverlayView (Context context) : base (context) { }
		public GestureOverlayView (Context context, IAttributeSet attrs) : base (context, attrs) { }

		/// <summary>
		/// Listeners are kept but never called, since no stroke is drawn or recognised. Android
		/// calls them when a gesture is finished.
		/// </summary>
		public virtual void AddOnGesturePerformedListener (IOnGesturePerformedListener listener) => listeners.Add (listener);

		[Register ("android/gesture/GestureOverlayView$OnGesturePerformedListener", "", "Android.Gestures.GestureOverlayView/IOnGesturePerformedListenerInvoker")]
		public partial interface IOnGesturePerformedListener : IJavaObject
		{
			void OnGesturePerformed (GestureOverlayView overlay, Gesture gesture);
		}

		public partial class GesturePerformedEventArgs : EventArgs
		{
			public GesturePerformedEventArgs (GestureOverlayView overlay, Gesture gesture) { Overlay = overlay; Gesture = gesture; }
			public GestureOverlayView Overlay { get; }
			public Gesture Gesture { get; }
		}
	}
}

namespace Android.Runtime
{
	public class RaiseThrowableEventArgs : EventArgs
	{
		public RaiseThrowableEventArgs (Exception e) { Exception = e; }
		public bool Handled { get; set; }
		public Exception Exception { get; }
	}

	/// <summary>Android's unhandled-exception hook: raised by the host for an exception the app did not catch.</summary>
	public static class AndroidEnvironment
	{
		public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

		/// <summary>Tells the handlers; true if one handled it.</summary>
		public static bool RaiseUnhandledException (Exception e)
		{
			var args = new RaiseThrowableEventArgs (e);
			UnhandledExceptionRaiser?.Invoke (null, args);
			return args.Handled;
		}
	}
}

namespace Android.Icu.Text
{
	[Register ("android/icu/text/DecimalFormat", DoNotGenerateAcw = true)]
	public partial class DecimalFormat : Java.Lang.Object
	{
		readonly string pattern;
		public DecimalFormat (string pattern) { this.pattern = pattern; }
		/// <summary>
		/// The pattern is read as a .NET custom numeric format with invariant separators, not as an
		/// ICU pattern with the default locale's symbols. "#,##0.00" still gives 1,234.50 for
		/// 1234.5, but ICU-only syntax is not understood.
		/// </summary>
		public string Format (double number) => number.ToString (pattern, System.Globalization.CultureInfo.InvariantCulture);
		public string Format (long number) => number.ToString (pattern, System.Globalization.CultureInfo.InvariantCulture);
	}
}

namespace Java.Lang
{
	public partial class Object
	{
		/// <summary>The Java class of the object: its .NET type here.</summary>
		public Class Class => Class.FromType (GetType ());
	}

	public sealed partial class Class
	{
		Type type;

		public static Class FromType (Type type) => new Class (IntPtr.Zero, JniHandleOwnership.DoNotTransfer) { type = type };

		/// <summary>
		/// The .NET full name, such as Android.Views.View, where Android gives the Java name,
		/// android.view.View.
		/// </summary>
		public string Name => type?.FullName;

		/// <summary>No JVM class backs the type: it declares no Java method, and only the fields its stand-in declares.</summary>
		public Reflect.Field GetDeclaredField (string name)
		{
			// Only instance fields of the type itself are searched. Java's getDeclaredField also
			// finds static fields.
			var field = type?.GetField (name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
				| System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
			return field != null ? new Reflect.Field (field) : throw new NoSuchFieldException (name);
		}
		public Reflect.Method GetDeclaredMethod (string name, params Class [] parameterTypes) => throw new NoSuchMethodException (name);
		public Reflect.Method GetMethod (string name, params Class [] parameterTypes) => throw new NoSuchMethodException (name);

		public override string ToString () => "class " + Name;
	}

	[Register ("java/lang/InterruptedException", DoNotGenerateAcw = true)]
	public partial class InterruptedException : Exception
	{
		public InterruptedException () { }
		public InterruptedException (string message) : base (message) { }
	}

	[Register ("java/lang/NoSuchFieldException", DoNotGenerateAcw = true)]
	public partial class NoSuchFieldException : ReflectiveOperationException
	{
		public NoSuchFieldException () { }
		public NoSuchFieldException (string message) : base (message) { }
	}

	[Register ("java/lang/NoSuchMethodException", DoNotGenerateAcw = true)]
	public partial class NoSuchMethodException : ReflectiveOperationException
	{
		public NoSuchMethodException () { }
		public NoSuchMethodException (string message) : base (message) { }
	}

	[Register ("java/lang/ReflectiveOperationException", DoNotGenerateAcw = true)]
	public partial class ReflectiveOperationException : Exception
	{
		public ReflectiveOperationException () { }
		public ReflectiveOperationException (string message) : base (message) { }
	}

	[Register ("java/lang/Void", DoNotGenerateAcw = true)]
	public sealed partial class Void : Object
	{
		Void () { }
	}
}

namespace Java.Lang.Reflect
{
	[Register ("java/lang/reflect/AccessibleObject", DoNotGenerateAcw = true)]
	public partial class AccessibleObject : Java.Lang.Object
	{
		protected AccessibleObject () { }
		public virtual bool Accessible { get; set; }
	}

	[Register ("java/lang/reflect/Field", DoNotGenerateAcw = true)]
	public sealed partial class Field : AccessibleObject
	{
		readonly System.Reflection.FieldInfo field;
		internal Field (System.Reflection.FieldInfo field) { this.field = field; }
		/// <summary>
		/// A field holding anything but a Java.Lang.Object, such as an int, reads as null. Java
		/// boxes primitive values.
		/// </summary>
		public Java.Lang.Object Get (Java.Lang.Object obj) => field.GetValue (obj) as Java.Lang.Object;
		public void Set (Java.Lang.Object obj, Java.Lang.Object value) => field.SetValue (obj, value);
	}

	[Register ("java/lang/reflect/Method", DoNotGenerateAcw = true)]
	public sealed partial class Method : AccessibleObject
	{
		Method () { }
		public Java.Lang.Object Invoke (Java.Lang.Object receiver, params Java.Lang.Object [] args) => null;
	}
}

namespace Java.Util
{
	[Register ("java/util/AbstractMap", DoNotGenerateAcw = true)]
	public abstract partial class AbstractMap : Java.Lang.Object
	{
		protected AbstractMap () { }
		public abstract int Size ();
		public abstract ICollection<Java.Lang.Object> KeySet ();
		public abstract ICollection<Java.Lang.Object> Values ();
	}
}

namespace Java.Net
{
	[Register ("java/net/URL", DoNotGenerateAcw = true)]
	public sealed partial class URL : Java.Lang.Object
	{
		readonly System.Uri uri;
		/// <summary>
		/// A malformed spec throws .NET's UriFormatException, not Java's MalformedURLException.
		/// </summary>
		public URL (string spec) { uri = new System.Uri (spec); }
		public string Protocol => uri.Scheme;
		public string Host => uri.Host;
		public int Port => uri.IsDefaultPort ? -1 : uri.Port;
		public string Path => uri.AbsolutePath;
		public string Query => uri.Query.Length > 0 ? uri.Query.Substring (1) : null;
		public override string ToString () => uri.ToString ();
	}
}

namespace Java.Net
{
	[Register ("java/net/URLEncoder", DoNotGenerateAcw = true)]
	public partial class URLEncoder : Java.Lang.Object
	{
		URLEncoder () { }

		/// <summary>application/x-www-form-urlencoded: spaces as '+'.</summary>
		public static string Encode (string s, string enc) => System.Net.WebUtility.UrlEncode (s);
	}
}

namespace Java.IO
{
	[Register ("java/io/FileDescriptor", DoNotGenerateAcw = true)]
	public sealed partial class FileDescriptor : Java.Lang.Object
	{
		public FileDescriptor () { }
	}

	[Register ("java/io/FileInputStream", DoNotGenerateAcw = true)]
	public partial class FileInputStream : Java.Lang.Object, ICloseable
	{
		readonly System.IO.FileStream stream;

		public FileInputStream (string name)
		{
			if (!System.IO.File.Exists (name))
				throw new FileNotFoundException (name);
			stream = System.IO.File.OpenRead (name);
		}

		public FileInputStream (File file) : this (file.Path) { }

		public System.IO.Stream Stream => stream;
		/// <summary>
		/// A new descriptor each time, not tied to the open file.
		/// </summary>
		public FileDescriptor FD => new FileDescriptor ();
		/// <summary>
		/// An empty buffer reads as -1 (end of stream). Java returns 0 for a zero-length array.
		/// </summary>
		public int Read (byte [] b) { var n = stream.Read (b, 0, b.Length); return n == 0 ? -1 : n; }
		public void Close () => stream.Dispose ();
	}
}

namespace Android.Accounts
{
	[Register ("android/accounts/Account", DoNotGenerateAcw = true)]
	public partial class Account : Java.Lang.Object, Android.OS.IParcelable
	{
		public Account (string name, string type) { Name = name; Type = type; }
		public string Name { get; }
		public string Type { get; }
	}
}

namespace Java.Util
{
	/// <summary>Time zones: this machine's (IANA ids, with tzdata's links such as US/Eastern, as Android's list has them).</summary>
	[Register ("java/util/TimeZone", DoNotGenerateAcw = true)]
	public partial class TimeZone : Java.Lang.Object
	{
		readonly TimeZoneInfo info;

		TimeZone (TimeZoneInfo info) { this.info = info; }

		static TimeZoneInfo [] zones;

		static TimeZoneInfo [] Zones => zones ?? (zones = System.Linq.Enumerable.ToArray (System.Linq.Enumerable.Concat (TimeZoneInfo.GetSystemTimeZones (),
			System.Linq.Enumerable.Select (System.Linq.Enumerable.Where (System.IO.File.Exists ("/usr/share/zoneinfo/tzdata.zi") ? System.IO.File.ReadAllLines ("/usr/share/zoneinfo/tzdata.zi") : new string [0],
				l => l.StartsWith ("L ", StringComparison.Ordinal) && System.IO.File.Exists ("/usr/share/zoneinfo/" + l.Split (' ') [2])), l => TimeZoneInfo.FindSystemTimeZoneById (l.Split (' ') [2])))));

		public static TimeZone Default => new TimeZone (TimeZoneInfo.Local);
		public static string [] GetAvailableIDs () => System.Linq.Enumerable.ToArray (System.Linq.Enumerable.Select (Zones, z => z.Id));
		public static string [] GetAvailableIDs (int rawOffset) => System.Linq.Enumerable.ToArray (System.Linq.Enumerable.Select (System.Linq.Enumerable.Where (Zones, z => (int) z.BaseUtcOffset.TotalMilliseconds == rawOffset), z => z.Id));
		public string ID => info.Id;
		public string DisplayName => info.DisplayName;
	}
}

namespace Android.Runtime
{
	public static partial class HostEnvironment
	{
		static string TimeZoneFile => System.IO.Path.Combine (Folder ("system"), "persist.sys.timezone");

		/// <summary>The device's time zone (Android's persist.sys.timezone, kept in the data folder) set to that zone id; the
		/// process's local zone follows it, its display name being the id, as Mono's on Android.</summary>
		public static void SetTimeZone (string id)
		{
			TimeZoneInfo.FindSystemTimeZoneById (id);
			System.IO.File.WriteAllText (TimeZoneFile, id);
			UseTimeZone (id);
		}

		/// <summary>At the start: the process's local zone is the device's kept one (none kept: the machine's).</summary>
		public static void RestoreTimeZone ()
		{
			if (System.IO.File.Exists (TimeZoneFile))
				UseTimeZone (System.IO.File.ReadAllText (TimeZoneFile).Trim ());
		}

		static void UseTimeZone (string id)
		{
			System.Environment.SetEnvironmentVariable ("TZ", id);
			TimeZoneInfo.ClearCachedData ();
			typeof (TimeZoneInfo).GetField ("_displayName", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue (TimeZoneInfo.Local, id);
		}
	}
}

namespace Java.Lang
{
	[Register ("java/lang/ClassLoader", DoNotGenerateAcw = true)]
	public abstract partial class ClassLoader : Object
	{
		protected ClassLoader () { }
	}
}
