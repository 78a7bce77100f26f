// Stand-in for the Mono.Android members that the views of MvvmCross's Android half (stubs/MvvmCross.Droid) and
// their callers use and that the Android stand-in does not have yet: a list view's scroll event and friction.
using System;

namespace Android.Widget
{
	public abstract partial class AbsListView
	{
		/// <summary>Raised when the list scrolls; nothing is laid out or scrolled here, so never.</summary>
		public event EventHandler<ScrollEventArgs> Scroll;

		public virtual void SetFriction (float friction) { }

		public class ScrollEventArgs : EventArgs
		{
			public ScrollEventArgs (AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount)
			{
				View = view;
				FirstVisibleItem = firstVisibleItem;
				VisibleItemCount = visibleItemCount;
				TotalItemCount = totalItemCount;
			}

			public AbsListView View { get; }
			public int FirstVisibleItem { get; }
			public int VisibleItemCount { get; }
			public int TotalItemCount { get; }
		}
	}
}
