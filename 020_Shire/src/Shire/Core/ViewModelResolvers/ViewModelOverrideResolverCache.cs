/*
 * Maps each view model type to the overrider type whose ViewModelOverrideAttribute names it.
 * RegisterViewModelOverrideResolvers must run before any lookup, otherwise
 * RetrieveViewModelOverrideResolverForType throws. Each registration replaces the whole map.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Shire.Core.ViewModelResolvers
{
    public class ViewModelOverrideResolverCache : IViewModelOverrideResolverCache
    {
        private bool isInitialized;

        private Dictionary<Type, Type> overriderTypeMappings;

        public void RegisterViewModelOverrideResolvers(IEnumerable<Type> types)
        {
            Type GetViewModelType(Type type)
            {
                // Inherited attributes count too, and only the first one found is used.
                var attributes = type.GetCustomAttributes(typeof(ViewModelOverrideAttribute), true);
                if (attributes == null || !attributes.Any())
                {
                    throw new InvalidOperationException($"Type {type} is a view model overrider but does not have a ViewModelOverrideAttribute");
                }

                var viewModelOverrideAttribute = attributes[0] as ViewModelOverrideAttribute;

                return viewModelOverrideAttribute?.ViewModelType;
            }

            // If two overriders name the same view model, ToDictionary throws. The previous map
            // and isInitialized are then left as they were.
            overriderTypeMappings = types.ToDictionary(GetViewModelType, x => x);
            isInitialized = true;
        }

        public Type RetrieveViewModelOverrideResolverForType(Type type)
        {
            if (!isInitialized)
            {
                throw new InvalidOperationException($"{nameof(ViewModelOverrideResolverCache)}.{nameof(RetrieveViewModelOverrideResolverForType)} was not called and the class is not initialized correctly");
            }

            if (overriderTypeMappings.TryGetValue(type, out var result))
            {
                return result;
            }

            // A view model with no overrider gives null, which the resolver treats as "no
            // override".
            return null;
        }
    }
}
