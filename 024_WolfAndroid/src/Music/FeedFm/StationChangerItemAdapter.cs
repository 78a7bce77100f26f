/*
 * Recycler adapter for the station grid that inflates each item from item_stationchanger and wraps
 * it in a StationChangerItemView holder. Every holder it creates is kept in a list, so disposing
 * the adapter also disposes those holders.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platform.Core;
using System;
using System.Collections.Generic;

namespace Wolf.Android.Music.FeedFm
{
	public class StationChangerItemAdapter : MvxRecyclerAdapter
	{
		List<StationChangerItemView> stationItems = new List<StationChangerItemView>();

		public StationChangerItemAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
		{
		}

		public StationChangerItemAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			// Each holder gets its own binding context on the parent's inflater, keeping item
			// bindings apart; the adapter's current click commands are copied into the holder when
			// it is made.
			var itemBindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
			var view = InflateViewForHolder(parent, viewType, itemBindingContext);
			var holder = new StationChangerItemView(view, itemBindingContext)
			{
				Click = ItemClick,
				LongClick = ItemLongClick
			};
			stationItems.Add(holder);
			return holder;
		}

		protected override View InflateViewForHolder(ViewGroup parent, int viewType, IMvxAndroidBindingContext bindingContext)
		{
			// attachToRoot is false because the RecyclerView attaches item views itself.
			return bindingContext.BindingInflate(Resource.Layout.item_stationchanger, parent, false);
		}

		protected override void Dispose(bool disposing)
		{
			// Holders are disposed only on an explicit dispose, not when disposing is false.
			if (disposing)
			{
				foreach (var holder in stationItems)
				{
					holder.DisposeIfDisposable();
				}
			}
			base.Dispose(disposing);
		}
	}
}
