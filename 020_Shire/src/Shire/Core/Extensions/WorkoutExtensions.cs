using System;
using System.Collections.Generic;
using System.Linq;
using fenreVio.Api.DataObjects;
using fenreVio.Collections;
using fenreVio.Mathematics;
using fenreVio.Logger;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Util.Extensions;
using Shire.Core.Util.Units;
using MathNet.Numerics;
using MoreLinq;
using Pelrenia.Core.Console;
using UnitConversion;
using Pelrenia.Core;
using SpeedUnit = UnitConversion.SpeedUnit;

namespace Shire.Core.Extensions
{
    public static class WorkoutExtensions
    {
        public static Workout.WorkoutCategory Category(this Workout workout)
        {
            if (workout.IsManual())
            {
                return Workout.WorkoutCategory.Manual;
            }
            if (workout.IsVideoWorkout())
            {
                return Workout.WorkoutCategory.Video;
            }
            return Workout.WorkoutCategory.Workout;
        }

        public static bool IsManual(this Workout workout)
        {
            // A time target of three hours (10800 s), within the tolerance given to AlmostEqual,
            // marks a manual workout.
            return workout != null && workout.Target == Workout.TargetType.Seconds && Precision.AlmostEqual(workout.TargetValue, 60 * 60 * 3, 2);
        }

        public static bool IsVideoWorkout(this Workout workout)
        {
            return !string.IsNullOrWhiteSpace(workout?.BrightcoveVideoId);
        }

        /// <summary>
        /// A workout with a time or distance target that is not a manual workout.
        /// </summary>
        public static bool IsTimeDistanceWorkout(this Workout workout)
        {
            return workout != null && !workout.IsManual() && (workout.Target == Workout.TargetType.Seconds || workout.Target == Workout.TargetType.Meters);
        }

        public static string GetWorkoutMetadataAudioUrl(this Workout workout)
        {
            return workout?.Metadata?.Audio;
        }

        public static int CountType(this Workout workout, Workout.Control.ControlType type)
        {
            return workout?.Controls?.Count(c => c != null && c.Type == type) ?? 0;
        }

        public static List<Workout.Control> OnlyControlsOrderedByAt(this Workout workout, Workout.Control.ControlType type)
        {
            return workout?.Controls?.Where(c => c != null && c.Type == type).OrderBy(c => c.At).ToList() ?? new List<Workout.Control>();
        }

        /// <summary>
        /// Whether a category or subcategory of the workout's library filters is in the list
        /// (compared in lower case).
        /// </summary>
        public static bool DoesContainAtLeastOneCategoryFromList(this Workout workout, IEnumerable<string> categories)
        {
            var wanted = categories?.Where(x => x != null).Select(x => x.ToLowerInvariant()).ToList() ?? new List<string>();
            return workout?.LibraryFilters?
                .Where(filter => filter?.Categories != null)
                .SelectMany(filter => filter.Categories)
                .Where(category => category != null)
                .SelectMany(category => (category.Subcategories ?? new List<string>()).Concat(new[] { category.Name }))
                .Any(name => name != null && wanted.Contains(name.ToLowerInvariant())) ?? false;
        }

        public static bool HasMusic(this Workout workout)
        {
            return !string.IsNullOrWhiteSpace(workout?.Metadata?.Audio);
        }

        public static double CurrentAt(this Workout workout, FenreVioProConsole console)
        {
            if (workout == null || console == null)
            {
                return 0;
            }

            switch (workout.Target)
            {
                case Workout.TargetType.Seconds:
                    return console.LatestBasicInfo.TimeSeconds;

                case Workout.TargetType.Meters:
                    return console.LatestBasicInfo.DistanceMeters;

                default:
                    // Only time and distance targets are supported; any other target throws.
                    throw new NotSupportedException();
            }
        }

