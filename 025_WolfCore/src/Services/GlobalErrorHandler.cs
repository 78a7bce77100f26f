/*
 * Reacts to every global error the error service reports. An error that asks for a dialog is shown
 * on the main thread, and its logging and any forced logout run only from that dialog's confirm
 * callback; any other error is logged, and logout forced if requested, at once.
 */
using System;
using Shire.Core.Services;
using fenreVio.Logger;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Dialogs.SimpleConfirmation;
using System.Threading.Tasks;

namespace Wolf.Core.Services;

public class GlobalErrorHandler : IGlobalErrorHandler
{
    private const string tag = "GlobalError";
    public GlobalErrorHandler(IGlobalErrorService globalErrorService)
    {
        // The subscription is not stored, so handling continues for as long as the error stream
        // keeps this handler referenced.
        globalErrorService.WhenGlobalErrorHappened.Subscribe(OnGlobalError);
    }

    private void OnGlobalError(GlobalError error)
    {
        void LogAndLogOutIfForced()
        {
            Log.Error(tag, $"Global error reported: {error.Message}. ForceLogout={error.ForceLogout}");

            if (error.ForceLogout)
            {
                if (MvvmCross.Platform.Mvx.TryResolve<ILogOutService>(out var logOutService))
                {
                    Log.Trace(tag, $"Forcing logout.");
                    // Logout runs on a thread-pool task that is not awaited, so this method
                    // returns before logout finishes.
                    Task.Run(async () =>
                    {
                        await logOutService.LogOut(false, true);
                    });
                }
                else
                {
                    Log.Error(tag, "Could not resolve ILogOutService, so could not force logout. That's bad.");
                }
            }

        }

        if (error.ShowDialog)
        {
            // Both the dispatcher and the presenter must resolve. If either does not, the error is
            // neither shown nor logged, and no logout happens.
            if (MvvmCross.Platform.Mvx.TryResolve<MvvmCross.Platform.Core.IMvxMainThreadDispatcher>(out var dispatcher) && MvvmCross.Platform.Mvx.TryResolve<Shire.Core.ShireMvx.IDialogPresenter>(out var presenter))
            {
                // Logging and any forced logout for dialog errors happen only inside this confirm
                // callback.
                var initObject = new ConfirmationInitializationData(AppStrings.global_error_title, error.Message, async (a) =>
                {
                    LogAndLogOutIfForced();
                    return Task.CompletedTask;
                }, false, null, null, AppStrings.ok, OnConfirmActionTiming.AfterClose);
                dispatcher.RequestMainThreadAction(() =>
                {
                    presenter.ShowDialog<SimpleConfirmationDialogViewModel>(null, true, initObject);
                });
            }
        }
        else
        {
            LogAndLogOutIfForced();
        }
    }
}
