/*
 * View extension that fetches the registrar singleton from MvvmCross. It registers change
 * callbacks only when the view's view model derives from ShireBaseViewModel.
 */
using MvvmCross.Core.Views;
using Shire.Core.PropertyDependency.Registrars;
using Shire.Core.ShireMvx;

namespace Shire.Core.PropertyDependency
{
    public static class ViewNotifyChangeRegistrar
    {
        public static void RegisterDependencies(this IMvxView view)
        {
             var registrar = MvvmCross.Platform.Mvx.GetSingleton <INotifyChangedRegistrar>();

            if(view.ViewModel is ShireBaseViewModel viewModel)
                registrar.InitializeNotifyChangeCallbacks(viewModel);
        }
    }
}