        public static List<Workout.Control> BoundedControls(this Workout workout, double maxMps, double maxIncline, double minIncline, double maxResistance, int minGear, int maxGear, double? constantMps = null, double? constantResistance = null, int? constantGear = null)
        {
            if (workout == null)
            {
                return null;
            }

            // Works on a JSON clone with nulls removed, so clamping below never alters the
            // workout's own controls; null controls yield null rather than an empty list.
            var controls = workout.Controls?.CloneJson().ExcludingNulls().ToList();
            if (controls == null)
            {
                return null;
            }

            // For each control type present, make sure a control sits at the start and at the
            // target end (within 5 units), so the bounded list always spans the whole workout; a
            // missing start copies the first value of that type, a missing end copies the last,
            // and ordering happens afterwards.
            workout.Controls.ExcludingNulls().DistinctBy(x => x.Type).Select(x => x.Type).ForEach(x =>
            {
                if (!controls.Any(k => k.At.AlmostEqual(0, 5) && k.Type == x))
                {
                    controls.Add(new Workout.Control
                    {
                        At = 0,
                        Value = controls?.FirstOrDefault(k => k.Type == x)?.Value ?? 0,
                        Type = x,
                    });
                }

                if (!controls.Any(k => k.At.AlmostEqual(workout.TargetValue, 5) && k.Type == x))
                {
                    controls.Add(new Workout.Control
                    {
                        At = workout.TargetValue,
                        Value = controls?.LastOrDefault(k => k.Type == x)?.Value ?? 0,
                        Type = x,
                    });
                }
            });

            controls = controls.OrderBy(x => x.At).ToList();

            // A constant speed, resistance or gear replaces every value of that type outright and
            // is not clamped to the machine limits.
            controls.Where(x => x.Type == Workout.Control.ControlType.Mps).ForEach(x => x.Value = constantMps ?? Math.Min(x.Value, maxMps));
            controls.Where(x => x.Type == Workout.Control.ControlType.Incline).ForEach(x =>
            {
                // Incline is clamped on both sides, while speed and resistance are only capped
                // from above.
                x.Value = Math.Min(x.Value, maxIncline);
                x.Value = Math.Max(x.Value, minIncline);
            });
            controls.Where(x => x.Type == Workout.Control.ControlType.Resistance).ForEach(x => x.Value = constantResistance ?? Math.Min(x.Value, maxResistance));
            // Gear is rounded to the nearest whole gear before clamping to the console range.
            controls.Where(x => x.Type == Workout.Control.ControlType.Gear).ForEach(x => x.Value = constantGear ?? (int)(MathUtils.Clamp(Math.Round(x.Value), minGear, maxGear)));

            return controls;
        }

        public static bool MustUseEstimatedPace(this Workout workout)
        {
            // Null workouts give false; otherwise true when no meaningful speed control exists.
            return !workout?.HasControlsFor(Workout.Control.ControlType.Mps) ?? false;
        }

        /// <summary>
        /// Gets if the workout has controls for the specified control type (non-zero and isn't the same as target time/distance, if a zero target).
        /// </summary>
        /// <param name="workout">The workout.</param>
        /// <param name="type">The type of control.</param>
        /// <returns>true if the Workout has meaningful controls (that are also not the same as the default starting control)</returns>
        public static bool HasControlsFor(this Workout workout, Workout.Control.ControlType type)
        {
            return workout?.Controls?.HasControlsFor(type, workout.TargetValue) ?? false;
        }

        private static bool HasControlsFor(this IEnumerable<Workout.Control> controls, Workout.Control.ControlType type, double targetValue)
        {
            if (controls.CountSafe() < 1)
            {
                return false;
            }

            // A control counts when it is past the start or differs from the default, and also
            // lies more than one unit before the target end, so the filler controls added at the
            // end do not count.
            return controls.Any(c => c != null && c.Type == type && ((c.At > double.Epsilon || !c.IsAlmostDefaultValue(3)) && c.At < targetValue - 1));
        }

        /// <summary>
        /// Gets if the workout spec has controls for the specified control type (non-zero and isn't the same as target time/distance, if a zero target).
        /// </summary>
        /// <param name="controls">The controls.</param>
        /// <param name="type">The type of control.</param>
        /// <returns>true if the Workout has meaningful controls (that are also not the same as the default starting control)</returns>
        public static bool HasControlsFor(this IEnumerable<Workout.Control> controls, Workout.Control.ControlType type)
        {
            if (controls.CountSafe() < 1)
            {
                return false;
            }

            // Unlike the overload taking a target value, controls at the very end are counted
            // here.
            return controls.Any(c => c != null && c.Type == type && (c.At > double.Epsilon || !c.IsAlmostDefaultValue(3)));
        }

