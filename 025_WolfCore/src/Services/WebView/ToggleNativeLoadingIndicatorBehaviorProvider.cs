/*
 * Handles the web view's "ToggleNativeLoadingIndicator" call by passing a parsed "isLoading" flag
 * to the behavior context.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Platform;

namespace Wolf.Core.Services.WebView
{
    public class ToggleNativeLoadingIndicatorBehaviorProvider : BaseWebViewBehaviorProvider, IWebViewBehaviorProvider
    {
        public const string NativeMethodToggleNativeLoadingIndicator = "ToggleNativeLoadingIndicator";
        public const string ParameterIsLoading = "isLoading";

        public override string BehaviorName => NativeMethodToggleNativeLoadingIndicator;

        public override Task RunBehavior(string behaviorName, IDictionary<string, string> parameters, IBehaviorContext context)
        {
            string isLoadingString;
            
            // All four conditions must hold: a context, parameters, an "isLoading" key and a value
            // that parses as a bool. Otherwise nothing changes and a completed task is still
            // returned.
            if (context != null && parameters != null && parameters.TryGetValue(ParameterIsLoading, out isLoadingString) && bool.TryParse(isLoadingString, out var isLoading))
            {
                context.SetIsLoading(isLoading);
            }

            return Task.CompletedTask;
        }
    }
}
