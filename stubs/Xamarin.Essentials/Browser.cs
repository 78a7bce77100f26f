// Stands in for Xamarin.Essentials' Browser. There is no browser here: each url the app asks to open is
// recorded, in order, so the host can read what would have been shown.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum BrowserLaunchMode
    {
        SystemPreferred,
        External,
    }

    public static class Browser
    {
        static readonly List<string> opened = new List<string>();

        /// <summary>The urls opened so far, oldest first.</summary>
        public static IReadOnlyList<string> OpenedUrls
        {
            get
            {
                lock (opened)
                    return opened.ToArray();
            }
        }

        public static Task OpenAsync(string uri) => OpenAsync(uri, BrowserLaunchMode.SystemPreferred);

        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            lock (opened)
                opened.Add(uri);
            return Task.CompletedTask;
        }
    }
}
