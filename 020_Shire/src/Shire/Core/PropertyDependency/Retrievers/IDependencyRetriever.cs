/*
 * Builds, for a type, one dependency map per property name that its members declare they depend
 * on.
 */
using System;
using System.Collections.Generic;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.PropertyDependency.Cache;

namespace Shire.Core.PropertyDependency.Retrievers
{
    public interface IDependencyRetriever<TDependency>
    {
        IEnumerable<DependencyMap<TDependency>> RetrieveDependenciesForType(Type type);
    }
}
