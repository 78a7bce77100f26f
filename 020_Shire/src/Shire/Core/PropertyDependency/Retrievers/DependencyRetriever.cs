using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.PropertyDependency.Cache;

namespace Shire.Core.PropertyDependency.Retrievers
{
    /// <summary>
    /// Builds one map per name listed in DependsOn attributes, holding the members that depend on
    /// that name.
    /// </summary>
    public abstract class DependencyRetriever<TDependency, TMapItem> : IDependencyRetriever<TMapItem>
        where TDependency : MemberInfo
    {
        protected abstract IEnumerable<TDependency> FindDependencies(Type type);
        protected abstract DependencyMap<TMapItem> CreateMap(string property);
        protected abstract TMapItem ConvertMapItem(TDependency dependency);
        
        public IEnumerable<DependencyMap<TMapItem>> RetrieveDependenciesForType(Type type)
        {
            var dictionary = new Dictionary<string, DependencyMap<TMapItem>>();

            //get all member info that's dependent
            foreach (var member in FindDependencies(type))
            {
                // A member may carry more than one (an override's own and its base member's).
                foreach (var attribute in member.GetCustomAttributes<DependsOnAttribute>())
                foreach (var dependency in attribute.DependProperties)
                {
                    //create the data across the properties listed
                    if (!dictionary.ContainsKey(dependency))
                    {
                        // The first member that names a property creates its map; later members
                        // add to the same map.
                        dictionary[dependency] = CreateMap(dependency);
                    }

                    //Add these properties to the data
                    dictionary[dependency].AddDependency(ConvertMapItem(member));
                }
            }

            return dictionary.Values.ToList();
        }
    }
}
