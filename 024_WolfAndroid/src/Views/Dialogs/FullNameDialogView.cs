/*
 * Shows a dialog for entering a first and last name, with its fields, buttons, error message and
 * busy indicator all driven by FullNameDialogViewModel through MvvmCross bindings. Phones and
 * tablets get different layouts, and the two share view ids but not widget types, so each input is
 * wired twice: the phone fields are bound one way and the tablet fields two way. FirstName and
 * LastName read whichever pair of fields was set up and capitalise their first letter. A keyboard
 * placement helper is created once the bindings are applied, switched on and off in OnResume and
 * OnPause, and disposed in CleanUp.
 */
using Android.OS;
using Android.Views;
using Google.Android.Material.TextField;
using fenreVio.Extensions.Android;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Converters;
using Shire.Android.Controls;
using Shire.Android.Util;
using Shire.Core.Converters;
using Shire.Core.Interfaces;
using Shire.Core.Util;
using System;
using System.Linq.Expressions;
using Wolf.Android.Controls;
using Wolf.Core.Models;
using Wolf.Core.Resources;
using Wolf.Core.Util;
using Wolf.Core.ViewModels.Dialogs;
using Wolf.Core.ViewModels;
using Context = Android.Content.Context;
using Object = Java.Lang.Object;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using Wolf.Android.Util;
using FragmentTransaction = AndroidX.Fragment.App.FragmentTransaction;
using AndroidX.AppCompat.App;

namespace Wolf.Android.Views.Dialogs
{
    public class FullNameDialogView : BaseDialogFragment<FullNameDialogViewModel>, IShowMessage
    {
        /// <summary>
        /// The two TextInputLayout fields are assigned only on tablets and the two
        /// FenrevioEditTextView fields only on phones, so the other pair stays null for the
        /// dialog's whole life.
        /// </summary>
        TextInputLayout firstNameView;
        TextInputLayout lastNameView;
        FenrevioEditTextView phoneFirstname;
        FenrevioEditTextView phoneLastName;
        DialogFragmentPlacementKeyboardUtil keyboardUtil;

        /// <summary>
        /// Both layouts use the ids email_view and last_name_view for the name inputs, so
        /// OnViewCreated must look them up with the widget type that matches IsTablet.
        /// </summary>
        protected override int LayoutId
        {
            get
            {
                if (!IsTablet) return Resource.Layout.dialog_full_name_phone;
                else return Resource.Layout.dialog_full_name;
            }
        }

        /// <summary>
        /// Changes only the first character, so "mcDonald" becomes "McDonald" and the rest keeps
        /// its case. Input that the IsNullOrEmpty check rejects gives string.Empty, so callers
        /// never get null back. When the first character is already upper case, the same string
        /// instance is returned.
        /// </summary>
        public string CapFirstLetter(string name)
        {
            if (Wolf.Core.Util.StringExtensions.IsNullOrEmpty(name)) return string.Empty;
            if (char.IsUpper(name, 0)) return name;

            char[] letters = name.ToCharArray();
            letters[0] = char.ToUpper(letters[0]);
            return new string(letters);
        }

        /// <summary>
        /// Reads the field for the current form factor, so it can only be called after
        /// OnViewCreated has assigned that field. Before then the matching field is null.
        /// </summary>
        public string FirstName
        {
            get
            {
                if (!IsTablet) return CapFirstLetter(phoneFirstname.Text);
                else return CapFirstLetter(firstNameView.EditText.Text);
            }
        }

        public string LastName
        {
            get
            {
                if (!IsTablet) return CapFirstLetter(phoneLastName.Text);
                else return CapFirstLetter(lastNameView.EditText.Text);
            }
        }

        /// <summary>
        /// Mirrors the view model's IsSaving through the binding set up in OnViewCreated.
        /// </summary>
        public bool Saved { get; set; }

