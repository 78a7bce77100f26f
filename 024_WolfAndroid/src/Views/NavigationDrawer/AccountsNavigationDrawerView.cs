/*
 * Shows the accounts drawer as a dialog with the logged-in user and up to four account rows.
 * OnViewCreated looks up each widget, sets its fixed text and icons, and wires every property and
 * click to the view model through one MvvmCross binding set, applied once at the end.
 * SetLayoutDimens sizes and styles the dialog window. ShowSettingsMessage turns a message into a
 * long toast.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Support.V7.Widget;
using Wolf.Android.Controls;
using Wolf.Core.Controls.NavigationDrawer;
using Wolf.Core.Converters;
using Wolf.Core.Interfaces;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.NavigationDrawer;
using MvvmCross.Platform.Converters;
using Shire.Android.Controls;
using Shire.Core.Converters;

using Android.App;
using Android.Widget;

using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;

namespace Wolf.Android.Views.NavigationDrawer
{
    public class AccountsNavigationDrawerView : BaseNavigationDrawerView<AccountsNavigationDrawerViewModel>, ISettingsMessage
    {

		protected override int LayoutId => Resource.Layout.accounts_navigation_drawer_layout;

		protected override void SetLayoutDimens()
        {
            // The width comes from measuredWidthPx, and -1 is Android's MATCH_PARENT, so the
            // dialog fills the window's full height.
            Dialog?.Window?.SetLayout(measuredWidthPx, -1);
            Dialog?.Window?.SetBackgroundDrawableResource(Resource.Drawable.white_with_corner_radius_background);
        }
		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
            base.OnViewCreated(view, savedInstanceState);

			// Built from the primary-user title and an empty string, so the UserNActive flags
			// decide whether a row shows that title or no description.
			var hasLoggedInUserToVis = new BoolStringValueConverter(
				AppStrings.primary_user_title,
				string.Empty
			);

			// Bindings declared on this set take effect only when set.Apply runs at the end of the
			// method.
			var set = this.CreateBindingSet<AccountsNavigationDrawerView, AccountsNavigationDrawerViewModel>();

		    var userInfoTitle = view.FindViewById<FenrevioTextView>(Resource.Id.user_info_title);
			userInfoTitle.Text = AppStrings.toolbar_popup_accounts_title;
			var avatar = view.FindViewById<AvatarImage>(Resource.Id.avatar_image_view);
		    set.Bind(avatar).For(x => x.User).To(vm => vm.LoggedInUser);
			var accountsName = view.FindViewById<FenrevioTextView>(Resource.Id.accounts_name_text_view);
			var accountsName2 = view.FindViewById<FenrevioTextView>(Resource.Id.accounts_name_text_view_2);
			var accountsNameLayout = view.FindViewById<FrameLayout>(Resource.Id.accounts_name_layout);
			var disableClickView = view.FindViewById<View>(Resource.Id.disable_click_view);
			var user1MenuItem = view.FindViewById<UserAccountMenuItemView>(Resource.Id.user_account_1_menu_item);
			var user2MenuItem = view.FindViewById<UserAccountMenuItemView>(Resource.Id.user_account_2_menu_item);
			var user3MenuItem = view.FindViewById<UserAccountMenuItemView>(Resource.Id.user_account_3_menu_item);
			var user4MenuItem = view.FindViewById<UserAccountMenuItemView>(Resource.Id.user_account_4_menu_item);
			var returnToToolbarMenuItemButton = view.FindViewById<ImageButton>(Resource.Id.drawer_close_button);
			var addAccountMenuItem = view.FindViewById<NavigationDrawerMenuItem>(Resource.Id.add_account_menu_item);
			var logoutOrReturnToLoggedInUser = view.FindViewById<NavigationDrawerMenuItem>(Resource.Id.logout_menu_item);

			addAccountMenuItem.Title = AppStrings.toolbar_popup_add_account_title;

			addAccountMenuItem.Subtitle = null;
			// Only the first row shows a checkmark; the other three rows show a switch-user
			// button.
			user1MenuItem.RightImageType = UserViewRightImageType.Checkmark;
			user2MenuItem.RightImageType = UserViewRightImageType.SwitchUserButton;
			user3MenuItem.RightImageType = UserViewRightImageType.SwitchUserButton;
			user4MenuItem.RightImageType = UserViewRightImageType.SwitchUserButton;

			set.Bind(accountsName).For(x => x.Text).To(vm => vm.FullName);
			set.Bind(accountsName2).For(x => x.Text).To(vm => vm.Username);
			// The "Visibility" converter maps HasLoggedInUser to a view visibility, so the avatar
			// and both name lines hide together when no user is logged in.
			set.Bind(avatar).For(x => x.Visibility).To(vm => vm.HasLoggedInUser).WithConversion("Visibility", null);
			set.Bind(accountsName).For(x => x.Visibility).To(vm => vm.HasLoggedInUser).WithConversion("Visibility", null);
			set.Bind(accountsName2).For(x => x.Visibility).To(vm => vm.HasLoggedInUser).WithConversion("Visibility", null);

			// Tapping the name area and tapping the close button both run AccountsButtonClicked.
			set.Bind(accountsNameLayout).For(MvxBindingHelpers.ClickEvent(accountsNameLayout)).To(vm => vm.AccountsButtonClicked);
			// SwipeLeft is a custom binding target on the overlay view, so a left swipe there runs
			// CloseViewModel.
			set.Bind(disableClickView).For("SwipeLeft").To(vm => vm.CloseViewModel);
			set.Bind(logoutOrReturnToLoggedInUser).For(MvxBindingHelpers.ClickEvent(logoutOrReturnToLoggedInUser)).To(vm => vm.LogInOrLogOut);
			// One command, LogInOrLogOut, serves both actions, while the converter switches the
			// title between the logout and login strings as HasLoggedInUser changes.
			set.Bind(logoutOrReturnToLoggedInUser).For(x => x.Title).To(vm => vm.HasLoggedInUser).WithConversion(new BoolToStringConverter(AppStrings.toolbar_popup_logout, AppStrings.toolbar_popup_login, AppStrings.toolbar_popup_logout), null);

			set.Bind(user1MenuItem).For(x => x.User).To(vm => vm.User1);
			set.Bind(user2MenuItem).For(x => x.User).To(vm => vm.User2);
			set.Bind(user3MenuItem).For(x => x.User).To(vm => vm.User3);
			set.Bind(user4MenuItem).For(x => x.User).To(vm => vm.User4);

			set.Bind(user1MenuItem).For(x => x.DescriptionText).To(vm => vm.User1Active).WithConversion(hasLoggedInUserToVis, null);
			set.Bind(user2MenuItem).For(x => x.DescriptionText).To(vm => vm.User2Active).WithConversion(hasLoggedInUserToVis, null);
			set.Bind(user3MenuItem).For(x => x.DescriptionText).To(vm => vm.User3Active).WithConversion(hasLoggedInUserToVis, null);
			set.Bind(user4MenuItem).For(x => x.DescriptionText).To(vm => vm.User4Active).WithConversion(hasLoggedInUserToVis, null);

			// Rows two to four are hidden while their user is null. Row one has no visibility
			// binding and is always shown.
			set.Bind(user2MenuItem).For(x => x.Visibility).To(vm => vm.User2).WithConversion("Visibility", null);
			set.Bind(user3MenuItem).For(x => x.Visibility).To(vm => vm.User3).WithConversion("Visibility", null);
			set.Bind(user4MenuItem).For(x => x.Visibility).To(vm => vm.User4).WithConversion("Visibility", null);
			// The add-account row appears only while AllowAdding is true.
			set.Bind(addAccountMenuItem).For(x => x.Visibility).To(vm => vm.AllowAdding).WithConversion("Visibility", null);

			set.Bind(addAccountMenuItem).For(MvxBindingHelpers.ClickEvent(addAccountMenuItem)).To(vm => vm.AddAccountClicked);
			set.Bind(returnToToolbarMenuItemButton).For(MvxBindingHelpers.ClickEvent(returnToToolbarMenuItemButton)).To(vm => vm.AccountsButtonClicked);

			// The command parameter is read from ViewModel once, when this line runs, rather than
			// bound, so ViewModel must already be set at this point.
			set.Bind(user1MenuItem).For(MvxBindingHelpers.ClickEvent(user1MenuItem)).To(vm => vm.SwitchUserClicked).CommandParameter(ViewModel.User1);
			set.Bind(user2MenuItem).For(MvxBindingHelpers.ClickEvent(user2MenuItem)).To(vm => vm.SwitchUserClicked).CommandParameter(ViewModel.User2);
			set.Bind(user3MenuItem).For(MvxBindingHelpers.ClickEvent(user3MenuItem)).To(vm => vm.SwitchUserClicked).CommandParameter(ViewModel.User3);
			set.Bind(user4MenuItem).For(MvxBindingHelpers.ClickEvent(user4MenuItem)).To(vm => vm.SwitchUserClicked).CommandParameter(ViewModel.User4);
			set.Apply();
		}

        /// <summary>
        /// Completes at once after showing the toast, so a caller that awaits it does not wait for
        /// the toast to disappear.
        /// </summary>
        public Task ShowSettingsMessage(string message)
        {
            Toast.MakeText(Activity, message, ToastLength.Long).Show();
            return Task.CompletedTask;
        }

		/// <summary>
		/// Empty: this view keeps no state of its own to release.
		/// </summary>
		protected override void CleanUp()
		{
		}
	}
}
