using System;

namespace Shire.Core.PropertyDependency.Attributes
{
    /// <summary>
    /// Marks a view model whose properties declare their dependencies with <see cref="DependsOnAttribute"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class DependsOnPropsAttribute : Attribute
    {
    }
}
