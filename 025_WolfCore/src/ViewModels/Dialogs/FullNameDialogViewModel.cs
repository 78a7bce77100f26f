/*
 * Lets the user change the current user's first and last name from a dialog. Init fills the two
 * bound fields. CanSave depends on both fields and checks the trimmed values. SaveIt trims both
 * fields, writes them back to the bindings and to the fetched user, sends the update and then
 * closes. A failure is logged and sets ErrorMessage, and IsSaving is cleared in finally whether
 * the save worked or not.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.Util;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using Wolf.Core.Services;

namespace Wolf.Core.ViewModels.Dialogs
{
    public class FullNameDialogViewModel : BaseViewModel
    {
        private readonly IFenrevioApiService fenrevioApi;

        public readonly INC<bool> IsSaving = new NC<bool>();
        public readonly INC<string> FirstName = new NC<string>();
        public readonly INC<string> LastName = new NC<string>();
        public readonly INC<string> ErrorMessage = new NC<string>();

        public ICommand SaveIt
        {
            get { return new MvxAsyncCommand(DoSaveIt); }
        }

        [DependsOn(nameof(FirstName), nameof(LastName))]
        public bool CanSave
        {
            // Validation sees the trimmed names, so "  Ann " is checked as "Ann".
            get { return HumanNameConverter.IsValidFirstLast(FirstName.Value.Trim(), LastName.Value.Trim()); }
        }

        public FullNameDialogViewModel(ILocalSettings localSettings, IFenrevioApiService fenrevioApi)
            : base(localSettings)
        {
            this.fenrevioApi = fenrevioApi;
            // Runs once at construction, before Init fills the fields.
            RegisterChangeHandlers();
        }

        public void Init(NavObj data)
        {
            if (data != null)
            {
                FirstName.Value = data.First;
                LastName.Value = data.Last;
            }
        }

        private async Task DoSaveIt()
        {
            try
            {
                IsSaving.Value = true;
                // The trimmed values are written back to the bindings before saving, so the dialog
                // shows exactly what is stored, e.g. " Ann " becomes "Ann".
                FirstName.Value = FirstName.Value.Trim();
                LastName.Value = LastName.Value.Trim();
                var user = await User.GetMe(fenrevioApi, true, false);
                user.Firstname = FirstName.Value;
                user.Lastname = LastName.Value;
                await user.Update(fenrevioApi);
                // Reached only after the update succeeds, so on failure the dialog stays open
                // showing ErrorMessage.
                DoClose();
            }
            catch (Exception e)
            {
                Log.Error("Settings", "Error saving from full name dialog", e.GetBaseException());
                ErrorMessage.Value = Resources.AppStrings.save_error;
            }
            finally
            {
                IsSaving.Value = false;
            }
        }

        public class NavObj
        {
            public string First { get; set; }

            public string Last { get; set; }
        }
    }
}
