/*
 * Wires up the pause overlay and the fragments of the in-workout activity. Closed-caption controls
 * on the pause screen get one of two layouts, chosen by headless-bike theme, strength mirroring
 * and demo mode. Overlay taps, the dismiss buttons and an auto-dismiss timer all drive the shared
 * PauseScreenShown flag, and that flag is held up whenever ResumeQuitScreenShown is set. Fragments
 * that pass through AddFragment are sent, by runtime type, to helpers that commit them into fixed
 * containers. The header's view pager feeds HUD swipe events into WhenHudSwiped, which uses
 * hudIsDown to pick between dropping the HUD and restoring the pause layout.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using System.Threading.Tasks;
using AndroidX.ConstraintLayout.Widget;
using Android.Views.Animations;
using Android.Graphics.Drawables;
using Java.Lang;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform;
using Shire.Core.ShireMvx;
using Splat;
using Pelrenia.Core.Util;
using fenreVio.Extensions;
using Wolf.Core.Controls;
using Wolf.Core.DemoMode;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.InWorkout;
using Wolf.Core.ViewModels.InWorkout.Header.Pages;
using Wolf.Core.ViewModels.InWorkout.Widgets;
using System.Diagnostics;
using Android.Content.PM;
using Android.Runtime;
using Android.Views.Accessibility;
using Shire.Android;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Shire.Android.ShireMvx;
using Wolf.Android.Controls;
using Wolf.Android.Services.Theme;
using Wolf.Android.Views.InWorkout.Hud;
using Wolf.Android.Views.InWorkout.Leaderboard;
using Wolf.Android.Views.InWorkout.Tablet.Debug;
using Wolf.Android.Views.InWorkout.Tablet.HRZones;
using Wolf.Android.Views.Login;
using Wolf.Core;
using Wolf.Core.Services.Theming;
using Fragment = AndroidX.Fragment.App.Fragment;
using FragmentTransaction = AndroidX.Fragment.App.FragmentTransaction;
using System.Reactive.Linq;
using Wolf.Core.Models;
using SeekBar = Android.Widget.SeekBar;
using FrameLayout = Android.Widget.FrameLayout;
using LinearLayout = Android.Widget.LinearLayout;
using View = Android.Views.View;
using ViewPager = AndroidX.ViewPager.Widget.ViewPager;
using ViewStates = Android.Views.ViewStates;
using Wolf.Android.Adapters;
using static Android.Animation.ValueAnimator;
using static Android.Views.ViewGroup;
using Application = Android.App.Application;
using Logger = fenreVio.Logger;

namespace Wolf.Android.Views.InWorkout
{
	public partial class InWorkoutView : BaseActivity<InWorkoutViewModel>,
		ViewTreeObserver.IOnGlobalLayoutListener
	{
	    #region PauseScreen
		
		/// <summary>
		/// Chooses one of three closed-caption setups. Strength mirroring without the headless-bike
		/// theme, or demo mode, hides every caption view and returns without binding anything. The
		/// headless-bike theme moves the toggle onto pauseOverlayCCNavItem. Any other case uses the
		/// switch inside closedCaptionConstraintLayout. Bindings are only added to pauseBindingSet
		/// here, and they take effect once that set is applied.
		/// </summary>
		private void SetupAndBindPauseCaptions(MvvmCross.Binding.BindingContext.MvxFluentBindingDescriptionSet<InWorkoutView, InWorkoutViewModel> pauseBindingSet)
		{
			// One converter instance serves every bool-to-visibility binding in this method.
			var visibilityConverter = new VisibilityGoneValueConverter(false);
			closedCaptionConstraintLayout = FindViewById<ConstraintLayout>(Resource.Id.closedCaptionConstraintLayout);
			closedCaptionToggle = FindViewById<AndroidX.AppCompat.Widget.SwitchCompat>(Resource.Id.pauseClosedCaptionToggle);
			closedCaptionsToggleText = FindViewById<Shire.Android.Controls.FenrevioTextView>(Resource.Id.closedCaptionsToggleText);
			// The switch label is set once here and is not bound, so it does not follow later
			// changes to the string.
			closedCaptionToggle.Text = AppStrings.closed_captions.ToUpperInvariant();

			//We do not want to show Pause Screen CC on Strength and on strength mirroring lock headless bike
            bool isInDemo = Mvx.TryResolve<IDemoModeService>(out var demoService) && demoService.IsInDemoMode;
			// If no demo-mode service is registered, TryResolve returns false and the screen is
			// treated as not in demo.
			if ((IsStrengthMirror && !UseHeadlessBikeTheme) || isInDemo)
			{
				closedCaptionConstraintLayout.Visibility = ViewStates.Gone;
				closedCaptionToggle.Visibility = ViewStates.Gone;
				closedCaptionsToggleText.Visibility = ViewStates.Gone;
				pauseOverlayCCNavItem.Visibility = ViewStates.Gone;
				return;
			}
			else 
			{ 
				if(UseHeadlessBikeTheme)
				{
					closedCaptionConstraintLayout.Visibility = ViewStates.Gone;
					closedCaptionsToggleText.Visibility = ViewStates.Gone;
					// In this branch the nav item replaces the switch, so it takes the caption
					// label and colours, and it is dimmed to half alpha while disabled.
					pauseOverlayCCNavItem.NavigationLabelText = AppStrings.closed_captions.ToUpperInvariant();
					pauseOverlayCCNavItem.SetPrimaryTextColor(Colors.Shark80Alpha.ToNative());
					pauseOverlayCCNavItem.SetSecondaryTextColor(Colors.Shark80Alpha.ToNative());
					pauseOverlayCCNavItem.SetDisabledAlpha(0.5f);

					// A click runs the toggle command, and Selected mirrors whether captions are
					// visible, so the button shows the current state.
					pauseBindingSet.Bind(pauseOverlayCCNavItem.NavigationButton).For(v => v.ClickEvent()).To(vm => vm.ToggleClosedCaptions);
					pauseBindingSet.Bind(pauseOverlayCCNavItem.NavigationButton).For(x => x.Selected).To(vm => vm.IsClosedCaptionsVisible);

					pauseBindingSet.Bind(pauseOverlayCCNavItem).For(x => x.Enabled).To(vm => vm.ClosedCaptionsButtonEnabled);
					pauseBindingSet.Bind(pauseOverlayCCNavItem).For(x => x.Visibility).To(vm => vm.ClosedCaptionsButtonVisible).WithConversion(visibilityConverter);

					// The secondary label shows the unavailable-in-preferred-language text only
					// while the view model asks for it.
					pauseBindingSet.Bind(pauseOverlayCCNavItem.NavigationSecondaryLabel).For(x => x.Text).To(vm => vm.CaptionsUnavailableInPreferredLanguageString);
					pauseBindingSet.Bind(pauseOverlayCCNavItem.NavigationSecondaryLabel).For(x => x.Visibility).To(vm => vm.ClosedCaptionsPreferredLanguageUnavailableVisible).WithConversion(visibilityConverter);
				}
				else
				{
					// The nav-item form is not used in this layout, so it is hidden and the switch
					// carries the feature.
					pauseOverlayCCNavItem.Visibility = ViewStates.Gone;

					pauseBindingSet.Bind(closedCaptionConstraintLayout).For(x => x.Visibility).To(vm => vm.ClosedCaptionsButtonVisible).WithConversion(visibilityConverter);

					pauseBindingSet.Bind(closedCaptionToggle).For(x => x.Checked).To(vm => vm.IsClosedCaptionsToggled);
					pauseBindingSet.Bind(closedCaptionToggle).For(x => x.Enabled).To(vm => vm.ClosedCaptionsButtonEnabled);
					// Binds by string name to a property on this activity. Renaming that property
					// breaks the binding at runtime, not at compile time.
					pauseBindingSet.Bind(this).For("ShouldSetCaptionAnchorToBluetooth").To(vm => vm.ClosedCaptionsToggleShouldAnchorToBluetooth).OneWay();

					pauseBindingSet.Bind(closedCaptionsToggleText).For(x => x.Text).To(vm => vm.CaptionsUnavailableInPreferredLanguageString);
					pauseBindingSet.Bind(closedCaptionsToggleText).For(x => x.Visibility).To(vm => vm.ClosedCaptionsPreferredLanguageUnavailableVisible).WithConversion(visibilityConverter);
				}
			}
		}

		/// <summary>
		/// Safe to call more than once: every handler is removed before it is added, so a repeated
		/// call does not stack handlers. Stacked timer handlers would run the dismiss several times
		/// per tick.
		/// </summary>
		private void SetupAndBindPauseResumeExit()
		{
			pauseResumeScreenStub = FindViewById<ViewStub>(Resource.Id.pauseResumeScreenStub);

			pauseScreenTimer.Elapsed -= PauseResumeScreenDismissFromTimer;
			pauseScreenTimer.Elapsed += PauseResumeScreenDismissFromTimer;
			
			//Have to do a work around for pop up screen click events so that
			//we don't need to inflate the pause screen first => breaks Instrumentation.isLayoutingChild issue
			var pauseOverlay = FindViewById<ConstraintLayout>(Resource.Id.pauseOverlay);
			pauseOverlay.Click -= ContentClicked;
			pauseOverlay.Click += ContentClicked;
		}

		/// <summary>
		/// Opens the music controls and stops the auto-dismiss timer. HidePauseWithDelay is not
		/// awaited, so the click returns at once and the pause screen closes after the animation
		/// delay unless the resume/quit screen is up.
		/// </summary>
		private void PauseVolumeSettings_Click(object sender, EventArgs e)
		{
			ViewModel?.DoShowMusicControls();
			pauseScreenTimer?.Stop(); //keep overlay visible when in Pause>Volume Settings>OK
			HidePauseWithDelay();
		}

		async Task HidePauseWithDelay()
		{
			await Task.Delay(AnimationDurationMS).ConfigureAwait(true);
			// Runs after the overlay animation delay. The pause screen stays shown only if the
			// resume/quit screen is also shown; otherwise this clears it. The continuation
			// resumes on the UI thread because of ConfigureAwait(true).
			PauseScreenShown &= ResumeQuitScreenShown;
		}
		
		/// <summary>
		/// The strength-mirror branch reuses the left nav item as a closed-caption toggle and
		/// returns early. Its visibility then comes from the
		/// ToggleLeftNavVisibilityAndConstraintsOnStrengthMirror binding instead of
		/// ShowWorkoutSliderButton, and it keeps its caption label. In the other two branches the
		/// item shows the controls label and follows ShowWorkoutSliderButton: strength or
		/// headless-bike workouts just disable it, and the rest bind it to the widget manager.
		/// </summary>
		private void SetUpLeftPauseOverlayNavButton(VisibilityGoneValueConverter visibilityConverter)
		{
			if (IsStrengthMirror && !UseHeadlessBikeTheme)
			{
				pauseOverlayLeftNavItem.SetStateIcons(Resource.Drawable.ic_nav_strength_controls,
					Resource.Drawable.ic_nav_strength_controls);
				pauseOverlayLeftNavItem.Selected = true;

				bindingSet.Bind(pauseOverlayLeftNavItem.NavigationButton).For(v => v.ClickEvent())
					.To(vm => vm.ToggleClosedCaptions);
				bindingSet.Bind(pauseOverlayLeftNavItem.NavigationButton).For(x => x.Selected)
					.To(vm => vm.IsClosedCaptionsVisible);
				bindingSet.Bind(pauseOverlayLeftNavItem).For(x => x.Enabled).To(vm => vm.ClosedCaptionsButtonEnabled);

				pauseOverlayLeftNavItem.NavigationLabelText = AppStrings.closed_captions.ToUpper();
				// nameof keeps this string-based target in step with the method's name if it is
				// renamed.
				bindingSet.Bind(this).For(nameof(ToggleLeftNavVisibilityAndConstraintsOnStrengthMirror))
					.To(vm => vm.ClosedCaptionsButtonVisible).OneWay();
				return;
			}
			else if (ViewModel.IsStrengthWorkout || UseHeadlessBikeTheme)
			{
				pauseOverlayLeftNavItem.Enabled = false;
			}
			else
			{
				//only bind if workout is not strength, strength/closed captions are handle by ToggleLeftNavVisibilityAndConstraintsOnStrengthMirror
				bindingSet.Bind(pauseOverlayLeftNavItem.NavigationButton).For(x => x.Selected).To(x => x.widgetManager.WorkoutControlsVisible);
				// OneWay, so the button's enabled state follows the widget manager and never
				// writes back to it.
				bindingSet.Bind(pauseOverlayLeftNavItem.NavigationButton).For(x => x.Enabled).To(x => x.widgetManager.CanToggleWorkoutControls).OneWay();
				pauseOverlayLeftNavItem.NavigationButton.Click += ToggleWorkoutControls;
			}

			bindingSet.Bind(pauseOverlayLeftNavItem).For(v => v.Visibility).To(vm => vm.ShowWorkoutSliderButton).WithConversion(new VisibilityGoneValueConverter(false));
			pauseOverlayLeftNavItem.NavigationLabelText = AppStrings.controls.ToUpper();
		}
		
		private void ToggleTrainingMode(object sender, EventArgs e)
		{
			ViewModel.ToggleTrainingMode.SafeExecute();
		}

		private void ToggleActivePulse(object sender, EventArgs e)
		{
			ViewModel.ToggleActivePulseMode.SafeExecute();
		}

		/// <summary>
		/// The sliders are set up on demand before the toggle, so the widget manager has them to
		/// show. The pause screen is then closed so the controls are not covered.
		/// </summary>
		private void ToggleWorkoutControls(object sender, EventArgs e)
		{
			SetupAndBindSlidersIfNeeded();
			
			widgetManager.ToggleWorkoutControls.SafeExecute();
			PauseScreenShown = false;
		}

		/// <summary>
		/// Handles a tap on the overlay. pauseResumeScreen stays null until its stub is inflated,
		/// and null counts as not visible. If either pause screen is already showing, the tap does
		/// nothing. Otherwise an open nav menu is closed first, so with the menu open it takes two
		/// taps to reach the pause screen.
		/// </summary>
		private void ContentClicked(object sender, EventArgs e)
		{
			bool pauseScreenContentVisible = false;
			if (pauseResumeScreen != null) pauseScreenContentVisible = pauseResumeScreen.Visibility == ViewStates.Visible;

			if (!ResumeQuitScreenShown && !pauseScreenContentVisible)
			{
				if (ViewModel.NavContainerOpen.Value)
				{
					Logger.Log.Trace("Workout", "Hiding NavMenu from ViewPagerClicked");
					ViewModel.CloseNavMenu.Execute();
				}
				else
				{
					Logger.Log.Trace("Workout", "Showing PauseResumeScreen from ViewPagerClicked");
					PauseScreenShown = true;
				}
			}
		}

		private void PauseResumeScreenDismiss(object sender, EventArgs e) 
		{
			// Dismissal is ignored while music controls cannot be clicked.
			if (!ViewModel.CanClickMusicControls.Value)
				return;

			Logger.Log.Trace("Workout", "PauseResumeScreenDismiss");

			// The timer is stopped so it cannot fire a second dismissal after this one.
			pauseScreenTimer.Stop(); 

			// The pause screen stays up underneath an open resume/quit screen.
			if (!ResumeQuitScreenShown)
				PauseScreenShown = false;
		}

		/// <summary>
		/// Timer callback. SafeRunOnUiThread runs the view changes on the UI thread.
		/// </summary>
		private void PauseResumeScreenDismissFromTimer(object sender, EventArgs e)
		{
			Logger.Log.Trace("Workout", "PauseResumeScreenDismissFromTimer");

			SafeRunOnUiThread(() => {
                // While the feed widget's marquee is scrolling, the timer is restarted instead of
                // closing the overlay, so it closes only on a tick where the marquee has stopped.
                if (pauseFeedFmWidget.IsMarqueeAnimating)
                {
                    ResetPauseOverlayTimer();
                }
                else if (!ResumeQuitScreenShown)
                {
                    PauseScreenShown = false;
                }
            });
		}
		
	    #endregion PauseScreen


		/// <summary>
		/// The swipe container gets the view model and HeaderHeight, so swipes are measured against
		/// the header area.
		/// </summary>
		private void SetupAndBindWidgetSwiping()
		{
			widgetSwipeContainer = FindViewById<WidgetSwipeInterceptingContainer>(Resource.Id.widgetSwiperContainer);

			widgetSwipeContainer.SetupSwiping(ViewModel, HeaderHeight);

			//swiping screenshot
			bindingSet.Bind(this).For(v => v.IsInFullscreenMode).To(vm => vm.IsInFullscreenMode).OneWay();
		}

		/// <summary>
		/// Creates the FAB fragment through CreateTargetFragment. Its container gets a
		/// bottom-anchored animator whose offset is the four-metric header height dimension. The
		/// animator starts in the Show state, cannot be swiped, and is registered with the widget
		/// manager as the play button.
		/// </summary>
		private void SetupFab()
		{
			fabContainer = FindViewById<FrameLayout>(Resource.Id.workoutFabFragmentContainer);

			CreateTargetFragment(typeof(InWorkoutFabView).FullName, ViewModel);
			
			var playPauseButtonBottomMargin = Resources.GetDimensionPixelSize(Resource.Dimension.tablet_header_height_four_activemetrics);
			fabAnimator = new WidgetAnimator(this, fabContainer, playPauseButtonBottomMargin, WidgetState.Show);
			fabAnimator.Location = WidgetLocation.Bottom;
			fabAnimator.Debug = "FAB";
			fabAnimator.CanSwipeOn = false;
			widgetManager.Add(WidgetType.FabPlayButton, fabAnimator);
		}

		/// <summary>
		/// The base class handles the fragment first. Then the first matching type test wins, so a
		/// fragment that fits more than one test goes to the earliest branch. A type that matches
		/// none gets only the base handling.
		/// </summary>
		protected override void AddFragment(ShireFragment fragment)
		{
			base.AddFragment(fragment);

			if (fragment is InWorkoutHeaderView)
			{
				AddHeaderFragment(fragment);
			}
			else if (fragment is InWorkoutFabView)
			{
				AddFabFragment(fragment);
			}
			else if (fragment is IHudView)
			{
				AddHudFragment(fragment);
			}
			else if (fragment is Hollywood.InWorkoutStreamingVideoView)
			{
				AddVideoFragment(fragment);
			}
			else if (fragment is HRZoneWidgetContainerView)
			{
				AddHRTargetFragment(fragment);
			}
			else if (fragment is HRZoneMyZonesView)
			{
				AddHRMyZonesFragment(fragment);
			}
			else if (fragment is HRZoneLineChartView)
			{
				AddHRZoneLineChartFragment(fragment);
			}
			else if (fragment is HRZoneSimpleFirstChartView)
			{
				AddHRZoneSimpleFirstChartFragment(fragment);
			}
			else if (fragment is DebugPulseChangeLevelView)
			{
				AddDebugActivePulseFragment(fragment);
			}
			else if (fragment is InWorkoutConstantWattsView)
			{
				AddConstantWattsFragment(fragment);
			}
			else if (fragment is ClosedCaptionsView captionsView)
			{
				AddClosedCaptionsFragment(captionsView);
			}
			else if (fragment is Leaderboard.NativeLeaderboardView)
			{
				AddNativeLeaderboardFragment(fragment);
			}	
		}

		private void AddHeaderFragment(ShireFragment fragment)
		{
			// If the fragment is not an InWorkoutHeaderView, headerView becomes null and the swipe
			// setup below is skipped.
			headerView = fragment as InWorkoutHeaderView;

			//we only want an empty header height to reserve space for the hud
			entireHeaderView = FindViewById<LinearLayout>(Resource.Id.header);
			entireHeaderView.Visibility = ViewStates.Gone; //initally, we do not want split header to show
			// The negative offset moves the header up by its own height, since its location is
			// Top.
			headerAnimator = new WidgetAnimator(this, entireHeaderView, -HeaderHeight, WidgetState.Show);
			headerAnimator.Location = WidgetLocation.Top;
			headerAnimator.Debug = "Header";
			headerAnimator.CanSwipeOn = false;
			widgetManager.Add(WidgetType.Header, headerAnimator);

		    //swiping
			if (headerView != null)
			{
				// Take(1) builds the swipe helper only on the first ready signal from this header.
				// Any helper left from an earlier header is disposed first so its subscriptions
				// stop.
				headerView.WhenViewPagerReady.Take(1).Subscribe(x =>
				{
                    swipeHelper?.Dispose();
                    swipeHelper = new InWorkoutViewSwipeHelper(this, headerView);

					//create a new binding set
					var bindingSet = this.CreateBindingSet<InWorkoutView, InWorkoutViewModel>();
					bindingSet.Bind(swipeHelper).For(h => h.SwipingEnabled).To(vm => vm.HudDropDownEnabled).OneWay();
					bindingSet.Bind(swipeHelper).For(h => h.PageSwipingEnabled).To(vm => vm.HeaderPageSwipeEnabled).OneWay();
					bindingSet.Apply(); //must call this since the bindings weren't instantiated in OnCreate

					RegisterWithSwipeHelper(swipeHelper);
                    RegisterSwipeAnalytics(swipeHelper);
				});
			}

			// Replace swaps out any earlier header in header_frame.
			var transaction = SupportFragmentManager.BeginTransaction().Replace(Resource.Id.header_frame, fragment);

			// The first header commit skips the back stack. Later replacements are added to it, so
			// back returns to the previous header rather than to an empty frame.
			if (hasBeenAdded)
				transaction.AddToBackStack(null).Commit();
			else
			{
				hasBeenAdded = true; //do not allow backstack to exist in this case
				transaction.Commit(); 
			}
		}

		private void RegisterWithSwipeHelper(InWorkoutViewSwipeHelper helper)
		{
			// The old subscription is disposed before resubscribing, so an earlier helper's events
			// stop. A null helper or stream leaves the field null.
			hudSwipedOpen?.Dispose();
            hudSwipedOpen = helper?.WhenSwipedOpen?.SubscribeAsync(WhenHudSwiped);
        }

        private void RegisterSwipeAnalytics(InWorkoutViewSwipeHelper helper)
        {
            hudSwipedOpenAnalytics?.Dispose();
            hudSwipedOpenAnalytics = helper?.WhenSwipedOpenAnalytics?.Subscribe(WhenHudSwipedAnalytics);
        }

		/// <summary>
		/// Picks a step from the swipe direction and hudIsDown. Opening while up drops the HUD,
		/// waits for the animation, then updates active states. Closing while up calls
		/// DropHud(true), which shows the HUD but leaves hudIsDown false. Closing while down
		/// restores the pause layout and the current page. Opening while down only reaches the
		/// badge update and the state report at the end.
		/// </summary>
		public async Task WhenHudSwiped(bool isOpen)
		{
			if (ViewModel == null || HudView == null)
				return;

			if (isOpen && !hudIsDown) ////////////////////////////////// w/o close
			{
				DropHud(false); 
				await Task.Delay(AnimationDurationMS); //let hud settle before updating active states
				UpdateHudActiveStates(false);
			}
			else if (!isOpen && !hudIsDown) //////////////////////////// w/c close
			{
				DropHud(true);
				UpdateHudActiveStates(false);
			}
			else if (!isOpen && hudIsDown) ////////////////////////////// c/o open
			{
				hudIsDown = false;
				ShowElementsForOverlay(OverlayType.Pause);
				await Task.Delay(AnimationDurationMS);
				ViewModel.HudScreenType.Value = headerView.CurrentPageType; //set bindables only - do not animate 
				SetCurrentHud(true);
				UpdateHudActiveStates(false);
			}

			// Runs for every direction, so the badge and the view model always see the final value
			// of hudIsDown.
			HideUnhideWidgetBadge(hudIsDown);
			ViewModel?.HudStateChange.Execute(hudIsDown);
		}

        private void WhenHudSwipedAnalytics(bool isOpen)
        {
            if (ViewModel == null || HudView == null)
                return;

            // current page type at time of swipe
            ViewModel.SendSwipeAnalytics(isOpen, ViewModel.HudScreenType.Value.ToString());
        }

		/// <summary>
		/// SwitchValue flips the flag, and it runs only when the menu is open, so the menu is
		/// always closed. The mismatched case shows the HUD but does not mark it down or hide chart
		/// stats, so the state stays up.
		/// </summary>
		private void DropHud(bool isMismatched)
		{
			//close nav menu if open
			if (ViewModel.NavContainerOpen.Value)
				ViewModel.NavContainerOpen.SwitchValue();

		    HudView.HudVisible = true;

			//hide side elements
			if (!isMismatched)
			{
				hudIsDown = true;
				HideElementsForOverlay(OverlayType.ChartStats);
			}
		}

		/// <summary>
		/// &amp;&amp; binds tighter than ||, so forceActive switches every fragment on. Example:
		/// with hudIsDown true, forceActive false and the screen type set to a page, only the
		/// fragment with that PageType turns on. With hudIsDown false, each one turns off. Null
		/// entries are skipped.
		/// </summary>
		public void UpdateHudActiveStates(bool forceActive)
		{
			if (HudFragments == null) return;

			foreach (var f in HudFragments)
			{
				if (f == null)
					continue;

				var matches = ViewModel.HudScreenType.Value == f.PageType;
				f.SetHudActiveState(matches && hudIsDown || forceActive);
			}
		}

		/// <summary>
		/// Android throws IllegalStateException when a transaction is committed after the activity
		/// has saved its state. That case is logged and leaves fabHasBeenInflated false, so the
		/// flag is set only once a commit succeeds.
		/// </summary>
		private void AddFabFragment(ShireFragment fragment)
		{
			navigationView = fragment as InWorkoutFabView;
			FragmentTransaction transaction = SupportFragmentManager.BeginTransaction().Replace(Resource.Id.workoutFabFragmentContainer, navigationView);
			try
			{
				transaction.Commit();
				fabHasBeenInflated = true;
			}
			catch (Java.Lang.IllegalStateException ex)
			{
				Logger.Log.Error("Workout", "Error trying to add FAB fragment", ex);
			}
		}

		private void AddConstantWattsFragment(ShireFragment fragment)
		{
			// Without the constant-watts model the fragment would have no data, so it is logged
			// and not added.
			if (ViewModel?.ConstantWattsModel == null)
			{
				Logger.Log.Error("Workout", "View model null while trying to add constant watts fragment..", null);
				return;
			}

			constantWattsView = fragment as InWorkoutConstantWattsView;
			// The view model is passed before commit, so it is there when the fragment creates its
			// view.
			constantWattsView.SetupViewModel(ViewModel);

			FragmentTransaction transaction = SupportFragmentManager.BeginTransaction().Replace(Resource.Id.constantWattsFragmentContainer, constantWattsView);
			transaction.Commit();
		}

		private void AddHudFragment(ShireFragment fragment)
		{
			var hudContainer = FindViewById<FrameLayout>(Resource.Id.hudContainer);
			// The container is hidden while the fragment is added and shown again once the commit
			// is queued.
			hudContainer.Visibility = ViewStates.Invisible; //hide on load when not active..

            // Add, not Replace, so any fragment already in hudContainer stays as well.
            FragmentTransaction hudTransaction = SupportFragmentManager.BeginTransaction().Add(Resource.Id.hudContainer, fragment);
			hudTransaction.Commit();

			hudContainer.Visibility = ViewStates.Visible;
			//only set hud dark background on non video/map classes
			if(!ViewModel.IsMapOrVideoWorkout && Mvx.TryResolve<IAndroidThemeService>(out var androidTheme))
			{
				// A light theme gets the light HUD colour resource and a dark variant gets the
				// dark one, both read through ContextCompat.
				if(!androidTheme.IsCurrentThemeDarkVariant()) //is light
				{
					hudContainer.Background = new ColorDrawable(new global::Android.Graphics.Color(AndroidX.Core.Content.ContextCompat.GetColor(ApplicationContext, Resource.Color.hud_background_light)));
				}
				else
				{
					hudContainer.Background = new ColorDrawable(new global::Android.Graphics.Color(AndroidX.Core.Content.ContextCompat.GetColor(ApplicationContext, Resource.Color.hud_background_dark)));
				}
			}
		}

		private void AddVideoFragment(ShireFragment fragment)
		{			
			//we need to store a reference to this fragment so that we can notify it when the HUD is inserted to update the layout,
			// pass orientation down to map fragment from hud for map pan/zoom events info...
			videoFragment = fragment as BaseClickableFragment;
			activeFragment = fragment as BaseClickableFragment;

			FragmentTransaction transaction = SupportFragmentManager.BeginTransaction().Add(Resource.Id.videoFrameLayout, fragment);
			transaction.Commit();
		}

		//don't add to backstack because the background word becomes visible
		private void AddDebugActivePulseFragment(ShireFragment fragment)
		{
			// Stored so other code can reach it, and added on top of anything already in
			// debugViewContainer.
			debugActivePulseFragment = fragment as DebugPulseChangeLevelView;
			FragmentTransaction transaction = SupportFragmentManager.BeginTransaction().Add(Resource.Id.debugViewContainer, fragment);
			transaction?.Commit();
		}
	}
}
