/*
 * Adds to the base view model three bindable flags, a Dismiss command that can be taken over by a
 * callback in the navigation data, and a static helper that opens any BaseViewModel as a dialog.
 * The three flags are only declared here, so subclasses or views give them their values. The
 * helper queues the presenter call on the main thread and logs an error instead when either
 * service cannot be resolved.
 */
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Wolf.Core.Services;
using Shire.Core.ShireMvx;
using Wolf.Core.ViewModels.Dialogs.SimpleConfirmation;
using Wolf.Core.Resources;
using System.Reactive.Disposables;
using Wolf.Core.ViewModels.Dialogs;
using Wolf.Core.ViewModels.Settings.Maintenance;
using Shire.Core.Services.Update.Updater;
using fenreVio.Logger;
using Shire.Core.Services.Update;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using System.Reactive.Linq;
namespace Wolf.Core.ViewModels.Dialogs
{
    /// <summary>
    /// Base for dialogs whose ArbitraryData may be BleDialogInitializationData; any other type
    /// reads as null through BleArbitraryData.
    /// </summary>
    public class BaseDialogViewModel : BaseViewModel
    {
        public readonly INC<bool> ViewModelInitialized = new NC<bool>();
        public readonly INC<bool> CanClose = new NC<bool>();
        public readonly INC<bool> IsOnboarding = new NC<bool>();

        public IMvxCommand Dismiss
        {
            // Each read of the property builds a new MvxCommand around DoDismiss.
            get { return new MvxCommand(DoDismiss); }
        }

        protected BleDialogInitializationData BleArbitraryData
        {
            get
            {
                return base.ArbitraryData as BleDialogInitializationData;
            }
            set
            {
                base.ArbitraryData = value;
            }
        }

        public BaseDialogViewModel(ILocalSettings localSettings) : base(localSettings)
        {

        }

        /// <summary>
        /// If the data carries an OnDismiss callback, calling it replaces closing, so the dialog
        /// stays open unless that callback closes it; null data or data of another type closes
        /// directly.
        /// </summary>
        protected virtual void DoDismiss()
        {
            if (BleArbitraryData?.OnDismiss == null)
            {
                DoClose();
            }
            else
            {
                BleArbitraryData?.OnDismiss?.Invoke();
            }
        }

        /// <summary>
        /// The presenter call is queued with RequestMainThreadAction, so this returns before the
        /// dialog appears and may be called from any thread.
        /// </summary>
        public static void ShowDialogViewModel<T>(object arbitraryData = null) where T : BaseViewModel
        {
            IDialogPresenter dp;
            IMvxMainThreadDispatcher mtd;

            if (Mvx.TryResolve(out dp) &&
                Mvx.TryResolve(out mtd))
            {
                mtd.RequestMainThreadAction(() =>
                {
                    dp.ShowDialog<T>(null, arbitraryData: arbitraryData);
                });
            }
            else
            {
                // If either service is missing, no dialog is shown and the caller gets no other
                // signal than this log entry.
                Log.Error("Navigation", "Unable to resolve IDialogPresenter or IMvxMainThreadDispatcher");
            }
        }
    }
}
