/*
 * Keeps one shared converter instance per converter type, so a field's converter type can be
 * looked up as an instance. The stateless converters are built once. The resistance and gear
 * converters depend on a console, so they exist only after UpdateConsole, and each console that
 * calls it replaces them for every user of the map. Map offers the same instances keyed by name.
 */
using Pelrenia.Core.Console;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Pelrenia.FitPro1.Bits.Converters
{
    public static class ConverterMap
    {
        private static readonly Dictionary<Type, IBitFieldConverter> _entries = new Dictionary<Type, IBitFieldConverter>()
        {
            { typeof(AudioSourceConverter), new AudioSourceConverter() },
            { typeof(BoolConverter), new BoolConverter() },
            { typeof(BurnRateConverter), new BurnRateConverter() },
            { typeof(CaloriesConverter), new CaloriesConverter() },
            { typeof(DoubleConverter), new DoubleConverter() },
            { typeof(GradeConverter), new GradeConverter() },
            { typeof(ByteConverter), new ByteConverter() },
            { typeof(ShortConverter), new ShortConverter() },
            { typeof(IntConverter), new IntConverter() },
            { typeof(IntervalIntConverter), new IntervalIntConverter() },
            { typeof(IntervalDoubleConverter), new IntervalDoubleConverter() },
            { typeof(KeyObjConverter), new KeyObjConverter() },
            { typeof(ModeConverter), new ModeConverter() },
            { typeof(PulseConverter), new PulseConverter() },
            { typeof(SpeedConverter), new SpeedConverter() },
            { typeof(StringConverter), new StringConverter() },
            { typeof(VerticalMeterConverter), new VerticalMeterConverter() },
            { typeof(FanStateConverter), new FanStateConverter() },
        };

        /// <summary>
        /// Wraps _entries rather than copying it, so entries that UpdateConsole adds later show
        /// through it too.
        /// </summary>
        internal static readonly IDictionary<Type, IBitFieldConverter> Entries = new ReadOnlyDictionary<Type, IBitFieldConverter>(_entries);

        /// <summary>
        /// ResistanceConverter keeps the DeviceType it is given, and FitPro1Console reports
        /// Device.Main until its machine is known, so the console calls this again after start-up
        /// to pick up the machine.
        /// </summary>
        internal static void UpdateConsole(FenreVioPro1Console console)
        {
            _entries[typeof(ResistanceConverter)] = new ResistanceConverter(console.LatestBasicInfo, console.DeviceType);
            _entries[typeof(GearConverter)] = new GearConverter(console.LatestBasicInfo);
        }

        /// <summary>
        /// The converters by name, as 020's field attributes name them: the converter's type name
        /// with a lower-case first letter ("speedConverter").
        /// </summary>
        public static IDictionary<string, IBitFieldConverter> Map
        {
            get
            {
                // A new dictionary on each get: edits to it don't reach _entries, though the
                // converter instances are shared.
                var map = new Dictionary<string, IBitFieldConverter>();
                foreach (var entry in _entries)
                {
                    var name = entry.Key.Name;
                    map[char.ToLowerInvariant(name[0]) + name.Substring(1)] = entry.Value;
                }

                return map;
            }
        }
    }
}
