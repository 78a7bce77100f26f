/*
 * Holds one source property name and the set of items that depend on it. The HashSet drops an item
 * that equals one already added, using the item type's own equality.
 */
using System.Collections.Generic;

namespace Shire.Core.PropertyDependency.Cache
{
    public class DependencyMap<TDependency>
    {
        public string PropertyName { get; protected set; }

        private readonly HashSet<TDependency> _dependencies = new HashSet<TDependency>();
        public IEnumerable<TDependency> Dependencies => _dependencies;

        public DependencyMap(string propertyName)
        {
            PropertyName = propertyName;
        }

        public void AddDependency(TDependency method)
        {
            _dependencies.Add(method);
        }
    }
}
