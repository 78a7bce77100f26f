// Stand-in for the Mono.Android and AndroidX members that MvvmCross's Android half (stubs/MvvmCross.Droid) calls
// and that the Android stand-in does not have yet: activity and fragment lifecycle, intents and bundles, the layout
// inflater, views with ids and their events, adapters, list/grid/spinner views, RecyclerView. Plain and small: the
// host and the fuller Android stand-in do the window work; what is kept here is state (extras, ids, children,
// checked/text values) and the .NET events that user input raises.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.OS
{
	public partial class Bundle : Java.Lang.Object
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object> ();

		public Bundle () { }

		public bool ContainsKey (string key) => values.ContainsKey (key);

		public string GetString (string key) => values.TryGetValue (key, out var value) ? value as string : null;

		public void PutString (string key, string value) => values [key] = value;

		public ICollection<string> KeySet () => values.Keys;
	}
}

namespace Android.Content
{
	[Flags]
	public enum ActivityFlags
	{
		ClearTop = 67108864,
		NewTask = 268435456,
		ClearTask = 32768,
		SingleTop = 536870912,
	}

	public partial class Intent
	{
		Bundle extras;

		public Intent (Context packageContext, Type type)
		{
			ComponentType = type;
		}

		/// <summary>The activity class the intent names (its component).</summary>
		public Type ComponentType { get; set; }

		public ActivityFlags Flags { get; set; }

		public Bundle Extras => extras;

		public Intent AddFlags (ActivityFlags flags)
		{
			Flags |= flags;
			return this;
		}

		public Intent PutExtra (string name, string value)
		{
			(extras ??= new Bundle ()).PutString (name, value);
			return this;
		}

		public string GetStringExtra (string name) => extras?.GetString (name);
	}

	public abstract partial class Context
	{
		/// <summary>Starts the intent's activity; the host runs it.</summary>
		public virtual void StartActivity (Intent intent)
		{
			ActivityStarter?.Invoke (this, intent);
		}

		/// <summary>What starts activities (the host sets it).</summary>
		public static Action<Context, Intent> ActivityStarter { get; set; }
	}

	public partial interface IDialogInterface : IJavaObject
	{
	}
}

namespace Android.Util
{
	public partial interface IAttributeSet : IJavaObject
	{
		int AttributeCount { get; }

		string GetAttributeName (int index);

		string GetAttributeValue (int index);

		int GetAttributeResourceValue (int index, int defaultValue);
	}
}

namespace Android.App
{
	public partial class Activity
	{
		Intent intent;
		LayoutInflater layoutInflater;
		View contentView;

		public virtual Intent Intent {
			get => intent;
			set => intent = value;
		}

		public bool IsFinishing { get; private set; }

		public virtual LayoutInflater LayoutInflater => layoutInflater ??= new LayoutInflater (this);

		protected virtual void OnCreate (Bundle savedInstanceState) { }
		protected virtual void OnStart () { }
		protected virtual void OnRestart () { }
		protected virtual void OnResume () { }
		protected virtual void OnPause () { }
		protected virtual void OnStop () { }
		protected virtual void OnDestroy () { }
		protected virtual void OnNewIntent (Intent intent) { }
		protected virtual void OnSaveInstanceState (Bundle outState) { }

		public virtual void SetContentView (int layoutResID)
		{
			SetContentView (LayoutInflater.Inflate (layoutResID, null));
		}

		public virtual void SetContentView (View view)
		{
			contentView = view;
		}

		public virtual T FindViewById<T> (int id) where T : View => contentView?.FindViewById<T> (id);

		public virtual void Finish ()
		{
			IsFinishing = true;
		}

		public virtual void OverridePendingTransition (int enterAnim, int exitAnim) { }
	}

	public partial class Dialog : Java.Lang.Object, IDialogInterface
	{
		public Dialog (Context context) { }

		public virtual void Show () { }

		public virtual void Dismiss () { }
	}
}

namespace Android.Views
{
	public enum ViewStates
	{
		Visible = 0,
		Invisible = 4,
		Gone = 8,
	}

	public partial class View
	{
		readonly List<View> children = new List<View> ();

		public View (Context context, Android.Util.IAttributeSet attrs) : this (context) { }

		public virtual int Id { get; set; }

