/*
 * Shows an overlay for either volume or fan level on a full-screen dialog window. OnCreateView
 * makes the window background fixed and undimmed, and lets touches pass through to what lies
 * behind. OnViewCreated binds the volume progress bar, the fan slotted bar, their icons and an
 * "auto" label to the view model. A mode flag decides which group is visible. Volume reaches the
 * progress bar through the VolumeLevel property, which copies each value into the bar.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Wolf.Android.Controls;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Dialog;

namespace Wolf.Android.Views.Dialogs
{
    /// <summary>
    /// Volume and fan levels are shown on separate bars, each with its own icons.
    /// </summary>
    public class FanVolumeDialogView : BaseFullScreenDialogView<FanVolumeDialogViewModel>
    {
        protected override int LayoutId => 2131624081;

        private ProgressBar volumeProgressBar;
        private SlottedProgressBar fanProgressBar;
        private int _volumeLevel;
        
        /// <summary>
        /// This is the binding target for vm.VolumeLevel, and each set is copied straight into the
        /// progress bar.
        /// </summary>
        public int VolumeLevel
        { 
            get => _volumeLevel;
            set
            {
                _volumeLevel = value;
                volumeProgressBar.Progress = _volumeLevel;
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Dialog.Window.SetBackgroundDrawableResource(2131100432);
            
            // Makes the video player clickable
            Dialog.Window.ClearFlags(WindowManagerFlags.DimBehind);
            // NotTouchable stops the window from taking touch events, so taps reach the windows
            // beneath it.
            Dialog.Window.AddFlags(WindowManagerFlags.NotTouchable);

            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // A single converter instance is shared by every visibility binding below.
            var converter = new VisibilityGoneValueConverter(false);
            var set = this.CreateBindingSet<FanVolumeDialogView, FanVolumeDialogViewModel>();

            volumeProgressBar = view.FindViewById<ProgressBar>(2131428840);
            // The target is this view's VolumeLevel property, not the ProgressBar directly.
            set.Bind(this).For(v => v.VolumeLevel).To(vm => vm.VolumeLevel);
            set.Bind(volumeProgressBar).For(v => v.Visibility).To(vm => vm.IsVolumeMode).WithConversion(converter);

            fanProgressBar = view.FindViewById<SlottedProgressBar>(2131429207);
            // FanLevel sets how many sections of the slotted bar are filled.
            set.Bind(fanProgressBar).For(v => v.SectionsFilled).To(vm => vm.FanLevel);
            set.Bind(fanProgressBar).For(v => v.Visibility).To(vm => vm.IsFanMode).WithConversion(converter);
            set.Bind(view.FindViewById<ImageView>(Resource.Id.iv_fan_speedicon)).For(v => v.Visibility).To(vm => vm.IsFanMode).WithConversion(converter);
            set.Bind(view.FindViewById<ImageView>(2131429044)).For(v => v.Visibility).To(vm => vm.IsFanMode).WithConversion(converter);
            var autoTextView = view.FindViewById<FenrevioTextView>(2131427460);
            autoTextView.Text = AppStrings.auto;
            // The "auto" label is shown by FanIsAuto, separately from the IsFanMode flag that
            // governs the other fan items.
            set.Bind(autoTextView).For(v => v.Visibility).To(vm => vm.FanIsAuto).WithConversion(converter);

            set.Bind(view.FindViewById<ImageView>(Resource.Id.iv_fan_volicon)).For(v => v.Visibility).To(vm => vm.IsVolumeMode).WithConversion(converter);
            set.Bind(view.FindViewById<ImageView>(2131429052)).For(v => v.Visibility).To(vm => vm.IsVolumeMode).WithConversion(converter);

            set.Apply();
        }

        protected override void CleanUp()
        {
            
        }
    }
}
