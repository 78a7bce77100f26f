/*
 * Speed chart page: its left axis is not a percentage and it uses its own line color. It binds
 * Metric1 to Data and then adds the shared bindings from the base class.
 */
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls.Charts;
using Wolf.Core.Controls;
using Wolf.Core.ViewModels.PreWorkout;

namespace Wolf.Android.Views.PreWorkout
{
    public class PreWorkoutSpeedPageView : PreWorkoutGraphPageView<PreWorkoutSpeedPageViewModel>
    {

        protected override bool IsPercent => false;

        protected override Splat.SplatColor LineColor => Colors.Named0069D2;

        protected override void BindControls(MvxFluentBindingDescriptionSet<PreWorkoutGraphPageView<PreWorkoutSpeedPageViewModel>, PreWorkoutSpeedPageViewModel> bindingSet)
        {

            // This is the only series on this chart.
            bindingSet.Bind(chartController.Metric1).For(x => x.Metric).To(vm => vm.Data);

            base.BindControls(bindingSet);
        }

        protected override void CleanUp()
        {
            base.CleanUp();
        }
    }
}
