/*
 * A RecyclerView adapter that builds each row from the user account menu item layout with
 * MvvmCross binding. Each row gets its own binding context and is wrapped in a UserAccountMenuItem
 * holder.
 */
using System;
using Android.Views;
using fenreVio.Logger;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;

namespace Wolf.Android.Controls
{
	public class UsersAdapter : MvxRecyclerAdapter
	{
		public UsersAdapter(IMvxAndroidBindingContext bindingContext)
			: base(bindingContext)
		{
		}

		public UsersAdapter(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			// A new context for each row uses the parent's Android context and the adapter's
			// shared inflater holder, and the same context is handed to the row's holder.
			var bindingContext = new MvxAndroidBindingContext(parent.Context, base.BindingContext.LayoutInflaterHolder);
			var item = InflateViewForHolder(parent, viewType, bindingContext);
			return new UserAccountMenuItem(item, bindingContext!);
		}

		protected override View InflateViewForHolder(ViewGroup parent, int viewType, IMvxAndroidBindingContext bindingContext)
		{
			// attachToRoot is false because the RecyclerView adds the row to the parent itself.
			return bindingContext.BindingInflate(Resource.Layout.listitem_user_account_menu, parent, false);
		}

		public override int GetItemViewType(int position)
		{
			return base.GetItemViewType(position);
		}
	}
}
