using System;

namespace Shire.Core.PropertyDependency.Attributes
{
    /// <summary>
    /// Marks a view model whose dependencies are taken from its <see cref="DependsOnAttribute"/> members.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class GenerateDependsOnAttribute : Attribute
    {
    }
}
