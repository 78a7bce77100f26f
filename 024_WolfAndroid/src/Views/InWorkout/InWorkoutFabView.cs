/*
 * Hosts the in-workout navigation menu: a raise button that, when the view model's
 * NavContainerOpen changes, slides a row of navigation items up or down inside a ConstraintLayout.
 * OnViewCreated finds the views, chains the visible items once, then creates MvvmCross bindings
 * that send clicks to view-model commands and push visibility, enabled and selected state back
 * into the views. Every layout change clones the container's constraints into a ConstraintSet,
 * rewires a few connections and applies it under a delayed AutoTransition so the move animates.
 * Views and drawables live in fields until CleanUp disposes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Transitions;
using Android.Views;
using Android.Views.Animations;
using AndroidX.ConstraintLayout.Widget;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using Wolf.Android;
using Wolf.Android.Controls;
using Wolf.Android.Util;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.InWorkout;
using static Shire.Android.Controls.MvxBindingHelpers;

namespace Wolf.Android.Views.InWorkout
{
	public class InWorkoutFabView : BaseFragment
	{
		/// <summary>
		/// Duration in milliseconds handed to AutoTransition.SetDuration for both raising and
		/// lowering the menu.
		/// </summary>
		private const long BaseAnimationTime = 150;
		private const long NavButtonAnimateOutDelay = 10;
		private const float fabOpenAlpha = 0.1f;

		// the container for the hamburger & the nav menu
		private ConstraintLayout fabContainer;

		// The background for the nav menu
		private View backgroundView;
		private GradientDrawable backgroundDrawable;
		private GradientDrawable borderDrawable;

		/// <summary>
		/// Last open state applied; the setter compares against it so a repeated binding value does
		/// not restart the slide.
		/// </summary>
		private volatile bool _openFabContainer;
		/// <summary>
		/// Makes the scale-in entrance run only the first time the container is shown; later shows
		/// just toggle Visibility.
		/// </summary>
		private bool fabHasBeenAnimated;

		private InWorkoutNavigationItem leaderboardButton;
		private InWorkoutNavigationItem heartRateButton;
		private InWorkoutNavigationItem statsButton;
		private InWorkoutNavigationItem chartsButton;
		private InWorkoutNavigationItem constantWattsButton;
		private Shire.Android.Controls.FenrevioImageButton raiseFabButton;
		private bool _LeaderboardButtonSelected = false;
		private bool _constantWattsButtonSelected = false;
		private CancellationTokenSource openContainerCts;

		/// <summary>
		/// Both layouts must contain every id looked up in OnViewCreated, otherwise FindViewById
		/// yields null and the label assignments there throw.
		/// </summary>
		protected override int LayoutId => IsTablet ? Resource.Layout.InWorkoutNavButtons_Tablet : Resource.Layout.InWorkoutNavButtons_Phone;
		public bool OpenFabContainer
		{
			get => _openFabContainer;
			set
			{
				// Equal values return early, so only a real open or close change animates; the
				// backing field is written only after the animation has been started.
				if (value == _openFabContainer)
					return;
				openContainerCts?.Cancel();
				openContainerCts = new CancellationTokenSource();
				if (value)
					AnimateFabContainerRaise(BaseAnimationTime);
				else
				{
					AnimateFabContainerLower(BaseAnimationTime);
				}
				_openFabContainer = value;
			}
		}

		public bool IsFabVisible
		{
			get => false;
			// The getter always reports false, so this only works as a OneWay binding target. The
			// first true scales the container in, later true values show it at once, and false
			// uses Gone so it takes no layout space.
			set
			{
				if (value)
				{
					if (!fabHasBeenAnimated)
					{
						fabHasBeenAnimated = true;
						AnimatePlusButtonIn(); // sets visibility
					}
					else
						fabContainer.Visibility = ViewStates.Visible;
				}
				else
				{
					fabContainer.Visibility = ViewStates.Gone;
				}
			}
		}

		public bool LeaderboardButtonSelected
		{
			get => _LeaderboardButtonSelected;
			set
			{
				// The value is stored even when the view is not there yet or CleanUp has cleared
				// the field; the null check just skips the button update then.
				if (leaderboardButton?.NavigationButton != null)
					leaderboardButton.NavigationButton.Selected = value;
				_LeaderboardButtonSelected = value;
			}
		}

		public bool ConstantWattsButtonSelected
		{
			get => _constantWattsButtonSelected;
			set
			{
				if (constantWattsButton?.NavigationButton != null)
					constantWattsButton.NavigationButton.Selected = value;
				_constantWattsButtonSelected = value;
			}
		}

		/// <summary>
		/// Order matters: the item fields must be assigned before InitFabButtons reads their Exists
		/// flags and before CreateViewBindings dereferences their NavigationButton.
		/// </summary>
		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			leaderboardButton = view.FindViewById<InWorkoutNavigationItem>(Resource.Id.leaderboardButton);
			leaderboardButton.NavigationLabelText = AppStrings.leaderboard;
			heartRateButton = view.FindViewById<InWorkoutNavigationItem>(Resource.Id.heartRateButton);
			heartRateButton.NavigationLabelText = AppStrings.heart_rate;
			statsButton = view.FindViewById<InWorkoutNavigationItem>(Resource.Id.statsButton);
			statsButton.NavigationLabelText = AppStrings.stats;
			chartsButton = view.FindViewById<InWorkoutNavigationItem>(Resource.Id.chartsButton);
			chartsButton.NavigationLabelText = AppStrings.charts;
			constantWattsButton = view.FindViewById<InWorkoutNavigationItem>(Resource.Id.constantWattsButton);
			constantWattsButton.NavigationLabelText = AppStrings.watts;
			raiseFabButton = view.FindViewById<Shire.Android.Controls.FenrevioImageButton>(Resource.Id.raiseFabButton);
			fabContainer = view.FindViewById<ConstraintLayout>(Resource.Id.fabContainer);
			backgroundView = view.FindViewById<View>(Resource.Id.backgroundRectView);

			InitFabButtons();
			CreateViewBindings(this);
		}

		private void CreateViewBindings(InWorkoutFabView view)
		{
			// Nothing is attached until set.Apply; each item gets a click command plus Exists and
			// Enabled bindings, and the leaderboard, heart rate and constant watts items also bind
			// Selected to a widget manager flag.
			var set = this.CreateBindingSet<InWorkoutFabView, InWorkoutViewModel>();
			set.Bind<FabNavCircleButton>(statsButton.NavigationButton)
			   .For(statsButton.NavigationButton.ClickEvent())
			   .To(x => x.GoToStats);
			set.Bind<InWorkoutNavigationItem>(statsButton)
			   .For(x => x.Exists)
			   .To(vm => vm.NavStatsButtonVisible);
			set.Bind<InWorkoutNavigationItem>(statsButton)
			   .For(x => x.Enabled)
			   .To(vm => vm.NavStatsButtonEnabled);
			set.Bind<FabNavCircleButton>(chartsButton.NavigationButton)
			   .For(chartsButton.NavigationButton.ClickEvent())
			   .To(x => x.GoToCharts);
			set.Bind<InWorkoutNavigationItem>(chartsButton)
			   .For(x => x.Exists)
			   .To(vm => vm.NavChartsButtonVisible);
			set.Bind<InWorkoutNavigationItem>(chartsButton)
			   .For(x => x.Enabled)
			   .To(vm => vm.NavChartsButtonEnabled);
			set.Bind<FabNavCircleButton>(leaderboardButton.NavigationButton)
			   .For(leaderboardButton.NavigationButton.ClickEvent())
			   .To(x => x.ToggleLeaderboard);
			set.Bind<InWorkoutNavigationItem>(leaderboardButton)
			   .For(x => x.Exists)
			   .To(vm => vm.NavLeaderboardButtonVisible);
			set.Bind<InWorkoutNavigationItem>(leaderboardButton)
			   .For(x => x.Enabled)
			   .To(vm => vm.NavLeaderboardButtonEnabled);
			set.Bind<InWorkoutNavigationItem>(leaderboardButton)
			   .For(x => x.Selected)
			   .To(vm => vm.widgetManager.IsLeaderboardVisible);
			set.Bind<InWorkoutNavigationItem>(heartRateButton)
			   .For(x => x.Exists)
			   .To(vm => vm.NavHeartRateButtonVisible);
			set.Bind<InWorkoutNavigationItem>(heartRateButton)
			   .For(x => x.Enabled)
			   .To(vm => vm.NavHeartRateButtonEnabled);
			set.Bind<InWorkoutNavigationItem>(heartRateButton)
			   .For(x => x.Selected)
			   .To(vm => vm.widgetManager.IsHRWidgetVisible);
			set.Bind<FabNavCircleButton>(heartRateButton.NavigationButton)
			   .For(heartRateButton.NavigationButton.ClickEvent())
			   .To(x => x.ToggleHRWidget);
			set.Bind<FabNavCircleButton>(constantWattsButton.NavigationButton)
			   .For(constantWattsButton.NavigationButton.ClickEvent())
			   .To(x => x.ToggleConstantWatts);
			set.Bind<InWorkoutNavigationItem>(constantWattsButton)
			   .For(x => x.Exists)
			   .To(vm => vm.ConstantWattsButtonVisible);
			set.Bind<InWorkoutNavigationItem>(constantWattsButton)
			   .For(x => x.Enabled)
			   .To(vm => vm.ConstantWattsButtonEnabled);
			set.Bind<InWorkoutNavigationItem>(constantWattsButton)
			   .For(x => x.Selected)
			   .To(vm => vm.widgetManager.IsConstantWattsVisible);
			// This writes the view model's own ConstantWattsButtonSelected onto the inner
			// navigation button through the property setter, alongside the item's Selected binding
			// above.
			set.Bind(this)
			   .For(x => x.ConstantWattsButtonSelected)
			   .To(vm => vm.ConstantWattsButtonSelected);
			set.Bind(raiseFabButton)
			   .For(raiseFabButton.ClickEvent())
			   .To(x => x.ToggleNavMenu);
			// FabButtonVisible drives two setters, visibility and the enlarged touch target, so
			// both change together.
			set.Bind(this)
			   .For(x => x.IsFabVisible)
			   .To(vm => vm.FabButtonVisible)
			   .OneWay();
			set.Bind(this)
			   .For(x => x.SetupTouchDelegate)
			   .To(vm => vm.FabButtonVisible)
			   .OneWay();
			// OneWay: the view never writes NavContainerOpen back; the menu moves only when the
			// view model's flag changes.
			set.Bind(this)
			   .For(x => x.OpenFabContainer)
			   .To(x => x.NavContainerOpen)
			   .OneWay();
			set.Apply();
		}

		/// <summary>
		/// Write-only binding target, since the getter always returns false. True grows the raise
		/// button's hit area on every side and installs it as its parent's TouchDelegate; false
		/// clears the container's delegate.
		/// </summary>
		public bool SetupTouchDelegate
		{
			get => false;
			set
			{
				if (value)
				{
					// Posted so the work runs from the message queue after pending layout, letting
					// GetHitRect read laid-out bounds.
					fabContainer?.Post(() =>
					{
						// The callback can run after CleanUp has cleared the field, so it is
						// rechecked here.
						if (raiseFabButton == null)
							return;
						// Example: an extension of 12 px and a hit rect of (100,40)-(148,88) give
						// a delegate area of (88,28)-(160,100), a 72 by 72 target around a 48 by
						// 48 button.
						int delegateAreaOffset = (int)Resources.GetDimension(Resource.Dimension.hamburger_touch_target_extension);
						Rect rect = new Rect();
						raiseFabButton.GetHitRect(rect);
						rect.Top -= delegateAreaOffset;
						rect.Bottom += delegateAreaOffset;
						rect.Right += delegateAreaOffset;
						rect.Left -= delegateAreaOffset;
						var parent = raiseFabButton.Parent as View;
						if (parent != null)
							parent.TouchDelegate = new TouchDelegate(rect, raiseFabButton);
					});
				}
				else
				{
					fabContainer?.Post(() =>
					{
                        if (fabContainer == null)
                            return;
						fabContainer.TouchDelegate = null;
					});
				}
			}
		}

		/// <summary>
		/// Disposes each held view and drawable and stores DisposeSafe's result back in the field;
		/// the null-conditional calls skip fields that are already null.
		/// </summary>
		protected override void CleanUp()
		{
			fabContainer = fabContainer?.DisposeSafe();
			backgroundView = backgroundView?.DisposeSafe();
			backgroundDrawable = backgroundDrawable?.DisposeSafe();
			borderDrawable = borderDrawable?.DisposeSafe();

			leaderboardButton = leaderboardButton?.DisposeSafe();
			heartRateButton = heartRateButton?.DisposeSafe();
			statsButton = statsButton?.DisposeSafe();
			chartsButton = chartsButton?.DisposeSafe();
			constantWattsButton = constantWattsButton?.DisposeSafe();
			raiseFabButton = raiseFabButton?.DisposeSafe();
		}

		/// <summary>
		/// Re-chains the items first so any whose Exists changed since the last open are laid out,
		/// then pins the background to the container top and hangs the raise button below it.
		/// BeginDelayedTransition must come before ApplyTo so the transition captures the start
		/// state and animates to the new constraints.
		/// </summary>
		private void AnimateFabContainerRaise(long customAnimTime = BaseAnimationTime)
		{
			// update button layout
			InitFabButtons();

			var optionListAnimSlide = new ConstraintSet();
			optionListAnimSlide.Clone(fabContainer);
			optionListAnimSlide.Connect(backgroundView.Id, ConstraintSet.Top, fabContainer.Id, ConstraintSet.Top);
			optionListAnimSlide.Connect(raiseFabButton.Id, ConstraintSet.Top, backgroundView.Id, ConstraintSet.Bottom);
			// Height is the laid-out pixel height, so a 56 px button sits 56 px below the
			// background's bottom; before the first layout it is 0.
			optionListAnimSlide.SetMargin(raiseFabButton.Id, ConstraintSet.Top, raiseFabButton.Height);


			var transition = new AutoTransition();
			transition.SetDuration(customAnimTime);
			TransitionManager.BeginDelayedTransition(fabContainer, transition);

			optionListAnimSlide.ApplyTo(fabContainer);
		}

		/// <summary>
		/// Reverses the raise: the background's top moves to the container's bottom edge and the
		/// raise button returns to the container top with no margin, animated by the same
		/// transition setup.
		/// </summary>
		private void AnimateFabContainerLower(long customAnimTime = BaseAnimationTime)
		{
			var optionListAnimSlide = new ConstraintSet();
			optionListAnimSlide.Clone(fabContainer);
			optionListAnimSlide.Connect(backgroundView.Id, ConstraintSet.Top, fabContainer.Id, ConstraintSet.Bottom);
			optionListAnimSlide.Connect(raiseFabButton.Id, ConstraintSet.Top, fabContainer.Id, ConstraintSet.Top);
			optionListAnimSlide.SetMargin(raiseFabButton.Id, ConstraintSet.Top, 0);

			var transition = new AutoTransition();
			transition.SetDuration(customAnimTime);
			TransitionManager.BeginDelayedTransition(fabContainer, transition);

			optionListAnimSlide.ApplyTo(fabContainer);
		}

		/// <summary>
		/// Starts the container visible at zero scale, then after a one-second delay grows it to
		/// full size over 1250 ms on a hardware layer. If the await ends with
		/// OperationCanceledException the container is hidden and rescaled to 1, so a later plain
		/// Visibility change shows it at normal size.
		/// </summary>
		private async Task AnimatePlusButtonIn()
		{
			try
			{
				fabContainer.ScaleX = 0;
				fabContainer.ScaleY = 0;
				fabContainer.Visibility = ViewStates.Visible;
				await fabContainer
					.Animate()
					.SetStartDelay(1000)
					.ScaleX(1f)
					.ScaleY(1f)
					.SetDuration(1250)
					.WithLayer()
					.StartWithDisposal(default);
			}
			catch (global::Android.OS.OperationCanceledException)
			{
				fabContainer.Visibility = ViewStates.Gone;
				fabContainer.ScaleX = 1;
				fabContainer.ScaleY = 1;
			}
		}

		/// <summary>
		/// Builds a horizontal chain from only the items whose Exists is true, starting from a
		/// clone of the fragment root's constraints and applying the result to fabContainer.
		/// </summary>
		private void InitFabButtons()
		{
			var buttonLayout = new ConstraintSet();
			buttonLayout.Clone(this.View as ConstraintLayout);

			var visibleButtons = new[] { heartRateButton, statsButton, chartsButton, leaderboardButton, constantWattsButton }
				.Where(x => x.Exists)
				.ToList();

			View previousButton = null;
			int count = visibleButtons.Count;
			var chainIds = new List<int>();
			for (int i = 0; i < count; i++)
			{
				var button = visibleButtons[i];
				chainIds.Add(button.Id);
				// Anchoring both top and bottom to the background centres each item vertically in
				// it.
				buttonLayout.Connect(button.Id, ConstraintSet.Top, backgroundView.Id, ConstraintSet.Top);
				buttonLayout.Connect(button.Id, ConstraintSet.Bottom, backgroundView.Id, ConstraintSet.Bottom);
				// The first item anchors left to the background and each later one to the right
				// edge of the one before; the last also anchors right to the background. With
				// heart rate, stats and charts visible: heart rate to background left, stats to
				// heart rate, charts to stats, charts right to background right.
				if (i == 0)
					buttonLayout.Connect(button.Id, ConstraintSet.Left, backgroundView.Id, ConstraintSet.Left);
				else
					buttonLayout.Connect(button.Id, ConstraintSet.Left, previousButton.Id, ConstraintSet.Right);
				if (i == count - 1)
					buttonLayout.Connect(button.Id, ConstraintSet.Right, backgroundView.Id, ConstraintSet.Right);
				previousButton = button;
			}

			// A chain needs at least two views; one visible item keeps its left and right
			// background anchors, which centre it, and with none visible only the cloned
			// constraints are applied.
			if (chainIds.Count > 1)
				buttonLayout.CreateHorizontalChain(backgroundView.Id, ConstraintSet.Left, backgroundView.Id, ConstraintSet.Right, chainIds.ToArray(), null, ConstraintSet.ChainSpread);

			buttonLayout.ApplyTo(fabContainer);
		}
	}
}
