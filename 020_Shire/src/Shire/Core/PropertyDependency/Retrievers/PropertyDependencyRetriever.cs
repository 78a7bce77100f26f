/*
 * Maps properties that carry DependsOn attributes to the properties they depend on. Only each
 * dependent property's name is stored.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.PropertyDependency.Cache;

namespace Shire.Core.PropertyDependency.Retrievers
{
    public class PropertyDependencyRetriever : DependencyRetriever<PropertyInfo, PropertyData>
    {
        protected override DependencyMap<PropertyData> CreateMap(string property)
        {
            return new DependencyMap<PropertyData>(property);
        }

        protected override IEnumerable<PropertyInfo> FindDependencies(Type type)
        {
            return type.GetRuntimeProperties();
        }

        protected override PropertyData ConvertMapItem(PropertyInfo dependency)
        {
            // Only the name is kept because the interceptor raises dependents' PropertyChanged by
            // name.
            return new PropertyData(dependency.Name);
        }
    }
}
