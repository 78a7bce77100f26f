/*
 * Shared base for the BLE dialogs. It holds the console and radio-status services, makes dismissal
 * run only once, and reads its initialization data as BleDialogInitializationData. Subclasses call
 * IsBleConsoleServiceNull before using the console service. RetryAndClose raises
 * WhenRetryButtonTapped, closes this dialog and reopens the scanning dialog with the same
 * callbacks. Closing also disposes the view model.
 */
using System;
using System.Reactive.Subjects;
using Shire.Core.Services;
using Wolf.Core.Services;
using MvvmCross.Core.ViewModels;
using Shire.Core.ShireMvx;
using Wolf.Core.ViewModels.Dialogs;
using System.Runtime.CompilerServices;
using Wolf.Core.ViewModels.Onboarding.FirmwareUpdate;
using fenreVio.Logger;
using Pelrenia.Core.Ble.Service;

namespace Wolf.Core.ViewModels.Ble
{
    public abstract class BaseBleViewModel : AutoUpdateDialogViewModel
    {
        protected const int DefaultTryAgainAwaitTime = 60;
        protected bool wasDismissed;
        protected IBleConsoleService bleConsoleService;
        protected readonly IBleRadioStatusService bleRadioStatusService;

        public IMvxCommand Dismiss => new MvxCommand(DoDismiss);
        
        public IObservable<object> WhenRetryButtonTapped => _whenRetryButtonTapped;

        /// <summary>
        /// The cast uses as, so any other data type, or no data at all, reads as null; that is why
        /// every field is reached through ?.
        /// </summary>
        protected new BleDialogInitializationData ArbitraryData
        {
            get => base.ArbitraryData as BleDialogInitializationData;
            set => base.ArbitraryData = value;
        }
        
        protected override void DoDismiss()
        {
            // This flag makes dismissal run at most once. A second call, for example from a close
            // command after another dismiss, returns without reaching the base.
            if (wasDismissed)
                return;

            wasDismissed = true;
            
            base.DoDismiss();
        }

        public float BlePhoneAnimationWidthScaleFactor = 0.9f;
        public float BlePhoneAnimationHeightScaleFactor = 0.75f;

        readonly Subject<object> _whenRetryButtonTapped = new Subject<object> ();

        protected BaseBleViewModel(ILocalSettings localSettings, IBleRadioStatusService bleRadioStatusService,
			IBleConsoleService bleConsoleService = null) : base(localSettings)
        {
            this.bleRadioStatusService = bleRadioStatusService;
            this.bleConsoleService = bleConsoleService;
        }
        
        /// <summary>
        /// Returns true after navigating back to ParentType with its children dismissed, so the
        /// caller should stop. CallerMemberName fills caller, so a call from OnViewShown logs
        /// "BleConnectingViewModel-&gt;OnViewShown …".
        /// </summary>
        protected bool IsBleConsoleServiceNull([CallerMemberName] string caller = null)
        {
            if (bleConsoleService == null)
            {
                ShowViewModel(ParentType, null, ShireViewParams.DismissChildren());
                Log.Error("Ble", $"{GetType().Name}->{caller} the bleConsoleService is null closing dialog");
                return true;
            }

            return false;
        }
        
        protected override void DoClose()
        {
            base.DoClose();
            Dispose();
        }

        /// <summary>
        /// The retry event fires before the close. The new scanning dialog copies the flags, the
        /// callbacks and TargetDeviceGuid, and falls back to false and Guid.Empty when no data is
        /// set.
        /// </summary>
        protected void RetryAndClose()
        {
            _whenRetryButtonTapped.OnNext(null);
            DoClose();
            
            BaseDialogViewModel.ShowDialogViewModel<BleScanningViewModel>(new BleDialogInitializationData
            {
                CanClose = ArbitraryData?.CanClose ?? false,
                IsOnboarding = ArbitraryData?.IsOnboarding ?? false,
                OnDismiss = ArbitraryData?.OnDismiss,
                OnFinishedUpdateAvailable = ArbitraryData?.OnFinishedUpdateAvailable,
                OnFinished = ArbitraryData?.OnFinished,
                TargetDeviceGuid = ArbitraryData?.TargetDeviceGuid ?? Guid.Empty
            });
        }
        
		/// <summary>
		/// During onboarding the base progress dialog is replaced by the onboarding firmware update
		/// screen in DFU recovery mode; only the base path uses a.
		/// </summary>
		protected override void ShowUpdateProgressDialog(bool a)
		{
			if (IsOnboarding.Value)
			{
				ShowViewModel<OnboardingFirmwareUpdateViewModel>(
					new OnboardingFirmwareUpdateViewModel.NavObject
					{
						IsDfuRecovery = true
					});
				return;
			}

			base.ShowUpdateProgressDialog(a);
		}
    }
}
