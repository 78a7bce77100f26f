/*
 * Shows a selectable account row whose user may need to sign in again. The row adds a sign-in
 * label to the avatar, full name and user name. IsSignInRequired drives the visibility of both the
 * user-name text and the sign-in label, through converters built with opposite flags, so the two
 * views react oppositely to the same value. A tap on the row runs SelectedCommand in either state.
 */
using System;
using Android.Views;
using Android.Widget;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Wolf.Android.Views;
using Wolf.Core.Controls.AccountSelection;
using Wolf.Core.Resources;

namespace Wolf.Android.Controls
{
    public class AccountSelectionUserViewHolder : BaseMvxRecyclerViewHolder<AccountSelectionUserViewHolder, AccountSelectionUserItemModel>
    {
        FenrevioTextView signin;
        FenrevioTextView titleTextView;
        FenrevioTextView descriptionTextView;
        AvatarImage avatar;
        View itemView;

        public AccountSelectionUserViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            this.itemView = itemView;

            avatar = itemView.FindViewById<AvatarImage>(Resource.Id.avatarImage);
            titleTextView = itemView.FindViewById<FenrevioTextView>(Resource.Id.title);
            descriptionTextView = itemView.FindViewById<FenrevioTextView>(Resource.Id.description);
            signin = itemView.FindViewById<FenrevioTextView>(Resource.Id.signin);
            // The sign-in label is plain text set once. ToUpper() with no arguments upper-cases it
            // under the current culture's rules.
            signin.Text = AppStrings.login_activity_primary_text.ToUpper();
        }

        protected override void SetupBindings(MvxFluentBindingDescriptionSet<AccountSelectionUserViewHolder, AccountSelectionUserItemModel> bindingSet)
        {
            bindingSet.Bind(avatar).For(v => v.User).To(vm => vm.User);
            bindingSet.Bind(titleTextView).For(v => v.Text).To(vm => vm.User.FullName);
            bindingSet.Bind(descriptionTextView).For(v => v.Text).To(vm => vm.UserName);
            // The flag passed here (true) is the opposite of the sign-in label's flag below, so
            // this view and that label switch in opposite directions when IsSignInRequired
            // changes.
            bindingSet.Bind(descriptionTextView).For("Visibility").To(vm => vm.IsSignInRequired).WithConversion(new VisibilityGoneValueConverter(true));
            bindingSet.Bind(signin).For("Visibility").To(vm => vm.IsSignInRequired).WithConversion(new VisibilityGoneValueConverter(false));
            // The click binding stays active whether or not sign-in is required, so the model's
            // command decides what a tap does in each state.
            bindingSet.Bind(this).For(MvxBindingHelpers.ClickEvent(itemView)).To(vm => vm.SelectedCommand);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                // Bindings are cleared before the views are disposed, so no binding still points
                // at a disposed view.
                BindingContext?.ClearAllBindings();
                signin = signin?.DisposeSafe();
                titleTextView = titleTextView?.DisposeSafe();
                descriptionTextView = descriptionTextView?.DisposeSafe();
                avatar = avatar?.DisposeSafe();
                itemView = itemView?.DisposeSafe();
            }
        }
    }
}
