/*
 * A non-cancelable connecting dialog that plays segments of one Lottie animation as the view
 * model's AnimationState changes. Blinking starts when the view is first created, turns into the
 * Loading loop on its first repeat, and Success and SuccessDone move it to Check and Connected.
 * Segment bounds come from ViewModel.AnimationDictionary. The view is its own animator listener:
 * it registers in OnViewCreated and unregisters in CleanUp, after which PlayAnimation does
 * nothing.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using Com.Airbnb.Lottie;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.Ble;
using Wolf.Core.Resources;
using MvvmCross.Plugins.Visibility;
using Android.Animation;

namespace Wolf.Android.Views.Ble
{
	public class BleConnectingView : BaseBleView<BleConnectingViewModel>, Animator.IAnimatorListener
	{
		protected override int LayoutId
		{
			get
			{
				// Tablets get a different layout resource.
				return IsTablet ? 2131623981 : 2131623980;
			}
		}

		BleAnimationSequence CurrentAnimationSequence;
		LottieAnimationView LottieAnimationView;
		FenrevioTextView titleTextView;
		BleAnimationState _animationState;
		/// <summary>
		/// The setter reacts only to a real change, so the binding pushing the same state again
		/// does not restart a segment.
		/// </summary>
		public BleAnimationState AnimationState
		{
			get { return _animationState; }
			set
			{
				if (_animationState != value)
				{
					_animationState = value;

					AnimationStateChanged();
				}
			}
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

			// The field is null on first creation and again after CleanUp, so the listener is
			// added once per attach and Blinking starts once.
			if(LottieAnimationView == null)
			{
				LottieAnimationView = View.FindViewById<LottieAnimationView>(2131427444);
				LottieAnimationView.AddAnimatorListener(this);
				PlayAnimation(BleAnimationSequence.Blinking);
			}
		}

		protected override void ApplyBindings(bool canClose)
		{
			// The flag stops a second call from binding everything twice.
			if (bindingsApplied)
				return;

			bindingsApplied = true;

			// With Cancelable false, back and outside taps do not dismiss; the close button, shown
			// only when CanClose is true, is the way out.
			Cancelable = false;

			var closeButton = View.FindViewById<ImageButton>(2131427501);
			titleTextView = View.FindViewById<FenrevioTextView>(2131429499);
			var bodyLine1TextView = View.FindViewById<FenrevioTextView>(2131427483);
			var bodyLine2TextView = View.FindViewById<FenrevioTextView>(2131428780);
			var bodyLine3TextView = View.FindViewById<FenrevioTextView>(2131427508);

			var set = this.CreateBindingSet<BleConnectingView, BleConnectingViewModel>();

			set.Bind(closeButton).For(MvxBindingHelpers.ClickEvent(closeButton)).To(vm => vm.UserDisconnectDuringConnectingStep);
			// OneTime bindings read the texts once; the title is later replaced directly on
			// Success.
			set.Bind(titleTextView).For(v => v.Text).To(vm => vm.TitleText).OneTime();
			set.Bind(bodyLine1TextView).For(v => v.Text).To(vm => vm.BeSureText).OneTime();
			set.Bind(bodyLine2TextView).For(v => v.Text).To(vm => vm.PowerOnText).OneTime();
			set.Bind(bodyLine3TextView).For(v => v.Text).To(vm => vm.BleOnText).OneTime();
			set.Bind(closeButton).For(v => v.Visibility).To(vm => vm.CanClose).WithConversion(new MvxVisibilityValueConverter());
			// Binding the view's own AnimationState property is how the view model drives the
			// animation.
			set.Bind(this).For(v => v.AnimationState).To(vm => vm.AnimationState);
			set.Apply();
		}

		protected override void CleanUp()
		{
			if (LottieAnimationView != null)
			{
				LottieAnimationView.RemoveAnimatorListener(this);
				LottieAnimationView = null;
			}
		}

		/// <summary>
		/// Blinking loops, so its first repeat hands over to Loading; Loading repeats do nothing,
		/// so it loops until the state changes.
		/// </summary>
		public void OnAnimationRepeat(Animator animation)
		{
			var currentAnimationSequence = CurrentAnimationSequence;
			if (currentAnimationSequence == BleAnimationSequence.Blinking)
			{
				PlayAnimation(BleAnimationSequence.Loading);
			}
		}
		public void OnAnimationCancel(Animator animation) { }
		public void OnAnimationEnd(Animator animation) { }
		public void OnAnimationStart(Animator animation) { }

		private void PlayAnimation(BleAnimationSequence sequence)
		{
			if(LottieAnimationView == null)
				return;

			// Pausing before changing the range, then rewinding and resuming, makes the new
			// segment start from its beginning.
			LottieAnimationView.PauseAnimation();
			LottieAnimationView.SetMinAndMaxProgress(ViewModel.AnimationDictionary[sequence].Item1, ViewModel.AnimationDictionary[sequence].Item2);
			switch(sequence)
			{
				case BleAnimationSequence.Blinking:
					LottieAnimationView.Loop(true);
					break;
				case BleAnimationSequence.Loading:
					LottieAnimationView.Loop(true);
					break;
				// Connected has no case, so it keeps the earlier loop setting: after Success sets
				// Loop(false) for Check, SuccessDone plays Connected once.
				case BleAnimationSequence.Check: // Connected is the same segment
					LottieAnimationView.Loop(false);
					break;
			}
			LottieAnimationView.Progress = 0;
			LottieAnimationView.ResumeAnimation();

			// Recorded so OnAnimationRepeat knows which segment just looped.
			CurrentAnimationSequence = sequence;
		}

		/// <summary>
		/// titleTextView is set in ApplyBindings; states other than Success and SuccessDone leave
		/// the animation as it is.
		/// </summary>
		private void AnimationStateChanged()
		{
			switch (_animationState)
			{
				case BleAnimationState.Success:
					titleTextView.Text = AppStrings.ble_dialog_connecting_success_title;
					PlayAnimation(BleAnimationSequence.Check);
					break;
				case BleAnimationState.SuccessDone:
					PlayAnimation(BleAnimationSequence.Connected);
					break;
			}
		}
	}
}
