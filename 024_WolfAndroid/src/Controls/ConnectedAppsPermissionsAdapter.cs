/*
 * Adapter for a connected app's permission list. Every row is a ConnectedAppsPermissionItem
 * inflated from one layout, whatever the view type.
 */
using System;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using Wolf.Android.Views;

namespace Wolf.Android.Controls
{
    public class ConnectedAppsPermissionsAdapter : MvxRecyclerAdapter
    {
        public ConnectedAppsPermissionsAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }

        public ConnectedAppsPermissionsAdapter(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each holder gets a fresh binding context from the parent's context and the adapter's
            // inflater holder, so holders do not share binding state.
            MvxAndroidBindingContext bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);

            View view = InflateViewForHolder(parent, viewType, bindingContext);

            return new ConnectedAppsPermissionItem(view, bindingContext);
        }

        protected override View InflateViewForHolder(ViewGroup parent, int viewType, IMvxAndroidBindingContext bindingContext)
        {
            // attachToRoot is false because the RecyclerView adds the row. viewType is not used to
            // pick a layout.
            return bindingContext.BindingInflate(Resource.Layout.connected_apps_permission_item, parent, false);
        }
    }
}
