/*
 * Publishes the heart rate widget type as it changes.
 */
using System;
using Wolf.Core.ViewModels.InWorkout.Widgets;

namespace Wolf.Core.ViewModels.InWorkout.HRZones {
    public interface IHRWidgetModeNotifier {
        IObservable<WidgetType> HRWidgetTypeChanged { get; }
    }
}