		public virtual ViewStates Visibility { get; set; }

		public virtual bool Enabled { get; set; } = true;

		public virtual Java.Lang.Object Tag { get; set; }

		public event EventHandler Click;

		public virtual bool PerformClick ()
		{
			var handler = Click;
			handler?.Invoke (this, EventArgs.Empty);
			return handler != null;
		}

		internal List<View> Children => children;

		public T FindViewById<T> (int id) where T : View
		{
			if (Id == id && this is T found)
				return found;
			foreach (var child in children) {
				var inChild = child.FindViewById<T> (id);
				if (inChild != null)
					return inChild;
			}
			return null;
		}
	}

	public partial class ViewGroup : View
	{
		public ViewGroup (Context context) : base (context) { }
		public ViewGroup (Context context, Android.Util.IAttributeSet attrs) : base (context) { }
		protected ViewGroup (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public int ChildCount => Children.Count;

		public View GetChildAt (int index) => index >= 0 && index < Children.Count ? Children [index] : null;

		public virtual void AddView (View child) => Children.Add (child);

		public virtual void RemoveAllViews () => Children.Clear ();
	}

	/// <summary>Makes views from layout resources; the layouts are read by the host's inflater.</summary>
	public partial class LayoutInflater : Java.Lang.Object
	{
		readonly Context context;

		public LayoutInflater (Context context)
		{
			this.context = context;
		}

		public virtual Context Context => context;

		public static LayoutInflater From (Context context) => new LayoutInflater (context);

		public virtual LayoutInflater CloneInContext (Context newContext) => new LayoutInflater (newContext) { Factory2 = Factory2 };

		/// <summary>Asked first for each view of a layout; a null answer leaves the view to the inflater.</summary>
		public IFactory2 Factory2 { get; set; }

		public View Inflate (int resource, ViewGroup root) => Inflate (resource, root, root != null);

		public virtual View Inflate (int resource, ViewGroup root, bool attachToRoot)
		{
			var view = LayoutReader?.Invoke (this, resource, root) ?? new ViewGroup (context);
			if (attachToRoot && root != null) {
				root.AddView (view);
				return root;
			}
			return view;
		}

		/// <summary>Reads a layout resource into views (the host sets it).</summary>
		public static Func<LayoutInflater, int, ViewGroup, View> LayoutReader { get; set; }

		public partial interface IFactory2 : IJavaObject
		{
			View OnCreateView (View parent, string name, Context context, Android.Util.IAttributeSet attrs);
		}
	}
}

namespace Android.Text
{
	public class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs (IEnumerable<char> text, int start, int before, int after)
		{
			Text = text;
			Start = start;
			BeforeCount = before;
			AfterCount = after;
		}

		public IEnumerable<char> Text { get; }
		public int Start { get; }
		public int BeforeCount { get; }
		public int AfterCount { get; }
	}
}

namespace Android.Widget
{
	public partial class TextView
	{
		public TextView (Context context, Android.Util.IAttributeSet attrs) : base (context) { }

		public event EventHandler<Android.Text.TextChangedEventArgs> TextChanged;

		/// <summary>Text typed by the user: set, then reported as a text change.</summary>
		public void Type (string text)
		{
			var before = Text?.Length ?? 0;
			Text = text;
			TextChanged?.Invoke (this, new Android.Text.TextChangedEventArgs (text ?? string.Empty, 0, before, text?.Length ?? 0));
		}
	}

	public partial class EditText : TextView
	{
		public EditText (Context context) : base (context) { }
		public EditText (Context context, Android.Util.IAttributeSet attrs) : base (context) { }
	}

	public partial class Button : TextView
	{
		public Button (Context context) : base (context) { }
		public Button (Context context, Android.Util.IAttributeSet attrs) : base (context) { }
	}

	public partial class CompoundButton : Button
	{
		bool isChecked;

		public CompoundButton (Context context) : base (context) { }
		public CompoundButton (Context context, Android.Util.IAttributeSet attrs) : base (context) { }

		public virtual bool Checked {
			get => isChecked;
			set {
				if (isChecked == value)
					return;
				isChecked = value;
				CheckedChange?.Invoke (this, new CheckedChangeEventArgs (value));
			}
		}

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs (bool isChecked) { IsChecked = isChecked; }

