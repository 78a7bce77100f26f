/*
 * Backs the stats header page. It copies five configured flipper metric groups into bindable
 * collections and keeps `IsInCoolDown` in step with console state changes. It derives
 * `ConnectedToHeartRateMonitor` from two paths. The first is the pulse the console reports, with
 * its source. The second is a strap helper whose connection events and pulse values must both be
 * positive before the strap counts as connected. Dispose clears the collections and ends every
 * subscription made in the constructor.
 */
using System;
using System.Collections.ObjectModel;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Windows.Input;
using fenreVio.Collections;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using Shire.Core.Api.FenreVio.DataObjects;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Util.Extensions;
using Wolf.Core.Analytics;
using Wolf.Core.Services;
using Wolf.Core.Services.WorkoutContainer.Metrics;
using Pelrenia.Core.Console;
using Pelrenia.Core.DataObjects;
using Pelrenia.Core.Util;

namespace Wolf.Core.ViewModels.InWorkout.Header.Pages
{
    public class StatsHeaderPageViewModel : BaseHeaderPageViewModel
    {
        #region fields

        /// <summary>
        /// Subscriptions opened in the constructor and kept only so `Dispose` can end them.
        /// </summary>
        private IDisposable heartRateInitializedSub;
        private IDisposable heartRateValueSub;
        private IDisposable handHeartRateValueSub;
        private IDisposable heartRateDisconnectSub;
        private IDisposable coolDownSub;

        /// <summary>
        /// Strap state; these two flags are set by separate events, so the result comes out the
        /// same whichever event arrives first.
        /// </summary>
        private bool isHeartRateMonitorConnected = false;
        private bool hasReceivedPulse = false;
        #endregion

        #region properties

        public override InWorkoutHeaderHudType PageType => InWorkoutHeaderHudType.Stats;

        public readonly ObservableCollection<IMetric> FlipperGroup1Metrics = new ObservableCollection<IMetric>();
        public readonly ObservableCollection<IMetric> FlipperGroup2Metrics = new ObservableCollection<IMetric>();
        public readonly ObservableCollection<IMetric> FlipperGroup3Metrics = new ObservableCollection<IMetric>();
        public readonly ObservableCollection<IMetric> FlipperGroup4Metrics = new ObservableCollection<IMetric>();
        public readonly ObservableCollection<IMetric> FlipperGroup5Metrics = new ObservableCollection<IMetric>();

        public readonly INC<bool> ConnectedToHeartRateMonitor = new NC<bool>();

        /// <summary>
        /// Whether the console is in its cool-down; the flippers hide the metrics marked to hide then.
        /// </summary>
        public readonly INC<bool> IsInCoolDown = new NC<bool>();

        /// <summary>
        /// Strength workouts take more space between the flippers.
        /// </summary>
        public bool IsInStrengthWorkout => localSettings.WorkoutContainer?.Workout?.IsStrengthWorkout() == true;

        /// <summary>
        /// A flipper moved from one metric to another: the flipper-metrics analytics time the metric now shown.
        /// </summary>
        public ICommand UpdateVisibleFlipperCommand => new MvxCommand<(IMetric, IMetric)>(update =>
        {
            // If no flipper metrics manager is registered, the command does nothing.
            if (Mvx.TryResolve(out IInWorkoutFlipperMetricsManager flipperMetricsManager))
            {
                flipperMetricsManager.UpdateVisibleMetric(update.Item1, update.Item2);
            }
        });

        #endregion

        #region constructor

