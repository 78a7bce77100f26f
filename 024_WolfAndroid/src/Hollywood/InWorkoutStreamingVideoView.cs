/*
 * Shows a streaming workout video page. It finds the player view, the loading overlay and the
 * buffer texts in the layout, binds them to the view model, and attaches the ExoPlayer instance
 * held by the pre-buffered combined player, attaching again whenever that player changes. A
 * closed-captions fragment, shared with another workout page, is placed into the overlay frame
 * only on non-tablet layouts. When the view model asks for debug bindings, a debug overlay
 * subscribes to analytics and buffer-monitoring streams, plots speed, buffer health and per-second
 * network bytes on three line charts, and offers track-selection buttons. OnViewCreated sets
 * everything up, OnResume and OnPause add and remove handlers, and CleanUp disposes subscriptions,
 * views and debug state.
 */
using System;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Fragment.App;
using Com.Google.Android.Exoplayer2;
using Com.Google.Android.Exoplayer2.Trackselection;
using Com.Google.Android.Exoplayer2.UI;
using fenreVio.Extensions.Android;
using fenreVio.Logger;
using fenreVio.Video;
using fenreVio.Video.Android;
using MikePhil.Charting.Charts;
using MikePhil.Charting.Components;
using MikePhil.Charting.Data;
using MikePhil.Charting.Interfaces.Datasets;
using MikePhil.Charting.Util;
using MvvmCross.Binding.BindingContext;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using Shire.Android;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Pelrenia.Core.Util;
using Shire.Core.Util.Extensions;
using Wolf.Android.Views.InWorkout;
using Wolf.Android.Views.InWorkout.Pages;
using Wolf.Core.Hollywood;
using Wolf.Core.Hollywood.Services;
using Wolf.Core.Hollywood.Services.VideoBufferMonitoring;
using Wolf.Core.Services;
using JavaObject = Java.Lang.Object;

namespace Wolf.Android.Hollywood
{
    [Register("wolf.android.hollywood.InWorkoutStreamingVideoView")]
    public class InWorkoutStreamingVideoView : BaseInWorkoutPageView<InWorkoutStreamingVideoViewModel>
    {
        /// <summary>
        /// Tablets get their own layout, and on tablets this view also skips the closed-captions
        /// fragment and the click handler.
        /// </summary>
        protected override int LayoutId => IsTablet ? Resource.Layout.InWorkoutStreamingVideoViewTablet : Resource.Layout.InWorkoutStreamingVideoView;

        private ConstraintLayout loadingContainer;
        private CircularLoadingView loadingAnimation;
        private PlayerView exoView;

        private FenrevioTextView bufferStatusTextView, bufferInstructionsTextView;

        /// <summary>
        /// Subscription to the combined player's player-change stream. It is passed by ref to
        /// SubscribeAndInvoke, disposed in OnDetach and disposed and nulled again in CleanUp.
        /// </summary>
        private IDisposable playerSub;

        private LinearLayout debugView;
        private FenrevioTextView debugTextView;
        private Button debugVideoSelectionButton, debugAudioSelectionButton, debugTextSelectionButton;
        private ILocalSettings localSettings;
        private IWorkoutSettings workoutSettings;

        /// <summary>
        /// Debug subscriptions made in AttachNewPlayer; each is disposed before it is replaced, so
        /// a new player never leaves a second live subscription to the same stream, and all are
        /// released in CleanUpDebug.
        /// </summary>
        private IDisposable firstFrameListener, droppedFramesListener, bitrateEstimateListener, bufferStatusListener, analyticsDataListener;

        /// <summary>
        /// Bytes counted since the last timer tick; analytics callbacks add to it and the timer
        /// thread swaps it back to zero, so it is only touched through Interlocked.
        /// </summary>
        private long bytesDownloaded;
        private int droppedFrames;
        private int loadErrors;
        private int playerErrors;
        private int playbackStalls;
        private int timelineChanges;
        private int seeks;
        private int positionDiscontinuities;
        /// <summary>
        /// Last average bitrate estimate from analytics data, shown in the speed chart label; it
        /// reads 0 until the first analytics update arrives.
        /// </summary>
        private double averageBitrate;
        private LineChart player_stats_speed_chart, player_stats_health_chart, player_stats_nw_chart;
        private TextView player_stats_currentpos, player_stats_other, player_stats_analytics;

        /// <summary>
        /// A new dialog is created on every track-button click and replaces the previous reference.
        /// </summary>
        private DebugTrackSelectionDialog trackSelectionDialog;

