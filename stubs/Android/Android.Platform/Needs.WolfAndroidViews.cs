// Stands in for Mono.Android (Android's framework API): the members 024's views call that the other files lack.

namespace Android
{
	public sealed partial class Resource
	{
		/// <summary>The framework's attributes (android.R.attr) the views name: the drawable states.</summary>
		public sealed partial class Attribute
		{
			public const int StateChecked = 16842912;
			public const int StatePressed = 16842919;
			public const int StateSelected = 16842913;
		}
	}
}

namespace Android.Views
{
	public partial class View
	{
		/// <summary>Told of each new layout of the view (its new and old bounds).</summary>
		[Android.Runtime.Register ("android/view/View$OnLayoutChangeListener", "", "Android.Views.View/IOnLayoutChangeListenerInvoker")]
		public partial interface IOnLayoutChangeListener : Android.Runtime.IJavaObject
		{
			void OnLayoutChange (View v, int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom);
		}

		private readonly System.Collections.Generic.List<IOnLayoutChangeListener> layoutChangeListeners = new System.Collections.Generic.List<IOnLayoutChangeListener> ();

		public virtual void AddOnLayoutChangeListener (IOnLayoutChangeListener listener) => layoutChangeListeners.Add (listener);

		public virtual void RemoveOnLayoutChangeListener (IOnLayoutChangeListener listener) => layoutChangeListeners.Remove (listener);

		public virtual float Z { get; set; }

		public virtual void SetZ (float z) => Z = z;

		public virtual bool NestedScrollingEnabled { get; set; }

		public partial class ScrollChangeEventArgs : System.EventArgs
		{
			public ScrollChangeEventArgs (View v, int scrollX, int scrollY, int oldScrollX, int oldScrollY)
			{
				V = v; ScrollX = scrollX; ScrollY = scrollY; OldScrollX = oldScrollX; OldScrollY = oldScrollY;
			}
			public View V { get; }
			public int ScrollX { get; }
			public int ScrollY { get; }
			public int OldScrollX { get; }
			public int OldScrollY { get; }
		}

		/// <summary>Raised when the view's content scrolls (no scrolling here: raised by nothing but a host).</summary>
		public event System.EventHandler<ScrollChangeEventArgs> ScrollChange;
	}

	public abstract partial class ViewGroup
	{
		public partial class ChildViewAddedEventArgs : System.EventArgs
		{
			public ChildViewAddedEventArgs (View parent, View child) { Parent = parent; Child = child; }
			public View Parent { get; }
			public View Child { get; }
		}

		public partial class ChildViewRemovedEventArgs : System.EventArgs
		{
			public ChildViewRemovedEventArgs (View parent, View child) { Parent = parent; Child = child; }
			public View Parent { get; }
			public View Child { get; }
		}

		/// <summary>Raised as children join and leave the group (by a host; this stand-in's AddView does not).</summary>
		public event System.EventHandler<ChildViewAddedEventArgs> ChildViewAdded;
		public event System.EventHandler<ChildViewRemovedEventArgs> ChildViewRemoved;
	}
}

namespace Android.Widget
{
	public partial class TextView
	{
		/// <summary>The start, top, end and bottom drawables (none set through this stand-in's setters are kept).</summary>
		public virtual Android.Graphics.Drawables.Drawable[] GetCompoundDrawablesRelative () => new Android.Graphics.Drawables.Drawable[4];
	}
}
