/*
 * Shows the account-management settings screen: a list of secondary users, then, at the bottom,
 * either an add-account row or a row saying no more secondary users can be added. SetupView finds
 * the views, reads the add icon from the theme and sets the fixed texts. It then calls
 * DoBindingSet, which links the list, the bottom-row choice, the remaining-invites count and the
 * click commands to ManageAccountsViewModel. The bound setters change those views, so the views
 * must be found before the bindings are applied. When a dialog closes, the view model re-checks
 * the user count, and CleanUp detaches the list adapter.
 */
using Wolf.Android.Controls;
using Wolf.Core.ViewModels.Settings.ManageAccounts;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Shire.Android.Controls;
using MvvmCross.Droid.Support.V7.RecyclerView;
using Wolf.Android.Controls;
using Shire.Android;
using Shire.Android.ShireMvx;
using Wolf.Core.Resources;
using MvvmCross.Platform.Core;
using MvvmCross.Binding.BindingContext;

namespace Wolf.Android.Views.Settings.ManageAccounts
{
    /// <summary>
    /// ConfigurationChanges makes the activity handle rotation, keyboard and UI-mode changes itself
    /// instead of being recreated. Behind makes it use the orientation of the activity beneath it.
    /// </summary>
    [Activity(Theme = "@style/SettingsTheme.Light", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Behind, ConfigurationChanges = global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.UiMode | global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.KeyboardHidden | global::Android.Content.PM.ConfigChanges.Keyboard)]
    public class ManageAccountsView : BaseActivity<ManageAccountsViewModel>
    {
        private FenrevioTextView manageDescription;
        private SettingsAddAccountItem addAccountItem;
        private SettingsAddAccountItem noSecondaryUsers;
        private View midDivider;
        private MvxRecyclerView users;

        private ManageAccountsViewModel.BottomButtonType _bottomButton;
        private int _invitesLeft;

        /// <summary>
        /// Tablets use a separate layout, but both layouts must contain the same view ids that
        /// SetupView looks up.
        /// </summary>
        protected override int LayoutResId => IsTablet ? Resource.Layout.ManageAccountsPageTablet : Resource.Layout.ManageAccountsPage;

        /// <summary>
        /// Resolved from the theme in SetupView; it falls back to the dark add-account icon.
        /// </summary>
        private int addAccountDrawable;

