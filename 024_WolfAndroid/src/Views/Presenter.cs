using MvvmCross.Core.ViewModels;
using Shire.Android.ShireMvx;
using Wolf.Core.ViewModels;

namespace Wolf.Android.Views
{
    /// <summary>
    /// The app's presenter: Shire's activity, fragment and dialog presentation over Wolf.Core's view models; before a
    /// view model opens, the web pages it leads to are preloaded, and released when it closes.
    /// </summary>
    public class Presenter : ShirePresenter
    {
        public Presenter(IViewTypeLookup viewTypeLookup) : base(viewTypeLookup, typeof(BaseViewModel).Assembly)
        {
        }

        public override void Show(MvxViewModelRequest request)
        {
            WebviewPreloadManager.Preload(request);
            base.Show(request);
        }

        public override void Close(IMvxViewModel viewModel)
        {
            WebviewPreloadManager.Close(viewModel);
            base.Close(viewModel);
        }
    }
}
