/*
 * Base for BLE dialogs: it reads its start-up data as BleDialogInitializationData and lets that
 * data decide whether dismissing closes the dialog. A static helper opens any dialog view model on
 * the main thread through the resolved IDialogPresenter.
 */
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using Shire.Core.ShireMvx;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.WebView;

using System.CodeDom.Compiler;
using Shire.Core.Services;

namespace Wolf.Core.ViewModels.Dialogs
{
    public class BaseBleDialogViewModel : BaseDialogViewModel
    {
        public BaseBleDialogViewModel(ILocalSettings localSettings)
            : base(localSettings)
        {
        }

        #region Properties

        /// <summary>
        /// Typed view of the base arbitrary data. It is null when the data is absent or of another
        /// type, so DoDismiss reads it only with null-conditional access.
        /// </summary>
        protected BleDialogInitializationData ArbitraryData
        {
            get => base.ArbitraryData as BleDialogInitializationData;
            set => base.ArbitraryData = value;
        }

        public readonly INC<bool> IsOnboarding = new NC<bool> { Value = false };

        #endregion

        #region Override

        protected override void DoDismiss()
        {
            // With no OnDismiss callback the dialog simply closes. With one, it closes only when
            // CloseOnDismiss is true, and the callback runs afterwards in both cases.
            if (ArbitraryData?.OnDismiss == null)
            {
                DoClose();
                return;
            }

            if (ArbitraryData?.CloseOnDismiss == true)
            {
                DoClose();
            }

            ArbitraryData?.OnDismiss?.Invoke();
        }

        #endregion

        #region Navigation

        public static void ShowDialogViewModel<T>(object arbitraryData = null) where T : BaseViewModel
        {
            // Both services must resolve; if either fails, nothing is shown and an error is
            // logged.
            if (Mvx.TryResolve<IDialogPresenter>(out var viewModelNavigator) &&
                    Mvx.TryResolve<IMvxMainThreadDispatcher>(out var mainThread))
            {
                mainThread.RequestMainThreadAction(() =>
                {
                    viewModelNavigator.ShowDialog<T>(arbitraryData: arbitraryData);
                });
                return;
            }

            Log.Error("Navigation", "Unable to resolve IDialogPresenter or IMvxMainThreadDispatcher");
        }

        #endregion
    }
}
