/*
 * Registers the presentation filter cache as a singleton, then hands it every type from two
 * assemblies: first the one holding PresentationFilterCache, then the one holding
 * CommonWolfAppSetup. The resolver is registered last and lazily, so it is only built on first
 * use, after the cache has been filled.
 */
using System.Linq;
using System.Reflection;
using MvvmCross.Platform;
using Shire.Core.PresentationFilters;

namespace Wolf.Core
{
    public static class PresentationFilterSetup
    {
        /// <summary>
        /// Registers all presentation filters through the presation filter cache.
        /// </summary>
        public static void RegisterPresentationFilters()
        {
            Mvx.ConstructAndRegisterSingleton<IPresentationFilterCache, PresentationFilterCache>();

            var totemAssemblyTypes = typeof(CommonWolfAppSetup).GetTypeInfo().Assembly.GetTypes();
            var frameworkAssemblyTypes = typeof(PresentationFilterCache).GetTypeInfo().Assembly.GetTypes();

            if (Mvx.TryResolve<IPresentationFilterCache>(out var presentationFilterCache))
            {
                // If the cache cannot be resolved, no filters are registered, but the resolver is
                // still registered below.
                presentationFilterCache.RegisterPresentationFilters(frameworkAssemblyTypes.Concat(totemAssemblyTypes));
            }

            Mvx.LazyConstructAndRegisterSingleton<IPresentationFilterResolver, PresentationFilterResolver>();
        }
    }
}
