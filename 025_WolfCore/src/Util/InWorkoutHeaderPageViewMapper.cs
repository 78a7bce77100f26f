using System;
using System.Collections.Generic;
using System.Linq;
using Wolf.Core.ViewModels.InWorkout.Header.Pages;

namespace Wolf.Core.Util
{
    /// <summary>
    /// Maps each header HUD type to the view model type named "{type}HeaderPageViewModel".
    /// </summary>
    public class InWorkoutHeaderPageViewMapper
    {
        public InWorkoutHeaderPageViewMapper(IEnumerable<Type> assemblyTypes)
        {
            mappings = new Dictionary<InWorkoutHeaderHudType, Type>();

            // Matching ignores case. Two types whose names differ only by case make ToDictionary
            // throw.
            var viewModelTypes = assemblyTypes.Where(x => x.Name.EndsWith("HeaderPageViewModel", StringComparison.Ordinal)).ToDictionary(
                x => x.Name,
                x => x,
                StringComparer.CurrentCultureIgnoreCase);

            foreach (var value in (InWorkoutHeaderHudType[])Enum.GetValues(typeof(InWorkoutHeaderHudType)))
            {
                var searchKey = $"{value}HeaderPageViewModel";

                if (viewModelTypes.ContainsKey(searchKey))
                {
                    mappings.Add(value, viewModelTypes[searchKey]);
                }
            }
        }

        /// <summary>
        /// Returns null for types that have no matching view model.
        /// </summary>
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
