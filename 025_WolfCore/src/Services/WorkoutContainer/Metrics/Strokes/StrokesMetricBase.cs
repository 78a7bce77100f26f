/*
 * Defines stroke metrics: total strokes, current strokes per minute, and the average and maximum
 * strokes per minute. Each one rereads the current state's stats instead of using the value handed
 * in, so a console change only triggers a recompute. The last three share the StrokePerMin target,
 * so all of them refresh on the same console changes. Each shows the blank placeholder when no
 * stats set exists and keeps its previous text when its change list is empty.
 */
using fenreVio.Collections;
using System;
using System.Linq;
using MoreLinq;
using MvvmCross.Platform;
using Shire.Core.FitPro.Equipment.Bits;
using Shire.Core.Util.Units;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Strokes
{
    /// <summary>
    /// Shared base that adds nothing to MetricBase; it groups the stroke metrics under one type.
    /// </summary>
    public abstract class StrokesMetricBase : MetricBase
    {
        protected StrokesMetricBase(IWorkoutContainer workoutContainer) : base(workoutContainer)
        {
        }
    }

    public class StrokesMetric : StrokesMetricBase
    {
        /// <summary>
        /// Shown as whole numbers through MetricString's F0 format.
        /// </summary>
        protected override int DecimalDigits => 0;

        public override IconType Icon { get { return IconType.RPM; } }

		protected override Shire.Core.FitPro.Console.MetricChange.MetricType MetricTarget
        {
            get
            {
                return Shire.Core.FitPro.Console.MetricChange.MetricType.StrokeCount;
            }
        }

        public StrokesMetric(IWorkoutContainer workoutContainer) : base(workoutContainer)
        {
        }

        protected override void SetLabels()
        {
	        Label = Resources.AppStrings.flipper_stroke;
	        SubtitleLabel = Resources.AppStrings.flipper_stroke;
	        UnitLabel = "";
		}

        /// <summary>
        /// The medium label uses the bare Label instead of the default LabelWithUnits.
        /// </summary>
        protected override void UpdateMediumLabel()
        {
	        MediumLabel = Label;
        }

        protected override void SetValues(double? value = null)
        {
			// The null check runs first so StrokeChanges is never read from missing stats. The
			// newest tuple's second item is the reading, and a null tuple falls back to 0.
			if (CheckIfCurrentStateStatsIsNull() || CurrentStateStats.StrokeChanges.CountSafe() < 1) {
	            return;
            }

            var lastChange = CurrentStateStats.StrokeChanges.LastOrDefault();
            var reading = lastChange?.Item2 ?? 0;

            Metric = MetricString(reading);
        }
    }

    public class StrokesPerMinMetric : StrokesMetricBase
    {
        protected override int DecimalDigits => 0;

        public override IconType Icon { get { return IconType.RPM; } }

		protected override Shire.Core.FitPro.Console.MetricChange.MetricType MetricTarget
        {
            get
            {
                return Shire.Core.FitPro.Console.MetricChange.MetricType.StrokePerMin;
            }
        }

        public StrokesPerMinMetric(IWorkoutContainer workoutContainer) : base(workoutContainer)
        {
        }

        protected override void SetLabels()
        {            
            Label = Resources.AppStrings.flipper_stroke_per_min;
	        SubtitleLabel = Resources.AppStrings.flipper_stroke_per_min;
	        UnitLabel = "";
		}

        protected override void SetValues(double? value = null)
        {
	        // Same pattern as the stroke count, applied to the strokes-per-minute change list.
	        if (CheckIfCurrentStateStatsIsNull() || CurrentStateStats.StrokePerMinChanges.CountSafe() < 1) {
		        return;
	        }

	        var lastChange = CurrentStateStats.StrokePerMinChanges.LastOrDefault();
	        var reading = lastChange?.Item2 ?? 0;

	        Metric = MetricString(reading);
        }
    }

    public class AverageStrokesPerMinMetric : StrokesMetricBase
    {
        protected override int DecimalDigits => 0;

        public override IconType Icon { get { return IconType.RPM; } }

		protected override Shire.Core.FitPro.Console.MetricChange.MetricType MetricTarget
        {
            get
            {
                // Shares StrokePerMin with the current-rate metric, so every rate change also
                // recomputes this average.
                return Shire.Core.FitPro.Console.MetricChange.MetricType.StrokePerMin;
            }
        }

        public AverageStrokesPerMinMetric(IWorkoutContainer workoutContainer) : base(workoutContainer)
        {
        }

        protected override void SetLabels()
        {
            Label = Resources.AppStrings.average;
	        SubtitleLabel = Resources.AppStrings.average;
	        UnitLabel = Resources.AppStrings.spm;

		}

        protected override void SetValues(double? value = null)
        {
	        if (CheckIfCurrentStateStatsIsNull() || CurrentStateStats.StrokePerMinChanges.CountSafe() < 1) {
		        return;
	        }

	        // The average comes from the stats set's GetAverageSpm helper rather than from the
	        // incoming reading; the guard above ensures at least one change exists first.
	        double average = CurrentStateStats.GetAverageSpm(0, Shire.Core.Util.MetricStats.AverageType.Time, 1);
	        
            Metric = MetricString(average);
        }
    }

    public class MaxStrokesPerMinMetric : StrokesMetricBase
    {
        protected override int DecimalDigits => 0;

        public override IconType Icon { get { return IconType.RPM; } }

		protected override Shire.Core.FitPro.Console.MetricChange.MetricType MetricTarget
        {
            get
            {
                return Shire.Core.FitPro.Console.MetricChange.MetricType.StrokePerMin;
            }
        }

        public MaxStrokesPerMinMetric(IWorkoutContainer workoutContainer) : base(workoutContainer)
        {
        }

        protected override void SetLabels()
        {
            Label = Resources.AppStrings.max;
	        SubtitleLabel = Resources.AppStrings.max;
	        UnitLabel = Resources.AppStrings.spm;
		}

        protected override void SetValues(double? value = null)
        {
	        if (CheckIfCurrentStateStatsIsNull() || CurrentStateStats.StrokePerMinChanges.CountSafe() < 1) {
		        return;
	        }

	        // The guard guarantees at least one change, so First always has an element. With
	        // second items 20, 28 and 25, the shown maximum is 28.
	        double max = CurrentStateStats.StrokePerMinChanges.MaxBy(x => x.Item2).First().Item2;
            
            Metric = MetricString(max);
        }
    }
}
