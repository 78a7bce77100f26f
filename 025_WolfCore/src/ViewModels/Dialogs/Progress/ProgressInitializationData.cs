/*
 * Carries the settings a caller passes to ProgressDialogViewModel: a title, the observable whose
 * first value or error ends the dialog, a callback for each outcome, an optional
 * TaskCompletionSource for a ProgressDialogResult, a timeout and extra data. Every property is set
 * once in the constructor.
 */
using System;
using System.Threading.Tasks;

namespace Wolf.Core.ViewModels.Dialogs.Progress
{
    public class ProgressInitializationData
    {
        public string Title { get; private set; }
        public IObservable<object> Observable { get; private set; }
        public Action<object> OnNext { get; private set; }
        public Action<Exception> OnError { get; private set; }
        /// <summary>
        /// May be null; the dialog then reports only through OnNext and OnError.
        /// </summary>
        public TaskCompletionSource<ProgressDialogResult> TCS { get; private set; }
        public object ArbitraryData { get; private set; }
        /// <summary>
        /// Zero or negative ticks mean the dialog waits with no time limit.
        /// </summary>
        public TimeSpan Timeout { get; private set; }

        public ProgressInitializationData(string title,
                                          IObservable<object> observable,
                                          Action<object> onNext,
                                          Action<Exception> onError,
                                          TaskCompletionSource<ProgressDialogResult> tcs,
                                          TimeSpan timeout,
                                          object arbitraryData = null)
        {
            Title = title;
            Observable = observable;
            OnNext = onNext;
            OnError = onError;
            TCS = tcs;
            Timeout = timeout;
            ArbitraryData = arbitraryData;
        }
    }
}
