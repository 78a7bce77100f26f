/*
 * Tags an overrider class with the view model type it replaces; the cache reads this tag.
 */
using System;

namespace Shire.Core.ViewModelResolvers
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ViewModelOverrideAttribute : Attribute
    {
        public Type ViewModelType { get; }

        public ViewModelOverrideAttribute(Type viewModelType)
        {
            ViewModelType = viewModelType;
        }
    }
}
