/*
 * Heart rate badge states, from searching and found through disconnected and error; None is 0, so
 * a default HRBadgeState is None.
 */
using System.Reactive.Linq;
using MvvmCross.Binding.Bindings;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Platform.UI;
using Shire.Core;
using Shire.Core.Util;
using Wolf.Core.Analytics;
using Wolf.Core.ViewModels.BluetoothDevicePicker.Picker;

namespace Wolf.Core.ViewModels.InWorkout.Widgets {
    public enum HRBadgeState {
        None,
        Searching,
        Found,
        NotFound,
        Disconnected,
        ActivePulseOn,
        NotConnected,
        Error,
    }
}
