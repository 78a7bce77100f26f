/*
 * Starts a locally stored demo workout on the connected console, then sets the console volume.
 * StartWorkoutAsync first checks the console state and shows an explanatory dialog when it
 * refuses. Otherwise it registers the local workout service in the Mvx container, confirms the
 * assets exist and loads the workout. It then runs BeginDemoWorkout on the thread pool.
 * BeginDemoWorkout starts a free workout with competition disabled. Only on success does it
 * resolve the volume services and apply the mapped volume. Refusals and failed starts return
 * false, but exceptions from loading the workout reach the caller.
 */
using System;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using MvvmCross.Platform;
using Shire.Core.Services;
using Shire.Core.Services.Playback;
using Shire.Core.ShireMvx;
using Pelrenia.Core;
using Pelrenia.Core.Console;
using Pelrenia.Core.Facades;
using Wolf.Core.DemoMode.RetailDemoMode2.ViewModels;
using Wolf.Core.Media.Services;
using Wolf.Core.RetailDemo.Services;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.Platform;
using Wolf.Core.Services.WorkoutContainer;
using Wolf.Core.ViewModels;

namespace Wolf.Core.DemoMode.RetailDemoMode2.Workout
{
    public class RetailDemoMode2WorkoutPresenter
    {
        private const string LogTag = nameof(RetailDemoMode2WorkoutPresenter);
        private readonly ICurrentConsoleService currentConsoleService;
        private readonly IStartWorkoutService startWorkoutService;
        private readonly BaseViewModel baseViewModel;
        private readonly IRetailDemoLocalWorkoutService localWorkoutService;

        /// <summary>
        /// Any null link in the chain gives null, which is not Dmk. An unknown console therefore
        /// counts as neither in DMK nor idle.
        /// </summary>
        private bool IsInDmk => currentConsoleService?.PhysicalConsole?.LatestBasicInfo?.CurrentState == ConsoleState.Dmk;

        private bool IsIdle => currentConsoleService?.PhysicalConsole?.LatestBasicInfo?.CurrentState == ConsoleState.Idle;

        /// <summary>
        /// Falls back to ConsoleType.Default when the console or its info is missing.
        /// </summary>
        private ConsoleType CurrentConsoleType => currentConsoleService.PhysicalConsole?.ConsoleInfo?.MachineType ?? ConsoleType.Default;

        public RetailDemoMode2WorkoutPresenter(ICurrentConsoleService currentConsoleService, IStartWorkoutService startWorkoutService, IRetailDemoLocalWorkoutService localWorkoutService, BaseViewModel baseViewModel)
        {
            this.currentConsoleService = currentConsoleService;
            this.startWorkoutService = startWorkoutService;

            this.localWorkoutService = localWorkoutService;
            this.baseViewModel = baseViewModel;
        }

        public async Task<bool> StartWorkoutAsync(float volume)
        {
            // The DMK check comes first, so a console in DMK gets the insert prompt even if it is
            // an NTEX7.
            if (IsInDmk)
            {
                Log.Trace(LogTag, $"Can't start demo workout while in DMK state.");
                PromptInsertDMK();
                return false;
            }

            // An NTEX7 may start from any state other than DMK. For example, an NTEX7 reporting a
            // non-idle state passes, but another console type in that same state gets the error
            // prompt.
            if (!IsIdle && CurrentConsoleType != ConsoleType.NTEX7)
            {
                Log.Trace(LogTag, $"Can't start workout due to unknown state: {currentConsoleService?.PhysicalConsole?.LatestBasicInfo?.CurrentState}");
                PromptUnknownStateError();
                return false;
            }

            // From here on, resolving IRetailDemoLocalWorkoutService from the Mvx container
            // returns this instance, even if the assets turn out to be missing.
            Mvx.RegisterSingleton<IRetailDemoLocalWorkoutService>(localWorkoutService);

            var workoutAssetsAvailable = localWorkoutService.WorkoutAssetsExistForConsoleType(CurrentConsoleType);

            if (workoutAssetsAvailable)
            {
                var workout = localWorkoutService.GetWorkoutForConsoleType(CurrentConsoleType);

                // The start and the volume setup run on the thread pool. The outer await has no
                // ConfigureAwait, so this method continues on the context it was called from.
                var result = await Task.Run(async () => await BeginDemoWorkout(workout, volume).ConfigureAwait(false));

                return result;
            }
            else
            {
                // Missing assets return false without showing any dialog.
                return false;
            }
        }

        private async Task<bool> BeginDemoWorkout(fenreVio.Api.DataObjects.Workout workout, float volume)
        {
            if (workout == null)
            {
                return false;
            }

            // Free context with competition disabled, so the demo runs as a standalone workout.
            var wEx = new WorkoutRunnerContext(fenreVio.Api.DataObjects.Workout.WorkoutContext.Free)
            {
                DisableCompetition = true
            };

            // WaitForConsoleReady is passed as a method group, so the start service can call back
            // into the view model.
            var result = await startWorkoutService.DoStartWorkout(workout, wEx, baseViewModel.WaitForConsoleReady, null).ConfigureAwait(false);

            if (result)
            {
                var deviceInformation = Mvx.Resolve<IDeviceInformation>();
                var mediaSettings = Mvx.Resolve<IMediaSettings>();
                var volumeService = Mvx.Resolve<IPlatformMediaVolumeService>();
                var volumeFacade = Mvx.Resolve<IVolumeFacade>();

                var volumeInteractor = new InWorkoutSystemVolumeInteractor(currentConsoleService, deviceInformation, mediaSettings, volumeService, volumeFacade, 200);

                // Volume is applied only after a successful start. The caller's value goes through
                // SystemVolumeHelper.MapVolume before reaching the console.
                var mappedInWorkoutConsoleVolume = SystemVolumeHelper.MapVolume(volume);

                volumeInteractor.SetConsoleVolume(mappedInWorkoutConsoleVolume);
            }
            else
            {
                // A failed start is logged here but still returns false rather than throwing.
                Log.Error(LogTag, "Could not begin RDM demo workout.");
            }

            return result;
        }

        private void PromptInsertDMK()
        {
            // The confirm action does nothing, so the dialog only informs. StartWorkoutAsync
            // returns false right after this call, whatever the user does.
            baseViewModel.ShowSimpleConfirmationDialog(
                title: AppStrings.retail_demo_mode_insert_dmk_title,
                message: AppStrings.retail_demo_mode_insert_dmk_message,
                onConfirm: () =>
                {
                    return;
                },
                cancelButtonText: string.Empty,
                confirmButtonText: AppStrings.ok
            );
        }

        private void PromptUnknownStateError()
        {
            // Shown for any state that is neither idle nor DMK on consoles other than NTEX7. The
            // caller returns false without waiting for the user.
            baseViewModel.ShowSimpleConfirmationDialog(
                title: AppStrings.retail_demo_mode_unknown_state_title,
                message: AppStrings.retail_demo_mode_unknown_state_message,
                onConfirm: () =>
                {
                    return;
                },
                cancelButtonText: string.Empty,
                confirmButtonText: AppStrings.ok
            );
        }
    }
}
