/*
 * Produces every DependencyMap for a given type, as a sequence of map items.
 */
using System;
using System.Collections.Generic;
using Shire.Core.ShireMvx;
using Shire.Core.PropertyDependency.Cache;

namespace Shire.Core.PropertyDependency.Retrievers
{
    public interface IDependencyRetriever<TMapItem>
    {
        IEnumerable<DependencyMap<TMapItem>> RetrieveDependenciesForType(Type type);
    }
}
