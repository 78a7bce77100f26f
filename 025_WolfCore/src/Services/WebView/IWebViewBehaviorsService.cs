/*
 * Declares a registry of behavior providers. Providers can be registered, registered with
 * override, or unregistered, and all behavior names can be listed. Callers test whether a name is
 * supported, then run it with parameters against a web view view model.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Wolf.Core.ViewModels;

namespace Wolf.Core.Services.WebView
{
    public interface IWebViewBehaviorsService
    {
        Task RunBehavior(string behaviorName, IDictionary<string, string> parameters, BaseWebViewViewModel viewModel);
        bool SupportsBehavior(string name);
        void RegisterProvider(IWebViewBehaviorProvider provider);
        void RegisterProviderAndOverride(IWebViewBehaviorProvider provider);
        void UnregisterProvider(IWebViewBehaviorProvider provider);
        IEnumerable<string> GetAllBehaviors();
    }
}
