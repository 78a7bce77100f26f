using MvvmCross.Core.ViewModels;
using Shire.Core.ShireMvx;

namespace Shire.Core.PresentationFilters
{
    /// <summary>
    /// A filter that lets every request and close through unchanged; filters override what they
    /// act on.
    /// </summary>
    public abstract class BaseViewModelPresentationFilter : IPresentationFilter
    {
        public virtual MvxViewModelRequest OnShowing(MvxViewModelRequest request)
        {
            return request;
        }

        public virtual void OnClosing(ShireBaseViewModel viewModel)
        {
        }
    }
}
