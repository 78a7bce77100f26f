/*
 * Answers deviceinfo keys from the device information, each read afresh on every ask, so a change
 * such as a new orientation shows on the next read.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Shire.Core.ShireMvx;

namespace Wolf.Core.Services.WebView
{
    /// <summary>The device the app runs on, as the device information gives it.</summary>
    public class WebViewDeviceInfoProvider : KeyedWebViewDataProvider, IWebViewDeviceInfoProvider
    {
        public const string SchemeString = "deviceinfo";

        public override string Scheme => SchemeString;

        protected override IDictionary<string, Func<Task<string>>> Values { get; }

        public WebViewDeviceInfoProvider(IDeviceInformation device)
        {
            // Each value reaches the page as its ToString text: bools as "True" or "False", and
            // numbers as the current culture formats them, unlike PropertyValueExtensions, which
            // uses the invariant culture.
            Values = new Dictionary<string, Func<Task<string>>>
            {
                ["is-built-in"] = Now(() => device.IsBuiltIn),
                ["built-in-type"] = Now(() => device.BuiltInType),
                ["is-tablet"] = Now(() => device.IsTablet),
                ["is-strength-mirror"] = Now(() => device.IsStrengthMirror),
                ["device-name"] = Now(() => device.DeviceName),
                ["device-orientation"] = Now(() => device.DeviceOrientation),
                ["display-size-inches"] = Now(() => device.DisplaySizeInches),
                ["display-width-pixels"] = Now(() => device.DisplayWidthPixels),
                ["display-height-pixels"] = Now(() => device.DisplayHeightPixels),
            };
        }
    }
}
