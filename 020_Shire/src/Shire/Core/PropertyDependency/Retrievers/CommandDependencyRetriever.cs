/*
 * Finds the properties whose type is ICommand or implements it. The base retriever then uses their
 * DependsOn attributes to map them to the properties whose changes refresh their can-execute
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Shire.Core.PropertyDependency.Cache;

namespace Shire.Core.PropertyDependency.Retrievers
{
    public class CommandDependencyRetriever : DependencyRetriever<PropertyInfo, CommandData>
    {
        protected override DependencyMap<CommandData> CreateMap(string property)
        {
            return new DependencyMap<CommandData>(property);
        }

        protected override IEnumerable<PropertyInfo> FindDependencies(Type type)
        {
            var commandType = typeof (ICommand).GetTypeInfo();

            // GetRuntimeProperties also returns non-public properties, so those commands are found
            // too.
            return type.GetRuntimeProperties().Where(x => commandType.IsAssignableFrom(x.PropertyType.GetTypeInfo())).ToArray();
        }

        protected override CommandData ConvertMapItem(PropertyInfo dependency)
        {
            return new CommandData(dependency);
        }
    }
}
