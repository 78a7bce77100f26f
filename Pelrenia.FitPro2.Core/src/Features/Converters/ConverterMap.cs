/*
 * Holds one shared instance of each feature converter, keyed by its concrete type, so FeatureInfo
 * can resolve a converter from the Type named in its attribute. The dictionary is built once, when
 * the class is first used.
 */
using Pelrenia.FitPro2.Core.Features.Converters;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Pelrenia.FitPro2.Core.Features.Converters
{
    internal static class ConverterMap
    {
        /// <summary>
        /// Registering a converter type here is required: FeatureInfo's indexer lookup throws
        /// KeyNotFoundException for a type that is missing. One instance serves every feature,
        /// which works because the converters shown hold only constants.
        /// </summary>
        private static readonly Dictionary<Type, IFeatureConverter> _entries = new Dictionary<Type, IFeatureConverter>()
      {
        { typeof(BlankConverter), new BlankConverter()},
        { typeof(BooleanValueConverter), new BooleanValueConverter()},
        { typeof(CalibrationStateConverter), new CalibrationStateConverter()},
        { typeof(FloatValueConverter), new FloatValueConverter()},
        { typeof(IntValueConverter), new IntValueConverter()},
        { typeof(KeyCodeConverter), new KeyCodeConverter()},
        { typeof(LanguageConverter), new LanguageConverter()},
        { typeof(SystemModeConverter), new SystemModeConverter()},
        { typeof(UnitsConverter), new UnitsConverter()},
        { typeof(WorkoutStateConverter), new WorkoutStateConverter()},
        { typeof(FanStateConverter), new FanStateConverter()},
        { typeof(DeviceTypeConverter), new DeviceTypeConverter()},
        { typeof(DriveMotorErrorCodeConverter), new DriveMotorErrorCodeConverter()},
      };

        /// <summary>
        /// Wraps _entries in a read-only view, so adding or removing through Entries throws
        /// NotSupportedException while lookups read the same dictionary.
        /// </summary>
        public static IDictionary<Type, IFeatureConverter> Entries = new ReadOnlyDictionary<Type, IFeatureConverter>(_entries);
    }
}
