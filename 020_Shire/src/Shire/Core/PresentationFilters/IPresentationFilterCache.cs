/*
 * Registers filter types and answers the filters that apply to a given type.
 */
using System.Collections.Generic;
using System;

namespace Shire.Core.PresentationFilters
{
    public interface IPresentationFilterCache
    {
        void RegisterPresentationFilters(IEnumerable<Type> types);
        IEnumerable<IPresentationFilter> RetrieveFiltersForType(Type type);
    }
}
