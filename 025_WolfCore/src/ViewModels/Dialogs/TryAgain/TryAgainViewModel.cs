/*
 * Shows a try-again error dialog whose texts, five tip slots with optional links, and retry action
 * come from TryAgainDialogInitializationData passed as ArbitraryData. OnViewShown fills every
 * bindable field, falling back to app strings and preset TryAgainErrors when data is missing, then
 * marks the view model initialized. The Has flags are recomputed through DependsOn when their
 * fields change, so the view can hide empty slots. Retry notifies WhenRetryButtonTapped
 * subscribers, closes the dialog and then calls the data's Retry callback.
 */
using System;
using System.Reactive.Subjects;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Wolf.Core.ViewModels.Onboarding.FirmwareUpdate;
using Wolf.Core.Analytics;
using Wolf.Core.Services;
using Wolf.Core.Resources;
using Shire.Core.PropertyDependency.Attributes;

namespace Wolf.Core.ViewModels.Dialogs.TryAgain
{
    public class TryAgainViewModel : AutoUpdateDialogViewModel
    {
        public readonly INC<string> ErrorText = new NC<string>();
        /// <summary>
        /// Emits one null item for each retry tap, and subscribers get it before the dialog closes.
        /// </summary>
        private readonly Subject<object> _whenRetryButtonTapped = new Subject<object>();
        public readonly INC<string> ErrorSubText = new NC<string>();
        public readonly INC<string> ErrorTip1 = new NC<string>();
        public readonly INC<string> ErrorTipLink1 = new NC<string>();
        public readonly INC<string> ErrorTip2 = new NC<string>();
        public readonly INC<string> ErrorTipLink2 = new NC<string>();

        public readonly INC<string> ErrorTip3 = new NC<string>();
        public readonly INC<string> ErrorTipLink3 = new NC<string>();

        public readonly INC<string> ErrorTip4 = new NC<string>();
        public readonly INC<string> ErrorTipLink4 = new NC<string>();

        public readonly INC<string> ErrorTip5 = new NC<string>();
        public readonly INC<string> ErrorTipLink5 = new NC<string>();

        public readonly INC<string> ButtonText = new NC<string>();



        /// <summary>
        /// These are null until OnViewShown assigns them through SetupError, so the link command
        /// properties return null before the view is shown.
        /// </summary>
        ICommand firstLinkClicked;
        ICommand secondLinkClicked;
        ICommand thirdLinkClicked;
        ICommand fourthLinkClicked;
        ICommand fifthLinkClicked;

        public ICommand Retry => new MvxCommand(RetryAndClose);

        /// <summary>
        /// Reads ArbitraryData each time the property is read, so it wraps the data's OnFinished as
        /// it is at that moment.
        /// </summary>
        public ICommand Finish => new MvxCommand(ArbitraryData?.OnFinished);

        public TryAgainViewModel(ILocalSettings localSettings)
            : base(localSettings)
        {
        }

        public ICommand FirstLinkClicked => firstLinkClicked;

        public ICommand SecondLinkClicked => secondLinkClicked;

        public ICommand ThirdLinkClicked => thirdLinkClicked;

        public ICommand FourthLinkClicked => fourthLinkClicked;

        public ICommand FifthLinkClicked => fifthLinkClicked;

        public IObservable<object> WhenRetryButtonTapped => _whenRetryButtonTapped;

        [DependsOn(nameof(ErrorText))]
        public bool HasErrorText => !string.IsNullOrWhiteSpace(ErrorText.Value);

        [DependsOn(nameof(ErrorTip1))]
        public bool HasErrorTip1 => !string.IsNullOrWhiteSpace(ErrorTip1.Value);

        [DependsOn(nameof(ErrorTip2))]
        public bool HasErrorTip2 => !string.IsNullOrWhiteSpace(ErrorTip2.Value);

        [DependsOn(nameof(ErrorTip3))]
        public bool HasErrorTip3 => !string.IsNullOrWhiteSpace(ErrorTip3.Value);

        [DependsOn(nameof(ErrorTip4))]
        public bool HasErrorTip4 => !string.IsNullOrWhiteSpace(ErrorTip4.Value);

        /// <summary>
        /// Slot five is also hidden when deviceInfo.IsBuiltIn is true, whatever its tip text; its
        /// link flag below has the same condition.
        /// </summary>
        [DependsOn(nameof(ErrorTip5))]
        public bool HasErrorTip5 => !deviceInfo.IsBuiltIn && !string.IsNullOrWhiteSpace(ErrorTip5.Value);

        /// <summary>
        /// Each link flag depends on its link field, so a change to the link raises a
        /// notification.
        /// </summary>
        [DependsOn(nameof(ErrorTipLink1))]
        public bool HasErrorTipLink1 => !string.IsNullOrWhiteSpace(ErrorTipLink1.Value);

        [DependsOn(nameof(ErrorTipLink2))]
        public bool HasErrorTipLink2 => !string.IsNullOrWhiteSpace(ErrorTipLink2.Value);

        [DependsOn(nameof(ErrorTipLink3))]
        public bool HasErrorTipLink3 => !string.IsNullOrWhiteSpace(ErrorTipLink3.Value);

        [DependsOn(nameof(ErrorTipLink4))]
        public bool HasErrorTipLink4 => !string.IsNullOrWhiteSpace(ErrorTipLink4.Value);

