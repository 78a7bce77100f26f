/*
 * Builds predicted chart series for resistance and gear from a workout's controls and adds them to
 * the base class's ProviderData. Each series gets a point at 0 with the first control's value, one
 * point per control at its At, and a closing point at the workout target rounded up. Every value
 * is clamped between the console's minimum and maximum. A workout with no control of the series'
 * type adds nothing.
 */
using fenreVio.Api.DataObjects;
using Shire.Core.Charts;
using Shire.Core.FitPro.Console;
using System;
using System.Linq;

namespace Shire.Core.Services.Charts
{
    public class PredictedResistanceChartDataProvider : PredictedChartDataProviderBase
    {
        public PredictedResistanceChartDataProvider(FenreVioProConsole console,
                                                    Workout workout,
                                                    ChartMetricConfiguration.MetricType chartType,
                                                    MetricChange.MetricType metricKey = MetricChange.MetricType.TimeSeconds
                                                    ) : base(console, workout, chartType, metricKey, MetricChange.MetricType.Resistance)
        {
            // ConsoleInfo is read without null checks here, so a console with its info is
            // required; the gear provider falls back to limits instead.
            InitializeData(workout, console.ConsoleInfo.MaxResistanceLevel, console.ConsoleInfo.MinResistanceLevel);
        }

        private void InitializeData(Workout workout, double resistanceMax, double resistanceMin)
        {
            var metricConfigEntries = new System.Collections.Generic.List<Tuple<double, double>>();

            var resistanceData = workout.Controls.Where(x => x.Type == Workout.Control.ControlType.Resistance).ToList();

            var hasResistanceData = resistanceData.Count > 0;

            if (hasResistanceData)
            {
                // All points, including the leading and trailing ones, are clamped to the console limits.
                metricConfigEntries.Add(new Tuple<double, double>(0, Math.Min(Math.Max(resistanceMin, resistanceData.First().Value), resistanceMax)));
                foreach (var resistance in resistanceData)
                {
                    var resistanceValue = Math.Min(Math.Max(resistanceMin, resistance.Value), resistanceMax);
                    metricConfigEntries.Add(new Tuple<double, double>(resistance.At, resistanceValue));
                }
                // Example with limits 1 to 10, controls (At 0, 5) and (At 60, 12) and a target of
                // 119.5: the points are (0, 5), (0, 5), (60, 10) and (120, 10), since a first
                // control at 0 repeats the leading point.
                var targetInSeconds = Math.Ceiling(workout.TargetValue);

                metricConfigEntries.Add(new Tuple<double, double>(targetInSeconds, Math.Min(Math.Max(resistanceMin, resistanceData.Last().Value), resistanceMax)));

                ProviderData.AddRange(metricConfigEntries);
            }
        }
    }

    public class PredictedGearChartDataProvider : PredictedChartDataProviderBase
    {
        public PredictedGearChartDataProvider(FenreVioProConsole console,
                                              Workout workout,
                                              ChartMetricConfiguration.MetricType chartType,
                                              MetricChange.MetricType metricKey = MetricChange.MetricType.TimeSeconds
                                              ) : base(console, workout, chartType, metricKey, MetricChange.MetricType.Gear)
        {
            // A null console or ConsoleInfo falls back to gear limits 1 to 26.
            InitializeData(workout, console?.ConsoleInfo?.MaxGear ?? 26, console?.ConsoleInfo?.MinGear ?? 1);
        }

        private void InitializeData(Workout workout, double gearMax, double gearMin)
        {
            double targetInSeconds = 0;
            var metricConfigEntries = new System.Collections.Generic.List<Tuple<double, double>>();

            var gearData = workout.Controls.Where(x => x.Type == Workout.Control.ControlType.Gear).ToList();

            var hasUsableGearData = gearData?.Count > 0;

            if (hasUsableGearData)
            {
                metricConfigEntries.Add(new Tuple<double, double>(0, Math.Min(Math.Max(gearMin, gearData.First().Value), gearMax)));

                // Holds the clamped value of the latest control, so the closing point repeats the
                // last gear without clamping again.
                double lastGearValue = 0;
                foreach (var gear in gearData)
                {
                    lastGearValue = Math.Min(Math.Max(gearMin, gear.Value), gearMax);
                    metricConfigEntries.Add(new Tuple<double, double>(gear.At, lastGearValue));
                }
                targetInSeconds = Math.Ceiling(workout.TargetValue);

                metricConfigEntries.Add(new Tuple<double, double>(targetInSeconds, lastGearValue));

                ProviderData.AddRange(metricConfigEntries);

            }
        }
    }
}
