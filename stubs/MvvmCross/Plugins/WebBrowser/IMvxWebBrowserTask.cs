// Stand-in for MvvmCross 5.x MvvmCross.Plugins.WebBrowser.IMvxWebBrowserTask: opens a web page (the platform's
// web-browser plugin registers it).
namespace MvvmCross.Plugins.WebBrowser
{
    public interface IMvxWebBrowserTask
    {
        void ShowWebPage(string url);
    }
}
