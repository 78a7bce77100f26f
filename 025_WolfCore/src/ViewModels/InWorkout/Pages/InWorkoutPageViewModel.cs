/*
 * Base for in-workout pages. It mirrors view shown and hidden into PageIsVisible after the base
 * handlers run, and disposes the page on close so derived pages can release their subscriptions in
 * Dispose.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.FieldBinding;
using Wolf.Core.Services;

namespace Wolf.Core.ViewModels.InWorkout.Pages
{
    public abstract class InWorkoutPageViewModel : BaseViewModel
    {
        public readonly INC<bool> PageIsVisible = new NC<bool>();

        public InWorkoutPageViewModel(ILocalSettings localSettings) : base(localSettings)
        {
        }

        public async override Task OnViewShown()
        {
            await base.OnViewShown();
            PageIsVisible.Value = true;
        }

        protected override void OnViewHidden()
        {
            base.OnViewHidden();
            PageIsVisible.Value = false;
        }

        protected override void DoClose()
        {
            base.DoClose();
            // Runs after the base close, so disposal happens only once closing has finished.
            Dispose();
        }
    }
}
