/*
 * Registers the Shire property-dependency pieces as singletons in the MvvmCross IoC container.
 * These are retrievers for property, method and command dependencies, one cache per kind, the
 * notify-changed cache and registrar, and an INPC interceptor that works through them.
 */
using MvvmCross.Platform;
using MvvmCross.Core.ViewModels;
using Shire.Core.PropertyDependency.Interceptors;
using Shire.Core.PropertyDependency.Cache;
using Shire.Core.PropertyDependency.Registrars;
using Shire.Core.PropertyDependency.Retrievers;
using Shire.Core.PropertyDependency;
using System.Reflection;

namespace Wolf.Core
{
    public static class DependencySetup
    {
        public static void InitializeDependencySupport()
        {
            // ConstructAndRegisterSingleton builds each instance at once, resolving its
            // constructor arguments from what is already registered. A type whose constructor
            // takes one of these interfaces must therefore come after that registration, which is
            // why the interceptor is last.
            Mvx.ConstructAndRegisterSingleton<IDependencyRetriever<PropertyData>, PropertyDependencyRetriever>();
            Mvx.ConstructAndRegisterSingleton<IDependencyRetriever<MethodInfo>, MethodDependencyRetriever>();
            Mvx.ConstructAndRegisterSingleton<IDependencyRetriever<CommandData>, CommandDependencyRetriever>();
            Mvx.ConstructAndRegisterSingleton<IViewModelPropertyChangedRetriever, ViewModelPropertyChangedRetriever>();
            Mvx.ConstructAndRegisterSingleton<IDependencyCache<PropertyData>, DependencyCache<PropertyData>>();
            Mvx.ConstructAndRegisterSingleton<IDependencyCache<CommandData>, DependencyCache<CommandData>>();
            Mvx.ConstructAndRegisterSingleton<IDependencyCache<MethodInfo>, DependencyCache<MethodInfo>>();
            Mvx.ConstructAndRegisterSingleton<IViewModelNotifyChangedCache, ViewModelNotifyChangedCache>();
            Mvx.ConstructAndRegisterSingleton<INotifyChangedRegistrar, NotifyChangedRegistrar>();
            // the caches' user: each raised property change runs the [DependsOn] properties, methods and commands
            Mvx.ConstructAndRegisterSingleton<IMvxInpcInterceptor, DependentPropertyInterceptor>();
        }
    }
}
