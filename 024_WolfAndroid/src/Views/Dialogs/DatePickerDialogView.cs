/*
 * Shows an inline DatePicker bound to the view model's Date, with Cancel and Save buttons. The
 * DatePickerBinder property drives both directions. Its first assignment initialises the picker
 * and registers this view as the change listener. Each later assignment, coming from picker
 * changes, is written into ViewModel.Date. The Saved flag records which button closed the dialog.
 */
using System;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Shire.Core.ShireMvx;
using Wolf.Android.Controls;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Dialogs;

namespace Wolf.Android.Views.Dialogs
{
    public class DatePickerDialogView : BaseDialogFragment<DatePickerDialogViewModel>, DatePicker.IOnDateChangedListener
    {
        public bool Saved { get; private set; }

        protected override int LayoutId => 2131624028;

        private DatePicker datePicker;
        private bool isInitialized;

        /// <summary>
        /// The getter returns only the date part of ViewModel.Date, without the time of day.
        /// </summary>
        public DateTime DatePickerBinder
        {
            get => new DateTime(ViewModel.Date.Value.Year, ViewModel.Date.Value.Month, ViewModel.Date.Value.Day);
            set
            {
                // The first assignment only initialises the picker, so setting the starting date
                // does not write back into the view model.
                if(!isInitialized)
                {
                    isInitialized = true;
                    // DatePicker months run 0-11, so a C# month of 3 becomes 2.
                    datePicker.Init(value.Year, value.Month - 1, value.Day, this);
                } 
                else
                {
                    ViewModel.Date.Value = value; //trigger the property change
                }
            }
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            var set = this.CreateBindingSet<DatePickerDialogView, DatePickerDialogViewModel>();

            datePicker = view.FindViewById<DatePicker>(Resource.Id.date_picker);

            // This first assignment takes the initialisation branch.
            DatePickerBinder = ViewModel.Date.Value;

            DateTime javaEpoch = new DateTime(1970, 1, 1);
            // Min and max are given as milliseconds since 1970-01-01, which is the unit the picker
            // uses.
            datePicker.MinDate = (long)(ViewModel.MinDate - javaEpoch).TotalMilliseconds;
            datePicker.MaxDate = (long)(ViewModel.MaxDate - javaEpoch).TotalMilliseconds;

            TypefaceButton cancelButton = view.FindViewById<TypefaceButton>(2131427584);
            cancelButton.Text = AppStrings.cancel;
            cancelButton.Click += (sender, args) => DoClose(false);

            TypefaceButton confirm = view.FindViewById<TypefaceButton>(2131429065);
            confirm.Text = AppStrings.settings_dialog_Save;
            confirm.Click += (sender, args) => DoClose(true);

            set.Apply();
        }

        private void DoClose(bool save)
        {
            // Saved is set before CloseViewModel runs, so it already shows whether Save or Cancel
            // was pressed.
            Saved = save;
            ViewModel.CloseViewModel.Execute(null);
        }

        public void OnDateChanged(DatePicker view, int year, int monthOfYear, int dayOfMonth)
        {
            //Convert Java Date (base 0) to C# Date (base 1)
            DatePickerBinder = new DateTime(year, monthOfYear + 1, dayOfMonth);
        }

        protected override void CleanUp()
        {
            
        }
    }
}