			public bool IsChecked { get; }
		}
	}

	public partial class ImageView : View
	{
		public ImageView (Context context) : base (context) { }
		public ImageView (Context context, Android.Util.IAttributeSet attrs) : base (context) { }
		protected ImageView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public virtual void SetImageBitmap (Android.Graphics.Bitmap bm) { }

		public virtual void SetImageResource (int resId) { }
	}

	public partial interface IAdapter : IJavaObject
	{
		int Count { get; }

		Java.Lang.Object GetItem (int position);

		long GetItemId (int position);

		View GetView (int position, View convertView, ViewGroup parent);
	}

	public partial interface IListAdapter : IAdapter
	{
	}

	public partial interface ISpinnerAdapter : IAdapter
	{
		View GetDropDownView (int position, View convertView, ViewGroup parent);
	}

	public abstract partial class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
	{
		protected BaseAdapter () { }
		protected BaseAdapter (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public abstract int Count { get; }

		public abstract Java.Lang.Object GetItem (int position);

		public abstract long GetItemId (int position);

		public abstract View GetView (int position, View convertView, ViewGroup parent);

		public virtual View GetDropDownView (int position, View convertView, ViewGroup parent) => GetView (position, convertView, parent);

		/// <summary>Raised when the data changed; the views showing the adapter refresh.</summary>
		public event EventHandler DataSetChanged;

		public virtual void NotifyDataSetChanged () => DataSetChanged?.Invoke (this, EventArgs.Empty);
	}

	public partial class HeaderViewListAdapter : Java.Lang.Object, IListAdapter
	{
		public HeaderViewListAdapter (IListAdapter adapter) { WrappedAdapter = adapter; }

		public IListAdapter WrappedAdapter { get; }

		public int Count => WrappedAdapter?.Count ?? 0;

		public Java.Lang.Object GetItem (int position) => WrappedAdapter?.GetItem (position);

		public long GetItemId (int position) => WrappedAdapter?.GetItemId (position) ?? 0;

		public View GetView (int position, View convertView, ViewGroup parent) => WrappedAdapter?.GetView (position, convertView, parent);
	}

	public abstract partial class AdapterView : ViewGroup
	{
		protected AdapterView (Context context) : base (context) { }

		public event EventHandler<ItemClickEventArgs> ItemClick;
		public event EventHandler<ItemLongClickEventArgs> ItemLongClick;
		public event EventHandler<ItemSelectedEventArgs> ItemSelected;

		/// <summary>The user's tap on the item at that position.</summary>
		public virtual bool PerformItemClick (View view, int position, long id)
		{
			var handler = ItemClick;
			handler?.Invoke (this, new ItemClickEventArgs (this, view, position, id));
			return handler != null;
		}

		public virtual bool PerformItemLongClick (View view, int position, long id)
		{
			var handler = ItemLongClick;
			handler?.Invoke (this, new ItemLongClickEventArgs (true, this, view, position, id));
			return handler != null;
		}

		public virtual int SelectedItemPosition { get; private set; } = -1;

		/// <summary>Selects the item at that position (as the user's choice in a spinner does).</summary>
		public virtual void SetSelection (int position)
		{
			SelectedItemPosition = position;
			ItemSelected?.Invoke (this, new ItemSelectedEventArgs (this, null, position, position));
		}

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs (AdapterView parent, View view, int position, long id)
			{
				Parent = parent;
				View = view;
				Position = position;
				Id = id;
			}

			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}

		public class ItemLongClickEventArgs : ItemClickEventArgs
		{
			public ItemLongClickEventArgs (bool handled, AdapterView parent, View view, int position, long id)
				: base (parent, view, position, id)
			{
				Handled = handled;
			}

			public bool Handled { get; set; }
		}

		public class ItemSelectedEventArgs : ItemClickEventArgs
		{
			public ItemSelectedEventArgs (AdapterView parent, View view, int position, long id)
				: base (parent, view, position, id)
			{
			}
		}
	}

	public abstract partial class AdapterView<T> : AdapterView where T : class, IAdapter
	{
		protected AdapterView (Context context) : base (context) { }

		public virtual T Adapter { get; set; }
	}

	public partial class FrameLayout : ViewGroup
	{
		public FrameLayout (Context context) : base (context) { }
		public FrameLayout (Context context, Android.Util.IAttributeSet attrs) : base (context) { }
		protected FrameLayout (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	public abstract partial class AbsListView : AdapterView<IListAdapter>
	{
		protected AbsListView (Context context) : base (context) { }
	}

	public partial class ListView : AbsListView
	{
		public ListView (Context context) : base (context) { }
		public ListView (Context context, Android.Util.IAttributeSet attrs) : base (context) { }
		protected ListView (IntPtr javaReference, JniHandleOwnership transfer) : base (null) { }

		public virtual void AddHeaderView (View v) { }
	}

	public partial class GridView : AbsListView
	{
		public GridView (Context context) : base (context) { }
		public GridView (Context context, Android.Util.IAttributeSet attrs) : base (context) { }
	}

	public abstract partial class AbsSpinner : AdapterView<ISpinnerAdapter>
	{
		protected AbsSpinner (Context context) : base (context) { }

	}

	public partial class Spinner : AbsSpinner
	{
		public Spinner (Context context) : base (context) { }
		public Spinner (Context context, Android.Util.IAttributeSet attrs) : base (context) { }
	}
}

namespace AndroidX.Fragment.App
{
	public partial class Fragment : Java.Lang.Object
	{
		public Fragment () { }
		protected Fragment (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public FragmentActivity Activity { get; set; }

		public Context Context => Activity;

		public View View { get; set; }

		public Bundle Arguments { get; set; }

		public virtual void OnCreate (Bundle savedInstanceState) { }
		public virtual View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
		public virtual void OnViewCreated (View view, Bundle savedInstanceState) { }
		public virtual void OnStart () { }
		public virtual void OnResume () { }
		public virtual void OnPause () { }
		public virtual void OnStop () { }
		public virtual void OnDestroyView () { }
		public virtual void OnDestroy () { }
		public virtual void OnSaveInstanceState (Bundle outState) { }
	}

	public partial class DialogFragment : Fragment
	{
		public DialogFragment () { }
		protected DialogFragment (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public Android.App.Dialog Dialog { get; set; }

		public virtual int Show (FragmentTransaction transaction, string tag) => 0;

		public virtual void Dismiss () { }

		public virtual void DismissAllowingStateLoss () { }

		public virtual void OnCancel (IDialogInterface dialog) { }
	}

	public partial class FragmentActivity : Android.App.Activity
	{
		public FragmentActivity () { }
		protected FragmentActivity (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public virtual FragmentManager SupportFragmentManager { get; } = new FragmentManager ();
	}

	public partial class FragmentManager : Java.Lang.Object
	{
		public FragmentManager () { }

		public virtual FragmentTransaction BeginTransaction () => new FragmentTransaction ();

		public virtual Fragment FindFragmentByTag (string tag) => null;
	}

	public partial class FragmentTransaction : Java.Lang.Object
	{
		public FragmentTransaction () { }

		public virtual int Commit () => 0;
	}
}

namespace AndroidX.RecyclerView.Widget
{
	public partial class RecyclerView : ViewGroup
	{
		public RecyclerView (Context context) : base (context) { }
		public RecyclerView (Context context, Android.Util.IAttributeSet attrs) : base (context) { }
		protected RecyclerView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public virtual Adapter GetAdapter () => adapter;

		public virtual void SetAdapter (Adapter adapter) => this.adapter = adapter;

		Adapter adapter;

		public abstract partial class Adapter : Java.Lang.Object
		{
			protected Adapter () { }
			protected Adapter (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

			public abstract int ItemCount { get; }

			public abstract ViewHolder OnCreateViewHolder (ViewGroup parent, int viewType);

			public abstract void OnBindViewHolder (ViewHolder holder, int position);

			public virtual int GetItemViewType (int position) => 0;

			public virtual void OnViewRecycled (Java.Lang.Object holder) { }

			/// <summary>Raised when the data changed; the recycler view showing the adapter rebinds.</summary>
			public event EventHandler DataSetChanged;

			public void NotifyDataSetChanged () => DataSetChanged?.Invoke (this, EventArgs.Empty);
		}

		public abstract partial class ViewHolder : Java.Lang.Object
		{
			protected ViewHolder (View itemView)
			{
				ItemView = itemView;
			}

			protected ViewHolder (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

			public View ItemView { get; }

		}
	}
}
