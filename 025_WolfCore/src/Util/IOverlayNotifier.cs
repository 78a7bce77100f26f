/*
 * Records per-type overlay visibility and exposes whether any overlay is showing, both as a value
 * and as an observable.
 */
using System;
using System.Reactive.Subjects;

namespace Wolf.Core.Util {
    public interface IOverlayNotifier {
        bool AnyOverlayShowing { get; }
        IObservable<bool> OnAnyOverlayShowing { get; }
        void SetIsShowing(OverlayType type, bool isShowing);
    }

    public enum OverlayType {
        Pause,
        Volume,
        Music,
        Slider,
        FullScreenIntro,
    }
}
