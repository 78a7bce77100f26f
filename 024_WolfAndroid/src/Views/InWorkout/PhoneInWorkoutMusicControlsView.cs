/*
 * A full-screen dialog that adjusts music and trainer volume, shows the current track, and
 * switches the music service on or off. OnViewCreated finds the views and binds them. The two seek
 * bars are bound two-way through a percentage converter, while labels, visibility and the toggle
 * follow the view model one-way. The view also binds CurrentAudioTrack, and CurrentState only when
 * the feed service is in use. Those property setters drive the UI: the state sets whether the
 * toggle is shown, and a track change updates the widget on the UI thread, fading it once
 * something has been shown. OnResume pushes the stored volumes back into the seek bars. CleanUp
 * disposes the views and raises isDisposed, which the setters and the animation check first.
 */
using System;
using System.Threading.Tasks;
using Android.Animation;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using fenreVio.Extensions.Android;
using fenreVio.Logger;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Shire.Core.Converters;
using Shire.Core.Music.FeedFm;
using Shire.Core.ShireMvx;
using Wolf.Android.Controls.InWorkout;
using Wolf.Android.Music.FeedFm;
using Wolf.Android.Util;
using Wolf.Core.Converters;
using Wolf.Core.Music.ViewModels;
using Wolf.Core.Resources;

namespace Wolf.Android.Views.InWorkout
{
    [Platform(PlatformAttribute.FormFactorType.Phone, typeof(InWorkoutMusicControlsViewModel))]
    public class PhoneInWorkoutMusicControlsView : BaseDialogFragment<InWorkoutMusicControlsViewModel>
    {
        /// <summary>
        /// Raised last in CleanUp; the setters and the animation check it so that binding updates
        /// arriving after cleanup stop before touching disposed views.
        /// </summary>
        private bool isDisposed;

        private StaticFeedFmWidget staticFeedFmWidget;
        private AudioTrack currentAudioTrack;
        private VolumeSeekBar musicSeekBar;
        private VolumeSeekBar trainerSeekBar;
        private SwitchCompat feedFmToggle;
        /// <summary>
        /// Stays false until a non-null track has been drawn, so the first display is shown without
        /// a fade.
        /// </summary>
        private bool hasStaticWidgetDisplayed;
        private MusicState currentState;

        protected override int LayoutId => Resource.Layout.phone_in_workout_music_controls;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Set in OnCreate, because the dialog style has to be chosen before the dialog itself
            // is created.
            SetStyle((int)DialogFragmentStyle.NoFrame, Resource.Style.FullScreenDialogSlide);
        }

