/*
 * Ties a dialog to the updater's "is updating" stream so that, if an update starts while the
 * dialog is shown, it navigates once to the update settings screen. It subscribes in the
 * constructor and again on every show, and drops the subscription when hidden or disposed. Each
 * new subscription first disposes the previous one, so at most one is live. When
 * localSettings.IsBuiltIn is true, no updater subscription is made; RequestEnableBluetooth(false)
 * is called instead.
 */
using System;
using System.Reactive.Linq;
using Shire.Core.Services.Update;
using Wolf.Core.Services;
using MvvmCross.Platform;
using Shire.Core.Services.Update.Updater;
using fenreVio.Logger;
using Wolf.Core.ViewModels.Settings.Maintenance;

namespace Wolf.Core.ViewModels.Dialogs
{
    public abstract class AutoUpdateDialogViewModel : BaseDialogViewModel
    {
        /// <summary>
        /// Subclasses override this to suppress the update screen; the filter reads it on every
        /// emission, so a change takes effect without resubscribing.
        /// </summary>
        protected virtual bool ShouldDisplayUpdate { get { return true; } }
        protected IDisposable UpdatingSub { get; private set; }

        protected AutoUpdateDialogViewModel(ILocalSettings localSettings) : base(localSettings)
        {
            SubscribeToUpdate();
        }

        /// <summary>
        /// Showing it again subscribes again, as the screens' AutoUpdateViewModel does.
        /// </summary>
        public override System.Threading.Tasks.Task OnViewShown()
        {
            SubscribeToUpdate();
            return base.OnViewShown();
        }

        /// <summary>
        /// Hiding drops the subscription, so an update that starts while hidden does not open the
        /// update screen.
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

        public void SubscribeToUpdate()
        {
            if (!localSettings.IsBuiltIn)
            {
                IUpdater updater;
                // With no IUpdater registered nothing is subscribed, and any earlier subscription
                // is left as it was.
                if (Mvx.TryResolve(out updater))
                {
                    Log.Trace("Updating", $"BaseViewModel.OnViewShown: subscribed to ShowUpdateProgressDialog {GetType().Name}");

                    // Disposing first keeps the constructor's subscription and a later show's
                    // subscription from both being live.
                    DisposeUpdateSub();
                    // Take(1) ends the subscription after the first true value that passes the
                    // filter, so a stream of false, true, true navigates only once until the next
                    // show resubscribes.
                    UpdatingSub = updater.WhenIsUpdatingChanged.Where(x => x && ShouldDisplayUpdate).Take(1).Subscribe(ShowUpdateProgressDialog);
                }
            }
            else
            {
                RequestEnableBluetooth(false);
            }
        }

        /// <summary>
        /// The filter only lets true through, so the flag passed in is always true here and is not
        /// read.
        /// </summary>
        protected virtual void ShowUpdateProgressDialog(bool a)
        {
            ShowViewModel<SettingsUpdateViewModel>();
        }
    }
}
