/*
 * Settings row whose picker text view opens a choice dialog. Init inflates the spinner layout,
 * finds the views and hooks the picker's Click. A click shows an AlertDialog holding a
 * NumberPicker over Options, preselecting SelectedValue. Save writes the chosen string to
 * SelectedValue, then hands it to OnOptionSelected. Dispose detaches the click handler.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Shire.Android.Controls;
using System.Collections.Generic;
using System.Linq;
using Wolf.Core.Resources;

namespace Wolf.Android.Controls
{
    public class SettingsPickerWithAction : BaseSettingsItem
    {
        public FenrevioTextView ActionItem { get; set; }

        public FenrevioTextView Spinner { get; set; }

        public List<string> Options { get; set; }

        public Action<string> OnOptionSelected { get; set; }

        public string SelectedValue { get; set; }

        public SettingsPickerWithAction(Context context) : base(context)
        {
        }

        public SettingsPickerWithAction(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference,
            transfer)
        {
        }

        public SettingsPickerWithAction(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public SettingsPickerWithAction(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs,
            defStyleAttr)
        {
        }


        protected override void Init(IAttributeSet attrs)
        {
            LayoutInflater.From(Context).Inflate(Resource.Layout.widget_settings_text_action_spinner, this, true);

            this.title = FindViewById<FenrevioTextView>(Resource.Id.si_title);
            this.content = FindViewById<FenrevioTextView>(Resource.Id.si_content);
            this.ActionItem = FindViewById<FenrevioTextView>(Resource.Id.si_action_text);
            this.Spinner = FindViewById<FenrevioTextView>(Resource.Id.si_action_picker);
            // Removing before adding keeps a single subscription if Init runs again, because a new
            // delegate for the same method matches the old one.
            this.Spinner.Click -= new EventHandler(PickerClicked);
            this.Spinner.Click += new EventHandler(PickerClicked);
        }

        private void PickerClicked(object sender, EventArgs e)
        {
            // A null or empty option list opens no dialog.
            if (Options == null || Options.Count == 0)
                return;

            AlertDialog.Builder alert = new AlertDialog.Builder(Context, Resource.Style.AlertDialogStyle);
            alert.SetTitle(Title);

            NumberPicker picker = new NumberPicker(Context);
            picker.MinValue = 0;
            // Indices span the list, e.g. three options give 0 to 2.
            picker.MaxValue = Options.Count - 1;

            // With an empty SelectedValue the picker keeps its initial value; a value missing from
            // Options falls back to index 0.
            if (!string.IsNullOrEmpty(SelectedValue))
            {
                var value = Options.IndexOf(SelectedValue);
                picker.Value = value == -1 ? 0 : value;
            }
            // The strings are shown in place of the numbers, one per index in the range set above.
            picker.SetDisplayedValues(Options.ToArray());
            // Blocking descendants keeps the picker's inner text field from taking focus, so
            // values are chosen by scrolling, not typing.
            picker.DescendantFocusability = DescendantFocusability.BlockDescendants;
            alert.SetView(picker);

            alert.SetPositiveButton(AppStrings.settings_dialog_Save, (s2, e2) =>
            {
                // SelectedValue is stored first so the next opening preselects it;
                // OnOptionSelected must be set, since it is invoked without a null check.
                SelectedValue = Options[picker.Value];
                OnOptionSelected(Options[picker.Value]);

            });

            alert.Show();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // The handler is detached only on explicit disposal and only if Init found the picker
            // view.
            if (disposing && Spinner != null)
            {
                this.Spinner.Click -= new EventHandler(PickerClicked);
            }
        }
    }
}