        public MusicState CurrentState
        {
            get => currentState;
            set
            {
                if (isDisposed)
                {
                    return;
                }

                currentState = value;
                try
                {
                    // Loading and Playing show the toggle, and the other listed states hide it
                    // while it keeps its space. An unlisted value throws, is logged below, and
                    // leaves the toggle as it was, although currentState already holds the new
                    // value.
                    switch (currentState)
                    {
                        case MusicState.Loading:
                        case MusicState.Playing:
                            feedFmToggle.Visibility = ViewStates.Visible;
                            break;
                        case MusicState.Disabled:
                        case MusicState.Buffering:
                        case MusicState.Paused:
                        case MusicState.None:
                            feedFmToggle.Visibility = ViewStates.Invisible;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
                catch (Exception e)
                {
                    Log.Error("Audio", $"{e.GetType().Name} occurred in updating {nameof(PhoneInWorkoutMusicControlsView)} UI from {nameof(CurrentState)}.", e);
                }
            }
        }

        public AudioTrack CurrentAudioTrack
        {
            get => currentAudioTrack;
            set
            {
                if (isDisposed)
                {
                    return;
                }

                // Skips only when the new track has the same metadata and the widget already shows
                // a track. A repeat of the same song while the widget is empty still gets drawn.
                if (currentAudioTrack != null
                    && AudioTrack.IsMetadataEqual(currentAudioTrack, value)
                    && staticFeedFmWidget.AudioTrack != null)
                {
                    return;
                }

                currentAudioTrack = value;

                // The track is stored in every case, but it is drawn only when the feed service is
                // in use. This line also expects ViewModel to be set.
                if (ViewModel.IsUsingFeedFmService)
                {
                    // Widget and animators are touched on the UI thread. With no activity
                    // attached, the update is dropped. The awaited method catches its own
                    // exceptions, so nothing escapes the lambda.
                    Activity?.RunOnUiThread(async () => { await UpdateCurrentAudioTrackAnimated(); });
                }
            }
        }

        async Task UpdateCurrentAudioTrackAnimated()
        {
            try
            {
                if (isDisposed || staticFeedFmWidget == null)
                {
                    return;
                }

                //do not animate on initial load
                if (hasStaticWidgetDisplayed)
                {
                    //when switching channels it will always return to the currently playing station after new track info starts playing.
                    //We do not want the widget shown while the channel and server sync up.
                    //we will handle animating/showing when the track info changes due to fadeout.
                    if (ViewModel?.FeedFmMusicState?.Value == MusicState.Playing)
                    {
                        // Alpha goes from 1 to 0, the track info is swapped while the widget is
                        // invisible, then alpha goes back to 1; any other state falls through and
                        // sets the info directly without a fade.
                        var fadeOut = ObjectAnimator.OfFloat(staticFeedFmWidget, "alpha", 1f, 0);
                        var fadeIn = ObjectAnimator.OfFloat(staticFeedFmWidget, "alpha", 0, 1f);

                        await fadeOut.StartWithDisposal();

                        // Control returns here after the fade-out, and cleanup may have run
                        // meanwhile, so the widget is checked again before it is used.
                        if (staticFeedFmWidget == null || isDisposed)
                        {
                            return;
                        }

                        staticFeedFmWidget.SetTrackInfo(currentAudioTrack);

                        await fadeIn.StartWithDisposal();

                        return;
                    }
                }

                staticFeedFmWidget.SetTrackInfo(currentAudioTrack);

                // Using |= keeps the flag true once set, and a null track leaves it as it was; for
                // example, a null track then track A leaves it false, then true.
                hasStaticWidgetDisplayed |= currentAudioTrack != null;
            }
            catch (Exception e)
            {
                Log.Error("Audio", $"{e.GetType().Name} occurred in {nameof(UpdateCurrentAudioTrackAnimated)}.", e);
            }
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            musicSeekBar = view.FindViewById<VolumeSeekBar>(Resource.Id.music_seekbar);
            trainerSeekBar = view.FindViewById<VolumeSeekBar>(Resource.Id.trainer_seekbar);
            staticFeedFmWidget = view.FindViewById<StaticFeedFmWidget>(Resource.Id.static_feed_fm_widget);
            // Reads ViewModel right away, so the view model has to be assigned before the view is
            // created.
            staticFeedFmWidget.IsTrainerSelectStation = ViewModel.IsTrainerSelectStation;
            staticFeedFmWidget.SetBackgroundColor(Color.Transparent);

            feedFmToggle = view.FindViewById<SwitchCompat>(Resource.Id.feed_fm_toggle);
            feedFmToggle.Text = AppStrings.feed_fm_toggle_switch_name.ToUpperInvariant();
            // Removing first means a repeated OnViewCreated on the same toggle does not forward a
            // click twice.
            feedFmToggle.Click -= FeedFmToggleOnClick;
            feedFmToggle.Click += FeedFmToggleOnClick;

            var closeButton = view.FindViewById<View>(Resource.Id.close_button);

            var floatToIntConverter = new FloatToIntPercentageConverter();
            var visConverter = new VisibilityGoneValueConverter(false);
            var negateBoolValueConverter = new NegateBoolValueConverter();

            var bindingSet = this.CreateBindingSet<PhoneInWorkoutMusicControlsView, InWorkoutMusicControlsViewModel>();
            bindingSet.Bind(closeButton).For(MvxBindingHelpers.ClickEvent(closeButton)).To(vm => vm.CloseViewModel);

            // Two-way, so dragging the bar writes the volume back to the view model through the
            // same converter.
            bindingSet.Bind(musicSeekBar.SeekBar).For(x => x.Progress).To(vm => vm.MusicVolume)
                      .WithConversion(floatToIntConverter, null)
                      .TwoWay();
            bindingSet.Bind(musicSeekBar).For(x => x.Visibility).To(vm => vm.ShowMusicVolume)
                      .WithConversion(visConverter, null)
                      .OneWay();
            bindingSet.Bind(musicSeekBar).For(x => x.Text).To(vm => vm.MusicVolumeLabel)
                      .OneWay();
            // Enabled is the negation of DisableMusicVolume.
            bindingSet.Bind(musicSeekBar).For(x => x.Enabled).To(vm => vm.DisableMusicVolume)
                      .WithConversion(negateBoolValueConverter, null)
                      .OneWay();

            bindingSet.Bind(trainerSeekBar).For(x => x.Text).To(vm => vm.TrainerVolumeLabel)
                      .OneWay();

            // One-way: a tap changes Checked locally first, and FeedFmToggleOnClick forwards that
            // change to the view model.
            bindingSet.Bind(feedFmToggle).For(x => x.Checked).To(vm => vm.FeedFmEnabledByUser)
                      .OneWay();

            bindingSet.Bind(trainerSeekBar.SeekBar).For(x => x.Progress).To(vm => vm.TrainerVolume)
                      .WithConversion(floatToIntConverter, null)
                      .TwoWay();
            bindingSet.Bind(trainerSeekBar).For(x => x.Visibility).To(vm => vm.ShowTrainerVolume)
                      .WithConversion(visConverter, null)
                      .OneWay();

            bindingSet.Bind(staticFeedFmWidget).For(x => x.Visibility).To(vm => vm.ShowTrackInfo)
                      .WithConversion(visConverter, null)
                      .OneWay();

            // Passes through the CurrentAudioTrack setter, which filters out repeats and starts
            // the widget update.
            bindingSet.Bind(this).For(x => x.CurrentAudioTrack).To(vm => vm.AudioTrack)
                      .OneWay();

            if (ViewModel.IsUsingFeedFmService)
            {
                bindingSet.Bind(staticFeedFmWidget).For(x => x.CurrentState).To(vm => vm.FeedFmMusicState)
                          .OneWay();

                bindingSet.Bind(this).For(x => x.CurrentState).To(vm => vm.FeedFmMusicState)
                          .OneWay();
            }
            else
            {
                // CurrentState is not bound on this path, so the toggle stays hidden here instead
                // of following a music state.
                staticFeedFmWidget.Visibility = ViewStates.Invisible;
                feedFmToggle.Visibility = ViewStates.Invisible;
            }

            bindingSet.Apply();
        }

        void FeedFmToggleOnClick(object sender, EventArgs e)
        {
            if (ViewModel == null || feedFmToggle == null)
            {
                return;
            }

            // Runs the command only when the tap left the toggle out of step with the view model.
            // For example, Checked turning true while FeedFmEnabledByUser is false executes it
            // with true.
            if (ViewModel.FeedFmEnabledByUser != feedFmToggle.Checked)
            {
                ViewModel?.FeedFmToggled?.Execute(feedFmToggle.Checked);
            }
        }

        public override void OnResume()
        {
            base.OnResume();

            // Uses the same converter as the Progress bindings, and its object result is cast to
            // int below.
            var musicVolumeValue = new FloatToIntPercentageConverter().Convert(ViewModel.MusicVolume.Value, ViewModel.MusicVolume.ValueType, null, null);
            var trainerVolumeValue = new FloatToIntPercentageConverter().Convert(ViewModel.TrainerVolume.Value, ViewModel.TrainerVolume.ValueType, null, null);


            //restore seek bar positions after a config change (i.e. on returning to app with music controls view open)
            this.musicSeekBar.SeekBar.Progress = (int)musicVolumeValue;
            this.trainerSeekBar.SeekBar.Progress = (int)trainerVolumeValue;
        }

        protected override void CleanUp()
        {
            // Each field takes the value that DisposeSafe returns.
            staticFeedFmWidget = staticFeedFmWidget?.DisposeSafe();
            musicSeekBar = musicSeekBar?.DisposeSafe();
            trainerSeekBar = trainerSeekBar?.DisposeSafe();

            if (feedFmToggle != null)
            {
                // Detaching the click keeps a later click from reaching this handler after
                // cleanup.
                feedFmToggle.Click -= FeedFmToggleOnClick;
            }

            // Set after the views are released, so the setters and the pending animation stop at
            // their isDisposed checks from here on.
            isDisposed = true;
        }
    }
}
