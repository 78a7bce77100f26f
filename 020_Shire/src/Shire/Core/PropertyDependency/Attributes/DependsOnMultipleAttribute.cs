using System;

namespace Shire.Core.PropertyDependency.Attributes
{
    /// <summary>
    /// Names the types (helpers, palettes) whose values a view model's bound properties are computed from.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class DependsOnMultipleAttribute : Attribute
    {
        public string[] Sources { get; }

        public DependsOnMultipleAttribute(params string[] sources)
        {
            Sources = sources ?? new string[0];
        }
    }
}
