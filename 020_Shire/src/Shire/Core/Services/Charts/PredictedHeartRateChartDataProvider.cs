/*
 * Builds the predicted heart-rate line for a workout chart. It fetches the current user's
 * heart-rate zones, averages each zone's min and max bpm, and maps each of the workout's zone
 * changes to that average at its time. The series starts at time 0 and ends at the rounded-up
 * workout target value. If the API can't be resolved, any of zones 1–5 is missing, or the workout
 * has no zone changes, ProviderData is left unchanged. Exceptions are logged instead of thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using Shire.Core.Charts;
using Shire.Core.FitPro.Console;
using MvvmCross.Platform;

namespace Shire.Core.Services.Charts
{
    public class PredictedHeartRateChartDataProvider : PredictedChartDataProviderBase
    {
        /// <summary>
        /// Lowest bpm of the first entry in the user's zone list. The smooth subclass uses it as a
        /// floor for the live heart rate. It stays 0 if InitAsync returned or threw before setting
        /// it.
        /// </summary>
        protected int zone1MinimumHR;

        public PredictedHeartRateChartDataProvider(FenreVioProConsole console, Workout workout, ChartMetricConfiguration.MetricType chartType, 
            MetricChange.MetricType metricKey = MetricChange.MetricType.TimeSeconds) : 
            base (console, workout, chartType, metricKey, MetricChange.MetricType.Resistance)
        {
        }

        public override async Task InitAsync()
        {
            try
            {
                var rawData = new List<Tuple<double, double>>();

                // With no registered API service there is nothing to fetch, so the chart gets no
                // predicted line.
                if (!Mvx.TryResolve(out fenreVio.Api.IFenrevioApiService api))
                {
                    return;
                }

                var hrZonesAvgHeartRate = new Dictionary<int, int>();

                var user = await User.GetMe(api, true);
                var heartRateSettings = await user.GetHeartRateSettings(api, true);

                foreach (var zone in heartRateSettings.Zones)
                {
                    // Averages are rounded by Convert.ToInt32, which rounds halves to even: 120
                    // and 141 give 130.5, which becomes 130. A repeated zone number overwrites the
                    // earlier entry.
                    hrZonesAvgHeartRate[zone.ZoneNumber] = Convert.ToInt32((zone.MinBpm + zone.MaxBpm) / 2.0);
                }

                // The lowest heart rate of the first zone is the floor used
                // when charting the current heart rate
                zone1MinimumHR = heartRateSettings.Zones[0].MinBpm;

                // Have to validate we have all the zones before we can include their values 
                for (int i = 1; i <= 5; i++)
                {
                    if (!hrZonesAvgHeartRate.ContainsKey(i))
                    {
                        return;
                    }
                }

                if (workout.HeartRateZones.Count == 0)
                {
                    return;
                }


                // The first zone's average is repeated at time 0 so the line starts at the chart
                // origin even when the first zone change has a later At.
                var firstZone = Convert.ToInt32(workout.HeartRateZones.First().Value);
                if (hrZonesAvgHeartRate.ContainsKey(firstZone))
                {
                    rawData.Add(new Tuple<double, double>(0, hrZonesAvgHeartRate[firstZone]));
                }

                // Each zone change becomes a point (At, average bpm). Zone values not in the
                // user's settings are skipped.
                foreach (var heartRateZone in workout.HeartRateZones)
                {
                    var zone = Convert.ToInt32(heartRateZone.Value);
                    if (hrZonesAvgHeartRate.ContainsKey(zone))
                    {
                        rawData.Add(new Tuple<double, double>(heartRateZone.At, hrZonesAvgHeartRate[zone]));
                    }
                }

                // Closes the series with the last zone's average at the ceiling of the target
                // value; for example, 1799.4 gives a final point at 1800.
                var targetValue = Math.Ceiling(workout.TargetValue);
                var lastZone = Convert.ToInt32(workout.HeartRateZones.Last().Value);
                if (hrZonesAvgHeartRate.ContainsKey(lastZone))
                {
                    rawData.Add(new Tuple<double, double>(targetValue, hrZonesAvgHeartRate[lastZone]));
                }

                // Points are built in a local list and added only after every check passes, so
                // ProviderData never holds a partial series.
                ProviderData.AddRange(rawData);
            }
            catch (Exception e)
            {
                // Any failure, such as a failed request or an empty zone list when indexing
                // Zones[0], is caught here and leaves the chart without predicted data.
                fenreVio.Logger.Log.Error("PredictedHeartRateChartDataProvider", "ERROR getting user HR settings", e);
            }
        }
    }
}
