/*
 * Shows the in-workout audio settings dialog: a track widget, two tabs (music and volume mixer)
 * backed by a lazily loaded view pager, and a bluetooth accessories button. OnViewCreated finds
 * and configures the views, builds the widget and places it with a ConstraintSet, and sets up
 * MvvmCross bindings. The pager adapter is built only on the first global layout, after which the
 * tabs are revealed and the loading overlay is hidden. Tab clicks, widget touches and the view
 * model's tab stream all go through the ActiveTab setter, which forwards the choice to the view
 * model. CleanUp sets isDisposed, which the async callbacks check before touching any view.
 */
using System;
using System.Reactive;
using System.Threading.Tasks;
using Android.Animation;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Fragment.App;
using fenreVio.Extensions.Android;
using fenreVio.Logger;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Core;
using Shire.Android.Controls;
using Shire.Core.Music.FeedFm;
using Shire.Core.ShireMvx;
using Pelrenia.Core.Util;
using Wolf.Android.Adapters;
using Wolf.Android.Controls;
using Wolf.Android.Util;
using Wolf.Android.Views;
using Wolf.Core.Music;
using Wolf.Core.Music.ViewModels;
using Wolf.Core.Resources;

namespace Wolf.Android.Music.FeedFm
{
    [Platform(PlatformAttribute.FormFactorType.All, typeof(InWorkoutAudioSettingsViewModel))]
    public class InWorkoutAudioSettingsView : BaseDialogFragment<InWorkoutAudioSettingsViewModel>, ViewTreeObserver.IOnGlobalLayoutListener
    {
        /// <summary>
        /// Compared by ShouldUseSmallerTabletLayout against the display height in dp; below it the
        /// pancake widget is used instead of the static one.
        /// </summary>
        private const int TabletSmallestWidth600 = 600;

        /// <summary>
        /// Each Requested event on this interaction is answered by OnVisibilityAnimationRequested.
        /// </summary>
        private IMvxInteraction<InWorkoutAudioSettingsViewModel.VisibilityAnimationRequest> _animateVisibility;

        /// <summary>
        /// Set first thing in CleanUp; async continuations and posted UI callbacks check it so they
        /// stop before touching views that are being disposed.
        /// </summary>
        private bool isDisposed;

        /// <summary>
        /// Becomes true once a non-null track has been shown directly; only after that can a
        /// paused-state track change fade out and back in.
        /// </summary>
        private bool hasFeedFmWidgetDisplayed;

        private FeedFmWidget feedFmWidget;

        private LazyLoadFragmentPagerAdapter viewPagerAdapter;

        private LazyLoadViewPager viewPager;

        private View bluetoothAccessoriesButton;

        private AudioSettingsTabButton musicTabButton;

        private AudioSettingsTabButton volumeMixerTabButton;

        private BlockedLoadingView loadingView;

        private IDisposable whenSettingsTabTappedSub;

        /// <summary>
        /// Last value delivered by the binding; UpdateCurrentAudioTrackAnimated reads it rather
        /// than taking a parameter.
        /// </summary>
        private AudioTrack currentAudioTrack;

        private ActiveTab activeTab;

        private ConstraintLayout constraintLayout;

        protected override int LayoutId => Resource.Layout.view_feed_fm_in_workout_audio_settings_dialog_fragment;

