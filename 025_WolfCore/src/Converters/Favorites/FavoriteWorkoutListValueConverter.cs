/*
 * Builds display cell models for a list of favorite workouts. The list converter resolves
 * ILocalSettings from the MvvmCross container and creates one item converter that every element of
 * the list shares. Each item is filled in two stages. Fields such as the id, title, target labels
 * and unit labels are set before the model is returned. A background task asks the workout
 * estimator for stats, fills the value strings later, and then sets Initialized through the
 * main-thread dispatcher. A null list gives an empty list, while a null workout or a failed
 * synchronous conversion gives a null entry in the list.
 */
using Wolf.Core.Models;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Globalization;
using fenreVio.Api.DataObjects;
using Shire.Core.Api.FenreVio.DataObjects;
using MvvmCross.Platform.Converters;
using Shire.Core.Util;
using System.Threading.Tasks;
using Shire.Core;
using fenreVio.Logger;
using Shire.Core.Extensions;
using Shire.Core.FitPro.Equipment.DataObjects;
using UnitConversion;
using static fenreVio.Formatters.ValueFormatters;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using Wolf.Core.Services;
using Wolf.Core.Resources;
using MvvmCross.Platform.IoC;
using Pelrenia.Core;


namespace Wolf.Core.Converters.Favorites {
    /// <summary>
    /// Excluded from convention registration because it needs an IWorkoutEstimator in its
    /// constructor.
    /// </summary>
    [MvxUnconventional]
    public class FavoriteWorkoutListValueConverter : MvxValueConverter<IList<Workout>, IList<FavoriteWorkoutCellModel>>
    {
        private readonly FavoriteWorkoutValueConverter valueConverter;
        private readonly ILocalSettings localSettings;

        public FavoriteWorkoutListValueConverter(IWorkoutEstimator workoutEstimator)
        {
            // These settings are handed to the item converter, so the metric flag and console used
            // by every item come from one resolved instance.
            localSettings = Mvx.Resolve<ILocalSettings>();
            valueConverter = new FavoriteWorkoutValueConverter(workoutEstimator, localSettings);
        }

        protected override IList<FavoriteWorkoutCellModel> Convert(IList<Workout> value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return new List<FavoriteWorkoutCellModel>();
            }

            // Nulls are not filtered out, so the result has the same count as the input and may
            // hold null entries.
            return value.Select(valueConverter.ConvertTo).ToList();
        }
    }

    [MvxUnconventional]
    public class FavoriteWorkoutValueConverter : MvxValueConverter<Workout, FavoriteWorkoutCellModel>
    {
        private readonly ILocalSettings localSettings;
        private readonly IWorkoutEstimator workoutEstimator;
        private readonly IMvxMainThreadDispatcher dispatch;

        public FavoriteWorkoutValueConverter(IWorkoutEstimator workoutEstimator, ILocalSettings localSettings)
        {
            this.localSettings = localSettings;
            this.workoutEstimator = workoutEstimator;
            this.dispatch = Mvx.Resolve<IMvxMainThreadDispatcher>();
        }


        #region Converts Workouts to FavoriteWorkoutCellModels


        /// <summary>
        /// Exposes the protected Convert with null type, parameter and culture so it can be passed
        /// straight to Select.
        /// </summary>
        public FavoriteWorkoutCellModel ConvertTo(Workout value)
        {
            return Convert(value, null, null, null);
        }

        protected override FavoriteWorkoutCellModel Convert(Workout value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }


            // Title falls back to an empty string, so bindings never receive a null title.
            var result = new FavoriteWorkoutCellModel {
                ID = value.Id,
                ImageURL = value.ImageUri,
                Title = value.Title ?? "",
                IsStrengthWorkout = value.IsStrengthWorkout(),
            };

            // This try covers only the synchronous steps. Exceptions thrown inside the background
            // task are caught by its own inner handler and never reach the catch below.
            try
            {
                //No need to wait on the task to finish.
                Task.Run(async () => {
                    try
                    {
                        // The constant pace passed to the estimator depends on the metric setting
                        // and on the console's machine type. ConsoleType.Unknown is used when
                        // there is no console or no console info.
                        var stats = await workoutEstimator.Estimate(
                                        value,
                                        value.ConstantMapWorkoutPaceMps(localSettings.IsMetric,
                                            localSettings.Console?.ConsoleInfo?.MachineType ?? ConsoleType.Unknown)
                                        );


                        // A Meters target shows one decimal in km or miles. For example, 5000
                        // estimated metres with metric units gives "5.0". An All target sets
                        // nothing here, and the synchronous switch below clears it.
                        switch (value.Target)
                        {
                            case Workout.TargetType.Meters:
                                result.TargetValueString = string.Format("{0:N1}", localSettings.IsMetric ? UnitUtil.EnsureKilometers(DistanceUnit.Meters, stats.Meters, 1) : UnitUtil.EnsureMiles(DistanceUnit.Meters, stats.Meters, 1));
                                break;
                            case Workout.TargetType.Seconds:
                                result.TargetValueString = SecondsFormatter.Format(stats.Seconds, 0);
                                break;
                        }
                        // Elevation stays in metres when metric and is converted to feet
                        // otherwise, then rounded up, so 12.1 shows as "13".
                        result.ElevationGainValueString = string.Format("{0:N0}", Math.Ceiling(localSettings.IsMetric ? stats.ElevationMetersGained : UnitUtil.EnsureFeet(DistanceUnit.Meters, stats.ElevationMetersGained, 0)));
                        result.CalsValueString = string.Format("{0:N0}", Math.Ceiling(stats.Calories));

                        // Initialized is set through the main-thread dispatcher once the estimated
                        // strings are written.
                        dispatch.RequestMainThreadAction(() => { result.Initialized = true; });
                    }
                    catch (Exception ex)
                    {
                        // A failed estimate is only logged, and the model keeps the labels already
                        // set and no value strings.
                        Log.Error("Workout", string.Format("Error gettings stats for favorite workout: {0} {1}", ex.Message, ex.StackTrace));
                    }
                });

                // This runs straight after the task is started and does not wait for it, so the
                // model can be returned before its value strings exist.
                switch (value.Target)
                {
                    case Workout.TargetType.Meters:
                        result.TargetTypeString = AppStrings.distance;
                        result.TargetUnitsString = localSettings.IsMetric ? AppStrings.km : AppStrings.mi;
                        break;
                    case Workout.TargetType.Seconds:
                        result.TargetTypeString = AppStrings.time;
                        result.TargetUnitsString = "";
                        break;
                    case Workout.TargetType.All:
                        result.TargetTypeString = "";
                        result.TargetUnitsString = "";
                        result.TargetValueString = "";
                        break;

                }

                result.ElevationGainUnitsString = localSettings.IsMetric ? AppStrings.m : AppStrings.ft;
                // Initialized is already true when the model is returned, before the background
                // stats have arrived.
                result.Initialized = true;
            }
            catch (Exception ex)
            {
                Log.Error("Workout", string.Format("Error converting favorite workout: {0} {1}", ex.Message, ex.StackTrace));
                // A failure here drops the item, although the background task may already be
                // running against the discarded model.
                return null;
            }

            return result;

            #endregion
        }
    }
}
