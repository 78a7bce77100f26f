/*
 * Builds the navigation drawer's content on top of BaseContentView using MvvmCross bindings: a
 * header (avatar, full name, username) and a column of menu items, separators and a manual start
 * button, each bound to NavigationContentViewModel. OnViewCreated finds each view, sets static
 * titles and adds visibility, opacity, clickability and click-command bindings to one binding set,
 * which only takes effect when Apply runs after all Initialize methods. OnActivityCreated then
 * reads the fields those methods filled to choose single- or multi-line header margins and start
 * the avatar's slide animation, while OnAnimationUpdate moves the other views. CleanUp detaches
 * handlers and disposes the cached views.
 */
using System;
using Android.Animation;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;
using System.Linq.Expressions;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Converters;
using Shire.Core.Converters;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.NavigationDrawer;
using Wolf.Android.Controls;
using Shire.Android.Controls;
using Shire.Android.Util;
using Shire.Core.ShireMvx;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using MvvmCross.Core.ViewModels;
using fenreVio.Extensions.Android;

namespace Wolf.Android.Views.NavigationDrawer
{
    public class NavigationContentView : BaseContentView<NavigationContentViewModel>
    {
        #region Properties

        /// <summary>
        /// Layout resource inflated for this view, and where every Resource.Id lookup below is
        /// expected to be found.
        /// </summary>
        protected override int LayoutId => Resource.Layout.nav_content;
        /// <summary>
        /// Opts into the base class animator, whose frames arrive in OnAnimationUpdate below; the
        /// avatar runs its own separate animator.
        /// </summary>
        protected override bool UseBaseAnimator => true;

        /// <summary>
        /// Shared by the base animator and avatarAnimator. It reads ViewModel, so it must not be
        /// used before OnViewCreated has set one.
        /// </summary>
        protected override int AnimationDurationMS
        {
            get
            {
                // 250 ms when the view model asks for an animated transition; 0 makes each
                // animator finish at once, so views land on their end margins with no visible
                // motion.
                return ViewModel.AnimateTransition ? 250 : 0;
            }
        }

        #endregion

        #region Constants

        /// <summary>
        /// Opacity of an item that can be used.
        /// </summary>
        private const float DefaultNavItemAlpha = 1;
        /// <summary>
        /// Opacity of an item that needs the internet while offline. Both values go to
        /// BoolToFloatValueConverter, full value first, in every internet-related Alpha binding
        /// below.
        /// </summary>
        private const float GreyedOutNavItemAlpha = 0.3f;

        #endregion

        #region Widgets

        /// <summary>
        /// Header views. All three are bound to ShowProfile, so tapping any part of the header
        /// opens the profile.
        /// </summary>
        private AvatarImage avatar;
        private FenrevioTextView fullname;
        private FenrevioTextView username;

        /// <summary>
        /// Menu items are kept in fields, not locals, so OnAnimationUpdate can shift their margins
        /// and CleanUp can dispose them.
        /// </summary>
        private NavigationDrawerMenuItem myAccount;
        private NavigationDrawerMenuItem otherAccounts;
        private NavigationDrawerMenuItem bluetoothAccessories;
        private NavigationDrawerMenuItem bleWifi;
        private NavigationDrawerMenuItem lockScreen;
        private NavigationDrawerMenuItem settings;
        private NavigationDrawerMenuItem appearance;
        private NavigationDrawerMenuItem feedback;
        private NavigationDrawerMenuItem whatsnew;
        private NavigationDrawerMenuItem help;
        private NavigationDrawerMenuItem loginLogout;
        private NavigationDrawerMenuItem inviteUsers;
        private NavigationDrawerMenuItem switchProfile;
        private NavigationDrawerMenuItem membership;
        private NavigationDrawerMenuItem shopAccessories;

        /// <summary>
        /// Separators between menu groups. Each one's visibility follows a view model flag, so a
        /// group's divider disappears together with that group.
        /// </summary>
        private View accountOptionsSeparator;
        private View deviceSettingsSeparator;
        private View feedbackSeparator;
        private View shopItemsSeparator;

        /// <summary>
        /// Kept so CleanUp can detach ScrollView_ScrollEventHandler; the handler also reads its
        /// ScrollY.
        /// </summary>
        private NavigationScrollView scrollView;
        /// <summary>
        /// Header container whose elevation the scroll handler changes.
        /// </summary>
        private LinearLayout userProfile;

        private FenrevioButton manualStartButton;

        #endregion

        #region Converters

        /// <summary>
        /// One instance shared by most Visibility bindings, which turn a view model bool into a
        /// view visibility; the manual start button creates its own.
        /// </summary>
        VisibilityGoneValueConverter visibilityGoneValueConverter = new VisibilityGoneValueConverter();

        #endregion

        #region Animators

        /// <summary>
        /// Slides the avatar's top margin up by 10 pixels; built and started in OnActivityCreated.
        /// </summary>
        private ValueAnimator avatarAnimator;

        #endregion

        #region Lifecycle

