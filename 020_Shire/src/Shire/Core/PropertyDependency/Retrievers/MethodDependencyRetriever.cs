/*
 * Maps methods that carry DependsOn attributes to the properties they watch. Each MethodInfo is
 * kept as the item invoked when such a property changes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.PropertyDependency.Cache;

namespace Shire.Core.PropertyDependency.Retrievers
{
    public class MethodDependencyRetriever : DependencyRetriever<MethodInfo, MethodInfo>
    {
        protected override DependencyMap<MethodInfo> CreateMap(string property)
        {
            return new DependencyMap<MethodInfo>(property);
        }

        protected override IEnumerable<MethodInfo> FindDependencies(Type type)
        {
            // Every runtime method is scanned, non-public ones included. Only methods with
            // DependsOn attributes end up in a map.
            return type.GetRuntimeMethods();
        }

        protected override MethodInfo ConvertMapItem(MethodInfo dependency)
        {
            return dependency;
        }
    }
}
