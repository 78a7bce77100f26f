/*
 * Returns true only when the bound map type equals the MapType passed as the binding parameter.
 */
using System;
using System.Globalization;
using MvvmCross.Binding;
using MvvmCross.Platform.Converters;
using Shire.Core.Maps;

namespace Wolf.Core.Converters {
    
    public class DrawMapFabOptionInvertedVisibilityValueConverter : MvxValueConverter<MapType, bool>
    {
        protected override bool Convert(MapType value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter must be a boxed MapType. A parameter of another type fails the cast,
            // and a null parameter throws when it is unboxed.
            return value == (MapType)parameter;
        }
    }
}