        /// <summary>
        /// Runs before OnActivityCreated, which relies on the avatar, fullname and bleWifi fields
        /// assigned here.
        /// </summary>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // If the framework has not supplied a view model yet, one is loaded directly; the
            // Initialize methods below read ViewModel properties straight away.
            if (ViewModel == null)
            {
                ViewModel = LoadViewModel();
            }

            // Every Bind call below only records a binding in this set; nothing is connected until
            // Apply.
            var bindingSet = this.CreateBindingSet<NavigationContentView, NavigationContentViewModel>();

            userProfile = view.FindViewById<LinearLayout>(Resource.Id.nav_content_user_profile);

            avatar = view.FindViewById<AvatarImage>(Resource.Id.nav_content_user_profile_image);
            bindingSet.Bind(avatar).For(x => x.User).To(vm => vm.LoggedInUser);

            fullname = view.FindViewById<FenrevioTextView>(Resource.Id.nav_content_user_profile_name);
            bindingSet.Bind(fullname).For(x => x.Text).To(vm => vm.FullName);

            username = view.FindViewById<FenrevioTextView>(Resource.Id.nav_content_user_profile_username);
            bindingSet.Bind(username).For(x => x.Text).To(vm => vm.Username);

            bindingSet.Bind(avatar)
                .For(avatar.ClickEvent())
                .To(vm => vm.ShowProfile);

            bindingSet.Bind(fullname)
                .For(fullname.ClickEvent())
                .To(vm => vm.ShowProfile);

            bindingSet.Bind(username)
                .For(username.ClickEvent())
                .To(vm => vm.ShowProfile);

            // Each Initialize method looks up its view by id, stores it in a field and adds
            // bindings to the same set. Most menu items are skipped quietly when their view is not
            // in the layout.
            InitializeMyAccountItem(view, bindingSet);
            InitializeOtherAccountsItem(view, bindingSet);
            InitializeShopItemsSeparator(view, bindingSet);
            InitializeStoreItems(view, bindingSet);
            InitializeSwitchProfileItem(view, bindingSet);
            InitializeInviteUsersItem(view, bindingSet);
            InitializeMembershipItem(view, bindingSet);
            InitializeAccountOptionsSeparator(view, bindingSet);
            InitializeBluetoothAccessoriesItem(view, bindingSet);
            InitializeBleWifiItem(view, bindingSet);
            InitializeLockScreenItem(view, bindingSet);
            InitializeSettingsItem(view, bindingSet);
            InitializeAppearanceItem(view, bindingSet);
            InitializeDeviceSettingsSeparator(view, bindingSet);
            InitializeFeedbackItem(view, bindingSet);
            InitializeWhatsNewItem(view, bindingSet);
            InitializeHelpItem(view, bindingSet);
            InitializeFeedbackSeparator(view, bindingSet);
            InitializeLoginLogoutItem(view, bindingSet);
            IntializeManualStartButton(view, bindingSet);

            // Activates every binding recorded above in one step, pushing the current view model
            // values into the views.
            bindingSet.Apply();

            scrollView = view.FindViewById<NavigationScrollView>(Resource.Id.nav_content_scroll_view);
            // Removing before adding keeps one subscription even if OnViewCreated runs again for
            // the same scroll view.
            scrollView.ScrollEventHandler -= ScrollView_ScrollEventHandler;
            scrollView.ScrollEventHandler += ScrollView_ScrollEventHandler;

        }

        #endregion

        #region Binding Ramps

        /// <summary>
        /// The shop item needs the internet: its Alpha and Clickable both follow
        /// ConnectedToInternet, so offline it is dimmed and ignores taps. Its visibility follows
        /// ShowShopSection, the same flag as shopItemsSeparator.
        /// </summary>
        private void InitializeStoreItems(View view, MvxFluentBindingDescriptionSet<NavigationContentView, NavigationContentViewModel> bindingSet)
        {
            shopAccessories = view.FindViewById<NavigationDrawerMenuItem>(Resource.Id.nav_item_shop_accessories);
            shopAccessories.Title = AppStrings.shop_accessories;
            shopAccessories.Subtitle = string.Empty;

            //Shop Items
            bindingSet.Bind(shopAccessories)
                .For(e => e.Alpha)
                .To(vm => vm.ConnectedToInternet)
                .WithConversion(new BoolToFloatValueConverter(DefaultNavItemAlpha, GreyedOutNavItemAlpha), null);

            bindingSet.Bind(shopAccessories)
                .For(e => e.Clickable)
                .To(vm => vm.ConnectedToInternet);

            bindingSet.Bind(shopAccessories)
                .For("Visibility")
                .To(vm => vm.ShowShopSection)
                .WithConversion(visibilityGoneValueConverter, null);

            bindingSet.Bind(shopAccessories)
               .For(shopAccessories.ClickEvent())
               .To(x => x.ShopAccessoriesClicked);
        }

