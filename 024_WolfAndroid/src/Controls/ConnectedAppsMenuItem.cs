/*
 * Row holder for one connected app. The app name appears in one of two text views depending on
 * IsConnected, the icon is loaded by drawable name, and a checkmark shows when the app is
 * connected. A tap on the row runs ConnectedAppTapped, and the row's Enabled state follows the
 * model's IsEnabled.
 */
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Plugins.Visibility;
using Shire.Android.Controls;
using Wolf.Android.Views;
using Wolf.Core.ViewModels.Settings.ConnectedApps.Items;

namespace Wolf.Android.Controls
{
    public class ConnectedAppsMenuItem : BaseMvxRecyclerViewHolder<ConnectedAppsMenuItem, ConnectedAppsMenuItemModel>
    {
        private readonly View itemView;
        private readonly TextView AppTitle;
        private readonly TextView AppTitleLight;
        private readonly MvxImageView AppIcon;
        private readonly ImageView Checkmark;

        public ConnectedAppsMenuItem(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            this.itemView = itemView;

            AppIcon = itemView.FindViewById<MvxImageView>(Resource.Id.appIcon);
            AppTitle = itemView.FindViewById<TextView>(Resource.Id.appTitle);
            AppTitleLight = itemView.FindViewById<TextView>(Resource.Id.appTitleLight);
            Checkmark = itemView.FindViewById<ImageView>(Resource.Id.checkmark);
        }

        protected override void SetupBindings(MvxFluentBindingDescriptionSet<ConnectedAppsMenuItem, ConnectedAppsMenuItemModel> bindingSet)
        {
            // The incoming set is replaced by a new one built here. That makes the Apply call at
            // the end the step that activates these bindings.
            bindingSet = this.CreateBindingSet<ConnectedAppsMenuItem, ConnectedAppsMenuItemModel>();
            bindingSet.Bind(AppTitle).For(v => v.Text).To(vm => vm.AppTitle);
            bindingSet.Bind(AppTitleLight).For(v => v.Text).To(vm => vm.AppTitle);

            // IsConnected true shows AppTitle, and the inverted converter on the next line shows
            // AppTitleLight when it is false, so the name appears in exactly one of the two views.
            bindingSet.Bind(AppTitle).For(v => v.Visibility).To(vm => vm.IsConnected).WithConversion(new MvxVisibilityValueConverter());
            bindingSet.Bind(AppTitleLight).For(v => v.Visibility).To(vm => vm.IsConnected).WithConversion(new MvxInvertedVisibilityValueConverter());

            // The icon is resolved from the drawable name in SmallImageReference rather than from
            // a resource id.
            bindingSet.Bind(AppIcon).For(MvxBindingHelpers.BindDrawableName(AppIcon)).To(vm => vm.ConnectedAppContainer.SmallImageReference);
            // The checkmark uses the same converter as AppTitle, so it appears together with the
            // non-light title.
            bindingSet.Bind(Checkmark).For(v => v.Visibility).To(vm => vm.IsConnected).WithConversion(new MvxVisibilityValueConverter());

            bindingSet.Bind(this).For(MvxBindingHelpers.ClickEvent(itemView)).To(vm => vm.ConnectedAppTapped);

            // Setting IsEnabled to false disables the row view itself.
            bindingSet.Bind(itemView).For(i => i.Enabled).To(vm => vm.IsEnabled);

            bindingSet.Apply();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Child views are released before base.Dispose, which is the reverse of the order
                // used in the account-selection holders.
                AppIcon?.DisposeSafe();
                Checkmark?.DisposeSafe();
            }
            base.Dispose(disposing);
        }
    }
}
