/*
 * Holds a shared lookup from converter names to converter instances for bit field values.
 * CreateConverters must run before Map is used, because Map stays null until then; each call
 * replaces the whole dictionary with new instances.
 */
using System.Collections.Generic;

namespace Shire.Core.FitPro.Equipment.Converters
{
    public static class ConverterMap
    {
        public static Dictionary<string, IBitFieldConverter> Map;

        public static void CreateConverters(IEquipmentConsole console)
        {
            // The resistance and gear converters keep the console and read its bit field values
            // during each conversion, so the console passed here is the one whose values they use.
            var map = new Dictionary<string, IBitFieldConverter>
            {
                {"audioSourceConverter", new AudioSourceConverter(3)},
                {"boolConverter", new BoolConverter(1)},
                {"burnRateConverter", new BurnRateConverter()},
                {"caloriesConverter", new CaloriesConverter(4)},
                {"doubleConverter", new DoubleConverter()},
                {"gradeConverter", new GradeConverter()},
                {"intConverter_1", new IntConverter(1)},
                {"intConverter_2", new IntConverter(2)},
                {"intConverter_4", new IntConverter(4)},
                {"intervalDoubleConverter", new IntervalConverter()},
                {"intervalIntConverter", new IntervalConverter(true)},
                {"keyConverter", new KeyObjConverter(14)},
                {"modeConverter", new ModeConverter(1)},
                {"pulseConverter", new PulseConverter(4)},
                {"resistanceConverter", new ResistanceConverter(console)},
                {"speedConverter", new SpeedConverter()},
                {"stringConverter", new StringConverter(45)},
                {"verticalMeterConverter", new VerticalMeterConverter()},
                {"fanStateConverter", new FanStateConverter(1)},
                {"gearConverter", new GearConverter(console)}
            };
            // Map is assigned only once the dictionary is fully built, never while entries are
            // still being added.
            Map = map;
        }
    }
}