        public static List<Workout.Control> ConvertInclineControlsToResistance(this IEnumerable<Workout.Control> workoutControls, double consoleMinResistance, double consoleMaxResistance, bool roundResistanceValues = true)
        {
            if (workoutControls == null)
            {
                return null;
            }

            // workout controls has to be not null if we're still around here
            return workoutControls.Where(c => c != null).Select(c => new Workout.Control
            {
                At = c.At,
                HasBeenSent = c.HasBeenSent,
                OverriddenByUser = c.OverriddenByUser,
                Type = c.Type == Workout.Control.ControlType.Incline ? Workout.Control.ControlType.Resistance : c.Type,
                Value = c.Type == Workout.Control.ControlType.Incline ? InclineResistanceUtil.InclineToResistance(c.Value / 100, consoleMinResistance, consoleMaxResistance, roundResistanceValues) : c.Value
            }).ToList();
        }

        public static List<Workout.Control> ConvertResistanceControlsToIncline(this IEnumerable<Workout.Control> workoutControls, double consoleMaxResistance, double consoleMinGrade, double consoleMaxGrade)
        {
            if (workoutControls == null)
            {
                return null;
            }

            // workout controls has to be not null if we're still around here
            return workoutControls.Where(c => c != null).Select(c => new Workout.Control
            {
                At = c.At,
                HasBeenSent = c.HasBeenSent,
                OverriddenByUser = c.OverriddenByUser,
                Type = c.Type == Workout.Control.ControlType.Resistance ? Workout.Control.ControlType.Incline : c.Type,
                Value = c.Type == Workout.Control.ControlType.Resistance ? InclineResistanceUtil.ResistanceToIncline(c.Value, consoleMaxResistance, consoleMinGrade / 100.0, consoleMaxGrade / 100.0) * 100 : c.Value
            }).ToList();
        }

        #region Resistance & Incline Utils
        public static void ConvertInclineWorkoutToResistanceIfNecessary(this Workout workout, FenreVioProConsole console)
        {
            if (workout == null)
            {
                return;
            }

            workout.Controls = ConvertInclineControlsToResistanceIfNecessary(workout.Controls, console, workout.TargetValue);
        }

        public static List<Workout.Control> ConvertInclineControlsToResistanceIfNecessary(this List<Workout.Control> controls, FenreVioProConsole console, double targetValue)
        {
            if (controls.CountSafe() < 1 || console?.ConsoleInfo == null)
            {
                return controls;
            }

            // Pure incline case: the console can set resistance but not incline and the workout
            // has only incline controls, so every incline control is replaced by a resistance
            // control and any resistance controls are dropped.
            bool isPureInclineBased = !console.ConsoleInfo.CanSetIncline && console.ConsoleInfo.CanSetResistance && !controls.HasControlsFor(Workout.Control.ControlType.Resistance) && controls.HasControlsFor(Workout.Control.ControlType.Incline);
            bool isEllipticalWithInclineControlsAndWithoutResistanceRR = console.ConsoleInfo.MachineType == ConsoleType.Elliptical &&
                                                                         controls.HasControlsFor(Workout.Control.ControlType.Incline, targetValue) &&
                                                                         !controls.HasControlsFor(Workout.Control.ControlType.Resistance, targetValue) &&
                                                                         !controls.HasControlsFor(Workout.Control.ControlType.RelativeResistance, targetValue) &&
                                                                         console.ConsoleInfo.CanSetIncline &&
                                                                         console.ConsoleInfo.CanSetResistance;

            if (isPureInclineBased)
            {
                return controls.Where(c => c.Type != Workout.Control.ControlType.Resistance).ConvertInclineControlsToResistance(console.ConsoleInfo.MinResistanceLevel, console.ConsoleInfo.MaxResistanceLevel, true);
            }

            // Here the original incline controls are kept and resistance copies are appended, so
            // the list then holds both types and is no longer in order of At.
            if (isEllipticalWithInclineControlsAndWithoutResistanceRR)
            {
                var controlsToConvert = controls.Where(x => x.Type == Workout.Control.ControlType.Incline);
                var convertedControls = controlsToConvert.ConvertInclineControlsToResistance(console.ConsoleInfo.MinResistanceLevel, console.ConsoleInfo.MaxResistanceLevel);
                // Mutates the list that was passed in, which may be the workout's own Controls.
                controls.AddRange(convertedControls);
            }

            return controls;
        }

        /// <summary>
        /// Converts Relative Resistance controls to Resistance controls, using some given ConsoleInfo to be a little more accurate.
        /// </summary>
        /// <param name="workout">The workout.</param>
        /// <param name="consoleInfo">The console information.</param>
        /// <returns></returns>
        public static List<Workout.Control> ConvertRelativeResistanceControlsToResistance(this Workout workout, IConsoleInfo consoleInfo = null)
        {
            return ConvertRelativeResistanceToResistance(workout.Controls, consoleInfo);
        }

