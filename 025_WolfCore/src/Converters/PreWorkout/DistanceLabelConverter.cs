/*
 * Produces distance unit labels from a metric flag. True gives kilometres or metres, and false
 * gives miles or feet. Whether the label is upper-cased is fixed for each instance by its
 * constructor.
 */
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.IoC;
using Shire.Core.Util.Units;
using fenreVio.Extensions;
using Wolf.Core.Resources;

namespace Wolf.Core.Converters.PreWorkout {

    /// <summary>
    /// Generates a text label for Kph or Mph targets for preworkout summary
    /// </summary>
    [MvxUnconventional]
    public class DistanceLabelConverter : MvxValueConverter<bool, string>
    {
        /// <summary>
        /// Set once in the constructor; it decides whether every label this instance returns is
        /// upper-cased.
        /// </summary>
        bool upperCase;
        public DistanceLabelConverter(bool upperCase = false) {
            this.upperCase = upperCase;
        }
        protected override string Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {           
            // The inline function upper-cases the chosen label only when the instance was built
            // with upperCase true. For example, true with upperCase gives the km string
            // upper-cased.
            return ((Func<string, string>)(s => upperCase ? s.ToUpper() : s))(
                value
                    ? AppStrings.km
                    : AppStrings.mi
            );
        }
    }
    /// <summary>
    /// Unregistered by convention, since its constructor takes an argument, like the converter
    /// above.
    /// </summary>
    [MvxUnconventional]
    public class SmallDistanceLabelConverter : MvxValueConverter<bool, string>
    {
        bool upperCase;
        public SmallDistanceLabelConverter(bool upperCase = false) {
            this.upperCase = upperCase;
        }
        protected override string Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {           
            // Uses the same casing rule as DistanceLabelConverter but for short lengths: true
            // gives metres and false gives feet.
            return ((Func<string, string>)(s => upperCase ? s.ToUpper() : s))(
                value
                    ? AppStrings.m
                    : AppStrings.ft
            );
        }
    }
}
