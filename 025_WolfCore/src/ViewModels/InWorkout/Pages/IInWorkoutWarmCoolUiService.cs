/*
 * Tracks the current modal, publishes modal changes and close signals, and closes child modals
 * when given a new modal.
 */
using System;
using System.Reactive;

namespace Wolf.Core.ViewModels.InWorkout.Pages {
    public interface IInWorkoutWarmCoolUiService : IDisposable {
        Modal CurrentModal { get; }
        bool CloseChildModals(Modal newModal);
        IObservable<Unit> WhenCloseModals { get; }
        IObservable<Modal> WhenModalChanged { get; }
    }
}
