/*
 * Sets up notify-change callbacks on a ShireBaseViewModel, generic over its concrete type.
 */
using Shire.Core.PropertyDependency.Cache;
using Shire.Core.PropertyDependency.Retrievers;
using Shire.Core.ShireMvx;

namespace Shire.Core.PropertyDependency.Registrars
{
	public interface INotifyChangedRegistrar
	{
		void InitializeNotifyChangeCallbacks<TViewModel>(TViewModel viewModel) where TViewModel : ShireBaseViewModel;
	}
}
