/*
 * Answers consoleinfo keys from the current console service at the time each is asked, not when
 * the provider is built.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Shire.Core.Services;

namespace Wolf.Core.Services.WebView
{
    /// <summary>The console the app is joined to, as the current console service knows it.</summary>
    public class WebViewConsoleInfoProvider : KeyedWebViewDataProvider, IWebViewConsoleInfoProvider
    {
        public const string SchemeString = "consoleinfo";

        public override string Scheme => SchemeString;

        protected override IDictionary<string, Func<Task<string>>> Values { get; }

        public WebViewConsoleInfoProvider(ICurrentConsoleService currentConsoleService)
        {
            // has-console is computed on each ask, not stored: a joined console answers "True" and
            // none answers "False", as bool's ToString gives it.
            Values = new Dictionary<string, Func<Task<string>>>
            {
                ["has-console"] = Now(() => currentConsoleService.Console != null),
                ["console-type"] = Now(() => currentConsoleService.LastKnownConsoleType),
                ["is-builtin-club"] = Now(() => currentConsoleService.IsBuiltinClub),
            };
        }
    }
}
