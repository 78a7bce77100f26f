/*
 * Holds plain settable options for creating a webview holder, with no logic of its own;
 * GetAdditionalConfig is an async factory that returns a string-to-string dictionary.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Wolf.Core.WebView;

namespace Wolf.Core.Source.Webview
{
    public class WebviewHolderCreationOptions
    {
        public int TtlIfCreating { get; set; }

        public WebviewHolderType WebviewHolderType { get; set; }

        public bool DelayLoadUntilFrameSet { get; set; }

        public Func<Task<IDictionary<string, string>>> GetAdditionalConfig { get; set; }

        public bool EnableChromeDebugging { get; set; }

        public bool ShouldCacheWebPages { get; set; }

        public string LogTag { get; set; }
    }
}
