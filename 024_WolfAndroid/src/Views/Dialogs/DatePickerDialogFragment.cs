/*
 * Wraps the platform DatePickerDialog in a fragment that opens on a given date and limits
 * selection to a min/max range. The picker's limits expect milliseconds since 1970-01-01.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Fragment.App;
using DialogFragment = AndroidX.Fragment.App.DialogFragment;

namespace Wolf.Android.Views.Dialogs
{
    /// <summary>
    /// The context, dates and listener are captured at construction and used only when the dialog
    /// is created.
    /// </summary>
    class DatePickerDialogFragment : DialogFragment
    {
        private readonly Context context;
        private readonly DateTime date, maxDate, minDate;
        private readonly DatePickerDialog.IOnDateSetListener listener;

        public DatePickerDialogFragment(Context context, DateTime date, DateTime maxDate, DateTime minDate, DatePickerDialog.IOnDateSetListener listener)
        {
            this.context = context;
            this.date = date;
            this.listener = listener;
            this.maxDate = maxDate;
            this.minDate = minDate;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            // DatePickerDialog's month runs 0-11.
            var dialog = new DatePickerDialog(context, listener, date.Year, date.Month - 1, date.Day);
            dialog.DatePicker.MaxDate = JavaDateTimeToTimeStamp(maxDate);
            dialog.DatePicker.MinDate = JavaDateTimeToTimeStamp(minDate);
            return dialog;
        }

        /// <summary>
        /// A DateTime tick is 100 ns, so 10,000 ticks make 1 ms. For example, 1970-01-02 is
        /// 864,000,000,000 ticks past the epoch, which gives 86,400,000 ms.
        /// </summary>
        private static long JavaDateTimeToTimeStamp(DateTime dt2)
        {
            long utcnow1 = dt2.Ticks;
            var datetime2 = new DateTime(1970, 1, 1, 0, 0, 0);
            long utcnow2 = datetime2.Ticks;
            long dt = (utcnow1 - utcnow2) / 10000L;
            return dt;
        }
    }
}
