/*
 * Runs a retry dialog configured by TryAgainDialogInitializationData. After the base setup,
 * OnViewShown fills the error texts, the upper-cased button text and five tip rows, using defaults
 * for anything null, then sets CanClose, IsOnboarding and finally ViewModelInitialized. Each tip
 * row has a text, a link text and a click command. Has* properties tell the view which rows to
 * show, and the fifth row stays hidden on built-in devices. Retry notifies WhenRetryButtonTapped
 * subscribers, closes the dialog, then calls the caller's Retry. During onboarding, firmware
 * update progress opens the onboarding update screen instead.
 */
using System;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Shire.Core.PropertyDependency.Attributes;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.Dialogs.TryAgain;
using Wolf.Core.ViewModels.Onboarding.FirmwareUpdate;

namespace Wolf.Core.ViewModels.Dialogs
{
    public class TryAgainViewModel : AutoUpdateDialogViewModel
    {
        /// <summary>
        /// Each retry tap pushes one null item, so subscribers get only the event and no value.
        /// </summary>
        private readonly Subject<object> _whenRetryButtonTapped = new Subject<object>();

        public readonly INC<string> ErrorText = new NC<string>();
        public readonly INC<string> ErrorSubText = new NC<string>();

        public readonly INC<string> ErrorTip1 = new NC<string>();
        public readonly INC<string> ErrorTipLink1 = new NC<string>();
        /// <summary>
        /// These link commands are plain fields set through out in SetupError. They stay null until
        /// OnViewShown runs and are replaced on every show.
        /// </summary>
        public ICommand FirstLinkClicked;

        public readonly INC<string> ErrorTip2 = new NC<string>();
        public readonly INC<string> ErrorTipLink2 = new NC<string>();
        public ICommand SecondLinkClicked;

        public readonly INC<string> ErrorTip3 = new NC<string>();
        public readonly INC<string> ErrorTipLink3 = new NC<string>();
        public ICommand ThirdLinkClicked;

        public readonly INC<string> ErrorTip4 = new NC<string>();
        public readonly INC<string> ErrorTipLink4 = new NC<string>();
        public ICommand FourthLinkClicked;

        public readonly INC<string> ErrorTip5 = new NC<string>();
        public readonly INC<string> ErrorTipLink5 = new NC<string>();
        public ICommand FifthLinkClicked;

        public readonly INC<string> ButtonText = new NC<string>();

        public ICommand Retry => new MvxCommand(RetryAndClose);

        /// <summary>
        /// OnFinished is read each time the property is read, so the command wraps whatever
        /// callback the data holds at that moment.
        /// </summary>
        public ICommand Finish => new MvxCommand(ArbitraryData?.OnFinished);

        public IObservable<object> WhenRetryButtonTapped => _whenRetryButtonTapped;

        [DependsOn(nameof(ErrorText))]
        public bool HasErrorText
        {
            // Whitespace-only counts as empty, e.g. "  " gives false. The same rule applies to
            // every Has* property below.
            get { return !string.IsNullOrWhiteSpace(ErrorText.Value); }
        }

        [DependsOn(nameof(ErrorTip1))]
        public bool HasErrorTip1
        {
            get { return !string.IsNullOrWhiteSpace(ErrorTip1.Value); }
        }

        [DependsOn(nameof(ErrorTip2))]
        public bool HasErrorTip2
        {
            get { return !string.IsNullOrWhiteSpace(ErrorTip2.Value); }
        }

        [DependsOn(nameof(ErrorTip3))]
        public bool HasErrorTip3
        {
            get { return !string.IsNullOrWhiteSpace(ErrorTip3.Value); }
        }

        [DependsOn(nameof(ErrorTip4))]
        public bool HasErrorTip4
        {
            get { return !string.IsNullOrWhiteSpace(ErrorTip4.Value); }
        }

        [DependsOn(nameof(ErrorTip5))]
        public bool HasErrorTip5
        {
            // On built-in devices the fifth tip stays hidden even when its text is set.
            // HasErrorTipLink5 follows the same rule.
            get { return !localSettings.IsBuiltIn && !string.IsNullOrWhiteSpace(ErrorTip5.Value); }
        }

        [DependsOn(nameof(ErrorTipLink1))]
        public bool HasErrorTipLink1
        {
            get { return !string.IsNullOrWhiteSpace(ErrorTipLink1.Value); }
        }

