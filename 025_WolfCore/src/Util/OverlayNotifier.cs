/*
 * Tracks which overlay types are showing and emits true when the set changes from empty to
 * non-empty, and false when it becomes empty again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace Wolf.Core.Util{
    public class OverlayNotifier : IOverlayNotifier {
        public bool AnyOverlayShowing => _showingOverlays.Any();
        public IObservable<bool> OnAnyOverlayShowing => _onAnyOverlayShowing;

        private readonly HashSet<OverlayType> _showingOverlays = new HashSet<OverlayType>();
        private readonly Subject<bool> _onAnyOverlayShowing = new Subject<bool>();

        public void SetIsShowing(OverlayType type, bool isShowing) {
            if (isShowing) {
                // Add returns false for a duplicate, so showing the same type twice emits nothing;
                // likewise, removing a type that is not showing emits nothing.
                if (_showingOverlays.Add(type) && _showingOverlays.Count == 1) {
                    _onAnyOverlayShowing.OnNext(true);
                }
            }
            else if (_showingOverlays.Remove(type) && _showingOverlays.Count == 0) {
                _onAnyOverlayShowing.OnNext(false);
            }
        }
    }
}
