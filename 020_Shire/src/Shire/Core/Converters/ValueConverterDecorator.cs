/*
 * Chains several converters into one. The output of each converter becomes the input of the next,
 * and the final object is cast to TFinish.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace Shire.Core.Converters
{
    public class ValueConverterDecorator<TStart, TFinish> : MvxValueConverter<TStart, TFinish>
    {
        private readonly IEnumerable<IMvxValueConverter> converters;

        public ValueConverterDecorator(params IMvxValueConverter[] converters)
        {
            this.converters = converters;
        }

        protected override TFinish Convert(TStart value, Type targetType, object parameter, CultureInfo culture)
        {
            object input = value;
            foreach (var converter in converters)
            {
                // Each converter gets the same targetType, parameter and culture. None of them
                // sees the previous converter's target type.
                input = converter.Convert(input, targetType, parameter, culture);
            }
            // With no converters, this returns the starting value itself. If the final object is
            // not a TFinish, the cast throws.
            return (TFinish) input;
        }

    }
}
