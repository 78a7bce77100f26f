// Stand-in for Android.Views.View and ViewGroup (Mono.Android). No window system: nothing is measured, laid
// out or drawn (sizes are zero); the tree, ids, visibility, layout parameters, tags and the view events
// (click, long click, touch, focus) work as on Android, and a view made from layout XML takes its
// attributes (id, visibility, enabled, tag, layout size and margins).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
	public enum ViewStates
	{
		Visible = 0,
		Invisible = 4,
		Gone = 8,
	}

	[Flags]
	public enum GravityFlags
	{
		CenterHorizontal = 1,
		CenterVertical = 16,
		Center = 17,
		Top = 48,
		Bottom = 80,
		Fill = 119,
		Start = 8388611,
		End = 8388613,
	}

	[Register ("android/view/ViewParent", "", "Android.Views.IViewParentInvoker")]
	public partial interface IViewParent : IJavaObject
	{
		IViewParent Parent { get; }
		void RequestLayout ();
	}

	[Register ("android/view/ViewManager", "", "Android.Views.IViewManagerInvoker")]
	public partial interface IViewManager : IJavaObject
	{
		void AddView (View view, ViewGroup.LayoutParams @params);
		void RemoveView (View view);
		void UpdateViewLayout (View view, ViewGroup.LayoutParams @params);
	}

	[Register ("android/view/View", DoNotGenerateAcw = true)]
	public partial class View : Java.Lang.Object
	{
		public const int NoId = -1;

		readonly Context context;
		IOnClickListener clickListener;
		IOnLongClickListener longClickListener;
		IOnTouchListener touchListener;
		IOnFocusChangeListener focusChangeListener;
		ViewStates visibility;
		bool enabled = true;
		bool focused;
		Dictionary<int, Java.Lang.Object> keyedTags;

		public View (Context context)
		{
			this.context = context;
		}

		public View (Context context, IAttributeSet attrs) : this (context, attrs, 0) { }

		public View (Context context, IAttributeSet attrs, int defStyleAttr) : this (context, attrs, defStyleAttr, 0) { }

		public View (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this (context)
		{
			if (attrs == null)
				return;
			var id = attrs.GetAttributeValue (LayoutInflater.AndroidNamespace, "id");
			if (id != null)
				Id = ResourceTable.ResolveReference (id);
			switch (attrs.GetAttributeValue (LayoutInflater.AndroidNamespace, "visibility")) {
			case "invisible": visibility = ViewStates.Invisible; break;
			case "gone": visibility = ViewStates.Gone; break;
			}
			enabled = attrs.GetAttributeBooleanValue (LayoutInflater.AndroidNamespace, "enabled", true);
			var tag = attrs.GetAttributeValue (LayoutInflater.AndroidNamespace, "tag");
			if (tag != null)
				Tag = new Java.Lang.String (ResourceTable.Resolve (tag));
			Clickable = attrs.GetAttributeBooleanValue (LayoutInflater.AndroidNamespace, "clickable", false);
			// android:background naming a drawable or color resource
			var background = ResourceTable.ResolveReference (attrs.GetAttributeValue (LayoutInflater.AndroidNamespace, "background"));
			if (background != 0)
				Background = Resources?.GetDrawable (background);
		}

		protected View (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public Context Context => context;

		public virtual Android.Content.Res.Resources Resources => (context ?? Android.App.Application.Context)?.Resources;

		public virtual int Id { get; set; } = NoId;

		public virtual ViewStates Visibility {
			get => visibility;
			set {
				if (visibility == value)
					return;
				visibility = value;
				OnVisibilityChanged (this, value);
			}
		}

		public virtual bool Enabled {
			get => enabled;
			set => enabled = value;
		}

		public virtual Java.Lang.Object Tag { get; set; }

		public virtual Java.Lang.Object GetTag (int key) => keyedTags != null && keyedTags.TryGetValue (key, out var tag) ? tag : null;

		public virtual void SetTag (int key, Java.Lang.Object tag) => (keyedTags ?? (keyedTags = new Dictionary<int, Java.Lang.Object> ())) [key] = tag;

		public virtual ViewGroup.LayoutParams LayoutParameters { get; set; }

		public IViewParent Parent { get; internal set; }

		public virtual View RootView {
			get {
				var view = this;
				while (view.Parent is View parent)
					view = parent;
				return view;
			}
		}

		public virtual bool Clickable { get; set; }
		public virtual bool LongClickable { get; set; }
		public virtual bool Focusable { get; set; }
		public virtual bool FocusableInTouchMode { get; set; }
		public virtual bool Selected { get; set; }
		public virtual bool Activated { get; set; }
		public virtual bool Pressed { get; set; }
		public virtual float Alpha { get; set; } = 1;
		public virtual float TranslationX { get; set; }
		public virtual float TranslationY { get; set; }
		public virtual float TranslationZ { get; set; }
		public virtual float ScaleX { get; set; } = 1;
		public virtual float ScaleY { get; set; } = 1;
		public virtual float Rotation { get; set; }
		public virtual float RotationX { get; set; }
		public virtual float RotationY { get; set; }
		public virtual float PivotX { get; set; }
		public virtual float PivotY { get; set; }
		public virtual float Elevation { get; set; }
		public virtual float GetX () => Left + TranslationX;
		public virtual float GetY () => Top + TranslationY;
		public virtual void SetX (float x) => TranslationX = x - Left;
		public virtual void SetY (float y) => TranslationY = y - Top;
		public virtual string ContentDescription { get; set; }
		public virtual bool KeepScreenOn { get; set; }
		public virtual bool SoundEffectsEnabled { get; set; } = true;
		public virtual bool HapticFeedbackEnabled { get; set; } = true;
		public virtual int MinimumHeight { get; set; }
		public virtual int MinimumWidth { get; set; }

		/// <summary>
		/// Laid out size and position. Nothing is measured here: a view has the exact size its layout gives it, its
		/// parent's where it fills it (match_parent; the window's root fills the screen), else none.
		/// </summary>
		public virtual int Height => LaidOut (LayoutParameters?.Height, v => v.Height, Resources?.DisplayMetrics?.HeightPixels);
		public virtual int Width => LaidOut (LayoutParameters?.Width, v => v.Width, Resources?.DisplayMetrics?.WidthPixels);

		/// <summary>
		/// Unlike Android, where Width and Height are Right minus Left and Bottom minus Top after
		/// layout, here they come from the layout parameters. For example, a layout width of 120
		/// gives 120, and wrap_content (-2) gives 0. match_parent (-1) takes the parent's size, or
		/// the display's size at a view with no parent.
		/// </summary>
		int LaidOut (int? size, Func<View, int> parents, int? screen)
			=> size >= 0 ? size.Value : size != ViewGroup.LayoutParams.MatchParent ? 0 : Parent is View parent ? parents (parent) : screen ?? 0;
		/// <summary>
		/// Always zero, unlike Android, where these return what OnMeasure last passed to
		/// SetMeasuredDimension.
		/// </summary>
		public virtual int MeasuredHeight => 0;
		public virtual int MeasuredWidth => 0;
		public virtual int Left { get; set; }
		public virtual int Top { get; set; }
		public virtual int Right { get; set; }
		public virtual int Bottom { get; set; }

		public virtual int PaddingLeft { get; private set; }
		public virtual int PaddingTop { get; private set; }
		public virtual int PaddingRight { get; private set; }
		public virtual int PaddingBottom { get; private set; }
		/// <summary>
		/// Always the left and right padding, whatever the layout direction, where Android swaps
		/// them for right-to-left layouts.
		/// </summary>
		public virtual int PaddingStart => PaddingLeft;
		public virtual int PaddingEnd => PaddingRight;

		public virtual void SetPadding (int left, int top, int right, int bottom)
		{
			PaddingLeft = left;
			PaddingTop = top;
			PaddingRight = right;
			PaddingBottom = bottom;
		}

		public virtual void SetPaddingRelative (int start, int top, int end, int bottom) => SetPadding (start, top, end, bottom);

		public virtual Drawable Background { get; set; }

		public virtual void SetBackgroundColor (Color color) => Background = new ColorDrawable (color);

		public virtual void SetBackgroundResource (int resid) => Background = resid == 0 ? null : Resources?.GetDrawable (resid);

		public virtual void SetBackgroundDrawable (Drawable background) => Background = background;

		/// <summary>The window the view is attached to; none here.</summary>
		public virtual Android.OS.IBinder WindowToken => null;

		public virtual bool IsAttachedToWindow { get; private set; }

		/// <summary>Shown: visible, and so is each parent up to an attached root.</summary>
		public virtual bool IsShown {
			get {
				View view = this;
				while (true) {
					if (view.Visibility != ViewStates.Visible)
						return false;
					if (!(view.Parent is View parent))
						return view.IsAttachedToWindow;
					view = parent;
				}
			}
		}

		/// <summary>Writes the view's top-left corner on screen into location[0..1]; nothing is on screen here.</summary>
		public virtual void GetLocationOnScreen (int [] location)
		{
			location [0] = 0;
			location [1] = 0;
		}

		public virtual void GetLocationInWindow (int [] location) => GetLocationOnScreen (location);

		// ---- finding ----

		public View FindViewById (int id) => id == NoId ? null : FindViewTraversal (id);

		public T FindViewById<T> (int id) where T : View => FindViewById (id) as T;

		public View FindViewWithTag (Java.Lang.Object tag) => tag == null ? null : FindViewWithTagTraversal (tag);

		internal virtual View FindViewTraversal (int id) => Id == id ? this : null;

		internal virtual View FindViewWithTagTraversal (Java.Lang.Object tag) => tag.Equals (Tag) ? this : null;

		// ---- events ----

		[Register ("android/view/View$OnClickListener", "", "Android.Views.View/IOnClickListenerInvoker")]
		public partial interface IOnClickListener : IJavaObject
		{
			void OnClick (View v);
		}

		[Register ("android/view/View$OnLongClickListener", "", "Android.Views.View/IOnLongClickListenerInvoker")]
		public partial interface IOnLongClickListener : IJavaObject
		{
			bool OnLongClick (View v);
		}

		[Register ("android/view/View$OnTouchListener", "", "Android.Views.View/IOnTouchListenerInvoker")]
		public partial interface IOnTouchListener : IJavaObject
		{
			bool OnTouch (View v, MotionEvent e);
		}

		[Register ("android/view/View$OnFocusChangeListener", "", "Android.Views.View/IOnFocusChangeListenerInvoker")]
		public partial interface IOnFocusChangeListener : IJavaObject
		{
			void OnFocusChange (View v, bool hasFocus);
		}

		public partial class LongClickEventArgs : EventArgs
		{
			public LongClickEventArgs (bool handled) { Handled = handled; }
			public bool Handled { get; set; }
		}

		public partial class TouchEventArgs : EventArgs
		{
			public TouchEventArgs (bool handled, MotionEvent e) { Handled = handled; Event = e; }
			public bool Handled { get; set; }
			public MotionEvent Event { get; }
		}

		public partial class FocusChangeEventArgs : EventArgs
		{
			public FocusChangeEventArgs (bool hasFocus) { HasFocus = hasFocus; }
			public bool HasFocus { get; }
		}

		sealed class Listeners : Java.Lang.Object, IOnClickListener, IOnLongClickListener, IOnTouchListener, IOnFocusChangeListener
		{
			public EventHandler Click;
			public EventHandler<LongClickEventArgs> LongClick;
			public EventHandler<TouchEventArgs> Touch;
			public EventHandler<FocusChangeEventArgs> FocusChange;

			public void OnClick (View v) => Click?.Invoke (v, EventArgs.Empty);

			public bool OnLongClick (View v)
			{
				var args = new LongClickEventArgs (true);
				LongClick?.Invoke (v, args);
				return args.Handled;
			}

			public bool OnTouch (View v, MotionEvent e)
			{
				var args = new TouchEventArgs (true, e);
				Touch?.Invoke (v, args);
				return args.Handled;
			}

			public void OnFocusChange (View v, bool hasFocus) => FocusChange?.Invoke (v, new FocusChangeEventArgs (hasFocus));
		}

		Listeners EventListeners<T> (ref T slot) where T : class
		{
			if (!(slot is Listeners listeners))
				slot = (listeners = new Listeners ()) as T;
			return listeners;
		}

		public event EventHandler Click {
			add { EventListeners (ref clickListener).Click += value; Clickable = true; }
			remove { if (clickListener is Listeners l) l.Click -= value; }
		}

		public event EventHandler<LongClickEventArgs> LongClick {
			add { EventListeners (ref longClickListener).LongClick += value; LongClickable = true; }
			remove { if (longClickListener is Listeners l) l.LongClick -= value; }
		}

		public event EventHandler<TouchEventArgs> Touch {
			add => EventListeners (ref touchListener).Touch += value;
			remove { if (touchListener is Listeners l) l.Touch -= value; }
		}

		public event EventHandler<FocusChangeEventArgs> FocusChange {
			add => EventListeners (ref focusChangeListener).FocusChange += value;
			remove { if (focusChangeListener is Listeners l) l.FocusChange -= value; }
		}

		public virtual void SetOnClickListener (IOnClickListener l)
		{
			clickListener = l;
			Clickable |= l != null;
		}

		/// <summary>
		/// Unlike Android, which makes the view long-clickable when it is given a listener, this
		/// only stores the listener and leaves LongClickable as it was.
		/// </summary>
		public virtual void SetOnLongClickListener (IOnLongClickListener l) => longClickListener = l;

		public virtual void SetOnTouchListener (IOnTouchListener l) => touchListener = l;

		public virtual void SetOnFocusChangeListener (IOnFocusChangeListener l) => focusChangeListener = l;

		public virtual bool HasOnClickListeners => clickListener != null;

		/// <summary>Calls the click listener (the Click event); true if there was one.</summary>
		public virtual bool PerformClick ()
		{
			if (clickListener == null)
				return false;
			clickListener.OnClick (this);
			return true;
		}

		public virtual bool CallOnClick () => PerformClick ();

		public virtual bool PerformLongClick () => longClickListener != null && longClickListener.OnLongClick (this);

		/// <summary>A touch: the touch listener first, then OnTouchEvent.</summary>
		public virtual bool DispatchTouchEvent (MotionEvent e)
		{
			if (touchListener != null && Enabled && touchListener.OnTouch (this, e))
				return true;
			// OnTouchEvent here never turns a touch into a click, long click or pressed state. For
			// a clickable view with no touch delegate it returns false, where Android's handles
			// the event and returns true.
			return OnTouchEvent (e);
		}

		/// <summary>As Android's: a touch delegate set on this view gets the touch first.</summary>
		public virtual bool OnTouchEvent (MotionEvent e) => TouchDelegate != null && TouchDelegate.OnTouchEvent (e);

		public virtual bool OnInterceptTouchEvent (MotionEvent e) => false;

		public virtual bool DispatchKeyEvent (KeyEvent e) => false;

		public virtual bool OnKeyDown (Keycode keyCode, KeyEvent e) => false;

		public virtual bool OnKeyUp (Keycode keyCode, KeyEvent e) => false;

		// ---- focus ----

		public virtual bool IsFocused => focused;

		/// <summary>
		/// Only this view's own focus; Android's HasFocus is also true when a descendant holds the
		/// focus.
		/// </summary>
		public virtual bool HasFocus => focused;

		public bool RequestFocus ()
		{
			// Always succeeds, where Android refuses a view that is not focusable, hidden or
			// disabled and returns false. It also leaves any other focused view focused, where
			// Android moves the single focus away from it.
			if (!focused) {
				focused = true;
				focusChangeListener?.OnFocusChange (this, true);
			}
			return true;
		}

		public virtual void ClearFocus ()
		{
			if (focused) {
				focused = false;
				focusChangeListener?.OnFocusChange (this, false);
			}
		}

		// ---- the main loop ----

		public virtual bool Post (Action action) => Handler.Post (action);

		public virtual bool Post (Java.Lang.IRunnable action) => Handler.Post (action);

		public virtual bool PostDelayed (Action action, long delayMillis) => Handler.PostDelayed (action, delayMillis);

		public virtual bool PostDelayed (Java.Lang.IRunnable action, long delayMillis) => Handler.PostDelayed (action, delayMillis);

		public virtual bool RemoveCallbacks (Action action)
		{
			Handler.RemoveCallbacks (action);
			return true;
		}

		public virtual bool RemoveCallbacks (Java.Lang.IRunnable action)
		{
			Handler.RemoveCallbacks (action);
			return true;
		}

		/// <summary>
		/// A new main-looper Handler on every read, even for a detached view, where Android gives
		/// the window's handler and null while the view is not attached.
		/// </summary>
		public virtual Handler Handler => new Handler (Looper.MainLooper);

		public virtual void PostInvalidate () { }

		// ---- drawing and layout: no window system, so nothing is measured or drawn ----

		public virtual void Invalidate () { }

		public virtual void RequestLayout () { }

		public virtual void ForceLayout () { }

		public virtual void BringToFront () { }

		public void Measure (int widthMeasureSpec, int heightMeasureSpec) => OnMeasure (widthMeasureSpec, heightMeasureSpec);

		/// <summary>
		/// Only stores the four edges. Android's Layout also calls OnLayout, and OnSizeChanged when
		/// the size changes, so neither runs here.
		/// </summary>
		public virtual void Layout (int l, int t, int r, int b)
		{
			Left = l;
			Top = t;
			Right = r;
			Bottom = b;
		}

		protected virtual void OnMeasure (int widthMeasureSpec, int heightMeasureSpec) { }

		/// <summary>
		/// Ignores both sizes, unlike Android, which stores them for MeasuredWidth and
		/// MeasuredHeight.
		/// </summary>
		protected void SetMeasuredDimension (int measuredWidth, int measuredHeight) { }

		protected virtual void OnLayout (bool changed, int left, int top, int right, int bottom) { }

		protected virtual void OnSizeChanged (int w, int h, int oldw, int oldh) { }

		protected virtual void OnDraw (Canvas canvas) { }

		/// <summary>
		/// Only OnDraw runs; Android's Draw also paints the background and calls DispatchDraw to
		/// draw the children.
		/// </summary>
		public virtual void Draw (Canvas canvas) => OnDraw (canvas);

		protected virtual void DispatchDraw (Canvas canvas) { }

		// ---- life ----

		/// <summary>Called when the view and its children were made from layout XML.</summary>
		protected virtual void OnFinishInflate () { }

		internal void FinishInflate () => OnFinishInflate ();

		protected virtual void OnAttachedToWindow () { }

		protected virtual void OnDetachedFromWindow () { }

		protected virtual void OnVisibilityChanged (View changedView, ViewStates visibility) { }

		protected virtual void OnWindowVisibilityChanged (ViewStates visibility) { }

		public virtual void OnWindowFocusChanged (bool hasWindowFocus) { }

		internal virtual void DispatchAttachedToWindow ()
		{
			if (IsAttachedToWindow)
				return;
			IsAttachedToWindow = true;
			OnAttachedToWindow ();
			RaiseViewAttachedToWindow ();
			if (Parent == null)
				treeObserver?.Schedule ();
		}

		internal virtual void DispatchDetachedFromWindow ()
		{
			if (!IsAttachedToWindow)
				return;
			IsAttachedToWindow = false;
			OnDetachedFromWindow ();
		}

		public static int GenerateViewId () => ResourceTable.GetOrAddId ("id", "generated_" + Guid.NewGuid ().ToString ("N"));
	}

	[Register ("android/view/ViewGroup", DoNotGenerateAcw = true)]
	public abstract partial class ViewGroup : View, IViewParent, IViewManager
	{
		readonly List<View> children = new List<View> ();

		protected ViewGroup (Context context) : base (context) { }
		protected ViewGroup (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected ViewGroup (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected ViewGroup (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base (context, attrs, defStyleAttr, defStyleRes) { }
		protected ViewGroup (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		IViewParent IViewParent.Parent => Parent;

		public virtual int ChildCount => children.Count;

		public virtual View GetChildAt (int index) => index >= 0 && index < children.Count ? children [index] : null;

		public virtual int IndexOfChild (View child) => children.IndexOf (child);

		public virtual bool ClipChildren { get; set; } = true;
		public virtual bool ClipToPadding { get; set; } = true;
		public virtual DescendantFocusability DescendantFocusability { get; set; }

		public virtual void AddView (View child) => AddView (child, -1);

		public virtual void AddView (View child, int index) => AddView (child, index, child.LayoutParameters ?? GenerateDefaultLayoutParams ());

		public virtual void AddView (View child, int width, int height)
		{
			var p = GenerateDefaultLayoutParams ();
			p.Width = width;
			p.Height = height;
			AddView (child, -1, p);
		}

		public virtual void AddView (View child, LayoutParams @params) => AddView (child, -1, @params);

		/// <summary>Adds a child; a child with a parent is an IllegalStateException, as on Android.</summary>
		public virtual void AddView (View child, int index, LayoutParams @params)
		{
			if (child == null)
				throw new Java.Lang.IllegalArgumentException ("Cannot add a null child view to a ViewGroup");
			if (child.Parent != null)
				throw new Java.Lang.IllegalStateException ("The specified child already has a parent. You must call removeView() on the child's parent first.");
			// Takes the parameters as given. Android first checks them with CheckLayoutParams and
			// converts any that fail through GenerateLayoutParams.
			child.LayoutParameters = @params;
			if (index < 0 || index > children.Count)
				children.Add (child);
			else
				children.Insert (index, child);
			child.Parent = this;
			OnViewAdded (child);
			if (IsAttachedToWindow)
				child.DispatchAttachedToWindow ();
		}

		public virtual void UpdateViewLayout (View view, LayoutParams @params) => view.LayoutParameters = @params;

		public virtual void RemoveView (View view)
		{
			var index = children.IndexOf (view);
			if (index >= 0)
				RemoveViewAt (index);
		}

		public virtual void RemoveViewAt (int index)
		{
			var child = children [index];
			children.RemoveAt (index);
			child.Parent = null;
			if (child.IsAttachedToWindow)
				child.DispatchDetachedFromWindow ();
			OnViewRemoved (child);
		}

		public virtual void RemoveViews (int start, int count)
		{
			for (var i = 0; i < count; i++)
				RemoveViewAt (start);
		}

		public virtual void RemoveAllViews ()
		{
			while (children.Count > 0)
				RemoveViewAt (children.Count - 1);
		}

		public virtual void RemoveAllViewsInLayout () => RemoveAllViews ();

		public virtual void OnViewAdded (View child) { }

		public virtual void OnViewRemoved (View child) { }

		internal override View FindViewTraversal (int id)
		{
			if (Id == id)
				return this;
			foreach (var child in children.ToArray ()) {
				var found = child.FindViewTraversal (id);
				if (found != null)
					return found;
			}
			return null;
		}

		internal override View FindViewWithTagTraversal (Java.Lang.Object tag)
		{
			if (tag.Equals (Tag))
				return this;
			foreach (var child in children.ToArray ()) {
				var found = child.FindViewWithTagTraversal (tag);
				if (found != null)
					return found;
			}
			return null;
		}

		internal override void DispatchAttachedToWindow ()
		{
			base.DispatchAttachedToWindow ();
			foreach (var child in children.ToArray ())
				child.DispatchAttachedToWindow ();
		}

		internal override void DispatchDetachedFromWindow ()
		{
			foreach (var child in children.ToArray ())
				child.DispatchDetachedFromWindow ();
			base.DispatchDetachedFromWindow ();
		}

		protected virtual LayoutParams GenerateDefaultLayoutParams () => new LayoutParams (LayoutParams.WrapContent, LayoutParams.WrapContent);

		/// <summary>The layout parameters a child made from layout XML takes from its layout_* attributes.</summary>
		public virtual LayoutParams GenerateLayoutParams (IAttributeSet attrs) => new LayoutParams (Context, attrs);

		protected virtual bool CheckLayoutParams (LayoutParams p) => p != null;

		protected override void OnLayout (bool changed, int l, int t, int r, int b) { }

		[Register ("android/view/ViewGroup$LayoutParams", DoNotGenerateAcw = true)]
		public partial class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1;
			public const int WrapContent = -2;

			public LayoutParams (int width, int height)
			{
				Width = width;
				Height = height;
			}

			public LayoutParams (LayoutParams source) : this (source.Width, source.Height) { }

			public LayoutParams (Context c, IAttributeSet attrs)
			{
				Width = Size (attrs?.GetAttributeValue (LayoutInflater.AndroidNamespace, "layout_width"));
				Height = Size (attrs?.GetAttributeValue (LayoutInflater.AndroidNamespace, "layout_height"));
			}

			static int Size (string value)
			{
				switch (value) {
				case null: return WrapContent;
				case "match_parent":
				case "fill_parent": return MatchParent;
				case "wrap_content": return WrapContent;
				default: return (int) ResourceTable.ParseDimension (value);
				}
			}

			public int Width { get; set; }
			public int Height { get; set; }
		}

		[Register ("android/view/ViewGroup$MarginLayoutParams", DoNotGenerateAcw = true)]
		public partial class MarginLayoutParams : LayoutParams
		{
			public MarginLayoutParams (int width, int height) : base (width, height) { }

			public MarginLayoutParams (LayoutParams source) : base (source)
			{
				if (source is MarginLayoutParams m)
					SetMargins (m.LeftMargin, m.TopMargin, m.RightMargin, m.BottomMargin);
			}

			public MarginLayoutParams (MarginLayoutParams source) : this ((LayoutParams) source) { }

			public MarginLayoutParams (Context c, IAttributeSet attrs) : base (c, attrs)
			{
				if (attrs == null)
					return;
				var all = (int) ResourceTable.ParseDimension (attrs.GetAttributeValue (LayoutInflater.AndroidNamespace, "layout_margin"));
				LeftMargin = Margin (attrs, "layout_marginLeft", Margin (attrs, "layout_marginStart", all));
				TopMargin = Margin (attrs, "layout_marginTop", all);
				RightMargin = Margin (attrs, "layout_marginRight", Margin (attrs, "layout_marginEnd", all));
				BottomMargin = Margin (attrs, "layout_marginBottom", all);
			}

			static int Margin (IAttributeSet attrs, string name, int defaultValue)
				=> (int) ResourceTable.ParseDimension (attrs.GetAttributeValue (LayoutInflater.AndroidNamespace, name), defaultValue);

			public int LeftMargin { get; set; }
			public int TopMargin { get; set; }
			public int RightMargin { get; set; }
			public int BottomMargin { get; set; }

			public virtual int MarginStart {
				get => LeftMargin;
				set => LeftMargin = value;
			}

			public virtual int MarginEnd {
				get => RightMargin;
				set => RightMargin = value;
			}

			public virtual void SetMargins (int left, int top, int right, int bottom)
			{
				LeftMargin = left;
				TopMargin = top;
				RightMargin = right;
				BottomMargin = bottom;
			}
		}
	}

	/// <summary>
	/// Only BlockDescendants is defined; Android also has BeforeDescendants and AfterDescendants.
	/// </summary>
	public enum DescendantFocusability
	{
		BlockDescendants = 393216,
	}
}
