/*
 * Builds and wires the in-workout screen's swipeable pages, HUD fragments, side sliders,
 * heart-rate widgets, notification presenter and follow button. Page and HUD fragment types are
 * found from view model types by dropping "Model" from the name and looking the result up in a
 * fixed namespace. Sliders, HR containers and the notification container are wrapped in
 * WidgetAnimator objects and registered with widgetManager, which then decides what is shown. The
 * two sliders share sliderActivityTimer: any slider activity restores full alpha and starts the
 * timer, and its Elapsed handler dims them again. The bindingSet field is assigned in
 * CheckAndInflateFollowWorkoutButton and is also used by SetupDebugActivePulseViewVisible.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using fenreVio.Extensions;
using fenreVio.Logger;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Support.V4;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using MvvmCross.Plugins.Visibility;
using Shire.Android.Controls;
using Shire.Android.ShireMvx;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Pelrenia.Core.Util;
using Splat;
using Wolf.Android.Adapters;
using Wolf.Android.Views.InWorkout.Hud;
using Wolf.Android.Views.InWorkout.Leaderboard;
using Wolf.Android.Views.InWorkout.Pages;
using Wolf.Android.Views.InWorkout.Tablet.Debug;
using Wolf.Android.Views.InWorkout.Tablet.HRZones;
using Wolf.Android.Views.InWorkout.Tablet.Notifications;
using Wolf.Android.Views.Settings;
using Wolf.Core.Services;
using Wolf.Core.Util;
using Wolf.Core.ViewModels.InWorkout;
using Wolf.Core.ViewModels.InWorkout.Debug;
using Wolf.Core.ViewModels.InWorkout.Header;
using Wolf.Core.ViewModels.InWorkout.Header.Pages;
using Wolf.Core.ViewModels.InWorkout.HUD;
using Wolf.Core.ViewModels.InWorkout.HRZones;
using Wolf.Core.ViewModels.InWorkout.Notifications;
using Wolf.Core.ViewModels.InWorkout.Pages;
using Wolf.Core.ViewModels.InWorkout.Widgets;

namespace Wolf.Android.Views.InWorkout;

public partial class InWorkoutView
    : BaseActivity<InWorkoutViewModel>, ViewTreeObserver.IOnGlobalLayoutListener {
    /// <summary>
    /// Subscribes the fragment's view model to HR widget mode changes, then adds the fragment to
    /// its container. If the view model does not implement IHRWidgetModeNotifier, the cast yields
    /// null and null is what gets passed.
    /// </summary>
    private void AddHRTargetFragment(ShireFragment fragment) {
        ViewModel?.AddHRWidgetModeSubscription(fragment?.ViewModel as IHRWidgetModeNotifier);

        var transaction = SupportFragmentManager.BeginTransaction()
            .Add(Resource.Id.hrTargetContainer, fragment);

        transaction?.Commit();
    }

    /// <summary>
    /// Same subscription-then-add sequence as the target fragment, placed in the my-zones
    /// container.
    /// </summary>
    private void AddHRMyZonesFragment(ShireFragment fragment) {
        ViewModel?.AddHRWidgetModeSubscription(fragment?.ViewModel as IHRWidgetModeNotifier);

        var transaction = SupportFragmentManager.BeginTransaction()
            .Add(Resource.Id.hrMyZonesContainer, fragment);

        transaction?.Commit();
    }

    /// <summary>
    /// Same sequence, placed in the line chart container.
    /// </summary>
    private void AddHRZoneLineChartFragment(ShireFragment fragment) {
        ViewModel?.AddHRWidgetModeSubscription(fragment?.ViewModel as IHRWidgetModeNotifier);

        var transaction = SupportFragmentManager.BeginTransaction()
            .Add(Resource.Id.hrZoneLineChartContainer, fragment);

        transaction?.Commit();
    }

    /// <summary>
    /// Same sequence, placed in the simple first chart container.
    /// </summary>
    private void AddHRZoneSimpleFirstChartFragment(ShireFragment fragment) {
        ViewModel?.AddHRWidgetModeSubscription(fragment?.ViewModel as IHRWidgetModeNotifier);

        var transaction = SupportFragmentManager.BeginTransaction()
            .Add(Resource.Id.hrZoneSimpleFirstChartContainer, fragment);

        transaction?.Commit();
    }

    /// <summary>
    /// Looks up the captions container and asks CreateTargetFragment for the captions fragment,
    /// passing the activity's own view model rather than a view model type name.
    /// </summary>
    private void SetupClosedCaptions() {
        closedCaptionsContainer = FindViewById<FrameLayout>(Resource.Id.closedCaptionsContainer);
        CreateTargetFragment(typeof(ClosedCaptionsView).FullName, ViewModel);
    }

    /// <summary>
    /// Uses Replace rather than Add, so a second captions fragment takes the place of the first
    /// instead of stacking on it. The field is set before the commit, so it holds the fragment even
    /// when the commit throws.
    /// </summary>
    private void AddClosedCaptionsFragment(ClosedCaptionsView fragment) {
        try {
            closedCaptionsView = fragment;
            var transaction = SupportFragmentManager.BeginTransaction()
                .Replace(Resource.Id.closedCaptionsContainer, fragment);

            transaction.Commit();
        } catch (Java.Lang.IllegalStateException e) {
            Log.Error("Workout", "Error creating Closed Captions Fragment.", e);
        }
    }

    private void AddNativeLeaderboardFragment(ShireFragment fragment) {
        // The `as` cast leaves leaderboardFragment null if the fragment is not a
        // NativeLeaderboardView, but the fragment is still added.
        leaderboardFragment = fragment as NativeLeaderboardView;

        var transaction = SupportFragmentManager.BeginTransaction()
            .Add(Resource.Id.leaderboardContainer, fragment);

        transaction?.Commit();
    }

    private void ClearViewPager() {
        // Mvvmcross keeps fragments cached that will not be destroyed on adapter.Clear
        fragmentInfos
            .Where(x => x.CachedFragment != null)
            .Select(x => x.CachedFragment)
            .ToList()
            .ForEach(f => {
                // Each cached fragment is removed in its own transaction. A commit after state is
                // saved throws, and RecreatePages catches that.
                SupportFragmentManager.BeginTransaction().Remove(f).Commit();
            });
        // The list is emptied only after every removal has been committed; if one throws, the list
        // keeps its entries.
        fragmentInfos.Clear();
    }

    private void RecreatePages() {
        // Clearing is skipped on the first build, when there are no pages yet.
        if (fragmentInfos != null && fragmentInfos.Count > 0) {
            try {
                ClearViewPager();
            } catch (Java.Lang.Exception e) {
                Log.Trace("Workout", "Error clearing ViewPager. App likely backgrounded.", e);
                // The pager is left as it is, forceRecreate is set, and the method returns before
                // any new pages are built.
                forceRecreate = true;
                return;
            }
        }

        // Builds one FragmentInfo per view model type in _pages, in the same order.
        fragmentInfos = _pages.Select(CreatePage).ToList();
        var pagerAdapter = new MvxViewPagerFragmentAdapter(this, fragmentInfos, SupportFragmentManager);
        // Removing the handler before adding it keeps exactly one ItemClicked subscription on the
        // adapter.
        pagerAdapter.ItemClicked -= ContentClicked;
        pagerAdapter.ItemClicked += ContentClicked;
        viewPager.Adapter = pagerAdapter;
        // The offscreen limit equals the page count, so every page stays alive. For example, with
        // 3 pages the limit is 3 and no page is ever torn down while swiping.
        viewPager.OffscreenPageLimit = fragmentInfos.Count();

        // Only the first page is told the current fullscreen state here.
        if (pagerAdapter.Fragments.Count > 0) {
            if (pagerAdapter.GetItem(0) is IInWorkoutPage page) {
                page.ToggleFullscreenMode(IsInFullscreenMode);
            }
        }
    }

    private void PageSelected(object sender, ViewPager.PageSelectedEventArgs e) {
        // Sets PageIsVisible true only for the selected index and false for every other page. With
        // 3 pages and position 1, the values are false, true, false. Pages with no cached
        // fragment, or whose view model is not an InWorkoutPageViewModel, are skipped.
        for (int i = 0; i < fragmentInfos.Count; i++) {
            var fragment = fragmentInfos[i];
            var baseFragment = fragment?.CachedFragment as BaseFragment;
            if (baseFragment?.ViewModel is InWorkoutPageViewModel viewModel) {
                viewModel.PageIsVisible.Value = i == e.Position;
            }
        }
    }

    private MvxViewPagerFragmentAdapter.FragmentInfo CreatePage(Type viewModelType) {
        // Replace removes every "Model" in the name, so "FooViewModel" becomes "FooView". That
        // name is then looked up in the Pages namespace.
        var name = viewModelType.Name.Replace("Model", string.Empty);
        // Type.GetType returns null for a name it cannot resolve, and that null is passed on as
        // the fragment type.
        var fragmentType = Type.GetType("Wolf.Android.Views.InWorkout.Pages." + name);
        return new MvxViewPagerFragmentAdapter.FragmentInfo(
            fragmentType,
            viewModelType
        );
    }

    /// <summary>
    /// Resolves the HUD view model for the header type from the mapper singleton, then finds the
    /// fragment type by the same name rule in the Hud namespace. Throws when no view model exists,
    /// and returns null when no fragment type matches.
    /// </summary>
    private IHudView CreateHud(InWorkoutHeaderHudType pageType) {
        var mapper = Mvx.GetSingleton<InWorkoutHudViewMapper>();
        var vm = mapper.GetViewModelForType(pageType);

        if (vm == null) {
            throw new ArgumentException($@"Provided InWorkoutHeaderHudType {pageType} does not have a corresponding ViewModel");
        }

        var name = vm.GetType().Name.Replace("Model", string.Empty);
        var fragmentType = Type.GetType("Wolf.Android.Views.InWorkout.Hud." + name);
        if (fragmentType != null) {
            // Activator needs a public parameterless constructor on the fragment type.
            var fragment = (BaseFragment) Activator.CreateInstance(fragmentType);
            fragment.ViewModel = vm;

            if (vm is BaseHudViewModel bvm) {
                // Init is started on the thread pool and not awaited; WorkoutID is assigned right
                // after it starts, and CreateHud returns without waiting for Init.
                _ = Task.Run(bvm.Init);
                bvm.WorkoutID = ViewModel.WorkoutID;
            }

            // The `as` cast returns null if the fragment does not implement IHudView.
            return fragment as IHudView;
        }

        return null;
    }

    /// <summary>
    /// Disposes both slider touch subscriptions and clears the fields, so calling it again is
    /// harmless.
    /// </summary>
    private void RemoveSliderSubs() {
        if (leftSliderTouchedSub != null) {
            leftSliderTouchedSub.Dispose();
            leftSliderTouchedSub = null;
        }

        if (rightSliderTouchedSub != null) {
            rightSliderTouchedSub.Dispose();
            rightSliderTouchedSub = null;
        }
    }

    /// <summary>
    /// This method will only inflate sliders that do need to be shown.
    /// </summary>
    private void SetupAndBindSlidersIfNeeded() {
        // Returns early when, on each side, the slider model is absent or the slider is already
        // inflated, and also always under the headless bike theme. For example, a left model with
        // leftSlider still null lets the method go on.
        if (((ViewModel.LeftSliderModel == null || leftSlider != null) &&
            (ViewModel.RightSliderModel == null || rightSlider != null)) || UseHeadlessBikeTheme) {
            return;
        }
        Log.Trace("Workout", "Inflating, setting up, and binding sliders");
        // The binding set is created before the DataContext check. If that check returns, nothing
        // is bound, but the old touch subscriptions have already been disposed.
        var fluentBindingDescription = this.CreateBindingSet<InWorkoutView, InWorkoutViewModel>();
        RemoveSliderSubs();

        if (DataContext is not InWorkoutViewModel viewModel) {
            return;
        }

        // The same pixel offset serves both animators: it is negated for the left slider, which
        // hides to the left, and used as is for the right.
        int widgetWidthInPixels =
            Resources!.GetDimensionPixelOffset(Resource.Dimension.inWorkoutSliders_translationX);
        leftSliderStub = FindViewById<ViewStub>(Resource.Id.leftSliderStub);
        rightSliderStub = FindViewById<ViewStub>(Resource.Id.rightSliderStub);
        var converter = new Shire.Core.Converters.NegateBoolValueConverter();
        if (viewModel.LeftSliderModel != null) {
            leftSliderStub?.Inflate();
            leftSlider = FindViewById<WorkoutSliderView>(Resource.Id.leftSlider);
            leftSlider.TranslationX = Resources.GetDimension(Resource.Dimension.inWorkoutSliders_translationX);
            leftSlider.Alpha = SliderShowAlpha;
            leftSlider.SliderModel = viewModel.LeftSliderModel;
            leftSliderAnimator = new WidgetAnimator(this, leftSlider, 0 - widgetWidthInPixels,
                WidgetState.NotShowing);
            leftSliderAnimator.Location = WidgetLocation.Left;
            leftSliderAnimator.CanSwipeOn = false;
            leftSliderAnimator.Debug = "Left Slider";
            widgetManager.Add(WidgetType.LeftSlider, leftSliderAnimator);
            // Enabled is bound to the negated pending flag, so the slider is disabled while a
            // user-initiated change is waiting.
            fluentBindingDescription
                .Bind(leftSlider)
                .For(x => x.Enabled)
                .To((InWorkoutViewModel vm) =>
                    vm.LeftSliderModel.UserInitiatedChangePending)
                .WithConversion(converter);
            // Each handler is removed before it is added, so repeated setup never attaches it
            // twice.
            leftSlider.SliderActivity -= SliderActivityOccurred;
            leftSlider.SliderActivity += SliderActivityOccurred;
            leftSlider.CurrentValueChanged -= SliderControlValueChanged;
            leftSlider.CurrentValueChanged += SliderControlValueChanged;
            // Touch events are observed on a new thread and forwarded to the view model with the
            // slider's metric type. The subscription is kept so RemoveSliderSubs can dispose it.
            leftSliderTouchedSub = leftSlider.WhenSliderTouched
                .ObserveOn(System.Reactive.Concurrency.NewThreadScheduler.Default)
                .SubscribeWithErrorLogging((_) => { ViewModel.SliderTouched(leftSlider.SliderModel.MetricType); });
        }

        if (viewModel.RightSliderModel != null) {
            rightSliderStub?.Inflate();
            rightSlider = FindViewById<WorkoutSliderView>(Resource.Id.rightSlider);
            rightSlider.SliderModel = viewModel.RightSliderModel;
            rightSliderAnimator = new WidgetAnimator(this, rightSlider, widgetWidthInPixels,
                WidgetState.NotShowing);
            rightSliderAnimator.Location = WidgetLocation.Right;
            rightSliderAnimator.CanSwipeOn = false;
            rightSliderAnimator.Debug = "Right Slider";
            widgetManager.Add(WidgetType.RightSlider, rightSliderAnimator);
            fluentBindingDescription.Bind(rightSlider)
                .For(x => x.Enabled)
                .To((InWorkoutViewModel vm) => vm.RightSliderModel.UserInitiatedChangePending)
                .WithConversion(converter);
            rightSlider.SliderActivity -= SliderActivityOccurred;
            rightSlider.SliderActivity += SliderActivityOccurred;
            rightSlider.CurrentValueChanged -= SliderControlValueChanged;
            rightSlider.CurrentValueChanged += SliderControlValueChanged;
            rightSliderTouchedSub = rightSlider.WhenSliderTouched
                .ObserveOn(System.Reactive.Concurrency.NewThreadScheduler.Default)
                .SubscribeWithErrorLogging((_) => { ViewModel.SliderTouched(rightSlider.SliderModel.MetricType); });
        }

        // Applied once, after both sides have added their bindings to the same set.
        fluentBindingDescription.Apply();

        sliderActivityTimer.Elapsed -= SliderFadeFromTimer;
        sliderActivityTimer.Elapsed += SliderFadeFromTimer;

        // Intentionally only fade in when the one on the right shows up.
        if (viewModel.RightSliderModel != null) {
            // Null event args are fine here because SliderActivityOccurred ignores them. The call
            // starts the fade timer and sets both sliders to full alpha.
            SliderActivityOccurred(rightSlider, null);
        }
    }

    private void SetupHRWidget() {
        // Does nothing unless HRWidgetEnabled is exactly true; a null ViewModel also counts as
        // disabled.
        if (ViewModel?.HRWidgetEnabled != true) {
            return;
        }

        hrTargetContainer = FindViewById<FrameLayout>(Resource.Id.hrTargetContainer);
        hrMyZonesContainer = FindViewById<FrameLayout>(Resource.Id.hrMyZonesContainer);

        // Both containers start offset by hrWidgetTranslationX and Gone. The animators registered
        // below are given the same offset as their starting translation.
        hrTargetContainer.TranslationX = hrWidgetTranslationX;
        hrMyZonesContainer.TranslationX = hrWidgetTranslationX;
        hrTargetContainer.Visibility = ViewStates.Gone;
        hrMyZonesContainer.Visibility = ViewStates.Gone;

        CreateTargetFragment(typeof(HRZoneWidgetContainerView).FullName, typeof(HRZoneWidgetContainerViewModel).FullName, GetType().FullName, CreateParametersBundleFromIntent());
        CreateTargetFragment(typeof(HRZoneMyZonesView).FullName, typeof(HRZoneMyZonesViewModel).FullName, GetType().FullName, CreateParametersBundleFromIntent());
        hrTargetAnimator = new WidgetAnimator(this, hrTargetContainer, hrWidgetTranslationX, WidgetState.NotShowing);
        hrTargetAnimator.Debug = "HR Target";
        hrTargetAnimator.Location = WidgetLocation.Left;
        widgetManager.Add(WidgetType.HeartRateTargetWidget, hrTargetAnimator);

        hrZonesAnimator = new WidgetAnimator(this, hrMyZonesContainer, hrWidgetTranslationX, WidgetState.NotShowing);
        hrZonesAnimator.Debug = "HR Zones";
        hrZonesAnimator.Location = WidgetLocation.Left;
        widgetManager.Add(WidgetType.HeartRateZonesWidget, hrZonesAnimator);

        //This part is here exclusively for 'old scenarios' that are NOT using headless. This would be g2/lt
        widgetManager.SetActiveHRwidget(WidgetType.HeartRateTargetWidget);
    }

    /// <summary>
    /// The slider's current value is sent to its model as a request, not set directly. The model's
    /// pending flag then disables the slider through the binding.
    /// </summary>
    private void SliderControlValueChanged(object sender, EventArgs e) {
        if (sender is WorkoutSliderView slider) {
            slider.SliderModel?.RequestUserInitiatedChange(slider.CurrentValue);
        }
    }

    private void SliderActivityOccurred(object sender, EventArgs e) {
        if (sliderActivityTimer != null) {
            // Each activity sets the interval to 10000 ms (10 s) and starts the timer. When it
            // elapses, SliderFadeFromTimer dims both sliders.
            sliderActivityTimer.Interval = 10000;
            sliderActivityTimer.Start();
        }

        // The alpha change is posted to the UI thread because this handler is also reached from
        // callers off the UI thread, and views must be changed on it.
        RunOnUiThread(() => {
            if (rightSlider != null) {
                rightSlider.Alpha = SliderShowAlpha;
            }

            if (leftSlider != null) {
                leftSlider.Alpha = SliderShowAlpha;
            }
        });
    }

    private void SliderFadeFromTimer(object sender, EventArgs e) {
        // Stopping the timer makes each fade happen once; the next slider activity starts it
        // again.
        sliderActivityTimer?.Stop();
        RunOnUiThread(() => {
            if (leftSlider != null) {
                leftSlider.Alpha = SliderFadeAlpha;
            }

            if (rightSlider != null) {
                rightSlider.Alpha = SliderFadeAlpha;
            }
        });
    }

    public override void OnBackPressed() {
        // The base implementation is never called, so back never closes the activity. While the
        // screen is locked, back does nothing at all.
        if (ViewModel.IsScreenLocked) {
            return;
        }

        Log.Trace("Workout", "Shows PauseScreen/Resume InWorkout from OnBackPressed");
        if (!PauseScreenShown) {
            PauseScreenShown = true;
        }

        // When the resume/quit screen is up, back acts as the resume button.
        if (ResumeQuitScreenShown) {
            ViewModel.ResumeButtonTapped.Execute(null);
        }
    }

    private void SetupNotificationPresenter() {
        int width;
        WidgetLocation location;
        // Picks one of three layouts. The bike theme uses a left-side vertical container, narrow
        // screens use the left widget location with no container of their own, and everything else
        // uses a bottom container offset by the header height.
        if (UseHeadlessBikeTheme) {
            //For bikes, all notifications go into a vertical LL that lives to the left-hand side of the screen
            var notificationContainerStub = FindViewById<ViewStub>(Resource.Id.notificationStubLeftSide);
            notificationContainerStub.Inflate();
            width = DpToPx(400);
            location = WidgetLocation.NotificationContainer;
            var notificationContainer = FindViewById<LinearLayout>(Resource.Id.notificationContainer);

            notificationAnimator = new NotificationContainerWidgetAnimator(this, notificationContainer, 0,
                WidgetState.Showing);
            notificationAnimator.Location = WidgetLocation.NotificationContainer;
            notificationAnimator.Debug = "Notification Container";
            notificationAnimator.CanSwipeOn = false;
            widgetManager.Add(WidgetType.NotificationContainer, notificationAnimator);
        } else if (UseLeftSideForNotifications()) {
            width = DpToPx(308);
            location = WidgetLocation.Left;
            // Only in this narrow-screen case does toggling the HR widget stop pausing
            // notifications.
            widgetManager.PauseNotificationsOnHRToggle = false;
        } else {
            var notificationContainerStub = FindViewById<ViewStub>(Resource.Id.notificationStubInWorkout);
            notificationContainerStub.Inflate();
            width = DpToPx(400);
            location = WidgetLocation.Bottom;
            var notificationContainer = FindViewById<LinearLayout>(Resource.Id.notificationContainer);
            // The negative header height is the container's starting translation for its animator.
            notificationAnimator =
                new NotificationContainerWidgetAnimator(this, notificationContainer, -HeaderHeight,
                    WidgetState.Showing);
            notificationAnimator.Location = WidgetLocation.Bottom;
            notificationAnimator.Debug = "Notification Container";
            notificationAnimator.CanSwipeOn = false;
            widgetManager.Add(WidgetType.NotificationContainer, notificationAnimator);
        }

        // The presenter takes the width chosen above, in pixels, and is then given the matching
        // location and the follow message view model.
        coachingNotificationPresenter =
            new CoachingNotificationPresenter(this, width, ViewModel.ShouldAutomaticallyShowHeartRateWidget);
        coachingNotificationPresenter.WidgetLocation = location;
        coachingNotificationPresenter.Model.FollowMessageViewModel = ViewModel.FollowMessageViewModel;
    }

    private bool UseLeftSideForNotifications() {
        Point size = new Point();
        WindowManager!.DefaultDisplay!.GetSize(size);
        // Converts pixels to dp by dividing by density; 1280 px at density 2.0 is 640 dp, which is
        // then compared with MinimumWidthForLargeNotifications.
        float width = size.X / Resources!.DisplayMetrics!.Density;
        return width < MinimumWidthForLargeNotifications;
    }

    private bool ShouldUseSmallerTabletLayout() {
        Point size = new Point();
        WindowManager!.DefaultDisplay!.GetSize(size);
        // Same dp conversion on height; 1080 px at density 2.0 gives 540 dp, which is under 600,
        // so the smaller layout is used.
        var height = size.Y / Resources!.DisplayMetrics!.Density;
        return height < 600;
    }

    private void SetupDebugActivePulseViewVisible() {
        // Adds the binding to the bindingSet field only when HR debug info is on. The binding is
        // not applied here.
        if (ViewModel.ShowHRDebugInfo) {
            bindingSet.Bind(this)
                .For(x => x.DebugPulseMoreInfoVisible)
                .To((InWorkoutViewModel vm) => vm.ShowDebugPulseMoreInfo)
                .OneWay();
        }
    }

    private void SetupDebugActivePulseView() {
        ViewStub stub = FindViewById<ViewStub>(Resource.Id.stubDebugActivePulseView);
        // The stub is inflated first so the fragment container exists before CreateTargetFragment
        // and the FindViewById call below.
        stub.Inflate();

        CreateTargetFragment(typeof(DebugPulseChangeLevelView).FullName,
            typeof(DebugPulseChangeLevelViewModel).FullName, GetType().FullName, CreateParametersBundleFromIntent());

        debugActivePulseView = FindViewById<FrameLayout>(Resource.Id.debugActivePulseContainer);
    }

    private void CheckAndInflateFollowWorkoutButton() {
        // A non-null button means the stub was already inflated, and a ViewStub can be inflated
        // only once.
        if (followWorkoutButton != null) {
            return;
        }
        followWorkoutButtonContainerStub.Inflate();
        followWorkoutButtonContainer = FindViewById<ConstraintLayout>(Resource.Id.followButtonContainer);

        if(UseHeadlessBikeTheme) {
            // RelativeLayout aligns relative to the elements BELOW it, not above it!
            // Which means if we want to move it up the screen, we actually need to
            // remove the RelativeRule and apply relative to the parent, not the sibling
            var myParams = followWorkoutButtonContainer?.LayoutParameters as RelativeLayout.LayoutParams;
            myParams?.RemoveRule(LayoutRules.AlignParentBottom);
            myParams?.AddRule(LayoutRules.AlignParentTop);
            myParams?.SetMargins(849, AnimationDurationMS, 0, 0);
        }

        followWorkoutButton = FindViewById<LinearLayout>(Resource.Id.followButtonInner);
        followWorkoutButtonText = FindViewById<FenrevioTextView>(Resource.Id.followButtonTV);
        followWorkoutButtonHitbox = FindViewById<LinearLayout>(Resource.Id.followButtonHitbox);

        // Replaces the bindingSet field with a new set, so bindings added to the field afterwards
        // go into this set.
        bindingSet = this.CreateBindingSet<InWorkoutView, InWorkoutViewModel>();
        followWorkoutButtonHitbox.Click -= FollowWorkoutClicked;
        followWorkoutButtonHitbox.Click += FollowWorkoutClicked;
        bindingSet.Bind(followWorkoutButtonText)
            .For(x => x.Text)
            .To(vm => vm.FollowMessageViewModel.Message);
        bindingSet.Apply();
    }

    private void FollowWorkoutClicked(object sender, EventArgs e) {
        // Null sliders or models count as unmodified. The follow action runs only when neither
        // slider has a user change pending.
        bool sliderNOTModified = leftSlider?.SliderModel?.UserInitiatedChangePending != true
                                 && rightSlider?.SliderModel?.UserInitiatedChangePending != true;
        if (sliderNOTModified) {
            ViewModel?.FollowMessageViewModel?.ActionSelected?.SafeExecute();
        }
    }
}