        /// <summary>
        /// Gives the header a shadow only while the list is scrolled. ScrollY 0 gives elevation 0
        /// so the header sits flat; ScrollY 12 gives elevation 5 so the header appears raised above
        /// the scrolled items.
        /// </summary>
        private void ScrollView_ScrollEventHandler(object sender, NavigationScrollEventArgs e)
        {
            // CleanUp sets scrollView to null, so a late scroll event must not reach it.
            if (scrollView == null || userProfile == null)
                return;

            if (scrollView.ScrollY <= 0)
            {
                userProfile.Elevation = 0f;
            }
            else
            {
                userProfile.Elevation = 5f;
            }
        }

        /// <summary>
        /// Profile entry: shown only while a user is logged in, dimmed and not clickable offline,
        /// and opens the same ShowProfile command as the header.
        /// </summary>
        private void InitializeMyAccountItem(View view, MvxFluentBindingDescriptionSet<NavigationContentView, NavigationContentViewModel> bindingSet)
        {
            myAccount = view.FindViewById<NavigationDrawerMenuItem>(Resource.Id.nav_item_my_account);
            if (myAccount != null)
            {
                myAccount.Title = AppStrings.profile;
                myAccount.Subtitle = string.Empty;

                bindingSet.Bind(myAccount)
                .For("Visibility")
                .To(vm => vm.HasLoggedInUser)
                .WithConversion(visibilityGoneValueConverter, null);

                //Internet related
                bindingSet.Bind(myAccount)
                .For(e => e.Alpha)
                .To(vm => vm.ConnectedToInternet)
                .WithConversion(new BoolToFloatValueConverter(DefaultNavItemAlpha, GreyedOutNavItemAlpha), null);

                bindingSet.Bind(myAccount)
                    .For(e => e.Clickable)
                    .To(vm => vm.ConnectedToInternet);

                bindingSet.Bind(myAccount)
                    .For(myAccount.ClickEvent())
                    .To(x => x.ShowProfile);
            }
        }

        /// <summary>
        /// Visibility follows IsSwitchProfileVisible; the item is greyed and not clickable while
        /// ConnectedToInternet is false.
        /// </summary>
        private void InitializeSwitchProfileItem(View view, MvxFluentBindingDescriptionSet<NavigationContentView, NavigationContentViewModel> bindingSet)
        {
            switchProfile = view.FindViewById<NavigationDrawerMenuItem>(Resource.Id.nav_item_switch_profile);
            if (switchProfile != null)
            {
                switchProfile.Title = AppStrings.switch_profile;
                switchProfile.Subtitle = string.Empty;

                bindingSet.Bind(switchProfile)
                .For("Visibility")
                .To(vm => vm.IsSwitchProfileVisible)
                .WithConversion(visibilityGoneValueConverter, null);

                //Internet related
                bindingSet.Bind(switchProfile)
                .For(e => e.Alpha)
                .To(vm => vm.ConnectedToInternet)
                .WithConversion(new BoolToFloatValueConverter(DefaultNavItemAlpha, GreyedOutNavItemAlpha), null);

                bindingSet.Bind(switchProfile)
                   .For(e => e.Clickable)
                   .To(vm => vm.ConnectedToInternet);

                bindingSet.Bind(switchProfile)
                    .For(switchProfile.ClickEvent())
                    .To(x => x.SwitchProfileClickedCommand);
            }
        }

        /// <summary>
        /// Same pattern as the other online-only items, with visibility taken from
        /// IsOtherAccountsVisible.
        /// </summary>
        private void InitializeOtherAccountsItem(View view, MvxFluentBindingDescriptionSet<NavigationContentView, NavigationContentViewModel> bindingSet)
        {
            otherAccounts = view.FindViewById<NavigationDrawerMenuItem>(Resource.Id.nav_item_other_accounts);
            if (otherAccounts != null)
            {
                otherAccounts.Title = AppStrings.other_accounts;
                otherAccounts.Subtitle = string.Empty;

                bindingSet.Bind(otherAccounts)
                .For("Visibility")
                .To(vm => vm.IsOtherAccountsVisible)
                .WithConversion(visibilityGoneValueConverter, null);

                //Internet related
                bindingSet.Bind(otherAccounts)
                .For(e => e.Alpha)
                .To(vm => vm.ConnectedToInternet)
                .WithConversion(new BoolToFloatValueConverter(DefaultNavItemAlpha, GreyedOutNavItemAlpha), null);

                bindingSet.Bind(otherAccounts)
                   .For(e => e.Clickable)
                   .To(vm => vm.ConnectedToInternet);

                bindingSet.Bind(otherAccounts)
                    .For(otherAccounts.ClickEvent())
                    .To(x => x.OtherAccountsClicked);

            }
        }

