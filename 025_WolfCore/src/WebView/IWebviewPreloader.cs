/*
 * Preloads on a view model request and closes for a given view model.
 */
using System.Threading.Tasks;
using MvvmCross.Core.ViewModels;
using Shire.Core.ShireMvx;

namespace Wolf.Core.Webview {

    public interface IWebviewPreloader {
        Task DoPreload(MvxViewModelRequest request);
        Task DoClose(ShireBaseViewModel whichViewModel);
    }
}
