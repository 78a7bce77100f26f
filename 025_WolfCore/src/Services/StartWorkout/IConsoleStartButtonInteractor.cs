/*
 * Declares view shown and hidden hooks, presenter attachment, and disposal for console
 * start-button handling.
 */
using System;

namespace Wolf.Core.Services.StartWorkout
{
    public interface IConsoleStartButtonInteractor : IDisposable
    {
        void OnViewShown();
        void OnViewHidden();
        void AttachPresenter(IConsoleStartButtonPresenter consoleStartButtonPresenter);
    }
}