        /// <summary>
        /// Shown only when IsBuiltInCoachPlusUser is true; offline it is dimmed and not clickable.
        /// </summary>
        private void InitializeInviteUsersItem(View view, MvxFluentBindingDescriptionSet<NavigationContentView, NavigationContentViewModel> bindingSet)
        {
            inviteUsers = view.FindViewById<NavigationDrawerMenuItem>(Resource.Id.nav_item_invite_users);
            if (inviteUsers != null)
            {
                inviteUsers.Title = AppStrings.invite_users;
                inviteUsers.Subtitle = string.Empty;

                bindingSet.Bind(inviteUsers)
                .For("Visibility")
                .To(vm => vm.IsBuiltInCoachPlusUser)
                .WithConversion(visibilityGoneValueConverter, null);

                //Internet related
                bindingSet.Bind(inviteUsers)
                .For(e => e.Alpha)
                .To(vm => vm.ConnectedToInternet)
                .WithConversion(new BoolToFloatValueConverter(DefaultNavItemAlpha, GreyedOutNavItemAlpha), null);

                bindingSet.Bind(inviteUsers)
                   .For(e => e.Clickable)
                   .To(vm => vm.ConnectedToInternet);

                bindingSet.Bind(inviteUsers)
                    .For(inviteUsers.ClickEvent())
                    .To(x => x.InviteUsersClickedCommand);
            }
        }

        /// <summary>
        /// Besides the usual visibility and internet bindings, the item carries a label set once to
        /// the upgrade text, and ShowUpgradeButton decides whether that label is displayed.
        /// </summary>
        private void InitializeMembershipItem(View view, MvxFluentBindingDescriptionSet<NavigationContentView, NavigationContentViewModel> bindingSet)
        {
            membership = view.FindViewById<NavigationDrawerMenuItem>(Resource.Id.nav_item_membership);
            if (membership != null)
            {
                membership.Title = AppStrings.settings_myprofile_membership;
                membership.LabelText = AppStrings.settings_myprofile_membership_upgrade;
                membership.Subtitle = string.Empty;

                bindingSet.Bind(membership)
                .For("Visibility")
                .To(vm => vm.ShowMembership)
                .WithConversion(visibilityGoneValueConverter, null);

                bindingSet.Bind(membership).For(x => x.LabelVisible).To(vm => vm.ShowUpgradeButton);

                //Internet related
                bindingSet.Bind(membership)
                .For(e => e.Alpha)
                .To(vm => vm.ConnectedToInternet)
                .WithConversion(new BoolToFloatValueConverter(DefaultNavItemAlpha, GreyedOutNavItemAlpha), null);

                bindingSet.Bind(membership)
                   .For(e => e.Clickable)
                   .To(vm => vm.ConnectedToInternet);

                bindingSet.Bind(membership)
                    .For(membership.ClickEvent())
                    .To(x => x.MembershipClickedCommand);
            }
        }

        /// <summary>
        /// Visibility follows HasLoggedInUserNonClub, the same flag that controls the bleWifi item.
        /// </summary>
        private void InitializeAccountOptionsSeparator(View view, MvxFluentBindingDescriptionSet<NavigationContentView, NavigationContentViewModel> bindingSet)
        {
            accountOptionsSeparator = view.FindViewById<View>(Resource.Id.nav_item_account_separator);
            bindingSet.Bind(accountOptionsSeparator)
                .For("Visibility")
                .To(vm => vm.HasLoggedInUserNonClub)
                .WithConversion(visibilityGoneValueConverter, null);
        }

        /// <summary>
        /// Follows ShowShopSection so it hides together with the shop item.
        /// </summary>
        private void InitializeShopItemsSeparator(View view, MvxFluentBindingDescriptionSet<NavigationContentView, NavigationContentViewModel> bindingSet)
        {
            shopItemsSeparator = view.FindViewById<View>(Resource.Id.nav_item_shop_items_separator);

            bindingSet.Bind(shopItemsSeparator)
                .For("Visibility")
                .To(vm => vm.ShowShopSection)
                .WithConversion(visibilityGoneValueConverter, null);
        }

        /// <summary>
        /// Works offline, so it has no Alpha or Clickable bindings. BadgeText and BadgeVisible show
        /// the accessory count from the view model.
        /// </summary>
        private void InitializeBluetoothAccessoriesItem(View view, MvxFluentBindingDescriptionSet<NavigationContentView, NavigationContentViewModel> bindingSet)
        {
            bluetoothAccessories = view.FindViewById<NavigationDrawerMenuItem>(Resource.Id.nav_item_bluetooth_accessories);
            if (bluetoothAccessories != null)
            {
                bluetoothAccessories.Title = AppStrings.nav_item_bluetooth_accessories;
                bluetoothAccessories.Subtitle = string.Empty;

                bindingSet.Bind(bluetoothAccessories).For(v => v.BadgeText).To(vm => vm.BluetoothAccessoriesCountText);
                bindingSet.Bind(bluetoothAccessories).For(v => v.BadgeVisible).To(vm => vm.ShowBluetoothAccessoriesBadge);

                bindingSet.Bind(bluetoothAccessories)
                .For("Visibility")
                .To(vm => vm.ShowBluetoothAccessoriesButton)
                .WithConversion(visibilityGoneValueConverter, null);

                bindingSet.Bind(bluetoothAccessories)
                    .For(bluetoothAccessories.ClickEvent())
                    .To(x => x.BluetoothAccessoriesButtonClicked);
            }
        }

