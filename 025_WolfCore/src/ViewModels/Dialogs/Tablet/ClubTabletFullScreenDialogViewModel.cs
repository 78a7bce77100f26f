/*
 * Abstract base for full-screen tablet dialogs that marks the view model as initialized once the
 * base view-shown work has finished.
 */
using Wolf.Core.Services;
using MvvmCross.FieldBinding;

namespace Wolf.Core.ViewModels.Dialogs.Tablet
{
    public abstract class ClubTabletFullScreenDialogViewModel : BaseBleDialogViewModel
    {
        protected ClubTabletFullScreenDialogViewModel(ILocalSettings localSettings)
            : base(localSettings)
        {
        }

        public override async System.Threading.Tasks.Task OnViewShown()
        {
            await base.OnViewShown();
            ViewModelInitialized.Value = true;
        }
    }
}
