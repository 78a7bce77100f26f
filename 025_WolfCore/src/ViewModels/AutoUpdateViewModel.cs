using System;
using System.Reactive.Linq;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using Shire.Core.Services.Update.Updater;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.Settings.Maintenance;

namespace Wolf.Core.ViewModels
{
    /// <summary>
    /// View models that need to display an <see cref="FirmwareUpdate"/> progress
    /// overlay should inherit from this viewmodel
    /// </summary>
    public abstract class AutoUpdateViewModel : Prelogin.WifiStateAndPingViewModel
    {
        /// <summary>
        /// Subscription for firmware updating dialog.
        /// </summary>
        protected IDisposable UpdatingSub { get; private set; }

        /// <summary>
        /// Optional parameter that toggles whether we should display an update overlay or not.  
        /// Ex: This is true on most view models, but it is set to false on the Update display dialog.  
        /// Otherwise we would repeatedly display the update overlay each time the update overlay 
        /// indicated that an update was in progress.  We only want to display updating progress
        /// when WAM is updating from someplace else (usually the settings maintainence screen).
        /// </summary>
        protected virtual bool ShouldDisplayUpdate
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Updates are watched only between OnViewShown and OnViewHidden, so a hidden view never
        /// opens the progress dialog.
        /// </summary>
        protected AutoUpdateViewModel(ILocalSettings localSettings) : base(localSettings)
        {
        }

        /// <summary>
        /// Subscribe to the firmware updater for Updating status.
        /// </summary>
        public override System.Threading.Tasks.Task OnViewShown()
        {
            SubscribeToUpdate();
            return base.OnViewShown();
        }

        /// <summary>
        /// Unubscribe to the firmware updater for Updating status.
        /// </summary>
        protected override void OnViewHidden()
        {
            DisposeUpdateSub();
            base.OnViewHidden();
        }

        public override void Dispose()
        {
            DisposeUpdateSub();
            base.Dispose();
        }

        private void DisposeUpdateSub()
        {
            UpdatingSub?.Dispose();
            UpdatingSub = null;
        }

        /// <summary>
        /// Resubscribe to updates.
        /// </summary>
        public void SubscribeToUpdate()
        {
            // Built-in consoles do not subscribe to updater status; they request Bluetooth off
            // instead.
            if (!localSettings.IsBuiltIn)
            {
                if (Mvx.TryResolve(out IUpdater updater))
                {
                    Log.Trace("Updating", $"{nameof(BaseViewModel)}.{nameof(OnViewShown)}: subscribed to {nameof(ShowUpdateProgressDialog)} {GetType().Name}");
                    // Any earlier subscription is dropped first, so repeated calls keep only one.
                    DisposeUpdateSub();
                    // Take(1) opens the dialog at most once per subscription; SubscribeToUpdate
                    // must be called again to watch for the next update.
                    UpdatingSub = updater.WhenIsUpdatingChanged.Where(x => x && ShouldDisplayUpdate).Take(1).Subscribe(ShowUpdateProgressDialog);
                }
            }
            else
            {
                RequestEnableBluetooth(false);
            }
        }

        /// <summary>
        /// Display the update progress dialog
        /// </summary>
        /// <param name="a">boolean not used</param>
        protected virtual void ShowUpdateProgressDialog(bool a)
        {
            ShowViewModel<SettingsUpdateViewModel>();
        }

    }
}
