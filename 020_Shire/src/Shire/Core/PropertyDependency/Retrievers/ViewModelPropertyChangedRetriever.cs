/*
 * Reflects over a type to collect three kinds of members whose types implement INotifyChange or
 * INotifyCollectionChanged. These are readable properties and public fields of INotifyChange
 * types, and public fields of INotifyCollectionChanged types. When none are found it returns the
 * shared Empty container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.FieldBinding;
using Shire.Core.PropertyDependency.Cache;

namespace Shire.Core.PropertyDependency.Retrievers
{
    public class ViewModelPropertyChangedRetriever : IViewModelPropertyChangedRetriever
    {
        public ViewModelNotifyChangedContainer RetrievePropertyDependenciesForType(Type type)
        {
            var container = new ViewModelNotifyChangedContainer();

            //properties
            var properties = type.GetRuntimeProperties().Where(x => x.PropertyType.GetTypeInfo().ImplementedInterfaces.Any(y => y == typeof(INotifyChange)) && x.CanRead);
            container.Properties.AddRange(properties);

            //fields
            var fields = type.GetRuntimeFields().Where(x => x.IsPublic && x.FieldType.GetTypeInfo().ImplementedInterfaces.Any(y => y == typeof(INotifyChange)));
            container.Fields.AddRange(fields);

            //observable collection fields
            var observableFields = type.GetRuntimeFields().Where(x => x.IsPublic && x.FieldType.GetTypeInfo().ImplementedInterfaces.Any(y => y == typeof(System.Collections.Specialized.INotifyCollectionChanged))).ToArray();
            container.ObservableCollectionFields.AddRange(observableFields);

            // Types without any such members all get the one shared Empty instance.
            return container.Properties.Count == 0 && container.Fields.Count == 0 && container.ObservableCollectionFields.Count == 0 ? ViewModelNotifyChangedContainer.Empty : container;
        }
    }
}
