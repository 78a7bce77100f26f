/*
 * Shows the phone layout of the in-workout audio settings as a dialog: a music track widget built
 * in code and pinned above two tab buttons, and a swipe-locked pager whose pages come from the
 * view model. OnViewCreated finds the views, wires clicks, builds the bindings and hides the tab
 * buttons behind a loading spinner. The pager's first global layout then builds the adapter off
 * the UI thread, binds it, focuses the preferred tab and reveals the buttons. Tab changes from
 * button clicks, widget touches and the view model's tab-tapped stream all pass through the
 * ActiveTab setter. isDisposed, set by CleanUp, stops asynchronous steps that finish after
 * teardown.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Android.Animation;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Fragment.App;
using AndroidX.ViewPager;
using fenreVio.Extensions.Android;
using fenreVio.Logger;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Shire.Android.Controls;
using Shire.Core.Music.FeedFm;
using Shire.Core.ShireMvx;
using Pelrenia.Core.Util;
using Wolf.Android.Adapters;
using Wolf.Android.Util;
using Wolf.Android.Views;
using Wolf.Core.Music;
using Wolf.Core.Music.ViewModels;
using Wolf.Core.Resources;

namespace Wolf.Android.Music.FeedFm.Phone
{
    [Platform(PlatformAttribute.FormFactorType.Phone, typeof(InWorkoutAudioSettingsViewModel))]
    public class PhoneInWorkoutAudioSettingsView : BaseDialogFragment<InWorkoutAudioSettingsViewModel>, ViewTreeObserver.IOnGlobalLayoutListener
    {
        /// <summary>
        /// Bound one way from the view model; each request it raises is answered at once by
        /// OnVisibilityAnimationRequested.
        /// </summary>
        IMvxInteraction<InWorkoutAudioSettingsViewModel.VisibilityAnimationRequest> _animateVisibility;
        /// <summary>
        /// Set once, at the start of CleanUp; checked after every await and inside UI-thread
        /// callbacks so late work does not touch disposed views.
        /// </summary>
        bool isDisposed;
        /// <summary>
        /// Becomes true the first time a non-null track is shown without a fade, and is never
        /// reset; from then on, track changes while loading are cross-faded.
        /// </summary>
        bool hasFeedFmWidgetDisplayed;

        FeedFmWidget feedFmWidget;

        LazyLoadFragmentPagerAdapter viewPagerAdapter;
        LazyLoadViewPager viewPager;
        AudioSettingsTabButton musicTabButton;
        AudioSettingsTabButton volumeMixerTabButton;
        CircularLoadingView loadingView;
        IDisposable whenSettingsTabTappedSub;
        AudioTrack currentAudioTrack;
        ConstraintLayout constraintLayout;

        /// <summary>
        /// Starts at the enum's default value, so a first assignment of that same value updates the
        /// buttons but skips SelectTab.
        /// </summary>
        ActiveTab activeTab;

        protected override int LayoutId => Resource.Layout.music_FeedFmInWorkoutAudioSettings_Phone;

        public AudioTrack CurrentAudioTrack
        {
            get => currentAudioTrack;
            set
            {
                // Skips the update when the track metadata is unchanged, but only once the widget
                // already holds a track, so the first bound value still reaches the widget.
                if (currentAudioTrack != null && AudioTrack.IsMetadataEqual(currentAudioTrack, value) && feedFmWidget.AudioTrack != null)
                    return;

                currentAudioTrack = value;
                
                // The widget and its animators are touched only on the UI thread; when the Feed
                // service is not in use, the value is stored but not shown.
                if (ViewModel.IsUsingFeedFmService)
                    Activity.RunOnUiThread(async () => await UpdateCurrentAudioTrackAnimated());
            }
        }

        public ActiveTab ActiveTab
        {
            get => activeTab;
            set
            {
                // Button selection is refreshed before the equality check, so the buttons match
                // the value even when the tab does not change.
                musicTabButton.Selected = value == ActiveTab.Music;
                volumeMixerTabButton.Selected = value == ActiveTab.VolumeMixer;

                if (activeTab == value)
                    return;

                activeTab = value;

                // Only these two tabs are forwarded to the view model; any other value is stored
                // without calling SelectTab.
                switch (activeTab)
                {
                    case ActiveTab.Music:
                        ViewModel.SelectTab(AudioSettingsTab.Music);
                        break;

                    case ActiveTab.VolumeMixer:
                        ViewModel.SelectTab(AudioSettingsTab.VolumeMixer);
                        break;
                }
            }
        }

        async Task UpdateCurrentAudioTrackAnimated()
        {
            try
            {
                // The call is queued on the UI thread and may run after CleanUp has disposed the
                // widget.
                if (isDisposed || feedFmWidget == null) return;

                // Cross-fades only when a track is already showing and the next one is loading:
                // the alpha goes from 1 to 0, the text is swapped, then the alpha goes from 0 back
                // to 1.
                if (hasFeedFmWidgetDisplayed && ViewModel?.FeedFmMusicState?.Value == MusicState.Loading)
                {
                    var fadeOut = ObjectAnimator.OfFloat(feedFmWidget, "alpha", 1f, 0f);
                    var fadeIn = ObjectAnimator.OfFloat(feedFmWidget, "alpha", 0f, 1f);

                    await fadeOut.StartWithDisposal();

                    // The fade-out await can end after teardown, so the guard is checked again
                    // before the widget is used.
                    if (feedFmWidget == null || isDisposed) return;

                    feedFmWidget?.SetTrackInfo(currentAudioTrack);
                    await fadeIn.StartWithDisposal();
                }
                else
                {
                    feedFmWidget?.SetTrackInfo(currentAudioTrack);
                    // The |= keeps the flag true once any track has been shown, even if later
                    // tracks are null.
                    hasFeedFmWidgetDisplayed |= currentAudioTrack != null;
                }

                // The marquee is restarted only when it is not already running, so a scroll in
                // progress is not cut off.
                if (!feedFmWidget.IsMarqueeAnimating)
                    feedFmWidget.ResetAnimation();
            }

            catch (Exception ex)
            {
                // The method runs as an async lambda inside RunOnUiThread, so an exception that
                // escaped here would not be observed by any caller; it is logged instead.
                Log.Error(LogTag.Audio, $"{ex.GetType().Name} occurred in {nameof(UpdateCurrentAudioTrackAnimated)}.", ex);
            }
        }

        /// <summary>
        /// Any touch on the widget selects the Music tab, whatever the touch action.
        /// </summary>
        void HandleFeedFmWidgetTapped(object sender, View.TouchEventArgs e)
        {
            ActiveTab = ActiveTab.Music;
            UpdateStaticWidgetIfInDisabledState();
        }

        public IMvxInteraction<InWorkoutAudioSettingsViewModel.VisibilityAnimationRequest> AnimateVisibility
        {
            get => _animateVisibility;
            set
            {
                // Unsubscribing from the old interaction first keeps a rebind from leaving two
                // handlers attached.
                if (_animateVisibility != null)
                    _animateVisibility.Requested -= OnVisibilityAnimationRequested;

                _animateVisibility = value;
                _animateVisibility.Requested += OnVisibilityAnimationRequested;
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetStyle(StyleNormal, Resource.Style.Base_Theme_MaterialComponents);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            var closeButton = view.FindViewById<FenrevioImageButton>(Resource.Id.music_FeedFmInWorkoutAudioSettings_Phone_CloseButton);
            loadingView = view.FindViewById<CircularLoadingView>(Resource.Id.music_FeedFmInWorkoutAudioSettings_Phone_LoadingView);
            // The spinner stays visible until OnGlobalLayout has bound the pager adapter.
            loadingView.Visibility = ViewStates.Visible;

            musicTabButton = view.FindViewById<AudioSettingsTabButton>(Resource.Id.music_FeedFmInWorkoutAudioSettings_Phone_TabButtons_Music);
            musicTabButton.Text = AppStrings.audio_settings_music_tab;
            musicTabButton.IconResource = Resource.Drawable.icon_music_normal_headphones;
            musicTabButton.Click += OnMusicTabButtonClick;
            // The buttons are Invisible rather than Gone, so they keep their space and the
            // constraints built below still resolve.
            musicTabButton.Visibility = ViewStates.Invisible;

            volumeMixerTabButton = view.FindViewById<AudioSettingsTabButton>(Resource.Id.music_FeedFmInWorkoutAudioSettings_Phone_TabButtons_VolumeMixer);
            volumeMixerTabButton.Text = AppStrings.audio_settings_volume_mixer_tab;
            volumeMixerTabButton.IconResource = Resource.Drawable.icon_music_normal_headphones_volume;
            volumeMixerTabButton.Click += OnVolumeMixerTabButtonClick;
            volumeMixerTabButton.Visibility = ViewStates.Invisible;

            // Disposed in CleanUp; left null when there is no view model.
            whenSettingsTabTappedSub = ViewModel?.WhenTabIsTapped.SubscribeWithErrorLogging(HandleTabTapped);

            viewPager = view.FindViewById<LazyLoadViewPager>(Resource.Id.music_FeedFmInWorkoutAudioSettings_Phone_ViewPager);
            // The listener removes itself on its first callback, so the adapter is built only
            // once.
            viewPager.ViewTreeObserver.AddOnGlobalLayoutListener(this);

            var bindings = this.CreateBindingSet<PhoneInWorkoutAudioSettingsView, InWorkoutAudioSettingsViewModel>();

            bindings.Bind(this)
                .For(x => x.AnimateVisibility)
                .To(vm => vm.AnimateVisibility)
                .OneWay();

            bindings.Bind(closeButton)
                .For(MvxBindingHelpers.ClickEvent(closeButton))
                .To(vm => vm.CloseWithAnimation);

            feedFmWidget = new TwoLineFeedFmWidget(Context);
            feedFmWidget.SetBackgroundColor(Color.Transparent);
            feedFmWidget.Id = View.GenerateViewId();
            // A width of 0 lets the ConstraintLayout size the widget between the left and right
            // anchors connected below.
            feedFmWidget.LayoutParameters = new ConstraintLayout.LayoutParams(0, (int) ViewGroup.LayoutParams.WrapContent);

            if (ViewModel != null)
                feedFmWidget.IsTrainerSelectStation = ViewModel.IsTrainerSelectStation;
            
            if (feedFmWidget != null)
            {
                // Removing the handler before adding it keeps a repeated view creation from
                // attaching it twice.
                feedFmWidget.Touch -= HandleFeedFmWidgetTapped;
                feedFmWidget.Touch += HandleFeedFmWidgetTapped;
            }

            constraintLayout = view.FindViewById<ConstraintLayout>(Resource.Id.music_FeedFmInWorkoutAudioSettings_Phone_ConstraintLayout);
            var constraintSet = new ConstraintSet();

            if (constraintLayout != null)
            {
                // Index 0 draws the widget beneath the inflated children.
                constraintLayout.AddView(feedFmWidget, 0);
                constraintSet.ConstrainDefaultWidth(feedFmWidget.Id, 0);
                // Clone copies the constraints of the current children, the new widget included,
                // so the edits below start from the inflated layout.
                constraintSet.Clone(constraintLayout);
                // The tab buttons lose their original top anchor and hang default_gap below the
                // widget instead.
                constraintSet.Clear(Resource.Id.music_FeedFmInWorkoutAudioSettings_Phone_TabButtons_VolumeMixer, ConstraintSet.Top);
                constraintSet.Clear(Resource.Id.music_FeedFmInWorkoutAudioSettings_Phone_TabButtons_Music, ConstraintSet.Top);

                constraintSet.Connect(Resource.Id.music_FeedFmInWorkoutAudioSettings_Phone_TabButtons_VolumeMixer,
                    ConstraintSet.Top, feedFmWidget.Id, ConstraintSet.Bottom, (int) Resources.GetDimension(Resource.Dimension.default_gap));

                constraintSet.Connect(Resource.Id.music_FeedFmInWorkoutAudioSettings_Phone_TabButtons_Music,
                    ConstraintSet.Top, feedFmWidget.Id, ConstraintSet.Bottom, (int) Resources.GetDimension(Resource.Dimension.default_gap));

                // The top offset is a third of the album cover width; for example, a 90 px cover
                // gives a 30 px gap from the layout's top.
                constraintSet.Connect(feedFmWidget.Id, ConstraintSet.Top, constraintLayout.Id, ConstraintSet.Top, (int) Resources.GetDimension(Resource.Dimension.music_albumCoverWidth) / 3);
                // Horizontally, the widget fills the space between the tab-button group's right
                // edge and the volume controller's left edge.
                constraintSet.Connect(feedFmWidget.Id, ConstraintSet.Left, Resource.Id.music_CurrentAudioSettings_Phone_TabButtons, ConstraintSet.Right, 0);
                constraintSet.Connect(feedFmWidget.Id, ConstraintSet.Right, Resource.Id.music_FlexibleVolumeController_Container, ConstraintSet.Left, 0);

                constraintSet.ApplyTo(constraintLayout);
            }
            else
            {
                Log.Error(LogTag.Audio, "constraintLayout was null in InWorkoutAudioSettingsView.");
            }

            bindings.Bind(feedFmWidget)
                .For(x => x.CurrentState)
                .To(vm => vm.FeedFmMusicState)
                .OneWay();

            // Drives the CurrentAudioTrack setter, which updates the widget's track text.
            bindings.Bind(this)
                .For(x => x.CurrentAudioTrack)
                .To(vm => vm.AudioTrack)
                .OneWay();

            bindings.Apply();

            SetHitboxDelegate(volumeMixerTabButton);
            SetHitboxDelegate(musicTabButton);

            // In the disabled state, the widget's variant follows the preferred tab until a tab is
            // picked by hand.
            if (ViewModel?.FeedFmMusicState?.Value == MusicState.Disabled)
                feedFmWidget.CurrentState = ViewModel.PreferredTab == AudioSettingsTab.Music ? MusicState.DisabledButMusicSelected : MusicState.Disabled;
        }

        void OnVolumeMixerTabButtonClick(object sender, EventArgs args)
        {
            ActiveTab = ActiveTab.VolumeMixer;
            UpdateStaticWidgetIfInDisabledState();
        }

        void OnMusicTabButtonClick(object sender, EventArgs args)
        {
            ActiveTab = ActiveTab.Music;
            UpdateStaticWidgetIfInDisabledState();
        }

        /// <summary>
        /// Index 0 maps to Music; any other index maps to VolumeMixer.
        /// </summary>
        void HandleTabTapped(int tab) => ActiveTab = tab == 0 ? ActiveTab.Music : ActiveTab.VolumeMixer;

        /// <summary>
        /// Only the disabled state has a variant that depends on the tab; in other states the bound
        /// value is left alone.
        /// </summary>
        void UpdateStaticWidgetIfInDisabledState()
        {
            if (ViewModel?.FeedFmMusicState?.Value == MusicState.Disabled)
                feedFmWidget.CurrentState = ActiveTab == ActiveTab.Music ? MusicState.DisabledButMusicSelected : MusicState.Disabled;
        }

        /// <summary>
        /// Called after a layout pass; the listener is removed straight away, so this body runs
        /// only once.
        /// </summary>
        public async void OnGlobalLayout()
        {
            viewPager.ViewTreeObserver?.RemoveOnGlobalLayoutListener(this);

            ViewModel.ViewLoaded.Execute();

            var oldAdapter = viewPagerAdapter;
            // The adapter is built on the thread pool and then bound on the UI thread. The earlier
            // adapter is disposed only after the new one is bound.
            viewPagerAdapter = await Task.Run(() => viewPager?.CreateAdapter(ViewModel.Pages, ChildFragmentManager));

            Activity?.RunOnUiThread(() =>
            {
                if (isDisposed) return;

                // With the limit equal to the page count, every page stays alive; with 2 pages,
                // both stay loaded while the other is shown.
                viewPager.OffscreenPageLimit = ViewModel.Pages.Count;
                viewPager.SmoothTransitions = false;
                viewPager.SwipeLocked = true;

                viewPager.BindAdapter(viewPagerAdapter, ChildFragmentManager);
                if (oldAdapter != null && oldAdapter != viewPagerAdapter)
                    oldAdapter.Dispose();
            });

            // Yields once before the second UI-thread step, so the adapter binding is posted
            // before the preferred tab is focused.
            await Task.Yield();

            Activity?.RunOnUiThread(() =>
            {
                if (isDisposed) return;

                // The buttons are shown and the spinner hidden only after the pager has a tab
                // focused.
                ViewModel.FocusPreferredTab();

                musicTabButton.Visibility = ViewStates.Visible;
                volumeMixerTabButton.Visibility = ViewStates.Visible;
                loadingView.Visibility = ViewStates.Gone;
            });
        }

        // So the user can tap on the whole half instead of only the icon.
        void SetHitboxDelegate(View button)
        {
            var increaseSize = (int) Resources.GetDimension(Resource.Dimension.default_gap_less);

            // Posted so that GetHitRect reads the button's bounds after layout.
            constraintLayout.Post(() =>
            {
                var r = new Rect();
                button.GetHitRect(r);
                r.Top -= increaseSize;
                r.Bottom += increaseSize;

                // The music button grows up, down and left, and the volume button grows up, down
                // and right, so the two enlarged areas do not grow toward each other; with an 8 px
                // gap, the music button's rect gains 8 px on its top, bottom and left.
                if (button != musicTabButton)
                    r.Right += increaseSize;
                if (button != volumeMixerTabButton)
                    r.Left -= increaseSize;

                // A parent holds only one touch delegate, so any delegate it already has is kept
                // and consulted after this button's area.
                if (button.Parent is View parentView)
                    parentView.TouchDelegate = new CombinedTouchDelegate(r, button, parentView.TouchDelegate);
            });
        }

        protected override void CleanUp()
        {
            // Set first so that pending animation and layout callbacks return early.
            isDisposed = true;

            if (feedFmWidget != null)
            {
                feedFmWidget.Touch -= HandleFeedFmWidgetTapped;
                feedFmWidget = feedFmWidget?.DisposeSafe();
            }

            if (volumeMixerTabButton != null)
            {
                volumeMixerTabButton.Click -= OnVolumeMixerTabButtonClick;
                volumeMixerTabButton = volumeMixerTabButton.DisposeSafe();
            }

            if (musicTabButton != null)
            {
                musicTabButton.Click -= OnMusicTabButtonClick;
                musicTabButton = musicTabButton.DisposeSafe();
            }

            viewPager = viewPager?.DisposeSafe();
            viewPagerAdapter = viewPagerAdapter?.DisposeSafe();
            loadingView = loadingView?.DisposeSafe();
            constraintLayout = constraintLayout?.DisposeSafe();

            whenSettingsTabTappedSub?.Dispose();
            whenSettingsTabTappedSub = null;

            // Detaches from the interaction so the view model does not keep calling into a
            // torn-down view.
            if (_animateVisibility != null)
                _animateVisibility.Requested -= OnVisibilityAnimationRequested;
        }

        /// <summary>
        /// No animation runs here: the request's task completes at once with null, so whatever
        /// awaits it goes on immediately.
        /// </summary>
        void OnVisibilityAnimationRequested(object sender, MvvmCross.Platform.Core.MvxValueEventArgs<InWorkoutAudioSettingsViewModel.VisibilityAnimationRequest> e) => e.Value?.Tcs?.TrySetResult(null);

        /// <summary>
        /// Each hitbox call wraps the parent's existing delegate. Because the music button is set
        /// last, its area is checked first, then the volume mixer's.
        /// </summary>
        class CombinedTouchDelegate : TouchDelegate
        {
            readonly TouchDelegate previous;

            public CombinedTouchDelegate(Rect bounds, View delegateView, TouchDelegate previous) : base(bounds, delegateView) => this.previous = previous;

            /// <summary>
            /// The previous delegate sees the event only when this bounds area does not handle it.
            /// </summary>
            public override bool OnTouchEvent(MotionEvent e) => base.OnTouchEvent(e) || (previous?.OnTouchEvent(e) ?? false);
        }
    }
}
