/*
 * Runs the two common web view behaviors, showing a simple dialog and closing the view model,
 * chosen by name. GetAllBehaviors reports the supported names, and RunBehavior dispatches on one
 * of them. The UI work is delegated to the caller's behavior context, and the method finishes
 * synchronously.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Shire.Core.ShireMvx;

using MvvmCross.Platform;

using Wolf.Core.Resources;

namespace Wolf.Core.Services.WebView
{
    public class WebviewCommonBehaviorProvider : BaseWebViewBehaviorProvider, IWebViewBehaviorProvider
    {
        public const string ShowDialogBehaviorString = "show_dialog";
        public const string CloseViewModelBehaviorString = "close_view_model";

        public WebviewCommonBehaviorProvider()
        {

        }

        /// <summary>
        /// The list is built anew on each read, so callers get their own copy and changing it does
        /// not affect this provider.
        /// </summary>
        private List<string> behaviors => new List<string>
        {
            ShowDialogBehaviorString,
            CloseViewModelBehaviorString,
        };

        public override List<string> GetAllBehaviors()
        {
            return behaviors;
        }

        public override Task RunBehavior(string behaviorName,
                                         IDictionary<string, string> parameters,
                                         IBehaviorContext context)
        {
            // String cases match only on an exact, case-sensitive comparison with the constants
            // above.
            switch (behaviorName)
            {
                case ShowDialogBehaviorString:
                    ShowDialog(context, parameters);
                    break;
                case CloseViewModelBehaviorString:
                    CloseViewModel(context);
                    break;
                default:
                    // The exception is thrown from the call itself, not returned as a faulted
                    // task, because the method is not async.
                    throw new KeyNotSupportedException("Error key was requested");
            }

            return Task.CompletedTask;
        }

        private void CloseViewModel(IBehaviorContext context)
        {
            context.CloseViewModel.Execute();
        }

        private void ShowDialog(IBehaviorContext context,
                                IDictionary<string, string> parameters)
        {
            // Both keys must be present, or the dictionary indexer throws. Null is passed as the
            // third argument.
            context.ShowSimpleConfirmationDialog(parameters["title"], parameters["description"], null);
        }
    }
}
