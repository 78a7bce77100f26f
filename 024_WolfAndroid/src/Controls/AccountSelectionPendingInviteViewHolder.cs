/*
 * Shows one pending-invitation row in the account-selection list. The row has a fixed "invitation
 * sent" label and the invited user's email, which is bound from the item model.
 */
using Android.Views;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using Shire.Android.Controls;
using Wolf.Android.Views;
using Wolf.Core.Controls.AccountSelection;
using Wolf.Core.Resources;

namespace Wolf.Android.Controls
{
    public class AccountSelectionPendingInviteViewHolder : BaseMvxRecyclerViewHolder<AccountSelectionPendingInviteViewHolder, AccountSelectionPendingInviteItemModel>
    {
        FenrevioTextView invitationText;
        FenrevioTextView invitationEmail;

        public AccountSelectionPendingInviteViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            invitationText = itemView.FindViewById<FenrevioTextView>(Resource.Id.invitationText);
            // The label is set once at construction from the string resources and is never bound.
            // It stays the same whatever item the holder is later bound to.
            invitationText.Text = AppStrings.settings_invitation_sent;

            invitationEmail = itemView.FindViewById<FenrevioTextView>(Resource.Id.invitationEmail);
        }

        protected override void SetupBindings(MvxFluentBindingDescriptionSet<AccountSelectionPendingInviteViewHolder, AccountSelectionPendingInviteItemModel> bindingSet)
        {
            // Email comes from the model's User, so a row whose item has no User shows no address.
            bindingSet.Bind(invitationEmail).For(v => v.Text).To(vm => vm.User.Email);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Only an explicit dispose releases the text views, and this runs after the base
            // dispose. Each field is reassigned from DisposeSafe's result.
            if (disposing)
            {
                invitationEmail = invitationEmail?.DisposeSafe();

                invitationText = invitationText?.DisposeSafe();
            }
        }
    }
}
