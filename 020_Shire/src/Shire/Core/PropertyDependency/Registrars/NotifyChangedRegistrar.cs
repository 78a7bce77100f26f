/*
 * Hooks a view model's change-notifying members to its callbacks. It takes the cached member lists
 * for the view model's runtime type. For each member it reads the current value and registers it
 * under the member's name.
 */
using MvvmCross.FieldBinding;
using Shire.Core.PropertyDependency.Cache;
using Shire.Core.ShireMvx;

namespace Shire.Core.PropertyDependency.Registrars
{
    public class NotifyChangedRegistrar : INotifyChangedRegistrar
    {
        private readonly IViewModelNotifyChangedCache cache;

        public NotifyChangedRegistrar(IViewModelNotifyChangedCache cache)
        {
            this.cache = cache;
        }

        public void InitializeNotifyChangeCallbacks<TViewModel>(TViewModel viewModel) where TViewModel : ShireBaseViewModel
        {
            // Uses the runtime type rather than TViewModel, so members declared on derived view
            // models are found.
            var containers = cache.GetNotifyChangedObjects(viewModel.GetType());

            //Properties that implement INotifyChange
            foreach (var propertyInfo in containers.Properties)
            {
                // The value is read only at this moment. An object assigned to the member later is
                // not registered by this call.
                var notifyChangeObject = (INotifyChange) propertyInfo.GetValue(viewModel);
                viewModel.RegisterChangedCallback(notifyChangeObject, propertyInfo.Name);
            }

            //Fields that implement INotifyChange
            foreach (var fieldInfo in containers.Fields)
            {
                var notifyChangeObject = (INotifyChange)fieldInfo.GetValue(viewModel);
                viewModel.RegisterChangedCallback(notifyChangeObject, fieldInfo.Name);
            }

            //Fields that implement INotifyCollectionChanged
            foreach (var fieldInfo in containers.ObservableCollectionFields)
            {
                // Collections use the separate collection-changed registration.
                var notifyChangeObject = (System.Collections.Specialized.INotifyCollectionChanged)fieldInfo.GetValue(viewModel);
                viewModel.RegisterCollectionChangedCallback(notifyChangeObject, fieldInfo.Name);
            }
        }
    }
}
