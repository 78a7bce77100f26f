/*
 * Declares a data source for one URI scheme, with asynchronous lookup and a list of supported
 * keys.
 */
using System;
using System.Threading.Tasks;

namespace Wolf.Core.Services.WebView
{
    public interface IWebViewDataProvider
    {
        string Scheme { get; }
        Task<string> GetData(Uri uri);
        string[] GetAllSupportedKeys();
    }
}
