/*
 * Profile settings screen for an MvvmCross activity that shows the signed-in user's data from
 * MyProfileViewModel and lets them edit it. SetupView finds the shared views and binds them, then
 * adds bindings for one of three modes (tablet, built-in, phone) to the same binding set before
 * applying it. OnResume and OnPause attach and detach the click handlers that open the gender,
 * height and weight pickers and the inline bio editor; built-in mode attaches none. Dialog results
 * come back through DialogClosed and are written into the view model. CleanUp disposes and clears
 * every control field.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Google.Android.Material.TextField;
using fenreVio.Api.DataObjects;
using fenreVio.Collections;
using fenreVio.Extensions.Android;
using MvvmCross.Droid.Support.V7.RecyclerView;
using Shire.Android.Controls;
using Shire.Core.Converters;
using Shire.Core.Interfaces;
using Wolf.Android.Views.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Shire.Android.ShireMvx;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Converters;
using Wolf.Core.ControlModels.SpinnerModels;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Settings.MyProfile;
using fenreVio.Extensions.Android;
using MvvmCross.Platform.IoC;
using MvvmCross.Binding.Droid.Views;
using Shire.Android;

namespace Wolf.Android.Views.Settings
{
    /// <summary>
    /// ConfigurationChanges tells Android the activity handles keyboard, orientation, UI mode and
    /// screen size changes itself, so it is not recreated on rotation. ScreenOrientation.Behind
    /// makes it use the same orientation as the activity below it in the stack.
    /// </summary>
    [Activity(Theme = "@style/SettingsTheme.Light", ScreenOrientation = ScreenOrientation.Behind,
    ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Keyboard | global::Android.Content.PM.ConfigChanges.KeyboardHidden |
    global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.UiMode |
    global::Android.Content.PM.ConfigChanges.ScreenSize)]
    public class MyProfileView : BaseActivity<MyProfileViewModel>, IShowMessage
    {
        /// <summary>
        /// Backing field for User; it keeps the last non-null user pushed by the CurrentUser
        /// binding.
        /// </summary>
        private User _user;

        #region controls

        /// <summary>
        /// Control fields below are found by id in SetupView or in one of the mode-specific binding
        /// methods. A field used by only one mode stays null in the others, which is why CleanUp
        /// and the User setter use null-conditional access.
        /// </summary>
        private Controls.AvatarImage avatar;
        private LinearLayout allContent;
        private global::Android.Views.View loadingIndicator;

        private Shire.Android.Controls.FenrevioTextView name;

        /// <summary>
        /// Found only in the tablet and phone paths, so these four are null in built-in mode;
        /// OnPause and OnResume skip built-in mode for that reason.
        /// </summary>
        private Controls.SettingsItemWithAction gender;
        private Controls.SettingsItemWithAction birthday;
        private Controls.SettingsItemWithAction height;
        private Controls.SettingsItemWithAction weight;
        /// <summary>
        /// Found in SetupView for every mode, but its click handler differs by mode: tablet toggles
        /// editBio in place, phone swaps to bioTextInput.
        /// </summary>
        private Controls.SettingsItem bio;

        /// <summary>
        /// Phone-only row that commits the bio typed into bioTextInput.
        /// </summary>
        private Controls.SettingsItem saveBio;
        private Controls.SettingsItem profileInfo;

        /// <summary>
        /// Phone-only bio editor, shown and hidden together with bioTextInputLayout and saveBio.
        /// </summary>
        private global::Shire.Android.Controls.FenrevioEditTextView bioTextInput;
        private TextInputLayout bioTextInputLayout;

        /// <summary>
        /// editAvatar, email, editBio, login and privacy are found only in the tablet path.
        /// </summary>
        private Shire.Android.Controls.FenrevioTextView editAvatar;
        private Shire.Android.Controls.FenrevioTextView email;
        private TextInputLayout editBio;
        private Controls.SettingsItem login;
        private Controls.SettingsItem privacy;
        private RelativeLayout membership;
        private Shire.Android.Controls.FenrevioTextView membershipText;
        /// <summary>
        /// nameItem, userName, emailPhone and password are found only in the phone path.
        /// </summary>
        private Controls.SettingsItemWithAction nameItem;

        private Controls.SettingsItem userName;
        private Controls.SettingsItem emailPhone;
        private Controls.SettingsItem password;
        private Button deleteAccountButton;
        private global::Android.Views.View profileBottomDivider;
        private global::Android.Views.View profileTopDivider;
        #endregion

        /// <summary>
        /// Target of a one-way binding from vm.CurrentUser. A null value is ignored, so the screen
        /// keeps the previous user and name text rather than clearing them.
        /// </summary>
        public User User
        {
            get => _user;
            set
            {
                if (value == null)
                {
                    return;
                }

                _user = value;

                // The name view is also bound to FirstAndLastName, so two paths can write it.
                // SetTextIfChanged avoids a redundant update, and the null-conditional skips the
                // call while the view is not assigned.
                name?.SetTextIfChanged(value.Firstname + " " + value.Lastname);
            }
        }

        /// <summary>
        /// Tablet gets its own layout; built-in and phone modes both use the phone layout, since
        /// IsTablet alone decides.
        /// </summary>
        protected override int LayoutResId => IsTablet ? Resource.Layout.MyProfileView_Tablet : Resource.Layout.MyProfileView;

        /// <summary>
        /// Builds one binding set for the whole screen. Every Bind call, including those in the
        /// mode-specific methods, only describes a binding until set.Apply runs at the end.
        /// </summary>
        protected override void SetupView()
        {
            base.SetupView();

            Toolbar.TitleText = AppStrings.profile;

            var set = this.CreateBindingSet<MyProfileView, MyProfileViewModel>();

            set.Bind(Toolbar.BackButtonView)
               .For(MvxBindingHelpers.ClickEvent(Toolbar.BackButtonView))
               .To(vm => vm.CloseViewModel);

            // The avatar control and this activity both receive CurrentUser one-way; the avatar
            // renders it and the activity's User setter updates the name text.
            avatar = FindViewById<Controls.AvatarImage>(Resource.Id.userAvatar);
            set.Bind(avatar)
               .For(x => x.User)
               .To(vm => vm.CurrentUser)
               .OneWay();

            set.Bind(this)
               .For(x => x.User)
               .To(vm => vm.CurrentUser)
               .OneWay();

            // Content and loading indicator are driven by two separate flags, IsLoaded and
            // IsLoading, each converted to visibility by the "Visibility" converter.
            allContent = FindViewById<LinearLayout>(Resource.Id.all_content);
            set.Bind(allContent)
               .For(x => x.Visibility)
               .To(vm => vm.IsLoaded)
               .WithConversion("Visibility");

            // The loading indicator id comes from the Shire library's resources, not this app's
            // Resource class.
            loadingIndicator = FindViewById(Shire.Android.Resource.Id.shire_loading_indicator);
            set.Bind(loadingIndicator)
               .For(x => x.Visibility)
               .To(vm => vm.IsLoading)
               .WithConversion("Visibility");

            name = FindViewById<Shire.Android.Controls.FenrevioTextView>(Resource.Id.userNameTextView);
            set.Bind(name)
                .For(x => x.Text)
                .To<MyProfileViewModel>(vm => vm.FirstAndLastName);

            // profileBottomDivider follows the same IsProfileInfoVisible flag as profileInfo, so
            // both are hidden together. profileTopDivider is only looked up, so it can be disposed
            // in CleanUp.
            profileInfo = FindViewById<Controls.SettingsItem>(Resource.Id.profileInfo);
            profileBottomDivider = FindViewById<global::Android.Views.View>(Resource.Id.profileBottomDivider);
            profileTopDivider = FindViewById<global::Android.Views.View>(Resource.Id.profileTopDivider);
            // The content text starts as the "edit" label; tapping the row runs
            // GoToPersonalizationCommand.
            SetItemInfo(profileInfo, AppStrings.settings_myprofile_profile_info, AppStrings.settings_myprofile_edit);
            set.Bind(profileInfo)
               .For(MvxBindingHelpers.ClickEvent(profileInfo))
               .To(vm => vm.GoToPersonalizationCommand);
            set.Bind(profileInfo)
           .For(info => info.Visibility)
           .To(vm => vm.IsProfileInfoVisible)
           .WithConversion(new VisibilityGoneValueConverter(false));
            set.Bind(profileBottomDivider)
           .For(info => info.Visibility)
           .To(vm => vm.IsProfileInfoVisible)
           .WithConversion(new VisibilityGoneValueConverter(false));

            bio = FindViewById<Controls.SettingsItem>(Resource.Id.bio);
            // The bio row starts with the "edit" label as content. In tablet mode,
            // Bio_Tablet_Clicked uses that exact text to tell which state it is in.
            SetItemInfo(bio, AppStrings.settings_myprofile_bio, AppStrings.settings_myprofile_edit);

            // The membership row opens the membership screen on tap and is shown only while
            // ShowMembership is true. Its text comes from MembershipPhoneText.
            membership = FindViewById<RelativeLayout>(Resource.Id.membership);
            membershipText = FindViewById<Shire.Android.Controls.FenrevioTextView>(Resource.Id.membershipText);

            set.Bind(membership)
               .For(MvxBindingHelpers.ClickEvent(membership))
               .To(vm => vm.OpenMembershipScreen);

            set.Bind(membership)
               .For("Visibility")
               .To(vm => vm.ShowMembership)
               .WithConversion(new VisibilityGoneValueConverter(false));

            set.Bind(membershipText)
               .For(v => v.Text)
               .To<MyProfileViewModel>(vm => vm.MembershipPhoneText);

            deleteAccountButton = FindViewById<Button>(Resource.Id.delete_account_button);
            set.Bind(deleteAccountButton)
               .For(MvxBindingHelpers.ClickEvent(deleteAccountButton))
               .To(vm => vm.DeleteAccount);
            // Button text is set directly rather than bound, so it does not change while the
            // screen is open.
            deleteAccountButton.Text = AppStrings.account_deletion_delete_account;

            // Tablet is checked before built-in, so a tablet that is also built-in gets the tablet
            // bindings.
            if (IsTablet)
            {
                TabletSpecificBindings(set);
            }
            else if (IsBuiltIn)
            {
                EmbeddedSpecificBindings(set);
            }
            else
            {
                PhoneSpecificBindings(set);
            }

            // Applying after the mode-specific calls is required: bindings added to the set after
            // Apply would not be activated by this call.
            set.Apply();
        }

        /// <summary>
        /// Tablet rows show their values through ActionContent rather than Content. Gender, height
        /// and weight taps are wired in OnResume, not here; only name and birthday taps go straight
        /// to view model commands.
        /// </summary>
        private void TabletSpecificBindings(MvvmCross.Binding.BindingContext.MvxFluentBindingDescriptionSet<MyProfileView, MyProfileViewModel> bindingSet)
        {
            bindingSet.Bind(name)
                      .For(MvxBindingHelpers.ClickEvent(name))
                      .To<MyProfileViewModel>(vm => vm.EditName);

            gender = FindViewById<Controls.SettingsItemWithAction>(Resource.Id.gender_settings_item_with_action);
            SetItemInfo(gender, AppStrings.settings_myprofile_gender);
            bindingSet.Bind(gender)
                      .For(x => x.ActionContent)
                      .To<MyProfileViewModel>(vm => vm.SelectedGender);

            birthday = FindViewById<Controls.SettingsItemWithAction>(Resource.Id.birthday);
            SetItemInfo(birthday, AppStrings.settings_myprofile_birthdate);
            // The Birthdate value goes through DisplayDateConverter before it reaches the row
            // text.
            bindingSet.Bind(birthday)
                      .For(x => x.ActionContent)
                      .WithConversion(new Shire.Core.Converters.DisplayDateConverter())
                      .To<MyProfileViewModel>(vm => vm.Birthdate);
            bindingSet.Bind(birthday)
                      .For(MvxBindingHelpers.ClickEvent(birthday))
                      .To<MyProfileViewModel>(vm => vm.EditDate);

            height = FindViewById<Controls.SettingsItemWithAction>(Resource.Id.height_settings_item_with_action);
            SetItemInfo(height, AppStrings.settings_myprofile_height);
            bindingSet.Bind(height)
                      .For(x => x.ActionContent)
                      .To<MyProfileViewModel>(vm => vm.SelectedHeight);

            weight = FindViewById<Controls.SettingsItemWithAction>(Resource.Id.weight);
            SetItemInfo(weight, AppStrings.settings_myprofile_weight);
            bindingSet.Bind(weight)
                      .For(x => x.ActionContent)
                      .To<MyProfileViewModel>(vm => vm.SelectedWeight);

            // On tablet the avatar edit label is given text but kept hidden.
            editAvatar = FindViewById<Shire.Android.Controls.FenrevioTextView>(Resource.Id.editAvatarTextView);
            editAvatar.Text = AppStrings.settings_myprofile_edit;
            editAvatar.Visibility = ViewStates.Gone;

            email = FindViewById<Shire.Android.Controls.FenrevioTextView>(Resource.Id.emailTextView);
            bindingSet.Bind(email)
                      .For(x => x.Text)
                      .To<MyProfileViewModel>(vm => vm.Email);

            // The inline bio editor starts hidden. Bio_Tablet_Clicked shows it and copies its text
            // back to the view model.
            editBio = FindViewById<TextInputLayout>(Resource.Id.editBioTextInputLayout);
            editBio.Visibility = ViewStates.Gone;

            login = FindViewById<Controls.SettingsItem>(Resource.Id.settings_item_login_info);
            SetItemInfo(login, AppStrings.settings_myprofile_logininfo);
            bindingSet.Bind(login)
                      .For(MvxBindingHelpers.ClickEvent(login))
                      .To<MyProfileViewModel>(vm => vm.OpenLoginInfoScreen);

            privacy = FindViewById<Controls.SettingsItem>(Resource.Id.privacy);
            SetItemInfo(privacy, AppStrings.settings_myprofile_privacyandsharing);
            bindingSet.Bind(privacy)
                      .For(MvxBindingHelpers.ClickEvent(privacy))
                      .To<MyProfileViewModel>(vm => vm.OpenPrivacyAndSharingScreen);
        }

        /// <summary>
        /// Phone rows show values in Content, and each row's ActionItem shows the shared EditText
        /// label. Name and birthday edits go to view model commands. Gender, height and weight
        /// action items get only their label here; their clicks are attached in OnResume.
        /// </summary>
        private void PhoneSpecificBindings(MvvmCross.Binding.BindingContext.MvxFluentBindingDescriptionSet<MyProfileView, MyProfileViewModel> bindingSet)
        {
            nameItem = FindViewById<Controls.SettingsItemWithAction>(Resource.Id.settings_item_name);
            SetItemInfo(nameItem, AppStrings.name);

            gender = FindViewById<Controls.SettingsItemWithAction>(Resource.Id.gender_settings_item_with_action);
            SetItemInfo(gender, AppStrings.settings_myprofile_gender);
            bindingSet.Bind(gender)
                      .For(x => x.Content)
                      .To<MyProfileViewModel>(vm => vm.SelectedGender);

            birthday = FindViewById<Controls.SettingsItemWithAction>(Resource.Id.birthday);
            SetItemInfo(birthday, AppStrings.settings_myprofile_birthdate);
            bindingSet.Bind(birthday)
                      .For(x => x.Content)
                      .WithConversion(new DisplayDateConverter())
                      .To<MyProfileViewModel>(vm => vm.Birthdate);

            height = FindViewById<Controls.SettingsItemWithAction>(Resource.Id.height_settings_item_with_action);
            SetItemInfo(height, AppStrings.settings_myprofile_height);
            bindingSet.Bind(height)
                      .For(x => x.Content)
                      .To<MyProfileViewModel>(vm => vm.SelectedHeight);

            weight = FindViewById<Controls.SettingsItemWithAction>(Resource.Id.weight);
            SetItemInfo(weight, AppStrings.settings_myprofile_weight);
            bindingSet.Bind(weight)
                      .For(x => x.Content)
                      .To<MyProfileViewModel>(vm => vm.SelectedWeight);

            // nameItem is bound after the other rows, but it was already found and titled above,
            // so it is not null here.
            bindingSet.Bind(nameItem)
                      .For(x => x.Content)
                      .To<MyProfileViewModel>(vm => vm.FirstAndLastName);

            bindingSet.Bind(nameItem.ActionItem)
                      .For(x => x.Text)
                      .To<MyProfileViewModel>(vm => vm.EditText);

            // The name row's edit action runs EditName, which opens the name dialog whose result
            // DialogClosed handles.
            bindingSet.Bind(nameItem.ActionItem)
                      .For(MvxBindingHelpers.ClickEvent(nameItem))
                      .To<MyProfileViewModel>(vm => vm.EditName);

            bindingSet.Bind(gender.ActionItem)
                      .For(x => x.Text)
                      .To<MyProfileViewModel>(vm => vm.EditText);

            bindingSet.Bind(birthday.ActionItem)
                      .For(x => x.Text)
                      .To<MyProfileViewModel>(vm => vm.EditText);

            // The birthday edit runs EditDate; a saved date comes back through DialogClosed, which
            // validates it before storing it.
            bindingSet.Bind(birthday.ActionItem)
                      .For(MvxBindingHelpers.ClickEvent(birthday))
                      .To<MyProfileViewModel>(vm => vm.EditDate);

            bindingSet.Bind(height.ActionItem)
                      .For(x => x.Text)
                      .To<MyProfileViewModel>(vm => vm.EditText);

            bindingSet.Bind(weight.ActionItem)
                      .For(x => x.Text)
                      .To<MyProfileViewModel>(vm => vm.EditText);

            // The bio row shows the saved bio, while the separate bioTextInput is used for
            // editing.
            bindingSet.Bind(bio)
                      .For(x => x.Content)
                      .To<MyProfileViewModel>(vm => vm.Bio);

            saveBio = FindViewById<Controls.SettingsItem>(Resource.Id.save_bio);
            // The save row's content is the save label. It stays hidden until BioPhone_Clicked
            // shows it.
            saveBio.Content = AppStrings.settings_myprofile_save_bio;

            bioTextInput = FindViewById<Shire.Android.Controls.FenrevioEditTextView>(Resource.Id.bioTextInput);
            bioTextInput.Hint = AppStrings.settings_myprofile_bio_dialog_subtext;
            bioTextInputLayout = FindViewById<TextInputLayout>(Resource.Id.bioTextInputLayout);

            var loginInfo = FindViewById<Shire.Android.Controls.FenrevioTextView>(Resource.Id.login_info);
            loginInfo.Text = AppStrings.settings_myprofile_logininfo;

            // Username, email and password rows all run ShowGoToWeb on tap instead of editing in
            // place.
            userName = FindViewById<Controls.SettingsItem>(Resource.Id.user_name_item);
            userName.Title = AppStrings.settings_myprofile_username_dialog_maintext;
            bindingSet.Bind(userName)
                      .For(x => x.Content)
                      .To<MyProfileViewModel>(vm => vm.Username);
            bindingSet.Bind(userName)
                      .For(MvxBindingHelpers.ClickEvent(userName))
                      .To<MyProfileViewModel>(vm => vm.ShowGoToWeb);

            // In the phone layout, the emailTextView id holds a SettingsItem, whereas the tablet
            // path reads the same id as a text view.
            emailPhone = FindViewById<Controls.SettingsItem>(Resource.Id.emailTextView);
            emailPhone.Title = AppStrings.email_hint;
            bindingSet.Bind(emailPhone)
                      .For(x => x.Content)
                      .To<MyProfileViewModel>(vm => vm.Email);
            bindingSet.Bind(emailPhone)
                      .For(MvxBindingHelpers.ClickEvent(emailPhone))
                      .To<MyProfileViewModel>(vm => vm.ShowGoToWeb);

            password = FindViewById<Controls.SettingsItem>(Resource.Id.password);
            // The password row gets fixed content text and is not bound to any value.
            SetItemInfo(password, AppStrings.password_hint, AppStrings.settings_myprofile_logininfo_password);
            bindingSet.Bind(password)
                      .For(MvxBindingHelpers.ClickEvent(password))
                      .To<MyProfileViewModel>(vm => vm.ShowGoToWeb);

            // Binds MsgToUser to the activity's "Message" property by name, one-way. This binding
            // exists only in phone mode.
            bindingSet.Bind(this)
                      .For("Message")
                      .To<MyProfileViewModel>(v => v.MsgToUser)
                      .OneWay();
        }

        /// <summary>
        /// Built-in mode only hides account deletion. Its rows get none of the tablet or phone
        /// bindings, and OnResume attaches no handlers for it.
        /// </summary>
        private void EmbeddedSpecificBindings(MvvmCross.Binding.BindingContext.MvxFluentBindingDescriptionSet<MyProfileView, MyProfileViewModel> bindingSet)
        {
            deleteAccountButton.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Detaches the handlers OnResume attached, using the same mode checks. In built-in mode
        /// nothing was attached and those fields may be null.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();

            // Tablet handlers hang on the rows themselves; phone handlers hang on each row's
            // ActionItem, plus the bio and save rows.
            if (IsTablet)
            {
                gender.Click -= Gender_Clicked;
                height.Click -= Height_Clicked;
                weight.Click -= Weight_Clicked;
                bio.Click -= Bio_Tablet_Clicked;
            }
            else if (!IsBuiltIn)
            {
                gender.ActionItem.Click -= Gender_Clicked;
                height.ActionItem.Click -= Height_Clicked;
                weight.ActionItem.Click -= Weight_Clicked;
                saveBio.Click -= BioPhoneSave_Clicked;
                bio.Click -= BioPhone_Clicked;
            }
        }

        /// <summary>
        /// Each handler is removed before it is added, so a repeated OnResume without a matching
        /// OnPause still leaves exactly one subscription per event.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            if (IsTablet)
            {
                bio.Click -= Bio_Tablet_Clicked;
                bio.Click += Bio_Tablet_Clicked;
                gender.Click -= Gender_Clicked;
                gender.Click += Gender_Clicked;
                height.Click -= Height_Clicked;
                height.Click += Height_Clicked;
                weight.Click -= Weight_Clicked;
                weight.Click += Weight_Clicked;
            }
            else if (!IsBuiltIn)
            {
                saveBio.Click -= BioPhoneSave_Clicked;
                saveBio.Click += BioPhoneSave_Clicked;
                bio.Click -= BioPhone_Clicked;
                bio.Click += BioPhone_Clicked;

                gender.ActionItem.Click -= Gender_Clicked;
                gender.ActionItem.Click += Gender_Clicked;
                height.ActionItem.Click -= Height_Clicked;
                height.ActionItem.Click += Height_Clicked;
                weight.ActionItem.Click -= Weight_Clicked;
                weight.ActionItem.Click += Weight_Clicked;
            }
        }

        /// <summary>
        /// Disposes each control wrapper and clears the field after the base cleanup. The
        /// null-conditional calls cover fields never assigned in the current mode, such as nameItem
        /// on tablet or editAvatar on phone.
        /// </summary>
        protected override void CleanUp()
        {
            base.CleanUp();

            avatar?.Dispose();
            avatar = null;

            allContent?.Dispose();
            allContent = null;

            loadingIndicator?.Dispose();
            loadingIndicator = null;

            name?.Dispose();
            name = null;

            gender?.Dispose();
            gender = null;

            birthday?.Dispose();
            birthday = null;

            height?.Dispose();
            height = null;

            weight?.Dispose();
            weight = null;

            bio?.Dispose();
            bio = null;

            saveBio?.Dispose();
            saveBio = null;

            bioTextInput?.Dispose();
            bioTextInput = null;

            editAvatar?.Dispose();
            editAvatar = null;

            email?.Dispose();
            email = null;

            editBio?.Dispose();
            editBio = null;

            login?.Dispose();
            login = null;

            privacy?.Dispose();
            privacy = null;

            membership?.Dispose();
            membership = null;

            membershipText?.Dispose();
            membershipText = null;

            nameItem?.Dispose();
            nameItem = null;

            userName?.Dispose();
            userName = null;

            emailPhone?.Dispose();
            emailPhone = null;

            password?.Dispose();
            password = null;

            deleteAccountButton?.Dispose();
            deleteAccountButton = null;

            profileInfo?.Dispose();
            profileInfo = null;

            profileBottomDivider?.Dispose();
            profileBottomDivider = null;

            profileTopDivider?.Dispose();
            profileTopDivider = null;
        }

        /// <summary>
        /// Handles results from the date and full-name dialogs. A dialog closed without Saved
        /// changes nothing. The base handler runs last for every dialog.
        /// </summary>
        protected override void DialogClosed(ShireDialogFragment dialogFragment)
        {
            if (dialogFragment is DatePickerDialogView dateDialog
                && dateDialog.Saved)
            {
                // A saved date is stored only if the view model accepts it; otherwise a long toast
                // asks for another date and Birthdate keeps its old value.
                if (ViewModel.IsValidBirthdate(dateDialog.DatePickerBinder))
                {
                    ViewModel.Birthdate.Value = dateDialog.DatePickerBinder;
                }
                else
                {
                    global::Android.Widget.Toast.MakeText(
                        this,
                        "The date you selected is invalid. Please select a valid date.",
                        global::Android.Widget.ToastLength.Long).Show();
                }
            }

            if (dialogFragment is FullNameDialogView nameDialog
                && nameDialog.Saved)
            {
                // First and last name are written separately. FirstAndLastName, shown in the name
                // views, is read from the view model.
                ViewModel.FirstName.Value = nameDialog.FirstName;
                ViewModel.LastName.Value = nameDialog.LastName;
            }

            base.DialogClosed(dialogFragment);
        }

        /// <summary>
        /// Builds a single-choice list from GenderData captions in list order. The current item is
        /// checked by SelectedGender.Value.Index, which therefore has to be a position in
        /// GenderData.
        /// </summary>
        private void Gender_Clicked(object sender, EventArgs e)
        {
            var builder = new AlertDialog.Builder(this, Shire.Android.Resource.Style.shire_AlertDialog);
            List<string> choices = new List<string>();
            ViewModel.GenderData.DoForEach(x => choices.Add(x.Caption));

            builder.SetTitle(AppStrings.settings_myprofile_gender);
            builder.SetSingleChoiceItems(
                choices.ToArray(),
                ViewModel.SelectedGender.Value.Index,
                (s1, e1) =>
                {
                    // Stores the tapped entry only when its position is within GenderData. With 3
                    // entries, Which 0 to 2 is stored and anything else is ignored; the dialog is
                    // cancelled either way.
                    if (ViewModel.GenderData.Count > e1.Which
                        && e1.Which >= 0)
                    {
                        ViewModel.SelectedGender.Value = ViewModel.GenderData[e1.Which];
                    }

                    (s1 as AlertDialog)?.Cancel();
                });
            builder.Show();
        }

        /// <summary>
        /// Shows a NumberPicker whose positions 0..Count-1 map one-to-one to HeightData captions.
        /// With 5 heights, MaxValue is 4 and SelectedHeightIndex picks the start row.
        /// </summary>
        private void Height_Clicked(object sender, EventArgs e)
        {
            var builder = new AlertDialog.Builder(this, Shire.Android.Resource.Style.shire_AlertDialog);
            builder.SetTitle(AppStrings.settings_myprofile_height);

            List<string> choices = new List<string>();
            ViewModel.HeightData.DoForEach(x => choices.Add(x.Caption));

            var picker = new global::Android.Widget.NumberPicker(this);
            picker.MinValue = 0;
            picker.MaxValue = ViewModel.HeightData.Count - 1;
            picker.Value = ViewModel.SelectedHeightIndex;
            picker.SetDisplayedValues(choices.ToArray());

            // Blocking descendant focus stops the picker's inner text field from taking focus, so
            // no keyboard opens and the value changes only by scrolling.
            picker.DescendantFocusability = DescendantFocusability.BlockDescendants;

            builder.SetView(picker);
            // Only Save stores the choice, read from the picker position when the button is
            // pressed. Closing the dialog any other way leaves SelectedHeight unchanged.
            builder.SetPositiveButton(AppStrings.settings_dialog_Save, (s2, e2) =>
            {
                ViewModel.SelectedHeight.Value = ViewModel.HeightData[picker.Value];
            });
            builder.Show();
        }

        /// <summary>
        /// Same picker flow as Height_Clicked, using WeightData and SelectedWeightIndex;
        /// SelectedWeight is stored only on Save.
        /// </summary>
        private void Weight_Clicked(object sender, EventArgs e)
        {
            var builder = new AlertDialog.Builder(this, Shire.Android.Resource.Style.shire_AlertDialog);
            builder.SetTitle(AppStrings.settings_myprofile_weight);

            List<string> choices = new List<string>();
            ViewModel.WeightData.DoForEach(x => choices.Add(x.Caption));

            var picker = new global::Android.Widget.NumberPicker(this);
            picker.MinValue = 0;
            picker.MaxValue = ViewModel.WeightData.Count - 1;
            picker.Value = ViewModel.SelectedWeightIndex;
            picker.SetDisplayedValues(choices.ToArray());

            picker.DescendantFocusability = DescendantFocusability.BlockDescendants;

            builder.SetView(picker);
            builder.SetPositiveButton(AppStrings.settings_dialog_Save, (s2, e2) =>
            {
                ViewModel.SelectedWeight.Value = ViewModel.WeightData[picker.Value];
            });
            builder.Show();
        }

        /// <summary>
        /// Toggles the tablet inline editor. The row's Content text serves as the state. While it
        /// equals the "edit" label, a tap loads the current bio into editBio, shows it, focuses it
        /// and switches the label to "done". Any other label hides the keyboard and editor,
        /// restores "edit" and stores the typed text.
        /// </summary>
        private void Bio_Tablet_Clicked(object sender, EventArgs e)
        {
            if (AppStrings.settings_myprofile_edit.Equals(bio.Content))
            {
                bio.Content = AppStrings.settings_bio_done;
                editBio.EditText.Text = ViewModel.Bio.Value;
                editBio.Visibility = ViewStates.Visible;
                editBio.RequestFocus();
            }
            else
            {
                this.DismissKeyboard();
                bio.Content = AppStrings.settings_myprofile_edit;
                editBio.Visibility = ViewStates.Gone;
                // The typed text is stored only on the closing tap. Leaving the screen while
                // editing does not save it.
                ViewModel.Bio.Value = editBio.EditText.Text;
            }
        }

        /// <summary>
        /// Swaps the phone bio row for the editor: the row is hidden while the text input, its
        /// layout and the save row are shown.
        /// </summary>
        private void BioPhone_Clicked(object sender, EventArgs e)
        {
            bio.Visibility = ViewStates.Gone;
            bioTextInput.Visibility = ViewStates.Visible;
            saveBio.Visibility = ViewStates.Visible;
            bioTextInputLayout.Visibility = ViewStates.Visible;
            // A missing Bio, or one that is null or whitespace, starts the editor empty; any other
            // bio is copied in unchanged.
            if (string.IsNullOrWhiteSpace(ViewModel.Bio?.Value))
            {
                bioTextInput.Text = string.Empty;
            }
            else
            {
                bioTextInput.Text = ViewModel.Bio.Value;
            }
        }

        /// <summary>
        /// Reverses BioPhone_Clicked after hiding the keyboard, then stores the input text as the
        /// new bio, empty text included.
        /// </summary>
        private void BioPhoneSave_Clicked(object sender, EventArgs e)
        {
            this.DismissKeyboard();

            bio.Visibility = ViewStates.Visible;
            bioTextInput.Visibility = ViewStates.Gone;
            saveBio.Visibility = ViewStates.Gone;
            bioTextInputLayout.Visibility = ViewStates.Gone;
            ViewModel.Bio.Value = bioTextInput.Text;
        }

        /// <summary>
        /// Sets a row's title and, when content is given, its content. Passing no content keeps
        /// whatever Content the row already has, so it can be bound later.
        /// </summary>
        private void SetItemInfo(Controls.BaseSettingsItem item, string title, string content = null)
        {
            item.Title = title;

            if (content != null)
            {
                item.Content = content;
            }
        }
    }
}
