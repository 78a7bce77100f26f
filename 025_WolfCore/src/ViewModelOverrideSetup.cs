/*
 * Finds every concrete class that implements IViewModelOverride in the assembly holding
 * CommonWolfAppSetup. Each one is registered in the container under its own type, and the same
 * list is then passed to the override resolver cache. The cache singleton is created first so it
 * can be resolved at the end.
 */
using System;
using System.Linq;
using System.Reflection;
using MvvmCross.Platform;
using Shire.Core.ViewModelResolvers;

namespace Wolf.Core
{
    public static class ViewModelOverrideSetup
    {
        public static void RegisterViewModelOverriders()
        {
            Mvx.ConstructAndRegisterSingleton<IViewModelOverrideResolverCache, ViewModelOverrideResolverCache>();

            // ToArray scans the assembly once, so the same list is used both for the registration
            // loop and for the cache.
            var totemAssemblyOverrides = typeof(CommonWolfAppSetup).GetTypeInfo().Assembly.GetTypes()
                .Where(IsViewModelOverride)
                .ToArray();

            // Register the view model override types.
            foreach (var viewModelOverride in totemAssemblyOverrides)
            {
                // Registers each type as itself, so it can be resolved by its concrete type.
                Mvx.RegisterType(viewModelOverride, viewModelOverride);
            }

            if (Mvx.TryResolve<IViewModelOverrideResolverCache>(out var resolverCache))
            {
                resolverCache.RegisterViewModelOverrideResolvers(totemAssemblyOverrides);
            }
        }

        private static bool IsViewModelOverride(Type type)
        {
            var info = type.GetTypeInfo();
            var inheritsFromIViewModelOverride = typeof(IViewModelOverride).IsAssignableFrom(type);
            // The interface itself passes IsAssignableFrom, so IsClass is what keeps interfaces
            // out. Abstract classes are also excluded because they cannot be constructed.
            var isClass = info.IsClass && !info.IsAbstract;
            return inheritsFromIViewModelOverride && isClass;
        }
    }
}