        /// <summary>
        /// Converts Relative Resistance controls to Resistance controls, using some given ConsoleInfo to be a little more accurate.
        /// </summary>
        /// <param name="controls">The controls.</param>
        /// <param name="consoleInfo">The console information.</param>
        /// <returns></returns>
        public static List<Workout.Control> ConvertRelativeResistanceToResistance(this IEnumerable<Workout.Control> controls, IConsoleInfo consoleInfo)
        {
            if (controls == null)
            {
                return null;
            }

            var minResistance = consoleInfo?.MinResistanceLevel ?? 1;
            // A max level of 0 or a missing console falls back to 26, so the conversion always has
            // a usable range.
            var maxResistance = consoleInfo?.MaxResistanceLevel > 0 ? consoleInfo?.MaxResistanceLevel ?? 26 : 26; // 0 is the max Resistance representation of any lower-end console. This just has to be a number to continue.

            return controls.Where(c => c != null)
                           .Select(c => new Workout.Control
                           {
                               At = c.At,
                               HasBeenSent = c.HasBeenSent,
                               OverriddenByUser = c.OverriddenByUser,
                               Type = c.Type == Workout.Control.ControlType.RelativeResistance ? Workout.Control.ControlType.Resistance : c.Type,
                               Value = c.Type == Workout.Control.ControlType.RelativeResistance ? ResistanceRelativeResistanceUtil.RelativeResistanceToResistance(c.Value, minResistance, maxResistance) : c.Value
                           })
                           .ToList()
                           .GroupBy(x => new { x.At, x.Type })
                           .OrderBy(y => y.Key.At)
                           .Select(z => z.Last())
                           .ToList();
        }

        /// <summary>
        /// Converts Resistance controls to Relative Resistance controls, using some given ConsoleInfo to be a little more accurate.
        /// </summary>
        /// <param name="workoutControls">The controls.</param>
        /// <param name="consoleInfo">The console information.</param>
        /// <returns></returns>
        public static List<Workout.Control> ConvertResistanceControlsToRelativeResistance(this IEnumerable<Workout.Control> workoutControls, IConsoleInfo consoleInfo = null)
        {
            var minResistance = consoleInfo?.MinResistanceLevel ?? 1;
            var maxResistance = consoleInfo?.MaxResistanceLevel > 0 ? consoleInfo?.MaxResistanceLevel ?? 26 : 26; // 0 is the max Resistance representation of any lower-end console. This just has to be a number to continue.

            // The range is computed before the null check, so a null input still returns null
            // without error.
            if (workoutControls == null)
            {
                return null;
            }

            // workout controls has to be not null if we're still around here
            return workoutControls.Where(c => c != null).Select(c => new Workout.Control
            {
                At = c.At,
                HasBeenSent = c.HasBeenSent,
                OverriddenByUser = c.OverriddenByUser,
                Type = c.Type == Workout.Control.ControlType.Resistance ? Workout.Control.ControlType.RelativeResistance : c.Type,
                Value = c.Type == Workout.Control.ControlType.Resistance ? ResistanceRelativeResistanceUtil.ResistanceToRelativeResistance(c.Value, minResistance, maxResistance) : c.Value
            }).ToList();
        }

        public static void ConvertWorkoutControlsForConsole(this Workout workout, FenreVioProConsole console)
        {
            var consoleInfo = console.ConsoleInfo;
            // Belt-based machines need no conversion.
            if (consoleInfo.MachineType.IsBeltBasedMachine())
            {
                return; // We don't require any conversion on a treadmill.
            }

            bool hasRR = workout.HasControlsFor(Workout.Control.ControlType.RelativeResistance);
            bool hasR = workout.HasControlsFor(Workout.Control.ControlType.Resistance);
            bool hasI = workout.HasControlsFor(Workout.Control.ControlType.Incline);
            if (!hasRR)
            {
                // convert R or I controls to RR
                if (!hasR && !hasI)
                {
                    Log.Trace("Workout", "Workout doesn't have any Resistance, RelativeResistance, or Incline controls.  Not converting.");
                    return; // Workout has only time/distance controls.
                }

                // Incline-only workouts on a console that cannot set incline are first mapped to
                // resistance over a fixed 1 to 26 range without rounding, then to relative
                // resistance below.
                if (!hasR && hasI && !console.ConsoleInfo.CanSetIncline)
                {
                    workout.Controls = workout.Controls.ConvertInclineControlsToResistance(1, 26, false);
                }
                // Checked again rather than using hasR, since the incline conversion above may
                // have just produced resistance controls.
                if (workout.HasControlsFor(Workout.Control.ControlType.Resistance))
                {
                    workout.Controls = workout.Controls.ConvertResistanceControlsToRelativeResistance(consoleInfo);
                }
            }

            if (!workout.HasControlsFor(Workout.Control.ControlType.RelativeResistance))
            {
                Log.Trace("Workout", "Attempted to convert workout controls to RelativeResistance, but did not succeed. Not converting.");
                return; // Something has gone wrong here in our controls conversion that we cannot find R or RR on this workout.
            }

            // convert RR to console target type
            var targetType = console.GetTargetControlType();
            // If any control already has the target type, conversion stops so existing controls
            // are not overwritten.
            if (workout.Controls.Any(x => x.Type == targetType))
            {
                return; //The workout already has controls that match the expected type. Don't overwrite those controls.
            }

            workout.ConvertWorkoutControlsFromRelativeResistanceToTarget(console, targetType);
        }