        /// <summary>
        /// Thread-pool timer that drives HandleTimeTick once per second while debug bindings are
        /// active.
        /// </summary>
        private System.Threading.Timer networkTimer;
        private ClosedCaptionsView closedCaptionsView;
        /// <summary>
        /// Assigning the property goes through SetClosedCaptionsView, so setting it also swaps the
        /// fragment shown in the overlay frame.
        /// </summary>
        public ClosedCaptionsView ClosedCaptionsView { get => this.closedCaptionsView; set => this.SetClosedCaptionsView(value); }
        private void SetClosedCaptionsView(ClosedCaptionsView view)
        {
            // Returns before the field is stored, so on tablets the property keeps whatever it
            // held before.
            if (this.IsTablet) return;

            if (view != null)
            {
                // Use a transaction to set the fragment's view to this one.
                // This solves a couple of issues - it preserves view state
                // and it ensures that changes to the fragment only occur when
                // *this view* is active, since the closed captions view is shared
                // between two different workout pages.
                try
                {
                    // When Activity is null the transaction is skipped silently but the field is
                    // still stored, so the later call in OnViewCreated can place it once the view
                    // exists.
                    this.Activity?.SupportFragmentManager
                                  .BeginTransaction()
                                  .Replace(Resource.Id.videoOverlayFrame, view)
                                  .Commit();
                }
                catch (Exception e)
                {
                    // Failures are logged and not rethrown, and the field is still updated
                    // afterwards.
                    fenreVio.Logger.Log.Error("Workout", "Error loading ClosedCaptionsView in InWorkoutStreamingVideoView", e);
                }
            }
            else if (this.closedCaptionsView != null)
            {
                try
                {
                    // Passing null removes the previously stored fragment; if none was stored,
                    // nothing is removed.
                    this.Activity?.SupportFragmentManager?.BeginTransaction().Remove(this.closedCaptionsView).Commit();
                }
                catch (Exception e)
                {
                    fenreVio.Logger.Log.Error("Workout", "Error removing ClosedCaptionsView in InWorkoutStreamingVideoView", e);
                }
            }
            this.closedCaptionsView = view;
        }

        /// <summary>
        /// Order matters here: debug views must be found before SetBindings, because BindDebug
        /// hooks their click handlers, and the captions fragment is placed last, once the overlay
        /// frame is in the inflated view.
        /// </summary>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            exoView = view.FindViewById<PlayerView>(Resource.Id.exoPlayerView);
            loadingContainer = view.FindViewById<ConstraintLayout>(Resource.Id.loading_container);
            loadingAnimation = view.FindViewById<CircularLoadingView>(Resource.Id.progress_animation);

            bufferStatusTextView = view.FindViewById<FenrevioTextView>(Resource.Id.video_buffer_status);
            bufferInstructionsTextView = view.FindViewById<FenrevioTextView>(Resource.Id.video_buffer_instructions);

            if (ViewModel?.PerformDebugBindings ?? false)
            {
                InitializeDebug(view);
            }

            // A missing view model or video is only logged; setup goes on, and the
            // null-conditional chain below then yields no player.
            if (ViewModel == null)
            {
                fenreVio.Logger.Log.Error("Video", "For some reason ViewModel is null in OnViewCreated method in InWorkoutStreamingVideoViewModel", null);
            }
            else if (ViewModel.MediaService?.Video == null)
            {
                fenreVio.Logger.Log.Error("Video", "For some reason Video is null in OnViewCreated method in InWorkoutStreamingVideoViewModel", null);
            }

            // The as-cast yields null when the pre-buffered player is another type, and then no
            // player is ever attached to exoView.
            CombinedAudioVideoPlayer video = ViewModel?.MediaService?.Video?.PreBufferedVideoPlayer as CombinedAudioVideoPlayer;
            if (video != null)
            {
                // video.VideoPlayer is supplied as the current value, AttachNewPlayer handles each
                // player, and the subscription lands in playerSub through the ref argument.
                video.WhenVideoPlayerChanged
                     .SubscribeAndInvoke(video.VideoPlayer, AttachNewPlayer, ref playerSub);
            }

            SetBindings();
            // Runs again for a fragment assigned before the layout existed, such as one whose
            // earlier transaction was skipped because Activity was null.
            SetClosedCaptionsView(this.closedCaptionsView); // Do this to ensure that it's on screen
        }

