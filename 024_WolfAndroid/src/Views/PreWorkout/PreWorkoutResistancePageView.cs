/*
 * Resistance chart page: its left axis is not a percentage and it uses its own line color. It
 * binds Metric1 to the view model's Data before calling the base bindings.
 */
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls.Charts;
using Wolf.Core.Controls;
using Wolf.Core.ViewModels.PreWorkout;

namespace Wolf.Android.Views.PreWorkout
{
    public class PreWorkoutResistancePageView : PreWorkoutGraphPageView<PreWorkoutResistancePageViewModel>
    {
        protected override bool IsPercent => false;

        protected override Splat.SplatColor LineColor => Colors.NamedFF7B05;

        protected override void BindControls(MvxFluentBindingDescriptionSet<PreWorkoutGraphPageView<PreWorkoutResistancePageViewModel>, PreWorkoutResistancePageViewModel> bindingSet)
        {
            // Registered before the base bindings so it joins the same binding set.
            bindingSet.Bind(chartController.Metric1).For(x => x.Metric).To(vm => vm.Data);

            base.BindControls(bindingSet);
        }

        protected override void CleanUp()
        {
            base.CleanUp();
        }
    }
}