        public AudioTrack CurrentAudioTrack
        {
            get => currentAudioTrack;
            set
            {
                // A track with the same metadata is ignored only when the widget already holds a
                // track, so a repeat is still applied if the widget has none yet.
                if (currentAudioTrack != null && AudioTrack.IsMetadataEqual(currentAudioTrack, value) && feedFmWidget.AudioTrack != null)
                    return;

                currentAudioTrack = value;

                // The new value is stored either way, but the widget is redrawn only when the feed
                // service is in use; drawing runs on the UI thread because it animates views.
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
                // the value even when the tab is not changing.
                musicTabButton.Selected = value == ActiveTab.Music;
                volumeMixerTabButton.Selected = value == ActiveTab.VolumeMixer;

                // Returning here keeps the view model from being told again about the tab it
                // already has.
                if (activeTab == value)
                    return;

                activeTab = value;

                switch (ActiveTab)
                {
                    case ActiveTab.Music:
                        ViewModel.SelectTab(AudioSettingsTab.Music);
                        break;
                    case ActiveTab.VolumeMixer:
                        ViewModel.SelectTab(AudioSettingsTab.VolumeMixer);
                        break;
                }

                // Read after SelectTab, so the button's visibility follows the view model's state
                // once the tab has changed.
                bluetoothAccessoriesButton.Visibility = ViewModel.IsShowingBluetoothHeadphones ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        private async Task UpdateCurrentAudioTrackAnimated()
        {
            try
            {
                if (isDisposed || feedFmWidget == null)
                    return;

                // Fades only when a track was already shown and music is paused. For example, the
                // first non-null track is set directly and sets the flag; a later change while
                // paused fades alpha from 1 to 0, swaps the info, then fades from 0 to 1.
                if (hasFeedFmWidgetDisplayed && (ViewModel?.FeedFmMusicState?.Value == MusicState.Paused))
                {
                    var fadeOut = ObjectAnimator.OfFloat(feedFmWidget, "alpha", 1f, 0f);
                    var fadeIn = ObjectAnimator.OfFloat(feedFmWidget, "alpha", 0f, 1f);
                    await fadeOut.StartWithDisposal();

                    // Checked again because CleanUp can run while the fade-out is awaited.
                    if (feedFmWidget == null || isDisposed)
                        return;

                    feedFmWidget?.SetTrackInfo(currentAudioTrack);

                    await fadeIn.StartWithDisposal();
                }
                else
                {
                    feedFmWidget?.SetTrackInfo(currentAudioTrack);
                    hasFeedFmWidgetDisplayed |= currentAudioTrack != null;
                }

                // The widget's animation is reset only when its marquee is not already running.
                if (!feedFmWidget.IsMarqueeAnimating)
                    feedFmWidget.ResetAnimation();
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed here because the caller is a fire-and-forget
                // UI-thread lambda.
                Log.Error("Audio", $@"{ex.GetType().Name} occurred in UpdateCurrentAudioTrackAnimated.", ex);
            }
        }

        /// <summary>
        /// Android raises Touch for each motion event of a gesture, so this can run several times
        /// per tap; the ActiveTab setter's equality check makes repeats cheap.
        /// </summary>
        private void HandleFeedFmWidgetTapped(object sender, View.TouchEventArgs e)
        {
            ActiveTab = ActiveTab.Music;
            UpdateStaticWidgetIfInDisabledState();
        }

        public IMvxInteraction<InWorkoutAudioSettingsViewModel.VisibilityAnimationRequest> AnimateVisibility
        {
            get => _animateVisibility;
            // The handler is detached from the old interaction before the new one is attached, so
            // replacing the binding never leaves two subscriptions.
            set
            {
                if (_animateVisibility != null)
                    _animateVisibility.Requested -= OnVisibilityAnimationRequested;

                _animateVisibility = value;
                _animateVisibility.Requested += OnVisibilityAnimationRequested;
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // No-frame dialog style with the dialog's own theme.
            SetStyle((int)DialogFragmentStyle.NoFrame, Resource.Style.InWorkoutAudioSettings_DialogFragment);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var window = Dialog.Window;
            // Clearing DimBehind stops the screen behind the dialog from being dimmed.
            window.ClearFlags(WindowManagerFlags.DimBehind);
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            var closeButton = view.FindViewById<FenrevioImageButton>(Resource.Id.close_button);
            loadingView = view.FindViewById<BlockedLoadingView>(Resource.Id.view_loading);
            // The loading overlay stays visible until OnGlobalLayout has bound the pager.
            loadingView.BackgroundColor = Resource.Color.transparent;
            loadingView.Visibility = ViewStates.Visible;

            musicTabButton = view.FindViewById<AudioSettingsTabButton>(Resource.Id.tab_music);
            musicTabButton.Text = AppStrings.audio_settings_music_tab;
            musicTabButton.IconResource = Resource.Drawable.ic_music;
            musicTabButton.Click += OnMusicTabButtonClick;
            // Invisible rather than Gone, so the tabs keep their layout space; constraints and the
            // hit rects set later depend on that.
            musicTabButton.Visibility = ViewStates.Invisible;

            volumeMixerTabButton = view.FindViewById<AudioSettingsTabButton>(Resource.Id.tab_volume_mixer);
            volumeMixerTabButton.Text = AppStrings.audio_settings_volume_mixer_tab;
            volumeMixerTabButton.IconResource = Resource.Drawable.ic_equalizer;
            volumeMixerTabButton.Click += OnVolumeMixerTabButtonClick;
            volumeMixerTabButton.Visibility = ViewStates.Invisible;

            // Tab taps from the view model are routed to HandleTabTapped; the subscription is
            // disposed in CleanUp.
            whenSettingsTabTappedSub = ViewModel?.WhenTabIsTapped.SubscribeWithErrorLogging(HandleTabTapped);

            viewPager = view.FindViewById<LazyLoadViewPager>(Resource.Id.pager);
            // Adapter creation waits for the pager's first layout pass; OnGlobalLayout removes
            // this listener again.
            viewPager.ViewTreeObserver.AddOnGlobalLayoutListener(this);

            var set = this.CreateBindingSet<InWorkoutAudioSettingsView, InWorkoutAudioSettingsViewModel>();
            set.Bind(this).For(x => x.AnimateVisibility).To(vm => vm.AnimateVisibility).OneWay();
            // A tap on the root view closes the dialog, the same as the close button.
            set.Bind(view).For(MvxBindingHelpers.ClickEvent(view)).To(vm => vm.CloseWithAnimation).OneWay();
            set.Bind(closeButton).For(MvxBindingHelpers.ClickEvent(closeButton)).To(vm => vm.CloseWithAnimation).OneWay();

            // Short displays get the pancake widget; the rest get the static widget. The widget
            // needs a generated id so the ConstraintSet can refer to it.
            feedFmWidget = ShouldUseSmallerTabletLayout() ? new PancakeFeedFmWidget(Context) : new StaticFeedFmWidget(Context);
            feedFmWidget.SetBackgroundColor(Color.Transparent);
            feedFmWidget.Id = View.GenerateViewId();
            feedFmWidget.LayoutParameters = new ConstraintLayout.LayoutParams((int)Resources.GetDimension(Resource.Dimension.dp320), ConstraintLayout.LayoutParams.WrapContent);
            feedFmWidget.IsTrainerSelectStation = ViewModel.IsTrainerSelectStation;
            if (feedFmWidget != null)
            {
                feedFmWidget.Touch -= HandleFeedFmWidgetTapped;
                // Removing before adding ensures the handler is attached only once.
                feedFmWidget.Touch += HandleFeedFmWidgetTapped;
            }

            constraintLayout = view.FindViewById<ConstraintLayout>(Resource.Id.constraint_layout);
            var constraintSet = new ConstraintSet();

            if (constraintLayout is { })
            {
                var horizontalMargin = (int)Resources.GetDimension(Resource.Dimension.dp16);
                var buttonsTouchLayerId = Resource.Id.buttons_touch_layer;
                var feedFmWidgetTouchLayerId = Resource.Id.feed_fm_widget_touch_layer;

                // Index 0 puts the widget first in the children, beneath the other views in
                // drawing order.
                constraintLayout.AddView(feedFmWidget, 0);

                constraintSet.ConstrainDefaultWidth(feedFmWidget.Id, 0);
                constraintSet.Clone(constraintLayout);

                // Headless bikes use a 20dp gap, different touch layers to anchor the widget, a
                // bluetooth button below the button bar and a close button after the buttons touch
                // layer.
                if (ViewModel.IsHeadlessBike)
                {
                    horizontalMargin = (int)Resources.GetDimension(Resource.Dimension.dp20);

                    buttonsTouchLayerId = Resource.Id.vmp_pedal_back_button_touch_layer;
                    feedFmWidgetTouchLayerId = Resource.Id.vmp_feed_fm_widget_layer;

                    constraintSet.Clear(Resource.Id.bluetooth_button, ConstraintSet.Top);
                    constraintSet.Clear(Resource.Id.bluetooth_button, ConstraintSet.Bottom);
                    constraintSet.Connect(Resource.Id.bluetooth_button, ConstraintSet.Top, Resource.Id.vmp_button_bar, ConstraintSet.Bottom);

                    constraintSet.Clear(Resource.Id.close_button, ConstraintSet.Start);
                    constraintSet.Connect(Resource.Id.close_button, ConstraintSet.Start, Resource.Id.buttons_touch_layer, ConstraintSet.End);
                }

                constraintSet.Clear(Resource.Id.tab_volume_mixer, ConstraintSet.Top);
                constraintSet.Clear(Resource.Id.tab_music, ConstraintSet.Top);
                // Both tabs sit below the widget, separated by the horizontalMargin value (16dp,
                // or 20dp on headless bikes).
                constraintSet.Connect(Resource.Id.tab_volume_mixer, ConstraintSet.Top, feedFmWidget.Id, ConstraintSet.Bottom, horizontalMargin);
                constraintSet.Connect(Resource.Id.tab_music, ConstraintSet.Top, feedFmWidget.Id, ConstraintSet.Bottom, horizontalMargin);

                // The widget is 170dp below the top of the layout and stretched between the two
                // chosen touch layers.
                constraintSet.Connect(feedFmWidget.Id, ConstraintSet.Top, constraintLayout.Id, ConstraintSet.Top, (int)Resources.GetDimension(Resource.Dimension.dp170));
                constraintSet.Connect(feedFmWidget.Id, ConstraintSet.Start, feedFmWidgetTouchLayerId, ConstraintSet.End, 0);
                constraintSet.Connect(feedFmWidget.Id, ConstraintSet.End, buttonsTouchLayerId, ConstraintSet.Start, 0);

                constraintSet.ApplyTo(constraintLayout);
            }
            else
                Log.Error("Audio", $@"constraintLayout was null in {nameof(InWorkoutAudioSettingsView)}.");

            set.Bind(feedFmWidget).For(x => x.CurrentState).To(vm => vm.FeedFmMusicState).OneWay();
            
            set.Bind(this).For(x => x.CurrentAudioTrack).To(vm => vm.AudioTrack).OneWay();

            // Non-club units use the custom accessories button with its own data context; built-in
            // club units use a plain Button whose text is bound to the title.
            if (!ViewModel.IsBuiltInClubUnit)
            {
                bluetoothAccessoriesButton = view.FindViewById<Controls.BluetoothAccessoriesButton>(Resource.Id.bluetooth_button);
                (bluetoothAccessoriesButton as BluetoothAccessoriesButton).DataContext = ViewModel.BluetoothAccessoriesButtonVM;
            }
            else
            {
                bluetoothAccessoriesButton = view.FindViewById<Button>(Resource.Id.bluetooth_button);
                set.Bind(bluetoothAccessoriesButton as Button).For(v => v.Text).To(vm => vm.BluetoothAccessoriesButtonVM.TitleText);
            }
            set.Bind(bluetoothAccessoriesButton).For(MvxBindingHelpers.ClickEvent(bluetoothAccessoriesButton)).To(vm => vm.ShowHeadphonePicker).OneWay();
            set.Bind(bluetoothAccessoriesButton).For(v => v.Activated).To(vm => vm.BluetoothAccessoriesButtonVM.IsBluetoothAccessoryConnected);
            
            // Hidden at first; the ActiveTab setter shows it when the view model reports bluetooth
            // headphones.
            bluetoothAccessoriesButton.Visibility = ViewStates.Gone;

            set.Apply();

            // Both tabs get enlarged touch areas once layout has run.
            SetHitboxDelegate(volumeMixerTabButton);
            SetHitboxDelegate(musicTabButton);

            // During a paid advert the widget shows a bike state chosen by the preferred tab:
            // total time and pace for music, cool-down otherwise.
            if (ViewModel?.FeedFmMusicState.Value == MusicState.PaidAdvert)
                feedFmWidget.CurrentState = ViewModel.PreferredTab == AudioSettingsTab.Music ? MusicState.BikeTotalTimeAndPace : MusicState.BikeCoolDown;
        }

        private void OnVolumeMixerTabButtonClick(object sender, EventArgs args)
        {
            ActiveTab = ActiveTab.VolumeMixer;
            UpdateStaticWidgetIfInDisabledState();
        }

        private void OnMusicTabButtonClick(object sender, EventArgs args)
        {
            ActiveTab = ActiveTab.Music;
            UpdateStaticWidgetIfInDisabledState();
        }

        /// <summary>
        /// Any value other than the music tab's maps to the volume mixer tab.
        /// </summary>
        private void HandleTabTapped(int tab) => ActiveTab = tab switch
        {
            (int)AudioSettingsTab.Music => ActiveTab.Music,
            _ => ActiveTab.VolumeMixer
        };

        /// <summary>
        /// Keeps the advert-time widget state in step with the tab the user just picked.
        /// </summary>
        private void UpdateStaticWidgetIfInDisabledState()
        {
            if (ViewModel?.FeedFmMusicState.Value == MusicState.PaidAdvert)
                feedFmWidget.CurrentState = ActiveTab == ActiveTab.Music ? MusicState.BikeTotalTimeAndPace : MusicState.BikeCoolDown;
        }

        public async void OnGlobalLayout()
        {
            // Removed first so later layout passes don't rebuild the adapter.
            viewPager.ViewTreeObserver?.RemoveOnGlobalLayoutListener(this);

            ViewModel.ViewLoaded.Execute(null);

            var oldAdapter = viewPagerAdapter;

            // The adapter is created off the UI thread; binding it to the pager happens on the UI
            // thread below.
            viewPagerAdapter = await Task.Run(() => viewPager?.CreateAdapter(ViewModel.Pages, ChildFragmentManager));

            Activity?.RunOnUiThread(() =>
            {
                if (isDisposed)
                    return;

                // Keeping every page offscreen means no page is destroyed when tabs switch;
                // swiping is locked so only the tab buttons change pages.
                viewPager.OffscreenPageLimit = ViewModel.Pages.Count;
                viewPager.SmoothTransitions = false;
                viewPager.SwipeLocked = true;
                viewPager.BindAdapter(viewPagerAdapter, ChildFragmentManager);

                // A replaced adapter is disposed only after the new one is bound, and never when
                // both are the same instance.
                if (oldAdapter != null && oldAdapter != viewPagerAdapter)
                    oldAdapter.Dispose();
            });

            // Yielding moves the focus and reveal into a later UI callback than the adapter
            // binding.
            await Task.Yield();
            Activity?.RunOnUiThread(
                () =>
                {
                    if (isDisposed)
                        return;

                    ViewModel.FocusPreferredTab();

                    musicTabButton.Visibility = ViewStates.Visible;
                    volumeMixerTabButton.Visibility = ViewStates.Visible;
                    loadingView.Visibility = ViewStates.Gone;
                });
        }

        /// <summary>
        /// Measures height, not width. For example, 1000px at density 2 gives 500dp, below 600, so
        /// true; 1200px at density 2 gives 600dp, so false.
        /// </summary>
        private bool ShouldUseSmallerTabletLayout()
        {
            var displayMetrics = new Point();
            Activity.WindowManager.DefaultDisplay.GetSize(displayMetrics);

            var heightDp = displayMetrics.Y / Resources.DisplayMetrics.Density;

            return heightDp < TabletSmallestWidth600;
        }

        private void SetHitboxDelegate(View button)
        {
            var increaseSize = (int)Resources.GetDimension(Resource.Dimension.dp6);
            // Posted so GetHitRect reads bounds after layout. Each tab gains 6dp above and below;
            // the music tab also extends left and the volume mixer tab right.
            constraintLayout.Post(() =>
            {
                var rect = new Rect();
                button.GetHitRect(rect);
                rect.Top -= increaseSize;
                rect.Bottom += increaseSize;
                if (button != musicTabButton)
                    rect.Right += increaseSize;

                if (button != volumeMixerTabButton)
                    rect.Left -= increaseSize;

                // A parent holds one TouchDelegate, so any delegate it already has (the other tab's)
                // is kept and consulted after this tab's area.
                if (button.Parent is View parent)
                    parent.TouchDelegate = new CombinedTouchDelegate(rect, button, parent.TouchDelegate);
            });
        }

        protected override void CleanUp()
        {
            // Set before anything is disposed so pending callbacks bail out.
            isDisposed = true;

            if (feedFmWidget is { })
            {
                // Handlers are detached before each view is disposed and its field replaced.
                feedFmWidget.Touch -= HandleFeedFmWidgetTapped;
                feedFmWidget = feedFmWidget.DisposeSafe();
            }

            if (volumeMixerTabButton is { })
            {
                volumeMixerTabButton.Click -= OnVolumeMixerTabButtonClick;
                volumeMixerTabButton = volumeMixerTabButton.DisposeSafe();
            }

            if (musicTabButton is { })
            {
                musicTabButton.Click -= OnMusicTabButtonClick;
                musicTabButton = musicTabButton.DisposeSafe();
            }

            loadingView = loadingView?.DisposeSafe();

            viewPager = viewPager?.DisposeSafe();
            bluetoothAccessoriesButton = bluetoothAccessoriesButton?.DisposeSafe();
            constraintLayout = constraintLayout?.DisposeSafe();

            whenSettingsTabTappedSub?.Dispose();
            whenSettingsTabTappedSub = null;

            // Detaches from the interaction so later requests no longer reach this dialog.
            if (_animateVisibility != null)
                _animateVisibility.Requested -= OnVisibilityAnimationRequested;
        }

        private void OnVisibilityAnimationRequested(object sender, MvxValueEventArgs<InWorkoutAudioSettingsViewModel.VisibilityAnimationRequest> e)
        {
            // Completes the request's task right away with a null result; TrySetResult does
            // nothing if the task is already complete.
            e.Value?.Tcs?.TrySetResult(null);
        }

        /// <summary>
        /// A touch delegate that tries its own bounds first and then hands the event to the
        /// delegate it replaced, so several enlarged areas can share one parent.
        /// </summary>
        private class CombinedTouchDelegate : TouchDelegate
        {
            private readonly TouchDelegate previous;

            public CombinedTouchDelegate(Rect bounds, View delegateView, TouchDelegate previous) : base(bounds, delegateView) => this.previous = previous;

            /// <summary>
            /// The previous delegate sees the event only when this one didn't handle it.
            /// </summary>
            public override bool OnTouchEvent(MotionEvent e) => base.OnTouchEvent(e) || (previous?.OnTouchEvent(e) ?? false);
        }
    }
}
