/*
 * A fragment for the heart-rate zone widget. It binds layout views to the view model's status
 * message, page visibility and warmup state. It hosts two pagers fed from the view model's page
 * collections and passes single taps on either pager to the view model. OnViewCreated sets fixed
 * texts and then calls SetupPager, which gathers all bindings into one set and applies them at the
 * end. While the bound warmup flag is true, the warmup icon pulses in a loop driven by a
 * cancellation token, and CleanUp cancels that loop and disposes the pagers, gesture detector and
 * icon.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using fenreVio.Extensions;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Shire.Core.ShireMvx;
using Splat;
using Wolf.Android.Controls;
using Wolf.Android.Converters;
using Wolf.Android.Converters.InWorkout;
using Wolf.Android.Util;
using Wolf.Core.Controls;
using Wolf.Core.ViewModels.InWorkout;
using Wolf.Core.ViewModels.InWorkout.HRZones;

namespace Wolf.Android.Views.InWorkout
{
	[Platform(PlatformAttribute.FormFactorType.All, typeof(HRZoneWidgetContainerViewModel))]
	public class HRZoneWidgetContainerView : BaseFragment<HRZoneWidgetContainerViewModel>, View.IOnTouchListener
	{
		//
		// XML-defined controls
		//

		SourcedViewPager viewPager;
		SourcedViewPager activePulseOffViewPager;
		FenrevioTextView pulseUpdateMessage;
		BasicImageView messageIcon;
		BasicImageView hrWarmupLoading;

		//
		// Other Data members
		//

		GestureDetector tapListener;

		/// <summary>
		/// Token source for the running pulse loop. Stop and CleanUp cancel it and clear it.
		/// </summary>
		CancellationTokenSource animationCts;
		bool _animateHrWarmupLoadingIcon;

		protected override int LayoutId => Resource.Layout.fragment_hr_zone_container;

		/// <summary>
		/// Bound one-way to ShowWarmupScreen. The equality check means a repeated value neither
		/// restarts nor re-stops the animation, so a loop is only started after a false-to-true
		/// change.
		/// </summary>
		public bool AnimateHrWarmupLoadingIcon
		{
			get => _animateHrWarmupLoadingIcon;
			set
			{
				if (_animateHrWarmupLoadingIcon == value) return;

				_animateHrWarmupLoadingIcon = value;
				if (_animateHrWarmupLoadingIcon)
				{
					StartAnimateHrWarmupLoadingIcon();
				}
				else
				{
					StopAnimateHrWarmupLoadingIcon();
				}
			}
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			// Clips child views to the outline of the root view's background.
			View.ClipToOutline = true;

			var pulse_text = view.FindViewById<FenrevioTextView>(Resource.Id.pulse_text);
			pulse_text.Text = Wolf.Core.Resources.AppStrings.activepulse_training;
			var tempText = view.FindViewById<FenrevioTextView>(Resource.Id.text_pulse_temp);
			tempText.Text = Wolf.Core.Resources.AppStrings.hr_beta;
			pulseUpdateMessage = view.FindViewById<FenrevioTextView>(Resource.Id.pulse_update_message_1);

			var divider = view.FindViewById<View>(Resource.Id.view_main_1);
			divider.SetBackgroundColor(Colors.HRZoneDividerBackground.ToNative());

			SetupPager();
		}

		void SetupPager()
		{
			var infoButton = View.FindViewById<ImageButton>(Resource.Id.info_button);
			var set = this.CreateBindingSet<HRZoneWidgetContainerView, HRZoneWidgetContainerViewModel>();
			set.Bind(infoButton).For(MvxBindingHelpers.ClickEvent(infoButton)).To(vm => vm.InfoClicked);
			set.Bind(pulseUpdateMessage).For(v => v.Text).To(vm => vm.PulseStatusMessage);
			var messageContainer = View.FindViewById<LinearLayout>(Resource.Id.message_container);
			set.Bind(messageContainer).For(v => v.Visibility)
			   .To(vm => vm.StatusMessageVisible)
			   .WithConversion(new VisibilityGoneValueConverter());

			viewPager = View.FindViewById<SourcedViewPager>(Resource.Id.vp_meter_graph);
			activePulseOffViewPager = View.FindViewById<SourcedViewPager>(Resource.Id.vp_active_pulse_off);

			var showSpinner = new InvertedVisibilityGoneValueConverter();
			var viewModelHelper = new VisibilityGoneValueConverter();
			set.Bind(viewPager).For(x => x.Visibility).To(vm => vm.ShowPages).WithConversion(viewModelHelper);
			set.Bind(activePulseOffViewPager).For(x => x.Visibility).To(vm => vm.ShowActivePulseOffPages).WithConversion(viewModelHelper);

			var warmUpLabel = View.FindViewById<TextView>(Resource.Id.warmup_label);
			set.Bind(warmUpLabel).For(x => x.Visibility).To(vm => vm.ShowWarmupScreen).WithConversion(viewModelHelper);
			set.Bind(warmUpLabel).For(x => x.Text).To(vm => vm.WarmUpLabelText);

			hrWarmupLoading = View.FindViewById<BasicImageView>(Resource.Id.icon_hr_warmup_loading);
			// The fragment itself is the binding target here, so the warmup flag drives the
			// animation setter above.
			set.Bind(this).For(x => x.AnimateHrWarmupLoadingIcon).To(vm => vm.ShowWarmupScreen).OneWay();
			set.Bind(hrWarmupLoading).For(x => x.Visibility).To(vm => vm.ShowWarmupScreen).WithConversion(viewModelHelper);

			// Removing before adding keeps exactly one handler attached if setup runs again on the
			// same icon.
			hrWarmupLoading.Click -= OnLoadingIndicatorClick;
			hrWarmupLoading.Click += OnLoadingIndicatorClick;

			messageIcon = View.FindViewById<BasicImageView>(Resource.Id.message_icon);
			set.Bind(messageIcon).For(x => x.ResourceId)
			   .To(vm => vm.StatusMessageImage)
			   .WithConversion(new MessageImageToResourceIdConverter());

			viewPager.BindSource(ViewModel.Pages, ChildFragmentManager);
			// The limit equals the page count, so every page stays created instead of being torn
			// down when scrolled away. The count is read once, at setup.
			viewPager.OffscreenPageLimit = ViewModel.Pages.Count;
			viewPager.SmoothTransitions = false;

			activePulseOffViewPager.BindSource(ViewModel.ActivePulseOffPages, ChildFragmentManager);
			activePulseOffViewPager.SmoothTransitions = false;
			activePulseOffViewPager.OffscreenPageLimit = ViewModel.ActivePulseOffPages.Count;

			var control = View.FindViewById<FlipperIndicator>(Resource.Id.configure_workout_flipper);
			set.Bind(control).For(x => x.Visibility).To(vm => vm.ShowFlipper).WithConversion(viewModelHelper);
			set.Bind(control).For(x => x.ItemCount).To(vm => vm.PageCount);
			set.Bind(control).For(x => x.SelectedItem).To(vm => vm.SelectedPage);
			control.InactiveColor = Colors.HRZoneWidgetBorderColor.ToNative();

			// The detector is shared by both pagers through OnTouch below.
			tapListener = new GestureDetector(Activity.ApplicationContext, new TapListener(ViewModel));
			viewPager.SetOnTouchListener(this);
			activePulseOffViewPager.SetOnTouchListener(this);

			// No binding in the set takes effect until Apply runs.
			set.Apply();
		}

		void StopAnimateHrWarmupLoadingIcon()
		{
			animationCts?.Cancel();
			animationCts = null;
			// The hide runs on the UI thread. The null check covers CleanUp having already
			// released the icon.
			Activity.RunOnUiThread(() => 
			{
				if (hrWarmupLoading != null)
				{
					hrWarmupLoading.Visibility = ViewStates.Gone;
				}
			});
		}

		void StartAnimateHrWarmupLoadingIcon()
		{
			// The lambda captures this local rather than the field, so the loop keeps checking its
			// own token after the field is cleared or replaced.
			var cts = new CancellationTokenSource();
			animationCts = cts;
			Activity.RunOnUiThread(async () =>
			{
				// If cancellation or disposal happens during an animation, the loop ends through
				// the exceptions caught below.
				try
				{
					if (hrWarmupLoading == null) return;

					hrWarmupLoading.Visibility = ViewStates.Visible;

					do
					{
						// Each half lasts 1000 ms: first shrink to 85% at alpha 0.54, then grow
						// back to 100% at alpha 0.8. One full pulse therefore takes 2 seconds.
						await hrWarmupLoading.Animate()
												.ScaleX(.85f)
												.ScaleY(.85f)
												.Alpha(.54f)
												.SetDuration(1000)
												.SetInterpolator(new AccelerateDecelerateInterpolator())
												.StartWithDisposal(cts.Token);

						// Checking between the two halves lets a stop end the loop without running
						// the grow half.
						if (cts.IsCancellationRequested) return;

						await hrWarmupLoading.Animate()
												.ScaleX(1f)
												.ScaleY(1f)
												.Alpha(.8f)
												.SetDuration(1000)
												.SetInterpolator(new AccelerateDecelerateInterpolator())
												.StartWithDisposal(cts.Token);

					}
					while (!cts.IsCancellationRequested);
				}
				catch (TaskCanceledException)
				{ }
				catch (ObjectDisposedException)
				{ }
				catch (NullReferenceException)
				{ }
			});
		}

		void OnLoadingIndicatorClick(object sender, EventArgs e)
		{
			// Tapping the warmup icon runs the view model's MoreInfo command.
			ViewModel.MoreInfo.SafeExecute();
		}

		/// <summary>
		/// Cancelling the token ends any running pulse loop. The click handler is detached before
		/// the icon is disposed.
		/// </summary>
		protected override void CleanUp()
		{
			viewPager?.Dispose();
			viewPager = null;

			activePulseOffViewPager?.Dispose();
			activePulseOffViewPager = null;

			tapListener?.Dispose();
			tapListener = null;

			animationCts?.Cancel();
			animationCts = null;

			if (hrWarmupLoading != null)
			{
				hrWarmupLoading.Click -= OnLoadingIndicatorClick;
			}

			hrWarmupLoading?.Dispose();
			hrWarmupLoading = null;
		}

		public bool OnTouch(View v, MotionEvent ev)
		{
			// Returns whatever the gesture detector reports for this event.
			return tapListener.OnTouchEvent(ev);
		}
	}

	/// <summary>
	/// Forwards confirmed single taps on the pagers to the view model's PagerContainerClicked
	/// command. A tap that turns into a double tap does not trigger the command.
	/// </summary>
	class TapListener : GestureDetector.SimpleOnGestureListener
	{
		readonly HRZoneWidgetContainerViewModel viewModel;

		public TapListener(HRZoneWidgetContainerViewModel viewModel)
		{
			this.viewModel = viewModel;
		}

		public override bool OnSingleTapConfirmed(MotionEvent e)
		{
			viewModel?.PagerContainerClicked.SafeExecute();
			// Reports the tap as handled.
			return true;
		}
	}
}
