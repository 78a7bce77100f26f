/*
 * Returns the change-notifying members found on a type.
 */
using System;

namespace Shire.Core.PropertyDependency.Cache
{
    public interface IViewModelNotifyChangedCache
    {
        ViewModelNotifyChangedContainer GetNotifyChangedObjects(Type type);
    }
}
