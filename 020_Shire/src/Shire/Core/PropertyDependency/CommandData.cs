/*
 * Wraps the reflected command property whose can-execute state is refreshed when a property it
 * depends on changes.
 */
using System.Reflection;

namespace Shire.Core.PropertyDependency
{
    public class CommandData
    {
        public PropertyInfo CommandProperty { get; private set; }

        public CommandData(PropertyInfo commandProperty)
        {
            CommandProperty = commandProperty;
        }
    }
}
