using MvvmCross.Core.ViewModels;
using Shire.Core.ShireMvx;

namespace Shire.Core.PresentationFilters
{
    /// <summary>
    /// Runs the filters of a view model type: on showing, each filter gets the request the one
    /// before it returned; on closing, each is told.
    /// </summary>
    public class PresentationFilterResolver : IPresentationFilterResolver
    {
        private readonly IPresentationFilterCache cache;

        public PresentationFilterResolver(IPresentationFilterCache cache)
        {
            this.cache = cache;
        }

        public MvxViewModelRequest OnShowing(MvxViewModelRequest request)
        {
            foreach (var filter in cache.RetrieveFiltersForType(request?.ViewModelType))
                request = filter.OnShowing(request);

            return request;
        }

        public void OnClosing(ShireBaseViewModel whichViewModel)
        {
            foreach (var filter in cache.RetrieveFiltersForType(whichViewModel?.GetType()))
                filter.OnClosing(whichViewModel);
        }
    }
}
