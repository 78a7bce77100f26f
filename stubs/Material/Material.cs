// Stand-in for Material Components for Android (Xamarin.Google.Android.Material): TextInputLayout,
// MaterialButton, AppBarLayout, Snackbar. The widgets are the stubs/Android widgets they
// extend; nothing is drawn.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Google.Android.Material.TextField
{
	[Register ("com/google/android/material/textfield/TextInputLayout", DoNotGenerateAcw = true)]
	public partial class TextInputLayout : LinearLayout
	{
		public TextInputLayout (Context context) : base (context) { }
		public TextInputLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public TextInputLayout (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected TextInputLayout (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		/// <summary>The text field inside the layout.</summary>
		public virtual EditText EditText => Find (this);

		static EditText Find (ViewGroup group)
		{
			for (var i = 0; i < group.ChildCount; i++) {
				var child = group.GetChildAt (i);
				if (child is EditText editText)
					return editText;
				if (child is ViewGroup inner && Find (inner) is EditText found)
					return found;
			}
			return null;
		}

		public virtual string Hint { get; set; }
		/// <summary>
		/// The text is only stored here; the library shows it under the field and puts the layout
		/// into its error state.
		/// </summary>
		public virtual string Error { get; set; }
		public virtual string HelperText { get; set; }
		public virtual global::Android.Graphics.Typeface Typeface { get; set; }
		public virtual global::Android.Graphics.Drawables.Drawable PasswordVisibilityToggleDrawable { get; set; }
	}
}

namespace Google.Android.Material.Button
{
	[Register ("com/google/android/material/button/MaterialButton", DoNotGenerateAcw = true)]
	public partial class MaterialButton : global::Android.Widget.Button
	{
		public MaterialButton (Context context) : base (context) { }
		public MaterialButton (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public MaterialButton (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected MaterialButton (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}
}

namespace Google.Android.Material.AppBar
{
	[Register ("com/google/android/material/appbar/AppBarLayout", DoNotGenerateAcw = true)]
	public partial class AppBarLayout : LinearLayout
	{
		public AppBarLayout (Context context) : base (context) { }
		public AppBarLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected AppBarLayout (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		readonly System.Collections.Generic.List<IOnOffsetChangedListener> offsetListeners = new System.Collections.Generic.List<IOnOffsetChangedListener> ();

		/// <summary>Raised when the bar scrolls; nothing scrolls here.</summary>
		public event EventHandler<OffsetChangedEventArgs> OffsetChanged;

		/// <summary>
		/// Listeners are kept but never called in this stub, whereas the library calls each of them
		/// as the bar's vertical offset changes.
		/// </summary>
		public virtual void AddOnOffsetChangedListener (IOnOffsetChangedListener listener) => offsetListeners.Add (listener);

		public virtual void RemoveOnOffsetChangedListener (IOnOffsetChangedListener listener) => offsetListeners.Remove (listener);

		/// <summary>How far the bar can scroll off; nothing is laid out here, so 0.</summary>
		public int TotalScrollRange => 0;

		[Register ("com/google/android/material/appbar/AppBarLayout$OnOffsetChangedListener", "", "Google.Android.Material.AppBar.AppBarLayout/IOnOffsetChangedListenerInvoker")]
		public partial interface IOnOffsetChangedListener : IJavaObject
		{
			void OnOffsetChanged (AppBarLayout appBarLayout, int verticalOffset);
		}

		public partial class OffsetChangedEventArgs : EventArgs
		{
			public OffsetChangedEventArgs (AppBarLayout appBarLayout, int verticalOffset)
			{
				AppBarLayout = appBarLayout;
				VerticalOffset = verticalOffset;
			}

			public AppBarLayout AppBarLayout { get; }
			public int VerticalOffset { get; }
		}
	}
}

namespace Google.Android.Material.Snackbar
{
	[Register ("com/google/android/material/snackbar/Snackbar", DoNotGenerateAcw = true)]
	public partial class Snackbar : Java.Lang.Object
	{
		internal Snackbar (View view)
		{
			View = view;
		}

		/// <summary>The snackbar's own view (its text and action inside).</summary>
		public View View { get; }
		public Context Context => View.Context;
		public int ActionTextColor { get; private set; }

		/// <summary>
		/// Only the value is recorded; the library recolours the snackbar's action text, while here
		/// the view is left unchanged.
		/// </summary>
		public Snackbar SetActionTextColor (int color)
		{
			ActionTextColor = color;
			return this;
		}
	}
}
