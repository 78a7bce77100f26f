using System.Collections.Generic;
using System.Threading.Tasks;

namespace Wolf.Core.Services.WebView
{
    /// <summary>
    /// Sends each data request to the provider that matches its scheme.
    /// </summary>
    public interface IWebViewDataService
    {
        /// <summary>
        /// Gets the mapped result of all arbitrary data parameters, containing all keys for those
        /// parameters. This will be used by the JS bridge.
        /// </summary>
        Task<IDictionary<string, string>> GetData(IDictionary<string, string> obj);
        
        /// <summary>
        /// Gets the resulting string from the parameter scheme and the key.
        /// </summary>
        Task<string> GetData(string uri);

        /// <summary>
        /// Gets the data for a given URI
        /// </summary>
        Task<string> GetData(System.Uri uri);

        /// <summary>
        /// Gives the currently registered providers.
        /// </summary>
        List<IWebViewDataProvider> GetRegisteredProviders();
        /// <summary>
        /// Check this before asking for data.
        /// </summary>
        bool SupportsScheme(string scheme);
        /// <summary>
        /// Registers a provider for its scheme.
        /// </summary>
        void RegisterProvider(IWebViewDataProvider provider);
        /// <summary>
        /// Removes a provider.
        /// </summary>
        void UnregisterProvider(IWebViewDataProvider provider);
    }
}
