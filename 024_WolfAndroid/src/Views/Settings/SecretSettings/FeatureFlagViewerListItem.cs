/*
 * A settings row for viewing and editing one feature flag. Init inflates the row layout, reads
 * four button colours from the theme and binds the flag name and value one way from a
 * FeatureFlagItemViewModel. Both the edit button and the text field's editor action go to one
 * handler. For a boolean flag it toggles the value. For any other type the field's Enabled state
 * is the mode: the first press opens editing and the second saves the typed text and closes
 * editing.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using Shire.Android.Controls;
using Splat;
using Wolf.Android.Controls;
using Wolf.Android.Controls.MvxBindings;
using Wolf.Core.Controls;
using Wolf.Core.ViewModels.Settings.SecretSettings;
using EditText = Android.Widget.EditText;
using View = Android.Views.View;

namespace Wolf.Android.Views.Settings.SecretSettings
{
    /// <summary>
    /// Instances come from the activity's list adapter, which sets DataContext right after
    /// construction.
    /// </summary>
    public class FeatureFlagViewerListItem : RelativeLayout, IMvxListItem
    {
        FenrevioButton editButton;
        FenrevioTextView flagNameView;
        FenrevioEditTextView flagValueView;
        MvxListView flagsList;
        /// <summary>
        /// Set in Init, so DataContext is only usable on items built with the Context constructor.
        /// </summary>
        IMvxBindingContext _bindingContext;

        Color editTextColor;
        Color saveTextColor;
        Color editButtonBackground;
        Color saveButtonBackground;

        public IMvxBindingContext BindingContext
        {
            get => _bindingContext;
            set => _bindingContext = value;
        }

        public int TemplateId => Resource.Layout.feature_flag_viewer_list_item;

        public object DataContext
        {
            get => _bindingContext.DataContext;
            set
            {
                // Skips the assignment when the same view model is set again.
                if (_bindingContext.DataContext == value)
                    return;
                _bindingContext.DataContext = value;
            }
        }

        public FeatureFlagViewerListItem(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public FeatureFlagViewerListItem(Context context) : base(context)
        {
            Init(context);
        }

        void Init(Context context)
        {
            LayoutInflater.From(context).Inflate(TemplateId, this, true);

            // Each colour falls back to the given default when the theme leaves it unset; Recycle
            // sits in finally so the attribute array is returned even if a read throws.
            var attributes = context.ObtainStyledAttributes(Resource.Styleable.FeatureFlagViewerStyle);
            try
            {
                this.editTextColor = attributes.GetColor(Resource.Styleable.FeatureFlagViewerStyle_editTextColor, Color.Black);
                this.saveTextColor = attributes.GetColor(Resource.Styleable.FeatureFlagViewerStyle_saveTextColor, Color.White);
                this.editButtonBackground = attributes.GetColor(Resource.Styleable.FeatureFlagViewerStyle_editButtonBackgroundColor, Color.LightGray);
                this.saveButtonBackground = attributes.GetColor(Resource.Styleable.FeatureFlagViewerStyle_saveButtonBackgroundColor, Colors.Named27E0A5.ToNative());
            }
            finally
            {
                attributes.Recycle();
            }

            flagNameView = FindViewById<FenrevioTextView>(Resource.Id.text_flag_name);
            flagValueView = FindViewById<FenrevioEditTextView>(Resource.Id.flag_value);
            editButton = FindViewById<FenrevioButton>(Resource.Id.button_edit);

            // The list belongs to the hosting activity, so Context must be that BaseActivity; it
            // is used only to scroll this row into place when editing starts.
            flagsList = (Context as BaseActivity).FindViewById<MvxListView>(Resource.Id.settings_flags_list);

            // Removing the handler before adding it keeps it from being attached twice, so a
            // single press never runs the handler twice.
            flagValueView.EditorAction -= HandleButtonClicked;
            flagValueView.EditorAction += HandleButtonClicked;
            flagValueView.InputType = InputTypes.TextFlagNoSuggestions;
            flagValueView.Enabled = false;

            editButton.Click -= HandleButtonClicked;
            editButton.Click += HandleButtonClicked;

            // The binding context must exist before CreateBindingSet, which binds against this
            // item's BindingContext; Context must also implement IMvxLayoutInflaterHolder.
            _bindingContext = new MvxAndroidBindingContext(Context, (IMvxLayoutInflaterHolder)Context);
            var bindingSet = this.CreateBindingSet<FeatureFlagViewerListItem, FeatureFlagItemViewModel>();

            // Both bindings are one way, so typing never reaches the view model; values are saved
            // only through the Set calls in HandleButtonClicked.
            bindingSet.Bind(flagNameView).For(flagNameView.Text).To(vm => vm.FeatureFlagName).OneWay();
            bindingSet.Bind(flagValueView).For(flagValueView.Text).To(vm => vm.DisplayValue).OneWay();

            bindingSet.Apply();
        }

        void HandleButtonClicked(object sender, EventArgs e)
        {
            var featureFlag = (FeatureFlagItemViewModel)DataContext;

            if (featureFlag.FeatureFlagType == Shire.Core.Services.FeatureFlagType.Boolean)
            {
                featureFlag.ToggleBooleanValue();
            }
            else
            {
                // Enabled is the edit-mode flag: true means the press is a save, false means it
                // opens editing.
                if (flagValueView.Enabled)
                {
                    try
                    {
                        // Types other than Force, String and Int save nothing here but still leave
                        // edit mode below.
                        if (featureFlag.FeatureFlagType == Shire.Core.Services.FeatureFlagType.Force || featureFlag.FeatureFlagType == Shire.Core.Services.FeatureFlagType.String)
                        {
                            featureFlag.SetStringValue(flagValueView.Text);
                        }
                        else if (featureFlag.FeatureFlagType == Shire.Core.Services.FeatureFlagType.Int)
                        {
                            // Text such as "12a" throws FormatException and "2147483648" throws
                            // OverflowException; the catch restores the field to DisplayValue and
                            // logs the error.
                            featureFlag.SetIntValue(int.Parse(flagValueView.Text));
                        }
                    }
                    catch (Exception ex)
                    {
                        flagValueView.Text = featureFlag.DisplayValue;
                        fenreVio.Logger.Log.Trace("FeatureFlags", $"FeatureFlag {featureFlag.FeatureFlagName} failed to save:\n {ex}");
                    }

                    // Runs whether or not saving succeeded, so the row always returns to read-only
                    // with the keyboard hidden.
                    flagValueView.ClearFocus();
                    flagValueView.Enabled = false;

                    (Context.GetSystemService(Context.InputMethodService) as InputMethodManager).HideSoftInputFromWindow(WindowToken, HideSoftInputFlags.None);

                    editButton.Text = "Edit";
                    editButton.SetTextColor(this.editTextColor);
                    editButton.SetBackgroundColor(this.editButtonBackground);
                }
                else
                {
                    // Moves this row to the top of the list, offset 0, before the field gets focus
                    // and the keyboard opens.
                    flagsList.SetSelectionFromTop(flagsList.GetPositionForView(this), 0);
                    flagValueView.Enabled = true;
                    flagValueView.RequestFocus();
                    (Context.GetSystemService(Context.InputMethodService) as InputMethodManager).ShowSoftInput(flagValueView, ShowFlags.Forced);
                    editButton.Text = "Save";
                    editButton.SetTextColor(this.saveTextColor);
                    editButton.SetBackgroundColor(this.saveButtonBackground);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // The list is only set to null and not disposed here, because it belongs to the
            // activity.
            _bindingContext?.ClearAllBindings();
            editButton?.Dispose();
            editButton = null;
            flagNameView?.Dispose();
            flagNameView = null;
            flagValueView?.Dispose(); 
            flagValueView = null;
            flagsList = null;
        }
    }
}
