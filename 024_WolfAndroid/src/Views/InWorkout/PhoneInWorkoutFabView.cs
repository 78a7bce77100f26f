/*
 * A fragment with a single fullscreen toggle button that flips the bound fullscreen mode, keeps
 * its icon in step with that mode, and reports each real change. Tapping the button goes through
 * the InFullscreenMode setter, the same path the binding to IsInFullscreenMode uses. The setter
 * ignores unchanged values. Otherwise it redraws the icon and runs the bound analytics command
 * with the new mode. Each redraw also pushes the current mode to WhenFullscreenButtonTapped, so
 * subscribers get a value on every refresh, not only on taps.
 */
using System;
using System.Reactive;
using System.Reactive.Subjects;
using System.Windows.Input;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform.Platform;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Shire.Core.ShireMvx;
using Wolf.Core.ViewModels.InWorkout;

namespace Wolf.Android.Views.InWorkout
{
    public class PhoneInWorkoutFabView : BaseFragment<InWorkoutViewModel>
    {
        private bool inFullScreenMode;
        private FenrevioImageButton fullScreenButton;
        /// <summary>
        /// Emits from UpdateFullscreenUI, including the first draw in OnViewCreated, so a
        /// subscriber also sees values that came from the binding rather than from a tap.
        /// </summary>
        private readonly Subject<bool> _whenFullscreenButtonTapped = new Subject<bool>();

        protected override int LayoutId => Resource.Layout.phone_in_workout_fab_view;

        public bool InFullscreenMode
        {
            get => inFullScreenMode;
            set
            {
                // A repeated value, such as true arriving while already true, changes nothing and
                // does not re-run the analytics command.
                if (inFullScreenMode == value)
                {
                    return;
                }

                inFullScreenMode = value;
                UpdateFullscreenUI();
                HandleAnalyticsOnFullScreenChangeCommand?.Execute(inFullScreenMode);
            }
        }

        public ICommand HandleAnalyticsOnFullScreenChangeCommand { get; set; }

        public IObservable<bool> WhenFullscreenButtonTapped => _whenFullscreenButtonTapped;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            // Looked up before the bindings are applied, because applying the InFullscreenMode
            // binding can run UpdateFullscreenUI, which needs this button.
            fullScreenButton = view.FindViewById<FenrevioImageButton>(Resource.Id.fullscreen_button);

            var bindingSet = this.CreateBindingSet<PhoneInWorkoutFabView, InWorkoutViewModel>();
            // Enabled and Visibility both follow FabExpandEnabled, so a disabled button is also
            // hidden through the visibility converter.
            bindingSet.Bind(fullScreenButton).For(x => x.Enabled).To(vm => vm.FabExpandEnabled);
            bindingSet.Bind(fullScreenButton).For(x => x.Visibility).To(vm => vm.FabExpandEnabled)
                      .WithConversion(new VisibilityGoneValueConverter(false), null);
            bindingSet.Bind(this).For(x => x.InFullscreenMode).To(vm => vm.IsInFullscreenMode);
            bindingSet.Bind(this)
                      .For(v => v.HandleAnalyticsOnFullScreenChangeCommand)
                      .To(vm => vm.HandleFullScreenChangeOnPhonesCommand);

            bindingSet.Apply();

            // Removing first leaves at most one handler on this button if OnViewCreated runs again
            // for it, so a tap never toggles twice.
            fullScreenButton.Click -= FullscreenButtonTapped;
            fullScreenButton.Click += FullscreenButtonTapped;

            // Draws the icon even when the binding left the mode unchanged, since the setter
            // returns early on equal values.
            UpdateFullscreenUI();
        }

        void FullscreenButtonTapped(object sender, EventArgs e)
        {
            // Uses the setter rather than the field so a tap gets the same icon update, observable
            // push and analytics call as a bound change.
            InFullscreenMode = !InFullscreenMode;
        }

        protected override void CleanUp()
        {
            var fsBtn = fullScreenButton;

            if (fsBtn != null)
            {
                fsBtn.Click -= FullscreenButtonTapped;
                fsBtn.Dispose();
                fullScreenButton = null;
            }

            _whenFullscreenButtonTapped?.Dispose();
        }

        private void UpdateFullscreenUI()
        {
            // Without a view model this falls back to the trainer-colour icons; for example, a
            // manual workout in fullscreen shows music_controls_collapse.
            var isManualWorkout = ViewModel?.IsManualWorkout ?? false;
            var fullScreenCollapseImageResource = isManualWorkout ? Resource.Drawable.music_controls_collapse : Resource.Drawable.music_controls_collapse_trainer_colors;
            var fullScreenExpandImageResource = isManualWorkout ? Resource.Drawable.music_controls_expand : Resource.Drawable.music_controls_expand_trainer_colors;

            fullScreenButton.SetImageResource(inFullScreenMode ? fullScreenCollapseImageResource : fullScreenExpandImageResource);
            _whenFullscreenButtonTapped.OnNext(inFullScreenMode);
        }
    }
}