        private void SetBindings()
        {
            var set = this.CreateBindingSet<InWorkoutStreamingVideoView, InWorkoutStreamingVideoViewModel>();
            // The container's visibility follows ShouldShowLoading through the converter, while
            // the spinner inside it is toggled separately in OnShouldShowLoadingChanged.
            set.Bind(loadingContainer).For(x => x.Visibility).To(vm => vm.ShouldShowLoading).WithConversion(new VisibilityGoneValueConverter(false), null);
            set.Bind(bufferStatusTextView).For(x => x.Text).To(vm => vm.VideoBufferText);
            set.Bind(bufferInstructionsTextView).For(x => x.Text).To(vm => vm.VideoBufferingDescription);

            if (ViewModel?.PerformDebugBindings ?? false)
            {
                BindDebug(set);
            }

            set.Apply();
        }

        public override void OnResume()
        {
            base.OnResume();

            // The click handler is added here and removed in OnPause, so it is attached only while
            // the page is resumed.
            if (!this.IsTablet) this.View.Click += OnClick;
            // Removing before adding keeps a single subscription if OnResume runs twice without
            // OnPause; the direct call then syncs the spinner with the current value.
            ViewModel.ShouldShowLoading.Changed -= OnShouldShowLoadingChanged;
            ViewModel.ShouldShowLoading.Changed += OnShouldShowLoadingChanged;
            OnShouldShowLoadingChanged(ViewModel.ShouldShowLoading, EventArgs.Empty);
        }

        public override void OnPause()
        {
            base.OnPause();
            if (!this.IsTablet) this.View.Click -= OnClick;
            ViewModel.ShouldShowLoading.Changed -= OnShouldShowLoadingChanged;
        }

        public override void OnDetach()
        {
            base.OnDetach();
            playerSub?.Dispose();
        }

        /// <summary>
        /// Invisible rather than Gone keeps the spinner's layout space when it is hidden.
        /// </summary>
        private void OnShouldShowLoadingChanged(object sender, EventArgs e)
        {
            bool show = ((INC<bool>)sender).Value;

            if (loadingAnimation != null)
            {
                loadingAnimation.Visibility = show ? ViewStates.Visible : ViewStates.Invisible;
            }

        }

        /// <summary>
        /// Called for every player the combined player switches to. The view assignment is
        /// marshalled onto the UI thread, and when Activity is null the player is not attached.
        /// </summary>
        private void AttachNewPlayer(
            SimpleExoPlayer player
        )
        {
            Activity?.RunOnUiThread(() =>
            {
                if (exoView == null) return;

                exoView.Player = player;
            });

            // Setup debug logging to display in the overlay
            if (ViewModel?.PerformDebugBindings != true) return;

            // The resolved service is cast to AndroidMediaAnalyticsService to reach its
            // first-frame, network-activity and analytics streams.
            if (Mvx.TryResolve(out IMediaAnalyticsService analyticsService))
            {
                var mediaAnalyticsService = (AndroidMediaAnalyticsService)analyticsService;
                firstFrameListener?.Dispose();
                firstFrameListener = mediaAnalyticsService.WhenFirstFrameRendered.Subscribe(_ => HandleFirstFrameRendered());
                bitrateEstimateListener?.Dispose();
                bitrateEstimateListener = mediaAnalyticsService.WhenNetworkActivityHandled.Subscribe(activityData => HandleNetworkActivity(activityData.DownloadedBytes, activityData.EstimatedBitrate));
                analyticsDataListener?.Dispose();
                analyticsDataListener = mediaAnalyticsService.WhenAnalyticsDataUpdated.Subscribe(data => HandleAnalyticsDataUpdated(data));
                networkTimer?.Dispose();
                // A due time of zero makes the first tick fire at once, then every second; the
                // timer is disposed first so a new player never leaves two timers running.
                networkTimer = new System.Threading.Timer(HandleTimeTick, this, TimeSpan.Zero, TimeSpan.FromSeconds(1));
            }
            if (Mvx.TryResolve(out IVideoBufferMonitoringService bufferMonitoringService))
            {
                bufferStatusListener?.Dispose();
                bufferStatusListener = bufferMonitoringService.WhenVideoBufferStatusChanged.Subscribe(status => HandleBufferStatusUpdate(status));
            }

            if (!Mvx.TryResolve(out localSettings))
            {
                fenreVio.Logger.Log.Warn(Tag, "ExoPlayer debug overlay could not find local settings!", null);
            }
            // workoutSettings supplies the video quality shown after the first frame renders;
            // without it that label cannot be built.
            if (!Mvx.TryResolve(out workoutSettings))
            {
                fenreVio.Logger.Log.Warn(Tag, "ExoPlayer debug overlay could not find workoutSettings!", null);
            }
        }

