/*
 * Lazily builds and caches, per type, the dependency maps found by an IDependencyRetriever. It
 * then answers which items depend on a given property name. A ReaderWriterLockSlim guards the
 * dictionary. Each call takes an upgradeable read lock and upgrades to a write lock only when the
 * type is not yet cached. A type's maps are therefore built once and reused by later calls.
 */
using Shire.Core.PropertyDependency.Retrievers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Shire.Core.PropertyDependency.Cache
{
    public class DependencyCache<TMapItem> : IDependencyCache<TMapItem>
    {
        private readonly IDependencyRetriever<TMapItem> dependencyRetriever;
        private readonly ReaderWriterLockSlim locker = new ReaderWriterLockSlim();
        /// <summary>
        /// Keyed by the exact runtime type, so a subclass gets its own entry.
        /// </summary>
        private readonly Dictionary<Type, IEnumerable<DependencyMap<TMapItem>>> cache = new Dictionary<Type, IEnumerable<DependencyMap<TMapItem>>>();

        public DependencyCache(IDependencyRetriever<TMapItem> dependencyRetriever)
        {
            this.dependencyRetriever = dependencyRetriever;
        }

        public IEnumerable<TMapItem> GetDependenciesForTypeAndProperty(Type type, string propertyName)
        {
            IEnumerable<DependencyMap<TMapItem>> maps;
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
                            // If the retriever throws, nothing is added. The exception leaves
                            // after both locks are released, so the next call tries again.
                            var container = dependencyRetriever.RetrieveDependenciesForType(type);
                            cache.Add(type, container);
                        }
                    }
                    finally
                    {
                        locker.ExitWriteLock();
                    }
                }

                maps = cache[type];
            }
            finally
            {
                locker.ExitUpgradeableReadLock();
            }

            // The cache entry was read while the lock was held. Name matching ignores case; an unknown
            // name gives an empty result.
            return maps.FirstOrDefault(x => x.PropertyName.Equals(propertyName, StringComparison.CurrentCultureIgnoreCase))?.Dependencies ?? new TMapItem[] { };
        }
    }
}
