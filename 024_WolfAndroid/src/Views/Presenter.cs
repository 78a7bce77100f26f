using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using Shire.Android.ShireMvx;
using Shire.Core.PresentationFilters;
using Shire.Core.ShireMvx;
using Wolf.Core.ViewModels;

namespace Wolf.Android.Views
{
    /// <summary>
    /// The app's presenter: Shire's activity, fragment and dialog presentation over Wolf.Core's view models; before a
    /// view model opens, the presentation filters (the view-model overrides) may put another in its place (which is
    /// filtered again) and the web pages it leads to are preloaded; when it closes, the filters are told and the pages
    /// released.
    /// </summary>
    public class Presenter : ShirePresenter
    {
        public Presenter(IViewTypeLookup viewTypeLookup) : base(viewTypeLookup, typeof(BaseViewModel).Assembly)
        {
        }

        public override void Show(MvxViewModelRequest request)
        {
            var requested = request.ViewModelType;
            request = Mvx.Resolve<IPresentationFilterResolver>().OnShowing(request);
            if (request.ViewModelType != requested)
            {
                Show(request);
                return;
            }

            WebviewPreloadManager.Preload(request);
            base.Show(request);
        }

        public override void Close(IMvxViewModel viewModel)
        {
            Mvx.Resolve<IPresentationFilterResolver>().OnClosing(viewModel as ShireBaseViewModel);
            WebviewPreloadManager.Close(viewModel);
            base.Close(viewModel);
        }
    }
}
