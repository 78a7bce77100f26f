/*
 * Scans a type by reflection for members whose change notifications are forwarded.
 */
using System;
using Shire.Core.PropertyDependency.Cache;

namespace Shire.Core.PropertyDependency.Retrievers
{
    public interface IViewModelPropertyChangedRetriever
    {
        ViewModelNotifyChangedContainer RetrievePropertyDependenciesForType(Type type);
    }
}