        public override void OnViewCreated(global::Android.Views.View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            FenrevioTextView title = view.FindViewById<FenrevioTextView>(Resource.Id.dialogTitle);
            title.Text = AppStrings.full_name_hint;

            var bindingSet = this.CreateBindingSet<FullNameDialogView, FullNameDialogViewModel>();

            // Fills the Message member from IShowMessage, so validation errors from the view model
            // reach the user.
            bindingSet.Bind(this).For("Message").To(vm => vm.ErrorMessage).OneWay();

            if (IsTablet)
            {
                bindingSet.Bind(this).For(x => x.FirstName).To(vm => vm.FirstName);
                bindingSet.Bind(this).For(x => x.LastName).To(vm => vm.LastName);

                firstNameView = view.FindViewById<TextInputLayout>(Resource.Id.email_view);
                firstNameView.Hint = AppStrings.first_name_hint;

                // The cast gives the binding a plain EditText target, so typed text flows back
                // into the view model (TwoWay).
                bindingSet.Bind((global::Android.Widget.EditText)firstNameView.EditText).For(x => x.Text).To(vm => vm.FirstName).TwoWay();

                lastNameView = view.FindViewById<TextInputLayout>(Resource.Id.last_name_view);
                lastNameView.Hint = AppStrings.last_name_hint;

                bindingSet.Bind((global::Android.Widget.EditText)lastNameView.EditText).For(x => x.Text).To(vm => vm.LastName).TwoWay();
            }
            else
            {
                phoneFirstname = view.FindViewById<FenrevioEditTextView>(Resource.Id.email_view);
                phoneFirstname.Hint = AppStrings.first_name_hint;

                // No binding mode is given here, unlike the TwoWay tablet bindings, so these
                // fields use the default mode of the FenrevioEditTextView Text target.
                bindingSet.Bind(phoneFirstname).For(x => x.Text).To(vm => vm.FirstName);

                phoneLastName = view.FindViewById<FenrevioEditTextView>(Resource.Id.last_name_view);
                phoneLastName.Hint = AppStrings.last_name_hint;

                bindingSet.Bind(phoneLastName).For(x => x.Text).To(vm => vm.LastName);
            }

            TypefaceButton cancelButton = view.FindViewById<TypefaceButton>(Resource.Id.cancel_button);
            cancelButton.Text = AppStrings.cancel;
            bindingSet.Bind(cancelButton).For(cancelButton.ClickEvent()).To(vm => vm.CloseViewModel);

            TypefaceButton saveButton = view.FindViewById<TypefaceButton>(Resource.Id.save_button);
            saveButton.Text = AppStrings.settings_dialog_Save;
            bindingSet.Bind(saveButton).For(saveButton.ClickEvent()).To(vm => vm.SaveIt);
            // The Clickable and Alpha bindings both follow CanSave: the button is fully opaque
            // when saving is allowed and dimmed to 0.6 when it is not.
            bindingSet.Bind(saveButton).For(v => v.Clickable).To(vm => vm.CanSave);
            bindingSet.Bind(saveButton).For(v => v.Alpha).To(vm => vm.CanSave).WithConversion(new BoolToFloatValueConverter(1.0f, 0.6f));

            bindingSet.Bind(this).For(s => s.Saved).To(vm => vm.IsSaving);

            View activity_indicator = view.FindViewById<global::Android.Views.View>(Resource.Id.activity_indicator);
            // The indicator is shown or gone according to IsSaving, so it appears only while a
            // save is running.
            bindingSet.Bind(activity_indicator).For(v => v.Visibility).To(vm => vm.IsSaving)
                                              .WithConversion(new VisibilityGoneValueConverter(false));

            bindingSet.Apply();
            // Built after Apply and needs both the inflated View and the dialog's Window, so it
            // cannot be created any earlier than this.
            keyboardUtil = new DialogFragmentPlacementKeyboardUtil(Activity, this.View, this.Dialog.Window);
        }

        public override void OnResume()
        {
            base.OnResume();
            // The null checks cover lifecycle calls that come before OnViewCreated or after
            // CleanUp.
            keyboardUtil?.Enable();
        }

        public override void OnPause()
        {
            base.OnPause();
            keyboardUtil?.Disable();
        }

        protected override void CleanUp()
        {
            // Setting the field to null after Dispose makes any later OnResume or OnPause skip the
            // disposed helper.
            keyboardUtil?.Dispose();
            keyboardUtil = null;
        }
    }
}
