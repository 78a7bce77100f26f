/*
 * Sorts filter types by whether they carry the view-model attribute and hands out one shared
 * instance per filter type. RegisterPresentationFilters fills two lists under the lock: filters
 * for every view model and filters per named view model. RetrieveFiltersForType reads them under
 * the same lock and returns the all-view-model filters first, then those for the given type.
 * GetInstance builds each filter on first request and reuses it after that. Registration can run
 * more than once, because a type already listed is not added again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.Platform;

namespace Shire.Core.PresentationFilters
{
    /// <summary>
    /// Finds the presentation filters among the given types: a filter marked with
    /// <see cref="ViewModelPresentationFilterAttribute"/> acts on the view models it names, an
    /// unmarked one on every view model. Each filter is constructed once (through IoC), when first
    /// asked for.
    /// </summary>
    public class PresentationFilterCache : IPresentationFilterCache
    {
        /// <summary>
        /// Guards all three collections. GetInstance takes no lock of its own, so it must only be
        /// called from inside this lock.
        /// </summary>
        private readonly object locker = new object();
        private readonly List<Type> filtersForAll = new List<Type>();
        private readonly Dictionary<Type, List<Type>> filtersByViewModel = new Dictionary<Type, List<Type>>();
        private readonly Dictionary<Type, IPresentationFilter> instances = new Dictionary<Type, IPresentationFilter>();

        public void RegisterPresentationFilters(IEnumerable<Type> types)
        {
            var filterInterface = typeof(IPresentationFilter).GetTypeInfo();

            lock (locker)
            {
                foreach (var type in types)
                {
                    var info = type.GetTypeInfo();
                    // Abstract types and interfaces are skipped because IocConstruct could not
                    // build them; types not implementing the filter interface are skipped because
                    // the cast in GetInstance would fail.
                    if (info.IsAbstract || info.IsInterface || !filterInterface.IsAssignableFrom(info))
                        continue;

                    var attribute = info.GetCustomAttribute<ViewModelPresentationFilterAttribute>();
                    if (attribute == null)
                    {
                        // The Contains check keeps repeated registration from listing the same
                        // filter twice, which would make RetrieveFiltersForType return it twice.
                        if (!filtersForAll.Contains(type))
                            filtersForAll.Add(type);
                        continue;
                    }

                    foreach (var viewModelType in attribute.ViewModelTypes)
                    {
                        if (!filtersByViewModel.TryGetValue(viewModelType, out var filters))
                            filtersByViewModel[viewModelType] = filters = new List<Type>();

                        if (!filters.Contains(type))
                            filters.Add(type);
                    }
                }
            }
        }

        public IEnumerable<IPresentationFilter> RetrieveFiltersForType(Type type)
        {
            lock (locker)
            {
                // ToList copies the shared list so that AddRange below does not grow it. Example:
                // with filtersForAll [A] and a map entry for V of [B], a call with V gives [A, B],
                // and a call with any other type or null gives [A].
                var filterTypes = filtersForAll.ToList();
                if (type != null && filtersByViewModel.TryGetValue(type, out var filters))
                    filterTypes.AddRange(filters);

                // The trailing ToList builds every instance while the lock is held; a lazy Select
                // would run GetInstance later, outside the lock.
                return filterTypes.Select(GetInstance).ToList();
            }
        }

        private IPresentationFilter GetInstance(Type filterType)
        {
            if (!instances.TryGetValue(filterType, out var filter))
            {
                filter = (IPresentationFilter)Mvx.IocConstruct(filterType);
                instances[filterType] = filter;
            }

            return filter;
        }
    }
}
