/*
 * Navigation hooks: a filter can answer a different request before a view model is shown, and it
 * is told when one closes.
 */
using MvvmCross.Core.ViewModels;
using Shire.Core.ShireMvx;

namespace Shire.Core.PresentationFilters
{
    public interface IPresentationFilter
    {
        MvxViewModelRequest OnShowing(MvxViewModelRequest request);
        void OnClosing(ShireBaseViewModel viewModel);
    }
}
