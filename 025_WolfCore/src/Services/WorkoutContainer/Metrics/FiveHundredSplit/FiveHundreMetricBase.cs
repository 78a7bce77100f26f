/*
 * Shows the latest 500 split reading as a formatted time, with an average subclass that reads from
 * the current state's average split change list. The base class does the value work, and each
 * subclass chooses which tuple list Stat returns, along with its labels and its console metric
 * target.
 */
using fenreVio.Collections;
using fenreVio.Formatters;
using System.Collections.Generic;
using System.Linq;
using System;
using fenreVio.Mathematics;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.FiveHundredSplit
{
    public class AvgFiveHundredSplitMetric : FiveHundredMetricBase
    {
        protected override int DecimalDigits => 0;

        protected override List<Tuple<double, double>> Stat { get { return CurrentStateStats.AvgFiveHundredSplitChanges; } }

        public override IconType Icon { get { return IconType.Pace; } }

		protected override Shire.Core.FitPro.Console.MetricChange.MetricType MetricTarget
        {
            get
            {
                return Shire.Core.FitPro.Console.MetricChange.MetricType.AvgFiveHundredSplit;
            }
        }        

        public AvgFiveHundredSplitMetric(IWorkoutContainer workoutContainer) : base(workoutContainer)
        {
        }

        protected override void SetLabels()
        {
            Label = Resources.AppStrings.flipper_avg_five_hundred_split;
            SubtitleLabel = Resources.AppStrings.average;
            UnitLabel = ReformatSlashes(Resources.AppStrings.fivehundredunit);
        }
      
    }

    public abstract class FiveHundredMetricBase : MetricBase
    {
        protected override void SetValues(double? value = null)
		{
			// The null check must come first, because the subclass Stat here reads through
			// CurrentStateStats and the short-circuit keeps it from being touched when no stats
			// exist. An empty list leaves the previously shown value in place.
			if (CheckIfCurrentStateStatsIsNull() || Stat.CountSafe() < 1) {
	            return;
            }

            var lastChange = Stat.LastOrDefault();
            var reading = lastChange?.Item2 ?? 0;

            Metric = ValueFormatters.AbbreviatedTimeFormatter.Format(reading, 10);
		}

        protected abstract List<Tuple<double, double>> Stat { get; }

        protected FiveHundredMetricBase(IWorkoutContainer workoutContainer) : base(workoutContainer)
        {
        }
    }
}
