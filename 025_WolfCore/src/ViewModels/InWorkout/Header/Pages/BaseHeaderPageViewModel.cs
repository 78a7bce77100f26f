/*
 * Base class for the workout header page view models. Each subclass reports its page type, closing
 * the view also disposes the model, and Init is an async hook that subclasses can override.
 */
using System;
using System.Threading.Tasks;
using Wolf.Core.Services;

namespace Wolf.Core.ViewModels.InWorkout.Header.Pages {
    public abstract class BaseHeaderPageViewModel : BaseViewModel {
        #region ABSTRACT

        public abstract InWorkoutHeaderHudType PageType { get; }

        #endregion

        #region CONSTRUCTOR

        protected BaseHeaderPageViewModel(ILocalSettings localSettings) : base(localSettings) {
        }
        
        #endregion

        #region METHODS

        protected override void DoClose() {
            base.DoClose();
            Dispose();
        }

        public virtual async Task Init() {
            // Returns a task that is already complete, so awaiting this base Init does not yield.
            await Task.Delay(0);
        }

        #endregion
    }
}
