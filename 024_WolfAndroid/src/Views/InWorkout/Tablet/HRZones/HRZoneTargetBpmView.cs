/*
 * BPM variant of the heart-rate target panel that reuses the base layout and bindings, then hides
 * the percentage field once the base has assigned it.
 */
using Android.Widget;
using Android.OS;
using Android.Views;
using Wolf.Core.ViewModels.InWorkout.HRZones;

namespace Wolf.Android.Views.InWorkout.Tablet.HRZones
{
    public class HRZoneTargetBpmView : HRZoneTargetBaseView<HRZoneTargetBpmViewModel>
    {
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            CurrentPercentage.Visibility = ViewStates.Gone;
        }
    }
}
