// Stand-in for AndroidX AppCompat (Xamarin.AndroidX.AppCompat): AppCompatActivity, AlertDialog, the AppCompat
// widgets (AppCompatTextView, SwitchCompat, AppCompatCheckBox, AppCompatImageView), MenuBuilder and AppCompatResources.
// The widgets are the stubs/Android widgets they extend.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AndroidX.AppCompat.App
{
	[Register ("androidx/appcompat/app/AppCompatActivity", DoNotGenerateAcw = true)]
	public partial class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
	{
		public AppCompatActivity () { }
		protected AppCompatActivity (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	/// <summary>The AppCompat alert dialog: the platform alert dialog (title, message or view, buttons
	/// android:button1..3 that call their listener and dismiss it), built by its own builder.</summary>
	[Register ("androidx/appcompat/app/AlertDialog", DoNotGenerateAcw = true)]
	public partial class AlertDialog : Android.App.AlertDialog
	{
		protected AlertDialog (Context context) : base (context) { }
		protected AlertDialog (Context context, int themeResId) : base (context, themeResId) { }

		[Register ("androidx/appcompat/app/AlertDialog$Builder", DoNotGenerateAcw = true)]
		public partial class Builder : Java.Lang.Object
		{
			readonly Context context;
			readonly int themeResId;
			readonly List<Action<AlertDialog>> steps = new List<Action<AlertDialog>> ();

			public Builder (Context context) : this (context, 0) { }

			public Builder (Context context, int themeResId)
			{
				this.context = context;
				this.themeResId = themeResId;
			}

			/// <summary>
			/// The context comes back as it was given, whereas the real builder returns one wrapped
			/// in the dialog theme it resolved.
			/// </summary>
			public Context Context => context;

			Builder With (Action<AlertDialog> step)
			{
				steps.Add (step);
				return this;
			}

			public Builder SetTitle (string title) => With (d => d.SetTitle (title));
			public Builder SetMessage (string message) => With (d => d.SetMessage (message));
			public Builder SetView (Android.Views.View view) => With (d => d.SetView (view));
			public Builder SetCancelable (bool cancelable) => With (d => d.SetCancelable (cancelable));
			public Builder SetPositiveButton (string text, EventHandler<DialogClickEventArgs> handler) => With (d => d.SetButton ((int) Android.App.DialogButtonType.Positive, text, handler));
			public Builder SetNegativeButton (string text, EventHandler<DialogClickEventArgs> handler) => With (d => d.SetButton ((int) Android.App.DialogButtonType.Negative, text, handler));

			public AlertDialog Create ()
			{
				var dialog = new AlertDialog (context, themeResId);
				foreach (var step in steps)
					step (dialog);
				return dialog;
			}

			public AlertDialog Show ()
			{
				var dialog = Create ();
				dialog.Show ();
				return dialog;
			}
		}
	}
}

namespace AndroidX.AppCompat.Widget
{
	[Register ("androidx/appcompat/widget/AppCompatTextView", DoNotGenerateAcw = true)]
	public partial class AppCompatTextView : TextView
	{
		public AppCompatTextView (Context context) : base (context) { }
		public AppCompatTextView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public AppCompatTextView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected AppCompatTextView (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	[Register ("androidx/appcompat/widget/SwitchCompat", DoNotGenerateAcw = true)]
	public partial class SwitchCompat : CompoundButton
	{
		public SwitchCompat (Context context) : base (context) { }
		public SwitchCompat (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public SwitchCompat (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected SwitchCompat (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	[Register ("androidx/appcompat/widget/AppCompatCheckBox", DoNotGenerateAcw = true)]
	public partial class AppCompatCheckBox : CheckBox
	{
		public AppCompatCheckBox (Context context) : base (context) { }
		public AppCompatCheckBox (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public AppCompatCheckBox (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected AppCompatCheckBox (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	[Register ("androidx/appcompat/widget/AppCompatImageView", DoNotGenerateAcw = true)]
	public partial class AppCompatImageView : ImageView
	{
		public AppCompatImageView (Context context) : base (context) { }
		public AppCompatImageView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public AppCompatImageView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected AppCompatImageView (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}
}

namespace AndroidX.AppCompat.View.Menu
{
	/// <summary>A menu of items (filled by a menu inflater) with the callback its selections go to.</summary>
	[Register ("androidx/appcompat/view/menu/MenuBuilder", DoNotGenerateAcw = true)]
	public partial class MenuBuilder : Java.Lang.Object, IMenu
	{
		readonly List<IMenuItem> items = new List<IMenuItem> ();
		ICallback callback;

		public MenuBuilder (Context context)
		{
			Context = context;
		}

		public Context Context { get; }

		public void SetCallback (ICallback cb) => callback = cb;

		public int Size () => items.Count;
		public IMenuItem GetItem (int index) => items [index];
		public IMenuItem FindItem (int id) => items.Find (i => i.ItemId == id);
		public void Clear () => items.Clear ();

		public IMenuItem Add (int groupId, int itemId, int order, string title)
		{
			// The group id and order are ignored, so items stay in the order they were added; the
			// real MenuBuilder sorts them by their order value.
			var item = new SimpleMenuItem (itemId, title);
			items.Add (item);
			return item;
		}

		/// <summary>A selection of the item: its callback takes it.</summary>
		public bool PerformItemAction (IMenuItem item, int flags) => callback?.OnMenuItemSelected (this, item) ?? false;

		[Register ("androidx/appcompat/view/menu/MenuBuilder$Callback", "", "AndroidX.AppCompat.View.Menu.MenuBuilder/ICallbackInvoker")]
		public partial interface ICallback : IJavaObject
		{
			bool OnMenuItemSelected (MenuBuilder menu, IMenuItem item);
			void OnMenuModeChange (MenuBuilder menu);
		}
	}

	/// <summary>Shows a menu as a popup by its anchor view; no window is drawn here: the one shown is <see cref="Shown"/>, whose items the user may pick.</summary>
	[Register ("androidx/appcompat/view/menu/MenuPopupHelper", DoNotGenerateAcw = true)]
	public partial class MenuPopupHelper : Java.Lang.Object
	{
		public MenuPopupHelper (Context context, MenuBuilder menu, Android.Views.View anchorView)
		{
			Menu = menu;
			AnchorView = anchorView;
		}

		public MenuBuilder Menu { get; }
		public Android.Views.View AnchorView { get; }
		public bool ForceShowIcon { get; private set; }
		public bool IsShowing { get; private set; }

		public void SetForceShowIcon (bool forceShowIcon) => ForceShowIcon = forceShowIcon;

		public static MenuPopupHelper Shown { get; private set; }

		/// <summary>
		/// No anchor is required here, so a null anchor view still counts as shown; the real helper
		/// throws an IllegalStateException when it has no anchor.
		/// </summary>
		public void Show ()
		{
			IsShowing = true;
			Shown = this;
		}

		public void Dismiss ()
		{
			IsShowing = false;
			if (Shown == this)
				Shown = null;
		}
	}
}
