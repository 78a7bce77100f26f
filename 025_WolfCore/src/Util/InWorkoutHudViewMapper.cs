/*
 * Maps each header/HUD enum value to the supplied type named "InWorkout", the value and
 * "HudViewModel", matched without regard to case, and on request constructs a fresh instance
 * through the MvvmCross IoC container, which fills its constructor dependencies. With null input
 * no map is built, and every lookup returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using Wolf.Core.ViewModels.InWorkout.Header.Pages;

namespace Wolf.Core.Util
{
    public class InWorkoutHudViewMapper
    {
        public InWorkoutHudViewMapper(IEnumerable<Type> assemblyTypes)
        {
            if (assemblyTypes == null)
            {
                return;
            }

            mappings = new Dictionary<InWorkoutHeaderHudType, Type>();

            var viewModelTypes = assemblyTypes.Where(x => x.Name.EndsWith("HudViewModel", StringComparison.Ordinal)).ToDictionary(
                x => x.Name,
                x => x,
                StringComparer.CurrentCultureIgnoreCase);

            // Iterates distinct values rather than names, so an enum value with several names is
            // tried under only the single name its ToString gives.
            foreach (var value in ((InWorkoutHeaderHudType[])Enum.GetValues(typeof(InWorkoutHeaderHudType))).Distinct())
            {
                var searchKey = string.Format("InWorkout{0}HudViewModel", value);

                if (viewModelTypes.ContainsKey(searchKey))
                {
                    // Add cannot hit a duplicate key here, because each value appears once after
                    // Distinct.
                    mappings.Add(value, viewModelTypes[searchKey]);
                }
            }
        }

        public IMvxViewModel GetViewModelForType(InWorkoutHeaderHudType type)
        {
            if (mappings == null || !mappings.ContainsKey(type))
            {
                return null;
            }

            // A new instance is built on every call; nothing is cached.
            return (IMvxViewModel)Mvx.IocConstruct(mappings[type]);
        }

        private readonly Dictionary<InWorkoutHeaderHudType, Type> mappings;
    }
}