        public StatsHeaderPageViewModel(ILocalSettings localSettings) : base(localSettings)
        {
            var container = localSettings.WorkoutContainer;
            // Without a container nothing is filled or subscribed: the collections stay empty and
            // `Dispose` finds only null subscriptions.
            if (container == null) return;

            var console = container.ConsoleConfiguration;
            var heartRateHelper = container.HeartRateHelper;

            var broadcastedPulse = container?.Console?.LatestBasicInfo?.CurrentPulse;
            var lastPulseSource = broadcastedPulse?.PulseSource ?? Pulse.Source.None;

            // A lifted comparison on a null pulse gives false. For example, `UserPulse` 72 with
            // source Hand gives true, while 0 or a missing pulse gives false.
            ConnectedToHeartRateMonitor.Value = broadcastedPulse?.UserPulse > 0 && lastPulseSource != Pulse.Source.None;

            // Each configured group is copied into its own collection for the view to bind.
            console.FlipperGroup1.DoForEach(metric =>
            {
                FlipperGroup1Metrics.Add(metric);
            });

            console.FlipperGroup2.DoForEach(metric =>
            {
                FlipperGroup2Metrics.Add(metric);
            });

            console.FlipperGroup3.DoForEach(metric =>
            {
                FlipperGroup3Metrics.Add(metric);
            });

            console.FlipperGroup4.DoForEach(metric =>
            {
                FlipperGroup4Metrics.Add(metric);
            });

            console.FlipperGroup5.DoForEach(metric =>
            {
                FlipperGroup5Metrics.Add(metric);
            });

            // Read before subscribing, so the flag is correct before the first state change
            // arrives.
            IsInCoolDown.Value = container.Console.LatestBasicInfo?.CurrentState == ConsoleState.InCoolDown;
            coolDownSub = container.Console.WhenStateChanged
                .SubscribeWithErrorLogging(x => IsInCoolDown.Value = x.Current == ConsoleState.InCoolDown);

            // The source is read from `LatestBasicInfo`, not from the change event. With source
            // Hand and value 80 the flag goes true. With source None or a value of 0 or less it
            // goes false. With another source and a positive value it is left for the strap
            // handlers.
            handHeartRateValueSub = container.Console.WhenMetricChanged
                .Where(x => x.Metric == MetricChange.MetricType.CurrentPulse)
                .SubscribeWithErrorLogging(x =>
                {
                    var lastPulseSourceUpdate = container?.Console?.LatestBasicInfo?.CurrentPulse?.PulseSource;

                    if (lastPulseSourceUpdate == Pulse.Source.Hand && x.Current > 0)
                    {
                        ConnectedToHeartRateMonitor.Value = true;
                        return;
                    }

                    if (lastPulseSourceUpdate == Pulse.Source.None || x.Current <= 0)
                    {
                        ConnectedToHeartRateMonitor.Value = false;
                    }
                });

            heartRateInitializedSub = heartRateHelper.WhenHeartRateConnectionInitialized.SubscribeWithErrorLogging(_ =>
            {
                // If the console already reports a pulse, the strap connection flag is not set at
                // all.
                if (ConnectedToHeartRateMonitor.Value)
                {
                    // console is reporting heart rate already, dont do anything
                    return;
                }

                isHeartRateMonitorConnected = true;
                ConnectedToHeartRateMonitor.Value = isHeartRateMonitorConnected && hasReceivedPulse;
            });

            heartRateDisconnectSub = heartRateHelper.WhenHeartRateConnectionLost.SubscribeWithErrorLogging(_ =>
            {
                // Loss only clears the flag; the display changes when the next strap value comes
                // in and re-evaluates.
                isHeartRateMonitorConnected = false;
            });

            heartRateValueSub = heartRateHelper.WhenStrapHeartRateUpdated.SubscribeWithErrorLogging(x =>
            {
                // Example: connected and value 80 sets the flag true, and a false display becomes
                // true. A value of 0 sets it false, and a true display becomes false. Equal values
                // skip the update.
                hasReceivedPulse = x > 0;
                if (hasReceivedPulse == ConnectedToHeartRateMonitor.Value)
                {
                    // Already updated to the correct value, conserve cpu and dont update the screen
                    return;
                }
                ConnectedToHeartRateMonitor.Value = isHeartRateMonitorConnected && hasReceivedPulse;
            });
        }

        #endregion

        #region public

        public override void Dispose()
        {
            // The base page is disposed first, then this page's own state.
            base.Dispose();

            FlipperGroup1Metrics?.Clear();
            FlipperGroup2Metrics?.Clear();
            FlipperGroup3Metrics?.Clear();
            FlipperGroup4Metrics?.Clear();
            FlipperGroup5Metrics?.Clear();

            // Each subscription is disposed and nulled, so a second `Dispose` leaves it alone.
            handHeartRateValueSub?.Dispose();
            handHeartRateValueSub = null;

            heartRateInitializedSub?.Dispose();
            heartRateInitializedSub = null;

            heartRateValueSub?.Dispose();
            heartRateValueSub = null;

            heartRateDisconnectSub?.Dispose();
            heartRateDisconnectSub = null;

            coolDownSub?.Dispose();
            coolDownSub = null;
        }
        #endregion
    }
}
