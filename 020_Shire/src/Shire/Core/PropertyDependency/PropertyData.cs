/*
 * Names a property whose change notification is raised when a property it depends on changes.
 */
namespace Shire.Core.PropertyDependency
{
    public class PropertyData
    {
        public string Name { get; protected set; }

        public PropertyData(string name)
        {
            Name = name;
        }
    }
}
