using System;
using System.Linq;
using Shire.Core.Charts;
using Shire.Core.FitPro.Console;
using System.Reactive.Linq;
using fenreVio.Api.DataObjects;
using Shire.Core.Util.Extensions;
using Shire.Core.FitPro.Equipment.DataObjects;
using System.Collections.Generic;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Shire.Core.Services.Charts
{
    /// <summary>
    /// Replaces the start of the predicted line with a ramp from the live pulse to the current
    /// target on every update.
    /// </summary>
    public class PredictedSmoothHeartRateChartDataProvider : PredictedHeartRateChartDataProvider
    {
        private IDisposable hrMetricSub;
        protected int currentHR;
        protected bool currentHRInserted;
        protected const int DefaultTransitionTime = 30; // transition time in seconds

        public PredictedSmoothHeartRateChartDataProvider(FenreVioProConsole console, Workout workout, ChartMetricConfiguration.MetricType chartType, 
            MetricChange.MetricType metricKey = MetricChange.MetricType.TimeSeconds) :
            base(console, workout, chartType, metricKey)
        {
            hrMetricSub?.Dispose();
            // Only pulse readings taken while the console is Running update currentHR. The last
            // reading is kept after the console stops.
            hrMetricSub = console?.WhenMetricChanged.Where(mt => console?.LatestBasicInfo?.CurrentState == ConsoleState.Running && mt.Metric == MetricChange.MetricType.CurrentPulse)
                .SubscribeWithErrorLogging(x => currentHR = (int)x.Current);
        }

        protected override void UpdateData()
        {
            var currentTime = GetLatestKeyForType(KeyMetric);
            var newData = AddTransitionFromCurrentHRToTarget(currentTime);

            ProviderData.RemoveAllAndAddList(newData);
        }

        protected List<Tuple<double, double>> AddTransitionFromCurrentHRToTarget(double currentTime)
        {
            var resultData = ProviderData.ToList();
            var dataPoints = resultData;
            
            if(currentHRInserted) // Undo the transition points inserted on the previous update
            {
                // Index 0 is the zero-bpm anchor and index 1 is the live-HR point from the last
                // update. They collapse into a single point at the anchor's time carrying the target
                // HR held by the ramp end at index 2.
                var start = dataPoints.ElementAtOrDefault(0);
                var fakeStart = dataPoints.ElementAtOrDefault(1);

                var fakeStartTime = start.Item1;

                var startHr = dataPoints.ElementAtOrDefault(2).Item2;

                dataPoints.RemoveRange(0, 2);
                var temp = new Tuple<double, double>(fakeStartTime, startHr);
                dataPoints.Insert(0, temp);
                currentHRInserted = false;
            }

            var nextTargetHR = dataPoints.LastOrDefault(x => x.Item1 <= currentTime);

            if (nextTargetHR == null)
            {
                // If there are no points between now and at or before now (unlikely)
                // shortcut and just return.
                return resultData;
            }

            // Past points are dropped; only future points and the points inserted below remain.
            dataPoints.RemoveAll(x => x.Item1 <= currentTime);

            // Models the transition to the new HR
            if (currentHR > 0)
            {
                var nextTarget = dataPoints.FirstOrDefault();
                // Defaults to 30 s, but if the next point is nearer than that it becomes half the
                // gap. Current 100 with the next point at 120 gives 10 s.
                var transitionTime = ForwardProject(nextTarget, currentTime);

                if (nextTarget != null && nextTarget.Item1 < currentTime + transitionTime)
                {
                    transitionTime = ((int)nextTarget.Item1 - (int)currentTime)/2; // trim the transition time to fill everything properly
                }

                // Live HR is floored at the zone 1 minimum, so a reading of 70 with a floor of 95
                // charts as 95.
                var hrFixed = Math.Max(currentHR, zone1MinimumHR);
                var current = new Tuple<double, double>(currentTime, hrFixed);
                var before = new Tuple<double, double>(currentTime + transitionTime, nextTargetHR.Item2);
                // Inserted in reverse so the live-HR point ends up before the ramp end.
                dataPoints.Insert(0, before);
                dataPoints.Insert(0, current);
                currentHRInserted = true;
            }
            else
            {
                var current = new Tuple<double, double>(currentTime, nextTargetHR.Item2);
                dataPoints.Insert(0, current);
            }

            // Must stay at index 0, because the undo step at the next update expects the anchor
            // there.
            dataPoints.Insert(0, new Tuple<double, double>(currentTime, 0));

            return resultData;
        }

        private int ForwardProject(Tuple<double, double> nextTargetHR, double currentTime)
        {
            var transitionTime = DefaultTransitionTime;

            if (nextTargetHR != null && nextTargetHR.Item1 < currentTime + transitionTime)
            {
                // Times are truncated to int before halving: 105.7 and 100.2 give (105 - 100) / 2
                // = 2.
                transitionTime = ((int)nextTargetHR.Item1 - (int)currentTime)/2; // trim the transition time to fill everything properly
            }

            return transitionTime;
        }

        public override void Dispose()
        {
            base.Dispose();
            // Stops console events from writing currentHR after disposal.
            hrMetricSub?.Dispose();
            hrMetricSub = null;
        }
    }
}
