/*
 * Shows a rotating set of workout metrics in two stacked item views that take turns: the outgoing
 * view slides up and the incoming one slides in from below, while an indicator marks the position.
 * Setting Metrics, ConnectedToHeartRate or IsInCoolDown triggers a rebuild that is posted to the
 * UI thread and filters Metrics into flipperMetrics, and Index then selects from that filtered
 * list. Changing Index moves the indicator, runs a flip and reports the old and new metric through
 * UpdateVisibleFlipperCommand. MoveToNextIndex advances cyclically but drops requests while a flip
 * animation is running.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.ConstraintLayout.Widget;
using MvvmCross.Platform;
using Pelrenia.Core.Console;
using Shire.Core.Interfaces;
using Shire.Core.Services;
using Wolf.Core.Services;
using Wolf.Core.Services.WorkoutContainer.Metrics;
using Wolf.Core.Services.WorkoutContainer.Metrics.HeartRate;

namespace Wolf.Android.Controls
{
    /// <summary>
    /// Implements IRunnable so the container itself can be passed as the end action of the flip
    /// animation, where Run clears isAnimating.
    /// </summary>
    public abstract class BaseFlipperContainer : ConstraintLayout, Java.Lang.IRunnable
    {
        protected BaseFlipperItem firstFlipper;
        protected BaseFlipperItem secondFlipper;
        protected FlipperIndicator indicator;

        private ILocalSettings localSettings;
        private ICurrentConsoleService currentConsoleService;
        private IWorkoutSettings workoutSettings;
        private bool isAnimating;
        /// <summary>
        /// True when secondFlipper is the view on screen; TransitionToIndex flips away from it and
        /// toggles this flag.
        /// </summary>
        private bool onSecondFlipper;
        /// <summary>
        /// Set in Dispose so that rebuilds already queued with Post return without touching
        /// released views.
        /// </summary>
        private bool isDisposed;

        /// <summary>
        /// Used when the runtime wraps an existing Java object; Init does not run here, so the
        /// flipper views, indicator and services stay unset.
        /// </summary>
        public BaseFlipperContainer(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected BaseFlipperContainer(Context context) : this(context, null)
        {
        }

        protected BaseFlipperContainer(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context, attrs);
        }

        /// <summary>
        /// The layout must contain views with the ids workoutFlipperFirst, workoutFlipperSecond and
        /// workoutFlipperIndicator, which Init looks up.
        /// </summary>
        protected abstract int LayoutResId { get; }
        
        protected abstract void AdditionalInit(Context context, IAttributeSet attrs);

        public ICommand UpdateVisibleFlipperCommand { get; set; }

        /// <summary>
        /// Wraps around: with Index 2 and three filtered metrics, (2 + 1) % 3 gives 0.
        /// </summary>
        private int nextIndex =>
            (Index + 1) % flipperMetrics?.Count ?? 0;

        /// <summary>
        /// Checks the unfiltered Metrics, so this can be true even when the heart rate metric was
        /// left out of flipperMetrics.
        /// </summary>
        private bool ContainsHeartRateMetric =>
            Metrics?.Any(m => m is HeartRateMetric) ?? false;

        /// <summary>
        /// When overridden to return true, AddFlipper keeps metrics that need a heart monitor even
        /// without a connection.
        /// </summary>
        protected virtual bool ForceShowHeartRate => false;

        private void Init(Context context, IAttributeSet attrs)
        {
            var layoutInflater = LayoutInflater.From(context);
            layoutInflater.Inflate(LayoutResId, this, true);

            firstFlipper = FindViewById<BaseFlipperItem>(Resource.Id.workoutFlipperFirst);
            secondFlipper = FindViewById<BaseFlipperItem>(Resource.Id.workoutFlipperSecond);
            indicator = FindViewById<FlipperIndicator>(Resource.Id.workoutFlipperIndicator);

            // A service that is not registered stays null, and later code reads these fields only
            // through null-conditional access.
            Mvx.TryResolve(out localSettings);
            Mvx.TryResolve(out currentConsoleService);
            Mvx.TryResolve(out workoutSettings);

            AdditionalInit(context, attrs);
        }

        ObservableCollection<IMetric> _metrics = new ObservableCollection<IMetric>();

        /// <summary>
        /// The filtered list of metrics actually shown; Index and nextIndex count positions in this
        /// list, not in Metrics.
        /// </summary>
        readonly System.Collections.Generic.List<MetricBase> flipperMetrics = new System.Collections.Generic.List<MetricBase>();

        public ObservableCollection<IMetric> Metrics
        {
            get => _metrics;
            // Only replacing the collection rebuilds here, using the current heart rate state.
            set
            {
                _metrics = value;
                RebuildFlippers(_connectedToHeartRate);
            }
        }

        int _index;
        
        public int Index
        {
            get => _index;
            set
            {
                // Assigning the current value does nothing, so no flip runs and the command is not
                // executed; Index = 0 is therefore a no-op when already at 0.
                if (value == _index)
                {
                    return;
                }

                var oldIndex = _index;
                _index = value;
                TransitionToIndex();
                
                // Pairs the previous metric with the new one. ElementAtOrDefault is used for the
                // old slot because a rebuild may have shrunk the list, which gives null there.
                var indexUpdate =  ((IMetric)flipperMetrics.ElementAtOrDefault(oldIndex), (IMetric)flipperMetrics[value]);
                UpdateVisibleFlipperCommand?.Execute(indexUpdate);
            }
        }

        bool _connectedToHeartRate;

        public bool ConnectedToHeartRate
        {
            get => _connectedToHeartRate;
            set
            {
                // The value is always stored, but the rebuild is skipped unless some metric needs a
                // heart monitor. Otherwise it would trigger a rebuild that changes nothing.
                if (_connectedToHeartRate == value)
                {
                    return;
                }

                _connectedToHeartRate = value;
                if (_metrics == null
                    || !_metrics.Any(m => m.RequiresHeartMonitor))
                {
                    return;
                }
                // On disconnect, true is passed as the reset flag, so Index returns to 0 before
                // heart-monitor metrics are dropped. On connect, the index is kept and the rebuild
                // then jumps to the heart rate metric.
                RebuildFlippers(_connectedToHeartRate, !_connectedToHeartRate);
            }
        }

        bool _isInCoolDown;

        public bool IsInCoolDown
        {
            get => _isInCoolDown;
            set
            {
                if (_isInCoolDown == value)
                {
                    return;
                }

                _isInCoolDown = value;
                // Entering cool down also resets Index to 0 first, because metrics hidden in cool
                // down leave the list; leaving cool down keeps the current Index.
                RebuildFlippers(_connectedToHeartRate, _isInCoolDown);
            }
        }

        /// <summary>
        /// Returning false leaves touches unconsumed, so they go on to the parent views.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            return false;
        }

        public void ClearFlippers()
        {
            flipperMetrics.Clear();
        }

        public void AddFlipper(MetricBase metric, bool heartRateConnected)
        {
            // A metric that needs a heart monitor is kept only when one is connected or
            // ForceShowHeartRate is true; a metric that needs none is always kept.
            if (heartRateConnected
                || ForceShowHeartRate
                || !metric.RequiresHeartMonitor)
            {
                flipperMetrics.Add(metric);
                // The first metric goes onto secondFlipper and marks that view as showing, so the
                // first flip slides firstFlipper in with the next metric.
                if (flipperMetrics.Count == 1)
                {
                    onSecondFlipper = true;
                    secondFlipper.Metric = metric;
                }

                indicator.ItemCount = flipperMetrics.Count;
            }
        }
        public void MoveToNextIndex()
        {
            // With fewer than two metrics there is nothing to rotate.
            if (flipperMetrics.Count < 2) { return; }

            if (!isAnimating)
            {
                Index = nextIndex;
            }
        }

        void RebuildFlippers(bool heartRateConnected = false, bool setIndexToZeroBeforeRebuilding = false)
        {
            // Posted so the rebuild runs later on the UI thread; several property changes queue
            // several rebuilds, which run in order.
            Post(() =>
            {
                if (isDisposed) { return; }
                
                // Resetting before the list is cleared means the index change and its command
                // still see the old list.
                if (setIndexToZeroBeforeRebuilding)
                {
                    Index = 0;
                }

                ClearFlippers();

                if (_metrics?.Count > 0)
                {
                    // Any of three signals counts as cool down: the flag on this control, the
                    // workout runner having started cool down, or the active console reporting the
                    // Cool state.
                    var hideMetricsForIntervals = _isInCoolDown
                                                  || ((workoutSettings?.WorkoutContainer?.WorkoutRunner?.HasStartedCoolDown ?? false)
                                                      || currentConsoleService?.ActiveConsole?.LatestBasicInfo?.CurrentState == ConsoleState.Cool);

                    // In cool down, metrics marked HideInCoolDown are skipped; the rest still pass
                    // through the heart monitor filter in AddFlipper.
                    foreach (var metricBase in _metrics.Select(m => m as MetricBase))
                    {
                        if (!hideMetricsForIntervals || !metricBase.HideInCoolDown)
                        {
                            AddFlipper(metricBase, heartRateConnected);
                        }
                    }

                    // With exactly one metric left, Index is forced to 0 so it points at the only
                    // item; with more metrics the old Index is kept.
                    if (flipperMetrics.Count == 1)
                    {
                        Index = 0;
                    }

                    indicator.ForceLayout();
                }
                else
                {
                    // With no metrics the container is hidden entirely.
                    Visibility = ViewStates.Gone;
                }

                // This runs after the list is rebuilt. Note that SelectHeartRateMetric looks up
                // the position in the filtered list.
                if (heartRateConnected)
                {
                    SelectHeartRateMetric();
                }
            });
        }

        void TransitionToIndex()
        {
            // The indicator follows Index even when there are too few metrics to flip.
            indicator.SelectedItem = Index;

            if (flipperMetrics == null || flipperMetrics.Count < 2)
            {
                return;
            }

            if (onSecondFlipper)
            {
                FlipIt(secondFlipper, firstFlipper);
                onSecondFlipper = false;
            }
            else
            {
                FlipIt(firstFlipper, secondFlipper);
                onSecondFlipper = true;
            }
        }

        bool TryGetMetric(out MetricBase metric)
        {
            metric = flipperMetrics?.ElementAtOrDefault(Index);

            return metric != null;
        }

        void FlipIt(BaseFlipperItem flipperFrom, BaseFlipperItem flipperTo)
        {
            // Nothing animates when Index is outside the filtered list.
            if (TryGetMetric(out var metric))
            {
                // Cleared by Run when the outgoing view's 300 ms slide ends.
                isAnimating = true;
                flipperTo.Metric = metric;

                // The incoming view gets its new metric and is placed one height below with a
                // zero-length animation. It then slides up to 0 while the outgoing view slides up
                // by its own height.
                flipperTo.Animate()
                    .SetDuration(0)
                    .TranslationY(flipperTo.Height)
                    .Start();

                flipperTo.Animate()
                    .SetDuration(300)
                    .TranslationY(0)
                    .Start();

                flipperFrom.Animate()
                    .SetDuration(300)
                    .TranslationY(-(flipperFrom.Height))
                    .WithEndAction(this)
                    .Start();

                // Only TabletStatsFlipperItem views start their marquee after flipping in.
                if (flipperTo is TabletStatsFlipperItem)
                {
                    flipperTo.StartMarquee();
                }
            }
        }

        void SelectHeartRateMetric()
        {
            if (!ContainsHeartRateMetric)
            {
                return;
            }

            // The lookup is repeated on the filtered list because the heart rate metric may have
            // been dropped there; in that case Index is left unchanged.
            var hrm = flipperMetrics.FirstOrDefault(x => x is HeartRateMetric);
            if (hrm == null)
            {
                return;
            }

            var index = flipperMetrics.IndexOf(hrm);
            // Assigning Index flips to the heart rate metric and reports it through the command.
            Index = index;
        }

        public void Run()
        {
            isAnimating = false;
        }

        protected override void Dispose(bool disposing)
        {
            // A second Dispose call returns at once.
            if (isDisposed) return;
            
            base.Dispose(disposing);

            if (disposing)
            {
                isDisposed = true;
                
                ClearFlippers();

                firstFlipper?.Dispose();
                firstFlipper = null;

                secondFlipper?.Dispose();
                secondFlipper = null;

                indicator?.Dispose();
                indicator = null;

                // Assigning null goes through the Metrics setter and posts a rebuild, which
                // returns at once because isDisposed is already set.
                Metrics?.Clear();
                Metrics = null;
                
                base.Dispose();
            }
        }
    }
}
