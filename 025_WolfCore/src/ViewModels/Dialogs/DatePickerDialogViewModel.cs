/*
 * Lets the user change the signed-in user's birthday from a dialog. Init fills the bound Date from
 * the navigation object's year, month and day. Save fetches the current user, writes Date into it,
 * sends the update and then closes the dialog. IsSaving stays true for the whole save and is reset
 * in finally, and a failure is logged and shows a localized error instead of closing.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using Wolf.Core.Services;

namespace Wolf.Core.ViewModels.Dialogs
{
    public class DatePickerDialogViewModel : BaseViewModel
    {
        private readonly IFenrevioApiService fenrevioApi;

        public readonly INC<DateTime> Date = new NC<DateTime>();
        public readonly INC<bool> IsSaving = new NC<bool>();
        public readonly INC<string> ErrorMessage = new NC<string>();

        /// <summary>
        /// The birthdays the picker offers: from 1 January 1900 to today.
        /// </summary>
        public DateTime MinDate => new DateTime(1900, 1, 1);

        /// <summary>
        /// This is read fresh on every call, so the upper bound moves forward when the day changes.
        /// </summary>
        public DateTime MaxDate => DateTime.Today;

        public ICommand Save
        {
            // Each read of Save builds a new command instance.
            get { return new MvxAsyncCommand(DoSave); }
        }

        public DatePickerDialogViewModel(ILocalSettings localSettings, IFenrevioApiService fenrevioApi)
            : base(localSettings)
        {
            this.fenrevioApi = fenrevioApi;
        }

        public void Init(NavObj data)
        {
            if (data != null)
            {
                // new DateTime throws for impossible parts, such as month 13 or 31 April. A null
                // data leaves Date as it was.
                Date.Value = new DateTime(data.Year, data.Month, data.Day);
            }
        }

        private async Task DoSave()
        {
            IsSaving.Value = true;
            try
            {
                var user = await User.GetMe(fenrevioApi, true, false);
                user.Birthday = Date.Value;
                await user.Update(fenrevioApi);
                // Reached only after the update succeeds, so a failed save keeps the dialog open
                // with ErrorMessage set.
                DoClose();
            }
            catch (Exception e)
            {
                Log.Error("Settings", "Error saving user birthday", e.GetBaseException());
                ErrorMessage.Value = Resources.AppStrings.save_error;
            }
            finally
            {
                IsSaving.Value = false;
            }
        }

        public class NavObj
        {
            public int Year { get; set; }

            public int Month { get; set; }

            public int Day { get; set; }
        }
    }
}
