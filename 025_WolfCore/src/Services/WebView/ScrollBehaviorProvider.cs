/*
 * Handles the web view's "ScrollView" call by setting whether the hosting web view model allows
 * scrolling.
 */
using MvvmCross.Platform;
using System.Collections.Generic;
using System.Threading.Tasks;
using Wolf.Core.ViewModels;

namespace Wolf.Core.Services.WebView
{
    public class ScrollBehaviorProvider : BaseWebViewBehaviorProvider
    {
        public const string NativeMethodScrollView = "ScrollView";
        public const string NativeParamIsScrollEnabled = "isScrollEnabled";

        public override string BehaviorName => NativeMethodScrollView;

        public override Task RunBehavior(string behaviorName, IDictionary<string, string> parameters, IBehaviorContext context)
        {
            var isScrollEnabled = string.Empty;
            // If parameters are null, the value stays empty. A missing key gives a value that will
            // not parse. In both cases the scroll setting is left unchanged.
            parameters?.TryGetValue(NativeParamIsScrollEnabled, out isScrollEnabled);

            // bool.TryParse accepts "true" or "false" in any letter case; any other text is
            // ignored.
            if (bool.TryParse(isScrollEnabled, out var isScrollingEnabled))
            {
                var viewModel = context as BaseWebViewViewModel;
                viewModel.IsWebViewScrollingEnabled = isScrollingEnabled;
            }

            return Task.CompletedTask;
        }
    }
}