        [DependsOn(nameof(ErrorTipLink5))]
        public bool HasErrorTipLink5 => !deviceInfo.IsBuiltIn && !string.IsNullOrWhiteSpace(ErrorTipLink5.Value);

        protected TryAgainDialogInitializationData ArbitraryData => 
            base.ArbitraryData as TryAgainDialogInitializationData;

        public override async Task OnViewShown()
        {
            await base.OnViewShown();
            // Defaults apply when no data was passed or its ErrorText is null. An empty string
            // still counts as supplied and keeps the data's own tip texts.
            var useDefaults = ArbitraryData?.ErrorText == null;

            ErrorText.Value = ArbitraryData?.ErrorText ?? AppStrings.ble_dialog_error_text;
            ErrorSubText.Value = ArbitraryData?.ErrorSubText ?? AppStrings.ble_dialog_error_subtext;
            // The label is uppercased on both paths, and a null ButtonText falls back to the
            // uppercased app string.
            ButtonText.Value = ArbitraryData?.ButtonText?.ToUpper() ?? AppStrings.ble_dialog_equipment_not_found_try_again.ToUpper();

            if (useDefaults)
            {
                // In default mode the first three slots keep the link and click action of their
                // error but take their tip text from the fixed strings passed last, so a caller's
                // Error1 tip text is replaced.
                SetupError(ErrorTip1, ErrorTipLink1, out firstLinkClicked, ArbitraryData?.Error1 ?? TryAgainErrors.EmptyBluetoothSupport1, TryAgainErrors.BleErrorTip1);
                SetupError(ErrorTip2, ErrorTipLink2, out secondLinkClicked, ArbitraryData?.Error2 ?? TryAgainErrors.EmptyBluetoothSupport2, AppStrings.ble_dialog_error_tip2);
                SetupError(ErrorTip3, ErrorTipLink3, out thirdLinkClicked, ArbitraryData?.Error3 ?? TryAgainErrors.EmptyBluetoothSupport3, AppStrings.ble_dialog_error_tip3);
                SetupError(ErrorTip4, ErrorTipLink4, out fourthLinkClicked, ArbitraryData?.Error4 ?? TryAgainErrors.None);
                SetupError(ErrorTip5, ErrorTipLink5, out fifthLinkClicked, ArbitraryData?.Error5 ?? TryAgainErrors.None);
            } else
            {
                // With caller text, each slot shows the error's own tip. Missing errors fall back
                // to the same presets, and slots four and five fall back to TryAgainErrors.None.
                SetupError(ErrorTip1, ErrorTipLink1, out firstLinkClicked, ArbitraryData?.Error1 ?? TryAgainErrors.EmptyBluetoothSupport1);
                SetupError(ErrorTip2, ErrorTipLink2, out secondLinkClicked, ArbitraryData?.Error2 ?? TryAgainErrors.EmptyBluetoothSupport2);
                SetupError(ErrorTip3, ErrorTipLink3, out thirdLinkClicked, ArbitraryData?.Error3 ?? TryAgainErrors.EmptyBluetoothSupport3);
                SetupError(ErrorTip4, ErrorTipLink4, out fourthLinkClicked, ArbitraryData?.Error4 ?? TryAgainErrors.None);
                SetupError(ErrorTip5, ErrorTipLink5, out fifthLinkClicked, ArbitraryData?.Error5 ?? TryAgainErrors.None);
            }

            // Without data, the dialog cannot be closed and is not treated as onboarding.
            CanClose.Value = ArbitraryData?.CanClose ?? false;
            IsOnboarding.Value = ArbitraryData?.IsOnboarding ?? false;

            // Set last so the view sees initialization only after every field above holds its
            // final value.
            ViewModelInitialized.Value = true;
        }

        /// <summary>
        /// Copies the error's tip and link into the bound fields and wraps its ClickAction in a new
        /// command for the matching link property.
        /// </summary>
        void SetupError(INC<string> tip, INC<string> tipLink, out ICommand clickCommand, TryAgainError error)
        {
            tip.Value = error.Tip;
            tipLink.Value = error.TipLink;
            clickCommand = new MvxCommand(error.ClickAction);
        }

        /// <summary>
        /// Same as the overload above, except the shown tip comes from erroTipValue instead of
        /// error.Tip.
        /// </summary>
        void SetupError(INC<string> tip, INC<string> tipLink, out ICommand clickCommand, TryAgainError error, string erroTipValue)
        {
            tip.Value = erroTipValue;
            tipLink.Value = error.TipLink;
            clickCommand = new MvxCommand(error.ClickAction);
        }

        /// <summary>
        /// Subscribers are told first, then the dialog is closed, and only after the close request
        /// does the caller's Retry run.
        /// </summary>
        void RetryAndClose()
        {
            _whenRetryButtonTapped.OnNext(null);
            DoClose();
            ArbitraryData?.Retry?.Invoke();
        }

        /// <summary>
        /// If onboarding, go straight to dfu update viewmodel, otherwise show the normal
        /// firmware update dialog
        /// </summary>
        protected override void ShowUpdateProgressDialog(bool a)
        {
            // During onboarding the firmware update opens on the onboarding screen in recovery
            // mode, and the argument a is only forwarded on the other path.
            if (IsOnboarding.Value) {
                ShowViewModel<OnboardingFirmwareUpdateViewModel>(new OnboardingFirmwareUpdateViewModel.NavObject {
                    IsDfuRecovery = true
                });
            }
            else {
                base.ShowUpdateProgressDialog(a);
            }
        }
    }
}