        /// <summary>
        /// Serves as either a Bluetooth pairing item or a Wi-Fi item, chosen once from
        /// IsShowingWifiButton when the view is created; the choice is read, not bound, so a later
        /// change to that flag does not re-title the item until the view is built again.
        /// </summary>
        private void InitializeBleWifiItem(View view, MvxFluentBindingDescriptionSet<NavigationContentView, NavigationContentViewModel> bindingSet)
        {
            bleWifi = view.FindViewById<NavigationDrawerMenuItem>(Resource.Id.nav_item_ble_wifi);

            if (bleWifi != null)
            {
                //bluetooth
                if(!ViewModel.IsShowingWifiButton)
                {
                    // In Bluetooth mode the item is online-only, dimmed and not clickable while
                    // offline.
                    bleWifi.Title = AppStrings.pair_dialog_title;
                    bleWifi.Subtitle = string.Empty;
                    bindingSet
                    .Bind(bleWifi)
                    .For(e => e.Alpha)
                    .To(vm => vm.ConnectedToInternet)
                    .WithConversion(new BoolToFloatValueConverter(DefaultNavItemAlpha, GreyedOutNavItemAlpha), null);

                    bindingSet
                    .Bind(bleWifi)
                    .For(e => e.Clickable)
                    .To(vm => vm.ConnectedToInternet);
                }
                else 
                {
                    // In Wi-Fi mode the item gets a subtitle and a Wi-Fi icon and has no
                    // internet-based Alpha or Clickable bindings.
                    bleWifi.Title = AppStrings.toolbar_popup_wifi_title;
                    bleWifi.Subtitle = AppStrings.toolbar_popup_wifi_subtitle;
                    bleWifi.MainIcon.SetImageResource(Resource.Drawable.ic_wifi);
                }

                // Both modes share this visibility rule and the same BleWifiButtonClicked command.
                bindingSet.Bind(bleWifi)
                .For("Visibility")
                .To(vm => vm.HasLoggedInUserNonClub)
                .WithConversion(visibilityGoneValueConverter, null);

                bindingSet.Bind(bleWifi)
                    .For(bleWifi.ClickEvent())
                    .To(x => x.BleWifiButtonClicked);
            }
        }

        /// <summary>
        /// No internet bindings; visibility comes from ShowLockScreenButton.
        /// </summary>
        private void InitializeLockScreenItem(View view, MvxFluentBindingDescriptionSet<NavigationContentView, NavigationContentViewModel> bindingSet)
        {
            lockScreen = view.FindViewById<NavigationDrawerMenuItem>(Resource.Id.nav_item_lock_screen);
            if (lockScreen != null)
            {
                lockScreen.Title = AppStrings.toolbar_popup_lock_screen_title;
                lockScreen.Subtitle = string.Empty;

                bindingSet.Bind(lockScreen)
                    .For(lockScreen.ClickEvent())
                    .To(x => x.LockScreenButtonClicked);

                bindingSet.Bind(lockScreen)
                .For("Visibility")
                .To(vm => vm.ShowLockScreenButton)
                .WithConversion(visibilityGoneValueConverter, null);
            }
        }

        /// <summary>
        /// Has no visibility or internet bindings, so it stays shown and clickable whenever it
        /// exists in the layout.
        /// </summary>
        private void InitializeSettingsItem(View view, MvxFluentBindingDescriptionSet<NavigationContentView, NavigationContentViewModel> bindingSet)
        {
            settings = view.FindViewById<NavigationDrawerMenuItem>(Resource.Id.nav_item_settings);
            if (settings != null)
            {
                settings.Title = AppStrings.toolbar_popup_settings_title;
                settings.Subtitle = string.Empty;

                bindingSet.Bind(settings)
                .For(settings.ClickEvent())
                .To(x => x.SettingsButtonClicked);
            }
        }

        /// <summary>
        /// No internet bindings; visibility comes from ShowAppearanceButton.
        /// </summary>
        private void InitializeAppearanceItem(View view, MvxFluentBindingDescriptionSet<NavigationContentView, NavigationContentViewModel> bindingSet)
        {
            appearance = view.FindViewById<NavigationDrawerMenuItem>(Resource.Id.nav_item_appearance);
            if (appearance != null)
            {
                appearance.Title = AppStrings.appearance;
                appearance.Subtitle = string.Empty;

                bindingSet.Bind(appearance)
                .For(appearance.ClickEvent())
                .To(x => x.AppearanceButtonClicked);

                bindingSet.Bind(appearance)
                .For("Visibility")
                .To(vm => vm.ShowAppearanceButton)
                .WithConversion(visibilityGoneValueConverter, null);
            }
        }

        /// <summary>
        /// Follows HasLoggedInUser, like feedbackSeparator and the profile item.
        /// </summary>
        private void InitializeDeviceSettingsSeparator(View view, MvxFluentBindingDescriptionSet<NavigationContentView, NavigationContentViewModel> bindingSet)
        {
            deviceSettingsSeparator = view.FindViewById<View>(Resource.Id.nav_item_device_setting_separator);

            bindingSet.Bind(deviceSettingsSeparator)
                .For("Visibility")
                .To(vm => vm.HasLoggedInUser)
                .WithConversion(visibilityGoneValueConverter, null);
        }

