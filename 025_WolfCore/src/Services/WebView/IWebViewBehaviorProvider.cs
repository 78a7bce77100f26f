/*
 * Declares one web view behavior: its current and legacy names, a name check, and running it with
 * string parameters and a context.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Wolf.Core.Services.WebView
{
    public interface IWebViewBehaviorProvider
    {
        Task RunBehavior(string behaviorName, IDictionary<string, string> parameters, IBehaviorContext context);
        string BehaviorName { get; }
        string LegacyBehaviorName { get; }
        bool SupportsBehavior(string name);
    }
}