        public ManageAccountsViewModel.BottomButtonType BottomButton
        {
            get { return _bottomButton; }
            // One value sets all three views. None hides the divider and both rows. AddAccount
            // shows the divider and the add row. NoMoreSecondary shows the divider and the
            // no-more-users row.
            set
            {
                _bottomButton = value;
                midDivider.Visibility = value == ManageAccountsViewModel.BottomButtonType.None ? ViewStates.Gone : ViewStates.Visible;
                addAccountItem.Visibility = value == ManageAccountsViewModel.BottomButtonType.AddAccount ? ViewStates.Visible : ViewStates.Gone;
                noSecondaryUsers.Visibility = value == ManageAccountsViewModel.BottomButtonType.NoMoreSecondary ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        public int InvitesLeft
        {
            get { return _invitesLeft; }
            set
            {
                _invitesLeft = value;

                // Only values 1 to 4 change the text. For any other value, such as 0, 5 or a
                // negative number, the stored count changes but the previous description stays.
                switch(value)
                {
                    // One has its own wording. Two to four put a number word into a shared
                    // template, so 3 formats the template with the three string.
                    case 1:
                        addAccountItem.Description = AppStrings.settings_add_account_dynamic_one_description;
                        break;
                    case 2:
                        addAccountItem.Description = string.Format(AppStrings.settings_add_account_dynamic_description, AppStrings.settings_add_account_dynamic_two);
                        break;
                    case 3:
                        addAccountItem.Description = string.Format(AppStrings.settings_add_account_dynamic_description, AppStrings.settings_add_account_dynamic_three);
                        break;
                    case 4:
                        addAccountItem.Description = string.Format(AppStrings.settings_add_account_dynamic_description, AppStrings.settings_add_account_dynamic_four);
                        break;
                }
            }
        }

        protected override void SetupView()
        {
            base.SetupView();


            // Reads the theme's SettingsStyle attributes. If the addAccountIcon attribute is not
            // set, GetResourceId returns the dark icon passed as the default.
            var styledAttrs = ObtainStyledAttributes(Resource.Styleable.SettingsStyle);
            if(styledAttrs != null)
            {
                addAccountDrawable = styledAttrs.GetResourceId(Resource.Styleable.SettingsStyle_addAccountIcon, Resource.Drawable.ic_add_account_dark);
            }
            else
            {
                addAccountDrawable = Resource.Drawable.ic_add_account_dark;
            }
            // The typed array is recycled only when one was obtained; it is not read after this.
            if (styledAttrs != null)
                styledAttrs.Recycle();


            ManageAccountsViewModel.IsPrimaryToRightImageValueConverter iconConverter = new ManageAccountsViewModel.IsPrimaryToRightImageValueConverter();

            Toolbar.TitleText = AppStrings.settings_manage_accounts;

            FenrevioTextView textViewTop = FindViewById<FenrevioTextView>(Resource.Id.accountsTextTop);
            manageDescription = FindViewById<FenrevioTextView>(Resource.Id.manageDescription);
            midDivider = FindViewById<View>(Resource.Id.viewMiddleDivider);
            addAccountItem = FindViewById<SettingsAddAccountItem>(Resource.Id.addAccount);
            noSecondaryUsers = FindViewById<SettingsAddAccountItem>(Resource.Id.noSecondaryUsers);
            users = FindViewById<MvvmCross.Droid.Support.V7.RecyclerView.MvxRecyclerView>(Resource.Id.usersRecyclerView);

            // A RecyclerView shows nothing without a layout manager; this one lays the users out
            // as a vertical list.
            users.SetLayoutManager(new AndroidX.RecyclerView.Widget.LinearLayoutManager(this));

            textViewTop.Text = AppStrings.settings_secondary_users;

            manageDescription.Text = AppStrings.settings_secondary_user_description;

            addAccountItem.LeftImageSource = addAccountDrawable;
            addAccountItem.Title = AppStrings.settings_add_account;
            // The no-more-users row shows only text, so its left icon is hidden.
            noSecondaryUsers.LeftImageView.Visibility = ViewStates.Gone;
            noSecondaryUsers.Title = AppStrings.settings_no_secondary_users;
            noSecondaryUsers.Description = AppStrings.settings_no_secondary_users_description;

            // Bindings are created last because applying them runs the BottomButton and
            // InvitesLeft setters, which use the views found above.
            DoBindingSet();
        }

        private void DoBindingSet()
        {
            var set = this.CreateBindingSet<ManageAccountsView, ManageAccountsViewModel>();

            set.Bind(users).For(v => v.ItemsSource).To(x => x.Users);
            // The adapter gets the activity's binding context so each user row can bind to its own
            // item from Users.
            users.Adapter = new UsersAdapter(BindingContext as global::MvvmCross.Binding.Droid.BindingContext.IMvxAndroidBindingContext);

            set.Bind(this).For(x => x.BottomButton).To(vm => vm.BottomButton);
            
            set.Bind(addAccountItem).For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(addAccountItem)).To(vm => vm.ShowAddUserCmd);
            set.Bind(Toolbar.BackButtonView).For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(Toolbar.BackButtonView)).To(vm => vm.CloseViewModel);

            // This binding names its target property with a string instead of an expression.
            set.Bind(this).For("Message").To(vm => vm.AccountMessage);
            set.Bind(this).For(x => x.InvitesLeft).To(vm => vm.InvitesLeft);

            // Apply pushes the view model's current values, which runs the setters above for the
            // first time.
            set.Apply();
        }

        protected override void DialogClosed(ShireDialogFragment dialogFragment)
        {
            base.DialogClosed(dialogFragment);

            // Runs after any dialog on this screen closes, including the add and remove dialogs.
            ViewModel.CheckUserCount.Execute();
        }

        protected override void CleanUp()
        {
            base.CleanUp();

            // Clearing the adapter releases the list's hold on its adapter and bound items when
            // the view is cleaned up.
            users.SetAdapter(null);
        }
    }
}
