/*
 * Tracks which warm-up/cool-down modal is open and broadcasts two signals: a close request on
 * every CloseChildModals call, and the new modal whenever CurrentModal actually changes.
 */
using System;
using System.Reactive.Subjects;

namespace Wolf.Core.ViewModels.InWorkout.Pages
{
    public class InWorkoutWarmCoolUiService : IInWorkoutWarmCoolUiService, IDisposable
    {
        private Modal _currentModal = Modal.None;

        private Subject<System.Reactive.Unit> _whenCloseModals = new Subject<System.Reactive.Unit>();
        private Subject<Modal> _whenModalChanged = new Subject<Modal>();

        public IObservable<System.Reactive.Unit> WhenCloseModals => _whenCloseModals;
        public IObservable<Modal> WhenModalChanged => _whenModalChanged;

        public Modal CurrentModal
        {
            get => _currentModal;
            set
            {
                // Assigning the current value again emits nothing.
                if (_currentModal == value)
                {
                    return;
                }

                _currentModal = value;
                _whenModalChanged.OnNext(_currentModal);
            }
        }

        /// <summary>
        /// The close signal fires before any state change. Requesting the open modal again toggles
        /// it to None and returns false. Requesting None while a modal is open closes it and
        /// returns false. Any other request, including None when nothing is open, sets newModal and
        /// returns true.
        /// </summary>
        public bool CloseChildModals(Modal newModal)
        {
            _whenCloseModals.OnNext(System.Reactive.Unit.Default);

            if (newModal != Modal.None
                && newModal == CurrentModal)
            {
                CurrentModal = Modal.None;
                return false;
            }

            if (newModal == Modal.None
                && CurrentModal != Modal.None)
            {
                CurrentModal = newModal;
                return false;
            }

            CurrentModal = newModal;
            return true;
        }

        public void Dispose()
        {
            _whenCloseModals?.Dispose();
            _whenCloseModals = null;

            _whenModalChanged?.Dispose();
            _whenModalChanged = null;
        }
    }
}
