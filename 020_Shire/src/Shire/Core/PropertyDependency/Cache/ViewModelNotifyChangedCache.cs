/*
 * Per-type cache of the change-notifying properties and fields that an
 * IViewModelPropertyChangedRetriever finds. Each type's container is built on first request and
 * reused afterward. It uses the same pattern as the dependency cache: an upgradeable read lock,
 * raised to a write lock only when the type is missing.
 */
using Shire.Core.PropertyDependency.Retrievers;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Shire.Core.PropertyDependency.Cache
{
    public class ViewModelNotifyChangedCache : IViewModelNotifyChangedCache
    {
        private readonly IViewModelPropertyChangedRetriever propertyChangedRetriever;
        private readonly ReaderWriterLockSlim locker = new ReaderWriterLockSlim();
        private readonly Dictionary<Type, ViewModelNotifyChangedContainer> cache = new Dictionary<Type, ViewModelNotifyChangedContainer>();

        public ViewModelNotifyChangedCache(IViewModelPropertyChangedRetriever propertyChangedRetriever)
        {
            this.propertyChangedRetriever = propertyChangedRetriever;
        }

        public ViewModelNotifyChangedContainer GetNotifyChangedObjects(Type type)
        {
            locker.EnterUpgradeableReadLock();

            try
            {
                if (!cache.ContainsKey(type))
                {
                    locker.EnterWriteLock();

                    try
                    {
                        if (!cache.ContainsKey(type))
                        {
                            // A retriever exception leaves the type uncached and escapes after
                            // both locks are released.
                            var container = propertyChangedRetriever.RetrievePropertyDependenciesForType(type);
                            cache.Add(type, container);
                        }
                    }
                    finally
                    {
                        locker.ExitWriteLock();
                    }
                }

                // Read while the upgradeable lock is still held, so no Add can run at the same
                // time.
                return cache[type];
            }
            finally
            {
                locker.ExitUpgradeableReadLock();
            }
        }
    }
}
