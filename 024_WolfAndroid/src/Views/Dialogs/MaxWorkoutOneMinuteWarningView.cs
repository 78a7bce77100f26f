/*
 * Shows the one-minute variant of the maximum workout time warning dialog, adding a live timer
 * text and a cooldown action to the shared warning base. OnViewCreated lets the base find the
 * common views first. It then looks up its own two text views and builds one binding set, which
 * SetupBindings fills before Apply. CleanUp releases its own views after the base releases the
 * shared ones.
 */
using System;
using Android.OS;
using Android.Views;
using Shire.Android;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Wolf.Core.ViewModels.Dialogs;
using Wolf.Core.ViewModels.InWorkout;
using Wolf.Android.Services.Theme;
using Android.Widget;
using Android.Graphics;
using AndroidX.ConstraintLayout.Widget;
using MvvmCross.Platform.Converters;
using MvvmCross.Binding.BindingContext;
using Wolf.Core.Services.Theming;
using MvvmCross.Platform;
using fenreVio.Extensions.Android;

namespace Wolf.Android.Views.Dialogs
{
	public class MaxWorkoutOneMinuteWarningView : MaxWorkoutTimeWarningView<MaxWorkoutOneMinuteWarningView, MaxWorkoutOneMinuteWarningViewModel>
	{
		private FenrevioTextView timerText;
		private FenrevioTextView okayText;

		protected override int LayoutId => Resource.Layout.max_workout_one_minute_warning_dialog;

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			// The base call must run first because it assigns subtitle and button, which
			// SetupBindings binds below.
			base.OnViewCreated(view, savedInstanceState);
			timerText = view.FindViewById<FenrevioTextView>(Resource.Id.dialog_timer_text);
			timerText.SetTypeface(TypeFaceExtensions.GetTypeface(FenrevioTypeface.Type.Bold), TypefaceStyle.Normal);
			okayText = view.FindViewById<FenrevioTextView>(Resource.Id.dialog_button_text);
			var bindingSet = this.CreateBindingSet<MaxWorkoutOneMinuteWarningView, MaxWorkoutOneMinuteWarningViewModel>();

			// SetupBindings is called here directly, so the base's title and background bindings
			// join this same set before Apply.
			SetupBindings(bindingSet);
			bindingSet.Apply();
		}

		protected override void SetupBindings(MvxFluentBindingDescriptionSet<MaxWorkoutOneMinuteWarningView, MaxWorkoutOneMinuteWarningViewModel> bindingSet)
		{
			base.SetupBindings(bindingSet);

			bindingSet
				.Bind(subtitle).For(x => x.Text).To(vm => vm.Subtitle).OneTime();
			// This binding has no OneTime, so the timer text follows every change of TimerString,
			// unlike the fixed strings around it.
			bindingSet.Bind(timerText).For(x => x.Text).To(vm => vm.TimerString);
			bindingSet.Bind(okayText).For(x => x.Text).To(vm => vm.OkString).OneTime();
			// The button found by the base is labelled once with the cooldown text, and its clicks
			// run Cooldown.
			bindingSet.Bind(button).For(x => x.Text)
					  .To(vm => vm.CooldownButtonText).OneTime();
			bindingSet.Bind(button).For(MvxBindingHelpers.ClickEvent(button)).To(vm => vm.Cooldown);
		}

		protected override void CleanUp()
		{
			base.CleanUp();
			timerText = timerText?.DisposeSafe();
			okayText = okayText?.DisposeSafe();
		}
	}
}
