/*
 * An abstract dialog base that waits for its view model to report initialization. It then makes
 * the dialog window full-screen and undimmed with a slide animation, and hands the CanClose flag
 * to the subclass's ApplyBindings. Dismissal is deferred and skipped when the hosting activity is
 * gone or finishing.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using fenreVio.Logger;
using Wolf.Core.ViewModels.Dialogs;

namespace Wolf.Android.Views.Ble
{
    public abstract class BaseBleView<T> : BaseDialogFragment<T> where T : BaseDialogViewModel
    {
        protected bool bindingsApplied;
        
        protected override void ViewModelInitialized(object sender, EventArgs args)
        {
            AdjustWindow();

            // A null view model or flag skips the bindings, and canClose is false unless CanClose
            // is exactly true.
            if (ViewModel?.ViewModelInitialized?.Value == true)
            {
                ApplyBindings(ViewModel?.CanClose?.Value == true);
            }
        }

        private void AdjustWindow()
        {
            var window = Dialog?.Window;
            if (window == null)
                return;
            
            window.SetBackgroundDrawableResource(Resource.Color.windowBackground);
            window.ClearFlags(WindowManagerFlags.DimBehind);
            window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            window.Attributes.WindowAnimations = Resource.Style.AppTheme_DialogSlideAnimation;
        }

        protected abstract void ApplyBindings(bool canClose);

        public override void DismissAllowingStateLoss()
        {
            // Not awaited, so this returns at once and the dismissal runs later on the
            // continuation.
            DismissAllowingStateLossAsync();
        }

        private async Task DismissAllowingStateLossAsync()
        {
            await Task.Delay(500);
            
            try
            {
                // The comparison is false when Activity is null, so a detached fragment is not
                // dismissed.
                if (Activity?.IsFinishing == false)
                {
                    base.DismissAllowingStateLoss();
                }
            }
            catch (Exception ex)
            {
                Log.Error("Ble", $"An exception was thrown while trying to dismiss {GetType().Name}", ex);
            }
        }
    }
}
