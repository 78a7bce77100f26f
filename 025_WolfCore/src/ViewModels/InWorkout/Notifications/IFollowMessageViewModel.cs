/*
 * Shows a follow message identified by a guid string, and dismisses the shown message without
 * needing an argument.
 */
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;
using Wolf.Core.Analytics;
using Wolf.Core.ViewModels.InWorkout.Widgets;

namespace Wolf.Core.ViewModels.InWorkout.Notifications {
    public interface IFollowMessageViewModel {
        void ShowMessage(string guid);
        void DismissMessage();
    }
}
