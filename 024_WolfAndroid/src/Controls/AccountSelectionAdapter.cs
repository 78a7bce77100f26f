/*
 * Builds the account selection list, giving each item model its own layout and view holder and
 * sizing every row from the screen width. GetItemViewType maps the item's model type to a layout
 * resource id, and that id serves as the view type. OnCreateViewHolder inflates that id and wraps
 * the view in the matching holder with a fresh binding context. OnBindViewHolder overwrites the
 * item's width and height on every bind before the base binding runs.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platform;
using Shire.Core.ShireMvx;
using Wolf.Core.Controls.AccountSelection;

namespace Wolf.Android.Controls
{

    public class AccountSelectionAdapter : MvxRecyclerAdapter
    {
        public AccountSelectionAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext) { }

        /// <summary>
        /// Uses a new binding context built on the parent's context and the shared layout inflater,
        /// so each holder binds on its own.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType) {
            var context = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            var view = InflateViewForHolder(parent, viewType, context);

            // The cases must match the ids returned by GetItemViewType. Any other value, including
            // the 0 returned for an unknown model, goes to the base adapter.
            switch (viewType) {
                case Resource.Layout.account_selection_user_item:
                    return new AccountSelectionUserViewHolder(view, context);
                case Resource.Layout.account_selection_send_invite_item:
                    return new AccountSelectionSendInviteViewHolder(view, context);
                case Resource.Layout.account_selection_pending_invite:
                    return new AccountSelectionPendingInviteViewHolder(view, context);
                case Resource.Layout.account_selection_user_password_item:
                    return new AccountSelectionUserPasswordViewHolder(view, context);
            }

            return base.OnCreateViewHolder(parent, viewType);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position) {
            // This runs on every bind, so a recycled holder still gets the computed width and
            // fixed height before its data is bound.
            holder.ItemView.LayoutParameters = GetUpdatedLayoutParams(holder.ItemView);
            base.OnBindViewHolder(holder, position);
        }

        /// <summary>
        /// The order of the type checks only matters if one model type derives from another; the
        /// first match wins.
        /// </summary>
        public override int GetItemViewType(int position) {
            var item = GetItem(position);
            if (item is AccountSelectionUserItemModel) {
                return Resource.Layout.account_selection_user_item;
            } else if (item is AccountSelectionSendInviteItemModel) {
                return Resource.Layout.account_selection_send_invite_item;
            } else if(item is AccountSelectionPendingInviteItemModel) {
                return Resource.Layout.account_selection_pending_invite;
            } else if (item is AccountSelectionUserPasswordItemModel) {
                return Resource.Layout.account_selection_user_password_item;
            }

            return 0;
        }

        /// <summary>
        /// The view type is a layout id, so it is inflated directly. Passing false keeps the view
        /// detached so the RecyclerView can attach it.
        /// </summary>
        protected override View InflateViewForHolder(ViewGroup parent, int viewType, MvvmCross.Binding.Droid.BindingContext.IMvxAndroidBindingContext bindingContext) {
            return LayoutInflater.FromContext(parent.Context).Inflate(viewType, parent, false);
        }

        /// <summary>
        /// Changes the view's existing LayoutParams object in place and returns it. The height
        /// comes from a dimension resource.
        /// </summary>
        ViewGroup.LayoutParams GetUpdatedLayoutParams(View view) {
            var layoutParams = view.LayoutParameters;
            var itemWidth = GetItemSize(view.Context);
            layoutParams.Width = itemWidth;
            layoutParams.Height = (int)(view.Context.Resources.GetDimension(Resource.Dimension.account_selection_item_height));

            return layoutParams;
        }

        /// <summary>
        /// Splits the screen width, less one horizontal margin, into fifths. For example, 1080 px
        /// with a 40 px margin gives (1080 - 40) / 5 = 208. The margin is cast to int before
        /// subtracting, so fractional pixels are dropped. If IDeviceInformation can't be resolved,
        /// the width is 0.
        /// </summary>
        int GetItemSize(global::Android.Content.Context context) {
            if (Mvx.TryResolve(out IDeviceInformation deviceInfo)) {
                var padding = context.Resources.GetDimension(Resource.Dimension.account_selection_user_image_scroll_view_horizontal_margin);
                return (deviceInfo.PixelScreenWidth - (int)padding) / 5;
            }

            return 0;
        }
    }

}
