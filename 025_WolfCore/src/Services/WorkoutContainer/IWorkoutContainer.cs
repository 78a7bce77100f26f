using Wolf.Core.Music.Stock;
namespace Wolf.Core.Services.WorkoutContainer
{
    using Configurations;
    using HeaderCharts;
    using HudCharts;
    using Metrics;
    using Models;
    using MvvmCross.FieldBinding;
    using Pages.Sliders;
    using Pages.UserUpdate;
    using Shire.Core.Ble.HeartRate;
    using Shire.Core.FitPro.Console;
    using Shire.Core.Interfaces;
    using Shire.Core.Services;
    using Shire.Core.Services.Playback;
    using Shire.Core.Services.StreetView;
    using Shire.Core.Util.Share;
    using fenreVio.Api.DataObjects;
    using System;
    using System.Collections.Generic;
    using Utils;
    using Shire.Core.Ble;
    using MvvmCross.Plugins.Location;
    using Music;
    using Wolf.Core.Analytics;
    using MvvmCross.Core.ViewModels;
    using fenreVio.Api.Google;
    using Wolf.Core.Models;
    using Wolf.Core.Services.Charts;
    using Wolf.Core.Util;

    /// <summary>
    /// Owns the console, runner, configuration and music service for one workout; disposable and
    /// raises property-change notifications.
    /// </summary>
    public interface IWorkoutContainer : IDisposable, IMvxNotifyPropertyChanged
    {
        FenreVioProConsole Console { get; }

        IWorkoutRunner WorkoutRunner { get; }

        /// <summary>
        /// Holds console statistics, which the factory can also take as input.
        /// </summary>
        ConsoleStateStats Stats { get; }

        IConsoleConfiguration ConsoleConfiguration { get; }

        IRemainingWorkoutEstimates RemainingEstimates { get; }

        Workout Workout { get; }

        /// <summary>
        /// Has all the data for charts
        /// </summary>
        InWorkoutChartDataProvider ChartData { get; }

        /// <summary>
        /// Gets the current heart rate zones.
        /// </summary>
        List<HeartRateZoneModel> HeartRateZones { get; }

        bool IsMetric { get; }

        /// <summary>
        /// True when the workout runs on an equipmentless console (no machine attached).
        /// </summary>
        bool IsInEquipmentlessWorkout { get; }

        /// <summary>
        /// The video and music playing for this workout.
        /// </summary>
        Wolf.Core.Media.IMediaService Media { get; }

        /// <summary>
        /// Weight in kilograms and height in meters, regardless of IsMetric.
        /// </summary>
        double UserWeightKgs { get; }

        double UserHeightMeters { get; }

        /// <summary>
        /// Settable, unlike most other members.
        /// </summary>
        bool IsRecoveryWorkout { get; set; }

        IHeartRateHelper HeartRateHelper { get; }

        IWorkoutMusicInfoService MusicInfoService { get; }

        bool PauseOverrideSupported { get; }

        bool WorkoutHasPopMusic { get; }

        /// <summary>
        /// A BooleanCycle rather than a plain bool.
        /// </summary>
        BooleanCycle VolumeScreenAvailable { get; }

        Mix RecommendedPopMix { get; }

        string WorkoutAudioUrl { get; }

        /// <summary>
        /// Eases system volume changes during the workout (set once the container is built).
        /// </summary>
        IInWorkoutSystemVolumeInteractor InWorkoutSystemVolumeInteractor { get; }

        /// <summary>
        /// The program and challenge the workout was started from, if any; the workout log names them.
        /// </summary>
        string ProgramId { get; }

        string ChallengeId { get; }

        /// <summary>
        /// Check this before using any hardware-dependent metric or slider.
        /// </summary>
        bool Supports(IHardwareDependent hardwareDependentItem);
    }
}