        /// <summary>
        /// Detaches the player before disposing the view. Only the view is disposed here, not the
        /// player.
        /// </summary>
        protected override void CleanUp()
        {
            if (playerSub != null)
            {
                playerSub.Dispose();
                playerSub = null;
            }
            if (exoView != null)
            {
                exoView.Player = null;
                exoView = exoView.DisposeSafe();
            }
            // Unsubscribes again in case CleanUp runs without a preceding OnPause.
            ViewModel.ShouldShowLoading.Changed -= OnShouldShowLoadingChanged;
            loadingAnimation = loadingAnimation?.DisposeSafe();
            loadingContainer = loadingContainer.DisposeSafe();
            bufferStatusTextView = bufferStatusTextView.DisposeSafe();
            bufferInstructionsTextView = bufferInstructionsTextView.DisposeSafe();

            CleanUpDebug();
        }

        private void InitializeDebug(View view)
        {
            debugView = view.FindViewById<LinearLayout>(Resource.Id.debugview);
            debugTextView = view.FindViewById<FenrevioTextView>(Resource.Id.video_debug_info_text);
            debugVideoSelectionButton = view.FindViewById<Button>(Resource.Id.selectVideoTrackButton);
            debugAudioSelectionButton = view.FindViewById<Button>(Resource.Id.selectAudioTrackButton);
            debugTextSelectionButton = view.FindViewById<Button>(Resource.Id.selectTextTrackButton);

            player_stats_speed_chart = view.FindViewById<LineChart>(Resource.Id.player_stats_speed_chart);
            player_stats_health_chart = view.FindViewById<LineChart>(Resource.Id.player_stats_health_chart);
            player_stats_nw_chart = view.FindViewById<LineChart>(Resource.Id.player_stats_nw_chart);
            player_stats_currentpos = view.FindViewById<TextView>(Resource.Id.player_stats_currentpos);
            player_stats_other = view.FindViewById<TextView>(Resource.Id.player_stats_other);
            player_stats_analytics = view.FindViewById<TextView>(Resource.Id.player_stats_analytics);

            InitStatChart(player_stats_speed_chart);
            InitStatChart(player_stats_nw_chart);
            // The health chart's ceiling comes from the VOD max buffer: 30000 ms gives 30 s, which
            // InitStatChart pads to 32.1. Without the settings, NaN leaves the axis to scale
            // itself, as on the other two charts.
            InitStatChart(player_stats_health_chart, Mvx.TryResolve(out IVideoQualitySettings qualitySettings) ? qualitySettings.VodSettings.MaxBufferMs / 1000f : float.NaN);
        }

        private void BindDebug(MvvmCross.Binding.BindingContext.MvxFluentBindingDescriptionSet<InWorkoutStreamingVideoView, InWorkoutStreamingVideoViewModel> set)
        {
            set.Bind(debugView).For(x => x.Visibility).To(vm => vm.ShouldShowDebugOverlay).WithConversion(new VisibilityGoneValueConverter(false), null);
            set.Bind(debugTextView).For(x => x.Text).To(vm => vm.VideoDebugString);

            // Removing before adding keeps one handler per button across rebinds. All three
            // buttons share the handler, and each button's Tag selects the renderer.
            debugVideoSelectionButton.Click -= ShowDebugTrackSelectionDialog;
            debugVideoSelectionButton.Click += ShowDebugTrackSelectionDialog;
            debugAudioSelectionButton.Click -= ShowDebugTrackSelectionDialog;
            debugAudioSelectionButton.Click += ShowDebugTrackSelectionDialog;
            debugTextSelectionButton.Click -= ShowDebugTrackSelectionDialog;
            debugTextSelectionButton.Click += ShowDebugTrackSelectionDialog;
        }

        private void ShowDebugTrackSelectionDialog(object sender, EventArgs e)
        {
            var currentVideo = ViewModel?.MediaService?.Video?.PreBufferedVideoPlayer as CombinedAudioVideoPlayer;
            DefaultTrackSelector trackSelector = currentVideo?.videoTrackSelector;
            MappingTrackSelector.MappedTrackInfo trackInfo = trackSelector?.CurrentMappedTrackInfo;
            // Returns when there is no combined player or no mapped track info yet, such as before
            // the tracks are mapped.
            if (trackSelector == null || trackInfo == null) return;

            // The Tag string gives the renderer index, for example "1" gives renderer 1; a missing
            // or non-numeric Tag leaves 0, the first renderer.
            int.TryParse((string)((Button)sender).Tag, out int rendererIndex);

            trackSelectionDialog = new DebugTrackSelectionDialog(trackSelector, currentVideo.TrackSelectionFactory);
            trackSelectionDialog.ShowSelectionDialog(Activity, ((Button)sender).Text, trackInfo, rendererIndex);
        }

