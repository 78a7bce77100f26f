/*
 * Builds the membership settings screen by finding views in a phone or tablet layout and binding
 * them to the view model. SetupView creates one binding set and passes it to a shared method and
 * then to a device-specific one. Only after both have run does it apply the set. Visibility of the
 * upgrade and manage cards, the plan type and the expiry date come from view-model properties.
 * Some views instead show a formatted message in which a link span is wired to a view-model
 * command. The tablet method reads fields that the shared method assigns, so it must run after it.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Widget;
using AndroidX.CardView.Widget;
using MvvmCross.Binding.BindingContext;
using Shire.Android;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Wolf.Android.Controls;
using Wolf.Core.Controls;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.Settings.MyProfile;
using Color = Android.Graphics.Color;

namespace Wolf.Android.Views.Settings.MyProfile
{
    /// <summary>
    /// ConfigurationChanges lets the activity handle the listed configuration changes itself
    /// instead of being recreated.
    /// </summary>
    [Activity(Theme = "@style/SettingsTheme.Light", ConfigurationChanges = ActivityConfigChanges)]
    public class MyMembershipView : BaseActivity<MyMembershipViewModel>
    {
        /// <summary>
        /// View references found in SetupAndBind or the device-specific methods; any of them stays
        /// null if its id is missing from the loaded layout.
        /// </summary>
        private CardView _upgradeMembershipCard;
        private CardView _manageMembershipCard;
        private FenrevioTextView _upgradeMembershipTitleTextView;
        private FenrevioTextView _upgradeMembershipDetailsTextView;
        private SettingsItem _membershipTitle;
        private SettingsItem _membershipType;
        private SettingsItem _expirationDate;
        private FenrevioTextView _membershipInfo;
        private FenrevioTextView _manageMembershipTextView;
        private RelativeLayout _membershipButton;
        private FenrevioTextView _membershipButtonText;
        private ImageView _membershipQrCode;

        /// <summary>
        /// Tablets load a separate layout, so some ids exist in only one of the two layouts.
        /// </summary>
        protected override int LayoutResId => IsTablet ? Resource.Layout.MyMembershipTablet : Resource.Layout.MyMembership;

        protected override void SetupView()
        {
            base.SetupView();
            var bindingSet = this.CreateBindingSet<MyMembershipView, MyMembershipViewModel>();

            // The shared bindings are added first because the tablet method uses
            // _membershipButton, which is assigned here.
            SetupAndBind(bindingSet);

            if (IsTablet)
                SetupAndBindTabletSpecificFields(bindingSet);
            else SetupAndBindPhoneSpecificFields(bindingSet);

            // Apply runs once, after every Bind call from both the shared and device-specific
            // methods, so all declared bindings take effect together.
            bindingSet.Apply();
        }


        private void SetupAndBind(MvxFluentBindingDescriptionSet<MyMembershipView, MyMembershipViewModel> bindingSet)
        {
            var visibilityConverter = new VisibilityGoneValueConverter(true);

            Toolbar.TitleText = AppStrings.settings_myprofile_membership;
            bindingSet.Bind(Toolbar.BackButtonView).For(v => v.ClickEvent())
                      .To(vm => vm.CloseViewModel);


            // FindViewById returns null when the id is absent from the current layout, so each
            // lookup is guarded and a missing view just skips its setup.
            _upgradeMembershipCard = FindViewById<CardView>(Resource.Id.upgradeMembershipCard);
            if (_upgradeMembershipCard != null)
            {
                bindingSet.Bind(_upgradeMembershipCard)
                          .For(x => x.Visibility)
                          .To(vm => vm.ShowUpgradeMembership)
                          .WithConversion(new VisibilityGoneValueConverter(false), null);
            }

            _manageMembershipCard = FindViewById<CardView>(Resource.Id.manageMembershipCard);
            if (_manageMembershipCard != null)
            {
                bindingSet.Bind(_manageMembershipCard)
                          .For(x => x.Visibility)
                          .To(vm => vm.ShowManageMembership)
                          .WithConversion(new VisibilityGoneValueConverter(false), null);
            }

            _membershipTitle = FindViewById<SettingsItem>(Resource.Id.membershipInfoTitle);
            if (_membershipTitle != null)
            {
                _membershipTitle.Content = AppStrings.settings_myprofile_membership_info;
            }

            _membershipType = FindViewById<SettingsItem>(Resource.Id.membershipType);
            if (_membershipType != null)
            {
                _membershipType.Title = AppStrings.settings_myprofile_membership_plan_type;
                bindingSet.Bind(_membershipType)
                          .For(x => x.Content)
                          .To(vm => vm.MembershipTypeStr);
            }

            _expirationDate = FindViewById<SettingsItem>(Resource.Id.expirationDate);
            if (_expirationDate != null)
            {
                _expirationDate.Title = AppStrings.settings_membership_expiration;
                // The converter is chosen by its registered name "Visibility", which turns the
                // ShowExpirationDate value into a view visibility.
                bindingSet.Bind(_expirationDate)
                          .For(x => x.Visibility)
                          .To(vm => vm.ShowExpirationDate)
                          .WithConversion("Visibility", null);

                // Title is fixed text, while Content follows ExpirationDateStr through this
                // binding.
                bindingSet.Bind(_expirationDate)
                          .For(x => x.Content)
                          .To(vm => vm.ExpirationDateStr);
            }

            _membershipButton = FindViewById<RelativeLayout>(Resource.Id.membershipButton);
            if (_membershipButton != null)
            {
                bindingSet.Bind(_membershipButton)
                     .For(v => v.ClickEvent())
                     .To(vm => vm.ManageMembershipCommand);
            }
            _membershipButtonText = FindViewById<FenrevioTextView>(Resource.Id.membershipButtonText);
            if (_membershipButtonText != null)
            {
                // The label is upper-cased with the current culture's rules.
                _membershipButtonText.Text = AppStrings.settings_membership_button_text.ToUpper();
            }

            _upgradeMembershipTitleTextView = FindViewById<FenrevioTextView>(Resource.Id.upgradeMembershipTitle);
            if (_upgradeMembershipTitleTextView != null)
            {
                _upgradeMembershipTitleTextView.Text = AppStrings.settings_myprofile_upgrade_membership_title;
            }

            _upgradeMembershipDetailsTextView = FindViewById<FenrevioTextView>(Resource.Id.upgradeMembershipDetails);
            if (_upgradeMembershipDetailsTextView != null)
            {
                var upgradeMembershipDetailMessage = AppStrings.settings_myprofile_upgrade_membership_details;
                var upgradeMembershipLink = ViewModel.UpgradeMembershipLink;

                // The link is inserted into the message's format placeholder, and its position is
                // then found in the result. For example, if the text is "Upgrade at x.com" and the
                // link is "x.com", the start is 11 and the end is 11 + 5 = 16.
                var upgradeMemberText = string.Format(upgradeMembershipDetailMessage, upgradeMembershipLink);
                var linkTextStartPosition = upgradeMemberText.IndexOf(upgradeMembershipLink);
                var linkTextEndPosition = upgradeMembershipLink.Length + linkTextStartPosition;

                // Only the characters from start to end are styled in FenrevioBlue and made to run
                // UpgradeFenrevioMembershipCommand.
                FenrevioLinkText.SetLinkText(ViewModel.UpgradeFenrevioMembershipCommand,
                    _upgradeMembershipDetailsTextView,
                    Colors.FenrevioBlue,
                    upgradeMemberText,
                    linkTextStartPosition,
                    linkTextEndPosition,
                    false);
            }

        }

        private void SetupAndBindTabletSpecificFields(MvxFluentBindingDescriptionSet<MyMembershipView, MyMembershipViewModel> bindingSet)
        {
            _membershipQrCode = FindViewById<ImageView>(Resource.Id.membershipQrCode);
            // The QR code and the membership button are mutually exclusive. When
            // IsAndroidBuiltIn() is true, the QR code is shown and the button is hidden; otherwise
            // the reverse applies.
            _membershipQrCode.Visibility = ViewModel.IsAndroidBuiltIn() ? global::Android.Views.ViewStates.Visible : global::Android.Views.ViewStates.Gone;
            _membershipButton.Visibility = ViewModel.IsAndroidBuiltIn() ? global::Android.Views.ViewStates.Gone : global::Android.Views.ViewStates.Visible;

            _manageMembershipTextView = FindViewById<FenrevioTextView>(Resource.Id.manageMembershipTextViewId);
            if (_manageMembershipTextView != null)
            {
                _manageMembershipTextView.Text = AppStrings.settings_membership_button_text;
            }

            _membershipInfo = FindViewById<FenrevioTextView>(Resource.Id.membershipInfoTextViewId);
            if (_membershipInfo != null)
            {
                // The info text from the view model already contains the manage link, so only its
                // span has to be located.
                var membershipInfo = ViewModel.MembershipInfo.Value;


                var linkTextStartPosition = membershipInfo.IndexOf(ViewModel.ManageMembershipLink.Value);
                // The end index is the link's start plus its length, which is the same span rule
                // used for the upgrade text.
                var linkTextEndPosition = ViewModel.ManageMembershipLink.Value.Length + linkTextStartPosition;

                FenrevioLinkText.SetLinkText(ViewModel.ManageFenrevioMembershipCommand,
                    _membershipInfo,
                    Colors.FenrevioBlue,
                    membershipInfo,
                    linkTextStartPosition,
                    linkTextEndPosition,
                    false);
            }
        }

        private void SetupAndBindPhoneSpecificFields(MvxFluentBindingDescriptionSet<MyMembershipView, MyMembershipViewModel> bindingSet)
        {
            // This looks up the title item again and sets the same content that SetupAndBind
            // already set.
            _membershipTitle = FindViewById<SettingsItem>(Resource.Id.membershipInfoTitle);
            if (_membershipTitle != null)
                _membershipTitle.Content = AppStrings.settings_myprofile_membership_info;
        }
    }
}
