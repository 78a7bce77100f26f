/*
 * Groups, for one type, the properties, public fields and collection fields whose changes get
 * callbacks registered on the view model.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Shire.Core.PropertyDependency.Cache
{
    public class ViewModelNotifyChangedContainer
    {
        public List<PropertyInfo> Properties { get; set; } = new List<PropertyInfo>();
        public List<FieldInfo> Fields { get; set; } = new List<FieldInfo>();
        public List<FieldInfo> ObservableCollectionFields { get; set; } = new List<FieldInfo>();

        /// <summary>
        /// Shared by every type that has nothing to register, so these lists are common to all such
        /// types.
        /// </summary>
        public static readonly ViewModelNotifyChangedContainer Empty = new ViewModelNotifyChangedContainer();
    }
}