        /// <summary>
        /// No internet bindings; visibility comes from IsWhatsNewItemVisible.
        /// </summary>
        private void InitializeWhatsNewItem(View view, MvxFluentBindingDescriptionSet<NavigationContentView, NavigationContentViewModel> bindingSet)
        {
            whatsnew = view.FindViewById<NavigationDrawerMenuItem>(Resource.Id.nav_item_whats_new);
            if (whatsnew != null)
            {
                whatsnew.Title = AppStrings.whats_new;
                whatsnew.Subtitle = string.Empty;

                bindingSet.Bind(whatsnew)
                .For(whatsnew.ClickEvent())
                .To(x => x.WhatsNewButtonClicked);

                bindingSet.Bind(whatsnew)
                .For("Visibility")
                .To(vm => vm.IsWhatsNewItemVisible)
                .WithConversion(visibilityGoneValueConverter, null);
            }
        }

        /// <summary>
        /// Online-only: dimmed and not clickable while ConnectedToInternet is false. It has no
        /// visibility binding.
        /// </summary>
        private void InitializeFeedbackItem(View view, MvxFluentBindingDescriptionSet<NavigationContentView, NavigationContentViewModel> bindingSet)
        {
            feedback = view.FindViewById<NavigationDrawerMenuItem>(Resource.Id.nav_item_feedback);
            if (feedback != null)
            {
                feedback.Title = AppStrings.feedback_title;
                feedback.Subtitle = string.Empty;

                //Internet related
                bindingSet.Bind(feedback)
                .For(e => e.Alpha)
                .To(vm => vm.ConnectedToInternet)
                .WithConversion(new BoolToFloatValueConverter(DefaultNavItemAlpha, GreyedOutNavItemAlpha), null);
                bindingSet.Bind(feedback)
                   .For(e => e.Clickable)
                   .To(vm => vm.ConnectedToInternet);

                bindingSet.Bind(feedback)
                .For(feedback.ClickEvent())
                .To(x => x.FeedbackButtonClicked);

            }
        }

        /// <summary>
        /// The help item is hidden in robo-run mode or on a strength mirror device. A service that
        /// cannot be resolved counts as that mode being off.
        /// </summary>
        private void InitializeHelpItem(View view, MvxFluentBindingDescriptionSet<NavigationContentView, NavigationContentViewModel> bindingSet)
        {
            help = view.FindViewById<NavigationDrawerMenuItem>(Resource.Id.nav_item_help);

            // The out variable named settings is a local that hides the settings field inside this
            // method.
            if ((Mvx.TryResolve(out ILocalSettings settings) && settings.IsRoboRunMode)
                || (Mvx.TryResolve(out IDeviceInformation di) && di.IsStrengthMirror))
            {
                if (help != null) help.Visibility = ViewStates.Gone;
                // Returning early leaves help with no bindings at all, so nothing later can make
                // it visible again.
                return;
            }

            if (help != null)
            {
                help.Title = AppStrings.help;
                help.Subtitle = string.Empty;

                //Internet related
                bindingSet.Bind(help)
                .For(e => e.Alpha)
                .To(vm => vm.ConnectedToInternet)
                .WithConversion(new BoolToFloatValueConverter(DefaultNavItemAlpha, GreyedOutNavItemAlpha), null);
                bindingSet.Bind(help)
                   .For(e => e.Clickable)
                   .To(vm => vm.ConnectedToInternet);

                bindingSet.Bind(help)
                .For(help.ClickEvent())
                .To(x => x.HelpButtonClicked);
            }
        }

        private void InitializeFeedbackSeparator(View view, MvxFluentBindingDescriptionSet<NavigationContentView, NavigationContentViewModel> bindingSet)
        {
            feedbackSeparator = view.FindViewById<View>(Resource.Id.nav_item_feedback_separator);

            bindingSet.Bind(feedbackSeparator)
                .For("Visibility")
                .To(vm => vm.HasLoggedInUser)
                .WithConversion(visibilityGoneValueConverter, null);
        }

        /// <summary>
        /// Hidden in robo-run mode, in the same way as help. When ILocalSettings cannot be resolved
        /// the item is shown.
        /// </summary>
        private void InitializeLoginLogoutItem(View view, MvxFluentBindingDescriptionSet<NavigationContentView, NavigationContentViewModel> bindingSet)
        {
            loginLogout = view.FindViewById<NavigationDrawerMenuItem>(Resource.Id.nav_item_login_logout);

            //Don't show this in robo run
            if (Mvx.TryResolve(out ILocalSettings settings))
            {
                if (settings.IsRoboRunMode)
                {
                    if (loginLogout != null) loginLogout.Visibility = ViewStates.Gone;
                    return;
                }
            }

            if (loginLogout != null)
            {
                // One command, LogInOrLogOut, handles both actions.
                bindingSet.Bind(loginLogout).For(loginLogout.ClickEvent()).To(x => x.LogInOrLogOut);

                // Icon and title are picked once from HasLoggedInUser, not bound, so they show the
                // state at creation. For example, with a logged-in user the item reads logout and
                // shows the sign-out icon.
                loginLogout.MainIcon.SetImageResource(ViewModel.HasLoggedInUser ? Resource.Drawable.ic_signout : Resource.Drawable.ic_signin);
                loginLogout.Title = ViewModel.HasLoggedInUser ? AppStrings.logout : AppStrings.toolbar_popup_login;
            }
        }

