/*
 * Downloads a string from a URI and hands out disposable HTTP clients.
 */
using System;
using Wolf.Core.Util.Downloader;

namespace Wolf.Core.Util {
    public interface IWebUtils {
        string DownloadString(Uri address);
        IHttpClient GetHttpClient();
    }
}
