/*
 * MvvmCross property-changed interceptor. On each notification it looks up the changed property's
 * dependents in three caches. It raises PropertyChanged for dependent properties, invokes
 * dependent methods, and raises CanExecuteChanged on dependent commands. Finally it tells
 * MvvmCross to raise the original notification.
 */
using MvvmCross.Core.ViewModels;
using Shire.Core.PropertyDependency.Cache;
using Shire.Core.ShireMvx;
using System.ComponentModel;
using System.Reflection;

namespace Shire.Core.PropertyDependency.Interceptors
{
    public class DependentPropertyInterceptor : IMvxInpcInterceptor
    {
        private readonly IDependencyCache<PropertyData> propertyCache;
        private readonly IDependencyCache<MethodInfo> methodCache;
        private readonly IDependencyCache<CommandData> commandCache;

        public DependentPropertyInterceptor(IDependencyCache<PropertyData> propertyCache, IDependencyCache<MethodInfo> methodCache, IDependencyCache<CommandData> commandCache)
        {
            this.commandCache = commandCache;
            this.propertyCache = propertyCache;
            this.methodCache = methodCache;
        }

        public MvxInpcInterceptionResult Intercept(IMvxNotifyPropertyChanged sender, PropertyChangedEventArgs args)
        {
            // Dependents are handled before the result is returned, so their effects come before
            // the original notification goes out.
            RaiseEventsForType(sender, args.PropertyName);

            return MvxInpcInterceptionResult.RaisePropertyChanged;
        }

        private void RaiseEventsForType(IMvxNotifyPropertyChanged sender, string propertyChanged)
        {
            foreach (var property in propertyCache.GetDependenciesForTypeAndProperty(sender.GetType(), propertyChanged))
                sender.RaisePropertyChanged(property.Name);

            // Methods are invoked with no arguments, so a dependent method that takes parameters
            // throws here.
            foreach (var method in methodCache.GetDependenciesForTypeAndProperty(sender.GetType(), propertyChanged))
                method.Invoke(sender, null);

            foreach (var commandData in commandCache.GetDependenciesForTypeAndProperty(sender.GetType(), propertyChanged))
            {
                // Only MvxCommand instances are refreshed. A null value or another ICommand type
                // is skipped.
                var command = commandData.CommandProperty.GetValue(sender) as MvxCommand;

                command?.RaiseCanExecuteChanged();
            }
        }
    }
}
