/*
 * Lookup of the items recorded as depending on a named property of a given type.
 */
using System;
using System.Collections.Generic;
using Shire.Core.PropertyDependency.Retrievers;

namespace Shire.Core.PropertyDependency.Cache
{
    public interface IDependencyCache<TMapItem>
    {
        IEnumerable<TMapItem> GetDependenciesForTypeAndProperty(Type type, string propertyName);
    }
}
