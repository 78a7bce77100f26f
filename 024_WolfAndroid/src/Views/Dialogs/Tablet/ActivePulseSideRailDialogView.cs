/*
 * Shows a modal side-rail dialog during a workout. It lets the user keep Active Pulse or switch to
 * smart adjust. After the base view is created it finds the timer and turn-off text views, sets
 * the timer font, then builds a binding set that combines the base bindings with its own and
 * applies it. Every text binding is OneTime except the timer, and the two click bindings route to
 * separate view-model commands.
 */
using System;
using System.Reactive;
using System.Reactive.Subjects;

using Android.OS;
using Android.Views;
using Android.Widget;

using Shire.Android.Controls;

using fenreVio.Extensions.Android;
using Android.Graphics.Drawables;
using MvvmCross.Binding.BindingContext;
using Wolf.Core.ViewModels.InWorkout;
using Wolf.Core.Resources;

namespace Wolf.Android.Views.Dialogs.Tablet
{
    public class ActivePulseSideRailDialogView
        : MaxWorkoutTimeWarningView<ActivePulseSideRailDialogView, ActivePulseSideRailDialogViewModel>
    {
        protected override int LayoutId
        {
            get { return Resource.Layout.active_pulse_side_rail_dialog; }
        }

        private FenrevioTextView timerText;
        private FenrevioTextView turnOffActivePulseText;

        public ActivePulseSideRailDialogView()
            : base()
        {
            // Sets the inherited isModal flag in the constructor, before any view exists.
            isModal = true;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            timerText = view.FindViewById<FenrevioTextView>(Resource.Id.pauseModal_counter);
            // The bold-italic look comes from the font face itself, so the style argument stays
            // Normal.
            timerText.SetTypeface(Shire.Android.TypeFaceExtensions.GetTypeface(Shire.Android.FenrevioTypeface.Type.NunitoSans_BoldItalic), global::Android.Graphics.TypefaceStyle.Normal);

            turnOffActivePulseText = view.FindViewById<FenrevioTextView>(Resource.Id.paused_modal_settings_button);

            var bindingSet = this.CreateBindingSet<ActivePulseSideRailDialogView, ActivePulseSideRailDialogViewModel>();
            SetupBindings(bindingSet);
            bindingSet.Apply();
        }

        protected override void SetupBindings(MvxFluentBindingDescriptionSet<ActivePulseSideRailDialogView, ActivePulseSideRailDialogViewModel> bindingSet)
        {
            // Called first so the inherited subtitle and button bindings are in the same set
            // before this class adds its own.
            base.SetupBindings(bindingSet);

            bindingSet.Bind(subtitle)
                .For(x => x.Text)
                .To(vm => vm.Subtitle)
                .OneTime();

            // Not OneTime, so the label keeps tracking TimerString as it changes.
            bindingSet.Bind(timerText)
                .For(x => x.Text)
                .To(vm => vm.TimerString);

			bindingSet.Bind(turnOffActivePulseText)
				.For(x => x.Text)
				.To(vm => vm.TurnOffActivePulseText)
				.OneTime();

            bindingSet.Bind(button)
               .For(x => x.Text)
               .To(vm => vm.ContinueWithActivePulseButtonText)
               .OneTime();

			bindingSet.Bind(button)
				.For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(button))
                .To(vm => vm.ContinueWithActivePulse);

			// The turn-off text acts as a button: tapping it runs ContinueWithSmartAdjust rather
			// than a separate turn-off command.
			bindingSet.Bind(turnOffActivePulseText)
				.For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(turnOffActivePulseText))
				.To(vm => vm.ContinueWithSmartAdjust);
		}

        protected override void CleanUp()
        {
            base.CleanUp();

            // Null-conditional calls skip views that were never found, for example when CleanUp
            // runs before OnViewCreated.
            timerText = timerText?.DisposeSafe();
            turnOffActivePulseText = turnOffActivePulseText?.DisposeSafe();
        }
    }
}
