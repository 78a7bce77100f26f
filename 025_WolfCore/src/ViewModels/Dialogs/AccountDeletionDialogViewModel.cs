/*
 * A dialog view model that asks for the user's password before deleting their account. The
 * Continue command first signs in again with the current user's name and the typed password. Only
 * after that succeeds does it call the account deletion API. After a successful deletion it clears
 * the web view store and rebuilds the encrypted secure cache. The new cache is then handed to
 * every holder of the old one, and a snackbar confirms the deletion. IsBusy is raised for the
 * whole run, and the dialog closes at the end whatever the outcome.
 */
using System;
using System.IO;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Akavache;
using Akavache.Sqlite3;
using fenreVio.Api;
using fenreVio.Api.Util;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.Services.Login;
using Shire.Core.Util;
using Splat;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.InAppPurchase;
using Wolf.Core.Services.LockPin;
using Wolf.Core.Util;

namespace Wolf.Core.ViewModels.Dialogs
{
    [GenerateDependsOn]
    public class AccountDeletionDialogViewModel : BaseBleDialogViewModel
    {
        private readonly IFenrevioLoginService fenrevioLogin;
        private readonly IFenrevioApiService fenrevioApi;
        private readonly ILockPinService lockPinService;
        private readonly IBlobCacheService blobCacheService;
        private readonly IWorkoutEstimationCache workoutEstimateCache;
        private readonly IBlobCacheFileManager blobCacheFileManager;

        /// <summary>
        /// Marked as depending on Password, so it is re-evaluated when the password changes. It
        /// becomes true once the password has any non-whitespace character.
        /// </summary>
        [DependsOn(nameof(Password))]
        public bool CanContinue => !string.IsNullOrWhiteSpace(Password.Value);

        public readonly INC<string> Password = new NC<string>();
        /// <summary>
        /// Starts as true, so the password is masked until the visibility command toggles it.
        /// </summary>
        public readonly INC<bool> IsPasswordHidden = new NC<bool>(true);
        public readonly INC<bool> IsBusy = new NC<bool>();

        public AccountDeletionDialogViewModel(
            ILocalSettings localSettings,
            IFenrevioLoginService fenrevioLogin,
            IFenrevioApiService fenrevioApi,
            ILockPinService lockPinService,
            IBlobCacheService blobCacheService,
            IWorkoutEstimationCache workoutEstimateCache,
            IBlobCacheFileManager blobCacheFileManager) : base(localSettings)
        {
            try
            {
                this.fenrevioLogin = fenrevioLogin;
                this.fenrevioApi = fenrevioApi;
                this.lockPinService = lockPinService;
                this.blobCacheService = blobCacheService;
                this.workoutEstimateCache = workoutEstimateCache;
                this.blobCacheFileManager = blobCacheFileManager;
            }
            finally
            {
                // Needed to be called after all INotifyPropertyChanged members have been initialized
                RegisterChangeHandlers();
            }
        }

        /// <summary>
        /// Each read of a command property builds a new MvxCommand instance.
        /// </summary>
        public ICommand ContinueCommand => new MvxCommand(DoContinueCommand);
        public ICommand ChangeVisibilityCommand => new MvxCommand(DoChangeVisibilityCommand);
        public string Title => AppStrings.account_deletion_input_password_title;
        public string Message => AppStrings.account_deletion_input_password_message;
        public string Continue => AppStrings.account_deletion_delete;
        [DependsOn(nameof(Password))]
        public bool HasValidPassword => !string.IsNullOrWhiteSpace(Password.Value);

        private void DoContinueCommand()
        {
            // The deletion runs without being awaited, so the command returns at once while IsBusy
            // tracks the work.
            DeleteAccountAsync().SafeFireAndForget();
        }

        private void DoChangeVisibilityCommand()
        {
            IsPasswordHidden.Value = !IsPasswordHidden.Value;
        }

