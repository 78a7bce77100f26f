using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using MvvmCross.Platform.Converters;

namespace Shire.Core.Converters
{
    public class ObservableToListConverter<TValue> : MvxValueConverter<List<TValue>, ObservableCollection<TValue>>
    {
        /// <summary>
        /// ConvertBack only; Convert keeps the base behaviour.
        /// </summary>
        protected override List<TValue> ConvertBack(ObservableCollection<TValue> value, Type targetType, object parameter, CultureInfo culture)
        {
        	// return a shallow copy of the new list, so that we don't accidentally
			// remove items from the original list, but the source items are still in sync
            return value.ToList();
        }
    }
}