        [DependsOn(nameof(ErrorTipLink2))]
        public bool HasErrorTipLink2
        {
            get { return !string.IsNullOrWhiteSpace(ErrorTipLink2.Value); }
        }

        [DependsOn(nameof(ErrorTipLink3))]
        public bool HasErrorTipLink3
        {
            get { return !string.IsNullOrWhiteSpace(ErrorTipLink3.Value); }
        }

        [DependsOn(nameof(ErrorTipLink4))]
        public bool HasErrorTipLink4
        {
            get { return !string.IsNullOrWhiteSpace(ErrorTipLink4.Value); }
        }

        [DependsOn(nameof(ErrorTipLink5))]
        public bool HasErrorTipLink5
        {
            get { return !localSettings.IsBuiltIn && !string.IsNullOrWhiteSpace(ErrorTipLink5.Value); }
        }

        /// <summary>
        /// Hides the base property with a typed cast. Any other data type yields null, and then all
        /// defaults below apply.
        /// </summary>
        protected new TryAgainDialogInitializationData ArbitraryData
        {
            get { return base.ArbitraryData as TryAgainDialogInitializationData; }
        }

        public TryAgainViewModel(ILocalSettings localSettings)
            : base(localSettings)
        {
        }

        public override async Task OnViewShown()
        {
            await base.OnViewShown();

            ErrorText.Value = ArbitraryData?.ErrorText ?? Resources.AppStrings.ble_dialog_error_text;
            ErrorSubText.Value = ArbitraryData?.ErrorSubText ?? Resources.AppStrings.ble_dialog_error_subtext;
            // Both the caller's text and the default are upper-cased with the current culture,
            // e.g. "Try again" becomes "TRY AGAIN".
            ButtonText.Value = ArbitraryData?.ButtonText?.ToUpper() ?? Resources.AppStrings.ble_dialog_equipment_not_found_try_again.ToUpper();

            // Rows 1 to 3 fall back to the EmptyBluetoothSupport entries, and rows 4 and 5 fall
            // back to TryAgainErrors.None.
            SetupError(ErrorTip1, ErrorTipLink1, out FirstLinkClicked, ArbitraryData?.Error1 ?? TryAgainErrors.EmptyBluetoothSupport1);
            SetupError(ErrorTip2, ErrorTipLink2, out SecondLinkClicked, ArbitraryData?.Error2 ?? TryAgainErrors.EmptyBluetoothSupport2);
            SetupError(ErrorTip3, ErrorTipLink3, out ThirdLinkClicked, ArbitraryData?.Error3 ?? TryAgainErrors.EmptyBluetoothSupport3);
            SetupError(ErrorTip4, ErrorTipLink4, out FourthLinkClicked, ArbitraryData?.Error4 ?? TryAgainErrors.None);
            SetupError(ErrorTip5, ErrorTipLink5, out FifthLinkClicked, ArbitraryData?.Error5 ?? TryAgainErrors.None);


            // Without data the dialog cannot be closed and is not treated as onboarding.
            CanClose.Value = ArbitraryData?.CanClose ?? false;
            IsOnboarding.Value = ArbitraryData?.IsOnboarding ?? false;
            // Set last, after every bound value is filled.
            ViewModelInitialized.Value = true;
        }

        private void SetupError(INC<string> tip, INC<string> tipLink, out ICommand clickCommand, TryAgainError error)
        {
            tip.Value = error.Tip;
            tipLink.Value = error.TipLink;
            // Builds a new command around the error's ClickAction on each show.
            clickCommand = new MvxCommand(error.ClickAction);
        }

        private void RetryAndClose()
        {
            // The order is: notify subscribers, close, then call the caller's Retry, so the retry
            // starts after this dialog has been asked to close.
            _whenRetryButtonTapped.OnNext(null);
            DoClose();
            ArbitraryData?.Retry?.Invoke();
        }

        protected override void ShowUpdateProgressDialog(bool bypassUpdate2)
        {
            // In onboarding this opens the onboarding firmware update screen with IsDfuRecovery
            // set and returns without calling the base, so bypassUpdate2 goes unused on that path.
            if (IsOnboarding.Value)
            {
                ShowViewModel<OnboardingFirmwareUpdateViewModel>(new OnboardingFirmwareUpdateViewModel.NavObject() {IsDfuRecovery = true});
                return;
            }

            base.ShowUpdateProgressDialog(bypassUpdate2);
        }
    }
}
