/*
 * Binds one invite row in the account selection list to its item model. The constructor finds the
 * two text views and sets the fixed label, and SetupBindings wires the invite count, the count's
 * visibility, the row click and the row's enabled state and opacity. The count's visibility, the
 * enabled state and the opacity all follow the single IsPossibleToInviteUsers flag, so they change
 * together. Dispose clears the bindings and then releases the held views.
 */
using Android.Views;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Shire.Core.Converters;
using Wolf.Android.Views;
using Wolf.Core.Controls.AccountSelection;
using Wolf.Core.Resources;

namespace Wolf.Android
{
    public class AccountSelectionSendInviteViewHolder : BaseMvxRecyclerViewHolder<AccountSelectionSendInviteViewHolder, AccountSelectionSendInviteItemModel>
    {
        private FenrevioTextView inviteInfo;
        private FenrevioTextView inviteText;
        private View itemView;
        /// <summary>
        /// Opacity for a row where inviting is not possible; it is passed with 1 to
        /// BoolToFloatValueConverter for the alpha binding.
        /// </summary>
        private const float DisabledAlpha = 0.3f;

        public AccountSelectionSendInviteViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            this.itemView = itemView;

            inviteText = itemView.FindViewById<FenrevioTextView>(Resource.Id.acItemInviteName);
            // The label is set once here and is not bound, so it stays the same for every item
            // this holder is reused for.
            inviteText.Text = AppStrings.invite_users;

            inviteInfo = itemView.FindViewById<FenrevioTextView>(Resource.Id.acItemInviteAmount);
        }

        protected override void SetupBindings(MvxFluentBindingDescriptionSet<AccountSelectionSendInviteViewHolder, AccountSelectionSendInviteItemModel> bindingSet)
        {
            bindingSet.Bind(inviteInfo)
            .For(v => v.Text)
            .To(vm => vm.InvitesLeft);

            bindingSet.Bind(inviteInfo)
                .For("Visibility")
                .To(vm => vm.IsPossibleToInviteUsers)
                .WithConversion(new VisibilityGoneValueConverter(false), null);

            // A click anywhere on the row runs SelectedCommand; the row's Enabled state is bound
            // below to the same flag that controls whether inviting is possible.
            bindingSet.Bind(this)
                .For(MvxBindingHelpers.ClickEvent(itemView))
                .To(vm => vm.SelectedCommand);

            bindingSet.Bind(itemView)
                .For(x => x.Enabled)
                .To(vm => vm.IsPossibleToInviteUsers);

            bindingSet.Bind(itemView)
                .For(x => x.Alpha)
                .To(vm => vm.IsPossibleToInviteUsers)
                .WithConversion(new BoolToFloatValueConverter(1, DisabledAlpha), null);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                // Bindings are cleared before the views are released, so no binding goes on
                // updating a view that is being disposed.
                BindingContext?.ClearAllBindings();
                itemView = itemView?.DisposeSafe();
                inviteInfo = inviteInfo?.DisposeSafe();
                inviteText = inviteText?.DisposeSafe();
            }
        }
    }
}
