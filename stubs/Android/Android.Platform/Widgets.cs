// Stand-in for Android.Widget (Mono.Android): the layouts and widgets. Nothing is drawn; state and events
// work as on Android: setting a text view's text raises its text-changed events, a compound button's
// Checked raises CheckedChange (and a click toggles it), a seek bar's progress raises ProgressChanged,
// an adapter view shows one child per adapter item and raises ItemClick on PerformItemClick.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Java.Lang;

namespace Android.Widget
{
	public enum Orientation
	{
		Horizontal = 0,
		Vertical = 1,
	}

	[Flags]
	public enum ShowDividers
	{
		Beginning = 1,
	}

	public enum ToastLength
	{
		Short = 0,
		Long = 1,
	}

	[Register ("android/widget/FrameLayout", DoNotGenerateAcw = true)]
	public partial class FrameLayout : ViewGroup
	{
		public FrameLayout (Context context) : base (context) { }
		public FrameLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public FrameLayout (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		public FrameLayout (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base (context, attrs, defStyleAttr, defStyleRes) { }
		protected FrameLayout (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public override ViewGroup.LayoutParams GenerateLayoutParams (IAttributeSet attrs) => new LayoutParams (Context, attrs);

		protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams () => new LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

		public virtual Drawable Foreground { get; set; }

		[Register ("android/widget/FrameLayout$LayoutParams", DoNotGenerateAcw = true)]
		public new partial class LayoutParams : MarginLayoutParams
		{
			public LayoutParams (int width, int height) : base (width, height) { }
			public LayoutParams (int width, int height, GravityFlags gravity) : base (width, height) { Gravity = gravity; }
			public LayoutParams (ViewGroup.LayoutParams source) : base (source) { }
			public LayoutParams (MarginLayoutParams source) : base (source) { }
			public LayoutParams (Context c, IAttributeSet attrs) : base (c, attrs) { }

			public GravityFlags Gravity { get; set; } = (GravityFlags) (-1);
		}
	}

	[Register ("android/widget/LinearLayout", DoNotGenerateAcw = true)]
	public partial class LinearLayout : ViewGroup
	{
		public LinearLayout (Context context) : base (context) { }
		public LinearLayout (Context context, IAttributeSet attrs) : this (context, attrs, 0) { }
		public LinearLayout (Context context, IAttributeSet attrs, int defStyleAttr) : this (context, attrs, defStyleAttr, 0) { }
		public LinearLayout (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base (context, attrs, defStyleAttr, defStyleRes)
		{
			// Only android:orientation="vertical" is read from the layout; every other
			// LinearLayout attribute is ignored, and nothing is measured or laid out.
			if (attrs?.GetAttributeValue (LayoutInflater.AndroidNamespace, "orientation") == "vertical")
				Orientation = Orientation.Vertical;
		}
		protected LinearLayout (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public virtual Orientation Orientation { get; set; }
		public virtual float WeightSum { get; set; } = -1;
		public virtual ShowDividers ShowDividers { get; set; }
		public virtual void SetDividerDrawable (Drawable divider) { }
		public virtual void SetGravity (GravityFlags gravity) { }
		public virtual void SetHorizontalGravity (GravityFlags gravity) { }
		public virtual void SetVerticalGravity (GravityFlags gravity) { }

		public override ViewGroup.LayoutParams GenerateLayoutParams (IAttributeSet attrs) => new LayoutParams (Context, attrs);

		protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams ()
			=> Orientation == Orientation.Horizontal ? new LayoutParams (ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent) : new LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

		[Register ("android/widget/LinearLayout$LayoutParams", DoNotGenerateAcw = true)]
		public new partial class LayoutParams : MarginLayoutParams
		{
			public LayoutParams (int width, int height) : base (width, height) { }
			public LayoutParams (int width, int height, float weight) : base (width, height) { Weight = weight; }
			public LayoutParams (ViewGroup.LayoutParams source) : base (source) { }
			public LayoutParams (MarginLayoutParams source) : base (source) { }
			public LayoutParams (LayoutParams source) : base (source) { Weight = source.Weight; Gravity = source.Gravity; }
			public LayoutParams (Context c, IAttributeSet attrs) : base (c, attrs)
			{
				Weight = attrs?.GetAttributeFloatValue (LayoutInflater.AndroidNamespace, "layout_weight", 0) ?? 0;
			}

			public float Weight { get; set; }
			public GravityFlags Gravity { get; set; } = (GravityFlags) (-1);
		}
	}

	public enum LayoutRules
	{
		Below = 3,
		AlignParentLeft = 9,
		AlignParentTop = 10,
		AlignParentRight = 11,
		AlignParentBottom = 12,
		CenterInParent = 13,
	}

	[Register ("android/widget/RelativeLayout", DoNotGenerateAcw = true)]
	public partial class RelativeLayout : ViewGroup
	{
		public RelativeLayout (Context context) : base (context) { }
		public RelativeLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public RelativeLayout (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		public RelativeLayout (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base (context, attrs, defStyleAttr, defStyleRes) { }
		protected RelativeLayout (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public virtual void SetGravity (GravityFlags gravity) { }

		public override ViewGroup.LayoutParams GenerateLayoutParams (IAttributeSet attrs) => new LayoutParams (Context, attrs);

		protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams () => new LayoutParams (ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

		[Register ("android/widget/RelativeLayout$LayoutParams", DoNotGenerateAcw = true)]
		public new partial class LayoutParams : MarginLayoutParams
		{
			readonly int [] rules = new int [22];

			public LayoutParams (int width, int height) : base (width, height) { }
			public LayoutParams (ViewGroup.LayoutParams source) : base (source) { }
			public LayoutParams (MarginLayoutParams source) : base (source) { }
			public LayoutParams (LayoutParams source) : base (source) { source.rules.CopyTo (rules, 0); }
			public LayoutParams (Context c, IAttributeSet attrs) : base (c, attrs) { }

			public virtual void AddRule (LayoutRules verb) => rules [(int) verb] = -1;
			public virtual void AddRule (LayoutRules verb, int subject) => rules [(int) verb] = subject;
			public virtual void RemoveRule (LayoutRules verb) => rules [(int) verb] = 0;
			public virtual int GetRule (LayoutRules verb) => rules [(int) verb];
			public virtual int [] GetRules () => rules;
		}
	}

	[Register ("android/widget/AbsoluteLayout", DoNotGenerateAcw = true)]
	public partial class AbsoluteLayout : ViewGroup
	{
		public AbsoluteLayout (Context context) : base (context) { }
		public AbsoluteLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public AbsoluteLayout (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected AbsoluteLayout (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	[Register ("android/widget/TextView", DoNotGenerateAcw = true)]
	public partial class TextView : View
	{
		ICharSequence text = new Java.Lang.String ("");
		List<ITextWatcher> watchers;
		TextWatcherEvents events;

		public TextView (Context context) : base (context) { }
		public TextView (Context context, IAttributeSet attrs) : this (context, attrs, 0) { }
		public TextView (Context context, IAttributeSet attrs, int defStyleAttr) : this (context, attrs, defStyleAttr, 0) { }
		public TextView (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base (context, attrs, defStyleAttr, defStyleRes)
		{
			if (attrs == null)
				return;
			// Only android:text and android:hint are read from the layout, through ResourceTable;
			// styling attributes such as textColor or textSize are ignored here.
			var value = attrs.GetAttributeValue (LayoutInflater.AndroidNamespace, "text");
			if (value != null)
				text = new Java.Lang.String (ResourceTable.Resolve (value));
			var hint = attrs.GetAttributeValue (LayoutInflater.AndroidNamespace, "hint");
			if (hint != null)
				Hint = ResourceTable.Resolve (hint);
		}
		protected TextView (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		/// <summary>The text; setting it raises BeforeTextChanged, TextChanged and AfterTextChanged.</summary>
		public virtual string Text {
			get => text?.ToString ();
			set => SetText (new Java.Lang.String (value ?? ""), BufferType.Normal);
		}

		public virtual ICharSequence TextFormatted {
			get => text;
			set => SetText (value, BufferType.Normal);
		}

		public void SetText (string text) => Text = text;

		public void SetText (int resid) => Text = Resources?.GetString (resid);

		public void SetText (ICharSequence text, BufferType type) => SetTextCore (text ?? new Java.Lang.String (""));

		public void SetText (string text, BufferType type) => SetText (new Java.Lang.String (text ?? ""), type);

		public void SetText (char [] text, int start, int len) => Text = new string (text, start, len);

		protected virtual ICharSequence MakeText (ICharSequence value) => value;

		void SetTextCore (ICharSequence value)
		{
			var old = text;
			var oldLength = old?.Length () ?? 0;
			var newLength = value.Length ();
			foreach (var watcher in Watchers ())
				watcher.BeforeTextChanged (old, 0, oldLength, newLength);
			text = MakeText (value);
			OnTextChanged (text, 0, oldLength, newLength);
			foreach (var watcher in Watchers ())
				watcher.OnTextChanged (text, 0, oldLength, newLength);
			// A plain TextView keeps a Java string, which is not editable, so AfterTextChanged
			// receives null here; Android turns the text editable once a watcher is attached and
			// passes that.
			var editable = text as IEditable;
			foreach (var watcher in Watchers ())
				watcher.AfterTextChanged (editable);
		}

		ITextWatcher [] Watchers () => watchers == null ? new ITextWatcher [0] : watchers.ToArray ();

		protected virtual void OnTextChanged (ICharSequence text, int start, int lengthBefore, int lengthAfter) { }

		public virtual void AddTextChangedListener (ITextWatcher watcher) => (watchers ?? (watchers = new List<ITextWatcher> ())).Add (watcher);

		public virtual void RemoveTextChangedListener (ITextWatcher watcher) => watchers?.Remove (watcher);

		sealed class TextWatcherEvents : Java.Lang.Object, ITextWatcher
		{
			public EventHandler<TextChangedEventArgs> Before;
			public EventHandler<TextChangedEventArgs> Changed;
			public EventHandler<AfterTextChangedEventArgs> After;
			public TextView Sender;

			public void BeforeTextChanged (ICharSequence s, int start, int count, int after) => Before?.Invoke (Sender, new TextChangedEventArgs (s, start, count, after));
			public void OnTextChanged (ICharSequence s, int start, int before, int count) => Changed?.Invoke (Sender, new TextChangedEventArgs (s, start, before, count));
			public void AfterTextChanged (IEditable s) => After?.Invoke (Sender, new AfterTextChangedEventArgs (s));
		}

		TextWatcherEvents Events ()
		{
			if (events == null)
				AddTextChangedListener (events = new TextWatcherEvents { Sender = this });
			return events;
		}

		public event EventHandler<TextChangedEventArgs> BeforeTextChanged {
			add => Events ().Before += value;
			remove => Events ().Before -= value;
		}

		public event EventHandler<TextChangedEventArgs> TextChanged {
			add => Events ().Changed += value;
			remove => Events ().Changed -= value;
		}

		public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged {
			add => Events ().After += value;
			remove => Events ().After -= value;
		}

		public partial class EditorActionEventArgs : EventArgs
		{
			public EditorActionEventArgs (bool handled, Android.Views.InputMethods.ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
			public bool Handled { get; set; }
			public Android.Views.InputMethods.ImeAction ActionId { get; }
			public KeyEvent Event { get; }
		}

		public event EventHandler<EditorActionEventArgs> EditorAction;

		/// <summary>The IME's editor action (e.g. Done); false if no handler took it.</summary>
		public virtual void OnEditorAction (Android.Views.InputMethods.ImeAction actionCode)
		{
			// No default IME action, such as moving focus or closing the keyboard, follows here,
			// and the Handled value, which starts true, is never read back.
			var args = new EditorActionEventArgs (true, actionCode, null);
			EditorAction?.Invoke (this, args);
		}

		public virtual string Hint { get; set; }
		/// <summary>
		/// Without a hint this gives an empty string; on Android the hint is null then.
		/// </summary>
		public virtual ICharSequence HintFormatted { get => new Java.Lang.String (Hint ?? ""); set => Hint = value?.ToString (); }
		public void SetHint (int resid) => Hint = Resources?.GetString (resid);
		/// <summary>
		/// The starting text color is black here; Android takes it from the theme.
		/// </summary>
		public virtual int CurrentTextColor { get; private set; } = Color.Black.ToArgb ();
		public virtual void SetTextColor (Color color) => CurrentTextColor = color.ToArgb ();
		/// <summary>
		/// A null list keeps the current color, where Android throws; only the list's default color
		/// is kept, so TextColors loses any per-state colors.
		/// </summary>
		public virtual void SetTextColor (ColorStateList colors) => CurrentTextColor = colors?.DefaultColor ?? CurrentTextColor;
		public virtual ColorStateList TextColors => ColorStateList.ValueOf (new Color (CurrentTextColor));
		public virtual void SetHintTextColor (Color color) { }
		public virtual void SetHintTextColor (ColorStateList colors) { }
		public virtual void SetLinkTextColor (Color color) { }
		/// <summary>
		/// The size is stored as given and the unit ignored: SetTextSize(Sp, 20) leaves TextSize at
		/// 20, where Android converts to pixels and reports those.
		/// </summary>
		public virtual float TextSize { get; set; } = 14;
		public virtual void SetTextSize (ComplexUnitType unit, float size) => TextSize = size;
		public virtual GravityFlags Gravity { get; set; }
		public virtual Typeface Typeface { get; set; }
		public virtual void SetTypeface (Typeface tf) => Typeface = tf;
		public virtual void SetTypeface (Typeface tf, TypefaceStyle style) => Typeface = tf;
		public virtual void SetTextAppearance (int resId) { }
		public virtual void SetTextAppearance (Context context, int resId) { }
		public virtual int MaxLines { get; set; } = int.MaxValue;
		public virtual void SetMaxLines (int maxLines) => MaxLines = maxLines;
		public virtual void SetMinLines (int minLines) { }
		public virtual void SetLines (int lines) { }
		public virtual void SetSingleLine () { }
		public virtual void SetSingleLine (bool singleLine) { }
		public virtual void SetMaxWidth (int maxpixels) { }
		public virtual void SetMinWidth (int minpixels) { }
		public virtual void SetMaxEms (int maxems) { }
		public virtual void SetEms (int ems) { }
		/// <summary>
		/// Lines are counted by newline only, with no wrapping: "a\nb" gives 2 and an empty text 0;
		/// Android counts laid-out lines and gives 0 before layout.
		/// </summary>
		public virtual int LineCount => string.IsNullOrEmpty (Text) ? 0 : Text.Split ('\n').Length;
		public virtual TextUtils.TruncateAt Ellipsize { get; set; }
		public virtual void SetAllCaps (bool allCaps) { }
		public virtual float LetterSpacing { get; set; }
		public virtual void SetLineSpacing (float add, float mult) { }
		public virtual InputTypes InputType { get; set; }
		public virtual Android.Views.InputMethods.ImeAction ImeOptions { get; set; }
		public virtual PaintFlags PaintFlags { get; set; }
		public virtual TextPaint Paint { get; } = new TextPaint ();
		public virtual Android.Text.Method.IMovementMethod MovementMethod { get; set; }
		public virtual Android.Text.Method.ITransformationMethod TransformationMethod { get; set; }
		public virtual bool LinksClickable { get; set; }
		public virtual int AutoLinkMask { get; set; }
		public virtual string Error { get; set; }
		public virtual int CompoundPaddingLeft => PaddingLeft;
		public virtual int CompoundPaddingTop => PaddingTop;
		public virtual int ExtendedPaddingTop => PaddingTop;
		public virtual int ExtendedPaddingBottom => PaddingBottom;
		public virtual bool Editable => false;
		public virtual int SelectionStart => -1;
		public virtual int SelectionEnd => -1;
		public virtual int CompoundDrawablePadding { get; set; }
		public virtual void SetCompoundDrawables (Drawable left, Drawable top, Drawable right, Drawable bottom) { }
		public virtual void SetCompoundDrawablesWithIntrinsicBounds (Drawable left, Drawable top, Drawable right, Drawable bottom) { }
		public virtual void SetCompoundDrawablesWithIntrinsicBounds (int left, int top, int right, int bottom) { }
		public virtual void SetCompoundDrawablesRelativeWithIntrinsicBounds (Drawable start, Drawable top, Drawable end, Drawable bottom) { }
		public virtual void SetCompoundDrawablesRelativeWithIntrinsicBounds (int start, int top, int end, int bottom) { }
		/// <summary>
		/// The compound drawable setters ignore their drawables, so this always returns four nulls.
		/// </summary>
		public virtual Drawable [] GetCompoundDrawables () => new Drawable [4];
		public virtual void SetShadowLayer (float radius, float dx, float dy, Color color) { }
		public virtual void SetHorizontallyScrolling (bool whether) { }
		public virtual void SetFilters (IInputFilter [] filters) { }
		/// <summary>
		/// Append replaces the whole text through Text, so watchers see a change from 0 over the
		/// whole old and new lengths; Android appends to an editable and reports only the range
		/// inserted at the end.
		/// </summary>
		public virtual void Append (string text) => Text = Text + text;
		public virtual void SetRawInputType (InputTypes type) => InputType = type;
		public virtual void SetCursorVisible (bool visible) { }
		public virtual void SetTextIsSelectable (bool selectable) { }
		public virtual void SetIncludeFontPadding (bool includepad) { }
		public virtual void SetAutoSizeTextTypeWithDefaults (AutoSizeTextType autoSizeTextType) { }
		public virtual void SetAutoSizeTextTypeUniformWithConfiguration (int autoSizeMinTextSize, int autoSizeMaxTextSize, int autoSizeStepGranularity, int unit) { }

		public enum BufferType
		{
			Normal = 0,
		}
	}

	public enum AutoSizeTextType
	{
		None = 0,
	}

	[Register ("android/widget/EditText", DoNotGenerateAcw = true)]
	public partial class EditText : TextView
	{
		int selection;

		public EditText (Context context) : base (context) { }
		public EditText (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public EditText (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		public EditText (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base (context, attrs, defStyleAttr, defStyleRes) { }
		protected EditText (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		protected override ICharSequence MakeText (ICharSequence value) => value as IEditable ?? new SpannableStringBuilder (value?.ToString () ?? "");

		public virtual IEditable EditableText => TextFormatted as IEditable;

		public override bool Editable => true;

		public override int SelectionStart => selection;

		public override int SelectionEnd => selection;

		/// <summary>
		/// The selection is a single cursor index, not checked against the text length; Android
		/// throws for an index outside the text.
		/// </summary>
		public void SetSelection (int index) => selection = index;

		/// <summary>
		/// Only stop is kept, so SelectionStart equals SelectionEnd afterwards; Android keeps both
		/// ends.
		/// </summary>
		public void SetSelection (int start, int stop) => selection = stop;

		/// <summary>
		/// This puts the cursor at the end rather than selecting everything: for "abc" both ends
		/// read 3, where Android gives 0 and 3.
		/// </summary>
		public void SelectAll () => selection = Text?.Length ?? 0;
	}

	[Register ("android/widget/AutoCompleteTextView", DoNotGenerateAcw = true)]
	public partial class AutoCompleteTextView : EditText
	{
		public AutoCompleteTextView (Context context) : base (context) { }
		public AutoCompleteTextView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected AutoCompleteTextView (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	[Register ("android/widget/Button", DoNotGenerateAcw = true)]
	public partial class Button : TextView
	{
		public Button (Context context) : base (context) { }
		public Button (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public Button (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		public Button (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base (context, attrs, defStyleAttr, defStyleRes) { }
		protected Button (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	[Register ("android/widget/CompoundButton", DoNotGenerateAcw = true)]
	public abstract partial class CompoundButton : Button, ICheckable
	{
		bool isChecked;
		bool broadcasting;
		IOnCheckedChangeListener checkedChangeListener;

		// clickable unless the layout or the code says not (its style's default)
		protected CompoundButton (Context context) : base (context) { Clickable = true; }
		protected CompoundButton (Context context, IAttributeSet attrs) : this (context, attrs, 0) { }
		protected CompoundButton (Context context, IAttributeSet attrs, int defStyleAttr) : this (context, attrs, defStyleAttr, 0) { }
		protected CompoundButton (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base (context, attrs, defStyleAttr, defStyleRes)
		{
			isChecked = attrs?.GetAttributeBooleanValue (LayoutInflater.AndroidNamespace, "checked", false) ?? false;
			Clickable = attrs?.GetAttributeBooleanValue (LayoutInflater.AndroidNamespace, "clickable", true) ?? true;
		}
		protected CompoundButton (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		/// <summary>Checked; a change calls the checked-change listener (the CheckedChange event).</summary>
		public virtual bool Checked {
			get => isChecked;
			set {
				if (isChecked == value)
					return;
				isChecked = value;
				if (broadcasting)
					return;
				broadcasting = true;
				try {
					checkedChangeListener?.OnCheckedChanged (this, value);
				} finally {
					broadcasting = false;
				}
			}
		}

		public virtual void Toggle () => Checked = !Checked;

		/// <summary>A click toggles the button, then calls the click listener.</summary>
		public override bool PerformClick ()
		{
			Toggle ();
			return base.PerformClick ();
		}

		public virtual Drawable ButtonDrawable { get; set; }
		public virtual void SetButtonDrawable (int resId) { }
		public virtual void SetButtonDrawable (Drawable drawable) => ButtonDrawable = drawable;
		public virtual ColorStateList ButtonTintList { get; set; }

		public virtual void SetOnCheckedChangeListener (IOnCheckedChangeListener listener) => checkedChangeListener = listener;

		[Register ("android/widget/CompoundButton$OnCheckedChangeListener", "", "Android.Widget.CompoundButton/IOnCheckedChangeListenerInvoker")]
		public partial interface IOnCheckedChangeListener : IJavaObject
		{
			void OnCheckedChanged (CompoundButton buttonView, bool isChecked);
		}

		public partial class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs (bool isChecked) { IsChecked = isChecked; }
			public bool IsChecked { get; }
		}

		sealed class CheckedChangeEvents : Java.Lang.Object, IOnCheckedChangeListener
		{
			public EventHandler<CheckedChangeEventArgs> Handler;
			public void OnCheckedChanged (CompoundButton buttonView, bool isChecked) => Handler?.Invoke (buttonView, new CheckedChangeEventArgs (isChecked));
		}

		public event EventHandler<CheckedChangeEventArgs> CheckedChange {
			add {
				if (!(checkedChangeListener is CheckedChangeEvents events))
					checkedChangeListener = events = new CheckedChangeEvents ();
				events.Handler += value;
			}
			remove {
				if (checkedChangeListener is CheckedChangeEvents events)
					events.Handler -= value;
			}
		}
	}

	[Register ("android/widget/Checkable", "", "Android.Widget.ICheckableInvoker")]
	public partial interface ICheckable : IJavaObject
	{
		bool Checked { get; set; }
		void Toggle ();
	}

	[Register ("android/widget/CheckBox", DoNotGenerateAcw = true)]
	public partial class CheckBox : CompoundButton
	{
		public CheckBox (Context context) : base (context) { }
		public CheckBox (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public CheckBox (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected CheckBox (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	[Register ("android/widget/RadioButton", DoNotGenerateAcw = true)]
	public partial class RadioButton : CompoundButton
	{
		public RadioButton (Context context) : base (context) { }
		public RadioButton (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public RadioButton (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected RadioButton (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		/// <summary>A click checks a radio button; it does not uncheck it.</summary>
		public override void Toggle ()
		{
			if (!Checked)
				Checked = true;
		}
	}

	[Register ("android/widget/Switch", DoNotGenerateAcw = true)]
	public partial class Switch : CompoundButton
	{
		public Switch (Context context) : base (context) { }
		public Switch (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public Switch (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected Switch (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public virtual string TextOn { get; set; }
		public virtual string TextOff { get; set; }
		public virtual Drawable ThumbDrawable { get; set; }
		public virtual Drawable TrackDrawable { get; set; }
		public virtual void SetThumbResource (int resId) { }
		public virtual void SetTrackResource (int resId) { }
	}

	[Register ("android/widget/ToggleButton", DoNotGenerateAcw = true)]
	public partial class ToggleButton : CompoundButton
	{
		public ToggleButton (Context context) : base (context) { }
		public ToggleButton (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected ToggleButton (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	[Register ("android/widget/ImageView", DoNotGenerateAcw = true)]
	public partial class ImageView : View
	{
		public ImageView (Context context) : base (context) { }
		public ImageView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public ImageView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		public ImageView (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base (context, attrs, defStyleAttr, defStyleRes) { }
		protected ImageView (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public virtual Drawable Drawable { get; private set; }
		// an id naming no drawable leaves the image empty (Android logs "Unable to find resource" and goes on)
		public virtual void SetImageResource (int resId) => Drawable = resId == 0 || ResourceTable.GetName (resId) == null ? null : Resources?.GetDrawable (resId);
		public virtual void SetImageDrawable (Drawable drawable) => Drawable = drawable;
		public virtual void SetImageBitmap (Bitmap bm) => Drawable = bm == null ? null : new BitmapDrawable (Resources, bm);
		/// <summary>
		/// The URI is ignored and Drawable stays as it was; Android loads the image it names.
		/// </summary>
		public virtual void SetImageURI (Android.Net.Uri uri) { }
		ScaleType scaleType = ScaleType.FitCenter;
		public virtual void SetScaleType (ScaleType scaleType) => this.scaleType = scaleType;
		public virtual ScaleType GetScaleType () => scaleType;
		public virtual void SetColorFilter (Color color) { }
		public virtual void SetColorFilter (Color color, PorterDuff.Mode mode) { }
		public virtual void SetColorFilter (ColorFilter cf) { }
		public virtual void ClearColorFilter () { }
		public virtual ColorStateList ImageTintList { get; set; }
		public virtual int ImageAlpha { get; set; } = 255;
		public virtual void SetAdjustViewBounds (bool adjustViewBounds) { }
		public virtual void SetMaxHeight (int maxHeight) { }
		public virtual void SetMaxWidth (int maxWidth) { }
		public virtual Matrix ImageMatrix { get; set; }

		[Register ("android/widget/ImageView$ScaleType", DoNotGenerateAcw = true)]
		public sealed partial class ScaleType : Java.Lang.Enum
		{
			readonly string name;
			ScaleType (string name) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer) { this.name = name; }
			public static ScaleType Center { get; } = new ScaleType ("CENTER");
			public static ScaleType CenterCrop { get; } = new ScaleType ("CENTER_CROP");
			public static ScaleType CenterInside { get; } = new ScaleType ("CENTER_INSIDE");
			public static ScaleType FitCenter { get; } = new ScaleType ("FIT_CENTER");
			public static ScaleType FitEnd { get; } = new ScaleType ("FIT_END");
			public static ScaleType FitStart { get; } = new ScaleType ("FIT_START");
			public static ScaleType FitXy { get; } = new ScaleType ("FIT_XY");
			public static ScaleType Matrix { get; } = new ScaleType ("MATRIX");
			public override string ToString () => name;
		}
	}

	[Register ("android/widget/ImageButton", DoNotGenerateAcw = true)]
	public partial class ImageButton : ImageView
	{
		public ImageButton (Context context) : base (context) { }
		public ImageButton (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public ImageButton (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		public ImageButton (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base (context, attrs, defStyleAttr, defStyleRes) { }
		protected ImageButton (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	[Register ("android/widget/ProgressBar", DoNotGenerateAcw = true)]
	public partial class ProgressBar : View
	{
		int progress;

		public ProgressBar (Context context) : base (context) { }
		public ProgressBar (Context context, IAttributeSet attrs) : this (context, attrs, 0) { }
		public ProgressBar (Context context, IAttributeSet attrs, int defStyleAttr) : this (context, attrs, defStyleAttr, 0) { }
		public ProgressBar (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base (context, attrs, defStyleAttr, defStyleRes)
		{
			if (attrs == null)
				return;
			// Only max and progress are read, and the progress is stored without clamping to max
			// as Android does: max 10 with progress 50 reads 50.
			Max = attrs.GetAttributeIntValue (LayoutInflater.AndroidNamespace, "max", 100);
			progress = attrs.GetAttributeIntValue (LayoutInflater.AndroidNamespace, "progress", 0);
		}
		protected ProgressBar (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		/// <summary>The progress, kept within Min..Max.</summary>
		public virtual int Progress {
			get => progress;
			set => SetProgress (value, false, false);
		}

		public virtual void SetProgress (int progress, bool animate) => SetProgress (progress, false, animate);

		internal void SetProgress (int value, bool fromUser, bool animate)
		{
			value = System.Math.Max (Min, System.Math.Min (Max, value));
			if (value == progress)
				return;
			progress = value;
			OnProgressRefresh (value, fromUser);
		}

		internal virtual void OnProgressRefresh (int value, bool fromUser) { }

		public virtual void IncrementProgressBy (int diff) => Progress += diff;
		/// <summary>
		/// Lowering Max does not pull Progress down here; Android clamps the progress to the new
		/// maximum.
		/// </summary>
		public virtual int Max { get; set; } = 100;
		public virtual int Min { get; set; }
		public virtual int SecondaryProgress { get; set; }
		public virtual bool Indeterminate { get; set; }
		public virtual Drawable ProgressDrawable { get; set; }
		public virtual Drawable IndeterminateDrawable { get; set; }
		public virtual ColorStateList ProgressTintList { get; set; }
		public virtual ColorStateList ProgressBackgroundTintList { get; set; }
		public virtual ColorStateList IndeterminateTintList { get; set; }
	}

	[Register ("android/widget/AbsSeekBar", DoNotGenerateAcw = true)]
	public abstract partial class AbsSeekBar : ProgressBar
	{
		protected AbsSeekBar (Context context) : base (context) { }
		protected AbsSeekBar (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected AbsSeekBar (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected AbsSeekBar (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public virtual Drawable Thumb { get; set; }
		public virtual void SetThumb (Drawable thumb) => Thumb = thumb;
		public virtual int ThumbOffset { get; set; }
		public virtual ColorStateList ThumbTintList { get; set; }
		public virtual int KeyProgressIncrement { get; set; } = 1;
	}

	[Register ("android/widget/SeekBar", DoNotGenerateAcw = true)]
	public partial class SeekBar : AbsSeekBar
	{
		IOnSeekBarChangeListener listener;

		public SeekBar (Context context) : base (context) { }
		public SeekBar (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public SeekBar (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected SeekBar (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public virtual void SetOnSeekBarChangeListener (IOnSeekBarChangeListener l) => listener = l;

		internal override void OnProgressRefresh (int value, bool fromUser) => listener?.OnProgressChanged (this, value, fromUser);

		/// <summary>The user drags the thumb to a progress: start tracking, progress (from user), stop tracking.</summary>
		public void PerformUserSeek (int progress)
		{
			listener?.OnStartTrackingTouch (this);
			SetProgress (progress, true, false);
			listener?.OnStopTrackingTouch (this);
		}

		[Register ("android/widget/SeekBar$OnSeekBarChangeListener", "", "Android.Widget.SeekBar/IOnSeekBarChangeListenerInvoker")]
		public partial interface IOnSeekBarChangeListener : IJavaObject
		{
			void OnProgressChanged (SeekBar seekBar, int progress, bool fromUser);
			void OnStartTrackingTouch (SeekBar seekBar);
			void OnStopTrackingTouch (SeekBar seekBar);
		}

		public partial class ProgressChangedEventArgs : EventArgs
		{
			public ProgressChangedEventArgs (SeekBar seekBar, int progress, bool fromUser) { SeekBar = seekBar; Progress = progress; FromUser = fromUser; }
			public SeekBar SeekBar { get; }
			public int Progress { get; }
			public bool FromUser { get; }
		}

		public partial class StartTrackingTouchEventArgs : EventArgs
		{
			public StartTrackingTouchEventArgs (SeekBar seekBar) { SeekBar = seekBar; }
			public SeekBar SeekBar { get; }
		}

		public partial class StopTrackingTouchEventArgs : EventArgs
		{
			public StopTrackingTouchEventArgs (SeekBar seekBar) { SeekBar = seekBar; }
			public SeekBar SeekBar { get; }
		}

		sealed class Events : Java.Lang.Object, IOnSeekBarChangeListener
		{
			public EventHandler<ProgressChangedEventArgs> Changed;
			public EventHandler<StartTrackingTouchEventArgs> Start;
			public EventHandler<StopTrackingTouchEventArgs> Stop;
			public void OnProgressChanged (SeekBar seekBar, int progress, bool fromUser) => Changed?.Invoke (seekBar, new ProgressChangedEventArgs (seekBar, progress, fromUser));
			public void OnStartTrackingTouch (SeekBar seekBar) => Start?.Invoke (seekBar, new StartTrackingTouchEventArgs (seekBar));
			public void OnStopTrackingTouch (SeekBar seekBar) => Stop?.Invoke (seekBar, new StopTrackingTouchEventArgs (seekBar));
		}

		Events EventListeners ()
		{
			if (!(listener is Events events))
				listener = events = new Events ();
			return events;
		}

		public event EventHandler<ProgressChangedEventArgs> ProgressChanged {
			add => EventListeners ().Changed += value;
			remove => EventListeners ().Changed -= value;
		}

		public event EventHandler<StartTrackingTouchEventArgs> StartTrackingTouch {
			add => EventListeners ().Start += value;
			remove => EventListeners ().Start -= value;
		}

		public event EventHandler<StopTrackingTouchEventArgs> StopTrackingTouch {
			add => EventListeners ().Stop += value;
			remove => EventListeners ().Stop -= value;
		}
	}

	[Register ("android/widget/ScrollView", DoNotGenerateAcw = true)]
	public partial class ScrollView : FrameLayout
	{
		public ScrollView (Context context) : base (context) { }
		public ScrollView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public ScrollView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected ScrollView (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public virtual bool FillViewport { get; set; }
		public virtual bool SmoothScrollingEnabled { get; set; } = true;
		/// <summary>
		/// FullScroll does not move the view and always returns true; Android scrolls to the top or
		/// bottom edge.
		/// </summary>
		public virtual bool FullScroll (FocusSearchDirection direction) => true;
		/// <summary>
		/// Smooth scrolling jumps at once, and the position is not limited to the content size as
		/// Android limits it.
		/// </summary>
		public virtual void SmoothScrollTo (int x, int y) => ScrollTo (x, y);
		public virtual void SmoothScrollBy (int dx, int dy) => ScrollBy (dx, dy);
	}

	[Register ("android/widget/HorizontalScrollView", DoNotGenerateAcw = true)]
	public partial class HorizontalScrollView : FrameLayout
	{
		public HorizontalScrollView (Context context) : base (context) { }
		public HorizontalScrollView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public HorizontalScrollView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected HorizontalScrollView (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		/// <summary>
		/// As in ScrollView above, FullScroll does not move the view and smooth scrolling jumps at
		/// once.
		/// </summary>
		public virtual bool FullScroll (FocusSearchDirection direction) => true;
		public virtual void SmoothScrollTo (int x, int y) => ScrollTo (x, y);
		public virtual void SmoothScrollBy (int dx, int dy) => ScrollBy (dx, dy);
	}

	[Register ("android/widget/Toolbar", DoNotGenerateAcw = true)]
	public partial class Toolbar : ViewGroup
	{
		public Toolbar (Context context) : base (context) { }
		public Toolbar (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected Toolbar (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public virtual string Title { get; set; }
		public virtual string Subtitle { get; set; }
		public virtual Drawable NavigationIcon { get; set; }
		public virtual IMenu Menu { get; } = new SimpleMenu ();
		public virtual void SetContentInsetsAbsolute (int contentInsetLeft, int contentInsetRight) { }
	}

	[Register ("android/widget/Toast", DoNotGenerateAcw = true)]
	public partial class Toast : Java.Lang.Object
	{
		string text;

		/// <summary>
		/// The context is not used.
		/// </summary>
		public Toast (Context context) { }

		public static Toast MakeText (Context context, string text, ToastLength duration) => new Toast (context) { text = text, Duration = duration };

		public static Toast MakeText (Context context, int resId, ToastLength duration) => MakeText (context, context.Resources.GetString (resId), duration);

		public static Toast MakeText (Context context, ICharSequence text, ToastLength duration) => MakeText (context, text?.ToString (), duration);

		public virtual ToastLength Duration { get; set; }
		/// <summary>
		/// A custom View set here is never shown; Show passes only the text.
		/// </summary>
		public virtual View View { get; set; }
		public virtual void SetText (string s) => text = s;
		public virtual void SetGravity (GravityFlags gravity, int xOffset, int yOffset) { }

		/// <summary>Shows the toast: the host's ToastHandler gets its text.</summary>
		public virtual void Show () => HostEnvironment.ToastHandler?.Invoke (text);

		/// <summary>
		/// Cancel does nothing here, as Show hands the text over at once.
		/// </summary>
		public virtual void Cancel () { }
	}
}

namespace Android.Views
{
	public enum FocusSearchDirection
	{
		Backward = 1,
	}

	public partial class View
	{
		public virtual int ScrollX { get; set; }
		public virtual int ScrollY { get; set; }

		/// <summary>
		/// No scroll-change callback runs here; Android's ScrollTo calls OnScrollChanged when the
		/// position moves and redraws the view.
		/// </summary>
		public virtual void ScrollTo (int x, int y)
		{
			ScrollX = x;
			ScrollY = y;
		}

		public virtual void ScrollBy (int x, int y) => ScrollTo (ScrollX + x, ScrollY + y);
	}
}