        /// <summary>
        /// Sets up the manual start button with an upper-cased label and the StartManualWorkout
        /// command.
        /// </summary>
        private void IntializeManualStartButton(View view, MvxFluentBindingDescriptionSet<NavigationContentView, NavigationContentViewModel> bindingSet)
        {
            manualStartButton = view.FindViewById<FenrevioButton>(Resource.Id.nav_item_manual_start);
            if (manualStartButton != null)
            {
                manualStartButton.Text = AppStrings.dashboard_manual_start.ToUpper();
                bindingSet.Bind(manualStartButton)
                      .For(manualStartButton.ClickEvent())
                      .To(vm => vm.StartManualWorkout);

                // NegateBoolValueConverter flips the flag, so the button is enabled only while no
                // user is logged in: HasLoggedInUser true gives Enabled false.
                bindingSet
                    .Bind(manualStartButton)
                    .For(x => x.Enabled)
                    .To(vm => vm.HasLoggedInUser)
                    .WithConversion(new NegateBoolValueConverter());

                // Visibility follows ShouldShowManualStartButton through its own converter
                // instance.
                bindingSet
                    .Bind(manualStartButton)
                    .For(x => x.Visibility)
                    .To(vm => vm.ShouldShowManualStartButton)
                    .WithConversion(new VisibilityGoneValueConverter());
            }
        }

        #endregion

        #region Animation

