/*
 * Controls the locked state of the screen. It shows the lock dialog only when a PIN is enabled and
 * configured and the console is not in a workout. Unlocking may first stop the workout, waiting
 * for the console to reach idle while a progress dialog is shown. IsScreenLocked is set on lock
 * and cleared only by UnlockScreen. NavigateToLockScreenWhenGainConnection uses it, together with
 * LockWhenFinishProcess, to show the lock again later.
 */
using System;
using System.Threading.Tasks;
using fenreVio.Logger;
using Pelrenia.Core.Console;
using Pelrenia.Core.Facades;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Wolf.Core.Services.LockPin;
using Wolf.Core.Services.MainThread;
using MvvmCross.Platform;
using Pelrenia.Core.Util;
using Wolf.Core.Resources;
using Wolf.Core.Util;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.LockScreen;
using Shire.Core.Util;

namespace Wolf.Core.Services.LockScreen
{
	public class LockScreenHandler : ILockScreenHandler
	{
		private const string LogTag = nameof(LockScreenHandler);

		#region private Fields

		private readonly ILockPinService lockPinService;
		private readonly ICurrentConsoleService currentConsoleService;
		private readonly IDialogPresenter dialogPresenter;
		private readonly IMainThreadService mainThreadService;
		private readonly IConsoleStateFacade consoleStateFacade;
		private IDisposable consoleStateFacadeStateChanged;
		#endregion

		#region Public field & Properties

		public bool CanShowLockScreen
		{
			get
			{
				// Each part is read again on every access, so the result can change between calls.
				return lockPinService.IsLockPinEnabled
						&& lockPinService.IsLockPinNumberConfigured
						&& !(consoleStateFacade.GetMostRecentConsoleState().IsWorkout());
			}
		}

		public bool LockWhenFinishProcess { get; set; }

		public bool IsScreenLocked { get; private set; }

		public Type NavigateFrom { get; set; }

		#endregion

		#region Public methods

		public LockScreenHandler(ILockPinService lockPinService,
								 ICurrentConsoleService currentConsoleService,
								 IDialogPresenter dialogPresenter,
								 IMainThreadService mainThreadService,
								 IConsoleStateFacade consoleStateFacade)
		{
			this.lockPinService = lockPinService;
			this.currentConsoleService = currentConsoleService;
			this.dialogPresenter = dialogPresenter;
			this.mainThreadService = mainThreadService;
			this.consoleStateFacade = consoleStateFacade;
		}

		public void NavigateToLockScreen(Type navigateFrom = null, bool forceLoggedInUserToDashboard = false)
		{
			if (!CanShowLockScreen)
			{
				Log.Trace(LogTag, "Can't Lock Screen");
				return;
			}

			// The screen counts as locked here even if dialogPresenter is null and no dialog
			// appears.
			IsScreenLocked = true;

			NavigateFrom = navigateFrom;

			Log.Trace(LogTag, "Screen Locked!");

			// forceLoggedInUserToDashboard reaches the dialog's view model as its arbitrary data.
			dialogPresenter?.ShowDialog<LockScreenDialogViewModel>(arbitraryData: forceLoggedInUserToDashboard);
		}

		/// <summary>
		///   If LockWhenFinishProcess is true, navigateToLockScreen, else if the IsScreenLocked is true,
		///   try to showLockScreenWhenGainConnection. else return false.
		/// </summary>
		/// <param name="closeCurrentView">The CloseCurrentView method defined by each ViewModel which user can lock out.</param>
		public bool NavigateToLockScreenWhenGainConnection(Action closeCurrentView)
		{
			if (LockWhenFinishProcess)
			{
				// The flag is cleared first so that a pending lock request fires only once.
				LockWhenFinishProcess = false;
				NavigateToLockScreen();
				// The current view is closed after the lock dialog has been requested.
				closeCurrentView?.Invoke();
				// Both branches return true even if NavigateToLockScreen returned early because
				// locking is not allowed right now.
				return true;
			}

			if (IsScreenLocked)
			{
				NavigateToLockScreen();
				return true;
			}

			return false;
		}

		public async Task UnlockScreen(bool continueWorkout = false)
		{
			// Any StopWorkout work finishes before IsScreenLocked is cleared. Because of
			// ConfigureAwait(false), the rest of this method may run on another thread.
			if (!continueWorkout)
				await StopWorkout().ConfigureAwait(false);

			IsScreenLocked = false;

			Log.Trace(LogTag, "Screen Unlocked!");
		}

		#endregion

		#region Private Methods

		private async Task StopWorkout()
		{
			// Nothing is stopped unless the console reports that a workout is in progress. A null
			// console service counts as not in a workout.
			if (!(currentConsoleService?.IsInWorkout == true))
			{
				return;
			}

			// A missing console or missing info is treated as Idle, so the branch below is
			// skipped.
			var state = currentConsoleService?.Console?.LatestBasicInfo?.CurrentState ?? ConsoleState.Idle;
			if (state == ConsoleState.StartKeyRequested)
			{
				// Show progress dialog until workout is finished.
				var obs = new NonGenericSubject();
				// The progress dialog is only queued on the main thread and is not awaited. It
				// appears only when the current main view model is a BaseViewModel.
				mainThreadService?
					.InvokeOnMainThreadAsync(() => (dialogPresenter.CurrentMainViewModel as BaseViewModel)?.ShowProgressDialog(AppStrings.in_workout_lock_screen_finishing_workout,
								  obs.ReactiveSubject));

				// This sends the stop command and waits for the console state, starting from Idle.
				// The result is awaited before the progress dialog is dismissed.
				await ConsoleStateAwaiterFactory.Builder()
					.FromCurrentState(ConsoleState.Idle)
					.AfterConsoleCommand(() => currentConsoleService.Console?.StopWorkout())
					.WithSkipCondition(state != ConsoleState.Idle && state != ConsoleState.WorkoutStartRequested)
					.Run()
					.ConfigureAwait(false);

				// Signals the subject passed to the progress dialog once the wait above has
				// finished.
				obs.OnNext();
			}
		}
		#endregion
	}
}