        private void HandleFirstFrameRendered()
        {
            // Shows the player view's pixel size and the workout's video quality setting.
            player_stats_other.Text = $"sd:{exoView.Width}x{exoView.Height} wq:{workoutSettings.VideoQuality}";
            UpdateAnalyticsStats();
        }

        private void HandleNetworkActivity(long bytes, long bitrate)
        {
            // Interlocked because this callback and the one-second timer tick can run on different
            // threads.
            System.Threading.Interlocked.Add(ref bytesDownloaded, bytes);
            // The bitrate is charted as a float point, and the label shows current and average
            // rates with "ps" appended to read as per second.
            UpdateStatChart(player_stats_speed_chart, bitrate, Color.LightGray, "Conn Speed: " + ExoPlayerLogUtil.GetHumanReadableByteCount(bitrate, true, true) + "ps (Avg: " + ExoPlayerLogUtil.GetHumanReadableByteCount(Convert.ToInt64(averageBitrate), true, true) + "ps)");
        }

        private void HandleBufferStatusUpdate(VideoBufferMonitoringService.VideoBufferingStatus status)
        {
            // The value is captured before dispatch, and the chart and position text are updated
            // on the main thread; if no dispatcher resolves, the update is dropped.
            float buffer = status.BufferedSeconds;
            if (Mvx.TryResolve(out MvvmCross.Platform.Core.IMvxMainThreadDispatcher mainThreadDispatcher))
            {
                mainThreadDispatcher.RequestMainThreadAction(() =>
                {
                    UpdateStatChart(player_stats_health_chart, buffer, ColorTemplate.HoloBlue, $"Buffer Health: {buffer} s");
                    player_stats_currentpos.Text = $"Current Position: {status.CurrentPosition} s";
                });
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread once per second from the timer started in AttachNewPlayer.
        /// It takes the bytes gathered since the last tick, resets the total and charts them on
        /// the UI thread, so each point is bytes per second.
        /// </summary>
        private void HandleTimeTick(object state)
        {
            // Exchange reads and resets in one step, so bytes added between a read and a reset are
            // not lost. Callbacks of 100000, 200000 and 50000 bytes in one second chart as a
            // single point of 350000.
            long bytes = System.Threading.Interlocked.Exchange(ref bytesDownloaded, 0);
            Activity?.RunOnUiThread(() =>
                UpdateStatChart(player_stats_nw_chart, bytes, Color.Cyan, $"Network Activity: {ExoPlayerLogUtil.GetHumanReadableByteCount(bytes, true)}"));
        }

        private void HandleAnalyticsDataUpdated(AndroidMediaAnalyticsData data)
        {
            // Copies the latest counters from the analytics data into fields, so the first-frame
            // handler can redraw the same text later.
            loadErrors = data.LoadErrorCount;
            playerErrors = data.PlayerErrorCount;
            playbackStalls = data.PlaybackStallCount;
            timelineChanges = data.TimelineChangeCount;
            seeks = data.SeekCount;
            positionDiscontinuities = data.PosDiscontinuityCount;
            droppedFrames = data.DroppedFrameCount;
            averageBitrate = data.AverageBitrateEstimate;
            UpdateAnalyticsStats();
        }

        private void UpdateAnalyticsStats()
        {
            // The abbreviations map, in order, to dropped frames, load errors, player errors,
            // stalls, timeline changes, seeks and position discontinuities.
            player_stats_analytics.Text = $"df:{droppedFrames} le:{loadErrors} pe:{playerErrors} st:{playbackStalls} tlc:{timelineChanges} sk:{seeks} pd:{positionDiscontinuities}";
        }

        #region Chart Stuff

        /// <summary>
        /// Makes a non-interactive, label-free sparkline. Values use the right axis, which matches
        /// the data sets built in CreateDataSetForChart, and the left axis is turned off. An empty
        /// LineData is assigned so UpdateStatChart's null check passes.
        /// </summary>
        private void InitStatChart(LineChart chart, float maxValue = float.NaN)
        {
            // no description text
            chart.Description.Enabled = false;

            chart.Legend.TextColor = Color.White.ToArgb();

            // disable touch gestures
            chart.SetTouchEnabled(false);

            // disable scaling and dragging
            chart.DragEnabled = false;
            chart.SetScaleEnabled(false);

            chart.SetDrawGridBackground(false);

            chart.SetPinchZoom(false);

            // set an alternative background color
            chart.SetBackgroundColor(Color.Transparent);

            // ----XAxis

            chart.XAxis.Enabled = false;
            var xAxis = chart.XAxis;
            xAxis.SetDrawLabels(false);
            xAxis.SetDrawGridLines(false);
            xAxis.SetAvoidFirstLastClipping(true);
            xAxis.Position = XAxis.XAxisPosition.Bottom;
            xAxis.Enabled = true;

            // ----YAxis

            var leftAxis = chart.AxisRight;
            leftAxis.SetDrawLabels(false);
            leftAxis.SetDrawGridLines(false);
            leftAxis.Enabled = true;
            if (!float.IsNaN(maxValue))
            {
                // Adds 7% headroom above the maximum, so 30 becomes 32.1.
                leftAxis.AxisMaximum = maxValue * 1.07f;
            }
            // Pins the baseline at zero, so charts never start from a negative axis.
            leftAxis.AxisMinimum = 0f;

            var rightAxis = chart.AxisLeft;
            rightAxis.Enabled = false;

            // setup temporary data
            chart.Data = new LineData();
        }

        private void UpdateStatChart(
            LineChart chart,
            float value,
            int color,
            string formattedValue
        )
        {
            // A chart that was never found or initialised, as when debug setup did not run, yields
            // null here and is skipped.
            var chartData = (chart as LineChart)?.Data;
            if (chartData == null) return;

            // The first update creates the data set in the given color; later updates reuse it, so
            // the color argument only matters the first time.
            LineDataSet chartDataSet = (LineDataSet)chartData.GetDataSetByIndex(0);
            if (chartDataSet == null)
            {
                chartDataSet = CreateDataSetForChart(color);
                chartData.AddDataSet(chartDataSet);
            }
            chartDataSet.Label = formattedValue;
            // The x value is the current entry count, so points get consecutive x positions: after
            // three entries the next point is at x = 3.
            chartData.AddEntry(new Entry(chartDataSet.EntryCount, value), 0);
            chartData.NotifyDataChanged();

            chart.NotifyDataSetChanged();
            // Entries keep accumulating, but only the last 75 are in view; for the per-second
            // network chart that is about 75 seconds, and MoveViewToX keeps the newest point on
            // screen.
            chart.SetVisibleXRangeMaximum(75);
            chart.MoveViewToX(chartData.EntryCount);
        }

        private LineDataSet CreateDataSetForChart(int color)
        {
            // Data sets use the right axis, the only axis InitStatChart enables for values, with a
            // fill alpha of 65 out of 255.
            var set = new LineDataSet(null, "Dynamic Data")
            {
                AxisDependency = YAxis.AxisDependency.Right,
                Color = color,
                LineWidth = 0f,
                FillAlpha = 65,
                FillColor = color
            };
            set.SetDrawCircles(false);
            set.SetDrawValues(false);
            return set;
        }

        #endregion Chart Stuff

        /// <summary>
        /// The timer is disposed first so no further ticks chart into a released view. Each
        /// listener is nulled so a later AttachNewPlayer does not dispose it twice, and the button
        /// handlers are guarded because those views are only found when debug bindings ran.
        /// </summary>
        private void CleanUpDebug()
        {
            debugTextView = debugTextView.DisposeSafe();
            networkTimer?.Dispose();
            networkTimer = null;
            firstFrameListener?.Dispose();
            firstFrameListener = null;
            droppedFramesListener?.Dispose();
            droppedFramesListener = null;
            bitrateEstimateListener?.Dispose();
            bitrateEstimateListener = null;
            bufferStatusListener?.Dispose();
            bufferStatusListener = null;
            analyticsDataListener?.Dispose();
            analyticsDataListener = null;

            if (debugVideoSelectionButton != null)
                debugVideoSelectionButton.Click -= ShowDebugTrackSelectionDialog;
            if (debugAudioSelectionButton != null)
                debugAudioSelectionButton.Click -= ShowDebugTrackSelectionDialog;
            if (debugTextSelectionButton != null)
                debugTextSelectionButton.Click -= ShowDebugTrackSelectionDialog;
        }
    }
}
