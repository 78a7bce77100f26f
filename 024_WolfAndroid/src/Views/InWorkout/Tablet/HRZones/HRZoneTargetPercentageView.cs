/*
 * Percentage variant of the heart-rate target panel that reuses the base bindings and explicitly
 * shows CurrentPercentage, whatever its visibility in the layout.
 */
using Android.Widget;
using Android.OS;
using Android.Views;
using Wolf.Core.ViewModels.InWorkout.HRZones;

namespace Wolf.Android.Views.InWorkout.Tablet.HRZones
{
    public class HRZoneTargetPercentageView : HRZoneTargetBaseView<HRZoneTargetPercentageViewModel>
    {
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            CurrentPercentage.Visibility = ViewStates.Visible;
        }
    }
}
