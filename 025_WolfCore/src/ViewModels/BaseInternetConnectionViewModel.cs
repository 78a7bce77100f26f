/*
 * Keeps a bindable internet-reachability flag in step with aiq's ConnectivityChanged event and
 * with each showing of the view, and both of these run CheckConnectivity. When the flag turns
 * false, the base no-connection dialog or the InternetErrorViewModel screen is shown, depending on
 * the device. When it turns true, the failed upload monitor, if one was given, retries the old
 * workout logs. A visible screen saver defers the update.
 */
using System;
using MvvmCross.FieldBinding;
using PropertyChanged;
using Wolf.Core.ViewModels.Dialogs;
using Wolf.Core.ViewModels.InternetError;
using fenreVio.Logger;
using MvvmCross.Platform;
using Wolf.Core.Services;

namespace Wolf.Core.ViewModels
{
    [AddINotifyPropertyChangedInterface]
    public abstract class BaseInternetConnectionViewModel : BaseViewModel
    {
        /// <summary>
        /// Starts true, so a view opened while online shows nothing; its value changes only inside
        /// CheckConnectivity.
        /// </summary>
        public readonly INC<bool> ConnectedToInternet = new NC<bool>(true);
        public virtual IScreenSaverHandler ScreenSaverHandler { get; set; }
        protected readonly Wolf.Core.Services.UploadWorkoutLogs.IFailedUploadMonitor failedUploadMonitor;

        /// <summary>
        /// Shows what this screen shows when the wifi reaches no internet.
        /// </summary>
        public MvvmCross.Core.ViewModels.IMvxCommand ShowNoWifiScreen => new MvvmCross.Core.ViewModels.MvxCommand(DoShowNoWifiScreen);

        public BaseInternetConnectionViewModel(ILocalSettings localSettings, Wolf.Core.Services.UploadWorkoutLogs.IFailedUploadMonitor failedUploadMonitor = null) : base(localSettings)
        {
            this.failedUploadMonitor = failedUploadMonitor;
            // Removing the handler before adding it keeps at most one copy of it attached to the
            // event.
            this.aiq.ConnectivityChanged -= this.ConnectivityChanged;
            this.aiq.ConnectivityChanged += this.ConnectivityChanged;
        }

        public override System.Threading.Tasks.Task OnViewShown()
        {
            this.CheckConnectivity();
            return base.OnViewShown();
        }

        private void ConnectivityChanged(object sender, Plugin.Connectivity.Abstractions.ConnectivityChangedEventArgs e)
        {
            this.CheckConnectivity();
        }

        /// <summary>
        /// Returns false when nothing changed and true when a change was handled or deferred. If
        /// the screen saver is visible, the flag is left as it was, so the same change is seen
        /// again on the next check.
        /// </summary>
        protected virtual bool CheckConnectivity()
        {
            // With aiq null, the nullable comparison never matches, so the code goes on and the
            // flag becomes false below.
            if (this.ConnectedToInternet.Value == this.aiq?.IsConnected)
                return false;
            try
            {
                if (this.ScreenSaverHandler == null)
                {
                    this.ScreenSaverHandler = Mvx.Resolve<IScreenSaverHandler>();
                }
                if (this.ScreenSaverHandler.IsScreenSaverVisible)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                // A resolution failure is only logged; the flag update and the dialog still
                // follow.
                Log.Error("Wifi", $"Unable to resolve screensaverhandler to check if screensaver is visible");
            }
            this.ConnectedToInternet.Value = this.aiq?.IsConnected ?? false;
            if (!ConnectedToInternet.Value)
                ShowNoInternetConnectionDialog();
            else
                // Back online: the workout logs that failed to upload are tried again.
                failedUploadMonitor?.AttemptToUploadOldLogs();
            return true;
        }

        /// <summary>
        /// Tablets and built-in devices get the base dialog unless a subclass sets
        /// OverrideNoInternetDisplayTablets; other devices open the full InternetErrorViewModel
        /// screen.
        /// </summary>
        public override void ShowNoInternetConnectionDialog(NoWifiDialogViewModel.DisplayData data = null)
        {
            if ((this.IsTablet || this.localSettings.IsBuiltIn) && !OverrideNoInternetDisplayTablets)
                base.ShowNoInternetConnectionDialog(data);
            else
                this.ShowNoConnectionWidget();
            Log.Trace("Wifi", $"Displaying the NoConnection screen: {aip.ActiveNetworkInfo}");
        }

        protected virtual void ShowNoConnectionWidget() 
            => this.ShowViewModel<InternetErrorViewModel>();

        public override void Dispose()
        {
            base.Dispose();
            // The event handler is detached only after the base has disposed.
            this.aiq.ConnectivityChanged -= this.ConnectivityChanged;
        }

        public abstract override string LogTag { get; }
        /// <summary>
        /// A subclass returns true here to get the full-screen widget even on tablets and built-in
        /// devices.
        /// </summary>
        protected virtual bool OverrideNoInternetDisplayTablets { get; } = false;
    }
}
