/*
 * Declares starting a manual workout. It takes a console-readiness waiter, which gets a string and
 * a state-change stream and returns a progress dialog result, a command that closes the view
 * model, and an optional analytics source.
 */
using System;
using Wolf.Core.Analytics;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Wolf.Core.ViewModels.Dialogs.Progress;
using Pelrenia.Core;
using MvvmCross.Core.ViewModels;
using Shire.Core.FitPro.Console;

namespace Wolf.Core.Services
{
    public interface IStartManualWorkoutService
    {
        Task StartManualWorkout(
            Func<string, IObservable<StateChange>, Task<ProgressDialogResult>> WaitForConsoleReady, 
            IMvxCommand CloseViewModel,
            AnalyticsSource analyticsSource = null);
    }
}
