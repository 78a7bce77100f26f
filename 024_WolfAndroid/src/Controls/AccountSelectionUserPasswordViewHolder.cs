/*
 * Shows a selectable account row that signs in with a password. The row has an avatar, the user's
 * full name and the user name, all bound to one item model. The constructor finds the child views
 * and SetupBindings wires them. A tap anywhere on the row runs the model's SelectedCommand.
 * Dispose clears every binding before it disposes the views the holder keeps.
 */
using Android.Views;
using Android.Widget;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using Shire.Android.Controls;
using Wolf.Android.Views;
using Wolf.Core.Controls.AccountSelection;

namespace Wolf.Android.Controls
{
    public class AccountSelectionUserPasswordViewHolder : BaseMvxRecyclerViewHolder<AccountSelectionUserPasswordViewHolder, AccountSelectionUserPasswordItemModel>
    {
        FenrevioTextView titleTextView;
        FenrevioTextView descriptionTextView;
        AvatarImage avatar;
        /// <summary>
        /// The row view is kept so that the click binding can target the whole item and so that it
        /// is disposed with the other views.
        /// </summary>
        View itemView;

        public AccountSelectionUserPasswordViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            this.itemView = itemView;

            avatar = itemView.FindViewById<AvatarImage>(Resource.Id.avatarImage);
            titleTextView = itemView.FindViewById<FenrevioTextView>(Resource.Id.title);
            descriptionTextView = itemView.FindViewById<FenrevioTextView>(Resource.Id.description);
        }

        protected override void SetupBindings(MvxFluentBindingDescriptionSet<AccountSelectionUserPasswordViewHolder, AccountSelectionUserPasswordItemModel> bindingSet)
        {
            // The avatar binds the whole User object, not a single field, so it redraws whenever
            // the model's User is replaced.
            bindingSet.Bind(avatar).For(v => v.User).To(vm => vm.User);
            bindingSet.Bind(titleTextView).For(v => v.Text).To(vm => vm.User.FullName);
            bindingSet.Bind(descriptionTextView).For(v => v.Text).To(vm => vm.UserName);
            // The click is taken from the row view, not from a child, so tapping the avatar or
            // either text also runs SelectedCommand.
            bindingSet.Bind(this).For(MvxBindingHelpers.ClickEvent(itemView)).To(vm => vm.SelectedCommand);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                // Bindings are cleared first so that none still refers to the views disposed on
                // the following lines.
                BindingContext?.ClearAllBindings();
                titleTextView = titleTextView?.DisposeSafe();
                descriptionTextView = descriptionTextView?.DisposeSafe();
                avatar = avatar?.DisposeSafe();
                itemView = itemView?.DisposeSafe();
            }
        }
    }
}
