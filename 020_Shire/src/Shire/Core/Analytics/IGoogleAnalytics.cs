using System.Collections.Generic;

namespace Shire.Core.Analytics
{
    /// <summary>
    /// Events and user properties sent to Google's analytics.
    /// </summary>
    public interface IGoogleAnalytics
    {
        bool TrackWithWebViewLags { get; }

        void SetEnabled(bool isEnabled);

        void SetUserId(string id);

        void SetUserProperty(string name, string value);

        void Track(string eventName, IDictionary<string, object> properties = null, bool throwIfInvalid = true);
    }
}
