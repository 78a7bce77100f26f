/*
 * Shows a restart message after a fatal error and closes itself when the fatality handler reports
 * recovery from the same exception type. Init copies the message and the type from the navigation
 * object. While the view is visible, localSettings.IsRestartDialogShowing is true.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;

using Shire.Core.Services.Fatality;

using Wolf.Core.ViewModels.Dialogs.SimpleConfirmation;
using Wolf.Core.Services;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Dialogs;

namespace Wolf.Core.ViewModels.Dialogs
{
    public class RestartDialogViewModel : BaseViewModel
    {
        public class NavObject
        {
            public string FatalityExceptionType { get; set; }
            public string DisplayMessage { get; set; }
        }

        private readonly IDisposable recoverSub;

        private string fatalityExceptionType;

        public readonly MvvmCross.FieldBinding.INC<string> DisplayMessage = new MvvmCross.FieldBinding.NC<string>();

        public RestartDialogViewModel(ILocalSettings settings, IFatalityHandler fatality) : base(settings)
        {
            // The filter reads fatalityExceptionType on each emission, so a type set by Init after
            // construction still applies; the match is by string, so
            // ExceptionTypeToRecover.ToString() must equal the NavObject string exactly.
            recoverSub = fatality
                .WhenFatalityRecovered
                .Where(x => x.ExceptionTypeToRecover.ToString() == fatalityExceptionType)
                .Subscribe(FinishHim);
        }

        public void Init(NavObject nav)
        {
            DisplayMessage.Value = nav.DisplayMessage;
            fatalityExceptionType = nav.FatalityExceptionType;
        }

        void FinishHim(FatalRecovery a)
        {
            DoClose();
        }

        public override Task OnViewShown()
        {
            localSettings.IsRestartDialogShowing = true;
            return base.OnViewShown();
        }

        protected override void OnViewHidden()
        {
            base.OnViewHidden();

            // Cleared after base.OnViewHidden, so the flag reads true until the base hide has
            // finished.
            localSettings.IsRestartDialogShowing = false;
        }

        public override void Dispose()
        {
            // Ends the recovery subscription, so a later recovery cannot close a disposed dialog.
            recoverSub?.Dispose();
            base.Dispose();
        }

    }
}
