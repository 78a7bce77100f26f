/*
 * Abstract base for in-workout page fragments that, on phones only, places the fragment held in
 * PhoneHeader into the PhoneHeader container when the page's view is created. PhoneHeader must be
 * assigned before OnViewCreated runs, or no header is placed then. RemovePhoneHeader takes that
 * fragment out and clears the property. Subclasses may override ElementsHiddenFromPauseOverlay and
 * ToggleFullscreenMode; by default they give an empty list and a finished task.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using fenreVio.Logger;
using MvvmCross.Binding.BindingContext;
using Wolf.Core.ViewModels.InWorkout.Pages;

namespace Wolf.Android.Views.InWorkout.Pages
{
    public abstract class BaseInWorkoutPageView<TViewModel> : BaseClickableFragment<TViewModel>, IInWorkoutPage
        where TViewModel : InWorkoutPageViewModel
    {
        public bool PageVisible => IsVisible;

        public PhoneInWorkoutHeaderView PhoneHeader { get; set; }

        /// <summary>
        /// Builds a new empty list on each read.
        /// </summary>
        public virtual IReadOnlyList<View> ElementsHiddenFromPauseOverlay => new List<View>();


        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            if (!IsTablet)
                LoadPhoneHeader();
        }
        
        public void LoadPhoneHeader()
        {
            if (PhoneHeader == null) return;

            try
            {
                // A detached page, where Activity is null, places nothing; transaction errors are
                // logged and swallowed so page creation continues.
                Activity?.SupportFragmentManager.BeginTransaction().Replace(Resource.Id.PhoneHeader, PhoneHeader).Commit();
            }
            catch (Exception e)
            {
                Log.Error("Workout", "Error loading header in phone workout page", e);
            }
        }

        public void RemovePhoneHeader()
        {
            if (PhoneHeader == null) return;
            Activity?.SupportFragmentManager?.BeginTransaction().Remove(PhoneHeader).Commit();
            // Cleared so a later LoadPhoneHeader does nothing until a new header is assigned.
            PhoneHeader = null;
        }

        public virtual Task ToggleFullscreenMode(bool goFullScreen)
        {
            return Task.CompletedTask;
        }
    }
}
