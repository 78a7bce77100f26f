/*
 * Turns an exception into a GlobalError, logs it, and pushes it to the current subscribers of
 * WhenGlobalErrorHappened; errors reported before someone subscribes are not replayed to that
 * subscriber.
 */
using System;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using fenreVio.Logger;
using Shire.Core.Resources;

namespace Shire.Core.Services
{
    public class GlobalErrorService : IGlobalErrorService
    {
        private const string Tag = "GlobalErrorService";

        private readonly Subject<GlobalError> whenGlobalErrorHappened = new Subject<GlobalError>();
        
        public IObservable<GlobalError> WhenGlobalErrorHappened => whenGlobalErrorHappened;

        public void ReportGlobalError(Exception exception, bool showDialog = false, string displayMessage = null, bool forceLogout = false)
        {
            // The message comes from displayMessage first, then the exception's message, then the
            // default string, so a null exception with no message still yields text.
            string toDisplay = displayMessage ?? exception?.Message ?? AppStrings.global_error_default_message;
            var error = new GlobalError(toDisplay);
            Log.Error(Tag, $"Global Error: {error.Message} (ForceLogout = {forceLogout})");
            // ShowDialog is copied onto the error here, so subscribers see the caller's choice.
            error.ShowDialog = showDialog;
            error.ForceLogout = forceLogout;
            whenGlobalErrorHappened.OnNext(error);
        }
    }
}
