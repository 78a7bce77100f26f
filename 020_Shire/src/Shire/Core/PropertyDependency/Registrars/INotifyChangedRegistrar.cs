/*
 * Wires a view model's change-notifying members to callbacks on that same view model.
 */
using Shire.Core.PropertyDependency.Cache;
using Shire.Core.ShireMvx;

namespace Shire.Core.PropertyDependency.Registrars
{
    public interface INotifyChangedRegistrar
    {
        void InitializeNotifyChangeCallbacks<TViewModel>(TViewModel viewModel) where TViewModel : ShireBaseViewModel;
    }
}
