/*
 * Row holder for one permission of a connected app. It shows a description and a switch whose
 * checked state follows the model's IsEnabled; clicking the switch runs TogglePermission.
 */
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using Shire.Android.Controls;
using Wolf.Android.Views;
using Wolf.Core.ViewModels.Settings.ConnectedApps.Items;

namespace Wolf.Android.Controls
{
    public class ConnectedAppsPermissionItem : BaseMvxRecyclerViewHolder<ConnectedAppsPermissionItem, ConnectedAppPermissionItemModel>
    {
        private readonly TextView description;
        private readonly SwitchCompat toggle;

        public ConnectedAppsPermissionItem(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            description = itemView.FindViewById<TextView>(Resource.Id.permissionDescription);
            toggle = itemView.FindViewById<SwitchCompat>(Resource.Id.toggle);
        }

        protected override void SetupBindings(MvxFluentBindingDescriptionSet<ConnectedAppsPermissionItem, ConnectedAppPermissionItemModel> bindingSet)
        {
            // A new binding set replaces the passed-in one, and the Apply call below is what
            // activates it.
            bindingSet = this.CreateBindingSet<ConnectedAppsPermissionItem, ConnectedAppPermissionItemModel>();
            bindingSet.Bind(description).For(v => v.Text).To(vm => vm.Description);
            bindingSet.Bind(toggle).For(v => v.Checked).To(vm => vm.IsEnabled);
            // Only clicks on the switch run TogglePermission, so tapping the description text does
            // nothing.
            bindingSet.Bind(this).For(MvxBindingHelpers.ClickEvent(toggle)).To(vm => vm.TogglePermission);

            bindingSet.Apply();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Views are disposed before the base dispose, and the readonly fields keep their
                // references afterwards.
                description?.DisposeSafe();
                toggle?.DisposeSafe();
            }
            base.Dispose(disposing);
        }
    }
}
