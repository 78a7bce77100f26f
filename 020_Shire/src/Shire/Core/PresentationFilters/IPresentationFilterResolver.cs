/*
 * Offers the same two hooks as IPresentationFilter, as a separate service.
 */
using MvvmCross.Core.ViewModels;
using Shire.Core.ShireMvx;

namespace Shire.Core.PresentationFilters
{
	public interface IPresentationFilterResolver
	{
        MvxViewModelRequest OnShowing(MvxViewModelRequest request);
        void OnClosing(ShireBaseViewModel whichViewModel);
	}
}
