/*
 * Wires the in-workout activity's controls, popups, side widgets and pause screen to its view
 * model, mostly by adding bindings to the shared bindingSet. Several views come from ViewStubs
 * that are looked up early and inflated only when needed. InflateReconnectPopup is the only method
 * here that calls bindingSet.Apply; the others only add bindings to the set. Each right-side
 * widget gets a LeaderboardWidgetAnimator registered with widgetManager under its WidgetType,
 * after its container is shifted by the same TranslationX offset. Leaderboard creation can wait
 * for the console to reach Exercising, and for competitions to be ready by retrying every 250 ms.
 */
using System;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.Button;
using fenreVio.Logger;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Shire.Core.Music.FeedFm;
using Shire.Core.Util.Extensions;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;
using Wolf.Android.Controls;
using Wolf.Android.Controls.InWorkout;
using Wolf.Android.Converters.InWorkout;
using Wolf.Android.Music.FeedFm;
using Wolf.Android.Views.InWorkout.Leaderboard;
using Wolf.Core.Services.Leaderboard;
using Wolf.Core.ViewModels.InWorkout;
using Wolf.Core.Util;
using Wolf.Core.ViewModels.InWorkout.Widgets;

namespace Wolf.Android.Views.InWorkout
{
	public partial class InWorkoutView : BaseActivity<InWorkoutViewModel>, ViewTreeObserver.IOnGlobalLayoutListener
	{
		private void SetupAndBindWorkoutButtons()
		{
			// The stub is only looked up here, not inflated, so the follow-workout layout is not
			// built during setup.
			followWorkoutButtonContainerStub = FindViewById<ViewStub>(Resource.Id.followWorkoutContainerViewStub);

			// OneWay means FollowWorkoutButtonVisible receives changes to IsMessageVisible but
			// never writes back to the view model.
			bindingSet.Bind(this).For(x => x.FollowWorkoutButtonVisible).To(vm => vm.FollowMessageViewModel.IsMessageVisible)
				.OneWay();
		}
		private void SetupAndBindPagingAndPopups()
		{
			// setup main buttons
			var closeHudButton = FindViewById<FenrevioImageButton>(Resource.Id.collapse_hud_button);
			// The button's click event is bound to the CloseHud command, so taps run that command.
			bindingSet.Bind(closeHudButton).For(MvxBindingHelpers.ClickEvent(closeHudButton)).To(vm => vm.CloseHud).OneWay();
			videoContainer = FindViewById<FrameLayout>(Resource.Id.video_container);
			// Taps on the video area go to ContentClicked, a plain event handler that is not a
			// binding.
			videoContainer.Click += ContentClicked;

			// setup viewpager
			bindingSet.Bind(this).For(x => x.ResumeQuitScreenShown).To(vm => vm.ResumeQuitScreenShown).OneWay();
			// Unlike its neighbours this binding has no OneWay, so it uses the default binding
			// mode for AnimateHud.
			bindingSet.Bind(this).For(x => x.AnimateHud).To(vm => vm.HudIsVisible);
			bindingSet.Bind(this).For(x => x.HudScreenTypes).To(vm => vm.HudScreenTypes).OneWay();
			bindingSet.Bind(this).For(x => x.Pages).To(vm => vm.Pages).OneWay();
			viewPager = FindViewById<ViewPager>(Resource.Id.viewpager);
			// One converter instance is shared by the pager and both pulse icon bindings below.
			var visibilityGoneConverter = new VisibilityGoneValueConverter();
			bindingSet.Bind(viewPager).For(x => x.Visibility).To(vm => vm.PagesVisible).WithConversion(visibilityGoneConverter);
			bindingSet.Bind(this).For(x => x.ManualControlOverrideEnabled).To(vm => vm.ManualControlOverrideEnabled).OneWay();
			// Page changes made by swiping reach the activity through PageSelected.
			viewPager.PageSelected += PageSelected;

			// setup for popups
			reconnectPopupStub = FindViewById<ViewStub>(Resource.Id.trying_to_reconnect_stub);
			// Only the stub is kept here; InflateReconnectPopup builds the popup itself on demand.
			bindingSet.Bind(this).For(x => x.ReconnectPopupVisibility).To(vm => vm.Reconnecting).OneWay();

			activePulseOnIcon = FindViewById<BasicImageView>(Resource.Id.in_workout_active_pulse_icon);
			bindingSet.Bind(activePulseOnIcon).For(x => x.Visibility).To(vm => vm.ActivePulseEnabled).WithConversion(visibilityGoneConverter);
			hrBadgeIconOnly = FindViewById<BasicImageView>(Resource.Id.hr_badge_icon_only);
			// This icon shows only when fullscreen mode and active pulse are both on, as one
			// combined view model flag.
			bindingSet.Bind(hrBadgeIconOnly).For(x => x.Visibility).To(vm => vm.InFullscreenModeAndActivePulseEnabled).WithConversion(visibilityGoneConverter);
		}
		private void InflateReconnectPopup()
		{
			// The early return makes repeat calls do nothing, because an Android ViewStub can be
			// inflated only once.
			if (reconnectPopup != null) return;
			reconnectPopup = reconnectPopupStub.Inflate() as TryingToReconnect;
			bindingSet.Bind(reconnectPopup).For(x => x.ConnectingText).To(vm => vm.ReconnectingText);
			bindingSet.Bind(reconnectPopup).For(x => x.ShowEndWorkoutButton).To(vm => vm.EndWorkoutVisible);
			bindingSet.Bind(reconnectPopup).For(x => x.WorkoutEndsTimer).To(vm => vm.BLEDisconnectTimeRemainingText);
			bindingSet.Bind(reconnectPopup.EndWorkoutButton).For(MvxBindingHelpers.ClickEvent(reconnectPopup.EndWorkoutButton)).To(vm => vm.QuitWorkoutWithFailedReconnect);
			// Looked up after Inflate, so any views the stub just added are already in the
			// hierarchy.
			tryingToReconnectAnimation = FindViewById<CircularLoadingView>(Resource.Id.trying_to_reconnect_circular_loading_view);
			bindingSet.Bind(tryingToReconnectAnimation).For(x => x.Visibility).To(vm => vm.Reconnecting).WithConversion(new VisibilityGoneValueConverter());
			// Runs the reconnect handler once with the current Reconnecting value, so the popup
			// matches the present state instead of waiting for the next change.
			OnReconnectingChanged(ViewModel.Reconnecting, EventArgs.Empty);
			// Apply makes the bindings added above take effect now.
			bindingSet.Apply();
		}
		private void SetupRightWidgets()
		{		
			// The "!= true" test treats a null ViewModel and a false flag the same, and returns in
			// both cases.
			if (ViewModel?.LeaderboardExistsForWorkout != true) return;

			if (ViewModel.WorkoutMode.Value != ConsoleState.Exercising)
			{
				// Removing the handler before adding it means repeated calls leave only one
				// subscription to ConsoleStateChanged.
				ViewModel.ConsoleStateChanged -= InitializeLeaderboard;
				ViewModel.ConsoleStateChanged += InitializeLeaderboard;
			}
			else
			{
				// When the console is already Exercising, the handler is called directly with
				// synthetic event args instead of waiting for a state change.
				InitializeLeaderboard(this, new ConsoleStateEventArgs(ConsoleState.Exercising));
			}
		}
		private void SetupLeaderboard()
		{
			leaderBoardContainer = FindViewById<FrameLayout>(Resource.Id.right_widget);

			// IsUsingNativeCompetitionService is compared with "== true", so a null value takes
			// the web leaderboard path.
			if (ViewModel.IsUsingNativeCompetitionService.Value == true)
			{
				CreateNativeLeaderboard();
			}
			else
			{
				// Passing false sets up the animator without building the webview right away.
				CreateLeaderboard(false);
			}
		}
		private void SetupLeftWidgets()
		{
			var stub = FindViewById<ViewStub>(Resource.Id.hr_widget_area_viewstub);
			// Inflating first places the stub's layout in the hierarchy before the two setup calls
			// below look up views by id.
			stub.Inflate();
			
			SetupHRWidget();
			SetupWidgetBadge();
		}
		private void SetupWidgetBadge()
		{
			// When the HR widget is disabled this returns before any lookup, so the badge fields
			// and fullscreenSub stay unset.
			if (ViewModel?.HRWidgetEnabled != true)
			{
				return;
			}
			
			widgetBadge = FindViewById<CardView>(Resource.Id.hr_widget_badge);
			widgetBadgeIcon = FindViewById<BasicImageView>(Resource.Id.hr_widget_bubble_icon);
			widgetBadgeBoldText = FindViewById<FenrevioTextView>(Resource.Id.hr_widget_bubble_bold);
			widgetBadgeLightText = FindViewById<FenrevioTextView>(Resource.Id.hr_widget_bubble_light);

			bindingSet.Bind(this).For(x => x.HRBadgeState).To(vm => vm.HRBadgeState);
			// This binds to the view model's widgetManager, while the subscription below uses the
			// activity's widgetManager field.
			bindingSet.Bind(this).For(v => v.IsHRWidgetVisible).To(vm => vm.widgetManager.IsHRWidgetVisible).OneWay();
			bindingSet.Bind(widgetBadge).For(MvxBindingHelpers.ClickEvent(widgetBadge)).To(vm => vm.widgetManager.ShowHeartRateWidget);
			bindingSet.Bind(widgetBadgeBoldText).For(x => x.Text).To(vm => vm.HRBadgeBoldText);
			bindingSet.Bind(widgetBadgeLightText).For(x => x.Text).To(vm => vm.HRBadgeLightText);
			// The icon and the activity's HRBadgeState both follow the same view model value; the
			// converter maps the state to a drawable resource id.
			bindingSet.Bind(widgetBadgeIcon).For(x => x.ResourceId).To(vm => vm.HRBadgeState).WithConversion(new HRBadgeStateToResourceIdConverter());
			
			// The subscription is kept in fullscreenSub, and exceptions thrown by
			// HandleFullScreenChange are logged instead of propagated.
			fullscreenSub = widgetManager.IsFullScreen.ToObservable().SubscribeWithErrorLogging(HandleFullScreenChange);
		}
		private void CreateNativeLeaderboard()
		{
			// This does nothing when an animator already exists, or when SetupLeaderboard has not
			// found the container.
			if (leaderboardWidgetAnimator != null || leaderBoardContainer == null) return;

			if (leaderboardAnalytics == null)
			{
				// The tracker is resolved lazily from the MvvmCross container and then reused by
				// both leaderboard paths.
				leaderboardAnalytics = Mvx.Resolve<ILeaderboardAnalyticTracker>();
			}

			if (!leaderboardAnalytics.IsInitialized)
			{
				leaderboardAnalytics.Initialize();
			}

			RunOnUiThread(() =>
			{
				// increase width of leaderboard container, since the leaderboard native view is wider than the webview, it is cut off otherwise
				var lp = leaderBoardContainer.LayoutParameters;
				lp.Width = Resources.GetDimensionPixelSize(Resource.Dimension.native_leaderboard_view_width);
				leaderBoardContainer.LayoutParameters = lp;

				// The container is shifted by leaderboardNativeTranslationX, and the animator is
				// given the same offset while starting in WidgetState.On.
				leaderBoardContainer.TranslationX += leaderboardNativeTranslationX;
				leaderboardWidgetAnimator = new LeaderboardWidgetAnimator(this, leaderBoardContainer, leaderboardNativeTranslationX, WidgetState.On);
				leaderboardWidgetAnimator.Debug = "Leaderboard";
				leaderboardWidgetAnimator.Location = WidgetLocation.Right;
				// If widgetManager is null the animator is still created but never registered.
				widgetManager?.Add(WidgetType.Leaderboard, leaderboardWidgetAnimator);

				// The fragment is created from the full type names of the view, its view model and
				// this host activity, with parameters built from the launching intent.
				CreateTargetFragment(typeof(NativeLeaderboardView).FullName, typeof(NativeLeaderboardViewModel).FullName, GetType().FullName, CreateParametersBundleFromIntent());
			});
		}
		private void CreateLeaderboard(bool createWebView)
		{
			// Setting ShouldCleanupLeaderboard stops any pending retry chain on its next run.
			if (ViewModel?.LeaderboardExistsForWorkout != true || ShouldCleanupLeaderboard) return;

			if (!ViewModel.CompetitionsIsReady || leaderBoardContainer == null)
			{
				// Retries every 250 ms until competitions are ready. For example, if they become
				// ready at 600 ms, attempts run at 0, 250, 500 and 750 ms, and the fourth
				// proceeds. If the container is null, the "?." skips scheduling, so no retry
				// happens.
				leaderBoardContainer?.PostDelayed(() => CreateLeaderboard(createWebView), 250);
				return;
			}

			RunOnUiThread(() =>
			{
				// This is checked again inside the UI-thread action because another call may have
				// created the animator after the first check, and a second animator must not be
				// registered.
				if (leaderboardWidgetAnimator != null || leaderBoardContainer == null) return;

				leaderBoardContainer.TranslationX += leaderboardTranslationX;
				leaderboardWidgetAnimator = new LeaderboardWidgetAnimator(this, leaderBoardContainer, leaderboardTranslationX, WidgetState.On);
				leaderboardWidgetAnimator.Debug = "Leaderboard";
				leaderboardWidgetAnimator.Location = WidgetLocation.Right;
				// These actions hand the animator's create, unload and destroy steps to this
				// activity's leaderboard methods, with CreateViewWhenOn and UnloadViewWhenOff set
				// below.
				leaderboardWidgetAnimator.OnDestroyAction = DestroyLeaderboard;
				leaderboardWidgetAnimator.OnUnloadAction = UnloadLeaderboard;
				leaderboardWidgetAnimator.OnCreateAction = CreateLeaderboardWebview;
				leaderboardWidgetAnimator.CreateViewWhenOn = true;
				leaderboardWidgetAnimator.UnloadViewWhenOff = true;
				widgetManager?.Add(WidgetType.Leaderboard, leaderboardWidgetAnimator);

				if (leaderboardAnalytics == null)
				{
					leaderboardAnalytics = Mvx.Resolve<ILeaderboardAnalyticTracker>();
				}

				if (!leaderboardAnalytics.IsInitialized)
				{
					leaderboardAnalytics.Initialize();
				}

				if (createWebView)
				{
					// When createWebView is true the webview is built at once instead of waiting
					// for the animator's create action.
					CreateLeaderboardWebview();
				}
			});
		}
		private void SetupAndBindConstantWatts()
		{
			// The container is looked up before the availability check, so this field is set even
			// when constant watts is not offered.
			constantWattsContainer = FindViewById<FrameLayout>(Resource.Id.constant_watts_widget);
			if (ViewModel?.ConstantWattsAvailable != true) return;

			constantWattsContainer.TranslationX += constantWattsTranslationX;
			CreateTargetFragment(typeof(InWorkoutConstantWattsView).FullName, ViewModel);
			constantWattsAnimator = new LeaderboardWidgetAnimator(this, constantWattsContainer, constantWattsTranslationX, WidgetState.On);
			constantWattsAnimator.Debug = "Constant Watts";
			constantWattsAnimator.Location = WidgetLocation.Right;
			// Unlike the leaderboard path, there is no null check on widgetManager here.
			widgetManager.Add(WidgetType.ConstantWatts, constantWattsAnimator);
		}
		private void InflatePauseResumeScreen()
		{
			// Logs the resource entry name of the stub's layout before it is inflated.
			Log.Trace("Workout", $"Inflating layout {Resources.GetResourceEntryName(pauseResumeScreenStub.LayoutResource)}", null);
			pauseResumeScreen = pauseResumeScreenStub.Inflate();
			pauseContainer = pauseResumeScreen.FindViewById<ConstraintLayout>(Resource.Id.pause_container);
			pauseOverlayLeftNavItem = pauseResumeScreen.FindViewById<InWorkoutNavigationItem>(Resource.Id.pause_left_visibility);
			pauseButton = pauseResumeScreen.FindViewById<InWorkoutCircleActionButton>(Resource.Id.pause_button);
			clubEndButton = pauseResumeScreen.FindViewById<InWorkoutCircleActionButton>(Resource.Id.club_end_button);
			pauseOverlayRightNavItem = pauseResumeScreen.FindViewById<InWorkoutNavigationItem>(Resource.Id.touch_settings_pane);
			pauseOverlayFullScreenNavItem = pauseResumeScreen.FindViewById<InWorkoutNavigationItem>(Resource.Id.fullscreen_mode);
			pauseOverlaySmartAdjustItem = pauseResumeScreen.FindViewById<InWorkoutNavigationItem>(Resource.Id.adaptive_intervals);
			pauseOverlayCCNavItem = pauseResumeScreen.FindViewById<InWorkoutNavigationItem>(Resource.Id.reduced_effort);
			goToCooldownButton = pauseResumeScreen.FindViewById<FenrevioTextView>(Resource.Id.go_to_cooldown_button);
			goToLockScreenButton = pauseResumeScreen.FindViewById<MaterialButton>(Resource.Id.go_to_lock_screen_button);
			cooldownArrow = pauseResumeScreen.FindViewById<ImageView>(Resource.Id.cooldown_arrow);
			resumeQuitButtonsContainer = pauseResumeScreen.FindViewById<ConstraintLayout>(Resource.Id.resume_quit_screen_container);
			resumeMovementTextView = pauseResumeScreen.FindViewById<TextView>(Resource.Id.resume_quit_movement_label);
			finishButton = pauseResumeScreen.FindViewById<InWorkoutCircleActionButton>(Resource.Id.finish_button);
			resumeButton = pauseResumeScreen.FindViewById<InWorkoutCircleActionButton>(Resource.Id.resume_button);
			resumeQuitWorkoutEndsInLabel = pauseResumeScreen.FindViewById<TextView>(Resource.Id.resume_quit_workout_ends_in_label);
			pauseTimeoutRemainingLabel = pauseResumeScreen.FindViewById<TextView>(Resource.Id.pause_timeout_remaining_label);
			audioSettingsButton = pauseResumeScreen.FindViewById<MaterialButton>(Resource.Id.audioSettingsButton);
			if(ShouldUseSmallerTabletLayout())
			{
				// Smaller tablet layouts use the pancake widget, and all others use the static
				// widget.
				pauseFeedFmWidget = new PancakeFeedFmWidget(ApplicationContext);
			}
			else
			{
				pauseFeedFmWidget = new StaticFeedFmWidget(ApplicationContext);
			}
			
			pauseFeedFmWidget.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
			// A generated id lets the ConstraintSet calls below refer to this view, which is
			// created in code rather than from XML.
			pauseFeedFmWidget.Id = View.GenerateViewId();
			// A width of 0 in ConstraintLayout means match constraints, so the start and end
			// connections below decide the width.
			pauseFeedFmWidget.LayoutParameters = new ConstraintLayout.LayoutParams(0, ConstraintLayout.LayoutParams.WrapContent);
			pauseFeedFmWidget.IsTrainerSelectStation = ViewModel.TrainerSelectStationEnabled.Value;


			volumeSeekBar = pauseResumeScreen.FindViewById<VolumeSeekBar>(Resource.Id.volume_seekbar);
			var constraintLayout = pauseResumeScreen.FindViewById<ConstraintLayout>(Resource.Id.pause_container);
			var set = new ConstraintSet();
			if (constraintLayout != null)
			{
				// Adding at index 0 puts the widget first among the container's children, so later
				// siblings draw over it.
				constraintLayout.AddView(pauseFeedFmWidget, 0);

				set.ConstrainDefaultWidth(pauseFeedFmWidget.Id, ConstraintSet.MatchConstraintSpread);
				set.Clone(constraintLayout);
				// The volume bar's old top constraint is cleared first. The last Connect for its
				// top then puts it below the widget with in_workout_pause_volume_margin_top,
				// replacing the zero-margin connection just above.
				set.Clear(Resource.Id.volume_seekbar, ConstraintSet.Top);
				set.Connect(Resource.Id.volume_seekbar, ConstraintSet.Top, pauseFeedFmWidget.Id, ConstraintSet.Bottom, 0);
				set.Connect(pauseFeedFmWidget.Id, ConstraintSet.Top, constraintLayout.Id, ConstraintSet.Top, (int)Resources.GetDimension(Resource.Dimension.in_workout_pause_controls_margin_top));
				// Matching the start and end to the volume bar makes the widget as wide as the bar
				// and aligned with it.
				set.Connect(pauseFeedFmWidget.Id, ConstraintSet.End, volumeSeekBar.Id, ConstraintSet.End);
				set.Connect(pauseFeedFmWidget.Id, ConstraintSet.Start, volumeSeekBar.Id, ConstraintSet.Start);
				set.Connect(volumeSeekBar.Id, ConstraintSet.Top, pauseFeedFmWidget.Id, ConstraintSet.Bottom, (int) Resources.GetDimension(Resource.Dimension.in_workout_pause_volume_margin_top));
				set.ApplyTo(constraintLayout);
			}
			else
			{
				// In this branch the widget is never added to the layout, but its visibility and
				// track info are still set below.
				Log.Error("Audio", "constraintLayout was null in InWorkoutView.", null);
			}

			if (!musicService.IsUsingFeedFmAudioServiceForMusic)
			{
				// Invisible keeps the widget's space in the layout, unlike Gone.
				pauseFeedFmWidget.Visibility = ViewStates.Invisible;
			}
			else if(currentAudioTrack != null)
			{
				// Touch handling is set up only when a track is already known, so it is not
				// attached here when currentAudioTrack is null.
				pauseFeedFmWidget?.SetTrackInfo(currentAudioTrack);
				SetupFeedFmStaticWidgetTouchEvents();
				// Assigning the field's value back through the property runs the FeedMusicState
				// setter again with the current state.
				FeedMusicState = feedMusicState;
			}

			SetupAndBindPauseResumeItems();
			UpdateFeedMusicStateUi();
		}

		private void SetupFeedFmStaticWidgetTouchEvents()
		{
			if(pauseFeedFmWidget != null)
			{
				// The flag is set only when a widget exists, and removing the handler before
				// adding it keeps a single Touch subscription across repeated calls.
				feedFmWidgetSetupCompleted = true;
				pauseFeedFmWidget.Touch -= HandleFeedFmWidgetTapped;
				pauseFeedFmWidget.Touch += HandleFeedFmWidgetTapped;
			}

		}

		private void HandleFeedFmWidgetTapped(object sender, View.TouchEventArgs e) 
		{
			// Only the up event of a touch opens the music controls, so one tap opens them once.
			// The 15 is passed through as given.
			if (e.Event?.Action != MotionEventActions.Up) return;
			ViewModel?.DoShowMusicControls(15, true);
		}
	}
}
