/*
 * Tears down the in-workout activity and manages its leaderboard webview, HUD pages and
 * error-message bindings. CleanUp releases subscriptions, timers, event handlers, views, widget
 * animators, HUD fragments and the leaderboard webview, then sets isDisposed. Creating the
 * leaderboard first unloads any existing webview, then posts AttachLeaderboardWebview to the UI
 * thread. Unloading detaches the holder's handlers, removes the webview from its container and
 * flushes the holder from the shared store by key. SetupHudPages builds one HUD per screen type,
 * and header page changes then drive SetCurrentHud through HudScreenType.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Accessibility;
using Android.Webkit;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Core.Content;
using AndroidX.ViewPager.Widget;
using fenreVio.Video;
using fenreVio.Extensions.Android;
using fenreVio.Logger;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.WeakSubscription;
using Wolf.Android.Controls;
using Wolf.Android.Music;
using Wolf.Android.Music.FeedFm;
using Wolf.Android.Views.InWorkout.Hud;
using Wolf.Core.Analytics;
using Wolf.Core.Util;
using Wolf.Core.ViewModels.InWorkout;
using Wolf.Core.ViewModels.InWorkout.Header;
using Wolf.Core.ViewModels.InWorkout.Header.Pages;
using Wolf.Core.ViewModels.InWorkout.Widgets;
using Wolf.Core.WebView;
using RelativeLayout = AndroidX.ConstraintLayout.Widget.ConstraintLayout;
using Uri = Android.Net.Uri;
using System.Timers;
using Shire.Android.Controls;
using Shire.Core.Converters;
using Shire.Android.ShireMvx;
using Shire.Core.ShireMvx;
using log = fenreVio.Logger.Log;

namespace Wolf.Android.Views.InWorkout
{
	public partial class InWorkoutView : BaseActivity<InWorkoutViewModel>, ViewTreeObserver.IOnGlobalLayoutListener
	{
		#region Overrides

		protected override void CleanUp()
		{
			base.CleanUp();

			// Each subscription is disposed and then nulled, so a second CleanUp finds null and
			// the ?. operator skips it.
			whenPlayStartedSub?.Dispose();
			whenPlayStartedSub = null;

			liveWorkoutMusicStateChangedSub?.Dispose();
			liveWorkoutMusicStateChangedSub = null;

            reconnectPopupStub = reconnectPopupStub.DisposeSafe();
            reconnectPopup = reconnectPopup.DisposeSafe();

            // The handler is detached from the view model before the views it updates are
            // disposed; ViewModel has no null check here, so it must still be set when CleanUp
            // runs.
            ViewModel.UploadingLogsAndCleaningWorkout.Changed -= OnUploadingLogsAndCleaningWorkoutChanged;
            uploadingLogContainerStub = uploadingLogContainerStub.DisposeSafe();
            uploadingLoadingAnimation = uploadingLoadingAnimation.DisposeSafe();
            uploadingText = uploadingText.DisposeSafe();
            uploadingLogContainer = uploadingLogContainer.DisposeSafe();

            ViewModel.Reconnecting.Changed -= OnReconnectingChanged;
            tryingToReconnectAnimation = tryingToReconnectAnimation.DisposeSafe();

            CleanWidgetSwipeContainer();

            // The timer is stopped before its two Elapsed handlers are detached and it is
            // disposed, so it raises no new ticks during teardown.
            if (pauseScreenTimer != null)
            {
                pauseScreenTimer.Stop();
                pauseScreenTimer.Elapsed -= PauseResumeScreenDismiss;
                pauseScreenTimer.Elapsed -= PauseResumeScreenDismissFromTimer;

                pauseScreenTimer.Dispose();
                pauseScreenTimer = null;
            }

            // Disposing a System.Timers.Timer also stops it, so this block has no explicit Stop.
            if (sliderActivityTimer != null)
            {
                sliderActivityTimer.Elapsed -= SliderFadeFromTimer;
                sliderActivityTimer.Dispose();
                sliderActivityTimer = null;
            }

            if (videoContainer != null)
            {
                videoContainer.Click -= ContentClicked;
                videoContainer.Dispose();
                videoContainer = null;
            }

            // Each animator is removed from widgetManager before it is disposed; widgetManager
            // must be non-null whenever any of these animators is set.
            CleanupWidgetAnimators();

            if (leftSlider != null)
            {
                leftSlider.Dispose();
                leftSlider = null;
            }

            if (rightSlider != null)
            {
                rightSlider.Dispose();
                rightSlider = null;
            }

            if (swipeHelper != null)
			{
				swipeHelper.Dispose();
				swipeHelper = null;
			}

			if (headerPageChanged != null)
			{
				headerPageChanged.Dispose();
				headerPageChanged = null;
			}
			
			if (viewPagerReadySub != null)
			{
				viewPagerReadySub.Dispose();
				viewPagerReadySub = null;
			}

			if (hudSwipedOpen != null)
			{
				hudSwipedOpen.Dispose();
				hudSwipedOpen = null;
			}

			if (hudSwipedOpenAnalytics != null)
			{
				hudSwipedOpenAnalytics.Dispose();
				hudSwipedOpenAnalytics = null;
			}

			// Only the three seek-bar handlers are detached here; volumeSeekBar itself stays
			// assigned.
			if (volumeSeekBar?.SeekBar != null)
			{
				volumeSeekBar.SeekBar.StopTrackingTouch -= SystemVolumeSeekBarOnStopTrackingTouch;
				volumeSeekBar.SeekBar.StartTrackingTouch -= SystemVolumeSeekBarOnStartTrackingTouch;
				volumeSeekBar.SeekBar.ProgressChanged -= SeekBar_ProgressChanged;
			}

			if (coachingNotificationPresenter != null)
			{
				coachingNotificationPresenter.Dispose();
				coachingNotificationPresenter = null;
			}

			if (feedFmNotificationPresenter != null)
			{
				feedFmNotificationPresenter.Dispose();
				feedFmNotificationPresenter = null;
			}

			if (pauseFeedFmWidget != null)
			{
				pauseFeedFmWidget.Touch -= HandleFeedFmWidgetTapped;
				pauseFeedFmWidget = pauseFeedFmWidget.DisposeSafe();
			}

			if (audioSettingsButton != null)
				audioSettingsButton.Click -= PauseVolumeSettings_Click;

		    widgetBadge?.Dispose(); widgetBadge = null;
		    activePulseOnIcon?.Dispose(); activePulseOnIcon = null;
		    widgetBadgeIcon?.Dispose(); widgetBadgeIcon = null;
		    widgetBadgeBoldText?.Dispose(); widgetBadgeBoldText = null;
		    widgetBadgeLightText?.Dispose(); widgetBadgeLightText = null;

		    fullscreenSub?.Dispose();
		    fullscreenSub = null;

		    displayMetrics?.Dispose();
		    displayMetrics = null;

		    RemoveSliderSubs();

			// DisposeHuds nulls HudFragments, and SetupHudPages only builds HUDs while that list
			// is null.
			DisposeHuds();

			if (fragmentInfos != null)
			{
				fragmentInfos.Clear();
				fragmentInfos = null;
			}

			if (_pages != null)
			{
				_pages.Clear();
				_pages = null;
			}

			if (fabContainer != null)
			{
				fabContainer.Dispose();
				fabContainer = null;
			}

			if (navigationView != null)
			{
				navigationView.Dispose();
				navigationView = null;
			}

			// The webview is unloaded while leaderBoardContainer still exists, because unloading
			// removes the webview from that container.
			UnloadLeaderboard();

			if (leaderBoardContainer != null)
			{
				leaderBoardContainer.Dispose();
				leaderBoardContainer = null;
			}

			// A holder can still be set when UnloadLeaderboard returned early because
			// leaderboardWebView was null, so it is flushed from the store by its key here. The
			// resolved factory is cast to WebviewHolderFactory to reach that store.
			if (webviewHolder != null)
			{
				(Mvx.Resolve<IWebviewHolderFactory>() as WebviewHolderFactory).WebviewHolderStore.FlushByKey(webviewHolder.Key);
				webviewHolder = null;
			}

			if (leaderboardWebView != null)
			{
				leaderboardWebView.Dispose();
				leaderboardWebView = null;
			}

			if (leaderboardWebViewDelegate != null)
			{
				leaderboardWebViewDelegate.Dispose();
				leaderboardWebViewDelegate = null;
			}


			if (headerView != null)
			{
				headerView.Dispose();
				headerView = null;
			}

			if (entireHeaderView != null)
			{
				entireHeaderView.Dispose();
				entireHeaderView = null;
			}

			// The left nav item's button click handler is detached before the item is disposed.
			if (pauseOverlayLeftNavItem != null)
			{
				pauseOverlayLeftNavItem.NavigationButton.Click -= ToggleWorkoutControls;
				pauseOverlayLeftNavItem.Dispose();
				pauseOverlayLeftNavItem = null;
			}

			if (pauseOverlayRightNavItem != null)
			{
				pauseOverlayRightNavItem.Dispose();
				pauseOverlayRightNavItem = null;
			}

			if (pauseOverlayFullScreenNavItem != null)
			{
				pauseOverlayFullScreenNavItem.Dispose();
				pauseOverlayFullScreenNavItem = null;
			}

			if (pauseOverlayCCNavItem != null)
			{
				pauseOverlayCCNavItem.Dispose();
				pauseOverlayCCNavItem = null;
			}

			if (pauseOverlaySmartAdjustItem != null)
			{
				pauseOverlaySmartAdjustItem.Dispose();
				pauseOverlaySmartAdjustItem = null;
			}

			followWorkoutButtonContainerStub = followWorkoutButtonContainerStub.DisposeSafe();
			followWorkoutButtonContainer = followWorkoutButtonContainer.DisposeSafe();

			followWorkoutButton = followWorkoutButton.DisposeSafe();
			followWorkoutButtonText = followWorkoutButtonText.DisposeSafe();

			if (followWorkoutButtonHitbox != null)
			{
				followWorkoutButtonHitbox.Click -= FollowWorkoutClicked;
				followWorkoutButtonHitbox = followWorkoutButtonHitbox.DisposeSafe();
			}

			leftSliderStub = leftSliderStub.DisposeSafe();
            rightSliderStub = rightSliderStub.DisposeSafe();

			goToCooldownButton = goToCooldownButton.DisposeSafe();
			cooldownArrow = cooldownArrow.DisposeSafe();

			pauseButton = pauseButton.DisposeSafe();

			clubEndButton = clubEndButton.DisposeSafe();

			resumeMovementTextView = resumeMovementTextView.DisposeSafe();
			finishButton = finishButton.DisposeSafe();

			resumeButton = resumeButton.DisposeSafe();
			resumeQuitWorkoutEndsInLabel = resumeQuitWorkoutEndsInLabel.DisposeSafe();

			pauseTimeoutRemainingLabel = pauseTimeoutRemainingLabel.DisposeSafe();

			pauseResumeScreenStub = pauseResumeScreenStub.DisposeSafe();
			pauseResumeScreen = pauseResumeScreen.DisposeSafe();

			feedFmNotification = feedFmNotification.DisposeSafe();

			bluetoothAccessoryButton = bluetoothAccessoryButton.DisposeSafe();

			// The drawable is cleared before disposal, so the image view no longer holds the
			// background image.
			if (backgroundImageView != null)
			{		
				backgroundImageView.SetImageDrawable(null);
				backgroundImageView = backgroundImageView.DisposeSafe();
			}

			// The notifier is told that the slider, pause and full-screen intro overlays are
			// hidden, so its state doesn't stay marked as showing after the activity is torn down.
			overlayNotifier?.SetIsShowing(Wolf.Core.Util.OverlayType.Slider, false);
			overlayNotifier?.SetIsShowing(Wolf.Core.Util.OverlayType.Pause, false);
			overlayNotifier?.SetIsShowing(Wolf.Core.Util.OverlayType.FullScreenIntro, false);

			// Pending lazy inflation entries are dropped so none remain queued after teardown.
			lazyViewInflationQueue.Clear();

			// isDisposed is set only after every release step above has run.
			isDisposed = true;
		}

		/// <summary>
		/// The swipe container is removed from the root only when both exist; both fields are then
		/// passed through DisposeSafe regardless.
		/// </summary>
		private void CleanWidgetSwipeContainer()
		{
			// Removal happens before disposal so the root does not keep a child whose wrapper has
			// been disposed.
			if (inWorkoutRoot != null && widgetSwipeContainer != null)
			{
				inWorkoutRoot.RemoveView(widgetSwipeContainer);
			}

			inWorkoutRoot = inWorkoutRoot.DisposeSafe();

			widgetSwipeContainer = widgetSwipeContainer.DisposeSafe();
		}

		/// <summary>
		/// Each of the nine animators follows the same order: remove it from widgetManager, dispose
		/// it, then null the field, so the manager keeps no disposed animator.
		/// </summary>
		private void CleanupWidgetAnimators()
		{
			if (leftSliderAnimator != null)
			{
				widgetManager.Remove(leftSliderAnimator);
				leftSliderAnimator.Dispose();
				leftSliderAnimator = null;
			}

			if (rightSliderAnimator != null)
			{
				widgetManager.Remove(rightSliderAnimator);
				rightSliderAnimator.Dispose();
				rightSliderAnimator = null;
			}

			if (headerAnimator != null)
			{
				widgetManager.Remove(headerAnimator);
				headerAnimator.Dispose();
				headerAnimator = null;
			}

			if (fabAnimator != null)
			{
				widgetManager.Remove(fabAnimator);
				fabAnimator.Dispose();
				fabAnimator = null;
			}

			if (leaderboardWidgetAnimator != null)
			{
				widgetManager.Remove(leaderboardWidgetAnimator);
				leaderboardWidgetAnimator.Dispose();
				leaderboardWidgetAnimator = null;
			}

			if (constantWattsAnimator != null)
			{
				widgetManager.Remove(constantWattsAnimator);
				constantWattsAnimator.Dispose();
				constantWattsAnimator = null;
			}

			if (hrZonesAnimator != null)
			{
				widgetManager.Remove(hrZonesAnimator);
				hrZonesAnimator.Dispose();
				hrZonesAnimator = null;
			}

			if (hrTargetAnimator != null)
			{
				widgetManager.Remove(hrTargetAnimator);
				hrTargetAnimator.Dispose();
				hrTargetAnimator = null;
			}

			if (notificationAnimator != null)
			{
				widgetManager.Remove(notificationAnimator);
				notificationAnimator.Dispose();
				notificationAnimator = null;
			}
		}

		#endregion

		#region LeaderBoard

		/// <summary>
		/// Without a container there is nowhere to attach the webview, so creation is skipped.
		/// </summary>
		private void CreateLeaderboardWebview()
        {
            if (leaderBoardContainer == null)
            {
                return;
            }

		    // Any previous webview is unloaded first, so only one leaderboard webview and holder
		    // exist at a time.
		    UnloadLeaderboard();

			log.Info("Workout", "Creating Leaderboard webview");

			// The attach step is posted with RunOnUiThread because it touches views, and this
			// method may be called from another thread.
			RunOnUiThread(AttachLeaderboardWebview);
		}

        /// <summary>
        /// Runs on WebviewFinishedNavigating. Color.Argb(1, 0, 0, 0) is black with an alpha of 1
        /// out of 255, so the background is almost fully transparent.
        /// </summary>
        private void ClearLeaderboardBackground(object sender, EventArgs e)
		{
			leaderboardWebView.SetBackgroundColor(Color.Argb(1, 0, 0, 0));
		}

		/// <summary>
		/// Unlike CleanUp, this releases only the leaderboard webview and its container, leaving
		/// the rest of the activity intact.
		/// </summary>
		private void DestroyLeaderboard()
		{
			UnloadLeaderboard();

			if (leaderBoardContainer != null)
			{
				log.Info("Workout", $"Destroying Leaderboard container");
				leaderBoardContainer.Dispose();
				leaderBoardContainer = null;
			}
		}

        /// <summary>
        /// leaderboardWebView acts as the flag for a loaded leaderboard. When it is set,
        /// webviewHolder and leaderboardWebViewDelegate must also be set, because their handlers
        /// are detached without null checks.
        /// </summary>
        private void UnloadLeaderboard()
		{
			if (leaderboardWebView == null)
			{
				return;
			}

			// The handlers are detached before the holder is flushed and nulled, since the
			// holder's key and events cannot be reached afterwards.
			webviewHolder.WebviewFinishedNavigating -= leaderboardWebViewDelegate.OnWebviewFinishedNavigating;
			webviewHolder.WebviewFinishedNavigating -= ClearLeaderboardBackground;
			webviewHolder.WebviewErrorLoading -= leaderboardWebViewDelegate.OnWebViewErrorLoading;

			log.Info("Workout", $"Unloading Leaderboard webview");

			leaderboardLayoutParams?.Dispose();
			leaderboardLayoutParams = null;

			// The webview is removed from its container before disposal; the container may already
			// be null, which the ?. operator allows.
			leaderBoardContainer?.RemoveView(leaderboardWebView);
			(Mvx.Resolve<IWebviewHolderFactory>() as WebviewHolderFactory).WebviewHolderStore.FlushByKey(webviewHolder.Key);
			webviewHolder = null;

			// leaderboardWebViewDelegate is kept here and is disposed only in CleanUp.
			leaderboardWebView.Dispose();
			leaderboardWebView = null;
		}

		/// <summary>
		/// Null entries, which SetupHudPages can add, are skipped. The list is then cleared and
		/// nulled.
		/// </summary>
		private void DisposeHuds()
		{
			if (HudFragments != null)
			{
				foreach (var h in HudFragments)
				{
					if (h != null)
						h.Dispose();
				}

				HudFragments.Clear();
				HudFragments = null;
			}
		}


        /// <summary>
        /// Creates the header fragment from the header view and view model type names, this
        /// activity's type name and a bundle built from the launching intent.
        /// </summary>
        private void SetupHeader()
        {
            CreateTargetFragment(
                typeof(InWorkoutHeaderView).FullName,
                typeof(InWorkoutHeaderViewModel).FullName,
                GetType().FullName,
                CreateParametersBundleFromIntent());
        }

        /// <summary>
        /// The ready subscription is disposed on entry but not nulled, so calling Dispose on it
        /// again later is harmless.
        /// </summary>
        private void SetupHudPages()
        {
            //Make sure that we don't call viewPagerReady 600 times.
            viewPagerReadySub?.Dispose();

            // Returns when HUDs are already built or no screen types are known; a null
            // HudFragments is what allows a rebuild.
            if (HudFragments != null || _hudScreenTypes == null)
                return;

            HudFragments = new List<IHudView>();

            // HudScreenType is seeded from the header's visible page, so the HUD matching that
            // page becomes HudView in the loop below.
            if (headerView != null)
                ViewModel.HudScreenType.Value = headerView.CurrentPageType;

            try
            {
                foreach (var type in _hudScreenTypes)
                {
                    // CreateHud may return null; the null is still added to the list, and later
                    // loops skip null entries.
                    var hudView = CreateHud(type);
                    HudFragments.Add(hudView);

                    AddHudFragment(hudView as ShireFragment);

                    var pageType = hudView?.PageType;

                    if (pageType == ViewModel.HudScreenType.Value)
                        HudView = hudView;
                }
            }
            catch (Java.Lang.IllegalStateException)
            {
				// Resetting HudFragments to null lets a later call pass the guard and try again.
				// HUDs already added in this attempt are not removed, and no header page
				// subscription is made.
				HudFragments = null;
                return;
            }

			// On each header page change, HudScreenType is updated and SetCurrentHud(false) runs.
			// That hides every HUD but still enables and selects the one matching the new page.
			headerPageChanged = headerView?.WhenViewPageChanged.Subscribe(pageType =>
			{
				ViewModel.HudScreenType.Value = pageType;
				SetCurrentHud(false);
			});
		}

		/// <summary>
		/// Example: HudScreenType is A and the HUDs have page types A and B. With canBeVisible
		/// true, A becomes visible, enabled and HudView, while B is hidden and disabled. With
		/// false, both are hidden, but A is still enabled and becomes HudView.
		/// </summary>
		private void SetCurrentHud(bool canBeVisible = true)
		{
			if (HudFragments == null)
				return;

			foreach (var hudView in HudFragments)
			{
                if (hudView == null)
                    continue;

                var isCurrentHud = ViewModel.HudScreenType.Value == hudView.PageType;
                hudView.HudVisible = canBeVisible && isCurrentHud;
                hudView.IsEnabled = isCurrentHud;

				if (isCurrentHud)
					HudView = hudView;
			}
		}

        /// <summary>
        /// Three view-model flags are bound to the same Message target. Each uses
        /// ErrorBoolToMessageValueConverter with its own string resource as the converter
        /// parameter. Only the heart-rate binding sets OneWay explicitly; the other two use the
        /// default binding mode.
        /// </summary>
        private void BindErrorMessages()
        {
            bindingSet.Bind<InWorkoutView>(this)
                .For("Message")
                .To<InWorkoutViewModel>(vm => vm.ConnectedToHeartRateMonitor)
                .OneWay()
                .WithConversion<ErrorBoolToMessageValueConverter>(Wolf.Core.Resources.AppStrings.heart_rate_connected);

            bindingSet.Bind<InWorkoutView>(this)
                .For("Message")
                .To<InWorkoutViewModel>(vm => vm.ErrorRunningWorkout)
                .WithConversion<ErrorBoolToMessageValueConverter>(Wolf.Core.Resources.AppStrings.running_workout_error);

            bindingSet.Bind<InWorkoutView>(this)
                .For("Message")
                .To<InWorkoutViewModel>(vm => vm.ErrorStartingWorkout)
                .WithConversion<ErrorBoolToMessageValueConverter>(Wolf.Core.Resources.AppStrings.start_workout_error);
        }

		#endregion
	};
}