        public static void ConvertWorkoutControlsFromRelativeResistanceToTarget(this Workout workout, FenreVioProConsole console, Workout.Control.ControlType targetType)
        {
            // For a target type without a range this yields (-1, -1).
            var (min, max) = GetConsoleMaxMinFromTargetType(console.ConsoleInfo, targetType);
            workout.Controls = workout.Controls?.Where(c => c != null).Select(c => new Workout.Control
            {
                At = c.At,
                HasBeenSent = c.HasBeenSent,
                OverriddenByUser = c.OverriddenByUser,
                SentToResetOverrideByUser = c.SentToResetOverrideByUser,
                Type = c.Type == Workout.Control.ControlType.RelativeResistance ? targetType : c.Type,
                Value = c.Type == Workout.Control.ControlType.RelativeResistance ? ResistanceRelativeResistanceUtil.RelativeResistanceToResistance(c.Value, min, max) : c.Value
            }).ToList();
        }

        public static (double min, double max) GetConsoleMaxMinFromTargetType(this IConsoleInfo info, Workout.Control.ControlType targetType)
        {
            switch (targetType)
            {
                case Workout.Control.ControlType.Gear:
                    // Consoles that cannot set gear fall back to 1 to 26, the same range used for
                    // resistance.
                    var gearTuple = info.CanSetGear ? (info.MinGear, info.MaxGear) : (1, 26); // 26 is the max Resistance representation of any lower-end console. This just has to be a number to continue.
                    return (gearTuple.Item1, gearTuple.Item2);

                case Workout.Control.ControlType.Resistance:
                    return info.CanSetResistance ? (info.MinResistanceLevel, info.MaxResistanceLevel) : (1, 26); // 26 is the max Resistance representation of any lower-end console. This just has to be a number to continue.

                case Workout.Control.ControlType.Incline:
                    // Without settable incline the range falls back to -5 to 20.
                    return info.CanSetIncline ? (info.MinIncline, info.MaxIncline) : (-5, 20);

                default:
                    return (-1, -1);
            }
        }

        public static Workout.Control.ControlType GetTargetControlType(this FenreVioProConsole console)
        {
            // Aerobic machines prefer gear, then resistance; everything else, including an aerobic
            // machine with neither, targets incline.
            if (console.ConsoleInfo.MachineType.IsAerobicMachine())
            {
                if (console.ConsoleInfo.CanSetGear)
                {
                    return Workout.Control.ControlType.Gear;
                }
                if (console.ConsoleInfo.CanSetResistance)
                {
                    return Workout.Control.ControlType.Resistance;
                }
            }

            return Workout.Control.ControlType.Incline;
        }
        #endregion

        public static double? ConstantMapWorkoutPaceMps(this Workout workout, bool isMetric, ConsoleType type)
        {
            double? constantMps = null;
            // A constant pace is used only on non-aerobic machines for non-map workouts that have
            // no speed controls, or when the workout or its controls are null.
            if (!type.IsAerobicMachine() && workout?.IsGoogleMap != true && (!workout?.Controls?.Any(c => c.Type == Workout.Control.ControlType.Mps) ?? true))
            {
                // The estimated speed is in kph or mph depending on isMetric and is converted to
                // meters per second.
                constantMps = UnitUtil.EnsureMps(isMetric ? SpeedUnit.Kph : SpeedUnit.Mph, type.EstimateWorkoutSpeed(isMetric), -1);
            }
            return constantMps;
        }
    }
}