        /// <summary>
        /// The dialog always closes and the busy flag always clears, including on a wrong password
        /// or an exception. Exceptions are logged, but failures give no message to the user.
        /// </summary>
        private async Task DeleteAccountAsync()
        {
            try
            {
                IsBusy.Value = true;

                var success = await DoSignIn(Password.Value);
                if (!success)
                {
                    // A failed sign-in shows this dialog and returns early, but the finally block
                    // still closes the dialog.
                    ShowSimpleConfirmationDialog(AppStrings.input_password_dialog_enter_valid_password, null, AppStrings.okay_title.ToUpper());
                    return;
                }

                var result = await fenrevioApi.DeleteAccount();
                // If the API reports failure, no data is reset and no snackbar is shown; the
                // dialog just closes.
                if (result)
                {
                    await ResetAppData();

                    // The confirmation snackbar appears only if an ISnackbarService is registered.
                    if (Mvx.TryResolve<ISnackbarService>(out var snackbarService))
                    {
                        snackbarService.Show(AppStrings.account_deletion_account_deleted);
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error("Api", "Exception encountered while deleting account", e);
            }
            finally
            {
                DoClose();
                IsBusy.Value = false;
            }
        }

        private async Task<bool> DoSignIn(string password)
        {
            LoginResult result = LoginResult.UnknownError;
            wifiService?.RefreshConnectivityState();
            // The connectivity state is refreshed before it is read. A null connectivity counts as
            // offline and gives NoInternet without any network call.
            if (connectivity?.IsConnected != true)
            {
                result = LoginResult.NoInternet;
            }
            else
            {
                try
                {
                    // Signs in with the username of the user who is logged in now. The call gives
                    // up after 30 seconds, and the resulting TimeoutException is mapped to
                    // Timeout.
                    result = await fenrevioLogin
                        .Authenticate(fenrevioApi.CurrentlyAuthenticatedUser.Username, password).TimeoutAfter(TimeSpan.FromSeconds(30)).ConfigureAwait(false);
                }
                catch (TimeoutException e)
                {
                    Log.Error("Api", "Authentication Timed Out", e);
                    result = LoginResult.Timeout;
                }
                catch (Exception e)
                {
                    Log.Error("Api", "General Exception Occured", e);
                    result = LoginResult.UnknownError;
                }
            }

            // NoInternet, Timeout, UnknownError and every other non-Success result all return
            // false.
            return result == LoginResult.Success;
        }

        private async Task ResetAppData()
        {
            // The TaskCompletionSource is set in a finally block, so the await below always
            // completes, even if clearing the web view store throws. Such errors are only logged,
            // and the secure cache is rebuilt anyway.
            var tcs = new TaskCompletionSource<bool>();
            Task.Run(() =>
            {
                try
                {
                    webviewHolderFactory.WebviewHolderStore.ClearWebViewCache();
                    webviewHolderFactory.WebviewHolderStore.FlushAll();
                }
                catch (Exception e)
                {
                    Log.Error("DeviceAdmin", "Exception encountered while trying to wipe Secure Cache and Clear WebViewStore", e);
                }
                finally
                {
                    tcs.SetResult(true);
                }
            });
            await tcs.Task;

            // A missing IUserAvatarImage leaves avatarFactory null, and RebuildSecureCache then
            // skips it.
            Mvx.TryResolve(out IUserAvatarImage avatarFactory);
            await RebuildSecureCache(avatarFactory);
        }
        
        // Update the IBlobCache variable in any class that uses the cache or can't be resolved through
        // the Mvx container
        private async Task RebuildSecureCache(IUserAvatarImage avatarFactory)
        {
            // The old cache is disposed and its Shutdown is awaited before its directory is wiped
            // below. This way the files are removed only after the old cache has finished shutting
            // down.
            if (blobCacheService.Secure != null)
            {
                blobCacheService.Secure.Dispose();
                await blobCacheService.Secure.Shutdown;

                blobCacheService.Secure = null;
            }

            blobCacheFileManager?.NukeCacheDir(BlobCacheType.Secure);

            var cacheDir = CommonWolfAppSetup.SecretCacheDirectory;
            // The new cache is an encrypted SQLite database named "secret.db" inside the secret
            // cache directory. It uses the encryption provider registered with the Splat locator.
            var dbPath = Path.Combine(cacheDir, "secret.db");
            var encryptionProvider = (IEncryptionProvider)Locator.Current.GetService(typeof(IEncryptionProvider));
            var encryptedBlobCache = new SQLiteEncryptedBlobCache(dbPath, encryptionProvider, BlobCache.TaskpoolScheduler);

            // Rebuild the secure cache since it was destroyed during the blob cache shutdown.
            blobCacheService.Secure = encryptedBlobCache;
            // Holders outside the container keep their own reference, so the new cache is handed
            // to each of them: the API service, the in-app purchase service if one is registered,
            // and the avatar factory.
            fenrevioApi.SecureCache = encryptedBlobCache;

            if (Mvx.TryResolve<IInAppPurchaseService>(out var inAppPurchaseService))
            {
                inAppPurchaseService.Cache = encryptedBlobCache;
            }

            if (avatarFactory != null)
            {
                avatarFactory.BlobCacheService = blobCacheService;
            }

            Log.Trace("DeviceAdmin", "Done rebuilding Secure cache.");
        }
    }
}
