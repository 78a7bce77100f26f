using System;

namespace Shire.Core.WebView
{
    [Flags]
    public enum WebViewState
    {
        /// <summary>
        /// Bit values, so states can be combined.
        /// </summary>
        Unknown = 1,
        Loading = 1 << 1,
        Loaded = 1 << 2,
        Errored = 1 << 3,
        Disposed = 1 << 4,
        Ready = 1 << 5,
        Stopped = Loaded, // 024's name for a page that has stopped loading (finished): Back then closes its screen
        Idle = 1 << 7,
        Error = Errored,
        Failed = Errored
    }
}