        /// <summary>
        /// Runs after OnViewCreated and uses the fields assigned there, so those views must exist
        /// in the layout.
        /// </summary>
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            // Space available for the name: usernameTopMargin minus boarder_height minus
            // cardsmargin, all as float pixels.
            var topMarginMax = Resources.GetDimension(Resource.Dimension.usernameTopMargin);
            topMarginMax -= Resources.GetDimension(Resource.Dimension.boarder_height);
            topMarginMax -= Resources.GetDimension(Resource.Dimension.cardsmargin);
            // Asks how tall the full name needs to be within that space, to tell whether it wraps.
            double topMarginResult = fullname.GetRequiredHeight(Activity, topMarginMax, null);
            // The rounded height is compared with the single-line name height plus 5 pixels of
            // slack. With a name height of 40 px, 46.4 rounds to 46, which exceeds 45, so the
            // multi-line margins are used; 45.4 rounds to 45 and keeps the single-line layout.
            if (Math.Round(topMarginResult) > Resources.GetDimensionPixelSize(Resource.Dimension.nav_content_name_height) + 5)
            {
                UpdateToMultiLineMargins();
            }
            // topMargin is assigned before the base call, taking bleWifi's current top margin,
            // after any multi-line adjustment above.
            topMargin = ((ViewGroup.MarginLayoutParams)bleWifi.LayoutParameters).TopMargin;
            base.OnActivityCreated(savedInstanceState);
            // The avatar's current margin is read here, after any multi-line change, so the
            // animation starts from the layout actually in use.
            var currentTopMargin = ((ViewGroup.MarginLayoutParams)avatar.LayoutParameters).TopMargin;
            // Animates from the current margin to 10 pixels less, for example 60 to 50, which
            // moves the avatar up.
            avatarAnimator = ValueAnimator.OfInt(currentTopMargin, currentTopMargin - 10);
            // Removing before adding keeps a single Update handler on this animator.
            avatarAnimator.Update -= OnAvatarAnimatorUpdate;
            avatarAnimator.Update += OnAvatarAnimatorUpdate;
            // AnimationDurationMS is 0 when the view model disables transitions, so the avatar
            // jumps to its end margin.
            avatarAnimator.SetDuration(AnimationDurationMS);
            avatarAnimator.Start();
        }

        /// <summary>
        /// Spaces out the header for a name that wraps: a different top margin for the avatar and
        /// larger bottom margins under the name and the username container, all read as whole
        /// pixels.
        /// </summary>
        private void UpdateToMultiLineMargins()
        {
            ViewGroup.MarginLayoutParams layoutParams = avatar.LayoutParameters as ViewGroup.MarginLayoutParams;
            int topMarginMultiLine = Resources.GetDimensionPixelSize(Resource.Dimension.avatarImageTopMarginMultiline);
            layoutParams.TopMargin = topMarginMultiLine;
            // The changed parameters are assigned back to the view, so the new margins reach the
            // layout.
            avatar.LayoutParameters = layoutParams;

            ViewGroup.MarginLayoutParams feellayoutParams = fullname.LayoutParameters as ViewGroup.MarginLayoutParams;
            topMarginMultiLine = Resources.GetDimensionPixelSize(Resource.Dimension.nameBottomMarginMultiline);
            feellayoutParams.BottomMargin = topMarginMultiLine;
            fullname.LayoutParameters = feellayoutParams;

            // The username's container is found through View with the relativeLayout1 id, not kept
            // in a field.
            RelativeLayout usernameRelativelayout = View.FindViewById<RelativeLayout>(Resource.Id.relativeLayout1);
            ViewGroup.MarginLayoutParams usernameLayoutParams = usernameRelativelayout.LayoutParameters as ViewGroup.MarginLayoutParams;
            topMarginMultiLine = Resources.GetDimensionPixelSize(Resource.Dimension.usernameRelBottomMarginMultiline);
            usernameLayoutParams.BottomMargin = topMarginMultiLine;
            usernameRelativelayout.LayoutParameters = usernameLayoutParams;
        }

        /// <summary>
        /// On each frame, the animated int becomes the avatar's top margin.
        /// </summary>
        private void OnAvatarAnimatorUpdate(object sender, ValueAnimator.AnimatorUpdateEventArgs e)
        {
            var marginTopValue = (int)e.Animation.AnimatedValue;

            UpdateViewTopMargin(avatar, marginTopValue);
        }
        /// <summary>
        /// Called for each frame of the base animator. One animated value becomes the top margin of
        /// every listed header and menu view. Views not listed, such as lockScreen, whatsnew, the
        /// separators and the manual start button, keep their margins.
        /// </summary>
        protected override void OnAnimationUpdate(object sender, ValueAnimator.AnimatorUpdateEventArgs e)
        {
            var marginTopValue = (int)e.Animation.AnimatedValue;

            UpdateViewTopMargin(fullname, marginTopValue);
            UpdateViewTopMargin(username, marginTopValue);
            UpdateViewTopMargin(myAccount, marginTopValue);
            UpdateViewTopMargin(shopAccessories, marginTopValue);
            UpdateViewTopMargin(otherAccounts, marginTopValue);
            UpdateViewTopMargin(switchProfile, marginTopValue);
            UpdateViewTopMargin(inviteUsers, marginTopValue);
            UpdateViewTopMargin(membership, marginTopValue);
            UpdateViewTopMargin(bluetoothAccessories, marginTopValue);
            UpdateViewTopMargin(bleWifi, marginTopValue);
            UpdateViewTopMargin(settings, marginTopValue);
            UpdateViewTopMargin(appearance, marginTopValue);
            UpdateViewTopMargin(feedback, marginTopValue);
            UpdateViewTopMargin(help, marginTopValue);
            UpdateViewTopMargin(loginLogout, marginTopValue);
        }


        #endregion

        #region Disposal

        /// <summary>
        /// Releases resources in an order that matters: each event handler is removed before its
        /// source is disposed, so a late event cannot call into a disposed view.
        /// </summary>
        protected override void CleanUp()
        {
            base.CleanUp();

            // scrollView is set to null, which makes any later scroll callback return early.
            if (scrollView != null)
            {
                scrollView.ScrollEventHandler -= ScrollView_ScrollEventHandler;
                scrollView.Dispose();
                scrollView = null;
            }

           
            if (avatarAnimator != null)
            {
                avatarAnimator.Update -= OnAvatarAnimatorUpdate;
                avatarAnimator.Dispose();
                avatarAnimator = null;
            }

            // DisposeSafe's result is written back to each field, so the cached views are not used
            // again after disposal.
            shopAccessories = shopAccessories.DisposeSafe();
            avatar = avatar.DisposeSafe();
            fullname = fullname.DisposeSafe();
            username = username.DisposeSafe();
            myAccount = myAccount.DisposeSafe();
            otherAccounts = otherAccounts.DisposeSafe();
            switchProfile = switchProfile.DisposeSafe();
            inviteUsers = inviteUsers.DisposeSafe();
            membership = membership.DisposeSafe();
            bluetoothAccessories = bluetoothAccessories.DisposeSafe();
            bleWifi = bleWifi.DisposeSafe();
            settings = settings.DisposeSafe();
            appearance = appearance.DisposeSafe();
            feedback = feedback.DisposeSafe();
            help = help.DisposeSafe();
            loginLogout = loginLogout.DisposeSafe();
            accountOptionsSeparator = accountOptionsSeparator.DisposeSafe();
            userProfile = userProfile.DisposeSafe();
            manualStartButton = manualStartButton.DisposeSafe();
            whatsnew = whatsnew.DisposeSafe();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Builds the view model through MvvmCross's loader when none was supplied. It returns null
        /// when no IMvxViewModelLoader is registered or when the loader does not return a
        /// NavigationContentViewModel.
        /// </summary>
        private NavigationContentViewModel LoadViewModel()
        {
            Mvx.TryResolve(out IMvxViewModelLoader viewModelLoader);
            // The request carries no parameters or saved state, so the view model is created as if
            // opened fresh.
            var request = new MvxViewModelRequest<NavigationContentViewModel>(null, null, null);
            // The is-pattern checks the type and names the result in one step; a null loader makes
            // the expression null, which also fails the test.
            if (!(viewModelLoader?.LoadViewModel(request, null) is NavigationContentViewModel viewModel))
                return null;
            return viewModel;
        }

        #endregion
    }
}
