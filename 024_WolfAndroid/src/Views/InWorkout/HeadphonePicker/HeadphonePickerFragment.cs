/*
 * Shows the headphone picker as a fragment. Once the base view exists, it builds a binding set and
 * passes the view, view model, activity, binding context and theme flag to
 * HeadphonePickerUtils.Init, which returns the list it set up. CleanUp hands that list back to
 * HeadphonePickerUtils.CleanUp and drops the reference.
 */
using Android.OS;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using fenreVio.Extensions.Android;
using MvvmCross.Platform.Core;
using MvvmCross.Droid.Support.V7.RecyclerView;
using Wolf.Android.Controls;
using Wolf.Core.Converters;
using Wolf.Core.ViewModels.InWorkout.HeadphonePicker;

namespace Wolf.Android.Views.InWorkout.HeadphonePicker
{
    public class HeadphonePickerFragment<TViewModel> : BaseFragment<TViewModel>
        where TViewModel : HeadphonePickerViewModel
    {
        private MvxRecyclerView headphoneList;
        protected override int LayoutId => Resource.Layout.fragment_headphone_picker;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            var bindingSet = this.CreateBindingSet<HeadphonePickerFragment<TViewModel>, HeadphonePickerViewModel>();

            headphoneList = HeadphonePickerUtils.Init(view, ViewModel, Activity, BindingContext as IMvxAndroidBindingContext, bindingSet, UseHeadlessBikeTheme);

            // Apply comes after Init so that any bindings Init adds to the set are included.
            bindingSet.Apply();
        }

        protected override void CleanUp()
        {
            HeadphonePickerUtils.CleanUp(headphoneList);
            headphoneList = null;
        }
    }
}
