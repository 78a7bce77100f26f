/*
 * Builds a lookup, once at construction, from each header/HUD enum value to the supplied type
 * whose name is the enum name followed by "HeaderPageViewModel", matched without regard to case.
 * GetViewModelForType returns the mapped Type, not an instance, or null when nothing matched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wolf.Core.ViewModels.InWorkout.Header.Pages;

namespace Wolf.Core.Util
{
    public class InWorkoutHeaderPageViewMapper
    {
        public InWorkoutHeaderPageViewMapper(IEnumerable<Type> assemblyTypes)
        {
            mappings = new Dictionary<InWorkoutHeaderHudType, Type>();

            // ToDictionary throws if two supplied types have names equal under case-insensitive
            // comparison, for example the same class name in two namespaces.
            var viewModelTypes = assemblyTypes.Where(x => x.Name.EndsWith("HeaderPageViewModel", StringComparison.Ordinal)).ToDictionary(
                x => x.Name,
                x => x,
                StringComparer.CurrentCultureIgnoreCase);

            // By name: the enum holds other names for the same values (Chart, MUSIC), each value mapped once.
            foreach (var name in Enum.GetNames(typeof(InWorkoutHeaderHudType)))
            {
                var value = (InWorkoutHeaderHudType)Enum.Parse(typeof(InWorkoutHeaderHudType), name);
                // For an enum name Chart the key is "ChartHeaderPageViewModel".
                var searchKey = $"{name}HeaderPageViewModel";

                // The value check keeps a second name that parses to an already-mapped value from
                // adding a duplicate key, which Add would reject.
                if (viewModelTypes.ContainsKey(searchKey) && !mappings.ContainsKey(value))
                {
                    mappings.Add(value, viewModelTypes[searchKey]);
                }
            }
        }

        public Type GetViewModelForType(InWorkoutHeaderHudType type)
        {
            if (!mappings.ContainsKey(type))
            {
                return null;
            }

            return mappings[type];
        }

        private readonly Dictionary<InWorkoutHeaderHudType, Type> mappings;
    }
}
