/*
 * Declares a disposable configuration of the pages, metrics, charts and sliders used during a
 * workout. It covers page type lists per phase, flipper and music header metrics, chart header
 * metrics and chart, HUD metric groups, side, corner and wheel metrics, HUD and main charts,
 * street view, user position updates and two sliders. Only ChartGroups and CanResumeWithButton
 * have setters; every other member is read-only.
 */
namespace Wolf.Core.Services.WorkoutContainer.Configurations
{
    using HeaderCharts;
    using HudCharts;
    using MetricGroups;
    using Metrics;
    using Models;
    using Pages.Sliders;
    using Pages.UserUpdate;
    using Shire.Core.Services.StreetView;
    using System;
    using System.Collections.Generic;

    public interface IConsoleConfiguration : IDisposable
    {
        /// <summary>
        /// Holds page types rather than page instances, one list per workout phase.
        /// </summary>
        List<Type> MainWarmupPages { get; }

        List<Type> MainWorkoutPages { get; }

        List<Type> MainCooldownPages { get; }

        /// <summary>
        /// Five separate metric lists numbered 1 to 5.
        /// </summary>
        List<IMetric> FlipperGroup1 { get; }

        List<IMetric> FlipperGroup2 { get; }

        List<IMetric> FlipperGroup3 { get; }

        List<IMetric> FlipperGroup4 { get; }

        List<IMetric> FlipperGroup5 { get; }

        IMetric MusicHeaderMetric1 { get; }

        IMetric MusicHeaderMetric2 { get; }

        IMetric MusicHeaderMetric3 { get; }

        /// <summary>
        /// The list of metrics displayed below the chart.
        /// </summary>
        List<IMetric> ChartHeaderMetrics { get; }

        /// <summary>
        /// The chart displayed in the header.
        /// </summary>
        IHeaderChart ChartHeaderChart { get; }

        /// <summary>
        /// Export format of Chart data used when viewing workout details after completion
        /// visualizes data from chart data and graph data
        /// </summary>
        List<ChartGroupModel> ChartGroups { get; set; }

        /// <summary>
        /// Seven HUD groups, each pairing an icon and bindable label with its metrics.
        /// </summary>
        IMetricGroup HudMetricGroup1 { get; }

        IMetricGroup HudMetricGroup2 { get; }

        IMetricGroup HudMetricGroup3 { get; }

        IMetricGroup HudMetricGroup4 { get; }

        IMetricGroup HudMetricGroup5 { get; }

        IMetricGroup HudMetricGroup6 { get; }

        IMetricGroup HudMetricGroup7 { get; }

        IMetric HudSideMetric1 { get; }

        IMetric HudSideMetric2 { get; }

        IMetric HudCornerMetric { get; }

        /// <summary>
        /// Wheel metrics come as large and small pairs numbered 1 and 2, plus bottom, total
        /// progress and lap progress.
        /// </summary>
        IMetric HudWheelLargeMetric1 { get; }

        IMetric HudWheelSmallMetric1 { get; }

        IMetric HudWheelLargeMetric2 { get; }

        IMetric HudWheelSmallMetric2 { get; }

        IMetric HudWheelBottomMetric { get; }

        IMetric HudWheelTotalProgress { get; }

        IMetric HudWheelLapProgress { get; }

        IMetric HeartRateMetric { get; }

        IHudChart HudChart { get; }

        IHudChart MainChart { get; }

        IStreetViewService StreetView { get; }

        List<IUserPositionUpdate> UserUpdates { get; }

        /// <summary>
        /// Each slider is an IWorkoutSlider tied to one console metric type.
        /// </summary>
        IWorkoutSlider LeftSlider { get; }

        IWorkoutSlider RightSlider { get; }

        bool CanResumeWithButton { get; set; }
    }
}
